/*
 * Converts values between the managed API and the native TDMS library, and holds no state between
 * calls. It builds slash-joined full names and splits a channel name back to its group, maps
 * waveform layout, timing and property data types to their string or CLR forms, and reads arrays
 * of strings and timestamps from native pointers. Timestamps pass through a RawValue pair of whole
 * seconds (Signed) and fraction (Unsigned), with local time converted to UTC on the way in.
 * GetChunkSampleCount uses NeedToChunk to choose how many samples per write keep the byte size
 * under MaxChunkSize.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace NationalInstruments.Tdms.Internal
{
    // Use this class to convert between data types
    internal class TdmsDataConverter
    {

        #region Constants

        /// <summary>
        /// DateTimeToTdmsDateTime multiplies DateTime.Ticks by this to get seconds, e.g. 15,000,000
        /// ticks become 1.5 seconds.
        /// </summary>
        public static readonly double SecondsPerDateTimeTick = 100 * Math.Pow(10, -9); // DateTime period in seconds (assumes 100 ns)

        /// <summary>
        /// CreateFullName puts this between components, and FullNameMatcher relies on no component
        /// containing it.
        /// </summary>
        private const string PathSeparator = "/";

        /// <summary>
        /// These are the property string forms of TdmsWaveformLayout and TdmsWaveformTimingType;
        /// only the layout strings are parsed back here, timing strings are only produced.
        /// </summary>
        private const string NoTimeChannelPropertyValue = "none";
        private const string SingleTimeChannelPropertyValue = "one";
        private const string PairedTimeAndSampleChannelsPropertyValue = "multiple";
        private const string RelativeTimingPropertyValue = "relative";
        private const string AbsoluteTimingPropertyValue = "absolute";

        /// <summary>
        /// Matches exactly three slash-free components: group 1 is the first two with their slash,
        /// group 2 the first, group 3 the last. For "f.tdms/G/C", group 1 is "f.tdms/G".
        /// </summary>
        private const string FullNameMatcher = @"^(([^/]+)/[^/]+)/([^/]+)$";

        // TDMS can't support chunks larger than 2,147,483,648.
        // The value below should be as close to that as possible.
        private const long MaxChunkSize = 2000000000;
        #endregion

        #region Constructor

        // Static class so we don't need a constructor
        private TdmsDataConverter() { }

        #endregion

        #region Functions

        /// <summary>
        /// Two components, e.g. "f.tdms" and "G" give "f.tdms/G".
        /// </summary>
        public static string CreateChannelGroupFullName(string filePath, string channelGroupName)
        {
            return CreateFullName(filePath, channelGroupName);
        }

        /// <summary>
        /// Three components, e.g. "f.tdms", "G", "C" give "f.tdms/G/C", the form
        /// GetChannelGroupFullNameFromChannel splits.
        /// </summary>
        public static string CreateChannelFullName(string filePath, string channelGroupName, string channelName)
        {
            return CreateFullName(filePath, channelGroupName, channelName);
        }

        public static string CreatePropertyFullName(string filePath, string propertyName)
        {
            return CreateFullName(filePath, propertyName);
        }

        public static string CreatePropertyFullName(string filePath, string channelGroupName, string propertyName)
        {
            return CreateFullName(filePath, channelGroupName, propertyName);
        }

        /// <summary>
        /// Four components, e.g. "f.tdms/G/C/P".
        /// </summary>
        public static string CreatePropertyFullName(string filePath, string channelGroupName, string channelName, string propertyName)
        {
            return CreateFullName(filePath, channelGroupName, channelName, propertyName);
        }

        /// <summary>
        /// Drops the last component of a three-part name to recover the group's full name built by
        /// CreateChannelGroupFullName.
        /// </summary>
        public static string GetChannelGroupFullNameFromChannel(string channelFullName)
        {
            string channelGroupFullName = string.Empty;

            Regex r = new Regex(FullNameMatcher);
            Match match = r.Match(channelFullName);

            // Any input that is not exactly three slash-free components fails to match, and the
            // method returns an empty string rather than throwing.
            if (match.Success)
            {
                // If the channel belongs to a channel group, the channel group full
                // name is the first part of the matching expression.
                channelGroupFullName = match.Groups[1].Value;
            }
            return channelGroupFullName;
        }

        /// <summary>
        /// n components give n-1 separators; an empty array gives an empty string.
        /// </summary>
        private static string CreateFullName(params string[] paths)
        {
            StringBuilder pathBuilder = new StringBuilder();

            bool first = true;

            // Connect all of the paths together to create the full name
            foreach (string path in paths)
            {
                // The flag puts a separator before every component except the first, so there is
                // no leading or trailing slash.
                if (!first)
                {
                    pathBuilder.Append(PathSeparator);
                }

                first = false;
                pathBuilder.Append(path);
            }

            return pathBuilder.ToString();
        }

        /// <summary>
        /// Unrecognized strings, null included, fall back to NoTimeChannel instead of throwing,
        /// unlike TdmsWaveformLayoutToString.
        /// </summary>
        public static TdmsWaveformLayout StringToTdmsWaveformLayout(string waveformLayout)
        {
            switch (waveformLayout)
            {
                case NoTimeChannelPropertyValue:
                    return TdmsWaveformLayout.NoTimeChannel;

                case SingleTimeChannelPropertyValue:
                    return TdmsWaveformLayout.SingleTimeChannel;

                case PairedTimeAndSampleChannelsPropertyValue:
                    return TdmsWaveformLayout.PairedTimeAndSampleChannels;

                default:
                    return TdmsWaveformLayout.NoTimeChannel;
            }
        }

        /// <summary>
        /// Enum values outside the three named layouts throw rather than producing a string.
        /// </summary>
        public static string TdmsWaveformLayoutToString(TdmsWaveformLayout waveformLayout)
        {
            switch (waveformLayout)
            {
                case TdmsWaveformLayout.NoTimeChannel:
                    return NoTimeChannelPropertyValue;

                case TdmsWaveformLayout.SingleTimeChannel:
                    return SingleTimeChannelPropertyValue;

                case TdmsWaveformLayout.PairedTimeAndSampleChannels:
                    return PairedTimeAndSampleChannelsPropertyValue;

                default:
                    throw ExceptionBuilder.UnknownWaveformLayout();
            }
        }

        public static string TdmsWaveformTimingTypeToString(TdmsWaveformTimingType timingType)
        {
            switch (timingType)
            {
                case TdmsWaveformTimingType.Absolute:
                    return AbsoluteTimingPropertyValue;
                
                case TdmsWaveformTimingType.Relative:
                    return RelativeTimingPropertyValue;

                default:
                    throw ExceptionBuilder.UnknownWaveformTimingType();
            }
        }

        /// <summary>
        /// DateTime maps to PrecisionDateTime, not System.DateTime; values not listed throw.
        /// </summary>
        public static Type TdmsPropertyDataTypeToType(TdmsPropertyDataType dataType)
        {
            switch (dataType)
            {
                case TdmsPropertyDataType.Int8:
                    return typeof(SByte);

                case TdmsPropertyDataType.UInt8:
                    return typeof(Byte);

                case TdmsPropertyDataType.Int16:
                    return typeof(Int16);

                case TdmsPropertyDataType.UInt16:
                    return typeof(UInt16);

                case TdmsPropertyDataType.Int32:
                    return typeof(Int32);

                case TdmsPropertyDataType.UInt32:
                    return typeof(UInt32);

                case TdmsPropertyDataType.Int64:
                    return typeof(Int64);

                case TdmsPropertyDataType.UInt64:
                    return typeof(UInt64);

                case TdmsPropertyDataType.Float:
                    return typeof(Single);

                case TdmsPropertyDataType.Double:
                    return typeof(Double);

                case TdmsPropertyDataType.String:
                    return typeof(String);

                case TdmsPropertyDataType.Boolean:
                    return typeof(bool);

                case TdmsPropertyDataType.DateTime:
                    return typeof(PrecisionDateTime);

                default:
                    throw ExceptionBuilder.UnknownDataType();
            }
        }

        // Allocates array for you
        public static string[] IntPtrArrayToAnsiStringArray(IntPtr[] intPtrArray)
        {
            // Each pointer is read as a null-terminated ANSI string; a zero pointer gives null in
            // that slot.
            string[] strArray = new string[intPtrArray.Length];
            for (int i = 0; i < intPtrArray.Length; i++)
            {
                strArray[i] = Marshal.PtrToStringAnsi(intPtrArray[i]);
            }

            return strArray;
        }

        /// <summary>
        /// Reads numValues RawValue structures laid out back to back from intPtr and converts each
        /// with TdmsDateTimeToPrecisionDateTime.
        /// </summary>
        public static PrecisionDateTime[] IntPtrToPrecisionDateTimeArray(
            IntPtr intPtr,
            uint numValues,
            DateTimeKind dateTimeKind)
        {
            PrecisionDateTime[] precisionDateTimeArray = new PrecisionDateTime[numValues];

            for (uint i = 0; i < numValues; i++)
            {
                // Element i is read at byte offset i times the marshaled RawValue size; uint times
                // int is computed as long, so the offset does not wrap for large i.
                RawValue tdmsDateTime = (RawValue)Marshal.PtrToStructure(
                    new IntPtr(intPtr.ToInt64() + (i * Marshal.SizeOf(typeof(RawValue)))),
                    typeof(RawValue));

                precisionDateTimeArray[i] = TdmsDateTimeToPrecisionDateTime(tdmsDateTime, dateTimeKind);
            }
            return precisionDateTimeArray;
        }

        /// <summary>
        /// Same layout as IntPtrToPrecisionDateTimeArray, but each value becomes a System.DateTime
        /// through TdmsDateTimeToDateTime.
        /// </summary>
        public static DateTime[] IntPtrToDateTimeArray(
            IntPtr intPtr,
            uint numValues,
            DateTimeKind dateTimeKind)
        {
            DateTime[] dateTimeArray = new DateTime[numValues];

            for (uint i = 0; i < numValues; i++)
            {
                RawValue tdmsDateTime = (RawValue)Marshal.PtrToStructure(
                    new IntPtr(intPtr.ToInt64() + (i * Marshal.SizeOf(typeof(RawValue)))),
                    typeof(RawValue));

                dateTimeArray[i] = TdmsDateTimeToDateTime(tdmsDateTime, dateTimeKind);
            }
            return dateTimeArray;
        }

        public static RawValue[] PrecisionDateTimeArrayToTdmsDateTimeArray(PrecisionDateTime[] precisionDateTimeArray)
        {
            // The result has one RawValue per input element, in the same order.
            RawValue[] tdmsDateTimeArray = new RawValue[precisionDateTimeArray.Length];

            for (int i = 0; i < tdmsDateTimeArray.Length; i++)
            {
                tdmsDateTimeArray[i] = PrecisionDateTimeToTdmsDateTime(precisionDateTimeArray[i]);
            }
            return tdmsDateTimeArray;
        }

        public static RawValue[] DateTimeArrayToTdmsDateTimeArray(DateTime[] dateTimeArray)
        {
            RawValue[] tdmsDateTimeArray = new RawValue[dateTimeArray.Length];

            for (int i = 0; i < tdmsDateTimeArray.Length; i++)
            {
                tdmsDateTimeArray[i] = DateTimeToTdmsDateTime(dateTimeArray[i]);
            }
            return tdmsDateTimeArray;
        }

        public static RawValue PrecisionDateTimeToTdmsDateTime(PrecisionDateTime precisionDateTime)
        {
            // Local values are turned into UTC so the stored seconds are UTC-based; Utc and
            // Unspecified values pass through unchanged.
            if (precisionDateTime.Kind == DateTimeKind.Local)
            {
                precisionDateTime = precisionDateTime.ToUniversalTime();
            }

            RawValue tdmsDateTime;
            Int64 seconds;
            UInt64 fractions;
            // ToLabViewTime splits the value into whole seconds and a fraction, stored in Signed
            // and Unsigned.
            precisionDateTime.ToLabViewTime(out seconds, out fractions);
            tdmsDateTime.Unsigned = fractions;
            tdmsDateTime.Signed = seconds;
            return tdmsDateTime;
        }

        public static RawValue DateTimeToTdmsDateTime(DateTime dateTime)
        {
            RawValue tdmsDateTime;
            Int64 seconds;
            UInt64 fractions;

            // Ticks become seconds as a double; for present-day dates of about 6e10 seconds, the
            // double keeps only a few microseconds of resolution, so sub-microsecond ticks may not
            // survive.
            double seconds2 = dateTime.Ticks * SecondsPerDateTimeTick;
            // The original Kind is carried along so the Local check below sees it.
            PrecisionDateTime precisionDateTime = new PrecisionDateTime(seconds2, dateTime.Kind);

            if (precisionDateTime.Kind == DateTimeKind.Local)
            {
                precisionDateTime = precisionDateTime.ToUniversalTime();
            }

            precisionDateTime.ToLabViewTime(out seconds, out fractions);
            tdmsDateTime.Unsigned = fractions;
            tdmsDateTime.Signed = seconds;
            return tdmsDateTime;
        }

        public static PrecisionDateTime TdmsDateTimeToPrecisionDateTime(
            RawValue tdmsDateTime,
            DateTimeKind dateTimeKind)
        {
            // Stored values are always read as UTC; they become local only when Local is asked
            // for, and Unspecified yields the UTC value.
            PrecisionDateTime precisionDateTime =
                PrecisionDateTime.FromLabViewTime(
                tdmsDateTime.Signed,
                tdmsDateTime.Unsigned,
                DateTimeKind.Utc);

            if (dateTimeKind == DateTimeKind.Local)
            {
                return precisionDateTime.ToLocalTime();
            }
            return precisionDateTime;
        }

        public static DateTime TdmsDateTimeToDateTime(
            RawValue tdmsDateTime,
            DateTimeKind dateTimeKind)
        {
            PrecisionDateTime precisionDateTime =
                PrecisionDateTime.FromLabViewTime(
                tdmsDateTime.Signed,
                tdmsDateTime.Unsigned,
                DateTimeKind.Utc);

            // The local conversion is done on System.DateTime after ToDateTime.
            if (dateTimeKind == DateTimeKind.Local)
            {
                return precisionDateTime.ToDateTime().ToLocalTime();
            }
            return precisionDateTime.ToDateTime();
        }

        public static IntPtr[] ChannelHandleArrayToIntPtrArray(NativeChannelHandle[] channels)
        {
            IntPtr[] channelIntPtrs = new IntPtr[channels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                // DangerousGetHandle adds no reference, so these pointers are usable only while
                // the handle objects stay alive and undisposed.
                channelIntPtrs[i] = channels[i].DangerousGetHandle();
            }
            return channelIntPtrs;
        }

        /// <summary>
        /// Returns true when the total byte count reaches MaxChunkSize or overflows a long, e.g. 4
        /// channels × 100,000,000 samples × 8 bytes = 3.2e9 bytes needs chunking.
        /// </summary>
        private static bool NeedToChunk(int channelCount, uint dataCount, int dataTypeSize)
        {
            bool returnVal = false;

            try
            {
                // int times uint is computed as long, so the checked product only throws past the
                // long range.
                long byteCount = checked(
                    channelCount *
                    dataCount *
                    dataTypeSize);

                if (byteCount >= MaxChunkSize)
                {
                    returnVal = true;
                }
            }
            catch (OverflowException)
            {
                returnVal = true;
            }

            return returnVal;
        }

        public static int GetChunkSampleCount(int channelCount, uint dataCount, int dataTypeSize)
        {
            int chunkSampleCount = 0;

            // Chunked case: counts how many rows of channelCount times dataTypeSize bytes fit
            // strictly below MaxChunkSize.
            if (NeedToChunk(channelCount, dataCount, dataTypeSize))
            {
                // TDMS can't support chunks larger than 2,147,483,648.
                // The chunk size is always greater than zero, so this loop should
                // always eventually terminate.
                long rowSize = channelCount*dataTypeSize;
                long totalSize = 0;

                // Calculate how many samples can fit into a 2GB chunk buffer
                while (totalSize < MaxChunkSize)
                {
                    // Stopping before the total reaches MaxChunkSize keeps it strictly below, e.g.
                    // with 32-byte rows the loop ends at 62,499,999 samples, since 62,500,000 rows
                    // would be exactly 2,000,000,000 bytes.
                    if (totalSize + rowSize >= MaxChunkSize)
                    {
                        // Adding more to the total size would overflow
                        break;
                    }

                    try
                    {
                        checked 
                        {
                            totalSize = totalSize + rowSize;
                            chunkSampleCount++;
                        }
                    }
                    catch (OverflowException)
                    {
                        // Adding one more row would make the total size
                        // exceed a 64-bit value
                        break;
                    }
                }
            }
            else
            {
                // With nonnegative arguments, dataCount can exceed Int32.MaxValue here only when
                // channelCount or dataTypeSize is zero; the clamp keeps the int result valid.
                if (dataCount > Int32.MaxValue)
                {
                    chunkSampleCount = Int32.MaxValue;
                }
                else
                {
                    chunkSampleCount = (int)dataCount;
                }
            }

            return chunkSampleCount;
        }

        #endregion
    }
}
