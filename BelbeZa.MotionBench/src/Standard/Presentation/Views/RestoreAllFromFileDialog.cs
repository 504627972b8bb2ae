using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Import of all devices: the file, a row per device with the configuration of the file it
    /// gets (none: the device is left as it is), and the command run before the import.
    /// </summary>
    internal class RestoreAllFromFileDialog : Form
    {
        private readonly Device[] devices;
        private readonly DataGridView grid;
        private readonly DataGridViewComboBoxColumn columnName;
        private readonly TextBox textFileName;
        private readonly TextBox textCommand;
        private List<string> selectedDeviceNames = new List<string>();

        public RestoreAllFromFileDialog(Device[] devices)
        {
            this.devices = devices;

            Text = "Import";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 300);

            var labelFile = new Label { Text = "File:", Location = new Point(12, 15), AutoSize = true };
            textFileName = new TextBox { Name = "textFileName", Location = new Point(80, 12), Width = 307 };
            textFileName.Leave += (s, e) => ReadDeviceNames();
            var buttonBrowse = new Button { Text = "Browse...", Location = new Point(393, 10), Size = new Size(75, 25) };
            buttonBrowse.Click += ButtonBrowse_Click;

            grid = new DataGridView
            {
                Name = "grid",
                Location = new Point(12, 46),
                Size = new Size(456, 150),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Device", HeaderText = "Device", ReadOnly = true });
            columnName = new DataGridViewComboBoxColumn { Name = "DeviceName", HeaderText = "Configuration in file" };
            grid.Columns.Add(columnName);
            grid.DataError += (s, e) => e.Cancel = true;
            foreach (var device in devices)
            {
                grid.Rows.Add(device.Name, string.Empty);
            }

            var labelCommand = new Label { Text = "Run before:", Location = new Point(12, 211), AutoSize = true };
            textCommand = new TextBox { Name = "textCommand", Location = new Point(80, 208), Width = 388 };

            var buttonOk = new Button { Text = "OK", Location = new Point(312, 260), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = "Cancel", Location = new Point(393, 260), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            Controls.AddRange(new Control[] { labelFile, textFileName, buttonBrowse, grid, labelCommand, textCommand, buttonOk, buttonCancel });
        }

        public string FileName
        {
            get { return textFileName.Text; }
        }

        public string CommandText
        {
            get { return textCommand.Text; }
        }

        /// <summary>
        /// The configuration chosen for each device, in the order of the devices; empty for none.
        /// </summary>
        public List<string> SelectedDeviceNames
        {
            get { return grid.Rows.Cast<DataGridViewRow>().Select(x => Convert.ToString(x.Cells["DeviceName"].Value)).ToList(); }
        }

        /// <summary>
        /// The devices that get a configuration, each with the name of its configuration.
        /// </summary>
        public Dictionary<Device, string> DeviceSelectedDeviceNameMap
        {
            get
            {
                var names = SelectedDeviceNames;
                return devices.Select((device, i) => new { device, name = names[i] })
                              .Where(x => !string.IsNullOrEmpty(x.name))
                              .ToDictionary(x => x.device, x => x.name);
            }
        }

        /// <summary>
        /// Sets the file and the command; the earlier choices are kept where the file still
        /// holds them, otherwise a device gets the configuration of its own name.
        /// </summary>
        public void LoadSettings(List<string> selectedDeviceNames, string fileName, string commandText)
        {
            this.selectedDeviceNames = selectedDeviceNames;
            textFileName.Text = fileName;
            textCommand.Text = commandText;
            ReadDeviceNames();
        }

        private void ReadDeviceNames()
        {
            var names = new List<string> { string.Empty };
            if (File.Exists(FileName))
            {
                try
                {
                    using (var reader = XmlReader.Create(FileName))
                    {
                        var configuration = (SystemConfiguration)new DataContractSerializer(typeof(SystemConfiguration)).ReadObject(reader);
                        names.AddRange(configuration.DeviceList.Select(x => x.Name));
                    }
                }
                catch (SerializationException)
                {
                }
                catch (XmlException)
                {
                }
            }

            columnName.Items.Clear();
            columnName.Items.AddRange(names.ToArray());

            for (int i = 0; i < devices.Length; i++)
            {
                string name = i < selectedDeviceNames.Count && names.Contains(selectedDeviceNames[i])
                    ? selectedDeviceNames[i]
                    : names.Contains(devices[i].Name) ? devices[i].Name : string.Empty;
                grid.Rows[i].Cells["DeviceName"].Value = name;
            }
        }

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = Path.GetFileName(FileName);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textFileName.Text = dialog.FileName;
                    ReadDeviceNames();
                }
            }
        }
    }
}
