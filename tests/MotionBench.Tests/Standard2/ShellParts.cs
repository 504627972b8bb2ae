using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Presentation.Views;

namespace MotionBench.Tests.Standard2
{
    /// <summary>Answers the next modal dialog (not a progress box) that the code under test shows.</summary>
    internal static class Dialogs
    {
        /// <param name="path">For a folder browser the folder chosen, for a file dialog the file.</param>
        public static void Answer(DialogResult result, string path = null)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && !(x is ProgressBox));
                if (form != null)
                {
                    timer.Dispose();
                    var owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);
                    if (owner is FolderBrowserDialog browser)
                    {
                        browser.SelectedPath = path;
                    }
                    else if (owner is FileDialog)
                    {
                        // A file dialog takes the name typed in its box when its button is clicked.
                        ((Control)Field(owner, "fileNameComboBox")).Text = path;
                        ((Button)Field(owner, result == DialogResult.OK ? "openSaveButton" : "cancelButton")).PerformClick();
                        return;
                    }
                    form.DialogResult = result;
                }
            };
            timer.Start();
        }

        private static object Field(object owner, string name) =>
            typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
