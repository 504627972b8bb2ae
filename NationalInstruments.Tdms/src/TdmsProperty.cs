using System;
using System.Globalization;

namespace NationalInstruments.Tdms
{
	/// <summary>
	/// Represents a TDMS property.
	/// </summary>
	public sealed class TdmsProperty : ITdmsObject
	{
		private const string NameString = "name";
		private string path = String.Empty;
		private ITdmsContainerObject parent;
		/// <summary>
		/// Encodes which kind of parent owns this property: Unset for a TdmsFile, Pending for a
		/// TdmsChannelGroup, Ready for a TdmsChannel. FullName, SetValue and GetFromNativeType cast
		/// the parent according to this value, so it must always agree with the type of parent.
		/// </summary>
		private Tdms.Internal.LoadStage type;
		private string name = String.Empty;
		private TdmsPropertyDataType dataType;
		private object value;
		/// <summary>
		/// False only for a property built by the public constructor that has not yet been written
		/// to a parent. While false, the value lives in the value field; once true, reads and
		/// writes go to the parent's handle instead.
		/// </summary>
		private bool complete = false;

		/// <summary>
		/// Initializes a new instance of the TdmsProperty class with the specified name, value and value type.
		/// </summary>
		/// <param name="name">
		/// The name of the new instance of TdmsProperty.
		/// </param>
		/// <param name="dataType">
		/// The TDMS data type of the new instance of TdmsProperty.
		/// </param>
		/// <param name="value">
		/// The managed type representation of the new instance of TdmsProperty.
		/// </param>
		public TdmsProperty(string name, TdmsPropertyDataType dataType, object value)
		{
			// Every public entry point takes this shared lock, so validation and field assignment
			// happen together with respect to other TDMS calls.
			lock (Tdms.Internal.TdmsLockHolder.Lock)
			{
				// Reference the TDMS license to ensure the user has a license.
				new TdmsLicenser();

				if (name == null)
				{
					throw Restricted.ExceptionBuilderBase.ArgumentNull("name");
				}

				if (name.Length == 0)
				{
					throw Restricted.ExceptionBuilderBase.EmptyString("name");
				}

				// Casting an integer to the enum can produce an undefined value. This check
				// rejects such values.
				if (!Enum.IsDefined(typeof(TdmsPropertyDataType), dataType))
				{
					throw Restricted.ExceptionBuilderBase.InvalidEnumArgument("dataType", (int)dataType, typeof(TdmsPropertyDataType));
				}

				if (value == null)
				{
					throw Restricted.ExceptionBuilderBase.ArgumentNull("value");
				}

				// Rejects the value before any field is assigned, so a failed construction leaves
				// no partly set instance. The null check above must come first, because GetType on
				// a null value would throw a NullReferenceException.
				CheckValueType(value.GetType(), dataType);

				this.name = name;
				this.dataType = dataType;
				this.value = value;
			}
		}

		// Used to initialize loaded properties for a TdmsFile.
		internal TdmsProperty(string path, TdmsFile parent, string name)
		{
			// Must run before the data type lookup below, which reads this.name.
			this.InitializeLoaded(path, parent, name);
			this.type = Tdms.Internal.LoadStage.Unset;
			this.dataType = Tdms.Internal.TdmsFileWrapper.GetFilePropertyType(parent.Handle, this.name);
		}

		// Used to initialize loaded properties for a TdmsChannelGroup.
		internal TdmsProperty(string path, TdmsChannelGroup parent, string name)
		{
			this.InitializeLoaded(path, parent, name);
			this.type = Tdms.Internal.LoadStage.Pending;
			this.dataType = Tdms.Internal.TdmsChannelApi.GetChannelGroupPropertyType(parent.Handle, this.name);
		}

		// Used to initialize loaded properties for a TdmsChannel.
		internal TdmsProperty(string path, TdmsChannel parent, string name)
		{
			this.InitializeLoaded(path, parent, name);
			this.type = Tdms.Internal.LoadStage.Ready;
			this.dataType = Tdms.Internal.TdmsChannelAccessor.GetChannelPropertyType(parent.Handle, this.name);
		}

		/// <summary>
		/// Loaded properties already exist in the file, so they are marked complete at once and
		/// never go through AttachToParent.
		/// </summary>
		private void InitializeLoaded(string path, ITdmsContainerObject parent, string name)
		{
			this.path = path;
			this.parent = parent;
			this.name = name;
			this.complete = true;
		}

		// Used to create a new TdmsProperty for a TdmsFile.
		internal void WriteToFile(string path, TdmsFile parent)
		{
			// Must come before GetDataType, which throws while the property is not complete. It
			// also throws if this instance already belongs to a parent, so one instance can be
			// attached only once.
			this.AttachToParent(path, parent);

			this.type = Tdms.Internal.LoadStage.Unset;
			Type type = this.GetDataType();
			Tdms.Internal.TdmsFileWrapper.SetFileProperty(parent.Handle, this.name, type, this.value);

			parent.NotifyChanged();
		}

		// Used to create a new TdmsProperty for a TdmsChannelGroup.
		internal void WriteToGroup(string path, TdmsChannelGroup parent)
		{
			this.AttachToParent(path, parent);

			this.type = Tdms.Internal.LoadStage.Pending;
			Type type = this.GetDataType();
			Tdms.Internal.TdmsChannelApi.SetPropertyValue(parent.Handle, this.name, type, this.value);

			parent.Save();
		}

		// Used to create a new TdmsProperty for a TdmsChannel.
		internal void WriteToChannel(string path, TdmsChannel parent)
		{
			this.AttachToParent(path, parent);

			this.type = Tdms.Internal.LoadStage.Ready;
			Type type = this.GetDataType();
			Tdms.Internal.TdmsChannelAccessor.SetPropertyValue(parent.Handle, this.name, type, this.value);

			parent.RefreshGroup();
		}

		/// <summary>
		/// The single gate that makes an instance complete after construction. A second call throws
		/// rather than moving the property to another parent.
		/// </summary>
		private void AttachToParent(string path, ITdmsContainerObject parent)
		{
			if (this.complete)
			{
				throw Tdms.Internal.ExceptionBuilder.PropertyAlreadyMember();
			}

			this.path = path;
			this.parent = parent;
			this.complete = true;
		}

		/// <summary>
		/// Builds the path used to identify the property. For groups and channels, each name comes
		/// from that object's "name" property only when it exists and is a string. Otherwise an
		/// empty string is passed in its place.
		/// </summary>
		internal string FullName
		{
			get
			{
				if (!this.complete)
				{
					throw Tdms.Internal.ExceptionBuilder.PropertyNotInitialized();
				}

				string propertyString = this.Name;
				string groupName = String.Empty;
				string channelName = String.Empty;
				switch (this.type)
				{
					case Tdms.Internal.LoadStage.Unset:
						propertyString = Tdms.Internal.TdmsDataConverter.CreatePropertyFullName(this.path, propertyString);
						break;
					case Tdms.Internal.LoadStage.Pending:
						TdmsChannelGroup group = (TdmsChannelGroup)this.parent;
						if (group.HasProperty(NameString))
						{
							TdmsPropertyDataType tempDataType = Tdms.Internal.TdmsChannelApi.GetChannelGroupPropertyType(group.Handle, NameString);
							if (tempDataType == TdmsPropertyDataType.String)
							{
								Tdms.Internal.TdmsChannelApi.GetStringProperty(group.Handle, NameString, out groupName);
							}
						}
						propertyString = Tdms.Internal.TdmsDataConverter.CreatePropertyFullName(this.path, groupName, propertyString);
						break;
					case Tdms.Internal.LoadStage.Ready:
						TdmsChannel channel = (TdmsChannel)this.parent;

						// A channel's full name also needs its group's name, taken from
						// channel.Parent.
						if (channel.Parent.HasProperty(NameString))
						{
							TdmsPropertyDataType tempDataType = Tdms.Internal.TdmsChannelApi.GetChannelGroupPropertyType(channel.Parent.Handle, NameString);
							if (tempDataType == TdmsPropertyDataType.String)
							{
								Tdms.Internal.TdmsChannelApi.GetStringProperty(channel.Parent.Handle, NameString, out groupName);
							}
						}

						if (channel.HasProperty(NameString))
						{
							TdmsPropertyDataType tempDataType = Tdms.Internal.TdmsChannelAccessor.GetChannelPropertyType(channel.Handle, NameString);
							if (tempDataType == TdmsPropertyDataType.String)
							{
								Tdms.Internal.TdmsChannelAccessor.GetStringProperty(channel.Handle, NameString, out channelName);
							}
						}
						propertyString = Tdms.Internal.TdmsDataConverter.CreatePropertyFullName(this.path, groupName, channelName, propertyString);
						break;
				}

				return propertyString;
			}
		}

		/// <summary>
		/// Gets the parent container of the TdmsProperty.
		/// </summary>
		public ITdmsContainerObject Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		/// Gets the name of the TdmsProperty.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets the data type of the TdmsProperty in the TDMS file.
		/// </summary>
		public TdmsPropertyDataType TdmsDataType
		{
			get { return this.dataType; }
		}

		/// <summary>
		/// Gets the data type of the TdmsProperty in managed form.
		/// </summary>
		/// <returns>
		/// A managed type representation of the TdmsProperty.
		/// </returns>
		public Type GetDataType()
		{
			// The lock is reentrant, so GetValue can call this while it already holds the same
			// lock.
			lock (NationalInstruments.Tdms.Internal.TdmsLockHolder.Lock)
			{
				if (!this.complete)
				{
					throw NationalInstruments.Tdms.Internal.ExceptionBuilder.PropertyNotInitialized();
				}

				return NationalInstruments.Tdms.Internal.TdmsDataConverter.TdmsPropertyDataTypeToType(this.dataType);
			}
		}

		/// <summary>
		/// Gets the value of the TdmsProperty as an instance of Object.
		/// </summary>
		/// <returns>
		/// The value of the TdmsProperty.
		/// </returns>
		public object GetValue()
		{
			lock (Tdms.Internal.TdmsLockHolder.Lock)
			{
				if (!this.complete)
				{
					throw Tdms.Internal.ExceptionBuilder.PropertyNotInitialized();
				}

				Type type = this.GetDataType();
				return this.GetFromNativeType(type);
			}
		}

		/// <summary>
		/// Gets the value of the TdmsProperty as a specified type.
		/// </summary>
		/// <typeparam name="TValue">
		/// The type into which the property value is returned. For supported property types, see Remarks.
		/// </typeparam>
		/// <returns>
		/// The value of the TdmsProperty as the specified type.
		/// </returns>
		/// <remarks>
		/// <para>The <typeparamref name="TValue"/> type must match the data type of the property.</para>
		/// <para><typeparamref name="TValue"/> supported types are:</para>
		/// <list type="bullet">
		/// <item><description><see cref="System.Int32"/></description></item>
		/// <item><description><see cref="System.String"/></description></item>
		/// <item><description><see cref="System.UInt32"/></description></item>
		/// <item><description><see cref="System.Int64"/></description></item>
		/// <item><description><see cref="System.UInt64"/></description></item>
		/// <item><description><see cref="System.Int16"/></description></item>
		/// <item><description><see cref="System.UInt16"/></description></item>
		/// <item><description><see cref="System.SByte"/></description></item>
		/// <item><description><see cref="System.Byte"/></description></item>
		/// <item><description><see cref="System.Boolean"/></description></item>
		/// <item><description><see cref="System.Single"/></description></item>
		/// <item><description><see cref="System.Double"/></description></item>
		/// <item><description><see cref="System.DateTime"/></description></item>
		/// <item><description><see cref="PrecisionDateTime"/></description></item>
		/// </list>
		/// </remarks>
		public TValue GetValue<TValue>()
		{
			lock (NationalInstruments.Tdms.Internal.TdmsLockHolder.Lock)
			{
				if (!this.complete)
				{
					throw NationalInstruments.Tdms.Internal.ExceptionBuilder.PropertyNotInitialized();
				}

				// Throws before any read when TValue does not match the stored data type, or is
				// not in the supported list. This keeps the cast below from failing on a
				// mismatched boxed value.
				CheckValueType(typeof(TValue), this.dataType);

				Type type = typeof(TValue);
				object value = this.GetFromNativeType(type);

				return (TValue)value;
			}
		}

		/// <summary>
		/// Sets the value of the TdmsProperty.
		/// </summary>
		/// <typeparam name="TValue">
		/// The type of the value to set. For supported property types, see Remarks.
		/// </typeparam>
		/// <param name="value">
		/// The value to hold in the TdmsProperty.
		/// </param>
		/// <remarks>
		/// <para>The type of the value must match the type the property expects.</para>
		/// <para><typeparamref name="TValue"/> supported types are:</para>
		/// <list type="bullet">
		/// <item><description><see cref="System.Int32"/></description></item>
		/// <item><description><see cref="System.String"/></description></item>
		/// <item><description><see cref="System.UInt32"/></description></item>
		/// <item><description><see cref="System.Int64"/></description></item>
		/// <item><description><see cref="System.UInt64"/></description></item>
		/// <item><description><see cref="System.Int16"/></description></item>
		/// <item><description><see cref="System.UInt16"/></description></item>
		/// <item><description><see cref="System.SByte"/></description></item>
		/// <item><description><see cref="System.Byte"/></description></item>
		/// <item><description><see cref="System.Boolean"/></description></item>
		/// <item><description><see cref="System.Single"/></description></item>
		/// <item><description><see cref="System.Double"/></description></item>
		/// <item><description><see cref="System.DateTime"/></description></item>
		/// <item><description><see cref="PrecisionDateTime"/></description></item>
		/// </list>
		/// </remarks>
		public void SetValue<TValue>(TValue value)
		{
			lock (NationalInstruments.Tdms.Internal.TdmsLockHolder.Lock)
			{
				if (!this.complete)
				{
					throw NationalInstruments.Tdms.Internal.ExceptionBuilder.PropertyNotInitialized();
				}

				if (value == null)
				{
					throw Restricted.ExceptionBuilderBase.ArgumentNull("value");
				}

				// The value is written straight to the parent's handle. The value field is not
				// updated, so after attachment it still holds the value given at construction.
				CheckValueType(typeof(TValue), this.dataType);

				Type type = typeof(TValue);
				switch (this.type)
				{
					case Tdms.Internal.LoadStage.Unset:
						TdmsFile file = (TdmsFile)this.parent;
						Tdms.Internal.TdmsFileWrapper.SetFileProperty(file.Handle, this.name, type, value);
						// Each branch follows the write with the same parent notification that the
						// matching Write* method uses.
						file.NotifyChanged();
						break;
					case Tdms.Internal.LoadStage.Pending:
						TdmsChannelGroup channelGroup = (TdmsChannelGroup)this.parent;
						Tdms.Internal.TdmsChannelApi.SetPropertyValue(channelGroup.Handle, this.name, type, value);
						channelGroup.Save();
						break;
					case Tdms.Internal.LoadStage.Ready:
						TdmsChannel channel = (TdmsChannel)this.parent;
						Tdms.Internal.TdmsChannelAccessor.SetPropertyValue(channel.Handle, this.name, type, value);
						channel.RefreshGroup();
						break;
				}
			}
		}

		/// <summary>
		/// Returns a string containing the name and value (converted to string format)
		/// of the TdmsProperty.
		/// </summary>
		public override string ToString()
		{
			lock (NationalInstruments.Tdms.Internal.TdmsLockHolder.Lock)
			{
				// Once attached, the value is read back from the parent. Before that, the value
				// given to the constructor is shown, because GetValue would throw while the
				// property is incomplete.
				if (this.complete)
				{
					return String.Format(CultureInfo.InvariantCulture, "{0}: Name={1}, Value={2}",
						this.GetType().Name,
						this.Name,
						this.GetValue());
				}
				else
				{
					return String.Format(CultureInfo.InvariantCulture, "{0}: Name={1}, Value={2}",
						this.GetType().Name,
						this.name,
						this.value);
				}
			}
		}

		/// <summary>
		/// The DateTimeKind always comes from the owning TdmsFile. A group reaches it through one
		/// Parent step and a channel through two, so date values read the same way at every level.
		/// </summary>
		private object GetFromNativeType(Type type)
		{
			object value = null;
			switch (this.type)
			{
				case Tdms.Internal.LoadStage.Unset:
					TdmsFile file = (TdmsFile)this.parent;
					Tdms.Internal.TdmsFileWrapper.GetFileProperty(file.Handle, this.name, type, file.DateTimeKind, out value);
					break;
				case Tdms.Internal.LoadStage.Pending:
					TdmsChannelGroup channelGroup = (TdmsChannelGroup)this.parent;
					Tdms.Internal.TdmsChannelApi.GetPropertyValue(channelGroup.Handle, this.name, type, channelGroup.Parent.DateTimeKind, out value);
					break;
				case Tdms.Internal.LoadStage.Ready:
					TdmsChannel channel = (TdmsChannel)this.parent;
					Tdms.Internal.TdmsChannelAccessor.GetPropertyValue(channel.Handle, this.name, type, channel.Parent.Parent.DateTimeKind, out value);
					break;
			}

			return value;
		}

		/// <summary>
		/// Maps each supported managed type to exactly one TDMS data type. Both DateTime and
		/// PrecisionDateTime map to DateTime. A matching type with the wrong data type throws a
		/// mismatch error. A type outside this list throws a different error naming the type.
		/// </summary>
		private static void CheckValueType(Type type, TdmsPropertyDataType dataType)
		{
			if (type == typeof(sbyte))
			{
				if (dataType != TdmsPropertyDataType.Int8)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(byte))
			{
				if (dataType != TdmsPropertyDataType.UInt8)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Int16))
			{
				if (dataType != TdmsPropertyDataType.Int16)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(UInt16))
			{
				if (dataType != TdmsPropertyDataType.UInt16)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Int32))
			{
				if (dataType != TdmsPropertyDataType.Int32)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(UInt32))
			{
				if (dataType != TdmsPropertyDataType.UInt32)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Int64))
			{
				if (dataType != TdmsPropertyDataType.Int64)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(UInt64))
			{
				if (dataType != TdmsPropertyDataType.UInt64)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Single))
			{
				if (dataType != TdmsPropertyDataType.Float)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Double))
			{
				if (dataType != TdmsPropertyDataType.Double)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(String))
			{
				if (dataType != TdmsPropertyDataType.String)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(Boolean))
			{
				if (dataType != TdmsPropertyDataType.Boolean)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(DateTime))
			{
				if (dataType != TdmsPropertyDataType.DateTime)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else if (type == typeof(PrecisionDateTime))
			{
				if (dataType != TdmsPropertyDataType.DateTime)
				{
					throw Tdms.Internal.ExceptionBuilder.MethodTypeDoesNotMatchPropertyDataType();
				}
			}
			else
			{
				throw Tdms.Internal.ExceptionBuilder.TypedMethodDoesNotSupportDataType(type);
			}
		}

		string ITdmsObject.Name
		{
			get
			{
				return this.Name;
			}
		}

		ITdmsContainerObject ITdmsObject.Parent
		{
			get
			{
				return this.Parent;
			}
		}
	}
}
