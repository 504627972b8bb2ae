using BelbeZa.MotionBench.Advanced.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using NationalInstruments.UI;
using System;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    /// <summary>
    /// Shows and edits the information of a parameter set
    /// </summary>
    public partial class Control_ParameterSetInfo : UserControl
    {
        private readonly IDeviceService deviceService;

        /// <summary>
        /// Progress bar reporting the state of load and save operations
        /// </summary>
        public ProgressBar parameterSetProgressBar;

        private Label parameterSetProgressBarLabel;

        private LORREVEX.ParameterSet parameterSet;

        private LORREVEX.ParameterSet parameterSetSelected;

        /// <summary>
        /// Creation like a normal user control
        /// </summary>
        public Control_ParameterSetInfo(IDeviceService deviceService)
        {
            this.deviceService = deviceService;

            // Name override to match the memebers that have already been wired to this object
            this.InitializeComponent();
            // These must be assigned after InitializeComponent, since the designer fields are null
            // until then. Both names then refer to the same instances.
            this.parameterSetProgressBar = this.progressBar;
            this.parameterSetProgressBarLabel = this.progressBarLabel;
        }

        /// <summary>
        /// Allow update to the progress bar label
        /// </summary>
        public string ParameterSetProgressBarLabel
        {
            get { return this.parameterSetProgressBarLabel.Text; }
            set { this.parameterSetProgressBarLabel.Text = value; }
        }

        /// <summary>
        /// Allow hosting routine to react to a change in the parameter set
        /// </summary>
        public event EventHandler ParameterSetChanged;

        /// <summary>
        /// A parameter set currently being worked with.
        /// </summary>
        public LORREVEX.ParameterSet ParameterSet
        {
            get { return this.parameterSet; }
            set
            {
                this.parameterSet = value;

                // Update the bindings so that data gets shown on the controls
                this.UpdateParameterSetBindings();

                // Report the new parameter set to interested parties
                if (this.ParameterSetChanged != null)
                {
                    // This is raised after the bindings are rebuilt, so handlers see populated
                    // controls. It also fires when the same set is assigned again.
                    this.ParameterSetChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A selected subset of a ParameterSet
        /// </summary>
        public LORREVEX.ParameterSet ParameterSetSelected
        {
            get { return this.parameterSetSelected; }
            set
            {
                // Unlike ParameterSet, this raises no event and touches no binding.
                this.parameterSetSelected = value;
            }
        }

        /// <summary>
        /// Sets the data bindings for the controls such that the content of the controls match the parameter set
        /// </summary>
        private void UpdateParameterSetBindings()
        {
            this.Enabled = this.ParameterSet != null;

            // If there is no parameter set, then there is nothing to do
            if (this.ParameterSet == null)
            {
                return;
            }

            // Clear and remake the data bindings
            this.textBox_ParameterSetLabel.DataBindings.Clear();
            this.textBox_Filename.DataBindings.Clear();
            this.textBox_Notes.DataBindings.Clear();
            this.numericUpDown_SetIndex.DataBindings.Clear();
            // Removing the handler before adding it again keeps a second assignment of the same
            // set from subscribing twice.
            this.ParameterSet.DbDeviceChanged -= this.DbDatabase_Changed;

            // ParameterCount was manual update
            this.numericUpDown_ParameterCount.Value = this.ParameterSet.Parameters.Count;

            // Binding resolves these member names when it is added. A renamed property on the set
            // must be renamed here too.
            this.textBox_ParameterSetLabel.DataBindings.Add("Text", this.ParameterSet, "label");
            this.textBox_Filename.DataBindings.Add("Text", this.ParameterSet, "filename");
            this.textBox_Notes.DataBindings.Add("Text", this.ParameterSet, "notes");
            this.numericUpDown_SetIndex.DataBindings.Add("Value", this.ParameterSet, "setIndex");
            this.ParameterSet.DbDeviceChanged += this.DbDatabase_Changed;
        }

        /// <summary>
        /// Loads the parameter set contents from a selected device's root parameter set
        /// </summary>
        private void Button_LoadFromDevice_Click(object sender, EventArgs e)
        {
            if (this.ParameterSet == null)
            {
                return;
            }

            Form_Select_RT_Device selectionForm = new Form_Select_RT_Device(this.deviceService);
            selectionForm.MultiSelect = false;
            if (selectionForm.ShowDialog() == DialogResult.OK)
            {
                // Based upon result we do aspects
                LORREVEX.RT.LORREVEX_RTDevice rtDevice = selectionForm.RtDevices[0];
                LORREVEX.DB.LORREVEX_DBDevice dbDevice = rtDevice.dbDevice;

                this.ParameterSet.DbDevice = dbDevice;
                this.ParameterSet.Filename = "XCP Device " + dbDevice.name + ", database URL " + dbDevice.dbDatabase.DatabasePath;

                // Notes are reset to a single timestamped entry, whereas writing to a device
                // appends to them.
                this.ParameterSet.Notes = string.Empty;
                this.ParameterSet.Notes += string.Format("{0}: Read values from device {1}.", DateTime.Now, dbDevice.name);

                this.parameterSetProgressBar.Value = 0;
                this.ParameterSetProgressBarLabel = "In progress...";

                this.ParameterSet.ReadValues_From_LORREVEX_Device(rtDevice);
            }

            this.ParameterSet.Filename = string.Empty;
        }

        /// <summary>
        /// Saves the parameter set to a file
        /// </summary>
        private void Button_SaveToFile_Click(object sender, EventArgs e)
        {
            if (this.ParameterSet == null)
            {
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Set filter options and filter index.
            saveFileDialog.AddExtension = true;
            saveFileDialog.SupportMultiDottedExtensions = true;
            saveFileDialog.Title = "Save parameter set";
            saveFileDialog.Filter = @"XML Parameter Set (*.par.xml)|*.par.xml|XML Files (*.xml)|*.xml|All files (*.*)|*.*";

            if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // This covers an OK result that comes back without a file name.
            if (saveFileDialog.FileName == string.Empty)
            {
                return;
            }

            this.parameterSetProgressBar.Value = 0;
            this.ParameterSetProgressBarLabel = "In progress...";

            try
            {
                // Save in a schema similar to the LORREVEX schema
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                // The set writes beneath this root element, and LoadFromXml reads from the
                // document root in the same way.
                document.LoadXml("<ParameterSetFile/>");
                // The default Maximum of 100 is kept. The steps give 0, 33, 66 and then a jump to
                // 100. Pushing Value past Maximum throws.
                this.parameterSetProgressBar.Value += 33;
                this.ParameterSet.SaveToXml(document.DocumentElement);
                this.parameterSetProgressBar.Value += 33;
                document.Save(saveFileDialog.FileName);
                this.parameterSetProgressBar.Value = 100;
                this.ParameterSetProgressBarLabel = "Done";

                // Filename changes only when every step succeeds. On failure the catch reports
                // the error and leaves the bar part-filled.
                this.ParameterSet.Filename = saveFileDialog.FileName;
            }
            catch (Exception ex)
            {
                this.ParameterSetProgressBarLabel = "Failed";
                MessageBox.Show(ex.Message, "Save parameter set", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads a parameter set from a file
        /// </summary>
        private void Button_LoadFromFile_Click(object sender, EventArgs e)
        {
            if (this.ParameterSet == null)
            {
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Set filter options and filter index.
            openFileDialog.AddExtension = true;
            openFileDialog.Title = "Load parameter set";
            openFileDialog.Filter = @"XML Parameter Set (*.par.xml)|*.par.xml|XML Files (*.xml)|*.xml|All files (*.*)|*.*";
            openFileDialog.SupportMultiDottedExtensions = true;
            
            if (openFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
           
            if (openFileDialog.FileName == string.Empty)
            {
                return;
            }

            Form_Select_RT_Device selectionForm = new Form_Select_RT_Device(this.deviceService);
            selectionForm.MultiSelect = false;
            // The file is chosen before the device. Cancelling the device dialog loads nothing.
            if (selectionForm.ShowDialog() == DialogResult.OK)
            {
                // Select database for device to unlock loading specific parameter set
                LORREVEX.DB.LORREVEX_DBDevice orignalDbDevice = selectionForm.RtDevices[0].dbDevice;
                // The database is assigned before parsing and stays assigned even if loading then
                // fails.
                this.ParameterSet.DbDevice = orignalDbDevice;

                this.parameterSetProgressBar.Value = 0;
                this.ParameterSetProgressBarLabel = "In progress...";

                try
                {
                    // Load from a schema similar to the LORREVEX schema
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    document.Load(openFileDialog.FileName);
                    // Here the bar goes from 0 to 50 once the file is parsed, then to 100 once the
                    // set has loaded.
                    this.parameterSetProgressBar.Value += 50;
                    this.ParameterSet.Notes = string.Empty;
                    this.ParameterSet.Notes += string.Format("{0}: Parameter list loaded from file {1}", DateTime.Now, openFileDialog.FileName);
                    this.ParameterSet.LoadFromXml(document.DocumentElement);
                    this.parameterSetProgressBar.Value = 100;
                    this.ParameterSetProgressBarLabel = "Done";

                    this.ParameterSet.Filename = openFileDialog.FileName;
                }
                catch (Exception ex)
                {
                    this.ParameterSetProgressBarLabel = "Failed";
                    MessageBox.Show(ex.Message, "Load parameter set", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Handles updating data display for database linking
        /// </summary>
        private void DbDatabase_Changed(object sender, EventArgs e)
        {
            string text = string.Empty;
            // There is no separator before the device part. For example, path "a.db" and device
            // "M1" show as "a.db(Device M1)".
            if (this.ParameterSet.DbDevice.rtDevice != null)
            {
                text += "(Device " + this.ParameterSet.DbDevice.rtDevice.Name + ")";
            }

            this.textBox_Database.Text = this.ParameterSet.DbDevice.dbDatabase.DatabasePath + text;
        }

        /// <summary>
        /// Handle the select database button
        /// </summary>
        private void Button_SelectDatabase_Click(object sender, EventArgs e)
        {
            // Unlike the other handlers this one does not check for a set.
            // UpdateParameterSetBindings disables the whole control, buttons included, while the
            // set is null.
            Form_Select_RT_Device selectionForm = new Form_Select_RT_Device(this.deviceService);
            selectionForm.MultiSelect = false;
            selectionForm.Text = "Select RT Device from which to use the database";
            if (selectionForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // If the form returns no device, the exception is swallowed and the set keeps
                    // its previous database.
                    this.ParameterSet.DbDevice = selectionForm.RtDevices[0].dbDevice;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes the current contents of this parameter set to a selected device
        /// </summary>
        private void Button_WriteToDevice_Click(object sender, EventArgs e)
        {
            if (this.ParameterSet == null)
            {
                return;
            }

            Form_Select_RT_Device selectionForm = new Form_Select_RT_Device(this.deviceService);
            selectionForm.Text = "Select device to which to write parameter set";
            selectionForm.MultiSelect = false;
            if (selectionForm.ShowDialog() == DialogResult.OK)
            {
                // Based upon result we do aspects
                LORREVEX.RT.LORREVEX_RTDevice device = selectionForm.RtDevices[0];
                LORREVEX.DB.LORREVEX_DBDevice dbDevice = device.dbDevice;

                // This appends with no separator after the existing text.
                this.ParameterSet.Notes += string.Format("{0}: Write values to device {1}.", DateTime.Now, dbDevice.name);

                this.parameterSetProgressBar.Value = 0;
                this.ParameterSetProgressBarLabel = "In progress...";

                this.ParameterSet.WriteValues_To_LORREVEX_Device(device);
            }
        }
    }
}
