using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParameters
{
    /// <summary>
    /// Chooses the parameters the drive keeps in its non-volatile memory (checked: those selected
    /// now) and stores them: Save writes the selection and runs the drive's store command.
    /// </summary>
    public class SaveToDriveDialog : Form
    {
        private readonly Drive drive;
        private readonly int capacity;
        private readonly CheckedListBox listParameters = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "listParameters" };
        private readonly Label labelSummary = new Label { Dock = DockStyle.Bottom, Height = 24, Name = "labelSummary", TextAlign = ContentAlignment.MiddleLeft };
        private readonly Button buttonSave = new Button { Text = "Save", Name = "buttonSave" };

        public SaveToDriveDialog(Drive drive)
        {
            this.drive = drive;
            this.Text = "Save To Drive";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(460, 480);
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "buttonCancel" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(this.buttonSave);
            var labelInfo = new Label { Dock = DockStyle.Top, Height = 36, Text = "Parameters kept in the non-volatile memory of the drive:", TextAlign = ContentAlignment.MiddleLeft };
            this.Controls.Add(this.listParameters);
            this.Controls.Add(labelInfo);
            this.Controls.Add(this.labelSummary);
            this.Controls.Add(buttons);
            this.CancelButton = buttonCancel;

            this.capacity = new DeviceParameter(new Parameter(NvpParameterList.Selected), drive).Length;
            var selected = NvpParameterList.Read(drive, NvpParameterList.Selected);
            foreach (var id in NvpParameterList.Read(drive, NvpParameterList.All))
            {
                this.listParameters.Items.Add(new Item(id, NvpParameterList.GetText(drive, id)), selected.Contains(id));
            }

            this.listParameters.ItemCheck += (s, e) => this.BeginInvoke(new Action(this.UpdateSummary));
            this.buttonSave.Click += this.ButtonSave_Click;
            this.UpdateSummary();
        }

        private void UpdateSummary()
        {
            int count = this.listParameters.CheckedItems.Count;
            bool fits = count <= this.capacity;
            this.labelSummary.Text = string.Format(CultureInfo.CurrentCulture, Resources.LabelNvpSummary, count) + (fits ? string.Empty : " " + Resources.LabelSelectionWillNotFitInNvMemory);
            this.buttonSave.Enabled = fits;
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            var ids = this.listParameters.CheckedItems.Cast<Item>().Select(x => (double)x.Id).ToArray();
            bool written;
            using (var writer = this.drive.CreateWriter())
            {
                written = writer.Write(new Parameter(NvpParameterList.Selected), ids);
            }

            int errorCode = 0;
            if (!written || !NvpParameterList.RunCommand(this.drive, "OSNVP_biCommand_Write_ProcCmd", out errorCode))
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Resources.ErrorNvpWriteText, errorCode), Resources.ErrorNvpWriteTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        private class Item
        {
            public Item(int id, string text)
            {
                this.Id = id;
                this.Text = text;
            }

            public int Id { get; private set; }

            public string Text { get; private set; }

            public override string ToString()
            {
                return this.Text;
            }
        }
    }
}
