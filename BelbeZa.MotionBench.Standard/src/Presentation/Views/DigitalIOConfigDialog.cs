using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Standard.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Sets up a general purpose output: the parameter it follows, the mask of the bits that
    /// switch it, the bits that are inverted and the bits of its safe state (masks in hex).
    /// </summary>
    public class DigitalIOConfigDialog : Form
    {
        private readonly ComboBox comboBoxIdn = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly TextBox textBoxMask = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox textBoxInvertMask = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox textBoxSafeMask = new TextBox { Dock = DockStyle.Fill };

        public DigitalIOConfigDialog(IDigitalIOConfigService configService, string selectedIdn)
        {
            this.Text = "General purpose output";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(420, 170);

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.AddRow(table, "Parameter", this.comboBoxIdn);
            this.AddRow(table, "Mask", this.textBoxMask);
            this.AddRow(table, "Invert mask", this.textBoxInvertMask);
            this.AddRow(table, "Safe mask", this.textBoxSafeMask);

            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOk);
            table.Controls.Add(buttons, 0, 4);
            table.SetColumnSpan(buttons, 2);
            this.Controls.Add(table);
            this.AcceptButton = buttonOk;
            this.CancelButton = buttonCancel;

            if (configService != null)
            {
                this.comboBoxIdn.Items.AddRange(configService.IdnDataList.Cast<object>().ToArray());
                this.comboBoxIdn.SelectedItem = configService.IdnDataList.FirstOrDefault(x => x.DisplayName == selectedIdn) ?? configService.IdnDataList.FirstOrDefault();
            }
        }

        public IdnData SelectedIdn
        {
            get { return this.comboBoxIdn.SelectedItem as IdnData; }
        }

        public uint Mask
        {
            get { return Parse(this.textBoxMask.Text); }
            set { this.textBoxMask.Text = string.Format("0x{0:X8}", value); }
        }

        public uint InvertMask
        {
            get { return Parse(this.textBoxInvertMask.Text); }
            set { this.textBoxInvertMask.Text = string.Format("0x{0:X8}", value); }
        }

        public uint SafeMask
        {
            get { return Parse(this.textBoxSafeMask.Text); }
            set { this.textBoxSafeMask.Text = string.Format("0x{0:X8}", value); }
        }

        private static uint Parse(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }

            uint value;
            return uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private void AddRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }
    }
}
