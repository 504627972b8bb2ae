namespace BelbeZa.MotionBench.ExportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Csv;
    using Devices.Domain;
    using ExportPlugin.Interfaces;
    using Infrastructure;
    using Slf;

    /// <summary>
    /// Exports one section per device config name into a CSV file and imports a chosen section
    /// back. Rows of other sections in the same file are kept on export.
    /// </summary>
    [FieldBus(FieldBusType.SoE)]
    public class CsvExportPlugin : SoeExportPlugin
    {
        /// <summary>
        /// Section name used by the next export. It is set only by PrepareExport or
        /// PrepareExportSilent and stays null until one of them runs.
        /// </summary>
        private string deviceConfigName;

        [ImportingConstructor]
        public CsvExportPlugin([Import("Device")] Device device) : base(device)
        {
        }

        public override string FileExtension => "csv";

        /// <summary>
        /// The silent export.
        /// </summary>
        /// <param name="deviceConfigName">
        /// The device config name.
        /// </param>
        public void PrepareExportSilent(string deviceConfigName)
        {
            // Sets the section name without a dialog, so an unattended export can run ExportFile
            // right after this call.
            this.deviceConfigName = deviceConfigName;
        }

        /// <summary>
        /// Prepare the file export plugin.
        /// </summary>
        /// <param name="owner">
        /// The owner object.
        /// </param>
        /// <returns>
        /// returns true if the export was successfully prepared.
        /// </returns>
        public override bool PrepareExport(Control owner)
        {
            using (var dialog = new SaveToFileDialog())
            {
                dialog.DeviceName = this.Device.Name;

                // Only Cancel aborts. Any other dialog result takes the name typed in the dialog.
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }

                this.deviceConfigName = dialog.DeviceName;
            }

            return true;
        }

        /// <summary>
        /// export parameters to a file.
        /// </summary>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="showWarningMsg">
        /// The show warning msg.
        /// </param>
        /// <returns>
        /// returns true if export is successful
        /// </returns>
        public override bool ExportFile(Control owner, List<ParameterConfiguration> items, string fileName, bool showWarningMsg = true)
        {
            return this.ExportFile(new Interaction(owner), items, fileName, showWarningMsg);
        }

        /// <summary>
        /// Import of parameters from a file.
        /// Plugin-Config is not supported.
        /// </summary>
        /// <param name="owner">
        /// owner calling this plugin - for visualization
        /// </param>
        /// <param name="fileName">
        /// The file to read from
        /// </param>
        /// <returns>
        /// returns the amount of imported parameters.
        /// </returns>
        public override int ImportFromFile(Control owner, string fileName)
        {
            return this.ImportFromFile(new Interaction(owner), fileName);
        }

        /// <summary>
        /// Import of parameters from a file.
        /// </summary>
        /// <param name="owner">
        /// owner calling this plugin - for visualization
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="deviceName">
        /// The device name.
        /// </param>
        /// <param name="confirmSelection">
        /// request the user to select specific device
        /// </param>
        /// <returns>
        /// returns the amount of imported parameters.
        /// </returns>
        public int ImportFromFile(Control owner, string fileName, string deviceName = null, bool confirmSelection = true)
        {
            return this.ImportFromFile(new Interaction(owner), fileName, deviceName, confirmSelection);
        }

        /// <summary>
        /// export parameters csv to file
        /// </summary>
        /// <param name="interaction">
        /// specific implementation of user interactions
        /// </param>
        /// <param name="items">
        /// a list of parameters
        /// </param>
        /// <param name="fileName">
        /// name of the file to export to
        /// </param>
        /// <param name="showWarningMsg">
        /// show the overwrite warning message
        /// </param>
        /// <returns>
        /// true if the parameters was successfully exported
        /// </returns>
        private bool ExportFile(IInteraction interaction, List<ParameterConfiguration> items, string fileName, bool showWarningMsg = true)
        {
            LoggerService.GetLogger().Info("Exporting " + items.Count + " parameters to " + fileName);

            // Starts empty, so a missing file gives a new file holding only this section.
            SystemConfiguration configuration = new SystemConfiguration();
            bool deviceConfigExist = false;

            if (File.Exists(fileName))
            {
                try
                {
                    configuration = this.Deserialize(fileName);
                }
                catch
                {
                    LoggerService.GetLogger().Error("Failed CSV export: Could not deserialize " + fileName);
                    // An unreadable file is left untouched rather than replaced by a file holding
                    // only the new section.
                    return false;
                }
            }

            // Values are turned into strings in place, so the caller's ParameterConfiguration
            // objects hold strings after this call, even if the user later cancels.
            items.ForEach(x => x.Value = this.ParameterConverter.ConvertToString(x.Value));

            var deviceConfiguration = new DeviceConfiguration
            {
                Name = this.deviceConfigName,
                ParameterList = items
            };

            // Matching is by exact, case-sensitive name. A null section name matches a section
            // whose name is null.
            int index = configuration.DeviceList.Select(x => x.Name).ToList().IndexOf(deviceConfiguration.Name);
            if (index >= 0)
            {
                // The whole section is replaced, not merged. Parameters present only in the old
                // section are dropped.
                configuration.DeviceList[index] = deviceConfiguration;
                deviceConfigExist = true;
            }
            else
            {
                configuration.DeviceList.Add(deviceConfiguration);
            }

            // The user is asked only after the merge, but nothing has been written yet, so
            // cancelling leaves the file as it was.
            if (deviceConfigExist && showWarningMsg)
            {
                if (!interaction.DisplayOverwriteConfirmationMessage())
                {
                    LoggerService.GetLogger().Info("Cancelled CSV export");
                    return false;
                }
            }

            // The whole file is rewritten from the merged configuration, so every section is
            // re-serialized, including untouched ones.
            this.Serialize(configuration, fileName);

            return true;
        }

        /// <summary>
        /// import parameters from an CSV file
        /// </summary>
        /// <param name="interaction">
        /// specific implementation of user interactions
        /// </param>
        /// <param name="fileName">
        /// name of the file to import
        /// </param>
        /// <param name="deviceName">
        /// device name
        /// </param>
        /// <param name="confirmSelection">
        /// request the user to select specific device
        /// </param>
        /// <returns>
        /// the number of imported parameters.
        /// </returns>
        private int ImportFromFile(IInteraction interaction, string fileName, string deviceName = null, bool confirmSelection = true)
        {
            LoggerService.GetLogger().Info("Importing parameters from " + fileName);
            SystemConfiguration configuration = new SystemConfiguration();

            if (File.Exists(fileName))
            {
                try
                {
                    configuration = this.Deserialize(fileName);
                }
                catch
                {
                    LoggerService.GetLogger().Error("Failed CSV export: Could not deserialize " + fileName);
                    // -1 means nothing was imported. The log text says "export" although this is
                    // the import path.
                    return -1;
                }
            }

            string[] listOfDeviceNames = configuration.DeviceList.Select(x => x.Name).ToArray();
            // An empty or missing file has no sections. The user is told, and the method returns
            // -1.
            if (listOfDeviceNames.Count() == 0)
            {
                interaction.NoPartNotification();
                return -1;
            }

            // An explicit deviceName wins. Otherwise a section named like the connected device is
            // preselected, or null if none exists.
            deviceName = deviceName ?? listOfDeviceNames.FirstOrDefault(x => x == this.Device.Name);
            // The user is asked when several sections exist and confirmation is wanted, or when no
            // section could be chosen automatically. A single matching section with a known name
            // is imported silently.
            if ((confirmSelection && listOfDeviceNames.Count() > 1) || deviceName == null)
            {
                deviceName = interaction.GetDeviceName(listOfDeviceNames, deviceName);
            }

            // If the user's choice matches no section, for example after a cancel returning null,
            // nothing is written and the method returns -1.
            DeviceConfiguration deviceConfig = configuration.DeviceList.FirstOrDefault(x => x.Name == deviceName);
            if (deviceConfig != null)
            {
                deviceConfig.ParameterList.ForEach(x =>
                {
                    // The parameter definition is looked up by identifier so that the stored
                    // string is parsed with that parameter's type.
                    DeviceParameter lookUp = new DeviceParameter(new Parameter(this.Device.GetParameterName(x.Identifier)), this.Device);
                    // The value must still be a string from Deserialize. A non-string value here
                    // would make the cast throw.
                    x.Value = this.ParameterConverter.ConvertToValue((string)x.Value, lookUp);
                });

                if (this.WriteParameters(deviceConfig.ParameterList))
                {
                    // The count is returned only when the device accepted the write. A failed
                    // write also gives -1.
                    return deviceConfig.ParameterList.Count;
                }
            }

            return -1;
        }

        private SystemConfiguration Deserialize(string filename)
        {
            var results = new SystemConfiguration();
            // CsvReader is given the whole text. The first row is the header written by Serialize.
            var records = CsvReader.ReadFromText(File.ReadAllText(filename));

            foreach (var line in records)
            {
                // Expects the column order Device, Idn, Name, Value, Size. int.Parse throws on a
                // malformed row, and the callers treat that as an unreadable file.
                string configName = line[0];
                int idn = int.Parse(line[1]);
                string paramName = line[2];
                string value = line[3];
                int size = int.Parse(line[4]);

                // Rows with the same device name are collected into one section in file order. A
                // new section is created on the first row of each name.
                var deviceConfig = results.DeviceList.FirstOrDefault(x => x.Name.Equals(configName));
                if (deviceConfig == null)
                {
                    deviceConfig = new DeviceConfiguration { Name = configName };
                    results.DeviceList.Add(deviceConfig);
                }

                deviceConfig.ParameterList.Add(new ParameterConfiguration
                {
                    DisplayName = paramName,
                    Identifier = new ProfileId(idn, ProfileId.DisplayFormatType.Dec),
                    Size = size,
                    Value = value
                });
            }

            return results;
        }

        private bool Serialize(SystemConfiguration configuration, string filename)
        {
            var lines = new List<string[]>();

            foreach (DeviceConfiguration device in configuration.DeviceList)
            {
                foreach (ParameterConfiguration parameter in device.ParameterList)
                {
                    // Identifier.ToString must write the plain decimal number, since Deserialize
                    // reads this column back with int.Parse.
                    lines.Add(new[] { device.Name, parameter.Identifier.ToString(), parameter.DisplayName, parameter.Value.ToString(), parameter.Size.ToString() });
                }
            }

            // StreamWriter truncates the existing file, so the serialized configuration must
            // already hold every section.
            using (var stream = new StreamWriter(filename))
            {
                CsvWriter.Write(stream, new[] { "Device", "Idn", "Name", "Value", "Size" }, lines);
            }

            return true;
        }
    }
}
