/*
 * Converts device parameters to and from export entries, and converts single values to and from
 * comma-separated text. ConvertToExport maps each DeviceParameter to a ParameterConfiguration
 * holding a raw value: enum keys, 1 or 0 for booleans, and doubles run through the device's value
 * converter and then turned into longs. ConvertFromExport does the reverse, rebuilding each
 * parameter from its identifier and restoring doubles with ConvertBack. All conversions use the
 * Device passed to the constructor, and ConvertToValue can rename that Device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin.Interfaces;
using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.ExportPlugin
{
    /// <summary>
    /// Converter of parameters in device to file.
    /// </summary>
    public class ParameterConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterConverter"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public ParameterConverter(Device device)
        {
            this.Device = device;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public Device Device { get; private set; }

        /// <summary>
        /// Converts from a list of configuration to device parameter.
        /// </summary>
        /// <param name="importList">The export entries.</param>
        /// <returns>The device parameters.</returns>
        public List<DeviceParameter> ConvertFromExport(List<ParameterConfiguration> importList)
        {
            // One new DeviceParameter is built per entry, in the same order; a null list throws.
            return importList.Select(x => this.CreateDeviceParameter(x)).ToList();
        }

        /// <summary>
        /// Converts to a list of configuration from device parameter.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The export entries.</returns>
        public List<ParameterConfiguration> ConvertToExport(List<DeviceParameter> parameters)
        {
            // Each parameter's current Value is turned into its raw export form; order and count
            // are kept.
            return parameters.Select(x => this.CreateParameterConfiguration(x)).ToList();
        }

        /// <summary>
        /// Convert device string value to value object.
        /// </summary>
        /// <param name="valueString">Value string input.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Value by type of parameter.</returns>
        public object ConvertToValue(string valueString, DeviceParameter parameter)
        {
            object retValue = null;
            // Types are compared exactly, so a parameter type that matches no branch returns null.
            if (parameter.ParameterType == typeof(Enum))
            {
                // The text is parsed as an integer and used as the key into EnumValues, so "2"
                // selects the entry with key 2; non-numeric text throws FormatException.
                retValue = parameter.EnumValues[Convert.ToInt32(valueString)];
            }
            else if (parameter.ParameterType == typeof(bool))
            {
                // Only a value parsing to 1 gives true; "0", "2" and null (which Convert.ToInt32
                // reads as 0) give false.
                retValue = Convert.ToInt32(valueString) == 1;
            }
            else if (parameter.ParameterType == typeof(Enum[]))
            {
                // Each comma-separated number is looked up as an enum key, so "1,3" yields the
                // values at keys 1 and 3.
                retValue = (valueString ?? string.Empty).Split(',').Select(x => parameter.EnumValues[Convert.ToInt32(x)]).ToArray();
            }
            else if (parameter.ParameterType == typeof(string))
            {
                retValue = valueString;
                // Reading the drive identifier parameter also sets the Device's Name.
                if ("VER__au8DriveIdentifier".Equals(parameter.Name))
                {
                    this.Device.Name = valueString;
                }
            }
            else if (parameter.ParameterType == typeof(double))
            {
                retValue = Convert.ToDouble(valueString);
            }
            else if (parameter.ParameterType == typeof(double[]))
            {
                var tempValue = new List<double>();
                // Null or empty text gives an empty array.
                if (!string.IsNullOrEmpty(valueString))
                {
                    foreach (string s in valueString.Split(','))
                    {
                        tempValue.Add(Convert.ToDouble(s));
                    }
                }

                // For the selected operational data list, IDs that the device rejects as profiles
                // are dropped. The loop runs backwards so RemoveAt does not shift entries still to
                // be checked; for example, [5, 9, 12] with 9 invalid becomes [5, 12].
                if ("OSNVP_au16OperationalDataList_Selected".Equals(parameter.Name))
                {
                    // only valid profiles are supported so far
                    for (int i = tempValue.Count() - 1; i >= 0; i--)
                    {
                        if (!this.Device.IsValidProfileId((ProfileId)tempValue[i]))
                        {
                            tempValue.RemoveAt(i);
                        }
                    }
                }

                retValue = tempValue.ToArray();
            }

            return retValue;
        }

        /// <summary>
        /// Convert value object to string.
        /// </summary>
        /// <param name="value">Input value object.</param>
        /// <returns>Representation as string.</returns>
        public string ConvertToString(object value)
        {
            string stringValue = Convert.ToString(string.Empty);
            // value must not be null, because GetType is called on it.
            if (value.GetType().IsArray)
            {
                foreach (var element in (Array)value)
                {
                    // Each element gets a trailing comma, and TrimEnd removes the last one, so
                    // {1.5, 2} becomes "1.5,2" and an empty array becomes "".
                    stringValue += element + ",";
                }

                stringValue = stringValue.TrimEnd(',');
            }
            else
            {
                stringValue = value.ToString();
            }

            return stringValue;
        }

        /// <summary>
        /// Size is read from the record layout of the parameter's runtime characteristic, and Value
        /// holds the raw form from GetExportValue.
        /// </summary>
        private ParameterConfiguration CreateParameterConfiguration(DeviceParameter parameter)
        {
            return new ParameterConfiguration
            {
                Identifier = parameter.Identifier,
                Size = parameter.RTCharacteristic.dbCharacteristic.DbRecordLayout.Size,
                DisplayName = parameter.DisplayName,
                Value = this.GetExportValue(parameter)
            };
        }

        private DeviceParameter CreateDeviceParameter(ParameterConfiguration exportEntry)
        {
            // create a dummy parameter to search for its name
            string name = this.Device.GetParameterName(exportEntry.Identifier);

            // The identifier is resolved to a name on the Device, and a parameter is first built
            // under that name so its metadata can be inspected.
            DeviceParameter parameter = new DeviceParameter(new Parameter(name, null), this.Device);
            // A parameter whose profile metadata names a program length is rebuilt as a
            // ProgrammedLengthParameter under the same name.
            if (parameter.ProfileMetaData.ProgramLengthName != null)
            {
                parameter = new ProgrammedLengthParameter(new Parameter(name, null), this.Device);
            }

            if ((parameter.ParameterType == typeof(Enum)) ||
                (parameter.ParameterType == typeof(Enum[])) ||
                (parameter.ParameterType == typeof(string)))
            {
                // Enum, Enum[] and string entries are assigned exactly as stored in the entry.
                parameter.Value = exportEntry.Value;
            }
            else if (parameter.ParameterType == typeof(bool))
            {
                // Mirrors the export side, where true is written as 1.
                parameter.Value = (Convert.ToInt32(exportEntry.Value) == 1);
            }
            else if (parameter.ParameterType == typeof(double))
            {
                // The converter reads the parameter's scaling, with deferred scaling forced on,
                // before ConvertBack turns the stored raw number into the parameter's value.
                IValueConverter converter = this.Device.CreateValueConverter();
                converter.ForceDeferredScaling = true;
                converter.ReadScaling(parameter);

                parameter.Value = (double)converter.ConvertBack(Convert.ToDouble(exportEntry.Value), parameter);
            }
            else if (parameter.ParameterType == typeof(double[]))
            {
                IValueConverter converter = this.Device.CreateValueConverter();
                converter.ForceDeferredScaling = true;
                converter.ReadScaling(parameter);

                // Array values can arrive as long[] or double[]; each element is converted back on
                // its own, and any other array type throws InvalidCastException.
                if (exportEntry.Value.GetType().Equals(typeof(long[])))
                {
                    parameter.Value = ((long[])exportEntry.Value).Select(x => (double)converter.ConvertBack((double)Convert.ToDouble(x), parameter)).ToArray();
                }
                else
                {
                    parameter.Value = ((double[])exportEntry.Value).Select(x => (double)converter.ConvertBack((double)Convert.ToDouble(x), parameter)).ToArray();
                }
            }

            return parameter;
        }

        private object GetExportValue(DeviceParameter parameter)
        {
            object exportValue = null;
            if (parameter.ParameterType == typeof(Enum))
            {
                // The exported value is the key of the single EnumValues pair whose value equals
                // the current Value; no match, or more than one, makes Single throw.
                exportValue = parameter.EnumValues.Single(x => x.Value.Equals(parameter.Value)).Key;
            }
            else if (parameter.ParameterType == typeof(bool))
            {
                exportValue = ((bool)parameter.Value) ? 1 : 0;
            }
            else if (parameter.ParameterType == typeof(Enum[]))
            {
                // Value must be a string array; each string is replaced by its enum key.
                exportValue = ((string[])parameter.Value).Select(x => parameter.EnumValues.Single(y => y.Value.Equals(x)).Key).ToArray();
            }
            else if (parameter.ParameterType == typeof(string))
            {
                exportValue = (string)parameter.Value;
            }
            else if (parameter.ParameterType == typeof(double))
            {
                IValueConverter converter = parameter.Device.CreateValueConverter();
                converter.ForceDeferredScaling = true;
                // If the converter returns a double, Convert.ToInt64 rounds it to the nearest
                // integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
                exportValue = Convert.ToInt64(converter.Convert((double)parameter.Value, parameter));
            }
            else if (parameter.ParameterType == typeof(double[]))
            {
                IValueConverter converter = parameter.Device.CreateValueConverter();
                converter.ForceDeferredScaling = true;
                exportValue = ((double[])parameter.Value).Select(x => Convert.ToInt64(converter.Convert(x, parameter))).ToArray();
            }

            // A parameter type that matches no branch exports null.
            return exportValue;
        }

    }
}
