/*
 * Writes parameter values to a device in two steps: the value is first converted and stored in the
 * cached value of the parameter's RT characteristic, and then that cache is sent to the device. A
 * single write goes through Write, which picks the transmit call by the parameter's type. For a
 * programmed-length parameter holding an array or string, Write also writes the length parameter.
 * The list methods choose a path by the device's MultiFrameXCPEnabled flag: without it, each
 * parameter goes through Write in turn; with it, scalar parameters are cached in groups, sent
 * together by MultipleWrite and read back into Parameter.Value, and arrays and strings are then
 * written one at a time. The public write methods turn RT comms exceptions into a false result,
 * while other exceptions reach the caller.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using BelbeZa.MotionBench.Infrastructure;
    using BelbeZa.MotionBench.Foundation;

    using RT = LORREVEX.RT;

    /// <summary>
    /// Keeps only the device and converter given at construction. Every call builds fresh
    /// DeviceParameter wrappers, so the cached values are held by the RT characteristics and not by
    /// this object.
    /// </summary>
    internal class ParameterWriter : IParameterWriter
    {
        #region Fields
        /// <summary>
        /// Supplies the DeviceParameter wrappers and the MultiFrameXCPEnabled flag that chooses
        /// between batch and separate writes.
        /// </summary>
        private readonly Device device;
        private bool disposed;
        /// <summary>
        /// Assigned to each characteristic in WriteCache and used there to read scaling and to turn
        /// scaled doubles into represented values.
        /// </summary>
        private IValueConverter valueConverter;
        #endregion
		
        #region Constructors

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException before any field is
        /// set.
        /// </summary>
        public ParameterWriter(Device device, IValueConverter valueConverter)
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
		
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Writes the value the parameter already holds. Write uses this overload to follow up a
        /// programmed length with its length parameter.
        /// </summary>
        public bool Write(Parameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            return this.Write(parameter, parameter.Value);
        }

        /// <summary>
        /// Returns false when the parameter is read-only, when WriteCache rejects the value, or
        /// when the RT layer throws a comms exception. Other exceptions, such as an enum name with
        /// no match in WriteCache or a value of the wrong type for a cast, reach the caller.
        /// </summary>
        public bool Write(Parameter parameter, object value)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            DeviceParameter devicePar = new DeviceParameter(parameter, this.device);
            // A profile entry that names a program length, or a parameter already of that type,
            // switches to the ProgrammedLengthParameter wrapper so the length follow-up below can
            // run.
            if (!string.IsNullOrEmpty(devicePar.ProfileMetaData.ProgramLengthName) ||
                parameter is ProgrammedLengthParameter)
            {
                devicePar = new ProgrammedLengthParameter(parameter, this.device);
            }

            if (devicePar.IsReadOnly)
            {
                return false;
            }

            // A parameter without an index addresses element 0.
            int[] index = { devicePar.Index.GetValueOrDefault() };

            try
            {
                // The cache must hold the new value before any transmit call, because the RT
                // writes below are given only an index or a count and send what is cached. A
                // rejected value returns false before anything is sent.
                if (!this.WriteCache(parameter, value))
                {
                    return false;
                }

                // An indexed bool is one bit of a bit field. WriteCache merged the bit into the
                // word at element 0, so the whole word at element 0 is sent rather than element
                // Index.
                if (devicePar.ParameterType == typeof(bool) && devicePar.Index.HasValue)
                {
                    devicePar.RTCharacteristic.Write(new[] { 0 });
                }
                else if (devicePar.ParameterType == typeof(Enum) ||
                    devicePar.ParameterType == typeof(bool) ||
                    devicePar.ParameterType == typeof(double))
                {
                    // Scalars send the single element at the parameter's index.
                    devicePar.RTCharacteristic.Write(index);
                }
                else if (devicePar.ParameterType == typeof(Enum[]))
                {
                    // Blocks send as many elements as the value holds: a three-name enum array
                    // sends elements 0 to 2, which WriteCache filled from position 0.
                    string[] values = (string[])value;
                    ((RT.LORREVEX_RTCharacteristic_ValBlock)(RT.LORREVEX_RTCharacteristic)devicePar).Write(values.Length);
                }
                else if (devicePar.ParameterType == typeof(string))
                {
                    ((RT.LORREVEX_RTCharacteristic_ASCII)(RT.LORREVEX_RTCharacteristic)devicePar).WriteAll();
                }
                else if (devicePar.ParameterType == typeof(double[]))
                {
                    var values = (double[])value;
                    ((RT.LORREVEX_RTCharacteristic_ValBlock)(RT.LORREVEX_RTCharacteristic)devicePar).Write(values.Length);
                }

                // The caller's parameter and the wrapper take the value only after the transmit
                // calls have returned. If they throw a comms exception, Parameter.Value is left
                // unchanged.
                parameter.Value = value;
                devicePar.Value = value;

                // Only array and string values change a programmed length, so only they trigger a
                // write of the length parameter. That write uses the value the length parameter
                // already holds, and its result is not checked.
                var programLength = devicePar as ProgrammedLengthParameter; 
                if (programLength != null)
                {
                    if (value is double[] || value is string)
                    {
                        Write(programLength.LengthParameter);
                    }
                }
            }
            catch (RT.LORREVEX_RTCommsException)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// One parameter goes straight to Write, and any other count, including zero, takes the
        /// array overload. The sequence is enumerated several times, so it must yield the same
        /// items on each pass.
        /// </summary>
        public bool TryWrite(IEnumerable<Parameter> parameters)
        {
            if (parameters.Count() == 1)
            {
                var par = parameters.First();
                return Write(par, par.Value);
            }

            return TryWrite(
                parameters.ToArray(),
                parameters.Select(x => x.Value).ToArray());
        }
        
        /// <summary>
        /// Parameters and values pair by position, so values must be at least as long as
        /// parameters. Read-only parameters are skipped without affecting the result, and empty
        /// arrays return true.
        /// </summary>
        public bool TryWrite(Parameter[] parameters, object[] values)
        {
            bool success = false;

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            try
            {
                // With multi-frame transfers, scalar parameters are sent in groups through
                // MultipleWrite; otherwise each parameter is written alone.
                if (this.device.BaseDevice.MultiFrameXCPEnabled)
                {
                    success = this.WriteBatch(parameters, values);
                }
                else
                {
                    success = this.WriteSeparate(parameters, values);
                }
            }
            catch (RT.LORREVEX_RTCommsException)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Chooses a path as TryWrite does, but goes to the overload that counts read-only
        /// parameters as failures. A single read-only parameter returns false from Write.
        /// </summary>
        public bool WriteAll(IEnumerable<Parameter> parameters)
        {
            if (parameters.Count() == 1)
            {
                var par = parameters.First();
                return Write(par, par.Value);
            }

            return WriteAll(
                parameters.ToArray(),
                parameters.Select(x => x.Value).ToArray());
        }

        /// <summary>
        /// Unlike TryWrite, a read-only parameter makes the result false, though the remaining
        /// parameters are still attempted.
        /// </summary>
        public bool WriteAll(Parameter[] parameters, object[] values)
        {
            bool success = false;

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            try
            {
                if (this.device.BaseDevice.MultiFrameXCPEnabled)
                {
                    success = this.WriteAllBatch(parameters, values);
                }
                else
                {
                    success = this.WriteAllSeparate(parameters, values);
                }
            }
            catch (RT.LORREVEX_RTCommsException)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Parameters without a default are dropped, and the rest are written with their defaults
        /// through TryWrite, so read-only ones are skipped without changing the result. The
        /// filtered sequence is deferred and is evaluated once for each array.
        /// </summary>
        public bool WriteDefault(IEnumerable<Parameter> parameters)
        {
            parameters = parameters.Where(x => x.DefaultValue != null);
            return this.TryWrite(
                parameters.ToArray(),
                parameters.Select(x => x.DefaultValue).ToArray());
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Sets the flag on the first call; later calls change nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Converts the value for the parameter's type and stores it in the characteristic's cache
        /// without sending anything. It returns false only when the double or double-array cache
        /// reports no data. A type outside the six handled here caches nothing and returns true.
        /// </summary>
        private bool WriteCache(Parameter parameter, object value)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var devicePar = new DeviceParameter(parameter, this.device);
            int[] index = { devicePar.Index.GetValueOrDefault() };

            // The converter and its scaling must be in place before any represented value is built
            // below, because the double branch converts through them. The alias, when present, has
            // its scaling read as well.
            devicePar.RTCharacteristic.ValueConverter = this.valueConverter;
            this.valueConverter.ReadScaling(devicePar);
            if (devicePar.Alias != null)
            {
                this.valueConverter.ReadScaling(devicePar.Alias);
            }

            if (devicePar.ParameterType == typeof(Enum))
            {
                var represented = new RT.LORREVEX_Value(devicePar);
                // An int value is the enum key itself and is cached as it is.
                if (value is int)
                {
                    represented.Represented = (int)value;
                }
                else
                {
                    // Any other value is matched by its string form against the enum names, and
                    // the key of the first match is cached. No match throws from First.
                    represented.Represented = (double)devicePar.EnumValues.First(x => x.Value.Equals(value.ToString())).Key;
                }

                devicePar.RTCharacteristic.SetCachedValue(represented, index);
            }
            else if (devicePar.ParameterType == typeof(bool))
            {
                if (devicePar.Index.HasValue)
                {
                    // The current word at element 0 is read from the cache so that only bit Index
                    // changes: with a cached word of 5 (binary 101), setting Index 1 gives 7 and
                    // clearing Index 2 gives 1. C# masks a shift count to its low five bits, so an
                    // Index of 32 acts on bit 0.
                    var representedValue = Convert.ToInt32(devicePar.RTCharacteristic.GetCachedValue(new[] { 0 }).Represented);
                    if (Convert.ToBoolean(value, CultureInfo.InvariantCulture))
                    {
                        representedValue = representedValue | (1 << devicePar.Index.Value);
                    }
                    else
                    {
                        representedValue = representedValue & ~(1 << devicePar.Index.Value);
                    }

                    var represented2 = new RT.LORREVEX_Value(devicePar) { Represented = Convert.ToDouble(representedValue) };
                    devicePar.RTCharacteristic.SetCachedValue(represented2, new[] { 0 });
                }
                else
                {
                    var represented2 = new RT.LORREVEX_Value(devicePar);
                    // A plain bool is cached as 1 or 0 at its own index. The direct cast needs an
                    // actual bool, while the bit-field branch accepts anything Convert.ToBoolean
                    // takes.
                    represented2.Represented = Convert.ToDouble((bool)value);
                    devicePar.RTCharacteristic.SetCachedValue(represented2, index);
                }
            }
            else if (devicePar.ParameterType == typeof(Enum[]))
            {
                // Each name must match exactly one enum entry, or Single throws. Element i of the
                // cache gets the key of the i-th name, counting from 0 whatever the parameter's
                // index is.
                var vals = ((string[])value).Select(x => devicePar.EnumValues.Single(y => y.Value.Equals(x)).Key).ToArray();

                for (int i = 0; i < vals.Length; i++)
                {
                    var represented2 = new RT.LORREVEX_Value(devicePar) { Represented = vals[i] };
                    devicePar.RTCharacteristic.SetCachedValue(
                        represented2,
                        new[] { i });
                }
            }
            else if (devicePar.ParameterType == typeof(string))
            {
                // The string is stored whole, and the ASCII WriteAll call in Write sends it.
                devicePar.RTCharacteristic.ArrayString = (string)value;
            }
            else if (devicePar.ParameterType == typeof(double))
            {
                double unscaled;
                if (value is ProfileId)
                {
                    // A ProfileId goes through its explicit conversion to double. Anything else is
                    // converted with the invariant culture, so the string "2.5" gives 2.5 whatever
                    // the current culture is.
                    unscaled = (double)(value as ProfileId);
                }
                else
                {
                    unscaled = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }

                var represented = new RT.LORREVEX_Value(devicePar);
                // The converter turns the scaled input into the represented value. ScaledValue is
                // also filled in, but only when there is no alias.
                if (devicePar.Alias == null)
                {
                    represented.Represented = (double)this.valueConverter.Convert(unscaled, devicePar);
                    represented.ScaledValue = unscaled;
                }
                else
                {
                    represented.Represented = (double)this.valueConverter.Convert(unscaled, devicePar);
                }

                devicePar.RTCharacteristic.SetCachedValue(represented, index);
                
                // A null Data after storing means the cache did not take the value; Write then
                // returns false before sending anything.
                if (devicePar.RTCharacteristic.GetCachedValue(index).Data == null)
                {
                    return false;
                }
            }
            else if (devicePar.ParameterType == typeof(double[]))
            {
                var vals = (double[])value;
                // Array elements are cached by position from 0 as scaled values, and the converter
                // is not called here.
                for (int i = 0; i < vals.Length; i++)
                {
                    var represented = new RT.LORREVEX_Value(devicePar)
                    {
                        ScaledValue = vals[i]
                    };

                    devicePar.RTCharacteristic.SetCachedValue(represented, new[] { i });

                    if (devicePar.RTCharacteristic.GetCachedValue(index).Data == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes to the device parameters in the order in which they are arranged in the array,
        /// without caching data between writes.
        /// </summary>
        /// <param name="parameters">The parameters to write.</param>
        /// <param name="values">The corresponding values.</param>
        /// <returns>True if all parameters are successfully written, otherwise false.</returns>
        private bool WriteSeparate(Parameter[] parameters, object[] values)
        {
            bool success = true;
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Read-only entries are skipped. The first failed write stops the loop and returns
            // false, so earlier writes stay on the device and later ones are not attempted.
            for (int i = 0; i < parameters.Length; i++)
            {
                var dp = new DeviceParameter(parameters[i], this.device);
                if (!dp.IsReadOnly && !this.Write(parameters[i], values[i]))
                {
                    return false;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes to the device parameters in the order in which they are arranged in the array.
        /// Parameters values are cached between writes.
        /// </summary>
        /// <param name="parameters">The parameters to write.</param>
        /// <param name="values">The corresponding values.</param>
        /// <returns>True if all parameters are successfully written, otherwise false.</returns>
        private bool WriteBatch(Parameter[] parameters, object[] values)
        {
            bool success = true;

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            
            // This path depends on multi-frame transfers. TryWrite checks the same flag before
            // calling it, so the throw only stops a direct call made without the flag.
            if (!this.device.BaseDevice.MultiFrameXCPEnabled)
            {
                throw new InvalidOperationException();
            }

            // Arrays and strings are set aside for single writes through Write, which sends blocks
            // and handles programmed lengths. All other writable entries are grouped for
            // MultipleWrite, and read-only entries are dropped.
            var devParametersAndValues = new List<Tuple<Parameter, object>>();
            var progLengthParametersAndValues = new List<Tuple<Parameter, object>>();
            for (int i = 0; i < parameters.Length; i++)
            {
                var par = new DeviceParameter(parameters[i], this.device);
                if (!par.IsReadOnly)
                {
                    var parameterAndValue = new Tuple<Parameter, object>(parameters[i], values[i]);
                    if (par.ParameterType.IsArray || par.ParameterType == typeof(string))
                    {
                        devParametersAndValues.Add(parameterAndValue);
                    }
                    else
                    {
                        progLengthParametersAndValues.Add(parameterAndValue);
                    }
                }
            }

            // Each group from Section(8) is fully cached before one MultipleWrite sends it. A
            // cache failure returns false at once, so earlier groups are already sent and no array
            // or string entry is written.
            foreach (var batch in progLengthParametersAndValues.Section(8))
            {
                foreach (var par in batch)
                {
                    if (!this.WriteCache(par.Item1, par.Item2))
                    {
                        return false;
                    }
                }

                // Each address is five ints, with the parameter index first and the remaining four
                // zero. The index of a bit of a bit field names the bit, not an element: its word
                // is element 0, where WriteCache put it.
                RT.LORREVEX_RTCharacteristic.MultipleWrite(
                    batch.Select(x => new[] { new DeviceParameter(x.Item1, this.device).ParameterType == typeof(bool) ? 0 : x.Item1.Index.GetValueOrDefault(), 0, 0, 0, 0 }).ToArray(),
                    batch.Select(x => (RT.LORREVEX_RTCharacteristic)new DeviceParameter(x.Item1, this.device)).ToArray());

                // Each written parameter's Value is refreshed from the cache through a new reader
                // and converter, so callers get the value as cached rather than the object they
                // passed in.
                using (var reader = new ParameterReader(this.device, this.device.CreateValueConverter()))
                {
                    foreach (var par in batch)
                    {
                        par.Item1.Value = reader.ReadCache(par.Item1);
                    }
                }
            }

            foreach (var devParameterAndValue in devParametersAndValues)
            {
                // A failed write makes the result false; the remaining entries are still written.
                if (!this.Write(devParameterAndValue.Item1, devParameterAndValue.Item2))
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes to the device parameters in the order which they are arranged in the array,
        /// without caching data between writes. Read only parameters make the result false.
        /// </summary>
        /// <param name="parameters">The parameters to write.</param>
        /// <param name="values">The corresponding values.</param>
        /// <returns>True if all parameters are successfully written, otherwise false.</returns>
        private bool WriteAllSeparate(Parameter[] parameters, object[] values)
        {
            bool success = true;

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Unlike WriteSeparate, a read-only entry makes the result false but the loop goes on,
            // while a failed write still returns false at once.
            for (int i = 0; i < parameters.Length; i++)
            {
                var dp = new DeviceParameter(parameters[i], this.device);
                if (!dp.IsReadOnly)
                {
                    if (!this.Write(parameters[i], values[i]))
                    {
                        return false;
                    }
                }
                else
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes to the device parameters in the order in which they are arranged in the array.
        /// Parameters values are cached between writes.  Read only parameters make the result false.
        /// </summary>
        /// <param name="parameters">The parameters to write.</param>
        /// <param name="values">The corresponding values.</param>
        /// <returns>True if all parameters are successfully written, otherwise false.</returns>
        private bool WriteAllBatch(Parameter[] parameters, object[] values)
        {
            bool success = true;
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            if (!this.device.BaseDevice.MultiFrameXCPEnabled)
            {
                throw new InvalidOperationException();
            }

            var devParametersAndValues = new List<Tuple<Parameter, object>>();
            var progLengthParametersAndValues = new List<Tuple<Parameter, object>>();
            // A read-only entry makes the result false and goes into neither list, so the other
            // entries are still written.
            for (int i = 0; i < parameters.Length; i++)
            {
                var par = new DeviceParameter(parameters[i], this.device);
                if (!par.IsReadOnly)
                {
                    var parameterAndValue = new Tuple<Parameter, object>(parameters[i], values[i]);
                    if (par.ParameterType.IsArray || par.ParameterType == typeof(string))
                    {
                        devParametersAndValues.Add(parameterAndValue);
                    }
                    else
                    {
                        progLengthParametersAndValues.Add(parameterAndValue);
                    }
                }
                else
                {
                    success = false;
                }
            }

            foreach (var batch in progLengthParametersAndValues.Section(8))
            {
                foreach (var par in batch)
                {
                    if (!this.WriteCache(par.Item1, par.Item2))
                    {
                        return false;
                    }
                }

                // Here each address is the parameter's index, zero when it has none, followed by
                // four zeros.
                RT.LORREVEX_RTCharacteristic.MultipleWrite(
                    batch.Select(x => new[] { x.Item1.Index.GetValueOrDefault(), 0, 0, 0, 0 }).ToArray(),
                    batch.Select(x => (RT.LORREVEX_RTCharacteristic)new DeviceParameter(x.Item1, this.device)).ToArray());

                using (var reader = new ParameterReader(this.device, this.device.CreateValueConverter()))
                {
                    foreach (var par in batch)
                    {
                        par.Item1.Value = reader.ReadCache(par.Item1);
                    }
                }
            }

            // A failure here makes the result false without stopping the remaining array and
            // string writes.
            foreach (var devParameterAndValue in devParametersAndValues)
            {
                if (!this.Write(devParameterAndValue.Item1, devParameterAndValue.Item2))
                {
                    success = false;
                }
            }

            return success;
        }
        #endregion
    }
}
