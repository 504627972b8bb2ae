using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialogExtenders
{
    /// <summary>
    /// Options shown together with a file dialog (SaveFileDialog.ShowDialog(control, owner)).
    /// </summary>
    public class FileDialogControlBase : UserControl
    {
        /// <summary>
        /// The folder the file dialog opens in; empty keeps the dialog's own.
        /// </summary>
        public string FileDlgInitialDirectory { get; set; }
    }

    public static class FileDialogExtensions
    {
        /// <summary>
        /// Shows the options, then, unless they were cancelled, the file dialog. (The options are
        /// not placed inside the file dialog: that needs a hook into the native dialog, which is
        /// not there on every platform.)
        /// </summary>
        public static DialogResult ShowDialog(this FileDialog dialog, FileDialogControlBase control, IWin32Window owner)
        {
            using (Form form = new Form())
            {
                form.Text = string.IsNullOrEmpty(dialog.Title) ? control.Text : dialog.Title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;

                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                form.ClientSize = new Size(Math.Max(control.Width, 200) + 16, control.Height + 48);
                control.Location = new Point(8, 8);
                ok.Location = new Point(form.ClientSize.Width - 170, form.ClientSize.Height - 32);
                cancel.Location = new Point(form.ClientSize.Width - 88, form.ClientSize.Height - 32);
                form.Controls.Add(control);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                DialogResult result = form.ShowDialog(owner);
                form.Controls.Remove(control);
                if (result != DialogResult.OK)
                {
                    return result;
                }
            }

            if (!string.IsNullOrEmpty(control.FileDlgInitialDirectory))
            {
                dialog.InitialDirectory = control.FileDlgInitialDirectory;
            }

            return dialog.ShowDialog(owner);
        }
    }
}
