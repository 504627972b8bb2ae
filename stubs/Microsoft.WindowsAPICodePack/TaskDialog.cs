// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialog (not served as a package): the
// members the shell calls, shown as a plain modal Windows Forms dialog.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStandardIcon
    {
        None,
        Warning,
        Error,
        Information,
    }

    public enum TaskDialogResult
    {
        None,
        Ok,
        Cancel,
        Close,
    }

    /// <summary>
    /// A message box with a caption, an icon, a text, an OK button and a details section that the
    /// user can expand and collapse.
    /// </summary>
    public class TaskDialog
    {
        public string Caption { get; set; }

        public string Text { get; set; }

        public TaskDialogStandardIcon Icon { get; set; }

        /// <summary>
        /// When false the dialog can only be left through its OK button (no Esc, no close box).
        /// </summary>
        public bool Cancelable { get; set; }

        public bool DetailsExpanded { get; set; }

        public string DetailsCollapsedLabel { get; set; }

        public string DetailsExpandedLabel { get; set; }

        public string DetailsExpandedText { get; set; }

        public TaskDialogResult Show()
        {
            using (var form = new Form())
            {
                form.Text = this.Caption ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ControlBox = this.Cancelable;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.Padding = new Padding(10);

                var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

                Icon icon = ToSystemIcon(this.Icon);
                if (icon != null)
                {
                    layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(0, 0, 10, 0) }, 0, 0);
                }

                layout.Controls.Add(new Label { Text = this.Text ?? string.Empty, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(0, 6, 0, 10) }, 1, 0);

                var details = new TextBox
                {
                    Text = (this.DetailsExpandedText ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    Size = new Size(420, 120),
                    Visible = this.DetailsExpanded,
                };

                var buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, WrapContents = false };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(ok);
                if (!string.IsNullOrEmpty(this.DetailsExpandedText))
                {
                    var toggle = new Button { AutoSize = true };
                    toggle.Text = details.Visible ? this.DetailsExpandedLabel : this.DetailsCollapsedLabel;
                    toggle.Click += (s, e) =>
                    {
                        details.Visible = !details.Visible;
                        toggle.Text = details.Visible ? this.DetailsExpandedLabel : this.DetailsCollapsedLabel;
                    };
                    buttons.Controls.Add(toggle);
                    layout.Controls.Add(details, 1, 2);
                }

                layout.Controls.Add(buttons, 1, 1);
                form.Controls.Add(layout);
                form.AcceptButton = ok;
                if (this.Cancelable)
                {
                    form.KeyPreview = true;
                    form.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == Keys.Escape)
                        {
                            form.DialogResult = DialogResult.Cancel;
                        }
                    };
                }
                else
                {
                    // Alt+F4 closes nothing; only OK ends the dialog.
                    form.FormClosing += (s, e) => e.Cancel = e.CloseReason == CloseReason.UserClosing && form.DialogResult != DialogResult.OK;
                }

                switch (form.ShowDialog())
                {
                    case DialogResult.OK:
                        return TaskDialogResult.Ok;
                    case DialogResult.Cancel:
                        return TaskDialogResult.Cancel;
                    default:
                        return TaskDialogResult.Close;
                }
            }
        }

        private static Icon ToSystemIcon(TaskDialogStandardIcon icon)
        {
            switch (icon)
            {
                case TaskDialogStandardIcon.Warning:
                    return SystemIcons.Warning;
                case TaskDialogStandardIcon.Error:
                    return SystemIcons.Error;
                case TaskDialogStandardIcon.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
