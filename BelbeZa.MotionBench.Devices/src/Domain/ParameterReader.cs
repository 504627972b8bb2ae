using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using BelbeZa.MotionBench.Foundation;

using BelbeZa.MotionBench.Infrastructure;
using LORREVEX.RT;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Reads parameter values.
    /// </summary>
    internal class ParameterReader : IParameterReader, IDisposable
    {
        /// <summary>
        /// The device that contains the parameters.
        /// </summary>
        private readonly Device device;

        /// <summary>
        /// Tracks whether the class has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The value converter.
        /// </summary>
        private IValueConverter valueConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterReader"/> class.
        /// </summary>
        /// <param name="device">Device from which parameter values are read.</param>
        /// <param name="valueConverter">The value converter.</param>
        public ParameterReader(Device device, IValueConverter valueConverter)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (valueConverter == null)
            {
                throw new ArgumentNullException("valueConverter");
            }

            this.valueConverter = valueConverter;

            this.device = device;
        }

        /// <summary>
        /// Number of elements requested for double[] parameters. 0 reads the whole block.
        /// </summary>
        public int ArrayReadSize { get; set; }

        /// <summary>
        /// Read the parameter value from the device.
        /// </summary>
        /// <param name="parameter">Parameter to read.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Read(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            DeviceParameter deviceParameter = new DeviceParameter(parameter, this.device);

            // Parameters whose profile names a length parameter are wrapped, so the value can be
            // trimmed afterwards to the length stored on the device.
            if (!string.IsNullOrEmpty(deviceParameter.ProfileMetaData.ProgramLengthName) ||
                parameter is ProgrammedLengthParameter)
            {
                deviceParameter = new ProgrammedLengthParameter(parameter, this.device);
            }

            // If this conversion yields null, Read returns false without issuing any read.
            LORREVEX.RT.LORREVEX_RTCharacteristic rtParameter = deviceParameter;

            if (rtParameter == null)
            {
                return false;
            }

            try
            {
                int[] index = new[] { deviceParameter.Index.GetValueOrDefault() };

                // A bool with an index is one bit of a register, so the whole register is read and
                // ReadCache picks out the bit. This branch must stay before the plain bool branch
                // below.
                if (deviceParameter.ParameterType == typeof(bool) && deviceParameter.Index != null)
                {
                    rtParameter.Read(new int[1]);
                }
                else if (deviceParameter.ParameterType == typeof(System.Enum) || 
                    deviceParameter.ParameterType == typeof(bool) || 
                    deviceParameter.ParameterType == typeof(double))
                {
                    rtParameter.Read(index);
                }
                else if (deviceParameter.ParameterType == typeof(Enum[]))
                {
                    var lorrevexParameter = rtParameter as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;
                    lorrevexParameter.ReadAll();
                }
                else if (deviceParameter.ParameterType == typeof(string))
                {
                    rtParameter.ReadAll();
                }
                else if (deviceParameter.ParameterType == typeof(double[]))
                {
                    var lorrevexParameter = rtParameter as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;
                    if (this.ArrayReadSize == 0)
                    {
                        lorrevexParameter.ReadAll();
                    }
                    else
                    {
                        lorrevexParameter.ReadArrayElements(ArrayReadSize);
                    }
                }

                // Get the cached value every time to ensure that we have the latest, converted value.
                parameter.Value = this.ReadCache(parameter);

                // The length parameter is read after the value, and its double value is truncated
                // to int. For example, "ABCDEFGH" with length 5.0 becomes "ABCDE", and a length
                // above the text length leaves it unchanged.
                var lengthParam = deviceParameter as ProgrammedLengthParameter;
                if (lengthParam != null)
                {
                    if (!this.Read(lengthParam.LengthParameter))
                    {
                        return false;
                    }
                    if (parameter.Value is string)
                    {
                        var value = (string)parameter.Value;
                        var length = (int)(double)lengthParam.LengthParameter.Value;
                        parameter.Value = value.Substring(0, Math.Min(value.Length, length));
                    }
                    else if (parameter.Value is double[])
                    {
                        // Take keeps at most that many elements, and a longer length returns the
                        // whole array.
                        parameter.Value = ((double[])parameter.Value).Take((int)(double)lengthParam.LengthParameter.Value).ToArray();
                    }
                }
            }
            catch(LORREVEX.RT.LORREVEX_RTCommsException)
            {
                return false; // Pretend the call failed.
            }
            catch(SocketException)
            {
                return false; // Pretend the call failed.
            }

            return true;
        }

        /// <summary>
        /// Read parameter values from the device.
        /// </summary>
        /// <param name="parameters">Parameters to read.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Read(params Parameter[] parameters)
        {
            // Forwards to the IEnumerable overload.
            return this.Read((IEnumerable<Parameter>)parameters);
        }

        /// <summary>
        /// Read parameter values from the device.
        /// </summary>
        /// <param name="parameters">Parameters to read.</param>
        /// <returns>True if successful, otherwise false.</returns>
        public bool Read(IEnumerable<Parameter> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            try
            {
                var nonMultiReadable = parameters;
                // With multi-frame enabled, arrays and strings are read one at a time. The rest go
                // through MultipleRead in groups built by Section(8).
                if (device.BaseDevice.MultiFrameXCPEnabled)
                {
                    var unReadable = nonMultiReadable.Where(p => { var dz = new DeviceParameter(p, device); return dz.ParameterType.IsArray | dz.ParameterType == typeof(string); });
                    nonMultiReadable = nonMultiReadable.Except<Parameter>(unReadable);

                    foreach (var p in unReadable)
                    {
                        if (!Read(p))
                        {
                            return false;
                        }
                    }

                    foreach (var paramGroup in nonMultiReadable.Section(8))
                    {
                        // Each index array has five slots. The first holds the parameter index, or
                        // 0 when it has none, and the rest are 0. A bit of a bit field is read
                        // with its word, element 0 (see ReadCache).
                        LORREVEX.RT.LORREVEX_RTCharacteristic.MultipleRead(paramGroup.Select(x => new int[] { new DeviceParameter(x, device).ParameterType == typeof(bool) ? 0 : x.Index.GetValueOrDefault(), 0, 0, 0, 0 }).ToArray(),
                            paramGroup.Select(x => (LORREVEX.RT.LORREVEX_RTCharacteristic)new DeviceParameter(x, device)).ToArray());
                        foreach (Parameter parameter in paramGroup)
                        {
                            // Values are taken from the cache so scaling and conversion match a
                            // single Read.
                            parameter.Value = this.ReadCache(parameter);
                        }
                    }
                }
                else
                {
                    // Stops at the first failure, so later parameters are left unread.
                    foreach (var parameter in nonMultiReadable)
                    {
                        if (!this.Read(parameter))
                        {
                            return false;
                        }
                    }
                }
            }
            catch(LORREVEX.RT.LORREVEX_RTCommsException)
            {
                return false; // Pretend the call failed.
            }
            catch(SocketException)
            {
                return false; // Pretend the call failed.
            }

            return true;
        }

        /// <summary>
        /// Read value from the cache of the parameter on the device. This only returns the value that was last read 
        /// using the Read() method.
        /// </summary>
        /// <param name="parameter">Parameter to read.</param>
        /// <returns>Value of the parameter.</returns>
        public object ReadCache(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // Does no device read. It builds a DeviceParameter and converts the raw value cached
            // by the last Read according to the parameter type.
            var deviceParameter = new DeviceParameter(parameter, this.device);

            int[] index = new[] { deviceParameter.Index.GetValueOrDefault() };

            ((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).ValueConverter = this.valueConverter;

            // Scaling is loaded before any value is converted. An alias gets its own scaling.
            this.valueConverter.ReadScaling(deviceParameter);

            if (deviceParameter.Alias != null)
            {
                this.valueConverter.ReadScaling(deviceParameter.Alias);
            }

            if (deviceParameter.ParameterType == typeof(System.Enum))
            {
                var value = (int)((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).GetCachedValue(index).Represented;
                // A raw value with no enum entry gives null rather than an exception.
                if (deviceParameter.EnumValues.ContainsKey(value))
                {
                    return deviceParameter.EnumValues[value];
                }
                else
                {
                    return null;
                }
            }
            else if (deviceParameter.ParameterType == typeof(bool) && deviceParameter.Index != null)
            {
                // Bitmask parameter - read the whole register and apply the mask.
                var regValue = Convert.ToInt32(((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).GetCachedValue(new int[1]).Represented); 
                // Example: index 3 gives mask 8, so a register value of 12 returns true and 4
                // returns false.
                var offsetMask = 1 << deviceParameter.Index ?? null;
                var result = regValue & offsetMask ?? 0;
                return result != 0; // We have to return as bool instead of comparing directly, in order for the result to be a boolean instead of an integer.
            }
            else if (deviceParameter.ParameterType == typeof(bool))
            {
                return Convert.ToBoolean(((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).GetCachedValue(index).Represented);
            }
            else if (deviceParameter.ParameterType == typeof(Enum[]))
            {
                var lorrevexParameter = ((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter) as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;

                var data = lorrevexParameter.GetCachedValueArray(new int[1]);

                // There is no null fallback here, so every element must have an entry in
                // EnumValues.
                return data.Represented.Select(x => deviceParameter.EnumValues[(int)x]).ToArray();
            }
            else if (deviceParameter.ParameterType == typeof(string)) 
            {
                return ((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).ArrayString;
            }
            else if (deviceParameter.ParameterType == typeof(double))
            {
                double data = ((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter).GetCachedValue(index).Represented;

                data = (double)this.valueConverter.ConvertBack(data, deviceParameter);

                return data;
            }
            else if (deviceParameter.ParameterType == typeof(double[]))
            {
                var lorrevexParameter = ((LORREVEX.RT.LORREVEX_RTCharacteristic)deviceParameter) as LORREVEX.RT.LORREVEX_RTCharacteristic_ValBlock;

                // Represented builds a new array on each get, so the converted elements are kept
                // in one copy of it.
                var data = lorrevexParameter.GetCachedValueArray(new int[1]).Represented;

                for (var i = 0; i < data.Length; i++)
                {
                    // Each element goes through ConvertBack, as a single double does.
                    data[i] = (double)this.valueConverter.ConvertBack(data[i], deviceParameter);
                }

                return data;
            }

            // Types not handled above end here. Read catches only comms and socket exceptions, so
            // this one reaches its caller.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Dispose of the instance of the <see cref="ParameterReader"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of the instance of the <see cref="ParameterReader"/> class.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Holds no resources, so disposing only sets the flag.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
