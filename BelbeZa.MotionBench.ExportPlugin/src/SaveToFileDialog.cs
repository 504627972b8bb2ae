using System.Windows.Forms;

namespace BelbeZa.MotionBench.ExportPlugin
{
    /// <summary>
    /// Asks for the device configuration name under which the parameters are saved.
    /// </summary>
    public partial class SaveToFileDialog : Form
    {
        public SaveToFileDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the device configuration name.
        /// </summary>
        public string DeviceName
        {
            get { return this.textBoxDeviceName.Text; }
            set { this.textBoxDeviceName.Text = value; }
        }
    }
}
