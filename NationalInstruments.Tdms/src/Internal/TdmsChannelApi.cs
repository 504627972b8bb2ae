/*
 * Thin managed wrappers over the TdmsNative entry points for one channel group: adding and listing
 * channels, closing the group, reading and writing group properties, and appending sample data to
 * several channels at once. Every method follows the same shape: marshal the managed arguments
 * into native form, make one native call (two for strings and counts), and pass the returned
 * status code to ExceptionBuilder.CheckErrorAndThrow before any result is used. The object-typed
 * SetPropertyValue and GetPropertyValue choose among the typed setters and getters by comparing a
 * System.Type. The list methods first ask for a count and then fetch that many entries into a
 * buffer of exactly that size.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NationalInstruments.Tdms.Internal
{
    /// <summary>
    /// Stateless helper: every call takes the group or channel handles it works on, so callers own
    /// the handles and their lifetimes.
    /// </summary>
    internal static class TdmsChannelApi
    {
        /// <summary>
        /// The new channel handle comes back through the native out parameter and is returned only
        /// after the status code has been checked.
        /// </summary>
        public static NativeChannelHandle AddChannel(ChannelGroupHandle channelGroup, TdmsDataType fileDataType, 
            string groupName, string channelName, string uniqueChannelName)
        {           
            NativeChannelHandle channel;
            int error = TdmsNative.TDMS_AddChannel(channelGroup, fileDataType, groupName, channelName, uniqueChannelName, out channel);
            ExceptionBuilder.CheckErrorAndThrow(error);
            return channel;
        }

        /// <summary>
        /// Takes only the handle; any further use of the same group handle after this call depends
        /// on the native side.
        /// </summary>
        public static void CloseChannelGroup(ChannelGroupHandle channelGroup)
        {
            int error = TdmsNative.TDMS_CloseChannelGroup(channelGroup);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Used by GetChannels to size the handle buffer before fetching the channels themselves.
        /// </summary>
        public static uint GetNumChannels(ChannelGroupHandle channelGroup)
        {           
            uint numberOfChannelsInChannelGroup;
            int error = TdmsNative.TDMS_GetNumChannels(channelGroup, out numberOfChannelsInChannelGroup);
            ExceptionBuilder.CheckErrorAndThrow(error);
            return numberOfChannelsInChannelGroup;
        }

        /// <summary>
        /// Two-step lookup: read the count, then fetch exactly that many handles, so the buffer
        /// always matches what the native side reports.
        /// </summary>
        public static NativeChannelHandle[] GetChannels(ChannelGroupHandle channelGroup)
        {
            uint numChannels = GetNumChannels(channelGroup);
            // With no channels the native fetch is skipped entirely and an empty, non-null array
            // is returned.
            if (numChannels == 0)
            {
                return new NativeChannelHandle[0];
            }
            return GetChannelsByCount(channelGroup, numChannels);
        }

        /// <summary>
        /// Callers passing their own count must not exceed what the group holds, since the buffer
        /// and the size sent to the native call are both this count.
        /// </summary>
        public static NativeChannelHandle[] GetChannelsByCount(ChannelGroupHandle channelGroup, uint numChannels)
        {
            // Raw pointer buffer the native call fills; its length is passed as the capacity, e.g.
            // numChannels = 3 allocates three slots and sends 3.
            IntPtr[] tdmsChannelPtrs = new IntPtr[numChannels];
            int error = TdmsNative.TDMS_GetChannels(channelGroup, tdmsChannelPtrs, (UIntPtr)numChannels);
            ExceptionBuilder.CheckErrorAndThrow(error);

            NativeChannelHandle[] tdmsChannelHandles = new NativeChannelHandle[numChannels];
            // Each raw pointer is wrapped one-to-one, so handle i in the result corresponds to
            // pointer i from the native call.
            for (uint i = 0; i < numChannels; i++)
            {
                tdmsChannelHandles[i] = new NativeChannelHandle(tdmsChannelPtrs[i]);
            }
            return tdmsChannelHandles;
        }

        /// <summary>
        /// Dispatches on the declared type rather than on value.GetType(); each branch returns
        /// after its setter, so any type not listed below falls through to the UnknownDataType
        /// exception.
        /// </summary>
        public static void SetPropertyValue(ChannelGroupHandle channelGroup, string name, Type type, object value)
        {
            // These casts are unboxing conversions, so the boxed value must be exactly the named
            // type: a boxed Int32 passed with type typeof(Int64) throws InvalidCastException
            // instead of widening.
            if (type == typeof(SByte)) { SByte v = (SByte)(value); SetInt8Property(channelGroup, name, v); return; }
            if (type == typeof(Byte)) { Byte v = (Byte)(value); SetUInt8Property(channelGroup, name, v); return; }
            if (type == typeof(Int16)) { Int16 v = (Int16)(value); SetInt16Property(channelGroup, name, v); return; }
            if (type == typeof(UInt16)) { UInt16 v = (UInt16)(value); SetUInt16Property(channelGroup, name, v); return; }
            if (type == typeof(Int32)) { Int32 v = (Int32)(value); SetInt32Property(channelGroup, name, v); return; }
            if (type == typeof(UInt32)) { UInt32 v = (UInt32)(value); SetUInt32Property(channelGroup, name, v); return; }
            if (type == typeof(Int64)) { Int64 v = (Int64)(value); SetInt64Property(channelGroup, name, v); return; }
            if (type == typeof(UInt64)) { UInt64 v = (UInt64)(value); SetUInt64Property(channelGroup, name, v); return; }
            if (type == typeof(Single)) { Single v = (Single)(value); SetSingleProperty(channelGroup, name, v); return; }
            if (type == typeof(Double)) { Double v = (Double)(value); SetDoubleProperty(channelGroup, name, v); return; }
            // Uses "as" rather than a cast, so a non-string value becomes null here instead of
            // throwing.
            if (type == typeof(String)) { String v = value as String; SetStringProperty(channelGroup, name, v); return; }
            if (type == typeof(Boolean)) { Boolean v = (Boolean)(value); SetBooleanProperty(channelGroup, name, v); return; }
            // Both date types share one branch, and the converter is chosen by the runtime type of
            // value, so a DateTime value is accepted even when type is typeof(PrecisionDateTime)
            // and vice versa.
            if (type == typeof(DateTime) || type == typeof(PrecisionDateTime))
            {
                if (value is DateTime)
                {
                    DateTime v = (DateTime)(value); SetDateTimeProperty(channelGroup, name, v); return;
                }
                if (value is PrecisionDateTime)
                {
                    PrecisionDateTime v = (PrecisionDateTime)(value); SetPrecisionDateTimeProperty(channelGroup, name, v); return;
                }
            }
            else
            {
                // Reached only for types outside the list above, because every matched branch
                // before it returns.
                throw ExceptionBuilder.UnknownDataType();
            }
        }

        /// <summary>
        /// Each typed setter wraps the single value in a one-element array for the
        /// TDMS_SetChannelGroupPropertyV entry point and tags it with the matching
        /// TdmsPropertyDataType.
        /// </summary>
        public static void SetInt8Property(ChannelGroupHandle channelGroup, string name, sbyte value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Int8, new sbyte[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetUInt8Property(ChannelGroupHandle channelGroup, string name, byte value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.UInt8, new byte[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetInt16Property(ChannelGroupHandle channelGroup, string name, Int16 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Int16, new Int16[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetUInt16Property(ChannelGroupHandle channelGroup, string name, UInt16 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.UInt16, new UInt16[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetInt32Property(ChannelGroupHandle channelGroup, string name, Int32 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Int32, new Int32[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetUInt32Property(ChannelGroupHandle channelGroup, string name, UInt32 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.UInt32, new UInt32[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetInt64Property(ChannelGroupHandle channelGroup, string name, Int64 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Int64, new Int64[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetUInt64Property(ChannelGroupHandle channelGroup, string name, UInt64 value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.UInt64, new UInt64[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetSingleProperty(ChannelGroupHandle channelGroup, string name, Single value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Float, new float[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetDoubleProperty(ChannelGroupHandle channelGroup, string name, Double value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Double, new double[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetStringProperty(ChannelGroupHandle channelGroup, string name, String value)
        {
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.String, new string[] { value });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void SetBooleanProperty(ChannelGroupHandle channelGroup, string name, Boolean value)
        {
            // Convert.ToByte maps true to 1 and false to 0, and that single byte is what is stored
            // under the Boolean tag.
            byte byteValue = Convert.ToByte(value);
            int error = TdmsNative.TDMS_SetChannelGroupPropertyV(channelGroup, name, TdmsPropertyDataType.Boolean, new byte[] { byteValue });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Dates are first converted to the native RawValue time representation and go through
        /// SetChannelGroupProperty instead of the V variant used by the other setters.
        /// </summary>
        public static void SetDateTimeProperty(ChannelGroupHandle channelGroup, string name, DateTime value)
        {
            RawValue tdsTime = TdmsDataConverter.DateTimeToTdmsDateTime(value);
            int error = TdmsNative.SetChannelGroupProperty(channelGroup, name, TdmsPropertyDataType.DateTime, new RawValue[] { tdsTime });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Same path as SetDateTimeProperty, but using the PrecisionDateTime converter; both store
        /// the property under the DateTime tag.
        /// </summary>
        public static void SetPrecisionDateTimeProperty(ChannelGroupHandle channelGroup, string name, PrecisionDateTime value)
        {
            RawValue tdsTime = TdmsDataConverter.PrecisionDateTimeToTdmsDateTime(value);
            int error = TdmsNative.SetChannelGroupProperty(channelGroup, name, TdmsPropertyDataType.DateTime, new RawValue[] { tdsTime });
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Mirror of SetPropertyValue keyed on the requested type; kind is used only by the
        /// DateTime and PrecisionDateTime branches, where it is handed to the converter.
        /// </summary>
        public static void GetPropertyValue(ChannelGroupHandle channelGroup, string name, Type type, 
            DateTimeKind kind, out object value)
        {
            // Assigned first so the out parameter is definitely assigned on every path the
            // compiler checks; on the throw path callers never see it.
            value = null;
            if (type == typeof(SByte)) { SByte v; GetInt8Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Byte)) { Byte v; GetUInt8Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Int16)) { Int16 v; GetInt16Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(UInt16)) { UInt16 v; GetUInt16Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Int32)) { Int32 v; GetInt32Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(UInt32)) { UInt32 v; GetUInt32Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Int64)) { Int64 v; GetInt64Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(UInt64)) { UInt64 v; GetUInt64Property(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Single)) { Single v; GetSingleProperty(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Double)) { Double v; GetDoubleProperty(channelGroup, name, out v); value = v; return; }
            if (type == typeof(String)) { String v; GetStringProperty(channelGroup, name, out v); value = v; return; }
            if (type == typeof(Boolean)) { Boolean v; GetBooleanProperty(channelGroup, name, out v); value = v; return; }
            // Unlike the setter, DateTime and PrecisionDateTime are separate branches here,
            // because the requested type decides which converter produces the result.
            if (type == typeof(DateTime)) { DateTime v; GetDateTimeProperty(channelGroup, name, kind, out v); value = v; return; }
            if (type == typeof(PrecisionDateTime)) { PrecisionDateTime v; GetPrecisionDateTimeProperty(channelGroup, name, kind, out v); value = v; return; }
            throw ExceptionBuilder.UnknownDataType();
        }

        /// <summary>
        /// The typed getters read straight into the out variable and pass its size in bytes as the
        /// last argument: 1 for 8-bit, 2 for 16-bit, 4 for 32-bit and float, 8 for 64-bit and
        /// double.
        /// </summary>
        public static void GetInt8Property(ChannelGroupHandle channelGroup, string name, out sbyte value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)1);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetUInt8Property(ChannelGroupHandle channelGroup, string name, out byte value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)1);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetInt16Property(ChannelGroupHandle channelGroup, string name, out short value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)2);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetUInt16Property(ChannelGroupHandle channelGroup, string name, out ushort value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)2);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetInt32Property(ChannelGroupHandle channelGroup, string name, out int value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)4);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetUInt32Property(ChannelGroupHandle channelGroup, string name, out uint value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)4);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetInt64Property(ChannelGroupHandle channelGroup, string name, out long value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)8);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetUInt64Property(ChannelGroupHandle channelGroup, string name, out ulong value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)8);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetSingleProperty(ChannelGroupHandle channelGroup, string name, out float value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)4);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void GetDoubleProperty(ChannelGroupHandle channelGroup, string name, out double value)
        {
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out value, (UIntPtr)8);
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Two native calls: the first reports the string length, the second copies the text into a
        /// buffer sized from it.
        /// </summary>
        public static void GetStringProperty(ChannelGroupHandle channelGroup, string name, out string value)
        {
            uint strLength = 0;
            int error = TdmsNative.TDMS_GetChannelGroupStringPropertyLength(channelGroup, name, ref strLength);
            ExceptionBuilder.CheckErrorAndThrow(error);

            // StringBuilder is marshaled as a writable character buffer; the size sent is one more
            // than the reported length, e.g. a length of 5 gives capacity 5 and a buffer size of
            // 6.
            StringBuilder buf = new StringBuilder((int)strLength);
            error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, buf, (UIntPtr)(strLength + 1));
            ExceptionBuilder.CheckErrorAndThrow(error);

            // The builder holds whatever the native call wrote, which becomes the managed string
            // returned.
            value = buf.ToString();
        }

        /// <summary>
        /// Boolean properties are read as one byte and converted here.
        /// </summary>
        public static void GetBooleanProperty(ChannelGroupHandle channelGroup, string name, out Boolean value)
        {
            Byte byteVal;
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out byteVal, (UIntPtr)1);
            ExceptionBuilder.CheckErrorAndThrow(error);
            // Any nonzero byte becomes true; only 0 becomes false.
            value = Convert.ToBoolean(byteVal);
        }

        public static void GetDateTimeProperty(ChannelGroupHandle channelGroup, string name, DateTimeKind kind, 
            out DateTime value)
        {
            RawValue timeValue;
            // The raw time value is read unconverted and only then turned into a DateTime using
            // the caller's kind.
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out timeValue, (UIntPtr)0);
            ExceptionBuilder.CheckErrorAndThrow(error);
            value = TdmsDataConverter.TdmsDateTimeToDateTime(timeValue, kind);
        }
        
        public static void GetPrecisionDateTimeProperty(ChannelGroupHandle channelGroup, string name, DateTimeKind kind, 
           out PrecisionDateTime value)
        {
            // Same raw read as GetDateTimeProperty, converted to PrecisionDateTime instead.
            RawValue timeValue;
            int error = TdmsNative.TDMS_GetChannelGroupProperty(channelGroup, name, out timeValue, (UIntPtr)0);
            ExceptionBuilder.CheckErrorAndThrow(error);
            value = TdmsDataConverter.TdmsDateTimeToPrecisionDateTime(timeValue, kind);
        }

        /// <summary>
        /// The native call reports existence as an int flag; the status code is checked before the
        /// flag is trusted.
        /// </summary>
        public static bool ChannelGroupPropertyExists(ChannelGroupHandle channelGroup, string name)
        {
            int exists = 0;
            int error = TdmsNative.TDMS_ChannelGroupPropertyExists(channelGroup, name, ref exists);
            ExceptionBuilder.CheckErrorAndThrow(error);
            // Nonzero means the property exists; 0 means it does not.
            return Convert.ToBoolean(exists);
        }

        /// <summary>
        /// Used by GetChannelGroupPropertyNames to size the name buffer.
        /// </summary>
        public static uint GetNumChannelGroupProperties(ChannelGroupHandle channelGroup)
        {
            uint numProperties = 0;
            int error = TdmsNative.TDMS_GetNumChannelGroupProperties(channelGroup, ref numProperties);
            ExceptionBuilder.CheckErrorAndThrow(error);
            return numProperties;
        }

        /// <summary>
        /// Count-then-fetch pattern, as in GetChannels.
        /// </summary>
        public static string[] GetChannelGroupPropertyNames(ChannelGroupHandle channelGroup)
        {
            uint numProperties = GetNumChannelGroupProperties(channelGroup);
            // No properties means no native fetch and an empty, non-null array.
            if (numProperties == 0)
            {
                return new string[0];
            }
            return GetChannelGroupPropertyNamesByCount(channelGroup, numProperties);
        }

        /// <summary>
        /// The count sizes both the pointer buffer and the result array, so a count larger than
        /// what the group holds is passed straight to the native call.
        /// </summary>
        public static string[] GetChannelGroupPropertyNamesByCount(ChannelGroupHandle channelGroup, uint numProperties)
        {
            IntPtr[] nameArr = new IntPtr[numProperties];
            // The native side fills nameArr with pointers to ANSI strings.
            int error = TdmsNative.TDMS_GetChannelGroupPropertyNames(channelGroup, nameArr, (UIntPtr)numProperties);
            ExceptionBuilder.CheckErrorAndThrow(error);

            string[] properties = new string[numProperties];
            for (int i = 0; i < (uint)numProperties; i++)
            {
                // Each pointer is copied into a managed string; the copy does not depend on the
                // native memory afterwards.
                properties[i] = Marshal.PtrToStringAnsi(nameArr[i]);
            }
            return properties;
        }

        /// <summary>
        /// The type comes back through the out parameter and is returned only after the status
        /// check.
        /// </summary>
        public static TdmsPropertyDataType GetChannelGroupPropertyType(ChannelGroupHandle channelGroup, string name)
        {
            TdmsPropertyDataType propType;
            int error = TdmsNative.TDMS_GetChannelGroupPropertyType(channelGroup, name, out propType);
            ExceptionBuilder.CheckErrorAndThrow(error);
            return propType;
        }

        /// <summary>
        /// Each append method converts the channel handles to raw pointers and sends the channel
        /// count, the whole data array, its total element count, the layout and isMultiSample as 1
        /// or 0 in one native call.
        /// </summary>
        public static void AppendInt8Values(NativeChannelHandle[] tdmsChannels, sbyte[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            // The element count is dataPerChannel.Length, the length of the entire array, not a
            // per-channel count.
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendUInt8Values(NativeChannelHandle[] tdmsChannels, Byte[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendInt16Values(NativeChannelHandle[] tdmsChannels, Int16[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendUInt16Values(NativeChannelHandle[] tdmsChannels, UInt16[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendInt32Values(NativeChannelHandle[] tdmsChannels, Int32[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendUInt32Values(NativeChannelHandle[] tdmsChannels, UInt32[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendInt64Values(NativeChannelHandle[] tdmsChannels, Int64[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendUInt64Values(NativeChannelHandle[] tdmsChannels, UInt64[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendSingleValues(NativeChannelHandle[] tdmsChannels, Single[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendDoubleValues(NativeChannelHandle[] tdmsChannels, Double[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        public static void AppendStringValues(NativeChannelHandle[] tdmsChannels, String[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, dataPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Booleans are converted to bytes first; the rest matches the other append methods.
        /// </summary>
        public static void AppendBooleanValues(NativeChannelHandle[] tdmsChannels, Boolean[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            // The byte array produced by DataConverter is what is sent, while the element count is
            // still taken from the original Boolean array.
            byte[] booleanPerChannel = DataConverter.Convert<byte[]>(dataPerChannel);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, booleanPerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Dates are converted to RawValue time values before appending; the count comes from the
        /// original DateTime array.
        /// </summary>
        public static void AppendDateTimeValues(NativeChannelHandle[] tdmsChannels, DateTime[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            RawValue[] tdsTimePerChannel = TdmsDataConverter.DateTimeArrayToTdmsDateTimeArray(dataPerChannel);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, tdsTimePerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }

        /// <summary>
        /// Same as AppendDateTimeValues but through the PrecisionDateTime converter.
        /// </summary>
        public static void AppendPrecisionDateTimeValues(NativeChannelHandle[] tdmsChannels, PrecisionDateTime[] dataPerChannel, TdmsDataLayout dataLayout, bool isMultiSample)
        {
            IntPtr[] nativeChannelArray = TdmsDataConverter.ChannelHandleArrayToIntPtrArray(tdmsChannels);
            RawValue[] tdsTimePerChannel = TdmsDataConverter.PrecisionDateTimeArrayToTdmsDateTimeArray(dataPerChannel);
            int error = TdmsNative.TDMS_AppendDataValuesMultiChannel(nativeChannelArray, (UIntPtr)(uint)tdmsChannels.Length, tdsTimePerChannel, (UIntPtr)(uint)dataPerChannel.Length, dataLayout, Convert.ToInt32(isMultiSample));
            ExceptionBuilder.CheckErrorAndThrow(error);
        }
    }
}
