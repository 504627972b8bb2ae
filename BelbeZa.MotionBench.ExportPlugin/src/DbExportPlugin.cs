namespace BelbeZa.MotionBench.ExportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Devices.Domain;
    using ExportPlugin.Interfaces;
    using Infrastructure;
    using Slf;

    /// <summary>
    /// The database export plugin.
    /// </summary>
    [FieldBus(FieldBusType.SoE)]
    public class DbExportPlugin : SoeExportPlugin
    {
        /// <summary>
        /// The marker that opens each device section. The logical id follows after a space, and
        /// import reads it back as the last space-separated word.
        /// </summary>
        private static readonly string BeginTag = "#region MotionBench generated device";

        private static readonly string EndTag = "#endregion";

        private bool addParameterDescription;

        /// <summary>
        /// Prepended to every key. PrepareExport replaces it with the dialog prefix followed by
        /// '*'.
        /// </summary>
        private string prefix = "*";

        /// <summary>
        /// The logical id.
        /// </summary>
        private int logicalId = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbExportPlugin"/> class.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        [ImportingConstructor]
        public DbExportPlugin([Import("Device")] Device device) : base(device)
        {
        }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        public override string FileExtension => "db";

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
            using (var dialog = new Db.SaveToFileDialog())
            {
                // When the endpoint context is an int, it becomes the logical id and the user
                // cannot change it.
                if (this.Device.EndPoint.Context is int)
                {
                    dialog.LogicalId = Convert.ToInt32(this.Device.EndPoint.Context);
                    dialog.LogicalIdEnabled = false;
                }

                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }

                this.prefix = $"{dialog.Prefix}*";
                this.logicalId = dialog.LogicalId;
                this.addParameterDescription = dialog.ParameterDescriptionEnabled;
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
        /// Export a Config file to a file
        /// </summary>
        /// <param name="interaction">
        /// Interface for Implementing a Behaviour of the plugin
        /// </param>
        /// <param name="items">
        /// Items and their Values, they queried from the device
        /// </param>
        /// <param name="fileName">
        /// Name of the file to export
        /// </param>
        /// <param name="showWarning">
        /// Show a Warning if the File would be overwritten
        /// </param>
        /// <returns>
        /// A success value
        /// </returns>
        public bool ExportFile(IInteraction interaction, List<ParameterConfiguration> items, string fileName, bool showWarning = true)
        {
            if (items == null)
            {
                // A null list is rejected up front, before any text or file is touched.
                throw new NullReferenceException("items");
            }

            // make a list for the registration parameters (which may contain rt- and current-limitations)
            var registrationParameterList = items.Where(x => ScalingParameterIdentifiers.Contains((int)x.Identifier)).ToList();

            // The rest of the parameters are sent with phase 3 if they are not registration parameters
            var phase3ParameterIds = items.Except(registrationParameterList).ToList();

            string beginDeviceSection = $"{BeginTag} {this.logicalId}";
            string endDeviceSection = EndTag;

            var sb = new StringBuilder();
            sb.AppendLine(beginDeviceSection).AppendLine();

            if (items.Count > 0)
            {
                foreach (ParameterConfiguration item in items)
                {
                    // The datalen key has no logical id, unlike the phase list and opdata keys.
                    // With prefix "*" and identifier 47 it reads "*47.ds_datalen : 4".
                    sb.AppendFormat("{0}{1}.ds_datalen : {2}", this.prefix, item.Identifier, item.Size).AppendLine();
                }

                sb.AppendLine();

                // Please keep the order of phases. Phase2 parameters should be sent before any dependent phase3 parameters
                sb.AppendFormat("{0}{1}.ds_phase2_parameter_list : ", this.prefix, this.logicalId);

                foreach (ParameterConfiguration p in registrationParameterList)
                {
                    // Last() is matched by reference, so the list ends without a trailing comma.
                    // Example: "12,34".
                    string separator = registrationParameterList.Last() == p ? string.Empty : ",";
                    sb.AppendFormat("{0}{1}", p.Identifier, separator);
                }

                sb.AppendLine().AppendLine();
                sb.AppendFormat("{0}{1}.ds_phase3_parameter_list : ", this.prefix, this.logicalId);

                foreach (ParameterConfiguration p in phase3ParameterIds)
                {
                    string separator = phase3ParameterIds.Last() == p ? string.Empty : ",";
                    sb.AppendFormat("{0}{1}", p.Identifier, separator);
                }

                sb.AppendLine().AppendLine();

                foreach (ParameterConfiguration item in items)
                {
                    string value = this.ParameterConverter.ConvertToString(item.Value);

                    // The optional comment line goes before the opdata line of its parameter.
                    if (this.addParameterDescription && !string.IsNullOrEmpty(item.DisplayName))
                    {
                        sb.AppendLine();
                        sb.AppendFormat("#{0} ", item.DisplayName).AppendLine();
                    }

                    // Import reads the id between the last two dots before "ds_opdata" and the
                    // value after the first ':'. A display name or value containing ':' or '.'
                    // must not break this layout.
                    sb.AppendFormat("{0}{1}.{2}.ds_opdata : {3}", this.prefix, this.logicalId, item.Identifier, value).AppendLine();
                }
            }

            sb.AppendLine().AppendLine(endDeviceSection);

            string text = string.Empty;

            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    text = reader.ReadToEnd();
                }
            }

            string toWrite = sb.ToString();
            // Neither the id string nor EndTag is regex-escaped. "\b" keeps id 1 from matching the
            // header for id 12. Singleline lets ".*?" cross lines up to the first following
            // "#endregion".
            var regex = new Regex($"{beginDeviceSection}\\b(.*?){endDeviceSection}", RegexOptions.Singleline);
            string result = regex.Replace(text, toWrite);

            // check if the device was not found
            if (!result.Contains(toWrite))
            {
                // If the new text is already found, even without a replace, the export counts as
                // an overwrite and the user is asked, when warnings are on.
                if (!string.IsNullOrEmpty(result))
                {
                    result += "\n";
                }

                result += toWrite;
            }
            else if (showWarning)
            {
                if (!interaction.DisplayOverwriteConfirmationMessage())
                {
                    return false;
                }
            }

            // File.CreateText truncates the file, so result must already hold all other sections.
            using (StreamWriter writer = File.CreateText(fileName))
            {
                writer.Write(result);
            }

            return true;
        }

        /// <summary>
        /// Import parameters from a given file
        /// </summary>
        /// <param name="interaction">
        /// Interface for Implementing a Behaviour of the plugin
        /// </param>
        /// <param name="fileName">
        /// File to import from
        /// </param>
        /// <returns>
        /// Amount of imported Parameters
        /// </returns>
        public int ImportFromFile(IInteraction interaction, string fileName)
        {
            var configuration = new List<ParameterConfiguration>();
            var logicalIds = new List<int>();

            // get all available Configurations/Parameter Groups from the file
            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        if (line.Contains(BeginTag))
                        {
                            // The id is the last space-separated word of a header line.
                            // Convert.ToInt32 throws on a header that ends in a non-number.
                            logicalIds.Add(Convert.ToInt32(line.Split(' ').Last()));
                        }
                    }
                }
            }
            else
            {
                return -1;
            }

            if (logicalIds.Count() == 0)
            {
                interaction.NoPartNotification();
                return -1;
            }
            int selectedId = -1;

            // A known int endpoint context selects that id without asking.
            if (this.Device.EndPoint.Context is int)
            {
                selectedId = Convert.ToInt32(this.Device.EndPoint.Context);
            }

            // when we don't know which device we want to import or the device is not found
            if (selectedId == -1 || (selectedId != -1 && !logicalIds.Contains(selectedId)))
            {
                // ask the user to select one
                selectedId = interaction.GetLogicalDeviceId(logicalIds.ToArray());
                if (selectedId == -1)
                {
                    return -1;
                }
            }

            string text = string.Empty;
            using (StreamReader reader = new StreamReader(fileName))
            {
                text = reader.ReadToEnd();
            }

            string beginDevIdSection = $"{BeginTag} {selectedId}";

            string endDevIdSection = EndTag;

            // matches all Settings for the selected configuration
            var regex = new Regex($"{beginDevIdSection}\\b(.*?){endDevIdSection}", RegexOptions.Singleline);
            Match match = regex.Match(text);

            if (!match.Success)
            {
                throw new InvalidOperationException("Invalid file loaded");
            }

            // Splits on Environment.NewLine only, so a file with bare "\n" line endings arrives as
            // one piece and only its first opdata entry is read.
            string[] operationalDataParams = match.Value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string operationalDataParam in operationalDataParams)
            {
                if (operationalDataParam.Contains("ds_opdata"))
                {
                    // Example: "*1.47.ds_opdata : 5" gives "*1.47." before the key, then "47"
                    // after trimming the dot and taking the last part.
                    int idn = Convert.ToInt32(operationalDataParam.Substring(0, operationalDataParam.IndexOf("ds_opdata")).TrimEnd('.').Split('.').Last());
                    string value = operationalDataParam.Substring(operationalDataParam.IndexOf(":") + 1).Trim();

                    string nameOfParameter = this.Device.GetParameterName(idn);
                    // Identifiers the device does not know are skipped. They are not counted in
                    // the return value.
                    if (!string.IsNullOrEmpty(nameOfParameter))
                    {
                        var deviceParameter = new DeviceParameter(new Parameter(nameOfParameter), this.Device);

                        ParameterConfiguration item = new ParameterConfiguration
                        {
                            Identifier = (ProfileId)idn,
                            DisplayName = deviceParameter.DisplayName,
                            Value = this.ParameterConverter.ConvertToValue(value, deviceParameter)
                        };

                        configuration.Add(item);
                    }
                }
            }

            if (configuration != null && configuration.Count() > 0)
            {
                if (!this.WriteParameters(configuration))
                {
                    // A failed device write throws here, while the file-format errors above return
                    // -1.
                    throw new InvalidOperationException("Failed to write parameters");
                }
            }

            // Returns 0 when the section exists but has no usable opdata lines. Nothing is written
            // to the device in that case.
            return configuration.Count();
        }
    }
}
