/*
 * Calls into the native TDMS library and turns each non-success status into an exception: every
 * method that calls TdmsNative hands the returned integer to ExceptionBuilder.CheckErrorAndThrow
 * before it returns any out value. CreateFile and OpenFile produce the NativeFileHandle that the
 * other file, group and property calls take as their first argument. Lists of channel groups or
 * property names are read in two steps: first a count, then an array of that size that the native
 * side fills. The object-based property setter and getter check a Type and pass the value to a
 * typed overload, which picks a TdmsPropertyDataType tag and wraps the value in a one-element
 * array. Date values go through TdmsDataConverter to and from RawValue.
 */
namespace NationalInstruments.Tdms.Internal
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// This class provides the wrappers around the API functions that are referenced in the "Internal" API file.
	/// </summary>
	internal static class TdmsFileWrapper
	{
		#region Functions

		/// <summary>
		/// Creates a new file and returns its native handle. The options supply the format, byte
		/// order and buffering flag, and the root name, title, author and description are passed
		/// along with them.
		/// </summary>
		public static NativeFileHandle CreateFile(string filePath, TdmsFileOptions options, string rootName, string title, string author, string description)
		{
			NativeFileHandle file;
			// Convert.ToUInt32 turns the BufferingDisabled flag into 1 for true and 0 for false,
			// because the native call takes the flag as an unsigned integer.
			int result = TdmsNative.TDMS_CreateFileEx(filePath, options.FileFormat, options.ByteOrder, Convert.ToUInt32(options.BufferingDisabled), rootName, title, author, description, out file);
			ExceptionBuilder.CheckErrorAndThrow(result);
			return file;
		}

		/// <summary>
		/// Adds a group with the given name and description to an open file and returns the group
		/// handle that the native call writes out.
		/// </summary>
		public static ChannelGroupHandle AddChannelGroup(NativeFileHandle file, string name, string description)
		{
			ChannelGroupHandle group;
			int result = TdmsNative.TDMS_AddChannelGroup(file, name, description, out group);
			ExceptionBuilder.CheckErrorAndThrow(result);
			return group;
		}

		public static void SaveFile(NativeFileHandle file)
		{
			int result = TdmsNative.TDMS_SaveFile(file);
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void CloseFile(NativeFileHandle file)
		{
			int result = TdmsNative.TDMS_CloseFile(file);
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static NativeFileHandle OpenFile(string filePath, bool useMMAP, bool consolidate)
		{
			NativeFileHandle file;
			// Both flags become integers, 1 for true and 0 for false: useMMAP as a signed int and
			// consolidate as an unsigned int, which is how this native signature takes them.
			int result = TdmsNative.TDMS_OpenFileEx(filePath, Convert.ToInt32(useMMAP), Convert.ToUInt32(consolidate), out file);
			ExceptionBuilder.CheckErrorAndThrow(result);
			return file;
		}

		/// <summary>
		/// Works on a file path rather than an open handle, so it needs no handle from CreateFile
		/// or OpenFile.
		/// </summary>
		public static void DefragmentFile(string filePath)
		{
			int result = TdmsNative.TDMS_DefragmentFile(filePath);
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		/// <summary>
		/// Reads the format of the file at the given path without opening it through OpenFile.
		/// </summary>
		public static TdmsFileFormat GetFileFormat(string filePath)
		{
			TdmsFileFormat format;
			int result = TdmsNative.TDMS_GetFileFormat(filePath, out format);
			ExceptionBuilder.CheckErrorAndThrow(result);
			return format;
		}

		public static void ConvertFileFormat(string filePath, TdmsFileFormat newFormat)
		{
			int result = TdmsNative.TDMS_ConvertFileFormat(filePath, newFormat);
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		#region ChannelGroup wrappers.
		/// <summary>
		/// Returns the number of groups in the file. GetChannelGroups uses this count to size the
		/// array that ReadChannelGroups fills.
		/// </summary>
		public static uint GetNumChannelGroups(NativeFileHandle file)
		{
			uint result;
			int error = TdmsNative.TDMS_GetNumChannelGroups(file, out result);
			ExceptionBuilder.CheckErrorAndThrow(error);
			return result;
		}

		/// <summary>
		/// Returns an empty array when the count is zero, so ReadChannelGroups is never given a
		/// zero-length buffer.
		/// </summary>
		public static ChannelGroupHandle[] GetChannelGroups(NativeFileHandle file)
		{
			uint numGroups = GetNumChannelGroups(file);

			if (numGroups == 0)
			{
				return new ChannelGroupHandle[0];
			}

			return ReadChannelGroups(file, numGroups);
		}

		/// <summary>
		/// The caller must give the count returned by GetNumChannelGroups. The native call fills up
		/// to numGroups raw pointers, which are then wrapped one by one.
		/// </summary>
		public static ChannelGroupHandle[] ReadChannelGroups(NativeFileHandle file, uint numGroups)
		{
			IntPtr[] groupIntPtr = new IntPtr[numGroups];
			int error = TdmsNative.TDMS_GetChannelGroups(file, groupIntPtr, (UIntPtr)numGroups);
			ExceptionBuilder.CheckErrorAndThrow(error);

			ChannelGroupHandle[] groups = new ChannelGroupHandle[numGroups];
			for (int i = 0; i < numGroups; i++)
			{
				// Each pointer is wrapped in a ChannelGroupHandle. Its ReleaseHandle only sets the
				// field to zero and calls nothing native, so disposing these wrappers leaves the
				// group to the file.
				groups[i] = new ChannelGroupHandle(groupIntPtr[i]);
			}

			return groups;
		}
		#endregion // ChannelGroup wrappers.

		#region FileProperty Wrappers
		/// <summary>
		/// Routes a boxed value to the typed overload chosen by the type argument. Each cast
		/// unboxes, so the boxed value must be exactly that type. For example, a boxed Int32 given
		/// with typeof(SByte) throws InvalidCastException rather than being narrowed.
		/// </summary>
		public static void SetFileProperty(NativeFileHandle file, string name, Type type, object property)
		{
			if (type == typeof(SByte))
			{
				SByte value = (SByte)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Byte))
			{
				Byte value = (Byte)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Int16))
			{
				Int16 value = (Int16)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(UInt16))
			{
				UInt16 value = (UInt16)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Int32))
			{
				Int32 value = (Int32)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(UInt32))
			{
				UInt32 value = (UInt32)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Int64))
			{
				Int64 value = (Int64)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(UInt64))
			{
				UInt64 value = (UInt64)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Single))
			{
				Single value = (Single)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(Double))
			{
				Double value = (Double)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(string))
			{
				// The as cast gives null when the property is not a string, and that null is
				// passed on to the string overload.
				string value = property as string;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(bool))
			{
				bool value = (bool)property;
				SetFileProperty(file, name, value);
			}
			else if (type == typeof(DateTime) || type == typeof(PrecisionDateTime))
			{
				if (property is DateTime)
				{
					DateTime value = (DateTime)property;
					SetFileProperty(file, name, value);
				}
				else if (property is PrecisionDateTime)
				{
					PrecisionDateTime value = (PrecisionDateTime)property;
					SetFileProperty(file, name, value);
				}
			}
			else
			{
				// Reached for any type outside the twelve handled above, for example Decimal or
				// Char.
				throw ExceptionBuilder.UnknownDataType();
			}
		}

		/// <summary>
		/// Every typed setter below follows the same pattern: a one-element array holds the value,
		/// and a tag tells the native setter how to read it.
		/// </summary>
		public static void SetFileProperty(NativeFileHandle file, string name, sbyte property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Int8, new sbyte[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, byte property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.UInt8, new byte[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, short property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Int16, new short[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, ushort property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.UInt16, new ushort[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, int property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Int32, new int[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, uint property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.UInt32, new uint[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, long property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Int64, new long[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, ulong property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.UInt64, new ulong[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, float property)
		{
			// The float is widened to double before it is passed, while the type tag still says
			// Float. Keep this pairing in line with what the native setter expects for that tag.
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Float, new double[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, double property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Double, new double[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, string property)
		{
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.String, new string[1] { property });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, bool property)
		{
			// The bool is stored as a single byte, 1 for true and 0 for false, under the Boolean
			// tag. GetFileProperty(out bool) reads it back as a byte.
			byte value = Convert.ToByte(property);
			int result = TdmsNative.TDMS_SetFilePropertyV(file, name, TdmsPropertyDataType.Boolean, new byte[1] { value });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, DateTime property)
		{
			// The DateTime is first converted to the RawValue form that the DateTime tag is
			// written with. Unlike the numeric setters, this goes through
			// TdmsNative.SetFileProperty rather than TDMS_SetFilePropertyV.
			RawValue timestamp = TdmsDataConverter.DateTimeToTdmsDateTime(property);
			int result = TdmsNative.SetFileProperty(file, name, TdmsPropertyDataType.DateTime, new RawValue[1] { timestamp });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void SetFileProperty(NativeFileHandle file, string name, PrecisionDateTime property)
		{
			// Same path as the DateTime overload, but it starts from a PrecisionDateTime and uses
			// that type's converter.
			RawValue timestamp = TdmsDataConverter.PrecisionDateTimeToTdmsDateTime(property);
			int result = TdmsNative.SetFileProperty(file, name, TdmsPropertyDataType.DateTime, new RawValue[1] { timestamp });
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		/// <summary>
		/// The reverse of the object-based setter: the type argument chooses the typed getter, and
		/// its result is boxed into the out parameter. The kind argument is used only by the
		/// DateTime and PrecisionDateTime branches. Unlike the setter, DateTime and
		/// PrecisionDateTime are matched as separate types here, because nothing exists yet whose
		/// runtime type could be checked.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, Type type, DateTimeKind kind, out object property)
		{
			// Assigned first so the out parameter is set on every path, including the one that
			// throws.
			property = null;
			if (type == typeof(SByte))
			{
				SByte value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Byte))
			{
				Byte value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Int16))
			{
				Int16 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(UInt16))
			{
				UInt16 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Int32))
			{
				Int32 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(UInt32))
			{
				UInt32 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Int64))
			{
				Int64 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(UInt64))
			{
				UInt64 value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Single))
			{
				Single value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(Double))
			{
				Double value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(string))
			{
				string value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(bool))
			{
				bool value;
				GetFileProperty(file, name, out value);
				property = value;
			}
			else if (type == typeof(DateTime))
			{
				DateTime value;
				GetFileProperty(file, name, kind, out value);
				property = value;
			}
			else if (type == typeof(PrecisionDateTime))
			{
				PrecisionDateTime value;
				GetFileProperty(file, name, kind, out value);
				property = value;
			}
			else
			{
				throw ExceptionBuilder.UnknownDataType();
			}
		}

		/// <summary>
		/// Every numeric getter passes sizeof of its own type as the buffer size, for example 1
		/// here and 8 for Int64 or Double, so the native call knows how many bytes it may write
		/// into the out value.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, out sbyte property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(SByte));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out byte property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Byte));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out short property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Int16));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out ushort property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(UInt16));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out int property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Int32));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out uint property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(UInt32));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out long property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Int64));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out ulong property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(UInt64));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out float property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Single));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		public static void GetFileProperty(NativeFileHandle file, string name, out double property)
		{
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out property, (UIntPtr)sizeof(Double));
			ExceptionBuilder.CheckErrorAndThrow(result);
		}

		/// <summary>
		/// Reads a string in two native calls: first the length, then the text into a buffer built
		/// from that length.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, out string property)
		{
			// Retrieve the length of the buffer to allocate
			uint length = 0;
			int result = TdmsNative.TDMS_GetFileStringPropertyLength(file, name, ref length);
			ExceptionBuilder.CheckErrorAndThrow(result);

			// Retrieve the string property
			StringBuilder buffer = new StringBuilder((Int32)length);
			result = TdmsNative.TDMS_GetFileProperty(file, name, buffer, (UIntPtr)(length + 1));
			ExceptionBuilder.CheckErrorAndThrow(result);

			property = buffer.ToString();
		}

		/// <summary>
		/// The byte written by the bool setter is read back, and Convert.ToBoolean maps any nonzero
		/// byte to true.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, out bool property)
		{
			byte value;
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out value, (UIntPtr)sizeof(Byte));
			ExceptionBuilder.CheckErrorAndThrow(result);

			property = Convert.ToBoolean(value);
		}

		/// <summary>
		/// The stored RawValue is converted to a DateTime of the requested kind by
		/// TdmsDateTimeToDateTime. Unlike the numeric getters, the size passed is 0.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, DateTimeKind kind, out DateTime property)
		{
			RawValue timestamp;
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out timestamp, (UIntPtr)0);
			ExceptionBuilder.CheckErrorAndThrow(result);

			property = TdmsDataConverter.TdmsDateTimeToDateTime(timestamp, kind);
		}

		/// <summary>
		/// Matches the DateTime getter, except that the RawValue becomes a PrecisionDateTime.
		/// </summary>
		public static void GetFileProperty(NativeFileHandle file, string name, DateTimeKind kind, out PrecisionDateTime property)
		{
			RawValue timestamp;
			int result = TdmsNative.TDMS_GetFileProperty(file, name, out timestamp, (UIntPtr)0);
			ExceptionBuilder.CheckErrorAndThrow(result);

			property = TdmsDataConverter.TdmsDateTimeToPrecisionDateTime(timestamp, kind);
		}

		/// <summary>
		/// The native call reports existence as an int, and Convert.ToBoolean maps any nonzero
		/// value to true.
		/// </summary>
		public static bool FilePropertyExists(NativeFileHandle file, string name)
		{
			int exists = 0;
			int result = TdmsNative.TDMS_FilePropertyExists(file, name, ref exists);
			ExceptionBuilder.CheckErrorAndThrow(result);

			return Convert.ToBoolean(exists);
		}

		/// <summary>
		/// Returns the number of file-level properties. GetFilePropertyNames uses this count to
		/// size its name buffer.
		/// </summary>
		public static uint GetNumFileProperties(NativeFileHandle file)
		{
			uint numberOfProperties = 0;
			int result = TdmsNative.TDMS_GetNumFileProperties(file, ref numberOfProperties);
			ExceptionBuilder.CheckErrorAndThrow(result);

			return numberOfProperties;
		}

		/// <summary>
		/// Returns an empty array when there are no properties, so ReadFilePropertyNames runs only
		/// with a count above zero.
		/// </summary>
		public static string[] GetFilePropertyNames(NativeFileHandle file)
		{
			uint numberOfProperties = GetNumFileProperties(file);

			if (numberOfProperties == 0)
			{
				return new string[0];
			}
			else
			{
				return ReadFilePropertyNames(file, numberOfProperties);
			}
		}

		/// <summary>
		/// Follows the same count-then-fill pattern as ReadChannelGroups: the native call fills
		/// numberOfProperties string pointers.
		/// </summary>
		public static string[] ReadFilePropertyNames(NativeFileHandle file, uint numberOfProperties)
		{
			IntPtr[] propertyIntPtr = new IntPtr[numberOfProperties];

			int result = TdmsNative.TDMS_GetFilePropertyNames(file, propertyIntPtr, (UIntPtr)numberOfProperties);
			ExceptionBuilder.CheckErrorAndThrow(result);

			string[] propertyNames = new string[numberOfProperties];
			for (int i = 0; i < numberOfProperties; i++)
			{
				// Each pointer is copied into a managed string with PtrToStringAnsi, which reads
				// ANSI text up to the first null byte and returns null for a zero pointer.
				propertyNames[i] = Marshal.PtrToStringAnsi(propertyIntPtr[i]);
			}

			return propertyNames;
		}

		/// <summary>
		/// Returns the data type tag stored for the named property. A caller can use it to pick the
		/// type to pass to the object-based GetFileProperty.
		/// </summary>
		public static TdmsPropertyDataType GetFilePropertyType(NativeFileHandle file, string name)
		{
			TdmsPropertyDataType result;
			int error = TdmsNative.TDMS_GetFilePropertyType(file, name, out result);
			ExceptionBuilder.CheckErrorAndThrow(error);

			return result;
		}
		#endregion // FileProperty Wrappers.

		#endregion // Functions
	}
}
