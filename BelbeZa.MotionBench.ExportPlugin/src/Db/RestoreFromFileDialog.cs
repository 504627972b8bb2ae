using System.Linq;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.ExportPlugin.Db
{
    /// <summary>
    /// Lets the user pick the section of a file to restore: either a logical device id or a device
    /// configuration name, whichever list was given.
    /// </summary>
    public partial class RestoreFromFileDialog : Form
    {
        private int[] logicalIds;

        private string[] deviceNames;

        public RestoreFromFileDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the logical device ids offered; the first one is selected.
        /// </summary>
        public int[] LogicalIds
        {
            get { return this.logicalIds; }
            set
            {
                this.logicalIds = value;
                this.Offer(value.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// Gets or sets the selected logical device id; -1 when none is selected.
        /// </summary>
        public int SelectedLogicalId
        {
            get { return this.comboBoxSection.SelectedItem is int id ? id : -1; }
            set { this.comboBoxSection.SelectedItem = value; }
        }

        /// <summary>
        /// Gets or sets the device configuration names offered; the first one is selected.
        /// </summary>
        public string[] DeviceNames
        {
            get { return this.deviceNames; }
            set
            {
                this.deviceNames = value;
                this.Offer(value.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// Gets or sets the selected device configuration name; null when none is selected.
        /// </summary>
        public string SelectedName
        {
            get { return this.comboBoxSection.SelectedItem as string; }
            set { this.comboBoxSection.SelectedItem = value; }
        }

        private void Offer(object[] items)
        {
            this.comboBoxSection.Items.Clear();
            this.comboBoxSection.Items.AddRange(items);
            if (items.Length > 0)
            {
                this.comboBoxSection.SelectedIndex = 0;
            }
        }
    }
}
