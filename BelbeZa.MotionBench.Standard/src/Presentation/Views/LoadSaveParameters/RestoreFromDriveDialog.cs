using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParameters
{
    /// <summary>
    /// Shows the parameters stored in the drive's non-volatile memory; Restore (after a
    /// confirmation) runs the drive's command that makes the stored values current again. With
    /// nothing stored it says so and closes.
    /// </summary>
    public class RestoreFromDriveDialog : Form
    {
        private readonly Drive drive;
        private readonly ListBox listParameters = new ListBox { Dock = DockStyle.Fill, Name = "listParameters" };

        public RestoreFromDriveDialog(Drive drive)
        {
            this.drive = drive;
            this.Text = "Restore From Drive";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(460, 480);
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            var buttonRestore = new Button { Text = "Restore", Name = "buttonRestore" };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonRestore);
            var labelInfo = new Label { Dock = DockStyle.Top, Height = 36, Text = "Parameters stored in the non-volatile memory of the drive:", TextAlign = ContentAlignment.MiddleLeft };
            this.Controls.Add(this.listParameters);
            this.Controls.Add(labelInfo);
            this.Controls.Add(buttons);
            this.CancelButton = buttonCancel;

            foreach (var id in NvpParameterList.Read(drive, NvpParameterList.Stored))
            {
                this.listParameters.Items.Add(NvpParameterList.GetText(drive, id));
            }

            buttonRestore.Click += this.ButtonRestore_Click;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.listParameters.Items.Count == 0)
            {
                MessageBox.Show(this, Resources.InfoNvpNothingToRestoreText, Resources.InfoNvpNothingToRestoreTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void ButtonRestore_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, Resources.QuestionAreYouSureRestoreText, Resources.QuestionAreYouSureRestoreTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            int errorCode;
            if (!NvpParameterList.RunCommand(this.drive, "OSNVP_biCommand_Read_ProcCmd", out errorCode))
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Resources.ErrorNvpReadText, errorCode), Resources.ErrorNvpReadTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }
    }
}
