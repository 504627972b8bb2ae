using System;
using System.Collections.Generic;
using System.Globalization;
using NationalInstruments.Restricted;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
	/// <summary>
	/// Represents a TDMS file channel.
	/// </summary>
	public sealed class TdmsChannel : ITdmsContainerObject
	{
		#region Fields and Constants
		private const string _nameString = "name";
		private const string _descriptionString = "description";
		private const string _unitString = "unit_string";
		private const string _nameDefaultValue = "";
		private const string _descriptionDefaultValue = "";
		private const string _unitStringDefaultValue = "";

		private string _internalName;
		private TdmsDataType _dataType;
		private string _backupDescription;
		private string _backupUnitString;
		private NativeChannelHandle _handle;
		private TdmsChannelGroup _parent;
		private PropertyExistenceCache _propertyCache;
		private TdmsChannel _defaultInstanceForReadOnlyProperties;
		private string _fileName = String.Empty;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a TdmsChannel object.
		/// </summary>
		/// <param name="name"> 
		/// The name for this channel.
		/// </param>
		/// <param name="dataType"> 
		/// The channel's data type.
		/// </param>
		public TdmsChannel(string name, TdmsDataType dataType)
			:this(name, dataType, _descriptionDefaultValue)
		{
		}

		/// <summary>
		/// Constructs a TdmsChannel object.
		/// </summary>
		/// <param name="name"> 
		/// The name for this channel.
		/// </param>
		/// <param name="dataType"> 
		/// The channel's data type.
		/// </param>
		/// <param name="description"> 
		/// The description for this channel.
		/// </param>	
		public TdmsChannel(string name, TdmsDataType dataType, string description)
			:this(name, dataType, description, _unitStringDefaultValue)
		{
		}

		/// <summary>
		/// Constructs a TdmsChannel object.
		/// </summary>
		/// <param name="name"> 
		/// The name for this channel.
		/// </param>
		/// <param name="dataType"> 
		/// The channel's data type.
		/// </param>
		/// <param name="description"> 
		/// The description for this channel.
		/// </param>
		/// <param name="unitString"> 
		/// The unit string for this channel.
		/// </param>
		public TdmsChannel(string name, TdmsDataType dataType, string description, string unitString)
		{
			// Argument checks run under the global lock, and nothing is assigned until all of them
			// pass, so a failed check leaves no partly built object.
			lock (TdmsLockHolder.Lock)
			{
				TdmsLicenser licenser = new TdmsLicenser();
				if (name == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("name");
				}
				if (name.Length == 0)
				{
					throw ExceptionBuilderBase.EmptyString("name");
				}
				if (!Enum.IsDefined(typeof(TdmsDataType), dataType))
				{
					throw ExceptionBuilderBase.InvalidEnumArgument("dataType", (int)dataType, typeof(TdmsDataType));
				}
				if (description == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("description");
				}
				if (unitString == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("unitString");
				}
				_internalName = name;
				_dataType = dataType;
				_backupDescription = description;
				_backupUnitString = unitString;
				// A channel built here has no handle until AssignToGroup; until then Name,
				// Description and UnitString read and write only the backup fields.
				_propertyCache = new PropertyExistenceCache(this);
			}
		}

		/// <summary>
		/// Wraps a channel already present in a file. Name, description and unit are copied from
		/// string-typed properties when present; otherwise they keep their default of null. The
		/// data type always comes from the handle.
		/// </summary>
		internal TdmsChannel(string fileName, TdmsChannelGroup parent, NativeChannelHandle handle)
		{
			_fileName = fileName;
			_parent = parent;
			_handle = handle;
			_propertyCache = new PropertyExistenceCache(this);

			if (_propertyCache.HasProperty(_nameString) &&
				TdmsChannelAccessor.GetChannelPropertyType(_handle, _nameString) == TdmsPropertyDataType.String)
			{
				TdmsChannelAccessor.GetStringProperty(_handle, _nameString, out _internalName);
			}
			if (_propertyCache.HasProperty(_descriptionString) &&
				TdmsChannelAccessor.GetChannelPropertyType(_handle, _descriptionString) == TdmsPropertyDataType.String)
			{
				TdmsChannelAccessor.GetStringProperty(_handle, _descriptionString, out _backupDescription);
			}
			if (_propertyCache.HasProperty(_unitString) &&
				TdmsChannelAccessor.GetChannelPropertyType(_handle, _unitString) == TdmsPropertyDataType.String)
			{
				TdmsChannelAccessor.GetStringProperty(_handle, _unitString, out _backupUnitString);
			}
			_dataType = TdmsChannelAccessor.GetDataType(handle);
		}

		/// <summary>
		/// From an uninitialized state, initializes this TdmsChannel object to represent a channel within a TDMS file.
		/// </summary>
		/// <param name="fileName">
		/// The name of the TDMS file which will contain the new channel.
		/// </param>
		/// <param name="parent">
		/// The parent TdmsChannelGroup which will contain this channel.
		/// </param>
		internal void AssignToGroup(string fileName, TdmsChannelGroup parent)
		{
			// A channel can join a group only once; a handle means it is already part of a file.
			if (_handle != null)
			{
				throw ExceptionBuilder.ChannelAlreadyMemberOfChannelGroup();
			}
			_fileName = fileName;
			_parent = parent;
			// The backup values captured at construction become the channel's stored properties,
			// and the group is saved right away so the new channel is in the file.
			_handle = TdmsChannelApi.AddChannel(
				_parent.Handle, _dataType, _internalName, _backupDescription, _backupUnitString);
			_parent.Save();
			// Clears any link set earlier through SetLinkedChannel, since the channel now has its
			// own handle.
			_defaultInstanceForReadOnlyProperties = null;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Returns a collection of the TDMS properties which belong to this channel.
		/// </summary>
		/// <returns>
		/// A TdmsPropertyCollection
		/// </returns>
		public TdmsPropertyCollection GetProperties()
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				return new TdmsPropertyCollection(_fileName, this);
			}
		}

		/// <summary>
		/// Creates a TDMS property in the file represented by this channel and associates the new property 
		/// with this channel.
		/// </summary>
		/// <param name="name">
		/// The name for the new property.
		/// </param>
		/// <param name="dataType">
		/// The data type for the new property.
		/// </param>
		/// <param name="value">
		/// The value for the new property. The value must belong to an equivalent value type to the dataType
		/// parameter.
		/// </param>
		/// <returns>
		/// The new property.
		/// </returns>
		public TdmsProperty AddProperty(string name, TdmsPropertyDataType dataType, object value)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				TdmsProperty property = new TdmsProperty(name, dataType, value);
				property.WriteToChannel(_fileName, this);
				return property;
			}
		}

		/// <summary>
		/// Adds the specified TdmsProperty to this TdmsChannel.
		/// </summary>
		/// <param name="property">
		/// The TdmsProperty to add to this TdmsChannel.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the property is null.
		/// </exception>
		public void AddProperty(TdmsProperty property)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				if (property == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("property");
				}
				if (property.Parent != null)
				{
					throw ExceptionBuilder.PropertyAlreadyMember();
				}
				property.WriteToChannel(_fileName, this);
			}
		}

		/// <summary>
		/// Returns the TdmsProperty that has the specified name object.
		/// </summary>
		/// <param name="name">
		/// The name of the property to retrieve.
		/// </param>
		/// <returns>
		/// The property with the specified name or null if the property with the specified name
		/// doesn't exist.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the name argument is null.
		/// </exception>
		public TdmsProperty GetProperty(string name)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				if (name == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("name");
				}
				// The cache is checked first; when it reports no match, the native handle is asked
				// directly, so properties the cache has not seen are still found.
				bool contained = _propertyCache.HasProperty(name);
				if (!contained)
				{
					contained = TdmsChannelAccessor.ChannelPropertyExists(_handle, name);
				}
				TdmsProperty result = null;
				if (contained)
				{
					result = new TdmsProperty(_fileName, this, name);
				}
				return result;
			}
		}
		#endregion

		#region Public Properties and internal properties
		internal string FullName
		{
			get
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				string groupName = string.Empty;
				// The group name is read only when the group holds a name property; otherwise an
				// empty group name is used in the full name.
				if (_parent.HasProperty(_nameString))
				{
					TdmsChannelApi.GetStringProperty(_parent.Handle, _nameString, out groupName);
				}
				return TdmsDataConverter.CreateChannelFullName(_fileName, groupName, Name);
			}
		}

		internal string InternalName
		{
			get { return _internalName; }
		}

		/// <summary>
		/// Gets the parent TdmsChannelGroup.
		/// </summary>
		public TdmsChannelGroup Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Gets or sets the name of this channel.
		/// </summary>
		public string Name
		{
			get
			{
				lock (TdmsLockHolder.Lock)
				{
					return GetPropertyOrBackupValue(_nameString);
				}
			}
			set
			{
				lock (TdmsLockHolder.Lock)
				{
					SetPropertyOrBackupValue(value, _nameString);
				}
			}
		}

		/// <summary>
		/// Gets or sets the description of this channel.
		/// </summary>
		public string Description
		{
			get
			{
				lock (TdmsLockHolder.Lock)
				{
					return GetPropertyOrBackupValue(_descriptionString);
				}
			}
			set
			{
				lock (TdmsLockHolder.Lock)
				{
					SetPropertyOrBackupValue(value, _descriptionString);
				}
			}
		}

		/// <summary>
		/// Gets or sets the unit string of this channel.
		/// </summary>
		public string UnitString
		{
			get
			{
				lock (TdmsLockHolder.Lock)
				{
					return GetPropertyOrBackupValue(_unitString);
				}
			}
			set
			{
				lock (TdmsLockHolder.Lock)
				{
					SetPropertyOrBackupValue(value, _unitString);
				}
			}
		}

		/// <summary>
		/// Gets the data type of this channel.
		/// </summary>
		public TdmsDataType TdmsDataType
		{
			get { return _dataType; }
		}

		internal NativeChannelHandle Handle
		{
			get { return _handle; }
		}

		/// <summary>
		/// Saves the parent group for callers outside this class.
		/// </summary>
		internal void RefreshGroup()
		{
			_parent.Save();
		}

		/// <summary>
		/// Passes the save flag to the parent group without appending data.
		/// </summary>
		internal void SetGroupFlag(bool save)
		{
			_parent.SetAutoSave(save);
		}

		internal TdmsDataType DataType
		{
			get { return _dataType; }
		}

		/// <summary>
		/// Records another channel to stand in for this one; AssignToGroup clears it.
		/// </summary>
		internal void SetLinkedChannel(TdmsChannel defaultInstance)
		{
			_defaultInstanceForReadOnlyProperties = defaultInstance;
		}

		internal TdmsChannel GetLinkedChannel()
		{
			return _defaultInstanceForReadOnlyProperties;
		}
		#endregion

		/// <summary>
		/// Gets the number of data points in this channel.
		/// </summary>
		/// <value>
		/// The number of data points in this channel.
		/// </value>
		public long DataCount
		{
			get
			{
				lock (TdmsLockHolder.Lock)
				{
					if (_handle == null)
					{
						throw ExceptionBuilder.ChannelNotInitialized();
					}
                    // The native count is unsigned; this cast to long yields a negative number for
                    // counts above long.MaxValue.
                    return (long)TdmsChannelAccessor.GetNumDataValues(_handle);
				}
			}
		}

		#region Get Data
		/// <summary>
		/// Returns the .NET type that this channel's data corresponds to.
		/// </summary>
		/// <returns>
		/// The .NET type that corresponds to the channel's TDMS data type.
		/// </returns>
		public Type GetDataType()
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				// Maps the stored TDMS type to the element type returned by the untyped GetData.
				// DateTime channels map to PrecisionDateTime, not System.DateTime.
				switch (_dataType)
				{
					case TdmsDataType.UInt8:
						return typeof(byte);
					case TdmsDataType.Int8:
						return typeof(sbyte);
					case TdmsDataType.UInt16:
						return typeof(ushort);
					case TdmsDataType.Int16:
						return typeof(short);
					case TdmsDataType.UInt32:
						return typeof(uint);
					case TdmsDataType.Int32:
						return typeof(int);
					case TdmsDataType.UInt64:
						return typeof(ulong);
					case TdmsDataType.Int64:
						return typeof(long);
					case TdmsDataType.Float:
						return typeof(float);
					case TdmsDataType.Double:
						return typeof(double);
					case TdmsDataType.String:
						return typeof(string);
					case TdmsDataType.Boolean:
						return typeof(bool);
					case TdmsDataType.DateTime:
						return typeof(PrecisionDateTime);
					default:
						throw ExceptionBuilder.UnknownDataType();
				}
			}
		}

		/// <summary>
		/// Gets all data points in this channel.
		/// If a TdmsChannel contains no data points, an empty array is returned.
		/// </summary>
		/// <returns>An array of the channel's data points.</returns>
		public object[] GetData()
		{
			lock (TdmsLockHolder.Lock)
			{
				// Index and count are placeholders; readAll makes the helper read the entire
				// channel.
				return GetDataPrivate(0, 0, true);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		public object[] GetData(int index, int count)
		{
			lock (TdmsLockHolder.Lock)
			{
				// The index is checked before the cast to ulong, because a negative value would
				// otherwise wrap to a huge index.
				if (index < 0)
				{
					throw ExceptionBuilder.DataIndexOutOfRange();
				}
				return GetDataPrivate((ulong)index, count, false);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		public object[] GetData(long index, int count)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (index < 0)
				{
					throw ExceptionBuilder.DataIndexOutOfRange();
				}
				return GetDataPrivate((ulong)index, count, false);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		[CLSCompliant(false)]
		public object[] GetData(ulong index, int count)
		{
			// The unsigned overload needs no sign check; range checks happen in the helper.
			lock (TdmsLockHolder.Lock)
			{
				return GetDataPrivate(index, count, false);
			}
		}

		/// <summary>
		/// Untyped read that boxes each sample into object. Unlike the typed path, an empty channel
		/// returns an empty array even when the index is out of range, and readAll casts the value
		/// count to int, so counts above int.MaxValue do not fit.
		/// </summary>
		private object[] GetDataPrivate(ulong index, int count, bool readAll)
		{
			if (count < 0)
			{
				throw ExceptionBuilder.DataCountOutOfRange();
			}
			if (_handle == null)
			{
				throw ExceptionBuilder.ChannelNotInitialized();
			}
			ulong numberOfValues = TdmsChannelAccessor.GetNumDataValues(_handle);
			if (numberOfValues == 0)
			{
				return new object[] { };
			}
			if (readAll)
			{
				// readAll replaces count with the whole channel; the caller passes 0 as a
				// placeholder.
				count = (int)numberOfValues;
			}
			if (index >= numberOfValues)
			{
				throw ExceptionBuilder.DataIndexOutOfRange();
			}
			// With index 3 and count 4 on a 6-value channel, 7 > 6 throws DataCountOutOfRange.
			if (index + (ulong)count > numberOfValues)
			{
				throw ExceptionBuilder.DataCountOutOfRange();
			}
			object[] result = new object[count];
			switch (_dataType)
			{
				case TdmsDataType.UInt8:
					byte[] resultUInt8 = GetData<byte>(index, count);
					Array.Copy(resultUInt8, result, count);
					break;
				case TdmsDataType.Int8:
					sbyte[] resultInt8 = GetData<sbyte>(index, count);
					Array.Copy(resultInt8, result, count);
					break;
				case TdmsDataType.UInt16:
					ushort[] resultUInt16 = GetData<ushort>(index, count);
					Array.Copy(resultUInt16, result, count);
					break;
				case TdmsDataType.Int16:
					short[] resultInt16 = GetData<short>(index, count);
					Array.Copy(resultInt16, result, count);
					break;
				case TdmsDataType.UInt32:
					uint[] resultUInt32 = GetData<uint>(index, count);
					Array.Copy(resultUInt32, result, count);
					break;
				case TdmsDataType.Int32:
					int[] resultInt32 = GetData<int>(index, count);
					Array.Copy(resultInt32, result, count);
					break;
				case TdmsDataType.UInt64:
					ulong[] resultUInt64 = GetData<ulong>(index, count);
					Array.Copy(resultUInt64, result, count);
					break;
				case TdmsDataType.Int64:
					long[] resultInt64 = GetData<long>(index, count);
					Array.Copy(resultInt64, result, count);
					break;
				case TdmsDataType.Float:
					float[] resultFloat = GetData<float>(index, count);
					Array.Copy(resultFloat, result, count);
					break;
				case TdmsDataType.Double:
					double[] resultDouble = GetData<double>(index, count);
					Array.Copy(resultDouble, result, count);
					break;
				case TdmsDataType.String:
					string[] resultString = GetData<string>(index, count);
					Array.Copy(resultString, result, count);
					break;
				case TdmsDataType.Boolean:
					bool[] resultBool = GetData<bool>(index, count);
					Array.Copy(resultBool, result, count);
					break;
				case TdmsDataType.DateTime:
					PrecisionDateTime[] resultDateTime = GetData<PrecisionDateTime>(index, count);
					Array.Copy(resultDateTime, result, count);
					break;
				default:
					throw ExceptionBuilder.UnknownDataType();
			}
			return result;
		}
		#endregion

		#region Get Data<T>
		/// <summary>
		/// Gets all data points in this channel.
		/// </summary>
		/// <returns>An array of data from the channel.</returns>
		/// <typeparam name="TData">The type of data to retrieve</typeparam>
		public TData[] GetData<TData>()
		{
			lock (TdmsLockHolder.Lock)
			{
				return GetDataPrivate<TData>(0, 0, true);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		/// <typeparam name="TData">The type of data to retrieve</typeparam>
		public TData[] GetData<TData>(int index, int count)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (index < 0)
				{
					throw ExceptionBuilder.DataIndexOutOfRange();
				}
				return GetDataPrivate<TData>((ulong)index, count, false);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		/// <typeparam name="TData">The type of data to retrieve</typeparam>
		public TData[] GetData<TData>(long index, int count)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (index < 0)
				{
					throw ExceptionBuilder.DataIndexOutOfRange();
				}
				return GetDataPrivate<TData>((ulong)index, count, false);
			}
		}

		/// <summary>
		/// Gets contiguous data points in this channel.
		/// </summary>
		/// <param name="index">
		/// The index of the data point to return.
		/// </param>
		/// <param name="count">
		/// The number of contiguous data points to return.
		/// </param>
		/// <returns>An array of data from the channel.</returns>
		/// <typeparam name="TData">The type of data to retrieve</typeparam>
		[CLSCompliant(false)]
		public TData[] GetData<TData>(ulong index, int count)
		{
			lock (TdmsLockHolder.Lock)
			{
				return GetDataPrivate<TData>(index, count, false);
			}
		}

		/// <summary>
		/// Typed read. With readAll the count argument is ignored and the length is the channel's
		/// value count, capped at uint.MaxValue. A zero count or an empty channel returns an empty
		/// array before the index is checked, so an out-of-range index with count 0 does not throw
		/// here.
		/// </summary>
		private TData[] GetDataPrivate<TData>(ulong index, int count, bool readAll)
		{
			if (count < 0)
			{
				throw ExceptionBuilder.DataCountOutOfRange();
			}
			if (_handle == null)
			{
				throw ExceptionBuilder.ChannelNotInitialized();
			}
			ulong numberOfValues = TdmsChannelAccessor.GetNumDataValues(_handle);
			uint lengthToRead = (uint)count;
			if (readAll)
			{
				if (numberOfValues > uint.MaxValue)
				{
					lengthToRead = uint.MaxValue;
				}
				else
				{
					lengthToRead = (uint)numberOfValues;
				}
			}
			if (numberOfValues == 0 || lengthToRead == 0)
			{
				return new TData[] { };
			}
			if (index >= numberOfValues)
			{
				throw ExceptionBuilder.DataIndexOutOfRange();
			}
			// The sum is done in ulong, so index 5 with length 10 on a 12-value channel (15 > 12)
			// throws a count error rather than returning a short array.
			if (index + lengthToRead > numberOfValues)
			{
				throw ExceptionBuilder.DataCountOutOfRange();
			}
			Type type = typeof(TData);
			if (type == typeof(byte))
			{
				if (_dataType != TdmsDataType.UInt8)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				byte[] data;
				// The last argument is the sample size in bytes; the returned count, not
				// lengthToRead, is what gets requested from the native reader.
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 1);
				TdmsChannelAccessor.GetByteValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(sbyte))
			{
				if (_dataType != TdmsDataType.Int8)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				sbyte[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 1);
				TdmsChannelAccessor.GetSByteValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(short))
			{
				if (_dataType != TdmsDataType.Int16)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				short[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 2);
				TdmsChannelAccessor.GetInt16Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(ushort))
			{
				if (_dataType != TdmsDataType.UInt16)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				ushort[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 2);
				TdmsChannelAccessor.GetUInt16Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(int))
			{
				if (_dataType != TdmsDataType.Int32)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				int[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 4);
				TdmsChannelAccessor.GetInt32Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(uint))
			{
				if (_dataType != TdmsDataType.UInt32)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				uint[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 4);
				TdmsChannelAccessor.GetUInt32Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(long))
			{
				if (_dataType != TdmsDataType.Int64)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				long[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 8);
				TdmsChannelAccessor.GetInt64Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(ulong))
			{
				if (_dataType != TdmsDataType.UInt64)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				ulong[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 8);
				TdmsChannelAccessor.GetUInt64Values(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(float))
			{
				if (_dataType != TdmsDataType.Float)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				float[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 4);
				TdmsChannelAccessor.GetSingleValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(double))
			{
				if (_dataType != TdmsDataType.Double)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				double[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 8);
				TdmsChannelAccessor.GetDoubleValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(string))
			{
				if (_dataType != TdmsDataType.String)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				string[] data;
				// Strings are sized by pointer width, so the chunk count depends on whether the
				// process is 32- or 64-bit.
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, IntPtr.Size);
				TdmsChannelAccessor.GetStringValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			if (type == typeof(bool))
			{
				if (_dataType != TdmsDataType.Boolean)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				bool[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 1);
				TdmsChannelAccessor.GetBooleanValues(_handle, index, (uint)sampleCount, out data);
				return data as TData[];
			}
			// System.DateTime reads take the file's DateTimeKind from the group's parent, so a
			// channel must belong to a group inside a file for this branch.
			if (type == typeof(DateTime))
			{
				if (_dataType != TdmsDataType.DateTime)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				DateTime[] data;
				int sampleCount = TdmsDataConverter.GetChunkSampleCount(1, lengthToRead, 16);
				TdmsChannelAccessor.GetDateTimeValues(_handle, index, (uint)sampleCount, Parent.Parent.DateTimeKind, out data);
				return data as TData[];
			}
			// PrecisionDateTime is read with the full lengthToRead, without the chunk sample count
			// used by the other types.
			if (type == typeof(PrecisionDateTime))
			{
				if (_dataType != TdmsDataType.DateTime)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				PrecisionDateTime[] data;
				TdmsChannelAccessor.GetPrecisionDateTimeValues(_handle, index, lengthToRead, Parent.Parent.DateTimeKind, out data);
				return data as TData[];
			}
			// The TData used is a type not supported for GetData.
			throw ExceptionBuilder.TypedMethodDoesNotSupportDataType(type);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Appends a data point of an arbitrary data type to the tail end of this channel. Based on the
		/// default AutoSave setting of the parent file, this operation may either modify the file immediately
		/// or else commit the changes later on.
		/// </summary>
		/// <param name="data">
		/// The data to append.
		/// </param>
		public void AppendData<TData>(TData data)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				// Only reference types or nullable values can be null here; value-type data always
				// passes this check.
				if (data == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("data");
				}
				AppendDataPrivate(TdmsSaveFile.UseGlobalAutoSaveValue, data);
			}
		}

		/// <summary>
		/// Appends a data point of an arbitrary data type to the tail end of this channel. Based on the
		/// saveFile parameter, when this operation returns, the file may or may not be modified.
		/// </summary>
		/// <param name="data">
		/// The data to append.
		/// </param>
		/// <param name="saveFile">
		/// Whether to save the changes to the file immediately or wait to save them until the changes are committed.
		/// </param>
		public void AppendData<TData>(TData data, TdmsSaveFile saveFile)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				if (data == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("data");
				}
				// Rejects numeric values outside the TdmsSaveFile members before any data is
				// written.
				if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
				{
					throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));
				}
				AppendDataPrivate(saveFile, data);
			}
		}

		/// <summary>
		/// Appends an array of data to the tail end of this channel. Based on the
		/// default AutoSave setting of the parent file, this operation may either modify the file immediately
		/// or else commit the changes later on.
		/// </summary>
		/// <param name="data">
		/// The array of data to append.
		/// </param>
		public void AppendData<TData>(TData[] data)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				if (data == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("data");
				}
				AppendDataPrivate(TdmsSaveFile.UseGlobalAutoSaveValue, data);
			}
		}

		/// <summary>
		/// Appends an array of data to the tail end of this channel. Based on the saveFile parameter, when
		/// this operation returns, the file may or may not be modified.
		/// </summary>
		/// <param name="data">
		/// The array of data to append.
		/// </param>
		/// <param name="saveFile">
		/// Whether to save the changes to the file immediately or wait to save them until the changes are committed.
		/// </param>
		public void AppendData<TData>(TData[] data, TdmsSaveFile saveFile)
		{
			lock (TdmsLockHolder.Lock)
			{
				if (_handle == null)
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
				if (data == null)
				{
					throw ExceptionBuilderBase.ArgumentNull("data");
				}
				if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
				{
					throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));
				}
				AppendDataPrivate(saveFile, data);
			}
		}

		/// <summary>
		/// Returns the string representation of this TdmsChannel.
		/// </summary>
		/// <returns>
		/// The string representation of this TdmsChannel.
		/// </returns>
		public override string ToString()
		{
			lock (TdmsLockHolder.Lock)
			{
				// Uses the backup fields while unassigned, since Name would go to the file only
				// once a handle exists.
				if (_handle == null)
				{
					return string.Format(CultureInfo.InvariantCulture,
						"{0}: Name={1}, TdmsDataType={2}", GetType().Name, _internalName, _dataType);
				}
				else
				{
					return string.Format(CultureInfo.InvariantCulture,
						"{0}: Name={1}, TdmsDataType={2}", GetType().Name, Name, TdmsDataType);
				}
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Shared append path for single values and arrays; a single value arrives as a one-element
		/// array through params. TData picks the native append call and must match the channel's
		/// data type, or MethodTypeDoesNotMatchChannelDataType is thrown before anything is
		/// written.
		/// </summary>
		private void AppendDataPrivate<TData>(TdmsSaveFile saveFile, params TData[] data)
		{
			Type type = typeof(TData);
			// Starts from the file's AutoSave value, so a saveFile value the switch does not name
			// still falls back to the file setting.
			bool save = _parent.Parent.AutoSave;
			switch (saveFile)
			{
				case TdmsSaveFile.UseGlobalAutoSaveValue:
					save = _parent.Parent.AutoSave;
					break;
				case TdmsSaveFile.SaveFile:
					save = true;
					break;
				case TdmsSaveFile.DoNotSaveFile:
					save = false;
					break;
			}
			if (type == typeof(byte))
			{
				if (_dataType != TdmsDataType.UInt8)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				byte[] castedData = data as byte[];
				TdmsChannelAccessor.AppendByteValues(_handle, castedData, save);
			}
			else if (type == typeof(sbyte))
			{
				if (_dataType != TdmsDataType.Int8)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				sbyte[] castedData = data as sbyte[];
				TdmsChannelAccessor.AppendSByteValues(_handle, castedData, save);
			}
			else if (type == typeof(ushort))
			{
				if (_dataType != TdmsDataType.UInt16)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				ushort[] castedData = data as ushort[];
				TdmsChannelAccessor.AppendUInt16Values(_handle, castedData, save);
			}
			else if (type == typeof(short))
			{
				if (_dataType != TdmsDataType.Int16)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				short[] castedData = data as short[];
				TdmsChannelAccessor.AppendInt16Values(_handle, castedData, save);
			}
			else if (type == typeof(uint))
			{
				if (_dataType != TdmsDataType.UInt32)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				uint[] castedData = data as uint[];
				TdmsChannelAccessor.AppendUInt32Values(_handle, castedData, save);
			}
			else if (type == typeof(int))
			{
				if (_dataType != TdmsDataType.Int32)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				int[] castedData = data as int[];
				TdmsChannelAccessor.AppendInt32Values(_handle, castedData, save);
			}
			else if (type == typeof(ulong))
			{
				if (_dataType != TdmsDataType.UInt64)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				ulong[] castedData = data as ulong[];
				TdmsChannelAccessor.AppendUInt64Values(_handle, castedData, save);
			}
			else if (type == typeof(long))
			{
				if (_dataType != TdmsDataType.Int64)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				long[] castedData = data as long[];
				TdmsChannelAccessor.AppendInt64Values(_handle, castedData, save);
			}
			else if (type == typeof(float))
			{
				if (_dataType != TdmsDataType.Float)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				float[] castedData = data as float[];
				TdmsChannelAccessor.AppendSingleValues(_handle, castedData, save);
			}
			else if (type == typeof(double))
			{
				if (_dataType != TdmsDataType.Double)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				double[] castedData = data as double[];
				TdmsChannelAccessor.AppendDoubleValues(_handle, castedData, save);
			}
			else if (type == typeof(string))
			{
				if (_dataType != TdmsDataType.String)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				string[] castedData = data as string[];
				TdmsChannelAccessor.AppendStringValues(_handle, castedData, save);
			}
			else if (type == typeof(bool))
			{
				if (_dataType != TdmsDataType.Boolean)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				bool[] castedData = data as bool[];
				TdmsChannelAccessor.AppendBooleanValues(_handle, castedData, save);
			}
			else if (type == typeof(DateTime))
			{
				if (_dataType != TdmsDataType.DateTime)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				DateTime[] castedData = data as DateTime[];
				TdmsChannelAccessor.AppendDateTimeValues(_handle, castedData, save);
			}
			else if (type == typeof(PrecisionDateTime))
			{
				if (_dataType != TdmsDataType.DateTime)
				{
					throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
				}
				PrecisionDateTime[] castedData = data as PrecisionDateTime[];
				TdmsChannelAccessor.AppendPrecisionDateTimeValues(_handle, castedData, save);
			}
			else
			{
				throw ExceptionBuilder.TypedMethodDoesNotSupportDataType(type);
			}
			// The resolved save flag is handed to the parent group after a successful append, so
			// the group's auto-save state follows the last append made on this channel.
			_parent.SetAutoSave(save);
		}

		/// <summary>
		/// Returns whether the property cache of this channel holds a property with the specified name.
		/// </summary>
		/// <param name="name">
		/// The name of the property to look for.
		/// </param>
		/// <returns>
		/// True if the property is known to exist; otherwise, false.
		/// </returns>
		internal bool HasProperty(string name)
		{
			return _propertyCache.HasProperty(name);
		}

		/// <summary>
		/// Before a handle exists, the three known names map to their backup fields and any other
		/// name throws. After that, the value is read from the file and is an empty string when the
		/// property is missing or not string-typed.
		/// </summary>
		private string GetPropertyOrBackupValue(string name)
		{
			if (_handle == null)
			{
				if (name == _nameString)
				{
					return _internalName;
				}
				else if (name == _descriptionString)
				{
					return _backupDescription;
				}
				else if (name == _unitString)
				{
					return _backupUnitString;
				}
				else
				{
					throw ExceptionBuilder.ChannelNotInitialized();
				}
			}

			string result = string.Empty;
			if (_propertyCache.HasProperty(name) &&
				TdmsChannelAccessor.GetChannelPropertyType(_handle, name) == TdmsPropertyDataType.String)
			{
				TdmsChannelAccessor.GetStringProperty(_handle, name, out result);
			}
			return result;
		}

		/// <summary>
		/// The backup field is updated first, so the value is kept even before the channel joins a
		/// group. Once a handle exists it is also written to the file and the group is saved on
		/// every set.
		/// </summary>
		private void SetPropertyOrBackupValue(string value, string name)
		{
			if (value == null)
			{
				throw ExceptionBuilderBase.ArgumentNull("value");
			}
			if (name == _nameString)
			{
				_internalName = value;
			}
			else if (name == _descriptionString)
			{
				_backupDescription = value;
			}
			else if (name == _unitString)
			{
				_backupUnitString = value;
			}
			else
			{
				// Any name other than the three known keys is rejected.
				throw ExceptionBuilder.ChannelNotInitialized();
			}
			if (_handle != null)
			{
				TdmsChannelAccessor.SetStringProperty(_handle, name, value);
				_parent.Save();
			}
		}
		#endregion

		#region ITdmsContainerObject Members
		string ITdmsContainerObject.Description
		{
			get { return Description; }
		}

		TdmsPropertyCollection ITdmsContainerObject.GetProperties()
		{
			return GetProperties();
		}

		IEnumerable<ITdmsContainerObject> ITdmsContainerObject.GetChildren()
		{
			// Channels are leaves in the container tree, so they never have children.
			return new ITdmsContainerObject[0];
		}
		#endregion

		#region ITdmsObject Members

		string ITdmsObject.Name
		{
			get { return Name; }
		}

		ITdmsContainerObject ITdmsObject.Parent
		{
			get { return Parent; }
		}

		#endregion
	}
}
