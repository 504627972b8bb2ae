using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Infrastructure;
using Slf;

namespace BelbeZa.MotionBench.ExportPlugin
{
    [FieldBus(FieldBusType.Ethernet)]
    public class DatabaseExportPlugin : IExportPlugin
    {
        private int[] scalingParameterIdentifiers = {
            76,
            77,
            78,
            79,
            33621,

            44,
            45,
            46,
            33620,
            
            160,
            161,
            162,
            86,
            93,
            94,
            208
        };
        private string prefix = "*";
        private int logicalId = 1;
        private bool addParameterDescription;

        private static string BeginTag = "#region MotionBench generated device";
        private static string EndTag = "#endregion";

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseExportPlugin"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        [ImportingConstructor]
        public DatabaseExportPlugin([Import("Device")] Device device)
        {
            Device = device;
        }

        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        /// <value>The name.</value>
        public string Name => "BelbeZa Parameter Database";

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        /// <value>The file extension.</value>
        public string FileExtension => "db";

        /// <summary>
        /// Gets the description of the plugin.
        /// </summary>
        /// <value>The description.</value>
        public string Description => "BelbeZa parameter database";

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public Device Device { get; private set; }

        /// <summary>
        /// Prepares the export.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns>
        /// True to export; False to cancel.
        /// </returns>
        public bool PrepareExport(System.Windows.Forms.Control owner)
        {
            using (var dialog = new SaveToFileDialog())
            {
                // When the endpoint carries an int context, that id is fixed and the user cannot
                // change it.
                if (Device.EndPoint.Context is int)
                {
                    dialog.LogicalId = Convert.ToInt32(Device.EndPoint.Context);
                    dialog.LogicalIdEnabled = false;
                }
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }
                // The dialog prefix always gets a trailing "*", so an empty prefix yields the
                // default "*".
                prefix = $"{dialog.Prefix}*";
                logicalId = dialog.LogicalId;
                addParameterDescription = dialog.ParameterDescriptionEnabled;
            }

            return true;
        }

        /// <summary>
        /// Exports items to the file.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="items">A list of items to export.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   <c>True</c> if successful; <c>False</c> otherwise.
        /// </returns>
        public bool ExportFile(System.Windows.Forms.Control owner, List<ParameterExportEntry> items, string fileName)
        {
            return ExportFile(new Interaction(owner), items, fileName);
        }

        /// <summary>
        /// Imports parameters from a file to the device.
        /// </summary>
        /// <param name="owner">The owner (for messageboxes).</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// The number of imported parameters (0 = none); -1 to cancel.
        /// </returns>
        public int ImportFromFile(System.Windows.Forms.Control owner, string fileName)
        {
            return ImportFromFile(new Interaction(owner), fileName);
        }

        /// <summary>
        /// Writes the given parameters to the usable memory.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// True if successful; False otherwise.
        /// </returns>
        public bool WriteParameters(List<ParameterExportEntry> parameters)
        {
            var result = false;
            using (var writer = Device.CreateWriter())
            {
                // Parameters whose id is in the scaling list are written before the scaling
                // recalculation. Every other parameter is written only after the recalculation
                // succeeds, because their scaled values depend on it.
                var unscaledParameters =
                    parameters.Where(x => scalingParameterIdentifiers.Contains((int) x.Identifier)).ToList();

                var scaledParameters = parameters.Except(unscaledParameters).ToList();

                if (unscaledParameters.Count > 0)
                {
                    result = writer.Write(new ParameterConverter(Device).ConvertFromExport(unscaledParameters));
                }

                var recalcScaling = new ProcedureCommand(Device, "ECSOESC_biRecalcScaling_ProcCmd", true);
                // If the recalculation does not succeed, the remaining parameters are never
                // written, and the result reports failure when any were left unwritten.
                if (recalcScaling.Execute() == Foundation.ExecuteResult.Success)
                {
                    // Cached scaling is dropped so the second conversion uses the recalculated
                    // factors.
                    Device.ResetParameterScaling();
                    result = writer.Write(new ParameterConverter(Device).ConvertFromExport(scaledParameters));
                }
                else if (scaledParameters.Count > 0)
                {
                    result = false;
                }

                // save NVP
                if (HasNvpParameterList(parameters))
                {
                    SaveNvpParameters();
                }
            }
            return result;
        }

        /// <summary>
        /// Exports items to the file.
        /// </summary>
        /// <param name="interaction">The interaction.</param>
        /// <param name="items">A list of items to export.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   <c>True</c> if successful; <c>False</c> otherwise.
        /// </returns>
        /// <exception cref="System.NullReferenceException">items</exception>
        public bool ExportFile(IInteraction interaction, List<ParameterExportEntry> items, string fileName)
        {
            if (items == null)
            {
                throw new NullReferenceException(nameof(items));
            }

            // Scaling parameters go in the phase 2 list and are written first. All other
            // parameters go in the phase 3 list, whose values depend on the scaling computed from
            // phase 2.
            var unscaled = items.Where(x => scalingParameterIdentifiers.Contains((int) x.Identifier)).ToList();
            var scaled = items.Except(unscaled).ToList();

            if (items.Count > 0)
            {
                // When the device knows the recalc command, an entry setting profile id 33450 to 3
                // is added at the end of the phase 2 list. This makes the target recompute scaling
                // before phase 3 is applied.
                var deviceParameter = Device.ProfileParameters.Where(x => x.Name.Equals("ECSOESC_biRecalcScaling_ProcCmd")).FirstOrDefault();
                if (deviceParameter != null)
                {
                    unscaled.Add(new ParameterExportEntry
                    {
                        DisplayName = deviceParameter.DisplayName,
                        Identifier = new ProfileId(33450, ProfileId.DisplayFormatType.Decimal),
                        Value = 3,
                        Size = 2
                    });
                }

                // maintain sorted order
                items = unscaled.Concat(scaled).ToList();
            }

            var begin = $"{BeginTag} {logicalId}";
            var end = EndTag;
            var sb = new StringBuilder();
            sb.AppendLine(begin).AppendLine();

            if (items.Count > 0)
            {
                foreach (var parameter in items)
                {
                    // One datalen line is written per parameter, e.g. prefix "*", id 76, size 4
                    // gives "*76.ds_datalen : 4".
                    sb.AppendFormat("{0}{1}.ds_datalen : {2}", prefix, parameter.Identifier, parameter.Size).AppendLine();
                }
                sb.AppendLine();

                sb.AppendFormat("{0}{1}.ds_phase2_parameter_list : ", prefix, logicalId);
                foreach (var parameter in unscaled)
                {
                    var postfix = parameter == unscaled.Last() ? "" : ",";
                    sb.AppendFormat("{0}{1}", parameter.Identifier, postfix);
                }
                sb.AppendLine().AppendLine();

                sb.AppendFormat("{0}{1}.ds_phase3_parameter_list : ", prefix, logicalId);
                foreach (var parameter in scaled)
                {
                    var postfix = parameter == scaled.Last() ? "" : ",";
                    sb.AppendFormat("{0}{1}", parameter.Identifier, postfix);
                }
                sb.AppendLine().AppendLine();

                foreach (var parameter in items)
                {
                    var value = string.Empty;
                    // Array values are joined with commas and no spaces, e.g. {1,2,3} gives
                    // "1,2,3". Import splits on the same comma. A null Value throws here.
                    if (parameter.Value.GetType().IsArray)
                    {
                        foreach (var v in (IEnumerable) parameter.Value)
                        {
                            value += $"{v},";
                        }
                        value = value.TrimEnd(',');
                    }
                    else
                    {
                        value = parameter.Value.ToString();
                    }

                    if (addParameterDescription && !string.IsNullOrEmpty(parameter.DisplayName))
                    {
                        sb.AppendLine();
                        // The description is written as a '#' comment line, which import skips
                        // because it has no "ds_opdata".
                        sb.AppendFormat("#{0} ", parameter.DisplayName).AppendLine();
                    }

                    sb.AppendFormat(
                        "{0}{1}.{2}.ds_opdata : {3}", prefix, logicalId, parameter.Identifier, value).AppendLine();
                }
            }
            sb.AppendLine().AppendLine(end);

            string content = string.Empty;
            if (File.Exists(fileName))
            {
                using (var sr = new StreamReader(fileName))
                {
                    content = sr.ReadToEnd();
                }
            }

            // replace all text between BEGIN and END with new text 
            var replacement = sb.ToString();
            // The section is found by the literal tag text, so the end tag is the first
            // "#endregion" after the begin tag. Because a regex pattern is built from it, the
            // logical id must stay a plain number. A word boundary after the id keeps "...
            // device 1" from matching inside "... device 12".
            var replacePattern = $"{begin}\\b(.*?){end}";
            var regex = new Regex(replacePattern, RegexOptions.Singleline);
            var newContent = regex.Replace(content, replacement);
            // If the replacement text is present after Replace, an existing section was
            // overwritten, so the user is asked to confirm. Otherwise no section matched and the
            // new section is appended at the end of the file.
            if (!newContent.Contains(replacement))
            {
                newContent += replacement;
            }
            else
            {
                // If the user declines, the file is left untouched and the export reports failure.
                if (!interaction.DisplayOverwriteConfirmationMessage())
                {
                    return false;
                }
            }

            // write back
            using (var sw = File.CreateText(fileName))
            {
                sw.Write(newContent);
            }

            return true;
        }

        /// <summary>
        /// Imports parameters from a file to the device.
        /// </summary>
        /// <param name="interaction">The interaction.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// The number of parameters imported; -1 for cancel.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">Invalid file loaded</exception>
        public int ImportFromFile(IInteraction interaction, string fileName)
        {
            var parameters = new List<ParameterExportEntry>();
            var logicalIds = new List<int>();

            // read content from file
            if (File.Exists(fileName))
            {
                using (var sr = new StreamReader(fileName))
                {
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        if (line.Contains(BeginTag))
                        {
                            // The logical id is taken as the last space-separated token of a
                            // begin-tag line. A non-numeric token throws a FormatException.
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
                // An empty list still falls through, and the selection prompt is shown with no
                // choices.
                interaction.NoPartNotification();
            }

            // read content from file that is between begin and end tags for the select logical ID
            // the content between the tags should then be parsed
            string body;
            {

                var selectedLogicalId = -1;
                if (Device.EndPoint.Context is int)
                {
                    selectedLogicalId = Convert.ToInt32(Device.EndPoint.Context);
                }

                // The user is asked to choose whenever the endpoint has no int context or its id
                // has no section in the file. A return of -1 cancels the import.
                if (selectedLogicalId == -1 || (selectedLogicalId != -1 && !logicalIds.Contains(selectedLogicalId)))
                {
                    selectedLogicalId = interaction.GetLogicalDeviceId(logicalIds.ToArray());
                    if (selectedLogicalId == -1)
                    {
                        return -1;
                    }
                }

                var content = string.Empty;

                using (var sr = new StreamReader(fileName))
                {
                    content = sr.ReadToEnd();
                }

                var begin = $"{BeginTag} {selectedLogicalId}";
                var end = EndTag;
                var pattern = $"{begin}\\b(.*?){end}";
                var regex = new Regex(pattern, RegexOptions.Singleline);
                var match = regex.Match(content);

                if (!match.Success)
                {
                    throw new InvalidOperationException("Invalid file loaded");
                }

                body = match.Value;
                // Lines are split on Environment.NewLine, so a file using bare '\n' stays one line
                // and only its first ds_opdata line parses.
                foreach (var line in body.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.Contains("ds_opdata"))
                    {
                        // The id is the last dotted segment before "ds_opdata", e.g.
                        // "*1.76.ds_opdata : 5" gives part "*1.76" and id 76.
                        var part = line.Substring(0, line.IndexOf("ds_opdata")).TrimEnd('.');
                        var id = Convert.ToInt32(part.Split('.').Last());
                        var value = line.Substring(line.IndexOf(":") + 1).Trim();

                        var name = DeviceParameter.ConvertIdToName(Device, id);
                        // Ids unknown to the device are skipped without logging.
                        if (!string.IsNullOrEmpty(name))
                        {
                            var parameter = new DeviceParameter(new Parameter(name), Device);
                            var entry = new ParameterExportEntry
                            {
                                Identifier = (ProfileId) id,
                                DisplayName = parameter.DisplayName
                            };

                            try
                            {
                                // Enum values are stored as indexes into EnumValues. An index out
                                // of range throws rather than being caught as a FormatException.
                                if (parameter.ParameterType == typeof(Enum))
                                {
                                    entry.Value = parameter.EnumValues[Convert.ToInt32(value)];

                                }
                                else if (parameter.ParameterType == typeof(bool))
                                {
                                    // Booleans are stored as 0 or 1, and any value other than 1
                                    // reads as false.
                                    entry.Value = Convert.ToInt32(value) == 1;

                                }
                                else if (parameter.ParameterType == typeof(Enum[]))
                                {
                                    entry.Value = (value ?? "").Split(',').Select(x => parameter.EnumValues[Convert.ToInt32(x)]).ToArray();

                                }
                                else if (parameter.ParameterType == typeof(string))
                                {
                                    entry.Value = value;
                                    // for some reason the driver does not set the name, so let's do it here
                                    if ("VER__au8DriveIdentifier".Equals(name))
                                    {
                                        Device.Name = value;
                                    }
                                }
                                else if (parameter.ParameterType == typeof(double))
                                {
                                    entry.Value = Convert.ToDouble(value);

                                }
                                else if (parameter.ParameterType == typeof(double[]))
                                {
                                    var valueArray = (value ?? "").Split(',');
                                    var doubleArray = valueArray.Select(x => Convert.ToDouble(x)).ToList();

                                    // OSNVP_au16OperationalDataList_Selected must be a smaller array -> removing entries that are not valid identifiers
                                    if ("OSNVP_au16OperationalDataList_Selected".Equals(parameter.Name))
                                    {
                                        // The loop stops at index 1, so the first element is
                                        // always kept even when it is not a valid id.
                                        for (int i = doubleArray.Count() - 1; i > 0; i--)
                                        {
                                            if (!Device.IsValidProfileId((ProfileId) doubleArray[i]))
                                            {
                                                doubleArray.RemoveAt(i);
                                            }
                                        }
                                    }
                                    entry.Value = doubleArray.ToArray();
                                }

                                // Only entries whose value parsed are added. A FormatException is
                                // logged and that one parameter is skipped.
                                parameters.Add(entry);
                            }
                            catch (FormatException ex)
                            {
                                LoggerService.GetLogger().Error("Invalid parameter configuration in file {0}: {1}, {2}", fileName, value, ex.Message);
                            }
                        }
                    }
                }
                if (parameters != null && parameters.Count() > 0)
                {
                    // All parsed parameters are written together in one call, which goes through
                    // the same two phases used for export.
                    if (!WriteParameters(parameters))
                    {
                        throw new InvalidOperationException("Failed to write parameters");
                    }
                }
            }
            return parameters.Count;
        }

        /// <summary>
        /// Determines whether a given parameter list contains the OSNVP parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        ///   <c>true</c> if the specified parameter list contains NVP parameters; otherwise, <c>false</c>.
        /// </returns>
        private bool HasNvpParameterList(List<ParameterExportEntry> parameters)
        {
            var result = false;
            var selectedParamList = new DeviceParameter(new Parameter("OSNVP_au16OperationalDataList_Selected"), Device).Identifier;
            if (parameters.Where(x => x.Identifier == selectedParamList).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Saves the Non-Volatile parameters using OSNVP_au16OperationalDataList_Selected
        /// </summary>
        private void SaveNvpParameters()
        {
            var procedure = new ProcedureCommand(Device, "OSNVP_biCommand_Write_ProcCmd");

            var result = procedure.Execute();

            // this means execution aborted
            if (result != Foundation.ExecuteResult.Success && result == Foundation.ExecuteResult.Failed)
            {
                // we need to query OSNVP__u16LastErrorCode
                using (var reader = Device.CreateReader())
                {
                    var lastError = new Parameter("OSNVP__u16LastErrorCode");
                    if (reader.Read(lastError))
                    {
                        Convert.ToInt32(lastError.Value);
                    }
                }
            }
        }
    }
}
