using System;
using System.Runtime.InteropServices;
using System.Globalization;
using NationalInstruments.Restricted;

namespace NationalInstruments.Tdms.Internal
{
    internal sealed class ExceptionBuilder : ExceptionBuilderBase
    {
        private ExceptionBuilder() { }

        /// <summary>
        /// Checks the status from a TDMS native function call.  If
        /// the status is negative, the function throws a TdmsException.
        /// </summary>
        public static void CheckErrorAndThrow(int status)
        {
            // Zero and positive statuses are not errors, so they pass without throwing.
            if (status < 0)
            {
                throw TdmsError(status);
            }
        }

        /// <summary>Returns a specialized TdmsException based on the error code.</summary>
        public static Exception TdmsError(int error)
        {
            string errorMessage;
            try
            {
                IntPtr errorMessagePointer = TdmsNative.TDMS_GetLibraryErrorDescription(error);
                errorMessage = Marshal.PtrToStringAnsi(errorMessagePointer);
                // Native text uses bare "\n", so it is replaced with the platform newline for
                // display.
                errorMessage = errorMessage.Replace("\n", Environment.NewLine);
            }
            catch (Exception )
            {
                errorMessage = String.Format(
                    CultureInfo.InvariantCulture,
                    "Could not get error message.");
            }

            // The numeric error code stays on the exception so callers can test it as well as read
            // the message.
            return ExceptionBuilderBase.Trace(new TdmsException(errorMessage, error));
        }

        /// <summary>Returns an ArgumentOutOfRangeException for a negative value.</summary>
        public static Exception ArgumentLessThanZero(string argumentName)
        {
            return ExceptionBuilderBase.ArgumentOutOfRange(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} is less than zero.",
                    argumentName));
        }

        /// <summary>Returns an ArgumentOutOfRangeException for an array index greater than the number of elements.</summary>
        public static Exception ArgumentGreaterThanCount(string argumentName)
        {
            return ExceptionBuilderBase.ArgumentOutOfRange(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} is greater than the number of elements.",
                    argumentName));
        }

        /// <summary>Returns an ArgumentException for a value greater than the array length.</summary>
        public static Exception ArgumentGreaterThanLength(string argumentName)
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} is greater than the array length.",
                    argumentName));
        }

        /// <summary>Returns an ArgumentException indicating the array destination array does not have enough capacity.</summary>
        public static Exception NotEnoughCapacity()
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The number of elements in the source array is greater than the space available in the destination array."));
        }

        /// <summary>Returns an ArgumentException indicating that a file path is not a TDMS file.</summary>
        public static Exception FilePathNotTdmsFile()
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified file is not a TDMS file."));
        }

        /// <summary>Returns an ArgumentException indicating the file path is invalid.</summary>
        public static Exception InvalidFilePath()
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified file path is in an invalid format."));
        }

        /// <summary>Returns an ObjectDisposedException for a TDMS file.</summary>
        public static Exception FileNotInitialized()
        {
            return ExceptionBuilderBase.ObjectDisposed(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "This operation is only valid when the TDMS file is open."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS channel group without an associated TDMS file.</summary>
        public static Exception ChannelGroupNotInitialized()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "This operation is not valid until the channel group has been associated with a TDMS file."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS channel without an associated TDMS channel group.</summary>
        public static Exception ChannelNotInitialized()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "This operation is not valid until the channel has been associated with a TDMS channel group."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS property without an associated TDMS file, channel group, or channel.</summary>
        public static Exception PropertyNotInitialized()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "This operation is not valid until the property has been associated with a TDMS file, channel group, or channel."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS channel group already associated with a TDMS file.</summary>
        public static Exception ChannelGroupAlreadyMemberOfFile()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel group is already a member of a TDMS file."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS channel already associated with a TDMS channel group.</summary>
        public static Exception ChannelAlreadyMemberOfChannelGroup()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel is already a member of a TDMS channel group."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS property already associated with a file, channel group, or channel.</summary>
        public static Exception PropertyAlreadyMember()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified property is already a member of a TDMS file, channel group, or channel."));
        }

        /// <summary>Returns an InvalidOperationException for a TDMS property with a name that already exists.</summary>
        public static Exception PropertyNameAlreadyExists()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "A property with the specified name is already a member of a TDMS file, channel group, or channel."));
        }

        /// <summary>Returns an InvalidOperationException for data types which do not match.</summary>
        public static Exception MethodTypeDoesNotMatchChannelDataType()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The type parameter of the method does not match the data type of the TDMS channel data."));
        }

        /// <summary>Returns an InvalidOperationException for data types which do not match.</summary>
        public static Exception MethodTypeDoesNotMatchPropertyDataType()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The type parameter of the method does not match the data type of the TDMS property."));
        }

        /// <summary>Returns an InvalidOperationException indicating the channel datatype must be a double.</summary>
        public static Exception ChannelDataTypeMustBeDoubleForScaledData()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The data type of the TDMS channel must be type double for writing scaled waveform data."));
        }

        /// <summary>Returns an IndexOutOfRangeException for a data index not valid in a channel.</summary>
        public static Exception DataIndexOutOfRange()
        {
            // The message covers both a negative index and one at or past the end; callers throw
            // this for either case.
            return ExceptionBuilderBase.IndexOutOfRange(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The index is less than zero or greater than or equal to the number of data values."));
        }

        /// <summary>Returns an ArgumentOutOfRangeException for a count greater than the number of data values.</summary>
        public static Exception DataCountOutOfRange()
        {
            return ExceptionBuilderBase.ArgumentOutOfRange(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The count is less than zero or index plus count is greater than or equal to the number of data values."));
        }

        /// <summary>Returns an ArgumentException for data which is not supported.</summary>
        public static Exception TypedMethodDoesNotSupportDataType(Type invalidType)
        {
            // invalidType must not be null because its Name goes into the message.
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The strongly typed method does not support objects of type {0}.",
                    invalidType.Name));
        }

        /// <summary>Returns an ArgumentException for a channel which is not a member of the channel group.</summary>
        public static Exception ChannelNotMemberOfChannelGroup()
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel is not a member of the channel group."));
        }

        /// <summary>Returns an InvalidOperationException for writing a single time channel waveform.</summary>
        public static Exception WritingSingleWaveformNotSupported()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Writing a waveform with a single time channel is not supported."));
        }

        /// <summary>Returns an InvalidOperationException for writing paired time channels in a
        ///  multiple plot digital waveform.</summary>
        public static Exception WritingMultipleDigitalWaveformNotSupported()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Writing a digital waveform with paired time channels is not supported."));
        }

        /// <summary>Returns an InvalidOperationException indicating the channel group
        ///  does not contain a corresponding timing channel for a waveform channel.</summary>
        public static Exception NoCorrespondingTimingChannel()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified waveform channel does not have a corresponding timing channel."));
        }

        /// <summary>Returns an InvalidOperationException indicating the timing channel
        ///  does not contain proper waveform timing.</summary>
        public static Exception TimingChannelNotValid()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The corresponding timing channel does not contain valid time stamps."));
        }

        /// <summary>Returns an InvalidOperationException specifying the channel does
        ///  not contain waveform data.</summary>
        public static Exception ChannelDataNotWaveform(string channelName)
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel '{0}' does not contain recognizable waveform data.",
                    channelName));
        }

        /// <summary>Returns an ArgumentException specifying the channel does
        ///  not match the current waveform layout.</summary>
        public static Exception ChannelDoesNotMatchWaveformLayout(string channelName)
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel '{0}' is not a valid waveform channel within the current waveform layout.",
                    channelName));
        }

        /// <summary>Returns an InvalidOperationException specifying the waveform
        ///  does not match the waveform layout for the specified channel.</summary>
        public static Exception WaveformDoesNotMatchWaveformLayout(string channelName)
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The timing of the specified waveform does not match the waveform layout of channel '{0}'.",
                    channelName));
        }

        /// <summary>Returns an InvalidOperationException specifying the number of
        /// samples and timestamps is not equal.</summary>
        public static Exception SampleAndTimeStampCountNotEqual(string channelName)
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The number of time stamps on the timing channel associated with the specified channel '{0}' is not equal to the number of data samples.",
                    channelName));
        }

        /// <summary>Returns an InvalidOperationException indicating the
        ///  channel group does not match the waveform layout.</summary>
        public static Exception ChannelsDoNotMatchWaveformLayout()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The channels in the channel group do not match the current waveform layout."));
        }

        /// <summary>Returns an InvalidOperationException indicating the
        ///  waveform has too many signals for the channel group's channels.</summary>
        public static Exception NotEnoughDigitalWaveformChannels()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "There are more signals in the digital waveform than channels in the channel group."));
        }

        /// <summary>Returns an ArgumentException indicating the two
        ///  arrays have mismatched numbers of elements.</summary>
        public static Exception MismatchedArrays()
        {
            return ExceptionBuilderBase.InvalidArgument(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The number of elements in the array parameters must be the same."));
        }

        /// <summary>Returns an InvalidOperationException specifying the specified
        /// channel is not the first digital signal line.</summary>
        public static Exception ChannelNotFirstDigitalSignal(string channelName)
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The specified channel '{0}' is not the first digital signal line in the waveform.",
                    channelName));
        }

        /// <summary>Returns an InvalidOperationException specifying that the
        ///  single and paired time channel layouts are not supported for digital waveforms.</summary>
        public static Exception DigitalWaveformLayoutNotSupported()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The single time channel and paired time channel waveform layouts are not supported for digital waveforms."));
        }

        /// <summary>Returns an InvalidOperationException specifying the
        ///  digital waveform data is not of type UInt8.</summary>
        public static Exception DigitalDataNotBytes()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Digital waveform data must be of type UInt8."));
        }

        /// <summary>Returns an InvalidOperationException specifying the
        ///  digital waveform data is not a valid digital state.</summary>
        public static Exception DigitalDataNotDigitalState()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Digital waveform data must be a valid digital waveform state."));
        }

        /// <summary>Returns an InvalidOperationException specifying the
        ///  digital waveform does not contain data.</summary>
        public static Exception CompressedDigitalWaveformNoData()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The compressed digital waveform does not contain any data."));
        }

        /// <summary>Returns an InvalidOperationException specifying the
        ///  digital compressed data is not of type UInt32.</summary>
        public static Exception DigitalCompressionNotUInt()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "The compression channel for digital waveform data must be of type UInt32."));
        }

        /// <summary>Returns an InvalidOperationException specifying that the data type is not valid for TDMS data.</summary>
        public static Exception UnknownDataType()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Unknown TDMS data type."));
        }

        /// <summary>Returns an NotSupportedException specifying that the method is not supported.</summary>
        public static Exception MethodNotSupported()
        {
            // No format arguments here, so the text is passed directly without string.Format.
            return ExceptionBuilderBase.NotSupported("The method or operation is not supported.");
        }

        /// <summary>Returns an InvalidOperationException specifying that the data type is not a valid waveform layout type.</summary>
        public static Exception UnknownWaveformLayout()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Unknown waveform layout."));
        }

        /// <summary>Returns an InvalidOperationException specifying that the data type is not a valid waveform timing type.</summary>
        public static Exception UnknownWaveformTimingType()
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Unknown waveform timing type."));
        }

        /// <summary>Returns an InvalidOperationException specifying that file does not exist in Read mode.</summary>
        public static Exception OpeningNonExistentFileForReading(string path)
        {
            return ExceptionBuilderBase.InvalidOperation(
                string.Format(
                CultureInfo.InvariantCulture,
                "The file \"{0}\" does not exist to open it in Read mode.",
                path));
        }

        /// <summary>Returns a NotSupportedException for a string data type in interleaved data format.</summary>
        public static Exception WriteStringDataInterleaved()
        {
            return ExceptionBuilderBase.NotSupported(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Writing string data in interleaved data format is not supported."));
        }

        /// <summary>Returns a NotSupportedException stating that writing interleaved data is only supported for TDMS 2.0</summary>
        public static Exception WriteDataInterleaved10()
        {
            return ExceptionBuilderBase.NotSupported(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Writing interleaved data is only supported for TDMS verion 2.0 and later."));
        }
    }
}
