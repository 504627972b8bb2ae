using System.Windows.Forms;

namespace BelbeZa.MotionBench.ExportPlugin.Db
{
    /// <summary>
    /// Asks for the settings of a parameter database section: the logical device id, the key
    /// prefix and whether parameter descriptions are written.
    /// </summary>
    public partial class SaveToFileDialog : Form
    {
        public SaveToFileDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the logical device id of the section.
        /// </summary>
        public int LogicalId
        {
            get { return (int)this.numericUpDownLogicalId.Value; }
            set { this.numericUpDownLogicalId.Value = value; }
        }

        /// <summary>
        /// Gets or sets whether the user may change the logical device id.
        /// </summary>
        public bool LogicalIdEnabled
        {
            get { return this.numericUpDownLogicalId.Enabled; }
            set { this.numericUpDownLogicalId.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the prefix of every key.
        /// </summary>
        public string Prefix
        {
            get { return this.textBoxPrefix.Text; }
            set { this.textBoxPrefix.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether a description line is written before each parameter.
        /// </summary>
        public bool ParameterDescriptionEnabled
        {
            get { return this.checkBoxParameterDescription.Checked; }
            set { this.checkBoxParameterDescription.Checked = value; }
        }
    }
}
