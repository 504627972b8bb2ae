using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Export of all devices: a row per device (exported or not, and the name of its
    /// configuration in the file), the file, and the command run after the export.
    /// </summary>
    internal class SaveAllToFileDialog : Form
    {
        private readonly Device[] devices;
        private readonly DataGridView grid;
        private readonly TextBox textFileName;
        private readonly TextBox textCommand;

        public SaveAllToFileDialog(Device[] devices)
        {
            this.devices = devices;

            Text = "Export";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 300);

            grid = new DataGridView
            {
                Name = "grid",
                Location = new Point(12, 12),
                Size = new Size(456, 150),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Export", HeaderText = "Export", FillWeight = 20 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Device", HeaderText = "Device", ReadOnly = true, FillWeight = 40 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "DeviceName", HeaderText = "Name in file", FillWeight = 40 });
            foreach (var device in devices)
            {
                grid.Rows.Add(true, device.Name, device.Name);
            }

            var labelFile = new Label { Text = "File:", Location = new Point(12, 177), AutoSize = true };
            textFileName = new TextBox { Name = "textFileName", Location = new Point(80, 174), Width = 307 };
            var buttonBrowse = new Button { Text = "Browse...", Location = new Point(393, 172), Size = new Size(75, 25) };
            buttonBrowse.Click += ButtonBrowse_Click;

            var labelCommand = new Label { Text = "Run after:", Location = new Point(12, 211), AutoSize = true };
            textCommand = new TextBox { Name = "textCommand", Location = new Point(80, 208), Width = 388 };

            var buttonOk = new Button { Text = "OK", Location = new Point(312, 260), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = "Cancel", Location = new Point(393, 260), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            Controls.AddRange(new Control[] { grid, labelFile, textFileName, buttonBrowse, labelCommand, textCommand, buttonOk, buttonCancel });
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
        /// The rows as they are now, to open the dialog with them next time.
        /// </summary>
        public IEnumerable<DeviceExportSettings> DeviceExportSettingList
        {
            get
            {
                return devices.Select((device, i) => new DeviceExportSettings(
                    device, (bool)grid.Rows[i].Cells["Export"].Value, Convert.ToString(grid.Rows[i].Cells["DeviceName"].Value))).ToList();
            }
        }

        /// <summary>
        /// The devices to export, each with its name in the file and the file.
        /// </summary>
        public IEnumerable<DatabaseExportSettings> DatabaseExportSettingList
        {
            get
            {
                return DeviceExportSettingList.Where(x => x.Export)
                    .Select(x => new DatabaseExportSettings(x.Device, x.DeviceName, FileName)).ToList();
            }
        }

        /// <summary>
        /// Sets the rows of the devices that have earlier settings, the file and the command.
        /// </summary>
        public void LoadSettings(IEnumerable<DeviceExportSettings> settings, string fileName, string commandText)
        {
            for (int i = 0; i < devices.Length; i++)
            {
                var setting = settings.FirstOrDefault(x => x.Device == devices[i]);
                if (setting != null)
                {
                    grid.Rows[i].Cells["Export"].Value = setting.Export;
                    grid.Rows[i].Cells["DeviceName"].Value = setting.DeviceName;
                }
            }

            textFileName.Text = fileName;
            textCommand.Text = commandText;
        }

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.OverwritePrompt = false;
                dialog.FileName = Path.GetFileName(FileName);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textFileName.Text = dialog.FileName;
                }
            }
        }
    }
}
