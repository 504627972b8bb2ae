/*
 * Wraps the native TDMS library's per-channel calls in typed static methods: appending and reading
 * arrays of data values, setting and getting single named properties, and querying counts, types
 * and property names. Each method passes a NativeChannelHandle straight to a TdmsNative function,
 * then hands the returned integer status to ExceptionBuilder.CheckErrorAndThrow, so a failing
 * status surfaces as an exception instead of a result. Booleans and timestamps cross the native
 * boundary as bytes or RawValue structs, so DataConverter or TdmsDataConverter converts them
 * before writing and after reading. SetPropertyValue and GetPropertyValue take a runtime Type and
 * dispatch to the matching typed property method.
 */
namespace NationalInstruments.Tdms.Internal
{
    using NationalInstruments.Tdms;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Holds no state of its own; every method acts only through the channel handle passed in, and
    /// the order of calls on that handle is left to the caller.
    /// </summary>
    internal static class TdmsChannelAccessor
    {
        /// <summary>
        /// Appends the whole array in one native call, taking the element count from values.Length;
        /// Convert.ToInt32 sends flush as 1 for true and 0 for false. A null array throws
        /// NullReferenceException on .Length before anything reaches the native side.
        /// </summary>
        public static void AppendSByteValues(NativeChannelHandle channel, sbyte[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            // The status is checked right after the call, so a failure comes out of this method as
            // an exception and the caller never sees the raw code.
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendByteValues(NativeChannelHandle channel, byte[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendInt16Values(NativeChannelHandle channel, short[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendUInt16Values(NativeChannelHandle channel, ushort[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendInt32Values(NativeChannelHandle channel, int[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendUInt32Values(NativeChannelHandle channel, uint[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendInt64Values(NativeChannelHandle channel, long[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendUInt64Values(NativeChannelHandle channel, ulong[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        /// <summary>
        /// Data values go in as a float array here, while SetSingleProperty widens its single value
        /// to double before sending it.
        /// </summary>
        public static void AppendSingleValues(NativeChannelHandle channel, float[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendDoubleValues(NativeChannelHandle channel, double[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        /// <summary>
        /// Strings use the same append call as the numeric arrays, and the count sent is the number
        /// of strings, not a byte or character total.
        /// </summary>
        public static void AppendStringValues(NativeChannelHandle channel, string[] values, bool flush)
        {
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, values, (UIntPtr) values.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendBooleanValues(NativeChannelHandle channel, bool[] values, bool flush)
        {
            // Booleans are not passed directly: DataConverter first turns them into a byte array,
            // and the count sent is that byte array's length, not values.Length.
            byte[] bytes = DataConverter.Convert<byte[]>(values);
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, bytes, (UIntPtr) bytes.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendDateTimeValues(NativeChannelHandle channel, DateTime[] values, bool flush)
        {
            // DateTime values are turned into RawValue structs first, and the count sent is the
            // number of RawValue entries produced.
            RawValue[] timestamps = TdmsDataConverter.DateTimeArrayToTdmsDateTimeArray(values);
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, timestamps, (UIntPtr) timestamps.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void AppendPrecisionDateTimeValues(NativeChannelHandle channel, PrecisionDateTime[] values, bool flush)
        {
            // Follows the same path as AppendDateTimeValues, but starts from PrecisionDateTime
            // values and uses their own converter.
            RawValue[] timestamps = TdmsDataConverter.PrecisionDateTimeArrayToTdmsDateTimeArray(values);
            int errorCode = TdmsNative.TDMS_AppendDataValues(channel, timestamps, (UIntPtr) timestamps.Length, Convert.ToInt32(flush));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        /// <summary>
        /// The managed array is sized to count and filled by the native call. startIndex and count
        /// pass through unchanged, so a count of 0 allocates an empty array.
        /// </summary>
        public static void GetSByteValues(NativeChannelHandle channel, ulong startIndex, uint count, out sbyte[] values)
        {
            values = new sbyte[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetByteValues(NativeChannelHandle channel, ulong startIndex, uint count, out byte[] values)
        {
            values = new byte[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt16Values(NativeChannelHandle channel, ulong startIndex, uint count, out short[] values)
        {
            values = new short[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt16Values(NativeChannelHandle channel, ulong startIndex, uint count, out ushort[] values)
        {
            values = new ushort[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt32Values(NativeChannelHandle channel, ulong startIndex, uint count, out int[] values)
        {
            values = new int[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt32Values(NativeChannelHandle channel, ulong startIndex, uint count, out uint[] values)
        {
            values = new uint[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt64Values(NativeChannelHandle channel, ulong startIndex, uint count, out long[] values)
        {
            values = new long[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt64Values(NativeChannelHandle channel, ulong startIndex, uint count, out ulong[] values)
        {
            values = new ulong[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetSingleValues(NativeChannelHandle channel, ulong startIndex, uint count, out float[] values)
        {
            values = new float[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetDoubleValues(NativeChannelHandle channel, ulong startIndex, uint count, out double[] values)
        {
            values = new double[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, values);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetStringValues(NativeChannelHandle channel, ulong startIndex, uint count, out string[] values)
        {
            // Strings come back as native pointers, one slot per requested value, and become
            // managed strings only after the status check passes.
            IntPtr[] stringPointers = new IntPtr[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, stringPointers);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            // TdmsDataConverter builds the managed strings from the filled pointer array.
            values = TdmsDataConverter.IntPtrArrayToAnsiStringArray(stringPointers);
        }

        public static void GetBooleanValues(NativeChannelHandle channel, ulong startIndex, uint count, out bool[] values)
        {
            // Booleans are read as count raw bytes, and DataConverter maps them to bool[] only
            // after the status check succeeds.
            byte[] bytes = new byte[count];
            int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, bytes);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            values = DataConverter.Convert<bool[]>(bytes);
        }

        public static void GetDateTimeValues(NativeChannelHandle channel, ulong startIndex, uint count, DateTimeKind kind, out DateTime[] values)
        {
            // Timestamps are read into unmanaged memory sized as count times the marshalled size
            // of RawValue, cast to int for AllocHGlobal. For example, count 100 asks for 100 ×
            // Marshal.SizeOf(RawValue) bytes. kind is used only by the conversion, not by the
            // native read.
            IntPtr buffer = Marshal.AllocHGlobal((int) (count * Marshal.SizeOf(typeof(RawValue))));
            try
            {
                // This overload writes into the raw unmanaged buffer, not into a managed array.
                int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, buffer);
                ExceptionBuilder.CheckErrorAndThrow(errorCode);
                values = TdmsDataConverter.IntPtrToDateTimeArray(buffer, count, kind);
            }
            finally
            {
                // The finally block frees the buffer on every path, including when
                // CheckErrorAndThrow or the conversion throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Uses the same allocate, read, convert and free pattern as GetDateTimeValues, but turns
        /// the RawValue entries into PrecisionDateTime values.
        /// </summary>
        public static void GetPrecisionDateTimeValues(NativeChannelHandle channel, ulong startIndex, uint count, DateTimeKind kind, out PrecisionDateTime[] values)
        {
            IntPtr buffer = Marshal.AllocHGlobal((int) (count * Marshal.SizeOf(typeof(RawValue))));
            try
            {
                int errorCode = TdmsNative.TDMS_GetDataValuesEx(channel, startIndex, (UIntPtr) count, buffer);
                ExceptionBuilder.CheckErrorAndThrow(errorCode);
                values = TdmsDataConverter.IntPtrToPrecisionDateTimeArray(buffer, count, kind);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Dispatches on type, not on value's runtime type, in every case but the timestamp one.
        /// Each branch uses an unboxing cast, so value must be a boxed instance of exactly that
        /// type. For example, type typeof(short) with a boxed int 5 throws InvalidCastException
        /// rather than converting, and a null value throws NullReferenceException for any value
        /// type. Types outside the listed set throw ExceptionBuilder.UnknownDataType.
        /// </summary>
        public static void SetPropertyValue(NativeChannelHandle channel, string name, Type type, object value)
        {
            if (type == typeof(sbyte))
            {
                sbyte sbyteValue = (sbyte) value;
                SetSByteProperty(channel, name, sbyteValue);
            }
            else if (type == typeof(byte))
            {
                byte byteValue = (byte) value;
                SetByteProperty(channel, name, byteValue);
            }
            else if (type == typeof(short))
            {
                short shortValue = (short) value;
                SetInt16Property(channel, name, shortValue);
            }
            else if (type == typeof(ushort))
            {
                ushort ushortValue = (ushort) value;
                SetUInt16Property(channel, name, ushortValue);
            }
            else if (type == typeof(int))
            {
                int intValue = (int) value;
                SetInt32Property(channel, name, intValue);
            }
            else if (type == typeof(uint))
            {
                uint uintValue = (uint) value;
                SetUInt32Property(channel, name, uintValue);
            }
            else if (type == typeof(long))
            {
                long longValue = (long) value;
                SetInt64Property(channel, name, longValue);
            }
            else if (type == typeof(ulong))
            {
                ulong ulongValue = (ulong) value;
                SetUInt64Property(channel, name, ulongValue);
            }
            else if (type == typeof(float))
            {
                float floatValue = (float) value;
                SetSingleProperty(channel, name, floatValue);
            }
            else if (type == typeof(double))
            {
                double doubleValue = (double) value;
                SetDoubleProperty(channel, name, doubleValue);
            }
            else if (type == typeof(string))
            {
                // Unlike the other branches, 'as' never throws, so a value that is null or not a
                // string reaches SetStringProperty as null.
                string stringValue = value as string;
                SetStringProperty(channel, name, stringValue);
            }
            else if (type == typeof(bool))
            {
                bool boolValue = (bool) value;
                SetBooleanProperty(channel, name, boolValue);
            }
            else if ((type == typeof(DateTime)) || (type == typeof(PrecisionDateTime)))
            {
                // DateTime and PrecisionDateTime share one branch, and here value's runtime type
                // picks the setter. So type typeof(DateTime) with a boxed PrecisionDateTime is
                // written through SetPrecisionDateTimeProperty.
                if (value is DateTime)
                {
                    DateTime dateTimeValue = (DateTime) value;
                    SetDateTimeProperty(channel, name, dateTimeValue);
                }
                else
                {
                    if (value is PrecisionDateTime)
                    {
                        PrecisionDateTime precisionDateTimeValue = (PrecisionDateTime) value;
                        SetPrecisionDateTimeProperty(channel, name, precisionDateTimeValue);
                        return;
                    }
                    return;
                }
            }
            else
            {
                throw ExceptionBuilder.UnknownDataType();
            }
        }

        public static void SetSByteProperty(NativeChannelHandle channel, string name, sbyte value)
        {
            // Each scalar setter wraps its value in a one-element array and tags it with the
            // matching TdmsPropertyDataType, here Int8 for sbyte, UInt8 for byte, and so on.
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Int8, new sbyte[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetByteProperty(NativeChannelHandle channel, string name, byte value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.UInt8, new byte[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetInt16Property(NativeChannelHandle channel, string name, short value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Int16, new short[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetUInt16Property(NativeChannelHandle channel, string name, ushort value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.UInt16, new ushort[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetInt32Property(NativeChannelHandle channel, string name, int value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Int32, new int[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetUInt32Property(NativeChannelHandle channel, string name, uint value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.UInt32, new uint[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetInt64Property(NativeChannelHandle channel, string name, long value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Int64, new long[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetUInt64Property(NativeChannelHandle channel, string name, ulong value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.UInt64, new ulong[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetSingleProperty(NativeChannelHandle channel, string name, float value)
        {
            // The float is widened to double and passed in a double array while tagged as
            // Float. It does not go in a float array.
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Float, new double[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetDoubleProperty(NativeChannelHandle channel, string name, double value)
        {
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Double, new double[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetStringProperty(NativeChannelHandle channel, string name, string value)
        {
            // A null value is placed in the array as a null element and handed to the native call
            // as is.
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.String, new string[] { value });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetBooleanProperty(NativeChannelHandle channel, string name, bool value)
        {
            // The bool is sent as one byte, 1 for true and 0 for false, tagged Boolean.
            byte byteValue = Convert.ToByte(value);
            int errorCode = TdmsNative.TDMS_SetChannelPropertyV(channel, name, TdmsPropertyDataType.Boolean, new byte[] { byteValue });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetDateTimeProperty(NativeChannelHandle channel, string name, DateTime value)
        {
            // The DateTime becomes a single RawValue and is written through
            // TdmsNative.SetChannelProperty, whereas the scalar setters call
            // TDMS_SetChannelPropertyV.
            RawValue timestamp = TdmsDataConverter.DateTimeToTdmsDateTime(value);
            int errorCode = TdmsNative.SetChannelProperty(channel, name, TdmsPropertyDataType.DateTime, new RawValue[] { timestamp });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void SetPrecisionDateTimeProperty(NativeChannelHandle channel, string name, PrecisionDateTime value)
        {
            // Same as SetDateTimeProperty; both kinds of timestamp are tagged DateTime once they
            // are converted to RawValue.
            RawValue timestamp = TdmsDataConverter.PrecisionDateTimeToTdmsDateTime(value);
            int errorCode = TdmsNative.SetChannelProperty(channel, name, TdmsPropertyDataType.DateTime, new RawValue[] { timestamp });
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        /// <summary>
        /// Mirrors SetPropertyValue: type chooses which typed getter runs, and the result is boxed
        /// into value. kind matters only for the DateTime and PrecisionDateTime branches, and the
        /// others ignore it. Any type outside the handled set throws UnknownDataType.
        /// </summary>
        public static void GetPropertyValue(NativeChannelHandle channel, string name, Type type, DateTimeKind kind, out object value)
        {
            value = null;
            if (type == typeof(sbyte))
            {
                sbyte sbyteValue;
                GetSByteProperty(channel, name, out sbyteValue);
                value = sbyteValue;
            }
            else if (type == typeof(byte))
            {
                byte byteValue;
                GetByteProperty(channel, name, out byteValue);
                value = byteValue;
            }
            else if (type == typeof(short))
            {
                short shortValue;
                GetInt16Property(channel, name, out shortValue);
                value = shortValue;
            }
            else if (type == typeof(ushort))
            {
                ushort ushortValue;
                GetUInt16Property(channel, name, out ushortValue);
                value = ushortValue;
            }
            else if (type == typeof(int))
            {
                int intValue;
                GetInt32Property(channel, name, out intValue);
                value = intValue;
            }
            else if (type == typeof(uint))
            {
                uint uintValue;
                GetUInt32Property(channel, name, out uintValue);
                value = uintValue;
            }
            else if (type == typeof(long))
            {
                long longValue;
                GetInt64Property(channel, name, out longValue);
                value = longValue;
            }
            else if (type == typeof(ulong))
            {
                ulong ulongValue;
                GetUInt64Property(channel, name, out ulongValue);
                value = ulongValue;
            }
            else if (type == typeof(float))
            {
                float floatValue;
                GetSingleProperty(channel, name, out floatValue);
                value = floatValue;
            }
            else if (type == typeof(double))
            {
                double doubleValue;
                GetDoubleProperty(channel, name, out doubleValue);
                value = doubleValue;
            }
            else if (type == typeof(string))
            {
                string stringValue;
                GetStringProperty(channel, name, out stringValue);
                value = stringValue;
            }
            else if (type == typeof(bool))
            {
                bool boolValue;
                GetBooleanProperty(channel, name, out boolValue);
                value = boolValue;
            }
            else if (type == typeof(DateTime))
            {
                DateTime dateTimeValue;
                GetDateTimeProperty(channel, name, kind, out dateTimeValue);
                value = dateTimeValue;
            }
            else
            {
                // PrecisionDateTime is tested last, inside the final else, so it is reached only
                // after every other comparison has failed.
                if (type != typeof(PrecisionDateTime))
                {
                    throw ExceptionBuilder.UnknownDataType();
                }
                PrecisionDateTime precisionDateTimeValue;
                GetPrecisionDateTimeProperty(channel, name, kind, out precisionDateTimeValue);
                value = precisionDateTimeValue;
            }
        }

        public static void GetSByteProperty(NativeChannelHandle channel, string name, out sbyte value)
        {
            // The last argument is the size in bytes of the out value, and it matches sizeof of
            // each type: 1 for sbyte, byte and the boolean byte, 2 for 16-bit, 4 for 32-bit and
            // float, and 8 for 64-bit and double.
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 1);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetByteProperty(NativeChannelHandle channel, string name, out byte value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 1);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt16Property(NativeChannelHandle channel, string name, out short value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 2);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt16Property(NativeChannelHandle channel, string name, out ushort value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 2);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt32Property(NativeChannelHandle channel, string name, out int value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 4);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt32Property(NativeChannelHandle channel, string name, out uint value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 4);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetInt64Property(NativeChannelHandle channel, string name, out long value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 8);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetUInt64Property(NativeChannelHandle channel, string name, out ulong value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 8);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetSingleProperty(NativeChannelHandle channel, string name, out float value)
        {
            // Four bytes here, the size of the float out value.
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 4);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetDoubleProperty(NativeChannelHandle channel, string name, out double value)
        {
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out value, (UIntPtr) 8);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static void GetStringProperty(NativeChannelHandle channel, string name, out string value)
        {
            uint length = 0;
            // Takes two native calls: the first gets the string property's length, the second
            // copies the characters into a StringBuilder. If the length call fails, the first
            // check throws before any buffer is made.
            int errorCode = TdmsNative.TDMS_GetChannelStringPropertyLength(channel, name, ref length);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            StringBuilder builder = new StringBuilder((int) length);
            // The size passed is one more than the reported length, so a reported length of 5
            // passes 6.
            errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, builder, (UIntPtr) (length + 1));
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            value = builder.ToString();
        }

        public static void GetBooleanProperty(NativeChannelHandle channel, string name, out bool value)
        {
            byte num;
            // The flag is read as one byte, and Convert.ToBoolean treats any nonzero byte as true,
            // so 2 reads as true just like 1.
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out num, (UIntPtr) 1);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            value = Convert.ToBoolean(num);
        }

        public static void GetDateTimeProperty(NativeChannelHandle channel, string name, DateTimeKind kind, out DateTime value)
        {
            RawValue timestamp;
            // Reads one RawValue and converts it using kind, and the conversion runs only after
            // the status check succeeds.
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out timestamp, (UIntPtr) 0);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            value = TdmsDataConverter.TdmsDateTimeToDateTime(timestamp, kind);
        }

        public static void GetPrecisionDateTimeProperty(NativeChannelHandle channel, string name, DateTimeKind kind, out PrecisionDateTime value)
        {
            RawValue timestamp;
            // Same read as GetDateTimeProperty, but the RawValue is converted to a
            // PrecisionDateTime.
            int errorCode = TdmsNative.TDMS_GetChannelProperty(channel, name, out timestamp, (UIntPtr) 0);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            value = TdmsDataConverter.TdmsDateTimeToPrecisionDateTime(timestamp, kind);
        }

        public static void CloseChannel(NativeChannelHandle channel)
        {
            // Passes the handle to the native close and throws on a failing status; this method
            // does not dispose the handle object itself.
            int errorCode = TdmsNative.TDMS_CloseChannel(channel);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
        }

        public static ulong GetNumDataValues(NativeChannelHandle channel)
        {
            ulong num;
            // The total comes back as a 64-bit value, but each Get*Values call takes a uint count,
            // so a single read asks for at most uint.MaxValue values.
            int errorCode = TdmsNative.TDMS_GetNumDataValues(channel, out num);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return num;
        }

        public static TdmsDataType GetDataType(NativeChannelHandle channel)
        {
            TdmsDataType num;
            // The native call writes straight into a TdmsDataType out value, so the enum's
            // numbering is what the native side returns.
            int errorCode = TdmsNative.TDMS_GetDataType(channel, out num);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return num;
        }

        public static bool ChannelPropertyExists(NativeChannelHandle channel, string name)
        {
            int num = 0;
            // The native call reports existence as an int flag, and Convert.ToBoolean maps any
            // nonzero value to true. A failing status throws instead of returning false.
            int errorCode = TdmsNative.TDMS_ChannelPropertyExists(channel, name, ref num);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return Convert.ToBoolean(num);
        }

        public static uint GetChannelPropertyCount(NativeChannelHandle channel)
        {
            uint num = 0;
            // Starts at 0 and is filled by reference by the native call.
            int errorCode = TdmsNative.TDMS_GetNumChannelProperties(channel, ref num);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return num;
        }

        public static string[] GetAllChannelPropertyNames(NativeChannelHandle channel)
        {
            uint num = GetChannelPropertyCount(channel);
            // A count of 0 returns an empty array without calling the native name query, so
            // ReadChannelPropertyNames is never given a zero-length pointer array from here.
            if (num == 0)
            {
                return new string[0];
            }
            return ReadChannelPropertyNames(channel, num);
        }

        /// <summary>
        /// GetAllChannelPropertyNames passes the count it has just read. The pointer array is sized
        /// to that count, the native call is told the same size, and the pointers become managed
        /// strings only after the status check.
        /// </summary>
        public static string[] ReadChannelPropertyNames(NativeChannelHandle channel, uint count)
        {
            IntPtr[] namePointers = new IntPtr[count];
            int errorCode = TdmsNative.TDMS_GetChannelPropertyNames(channel, namePointers, (UIntPtr) count);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return TdmsDataConverter.IntPtrArrayToAnsiStringArray(namePointers);
        }

        public static TdmsPropertyDataType GetChannelPropertyType(NativeChannelHandle channel, string name)
        {
            TdmsPropertyDataType num;
            // The type is written into a TdmsPropertyDataType out value, the same enum the
            // Set*Property methods use to tag what they write.
            int errorCode = TdmsNative.TDMS_GetChannelPropertyType(channel, name, out num);
            ExceptionBuilder.CheckErrorAndThrow(errorCode);
            return num;
        }
    }
}
