namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Devices.Domain;
    using LORREVEX.RT;

    /// <summary>
    /// Picks one or (MultiSelect) more of the connected devices; RtDevices holds the choice after
    /// OK.
    /// </summary>
    public class Form_Select_RT_Device : Form
    {
        private readonly ListBox listBox;

        public Form_Select_RT_Device(IDeviceService deviceService)
        {
            this.Text = "Select RT Device";
            this.ClientSize = new Size(300, 240);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;

            this.listBox = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
            this.listBox.Items.AddRange(deviceService.Devices.ToArray());
            if (this.listBox.Items.Count > 0)
            {
                this.listBox.SelectedIndex = 0;
            }

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            this.Controls.Add(this.listBox);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.listBox.DoubleClick += (s, e) => this.DialogResult = DialogResult.OK;

            this.RtDevices = new List<LORREVEX_RTDevice>();
            this.FormClosing += (s, e) =>
            {
                this.RtDevices.Clear();
                if (this.DialogResult == DialogResult.OK)
                {
                    this.RtDevices.AddRange(this.listBox.SelectedItems.Cast<Device>().Select(x => x.BaseDevice));
                }
            };
        }

        public bool MultiSelect
        {
            get { return this.listBox.SelectionMode == SelectionMode.MultiExtended; }
            set { this.listBox.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        public List<LORREVEX_RTDevice> RtDevices { get; private set; }
    }
}
