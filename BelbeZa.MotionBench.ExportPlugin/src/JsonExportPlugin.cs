namespace BelbeZa.MotionBench.ExportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Devices.Domain;
    using ExportPlugin.Interfaces;
    using Infrastructure;
    using Newtonsoft.Json;
    using Slf;

    /// <summary>
    /// Same save and load flow as the CSV plugin, but the whole SystemConfiguration is stored as
    /// indented JSON.
    /// </summary>
    [FieldBus(FieldBusType.SoE)]
    public class JsonExportPlugin : SoeExportPlugin
    {
        /// <summary>
        /// Section name for the next export. It is set only by PrepareExport or
        /// PrepareExportSilent.
        /// </summary>
        private string deviceConfigName;

        [ImportingConstructor]
        public JsonExportPlugin([Import("Device")] Device device) : base(device)
        {
        }

        public override string FileExtension => "json";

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

                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    // Only Cancel aborts. Any other result accepts the name from the dialog.
                    return false;
                }

                this.deviceConfigName = dialog.DeviceName;
            }

            return true;
        }

        /// <summary>
        /// The silent export.
        /// </summary>
        /// <param name="deviceConfigName">
        /// The device config name.
        /// </param>
        public void PrepareExportSilent(string deviceConfigName)
        {
            // Sets the section name without a dialog, for exports that run without user
            // interaction.
            this.deviceConfigName = deviceConfigName;
        }

        /// <summary>
        /// export parameters Json to file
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

            SystemConfiguration configuration = new SystemConfiguration();
            bool deviceConfigExist = false;

            if (File.Exists(fileName))
            {
                try
                {
                    // An empty or "null" JSON file deserializes to null. The fallback keeps the
                    // empty configuration, so the file is treated as having no sections.
                    configuration = JsonConvert.DeserializeObject<SystemConfiguration>(File.ReadAllText(fileName)) ?? configuration;
                }
                catch
                {
                    LoggerService.GetLogger().Error("Failed JSON export: Could not deserialize " + fileName);
                    // A file that is not valid JSON is not overwritten.
                    return false;
                }
            }

            // Values are converted to strings in place, which changes the caller's items even when
            // the export is cancelled later.
            items.ForEach(x => x.Value = this.ParameterConverter.ConvertToString(x.Value));
            var deviceConfiguration = new DeviceConfiguration
            {
                Name = this.deviceConfigName,
                ParameterList = items
            };

            // Lookup is by exact, case-sensitive name. A match replaces the whole section, so
            // parameters missing from items are dropped.
            int index = configuration.DeviceList.Select(x => x.Name).ToList().IndexOf(deviceConfiguration.Name);
            if (index >= 0)
            {
                configuration.DeviceList[index] = deviceConfiguration;
                deviceConfigExist = true;
            }
            else
            {
                configuration.DeviceList.Add(deviceConfiguration);
            }

            // The question comes after the in-memory merge but before any write, so a refusal
            // leaves the file unchanged.
            if (deviceConfigExist && showWarningMsg)
            {
                if (!interaction.DisplayOverwriteConfirmationMessage())
                {
                    LoggerService.GetLogger().Info("Cancelled JSON export");
                    return false;
                }
            }

            // write down the new values to the file.
            File.WriteAllText(fileName, JsonConvert.SerializeObject(configuration, Formatting.Indented));
            return true;
        }

        /// <summary>
        /// import parameters from an Json file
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
            // Stays -1, so a file that cannot be parsed, like a file with no sections, returns -1.
            int parameterCount = -1;

            LoggerService.GetLogger().Info("Importing parameters from " + fileName);
            SystemConfiguration configuration = new SystemConfiguration();

            if (File.Exists(fileName))
            {
                try
                {
                    configuration = JsonConvert.DeserializeObject<SystemConfiguration>(File.ReadAllText(fileName)) ?? configuration;
                }
                catch
                {
                    LoggerService.GetLogger().Error("Failed JSON export: Could not deserialize " + fileName);
                    // Returns -1 here, like the CSV plugin. The log text says "export" although
                    // this is the import path.
                    return parameterCount;
                }
            }

            string[] listOfDeviceNames = configuration.DeviceList.Select(x => x.Name).ToArray();
            if (listOfDeviceNames.Count() == 0)
            {
                interaction.NoPartNotification();
                return -1;
            }

            // An explicit deviceName is used first. Otherwise a section named after the connected
            // device is preselected.
            deviceName = deviceName ?? listOfDeviceNames.FirstOrDefault(x => x == this.Device.Name);
            // The user picks when several sections exist and confirmation is on, or when no name
            // is known yet.
            if ((confirmSelection && listOfDeviceNames.Count() > 1) || deviceName == null)
            {
                deviceName = interaction.GetDeviceName(listOfDeviceNames, deviceName);
            }

            DeviceConfiguration deviceConfig = configuration.DeviceList.FirstOrDefault(x => x.Name == deviceName);
            if (deviceConfig != null)
            {
                deviceConfig.ParameterList.ForEach(x =>
                {
                    DeviceParameter lookUp = new DeviceParameter(new Parameter(this.Device.GetParameterName(x.Identifier)), this.Device);
                    // The cast expects string values as written by export. A JSON number or other
                    // type here would throw.
                    x.Value = this.ParameterConverter.ConvertToValue((string)x.Value, lookUp);
                });

                if (this.WriteParameters(deviceConfig.ParameterList))
                {
                    return deviceConfig.ParameterList.Count;
                }
            }

            // Reached when no section matches the chosen name or the device write fails. Both
            // cases return -1.
            return parameterCount;
        }
    }
}
