/*
 * User prompts that the XML plugin calls to confirm overwrites and pick devices.
 */
using System.Windows.Forms;
	
namespace BelbeZa.MotionBench.ExportPlugin
{
	public interface IInteraction
	{
		bool DisplayOverwriteConfirmationMessage();
		void NoPartNotification ();
		int GetLogicalDeviceId(int[] ids);
		/// <summary>
		/// Import passes its preselected name, possibly null, as the default choice.
		/// </summary>
		string GetDeviceName(string[] names, string selectedName = null);
	}
}
