using System.Windows.Forms;
namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
	/// <summary>
	/// The cursor type on the graph.
	/// </summary>
	public enum LORREVEX_RTGraph_CursorMode
	{
		/// This mode implies that no cursor is active. 
		None, 
		/// This mode implies that one cursor is active. Single mode is normally used to display the location and magnitude of events that occur on the graph.
		Single, 
		/// This mode implies that two cursors are active. Dual mode is typically used to find the location and rate of change of one event relative to another event.
		Dual, 
	} // enum LORREVEX_RTGraph_CursorMode
} // namespace
