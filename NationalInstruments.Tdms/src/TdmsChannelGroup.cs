using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;

using NationalInstruments;
using NationalInstruments.Tdms;
using NationalInstruments.Tdms.Internal;
using NationalInstruments.Restricted;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// Represents a TDMS channel group and provides methods and properties you can use to work with it.
    /// </summary>
    public sealed class TdmsChannelGroup : ITdmsContainerObject
    {
        #region Attributes

        private const string NameAttribute = "name";
        private const string DescriptionAttribute = "description";
        private const string WaveformXValuesProperty = "wf_xvalues";
        private const string WaveformStartTimeProperty = "wf_start_time";
        private const string WaveformStartOffsetProperty = "wf_start_offset";
        private const string WaveformIncrementProperty = "wf_increment";
        private const string WaveformSamplesProperty = "wf_samples";
        private const string WaveformXName = "wf_xname";
        private const string WaveformXUnitProperty = "wf_xunit_string";
        private const string WaveformTimingFormat = "wf_time_pref";
        private const string DigitalLineProperty = "NI_DigitalLine";
        private const string DigitalLineCompressionProperty = "NI_DigitalCompression";
        private const string ChannelNameProperty = "NI_ChannelName";
        private const string TimeUnits = "s";
        private const String DefaultDescription = "";
        private const String DefaultName = "";
        private const String DefaultWaveformXName = "";
        private const TdmsWaveformLayout DefaultWaveformLayout = TdmsWaveformLayout.NoTimeChannel;
        private const Int64 MaxUncompressedSamples = 2000000000; // approx. 2 billion

        #endregion

        #region Fields

        private string internalName;
        private string description;
        private ChannelGroupHandle handle;
        private TdmsFile parent;
        private PropertyExistenceCache overrides;
        private bool waveformLayoutRead;
        private TdmsWaveformLayout waveformLayout;
        private string temporaryName = string.Empty; 

        #endregion
        #region Constructors & Destructors
        
        /// <summary>
        /// Initializes a TDMS channel group with the name you specify.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel group
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>
        /// <paramref name="name"/> is an empty string.
        /// </para>
        /// </exception>
        public TdmsChannelGroup(string name) : this (name, DefaultDescription)
        {
        }

        /// <summary>
        /// Initializes a TDMS channel group with the name and description you specify.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel group
        /// </param>
        /// <param name="description">
        /// The description of the TDMS channel group
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="description"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>
        /// <paramref name="name"/> is an empty string.
        /// </para>
        /// </exception>
        public TdmsChannelGroup(string name, string description)
        {
            lock (TdmsLockHolder.Lock)
            {
                new TdmsLicenser();

                if (name == null)
                    throw ExceptionBuilderBase.ArgumentNull("name");                

                if (name.Length == 0)
                    throw ExceptionBuilderBase.EmptyString("name");

                if(description == null)
                    throw ExceptionBuilderBase.ArgumentNull("description");

                this.internalName = name;
                this.description = description;

                // The cache is created here too, so SetHelper and GetHelper can run before the
                // group has a handle.
                this.overrides = new PropertyExistenceCache(this);
            }
        }

        /// <summary>
        /// Initializes a TDMS channel group given an internal tdms handle.
        /// </summary>
        internal TdmsChannelGroup(string name, TdmsFile parent, ChannelGroupHandle handle)
        {
            temporaryName = name;
            this.parent = parent;
            this.handle = handle;

            this.overrides = new PropertyExistenceCache(this);

            // Name and description are taken from the file only when they exist and are strings;
            // otherwise the fields keep their default of null.
            if (overrides.HasProperty(TdmsChannelGroup.NameAttribute) &&
                TdmsChannelApi.GetChannelGroupPropertyType(handle, TdmsChannelGroup.NameAttribute) == TdmsPropertyDataType.String)
            {
                TdmsChannelApi.GetStringProperty(handle, TdmsChannelGroup.NameAttribute, out internalName);
            }

            if (overrides.HasProperty(TdmsChannelGroup.DescriptionAttribute) &&
                TdmsChannelApi.GetChannelGroupPropertyType(handle, TdmsChannelGroup.DescriptionAttribute) == TdmsPropertyDataType.String)
            {                
                TdmsChannelApi.GetStringProperty(handle, TdmsChannelGroup.DescriptionAttribute, out description);
            }
        }

        internal void Attach(string name, TdmsFile parent)
        {
            // A group that already has a handle belongs to a file and cannot be attached a second
            // time.
            if (this.handle != null)
            {
                throw ExceptionBuilder.ChannelGroupAlreadyMemberOfFile();
            }
            temporaryName = name;
            
            this.parent = parent;
            handle = TdmsFileWrapper.AddChannelGroup(parent.Handle, internalName, description);

            parent.NotifyChanged();

            // Recording these names lets later lookups find them without querying the file.
            overrides.AddName(TdmsChannelGroup.NameAttribute);
            overrides.AddName(TdmsChannelGroup.DescriptionAttribute);
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Returns a collection of TDMS properties for this TDMS channel group.
        /// </summary>
        /// <returns>
        /// A collection of TDMS channel group properties.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor .
        /// </para>
        /// </exception>
        public TdmsPropertyCollection GetProperties()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                return new TdmsPropertyCollection(temporaryName, this);
            }
        }

        /// <summary>
        /// Returns a collection of TDMS channels in this TDMS channel group.
        /// </summary>
        /// <returns>
        /// A collection of TDMS channels.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor .
        /// </para>
        /// </exception>
        public TdmsChannelCollection GetChannels()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                return new TdmsChannelCollection(temporaryName, this);
            }
        }

        /// <summary>
        /// Adds a TDMS channel to this TDMS channel group.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel.
        /// </param>
        /// <param name="dataType">
        /// The data type for the data in the TDMS channel.
        /// </param>
        /// <returns>
        /// The newly added TDMS channel.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsChannel AddChannel(string name, TdmsDataType dataType)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannel channel = new TdmsChannel(name, dataType);
                channel.AssignToGroup(temporaryName, this);

                return channel;
            }
        }

        /// <summary>
        /// Adds a TDMS channel to this TDMS channel group including the description.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel.
        /// </param>
        /// <param name="dataType">
        /// The data type for the data in the TDMS channel.
        /// </param>
        /// <param name="description">
        /// The description of the TDMS channel.
        /// </param>
        /// <returns>
        /// The newly added TDMS channel.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsChannel AddChannel(string name, TdmsDataType dataType, string description)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannel channel = new TdmsChannel(name, dataType, description);
                channel.AssignToGroup(temporaryName, this);

                return channel;
            }
        }

        /// <summary>
        /// Adds a TDMS channel to this TDMS channel group including the description and unit_string.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel.
        /// </param>
        /// <param name="dataType">
        /// The data type for the data in the TDMS channel.
        /// </param>
        /// <param name="description">
        /// The description of the TDMS channel.
        /// </param>
        /// <param name="unitString">
        /// The string used as the vertical unit for the channel.
        /// </param>
        /// <returns>
        /// The newly added TDMS channel.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsChannel AddChannel(string name, TdmsDataType dataType, string description, string unitString)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannel channel = new TdmsChannel(name, dataType, description, unitString);
                channel.AssignToGroup(temporaryName, this);

                return channel;
            }
        }

        /// <summary>
        /// Adds a constructed TDMS channel to this TDMS channel group. 
        /// </summary>
        /// <param name="channel">The constructed TDMS Channel instance to add to the TDMS file.</param>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The TDMS Channel instance being added is already a member of a TDMS channel group.
        /// </para>
        /// <para>
        /// The instance of TDMS Channel Group is not valid.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///  <para>
        /// 	<paramref name="channel"/> is a null reference.
        /// </para>
        /// </exception>
        public void AddChannel(TdmsChannel channel)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (channel.Parent != null)
                    throw ExceptionBuilder.ChannelAlreadyMemberOfChannelGroup();

                channel.AssignToGroup(temporaryName, this);
            }
        }

        /// <summary>
        /// Returns the TDMS channel matching the specified channel name.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel.
        /// </param>
        /// <returns>
        /// The TDMS channel that has the name you specified, or a null reference
        /// if the channel group does not contain a channel with that name.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsChannel GetChannel(string name)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (name == null)
                    throw ExceptionBuilderBase.ArgumentNull("name");

                TdmsChannel result = null;

                // The loop does not stop at a match, so when several channels share a name the
                // last one is returned.
                foreach (NativeChannelHandle channelHandle in TdmsChannelApi.GetChannels(handle))
                {
                    if (TdmsChannelAccessor.ChannelPropertyExists(channelHandle, NameAttribute) &&
                        TdmsChannelAccessor.GetChannelPropertyType(channelHandle, NameAttribute) == TdmsPropertyDataType.String)
                    {
                        string channelName;
                        TdmsChannelAccessor.GetStringProperty(channelHandle, NameAttribute, out channelName);

                        if (channelName == name)
                        {
                            result = new TdmsChannel(temporaryName, this, channelHandle);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Adds a TDMS property to this TDMS channel group.
        /// </summary>
        /// <param name="name">
        /// The name of the TDMS channel group property.
        /// </param>
        /// <param name="dataType">
        /// The data type for the data in the TDMS channel group property.
        /// </param>
        /// <param name="value">
        /// The value of the TDMS channel group property.
        /// </param>
        /// <returns>
        /// The newly added TDMS channel group property.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsProperty AddProperty(string name, TdmsPropertyDataType dataType, object value)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsProperty property = new TdmsProperty(name, dataType, value);
                property.WriteToGroup(temporaryName, this);

                return property;
            }
        }

        /// <summary>
        /// Adds a constructed Property to this channel group.
        /// </summary>
        /// <param name="property">
        /// The TDMS Property instance to add to the TDMS channel group.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="property"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The TDMS Property instance being added is already a member of a TDMS file, channel group, or channel.
        /// </para>
        /// <para>
        /// The TDMS Channel instance is not valid.
        /// </para>
        /// </exception>
        public void AddProperty(TdmsProperty property)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (property == null)
                    throw ExceptionBuilderBase.ArgumentNull("property");
                
                if (property.Parent != null)
                    throw ExceptionBuilder.PropertyAlreadyMember();

                property.WriteToGroup(temporaryName, this);
            }
        }

        /// <summary>
        /// Returns the TDMS property matching the name you specify.
        /// </summary>
        /// <param name="name">
        /// The name of a TDMS channel group property.
        /// </param>
        /// <returns>
        /// The TDMS channel group property that has the name you specified.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="name"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public TdmsProperty GetProperty(string name)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (name == null)
                    throw ExceptionBuilderBase.ArgumentNull("name");

                // The cache is checked first, and the file is queried only when the cache does not
                // know the name.
                bool containsProperty = overrides.HasProperty(name);
                if (!containsProperty)
                {
                    containsProperty = TdmsChannelApi.ChannelGroupPropertyExists(handle, name);
                }

                TdmsProperty property = null;
                if (containsProperty)
                {
                    property = new TdmsProperty(temporaryName, this, name);
                }

                return property;
            } 
        }

        #endregion

        #region Internal Methods

        internal string FullName
        {
            get
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                return TdmsDataConverter.CreateChannelGroupFullName(temporaryName, this.Name);
            }
        }

        internal string InternalName { get { return internalName; } }

        internal ChannelGroupHandle Handle { get { return handle; } }
        
        internal void Save()
        {
            this.parent.NotifyChanged();
        }

        internal void SetAutoSave(Boolean setDirtyFlag)
        {
            this.parent.SaveOrMarkModified(setDirtyFlag);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the TDMS file to which this TDMS channel group belongs.
        /// </summary>
        public TdmsFile Parent
        {
            get { return parent; }
        }
        /// <summary>
        /// Gets or sets the name of this TDMS channel group.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// You attempt to set this value to a null reference.
        /// </para>
        /// </exception>
        public string Name
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return GetHelper(NameAttribute);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    this.SetHelper(value, NameAttribute);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of this TDMS channel group.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// You attempt to set this value to a null reference.
        /// </para>
        /// </exception>
        public string Description
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return GetHelper(DescriptionAttribute);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    this.SetHelper(value, DescriptionAttribute);
                }
            }
        }

        /// <summary>
        /// Gets or sets the method by which you want to structure waveforms on 
        /// this TDMS channel group.
        /// </summary>
        public TdmsWaveformLayout WaveformLayout
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return this.WaveformLayoutHelper(false);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    if (handle == null)
                        throw ExceptionBuilder.ChannelGroupNotInitialized();

                    if (!Enum.IsDefined(typeof(TdmsWaveformLayout), value))
                        throw ExceptionBuilderBase.InvalidEnumArgument("value", (int)value, typeof(TdmsWaveformLayout));

                    string waveformLayoutValue = TdmsDataConverter.TdmsWaveformLayoutToString(value);

                    // The layout is converted to a string and back so the cached enum value
                    // matches exactly what was stored.
                    TdmsChannelApi.SetStringProperty(handle, WaveformXValuesProperty, waveformLayoutValue);
                    waveformLayout = TdmsDataConverter.StringToTdmsWaveformLayout(waveformLayoutValue);
                    parent.NotifyChanged();

                    overrides.AddName(WaveformXValuesProperty);
                }
            }
        }

        /// <summary>
        /// Gets the TDMS waveform layout by reading the object's properties.
        /// </summary>
        /// <param name="setDefaultValue">
        /// True to write the current layout to the channel group if it has none stored.
        /// </param>
        /// <returns>The waveform layout of this channel group.</returns>
        private TdmsWaveformLayout WaveformLayoutHelper(bool setDefaultValue)
        {
            if (handle == null)
                throw ExceptionBuilder.ChannelGroupNotInitialized();

            // The layout is read from the file only until a waveform has been written. After that
            // the cached value is returned, and the WaveformLayout setter keeps the cache in step.
            if (!waveformLayoutRead)
            {
                if (overrides.HasProperty(WaveformXValuesProperty))
                {
                    string value;
                    TdmsChannelApi.GetStringProperty(handle, WaveformXValuesProperty, out value);
                    waveformLayout = TdmsDataConverter.StringToTdmsWaveformLayout(value);
                }
                else if (setDefaultValue)
                {
                    // The field still holds its default value (NoTimeChannel) here, so that
                    // default is what gets written.
                    string defaultValue = TdmsDataConverter.TdmsWaveformLayoutToString(waveformLayout);
                    TdmsChannelApi.SetStringProperty(handle, WaveformXValuesProperty, defaultValue);
                    parent.NotifyChanged();
                }
            }

            return waveformLayout;
        }

        #region Writing Data Methods

        /// <summary>
        /// Appends the specified data as a block on the TDMS channels you specify.
        /// </summary>
        /// <typeparam name="TData">The type of the data to write to the channels.</typeparam>
        /// <param name="channels">
        /// The TDMS channels on which you want to save the data.
        /// </param>
        /// <param name="data">
        /// The data you want to save.
        /// </param>
        /// <param name="dataLayout">
        /// The TDMS data layout you want to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channels"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="data"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidEnumArgumentException">
        /// <para>
        /// <paramref name="dataLayout"/> is not a valid <see cref="TdmsDataLayout"/> value.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>
        /// <paramref name="data"/> contains more elements than there are channels in
        /// <paramref name="channels"/>.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para> 
        /// <paramref name="data"/> is of a type that does not match the channel's
        /// data type.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="channels"/> contains a channel that is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendData<TData>(TdmsChannel[] channels, TData[] data, TdmsDataLayout dataLayout)
        {   
            lock (TdmsLockHolder.Lock)
            {
                this.AppendData<TData>(channels, data, dataLayout, TdmsSaveFile.UseGlobalAutoSaveValue);
            }  
        }

        /// <summary>
        /// Appends the specified data as a block on the TDMS channels you specify.
        /// </summary>
        /// <typeparam name="TData">The type of the data to write to the channels.</typeparam>
        /// <param name="channels">
        /// The TDMS channels on which you want to save the data.
        /// </param>
        /// <param name="data">
        /// The data you want to save.
        /// </param>
        /// <param name="dataLayout">
        /// The TDMS data layout you want to use.
        /// </param>
        /// <param name="saveFile">Optional value used to indicates whether the TDMS file should
        /// be immediately saved to disk after adding this data or if the caller would rather
        /// leave the decision up to TDMS Streaming Library (by default the library will compute
        /// a time at which to save the data based on various factors such as how frequently the
        /// application calls AppendData.)
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channels"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="data"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidEnumArgumentException">
        /// <para>
        /// <paramref name="dataLayout"/> is not a valid <see cref="TdmsDataLayout"/> value.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <para>
        /// <paramref name="data"/> contains more elements than there are channels in
        /// <paramref name="channels"/>.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para> 
        /// <paramref name="data"/> is of a type that does not match the channel's
        /// data type.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="channels"/> contains a channel that is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendData<TData>(TdmsChannel[] channels, TData[] data, TdmsDataLayout dataLayout,
                                      TdmsSaveFile saveFile)
        {
            Type desiredChannelType = typeof(TData);

            // Make sure channels is valid.
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (channels == null)
                    throw ExceptionBuilderBase.ArgumentNull("channels");

                if (data == null)
                    throw ExceptionBuilderBase.ArgumentNull("data");

                if (!Enum.IsDefined(typeof(TdmsDataLayout), dataLayout))
                    throw ExceptionBuilderBase.InvalidEnumArgument("dataLayout", (int)dataLayout, typeof(TdmsDataLayout));

                if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
                    throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));

                // The Version10 file format does not accept interleaved writes.
                if (dataLayout == TdmsDataLayout.Interleaved && parent.FileFormat == TdmsFileFormat.Version10)
                    throw ExceptionBuilder.WriteDataInterleaved10();

                // Interleaved is not supported for string data type.
                if (typeof(TData) == typeof(string) && dataLayout == TdmsDataLayout.Interleaved)
                    throw ExceptionBuilder.WriteStringDataInterleaved();                

                NativeChannelHandle[] channelHandles = new NativeChannelHandle[channels.Length];
                for (int i = 0; i < channels.Length; ++i)
                {
                    if (channels[i].Handle == null || channels[i].Handle.IsInvalid)
                        throw ExceptionBuilder.ChannelNotInitialized();

                    if (!Object.ReferenceEquals(channels[i].Parent, this))
                        throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();

                    if (desiredChannelType != channels[i].GetDataType())
                    {
                        // DateTime arrays are the only type allowed on a channel of a different
                        // type, and only when that channel is PrecisionDateTime.
                        if ((channels[i].GetDataType() != typeof(PrecisionDateTime)) ||
                            (desiredChannelType != typeof(DateTime))) // DateTime data may be written to a PrecisionDateTime channel
                            throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
                    }

                    channelHandles[i] = channels[i].Handle;
                }

                // The starting value is overwritten in every branch, because saveFile was already
                // checked to be a defined member.
                bool tempSaveFile = parent.AutoSave;
                switch (saveFile)
                {
                    case TdmsSaveFile.UseGlobalAutoSaveValue:
                        tempSaveFile = parent.AutoSave;
                        break;
                    case TdmsSaveFile.SaveFile:
                        tempSaveFile = true;
                        break;
                    case TdmsSaveFile.DoNotSaveFile:
                        tempSaveFile = false;
                        break;
                }


                if (desiredChannelType == typeof(sbyte))
                {
                    sbyte[] sbyteData = data as sbyte[];
                    TdmsChannelApi.AppendInt8Values(channelHandles, sbyteData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(byte))
                {
                    byte[] byteData = data as byte[];
                    TdmsChannelApi.AppendUInt8Values(channelHandles, byteData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(short))
                {
                    short[] int16Data = data as short[];
                    TdmsChannelApi.AppendInt16Values(channelHandles, int16Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(ushort))
                {
                    ushort[] uint16Data = data as ushort[];
                    TdmsChannelApi.AppendUInt16Values(channelHandles, uint16Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(int))
                {
                    int[] int32Data = data as int[];
                    TdmsChannelApi.AppendInt32Values(channelHandles, int32Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(uint))
                {
                    uint[] uint32Data = data as uint[];
                    TdmsChannelApi.AppendUInt32Values(channelHandles, uint32Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(long))
                {
                    long[] int64Data = data as long[];
                    TdmsChannelApi.AppendInt64Values(channelHandles, int64Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(ulong))
                {
                    ulong[] uint64Data = data as ulong[];
                    TdmsChannelApi.AppendUInt64Values(channelHandles, uint64Data, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(float))
                {
                    float[] singleData = data as float[];
                    TdmsChannelApi.AppendSingleValues(channelHandles, singleData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(double))
                {
                    double[] doubleData = data as double[];
                    TdmsChannelApi.AppendDoubleValues(channelHandles, doubleData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(string))
                {
                    string[] stringData = data as string[];
                    TdmsChannelApi.AppendStringValues(channelHandles, stringData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(bool))
                {
                    bool[] booleanData = data as bool[];
                    TdmsChannelApi.AppendBooleanValues(channelHandles, booleanData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(DateTime))
                {
                    DateTime[] dateTimeData = data as DateTime[];
                    TdmsChannelApi.AppendDateTimeValues(channelHandles, dateTimeData, dataLayout, tempSaveFile);
                }
                else if (desiredChannelType == typeof(PrecisionDateTime))
                {
                    PrecisionDateTime[] precisionDateTimeData = data as PrecisionDateTime[];
                    TdmsChannelApi.AppendPrecisionDateTimeValues(channelHandles, precisionDateTimeData, dataLayout, tempSaveFile);
                }
                else
                {
                    // Should never get here.
                    throw ExceptionBuilder.TypedMethodDoesNotSupportDataType(desiredChannelType);
                }
            }
        }

        #endregion

        #region Write Waveform Methods

        /// <summary>
        /// Appends an analog waveform to the given TDMS channel and adds necessary properties 
        /// for reading waveforms.
        /// </summary>
        /// <typeparam name="TData">
        /// The type of the waveform you want to write to the file.
        /// </typeparam>
        /// <param name="channel">
        /// TDMS channel to use when writing data.
        /// </param>
        /// <param name="waveform">
        /// The analog waveform containing the data you want to write.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveform"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public void AppendAnalogWaveform<TData>(TdmsChannel channel, AnalogWaveform<TData> waveform)
        {
            lock (TdmsLockHolder.Lock)
            {
                // New write options use their own defaults, including the save setting.
                TdmsAnalogWaveformWriteOptions options = new TdmsAnalogWaveformWriteOptions();
                this.AppendAnalogWaveform<TData>(channel, waveform, options);
            }
        }
        /// <summary>
        /// Appends an analog waveform to the given TDMS channel and adds necessary properties 
        /// for reading waveforms.
        /// </summary>
        /// <typeparam name="TData">
        /// The type of the waveform you want to write to the file.
        /// </typeparam>
        /// <param name="channel">
        /// TDMS channel to use when writing data.
        /// </param>
        /// <param name="waveform">
        /// The analog waveform containing the data you want to write.
        /// </param>
        /// <param name="waveformWriteOptions">
        /// Options that specify how the waveform is written.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveform"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveformWriteOptions"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The channel group instance was not initialized using a constructor.
        /// </para>
        /// </exception>
        public void AppendAnalogWaveform<TData>(TdmsChannel channel, AnalogWaveform<TData> waveform,
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (waveform == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveform");

                if (waveformWriteOptions == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveformWriteOptions");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannel[] channels = new TdmsChannel[] { channel };
                AnalogWaveform<TData>[] waveforms = new AnalogWaveform<TData>[] { waveform };
                this.WriteAnalogWaveforms<TData>(channels, waveforms, waveformWriteOptions);
            }
        }

        /// <summary>
        /// Appends a digital waveform to the specified TDMS channel.
        /// </summary>
        /// <param name="channel">The TDMS channel on which to save the waveform.</param>
        /// <param name="waveform">The waveform data to save.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveform"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendDigitalWaveform(TdmsChannel channel, DigitalWaveform waveform)
        {
            lock (TdmsLockHolder.Lock)
            {
                AppendDigitalWaveform(channel, waveform, TdmsSaveFile.UseGlobalAutoSaveValue);
            }
        }

        /// <summary>
        /// Appends a digital waveform to the specified TDMS channel.
        /// </summary>
        /// <param name="channel">The TDMS channel on which to save the waveform.</param>
        /// <param name="waveform">The waveform data to save.</param>
        /// <param name="saveFile">Specifies whether this TDMS file should be immediately
        /// saved to disk after the data is added or whether the TDMS Streaming Library
        /// should compute a time at which to save the data.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveform"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendDigitalWaveform(TdmsChannel channel, DigitalWaveform waveform,
                                          TdmsSaveFile saveFile)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (waveform == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveform");

                if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
                    throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();
                
                WriteDigitalWaveform(channel, waveform, saveFile);
            }
        }

        /// <summary>
        /// Appends a set of analog waveforms to the specified TDMS channels.
        /// </summary>
        /// <typeparam name="TData">
        /// The type of the waveform you want to write to the file.
        /// </typeparam>
        /// <param name="channels">The TDMS channel on which to save the waveforms.
        /// The number of channels must match the number of waveforms specified.
        /// </param>
        /// <param name="waveforms">The array of waveform data to save.  
        /// The number of waveforms must match the number of channels specified.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channels"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveforms"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channels"/> contains a channel that is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendAnalogWaveforms<TData>(TdmsChannel[] channels, AnalogWaveform<TData>[] waveforms)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channels == null)
                    throw ExceptionBuilderBase.ArgumentNull("channels");

                if (waveforms == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveforms");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (channels.Length != waveforms.Length)
                    throw ExceptionBuilder.MismatchedArrays();

                TdmsAnalogWaveformWriteOptions options = new TdmsAnalogWaveformWriteOptions();

                //If all waveforms have the same number of samples, write all of the data in one call.
                if((waveforms.Length > 0) && WaveformSamplesAreEqual<TData>(waveforms, null))
                {
                    WriteAnalogWaveforms<TData>(channels, waveforms, options);
                    return;
                }

                //Otherwise write the waveforms one at a time.
                for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
                {
                    AppendAnalogWaveform<TData>(channels[channelIndex],
                                                waveforms[channelIndex],
                                                options);
                }
            }
        }

        
        /// <summary>
        /// Appends a set of analog waveforms to the specified TDMS channels.
        /// </summary>
        /// <typeparam name="TData">
        /// The type of the waveform you want to write to the file.
        /// </typeparam>
        /// <param name="channels">The TDMS channel on which to save the waveforms.
        /// The number of channels must match the number of waveforms specified.
        /// </param>
        /// <param name="waveforms">The array of waveform data to save.  
        /// The number of waveforms must match the number of channels specified.
        /// </param>
        /// <param name="waveformWriteOptions">One per waveform. 
        /// Options that specify how the waveform is written.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channels"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveforms"/> is a null reference.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// <paramref name="waveformWriteOptions"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channels"/> contains a channel that is not a member of this channel group.
        /// </para>
        /// </exception>
        public void AppendAnalogWaveforms<TData>(TdmsChannel[] channels, 
                                    AnalogWaveform<TData>[] waveforms,
                                    TdmsAnalogWaveformWriteOptions[] waveformWriteOptions)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channels == null)
                    throw ExceptionBuilderBase.ArgumentNull("channels");

                if (waveforms == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveforms");

                if (waveformWriteOptions == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveformWriteOptions");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if ((channels.Length != waveforms.Length) || 
                    (waveforms.Length != waveformWriteOptions.Length))
                    throw ExceptionBuilder.MismatchedArrays();

                // The combined write uses only the first options entry, so the helper also
                // requires matching SaveFile and WriteScaledData settings across all entries.
                if ((waveformWriteOptions.Length > 0) && 
                    WaveformSamplesAreEqual<TData>(waveforms, waveformWriteOptions))
                {
                    // Only the first options entry is passed on; entries that differ in other
                    // settings do not change how the combined write happens.
                    WriteAnalogWaveforms<TData>(channels, waveforms, waveformWriteOptions[0]);
                    return;
                }

                for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
                {
                    AppendAnalogWaveform<TData>(channels[channelIndex],
                                                waveforms[channelIndex],
                                                waveformWriteOptions[channelIndex]);
                }
            }
        }

        /// <summary>
        /// Appends a set of digital waveforms to the specified TDMS channels.
        /// </summary>
        /// <param name="channels">The TDMS channel on which to save the waveforms.
        /// The number of channels must match the number of waveforms specified.
        /// </param>
        /// <param name="waveforms">The array of waveform data to save.  
        /// The number of waveforms must match the number of channels specified.
        /// </param>
        public void AppendDigitalWaveforms(TdmsChannel[] channels, DigitalWaveform[] waveforms)
        {
            lock (TdmsLockHolder.Lock)
            {
                AppendDigitalWaveforms(channels, waveforms, TdmsSaveFile.UseGlobalAutoSaveValue);
            }
        }

        /// <summary>
        /// Appends a set of digital waveforms to the specified TDMS channels.
        /// </summary>
        /// <param name="channels">The TDMS channel on which to save the waveforms.
        /// The number of channels must match the number of waveforms specified.
        /// </param>
        /// <param name="waveforms">The array of waveform data to save.  
        /// The number of waveforms must match the number of channels specified.
        /// </param>
        /// <param name="saveFile">Specifies whether this TDMS file should be immediately
        /// saved to disk after the data is added or whether the TDMS Streaming Library
        /// should compute a time at which to save the data.
        /// </param>
        public void AppendDigitalWaveforms(TdmsChannel[] channels, DigitalWaveform[] waveforms,
                                           TdmsSaveFile saveFile)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channels == null)
                    throw ExceptionBuilderBase.ArgumentNull("channels");

                if (waveforms == null)
                    throw ExceptionBuilderBase.ArgumentNull("waveforms");

                if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
                    throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (channels.Length != waveforms.Length)
                    throw ExceptionBuilder.MismatchedArrays();

                for (int i = 0; i < channels.Length; i++)
                {
                    AppendDigitalWaveform(channels[i], waveforms[i], saveFile);
                }
            }
        }

        /// <summary>
        /// Gets an indication whether a collection of AnalogWaveforms of TData type
        /// all have the same number of samples, which is a prerequisite requirement
        /// for writing them in one call.
        /// </summary>
        private static bool WaveformSamplesAreEqual<TData>(AnalogWaveform<TData>[] waveforms,
         TdmsAnalogWaveformWriteOptions[] waveformWriteOptions)
        {
            bool samplesAreEqual = true;
            // With options given, waveforms count as equal only if sample count, save mode and
            // scaling mode all match; without options, sample count alone decides.
            if ((waveformWriteOptions != null) && (waveformWriteOptions.Length > 0))
            {
                int numberOfSamples = waveforms[0].SampleCount;
                TdmsSaveFile saveFileType = waveformWriteOptions[0].SaveFile;
                bool writeScaledData = waveformWriteOptions[0].WriteScaledData;
                for (int index = 1; index < waveforms.Length; index++)
                {
                    if ((waveforms[index].SampleCount != numberOfSamples) ||
                        (waveformWriteOptions[index].SaveFile != saveFileType) ||
                        (waveformWriteOptions[index].WriteScaledData != writeScaledData) )
                    {
                        samplesAreEqual = false;
                        break;
                    }
                }
            } else
            {
                int numberOfSamples = waveforms[0].SampleCount;    
                for (int index = 1; index < waveforms.Length; index++)
                {
                    if (waveforms[index].SampleCount != numberOfSamples)
                    {
                        samplesAreEqual = false;
                        break;
                    }
                }
            }

            return samplesAreEqual;
        }

        /// <summary>
        /// Input parameters have been validated - write analog waveforms to file
        /// </summary>
        private void WriteAnalogWaveforms<TData>(
            TdmsChannel[] channels, 
            AnalogWaveform<TData>[] waveforms, 
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            //Set whether to save the channel.
            bool tempSaveFile = this.parent.AutoSave;
            switch (waveformWriteOptions.SaveFile)
            {
                case TdmsSaveFile.UseGlobalAutoSaveValue:
                    tempSaveFile = this.parent.AutoSave;
                    break;
                case TdmsSaveFile.SaveFile:
                    tempSaveFile = true;
                    break;
                case TdmsSaveFile.DoNotSaveFile:
                    tempSaveFile = false;
                    break;
            }

            // This save runs before validation, so a later validation failure still leaves the
            // earlier save in place.
            if (tempSaveFile)
            {
                TdmsFileWrapper.SaveFile(parent.Handle);
            }

            for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
            {
                //checks if writeScaledData option is false and property data type isn't of type TData
                if ((false == waveformWriteOptions.WriteScaledData) &&
                    (channels[channelIndex].GetDataType() != typeof(TData)))
                    throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();

                //check if writeScaledData option is true and property data type isn't of type double
                if (waveformWriteOptions.WriteScaledData &&
                    ((channels[channelIndex].GetDataType() != typeof(double))))
                    throw ExceptionBuilder.ChannelDataTypeMustBeDoubleForScaledData();

                if (this.IsTdmsChannelMemberOfThisTdmsChannelGroup(channels[channelIndex]) == false)
                    throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();
            }

            // Passing true writes the default layout into the group when none is stored, so the
            // file records the layout the data was written under.
            TdmsWaveformLayout waveformLayout = this.WaveformLayoutHelper(true);
            
            switch (waveformLayout)
            {
                case TdmsWaveformLayout.NoTimeChannel:
                    {
                        if (channels.Length == 1)
                        {
                            WriteAnalogWaveformNoTimingAndNoInterleaving<TData>(channels[0],
                                                                                waveforms[0],
                                                                                waveformWriteOptions);
                        }
                        else
                        {
                            WriteAnalogWaveformNoTimingAndWithInterleaving<TData>(channels,
                                                                                  waveforms,
                                                                                  waveformWriteOptions);
                        }
                        break;
                    }
                case TdmsWaveformLayout.SingleTimeChannel:
                    {
                        //For time channels, the timing properties are on the time channel, so we do
                        //not want to use this method.
                        throw ExceptionBuilder.WritingSingleWaveformNotSupported();
                    }
                case TdmsWaveformLayout.PairedTimeAndSampleChannels:
                    {
                        if (channels.Length == 1)
                        {
                            WriteAnalogWaveformWithPairedTimingAndNoInterleaving<TData>(channels[0],
                                                                                        waveforms[0],
                                                                                        waveformWriteOptions);
                        }
                        else
                        {
                            WriteAnalogWaveformsWithPairedTimingAndInterleaving<TData>(channels,
                                                                                       waveforms,
                                                                                       waveformWriteOptions);
                        }
                        break;
                    }
            }

            for (int i = 0; i < channels.Length; i++)
            {
                // An empty channel name on the waveform leaves any stored channel-name property
                // unchanged.
                if (waveforms[i].ChannelName.Length != 0)
                {
                    TdmsChannelAccessor.SetStringProperty(channels[i].Handle, ChannelNameProperty, waveforms[i].ChannelName);
                }
            }

            // Once set, later layout reads use the cached value without going back to the stored
            // property.
            this.waveformLayoutRead = true;
            parent.SaveOrMarkModified(tempSaveFile);
            
        } //end function

        /// <summary>
        /// Writes the digital waveform onto the specified channel. The channel must already be
        /// present in the TdmsChannelGroup.
        /// </summary>
        private void WriteDigitalWaveform(
            TdmsChannel channel, 
            DigitalWaveform waveform,
            TdmsSaveFile saveFile)
        {
            //Set whether to save the channel.
            bool tempSaveFile = this.parent.AutoSave;
            switch (saveFile)
            {
                case TdmsSaveFile.UseGlobalAutoSaveValue:
                    tempSaveFile = this.parent.AutoSave;
                    break;
                case TdmsSaveFile.SaveFile:
                    tempSaveFile = true;
                    break;
                case TdmsSaveFile.DoNotSaveFile:
                    tempSaveFile = false;
                    break;
            }

            if (tempSaveFile)
            {
                TdmsFileWrapper.SaveFile(parent.Handle);
            }

            if (channel.GetDataType() != typeof(byte))
                throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();

            if (this.IsTdmsChannelMemberOfThisTdmsChannelGroup(channel) == false)
                throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();

            TdmsWaveformLayout waveformLayout = this.WaveformLayoutHelper(true);

            switch (waveformLayout)
            {
                case TdmsWaveformLayout.NoTimeChannel:
                    {
                        WriteDigitalWaveformNoTimeSupport(channel, waveform, saveFile);

                        break;
                    }
                case TdmsWaveformLayout.SingleTimeChannel:
                    {
                        //For time channels, the timing properties are on the time channel, so we do
                        //not want to use this method.
                        throw ExceptionBuilder.WritingSingleWaveformNotSupported();
                    }
                case TdmsWaveformLayout.PairedTimeAndSampleChannels:
                    {
                        throw ExceptionBuilder.WritingMultipleDigitalWaveformNotSupported();
                    }
            }

            waveformLayoutRead = true;
            parent.SaveOrMarkModified(tempSaveFile);

        }

        /// <summary>
        /// Writes a single analog waveform with no timing channel
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="channel">channel in this channel group</param>
        /// <param name="waveform">waveform to write to channel</param>
        /// <param name="waveformWriteOptions">options specify how waveform is written</param>
        private static void WriteAnalogWaveformNoTimingAndNoInterleaving<TData>(
            TdmsChannel channel,
            AnalogWaveform<TData> waveform,
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            // The no-time-channel layout stores timing as start time, offset and increment
            // properties, which cannot describe an irregular waveform.
            if ((waveform.IsPrecisionTimingInitialized &&
                (waveform.PrecisionTiming.SampleIntervalMode ==
                WaveformSampleIntervalMode.Irregular))
                ||
                (!waveform.IsPrecisionTimingInitialized &&
                (waveform.Timing.SampleIntervalMode ==
                WaveformSampleIntervalMode.Irregular)))
            {
                throw ExceptionBuilder.WaveformDoesNotMatchWaveformLayout(channel.Name);
            }

            if (waveformWriteOptions.WriteScaledData && channel.GetDataType() == typeof(double))
            {
                double[] scaledData = waveform.GetScaledData();
                channel.AppendData(scaledData, waveformWriteOptions.SaveFile);
            }else
            {
                TData[] rawData = waveform.GetRawData();
                channel.AppendData<TData>(rawData, waveformWriteOptions.SaveFile);
            }
            

            WriteAnalogWaveformProperties(channel, waveform);
        }

        /// <summary>
        /// No timing support,  each waveform in array has the same number of samples
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="channels">array of TdmsChannels in this channel group</param>
        /// <param name="waveforms">array of waveforms to write</param>
        /// <param name="waveformWriteOptions">Options specify how waveforms are written</param>
        private void WriteAnalogWaveformNoTimingAndWithInterleaving<TData>(
            TdmsChannel[] channels,
            AnalogWaveform<TData>[] waveforms,
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            for (int waveformIndex = 0; waveformIndex < channels.Length; waveformIndex++)
            {
                AnalogWaveform<TData> waveform = waveforms[waveformIndex];
                if ((waveform.IsPrecisionTimingInitialized &&
                    (waveform.PrecisionTiming.SampleIntervalMode ==
                    WaveformSampleIntervalMode.Irregular))
                    ||
                    (!waveform.IsPrecisionTimingInitialized &&
                    (waveform.Timing.SampleIntervalMode ==
                    WaveformSampleIntervalMode.Irregular)))
                {
                    throw ExceptionBuilder.WaveformDoesNotMatchWaveformLayout(channels[waveformIndex].Name);
                }   
            }

            //Compute maximum chunk number of samples to use - 8 bytes per double precision value.
            int chunkSampleCount = TdmsDataConverter.GetChunkSampleCount(channels.Length, 
                                                                         (uint) waveforms[0].SampleCount, 
                                                                         8);

            //writeScaledData option is false, using TData, writeScaledData option is true, using double
            TData[] rawChunkData; 
            double[] scaledChunkData; 
            if (waveformWriteOptions.WriteScaledData)
            {
                scaledChunkData = new double[chunkSampleCount*channels.Length];
                rawChunkData = null;
            } else
            {
                rawChunkData = new TData[chunkSampleCount*channels.Length];
                scaledChunkData = null;                
            }

            int chunkStartIndex = 0; //Sample index to start on in this chunk.
            int sampleCountLeft = waveforms[0].SampleCount;   //Number of samples to write yet.

            while (sampleCountLeft > 0)
            {
                // writeOffset is the position in each waveform where this chunk starts. Example: a
                // chunk size of 1000 on the third pass gives offset 2000.
                int writeOffset = chunkStartIndex*chunkSampleCount;
                int samplesToWrite = chunkSampleCount;

                //The last chunk may be smaller than the maximum.
                if (samplesToWrite > sampleCountLeft)
                {
                    //make a smaller chunk
                    samplesToWrite = sampleCountLeft;

                    //reallocate the smaller chunk
                    if (waveformWriteOptions.WriteScaledData)
                    {
                        scaledChunkData = new double[samplesToWrite*channels.Length];
                    } else
                    {
                        rawChunkData = new TData[samplesToWrite*channels.Length];
                    }           
                }

                for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
                {
                    if (waveformWriteOptions.WriteScaledData)
                    {
                        // Each channel's slice sits in its own contiguous block of the buffer,
                        // which matches the NonInterleaved layout. Example: 3 channels with 500
                        // samples each fill the ranges 0-499, 500-999 and 1000-1499.
                        waveforms[channelIndex].GetScaledData(writeOffset, 
                                                              samplesToWrite, 
                                                              scaledChunkData, 
                                                              channelIndex*samplesToWrite);
                    } else
                    {
                        waveforms[channelIndex].GetRawData(writeOffset,
                                                          samplesToWrite,
                                                          rawChunkData,
                                                          channelIndex * samplesToWrite);
                    }
                }
                if (waveformWriteOptions.WriteScaledData)
                {
                    AppendData(channels, scaledChunkData, TdmsDataLayout.NonInterleaved,
                               waveformWriteOptions.SaveFile);
                } else
                {
                    AppendData(channels, rawChunkData, TdmsDataLayout.NonInterleaved,
                               waveformWriteOptions.SaveFile);
                }

                chunkStartIndex++;
                sampleCountLeft -= samplesToWrite;
            }

            for (int i = 0; i < channels.Length; i++)
            {
                WriteAnalogWaveformProperties(channels[i], waveforms[i]);
            }

        }

        /// <summary>
        /// Writes the timing and sample count properties of a waveform to its channel
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="channel">The channel that holds the waveform data.</param>
        /// <param name="waveform">The waveform whose properties are written.</param>
        private static void WriteAnalogWaveformProperties<TData>(TdmsChannel channel,
            AnalogWaveform<TData> waveform)
        {
            if (waveform.IsPrecisionTimingInitialized)
            {
                if (waveform.PrecisionTiming.HasTimeStamp)
                {
                    TdmsChannelAccessor.SetPrecisionDateTimeProperty(channel.Handle, WaveformStartTimeProperty,
                                            waveform.PrecisionTiming.StartTime);
                }

                TdmsChannelAccessor.SetDoubleProperty(channel.Handle, WaveformStartOffsetProperty,
                                        waveform.PrecisionTiming.TimeOffset.TotalSeconds );

                if (waveform.PrecisionTiming.SampleIntervalMode ==
                    WaveformSampleIntervalMode.Regular)
                {
                    TdmsChannelAccessor.SetDoubleProperty(channel.Handle, WaveformIncrementProperty,
                                        waveform.PrecisionTiming.SampleInterval.TotalSeconds);
                }
            } else
            {
                if (waveform.Timing.HasTimeStamp)
                {
                    TdmsChannelAccessor.SetDateTimeProperty(channel.Handle, WaveformStartTimeProperty,
                                            waveform.Timing.StartTime);
                }

                TdmsChannelAccessor.SetDoubleProperty(channel.Handle, WaveformStartOffsetProperty,
                                        waveform.Timing.TimeOffset.TotalSeconds);

                if (waveform.Timing.SampleIntervalMode ==
                    WaveformSampleIntervalMode.Regular)
                {
                    TdmsChannelAccessor.SetDoubleProperty(channel.Handle, WaveformIncrementProperty,
                                        waveform.Timing.SampleInterval.TotalSeconds);
                }
            }

            TdmsChannelAccessor.SetInt32Property(channel.Handle, WaveformSamplesProperty, waveform.Samples.Count);
        }

        /// <summary>
        /// Writes the digital waveform with no time support - no interleaving - note the
        /// waveform could be multi-signal
        /// </summary>
        /// <param name="channel">The channel that receives the first signal.</param>
        /// <param name="waveform">The digital waveform to write.</param>
        /// <param name="saveFile">Specifies whether the file is saved after the data is added.</param>
        private void WriteDigitalWaveformNoTimeSupport(TdmsChannel channel,
            DigitalWaveform waveform, TdmsSaveFile saveFile)
        {
            TdmsChannelCollection channels = this.GetChannels();
            int indexOfFirstChannel = channels.IndexOf(channel);

            // The waveform's signals go on this channel and the channels directly after it in
            // group order, so enough channels must follow.
            if(indexOfFirstChannel + waveform.Signals.Count > channels.Count)
            {
                throw ExceptionBuilder.NotEnoughDigitalWaveformChannels();
            }

            TdmsChannel[] allDigitalChannels = new TdmsChannel[waveform.Signals.Count];
            allDigitalChannels[0] = channel;
            for (int i = 1; i < allDigitalChannels.Length; i++)
            {
                if(channels[indexOfFirstChannel + i].GetDataType() != typeof(byte))
                {
                    throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();
                }
                allDigitalChannels[i] = channels[indexOfFirstChannel + i];
            }

            for (int index = 0; index < allDigitalChannels.Length; index++)
            {
                TdmsChannel nextChannel = allDigitalChannels[index];
                // Channels are filled in reverse signal order, so the first channel receives the
                // last signal and is tagged with digital line 0.
                int signalIndex = waveform.Signals.Count - 1 - index;

                byte[] data = new byte[waveform.Signals[signalIndex].States.Count];
                for (int dataIndex = 0; dataIndex < data.Length; dataIndex++)
                {
                    data[dataIndex] = (byte)waveform.Signals[signalIndex].States[dataIndex];
                }

                nextChannel.AppendData(data, saveFile);
                // The line number written here is what BuildDigitalWaveform later uses to find
                // where a digital waveform starts and ends.
                TdmsChannelAccessor.SetInt32Property(nextChannel.Handle, DigitalLineProperty, index);

                if (waveform.IsPrecisionTimingInitialized)
                {
                    if (waveform.PrecisionTiming.HasTimeStamp)
                    {
                        TdmsChannelAccessor.SetPrecisionDateTimeProperty(nextChannel.Handle, WaveformStartTimeProperty,
                                                waveform.PrecisionTiming.StartTime);
                    }

                    TdmsChannelAccessor.SetDoubleProperty(nextChannel.Handle, WaveformStartOffsetProperty,
                                            waveform.PrecisionTiming.TimeOffset.TotalSeconds);

                    if (waveform.PrecisionTiming.SampleIntervalMode ==
                        WaveformSampleIntervalMode.Regular)
                    {
                        TdmsChannelAccessor.SetDoubleProperty(nextChannel.Handle, WaveformIncrementProperty,
                                                waveform.PrecisionTiming.SampleInterval.TotalSeconds);
                    }
                } else
                {
                    if (waveform.Timing.HasTimeStamp)
                    {
                        TdmsChannelAccessor.SetDateTimeProperty(nextChannel.Handle, WaveformStartTimeProperty,
                                                waveform.Timing.StartTime);
                    }

                    TdmsChannelAccessor.SetDoubleProperty(nextChannel.Handle, WaveformStartOffsetProperty,
                                            waveform.Timing.TimeOffset.TotalSeconds);

                    if (waveform.Timing.SampleIntervalMode ==
                        WaveformSampleIntervalMode.Regular)
                    {
                        TdmsChannelAccessor.SetDoubleProperty(nextChannel.Handle, WaveformIncrementProperty,
                                                waveform.Timing.SampleInterval.TotalSeconds);
                    }
                }

                TdmsChannelAccessor.SetInt32Property(nextChannel.Handle, WaveformSamplesProperty, data.Length);
            }

        }

        /// <summary>
        /// Writing one waveform with no interleaving, sample and time channels are paired
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="channel">The channel that receives the samples.</param>
        /// <param name="waveform">The waveform to write.</param>
        /// <param name="waveformWriteOptions">Options specify how the waveform is written.</param>
        private void WriteAnalogWaveformWithPairedTimingAndNoInterleaving<TData>(
            TdmsChannel channel,
            AnalogWaveform<TData> waveform,
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            // The paired layout takes only irregular waveforms, since their time stamps go to the
            // timing channel; regular or unset intervals are rejected.
            if ((waveform.IsPrecisionTimingInitialized &&
                (waveform.PrecisionTiming.SampleIntervalMode !=
                WaveformSampleIntervalMode.Irregular))
                ||
                (!waveform.IsPrecisionTimingInitialized &&
                (waveform.Timing.SampleIntervalMode !=
                WaveformSampleIntervalMode.Irregular)))
            {
                throw ExceptionBuilder.WaveformDoesNotMatchWaveformLayout(channel.Name);
            }

            TdmsChannel timingChannel = channel.GetLinkedChannel();
            TdmsChannelCollection channels = null;
            if (timingChannel == null)
            {
                channels = this.GetChannels();
                int channelIndex = channels.IndexOf(channel);

                //If there is a timing channel exists, it will be found in the previous index.
                int timingChannelIndex = channelIndex - 1;
                if (timingChannelIndex < 0)
                    throw ExceptionBuilder.NoCorrespondingTimingChannel();
                
                timingChannel = channels[timingChannelIndex];
                channel.SetLinkedChannel(timingChannel);
            }

            Type timingChannelDataType = timingChannel.GetDataType();
            if ((timingChannelDataType != typeof(double))
                && (timingChannelDataType != typeof(PrecisionDateTime)))
            {
                throw ExceptionBuilder.TimingChannelNotValid();
            }

            //writeScaledData option is false, using TData, writeScaledData option is true, using double
            if (waveformWriteOptions.WriteScaledData && 
                (channel.GetDataType() == typeof(double)))
            {
                double[] scaledData = waveform.GetScaledData();
                channel.AppendData(scaledData, waveformWriteOptions.SaveFile);
            } else
            {
                TData[] rawData = waveform.GetRawData();
                channel.AppendData<TData>(rawData, waveformWriteOptions.SaveFile);
            }

            if(waveform.IsPrecisionTimingInitialized)
            {
                PrecisionDateTime[] timeStampArray = waveform.GetPrecisionTimeStamps();

                if (timingChannelDataType == typeof(double))
                {
                    double[] doubleTimeStampArray = new double[timeStampArray.Length];
                    for (int timeStampIndex = 0; timeStampIndex < timeStampArray.Length;
                                 timeStampIndex++)
                    {
                        doubleTimeStampArray[timeStampIndex] = timeStampArray[timeStampIndex].WholeSeconds +
                                                               timeStampArray[timeStampIndex].FractionalSeconds;
                    }
                    timingChannel.AppendData(
                        doubleTimeStampArray,
                        waveformWriteOptions.SaveFile);
                } else
                {
                    timingChannel.AppendData<PrecisionDateTime>(
                        timeStampArray,
                        waveformWriteOptions.SaveFile);
                }
            } else
            {
                DateTime[] timeStampArray = waveform.GetTimeStamps();

                if(timingChannelDataType == typeof(double))
                {
                    double[] doubleTimeStampArray = new double[timeStampArray.Length];
                    for (int timeStampIndex = 0; timeStampIndex < timeStampArray.Length;
                                 timeStampIndex++)
                    {
                        // For a double timing channel, DateTime ticks are converted to seconds
                        // using the converter's factor.
                        doubleTimeStampArray[timeStampIndex] =    timeStampArray[timeStampIndex].Ticks * 
                                                                  TdmsDataConverter.SecondsPerDateTimeTick;
                    }
                    timingChannel.AppendData(
                        doubleTimeStampArray, 
                        waveformWriteOptions.SaveFile);
                } else
                {
                    timingChannel.AppendData<DateTime>(
                       timeStampArray,
                       waveformWriteOptions.SaveFile);
                }
            }

            WriteAnalogWaveformMeasuredDataProperties(channel, timingChannel, waveform, waveformWriteOptions);
        }

        /// <summary>
        /// Paired timing channels, each waveform in array has the same number of samples
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="channels">array of TdmsChannels in this channel group</param>
        /// <param name="waveforms">array of waveforms to write</param>
        /// <param name="waveformWriteOptions">Options specify how waveforms are written</param>
        private void WriteAnalogWaveformsWithPairedTimingAndInterleaving<TData>(
           TdmsChannel[] channels,
           AnalogWaveform<TData>[] waveforms,
           TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            for (int waveformIndex = 0; waveformIndex < channels.Length; waveformIndex++)
            {
                AnalogWaveform<TData> waveform = waveforms[waveformIndex];
                if ((waveform.IsPrecisionTimingInitialized &&
                    (waveform.PrecisionTiming.SampleIntervalMode !=
                    WaveformSampleIntervalMode.Irregular))
                    ||
                    (!waveform.IsPrecisionTimingInitialized &&
                    (waveform.Timing.SampleIntervalMode !=
                    WaveformSampleIntervalMode.Irregular)))
                {
                    throw ExceptionBuilder.WaveformDoesNotMatchWaveformLayout(channels[waveformIndex].Name);
                }
            }

            TdmsChannelCollection tdmsChannels = null;
            TdmsChannel[] timingChannels = new TdmsChannel[channels.Length];

            int chunkSampleCount = TdmsDataConverter.GetChunkSampleCount(channels.Length,
                                                                         (uint)waveforms[0].SampleCount,
                                                                         8);

            TData[] rawChunkData = null;
            double[] scaledChunkData = null;
            if (waveformWriteOptions.WriteScaledData)
            {
                scaledChunkData = new double[chunkSampleCount * channels.Length];
            } else
            {
                rawChunkData = new TData[chunkSampleCount * channels.Length];
            }

            int chunkStartIndex = 0; //Sample index to start on in this chunk.
            int sampleCountLeft = waveforms[0].SampleCount;   //Number of samples to write yet.

            while (sampleCountLeft > 0)
            {
                int writeOffset = chunkStartIndex * chunkSampleCount;
                int samplesToWrite = chunkSampleCount;

                if (samplesToWrite > sampleCountLeft)
                {
                    samplesToWrite = sampleCountLeft;

                    if (waveformWriteOptions.WriteScaledData)
                    {
                        scaledChunkData = new double[samplesToWrite * channels.Length];
                    } else
                    {
                        rawChunkData = new TData[samplesToWrite * channels.Length];
                    }               
                }

                for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
                {
                    if (waveformWriteOptions.WriteScaledData)
                    {
                        waveforms[channelIndex].GetScaledData(writeOffset, 
                                                              samplesToWrite,
                                                              scaledChunkData,
                                                              channelIndex * samplesToWrite);
                    } else
                    {
                        waveforms[channelIndex].GetRawData(writeOffset,
                                                           samplesToWrite,
                                                           rawChunkData,
                                                           channelIndex * samplesToWrite);
                    }
                }

                if (waveformWriteOptions.WriteScaledData)
                {
                    AppendData(channels, scaledChunkData, TdmsDataLayout.NonInterleaved,
                               waveformWriteOptions.SaveFile);
                } else
                {
                    AppendData(channels, rawChunkData, TdmsDataLayout.NonInterleaved,
                               waveformWriteOptions.SaveFile);
                }

                chunkStartIndex++;
                sampleCountLeft -= samplesToWrite;
            }

            
            bool allTimingChannelsAreSameDataType = true;
            Type[] timingChannelTypes = new Type[channels.Length];
            for (int waveformIndex = 0; waveformIndex < channels.Length; waveformIndex++)
            {
                // The group's channel list is fetched once and only when some channel lacks a
                // link, which saves repeated lookups.
                if (channels[waveformIndex].GetLinkedChannel() == null)
                {
                    if (tdmsChannels == null)
                    {
                        tdmsChannels = this.GetChannels();    
                    }

                    int channelIndex = tdmsChannels.IndexOf(channels[waveformIndex]);
                    int timingChannelIndex = channelIndex - 1;
                    if (timingChannelIndex < 0)
                        throw ExceptionBuilder.NoCorrespondingTimingChannel();

                    timingChannels[waveformIndex] = tdmsChannels[timingChannelIndex];
                    channels[waveformIndex].SetLinkedChannel(timingChannels[waveformIndex]);
                
                }
                else
                {
                    timingChannels[waveformIndex] = channels[waveformIndex].GetLinkedChannel();
                }

                timingChannelTypes[waveformIndex] = timingChannels[waveformIndex].GetDataType();
                if ((timingChannelTypes[waveformIndex] != typeof(double))
                    && (timingChannelTypes[waveformIndex] != typeof(PrecisionDateTime)))
                {
                    throw ExceptionBuilder.TimingChannelNotValid();
                }

                if (allTimingChannelsAreSameDataType && (waveformIndex > 0) && 
                    (timingChannelTypes[waveformIndex-1] != 
                    timingChannelTypes[waveformIndex]))
                {
                    allTimingChannelsAreSameDataType = false;
                }
            }

            // Timing channels can be written in one block only when they all share one data type;
            // otherwise each timing channel is written on its own.
            if (allTimingChannelsAreSameDataType)
            {
                // Time stamps are chunked with 80 bytes per value instead of the 8 used for
                // samples, which makes the time-stamp chunks smaller.
                chunkSampleCount = TdmsDataConverter.GetChunkSampleCount(timingChannels.Length,
                                                                         (uint)waveforms[0].SampleCount,
                                                                         80);
                double[] timeStampDoublesArray = null;
                PrecisionDateTime[] timeStampsArray = new PrecisionDateTime[chunkSampleCount * timingChannels.Length];

                chunkStartIndex = 0;
                sampleCountLeft = waveforms[0].SampleCount;
                //consecutively write chunks of data
                while (sampleCountLeft > 0)
                {
                    //index into waveform where next chunk starts
                    int writeOffset = chunkStartIndex * chunkSampleCount;
                    int samplesToWrite = chunkSampleCount;

                    //last chunk may need to be smaller
                    if (samplesToWrite > sampleCountLeft)
                    {
                        samplesToWrite = sampleCountLeft;
                        timeStampsArray = new PrecisionDateTime[samplesToWrite * timingChannels.Length];
                    }

                    for (int channelIndex = 0; channelIndex < channels.Length; channelIndex++)
                    {
                        AnalogWaveform<TData> waveform = waveforms[channelIndex];
                        //extract the next chunk of data from the waveform
                        waveform.GetPrecisionTimeStamps(writeOffset, samplesToWrite, timeStampsArray,
                                                        channelIndex * samplesToWrite);
                    }

                    // Every timing channel has the same type at this point, so checking the first
                    // one decides the type for all of them.
                    if (timingChannelTypes[0] == typeof(double))
                    {
                        timeStampDoublesArray = new double[timeStampsArray.Length];
                        for (int timeStampIndex = 0; timeStampIndex < timeStampsArray.Length;
                                     timeStampIndex++)
                        {
                            // A double timing channel stores each precision time stamp in seconds,
                            // fraction included.
                            timeStampDoublesArray[timeStampIndex] = timeStampsArray[timeStampIndex].WholeSeconds +
                                                                    timeStampsArray[timeStampIndex].FractionalSeconds;
                        }
                        AppendData(timingChannels, timeStampDoublesArray, TdmsDataLayout.NonInterleaved,
                           waveformWriteOptions.SaveFile);
                    } else
                    {
                        AppendData(timingChannels, timeStampsArray, TdmsDataLayout.NonInterleaved,
                               waveformWriteOptions.SaveFile);
                    }
                    chunkStartIndex++;
                    sampleCountLeft -= samplesToWrite;
                }//end while

            } else //timing channels are heterogenous, write one channel at a time
            {
                for (int waveformIndex = 0; waveformIndex < waveforms.Length; waveformIndex++)
                {
                    AnalogWaveform<TData> waveform = waveforms[waveformIndex];

                    if (waveform.IsPrecisionTimingInitialized)
                    {
                        PrecisionDateTime[] timeStampsArray = waveform.GetPrecisionTimeStamps();                        
                        if (timingChannelTypes[waveformIndex] == typeof(double))
                        {
                            double[] doubleTimeStampArray = new double[timeStampsArray.Length];
                            for (int i = 0; i < timeStampsArray.Length;
                                         i++)
                            {
                                doubleTimeStampArray[i] = timeStampsArray[i].WholeSeconds +
                                                          timeStampsArray[i].FractionalSeconds;
                            }
                            timingChannels[waveformIndex].AppendData(
                                doubleTimeStampArray,
                                waveformWriteOptions.SaveFile);
                        } else
                        {
                            timingChannels[waveformIndex].AppendData<PrecisionDateTime>(
                                timeStampsArray,
                                waveformWriteOptions.SaveFile);
                        }
                    } else
                    {
                        DateTime[] timeStampArray = waveform.GetTimeStamps();
                        if(timingChannelTypes[waveformIndex] == typeof(double))
                        {
                            double[] doubleTimeStampArray = new double[timeStampArray.Length];
                            for (int timeStampIndex = 0; timeStampIndex < timeStampArray.Length;
                                         timeStampIndex++)
                            {
                                doubleTimeStampArray[timeStampIndex] = timeStampArray[timeStampIndex].Ticks *
                                                                       TdmsDataConverter.SecondsPerDateTimeTick;
                            }
                            timingChannels[waveformIndex].AppendData(
                                doubleTimeStampArray,
                                waveformWriteOptions.SaveFile);
                        } else
                        {
                            timingChannels[waveformIndex].AppendData<DateTime>(
                                timeStampArray,
                                waveformWriteOptions.SaveFile);
                        }
                    }
                }//end for
            }

            for (int waveformIndex = 0; waveformIndex < channels.Length; waveformIndex++)
            {
                WriteAnalogWaveformMeasuredDataProperties(channels[waveformIndex],
                                                          timingChannels[waveformIndex],
                                                          waveforms[waveformIndex],
                                                          waveformWriteOptions);
            }
        }

        /// <summary>
        /// Writes the waveform properties of a measured data channel and its timing channel
        /// </summary>
        /// <typeparam name="TData">The type of the waveform data.</typeparam>
        /// <param name="measuredDataChannel">The channel that holds the samples.</param>
        /// <param name="timingChannel">The channel that holds the time stamps.</param>
        /// <param name="waveform">The waveform that was written.</param>
        /// <param name="waveformWriteOptions">Options specify how the waveform is written.</param>
        private static void WriteAnalogWaveformMeasuredDataProperties<TData>(
            TdmsChannel measuredDataChannel, 
            TdmsChannel timingChannel,
            AnalogWaveform<TData> waveform, 
            TdmsAnalogWaveformWriteOptions waveformWriteOptions)
        {
            //Number of wave samples in the measured data channel
            TdmsChannelAccessor.SetInt32Property(measuredDataChannel.Handle, WaveformSamplesProperty, waveform.Samples.Count);

            TdmsChannelAccessor.SetStringProperty(timingChannel.Handle, WaveformXUnitProperty, TimeUnits);
            if (waveformWriteOptions.ContainsTimingProperties)
            {
                TdmsChannelAccessor.SetStringProperty(timingChannel.Handle, WaveformXName, waveformWriteOptions.TimingAxisName);
                TdmsChannelAccessor.SetStringProperty(timingChannel.Handle, WaveformTimingFormat, waveformWriteOptions.WaveformTimingTypeString);
            }
            
        }

        #endregion
        #region Read Waveform Methods
        /// <summary>
        /// Returns the first analog waveform in this channel group with the correct
        /// datatype and specified timing type, or null if there are no waveforms with
        /// the correct timing type.
        /// </summary>
        /// <typeparam name="TData">The type of the waveform you want to read from the file.
        /// If the requested waveform type does not match the type of the waveform in
        /// the file, an InvalidOperationException is thrown.
        /// </typeparam>
        /// <param name="channel">The first channel containing the data for an analog
        /// waveform.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// </exception>
        public AnalogWaveform<TData> GetAnalogWaveform<TData>(TdmsChannel channel)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannelCollection channels = GetChannels();
                if (!channels.Contains(channel))
                    throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();

                return GetAnalogWaveformHelper<TData>(channel, channels, false);
            }
        }

        /// <summary>
        /// Returns the first analog waveform in this channel group with the desired datatype, 
        /// or null if there are no waveforms with the correct timing type.
        /// </summary>
        /// <typeparam name="TData">The type of the requested  waveform</typeparam>
        /// <param name="channel">The selected analog channel in this channel group</param>
        /// <param name="precisionTiming">A bool used to specify whether to use precision datetimes.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// <paramref name="channel"/> is not a member of this channel group.
        /// </para>
        /// </exception>
        public AnalogWaveform<TData> GetAnalogWaveform<TData>(TdmsChannel channel, bool precisionTiming)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                TdmsChannelCollection channels = GetChannels();
                if (!channels.Contains(channel))
                    throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();

                return GetAnalogWaveformHelper<TData>(channel, channels, precisionTiming);
            }
        }

        /// <summary>
        /// Returns the analog waveform data for the channel specified.
        /// </summary>
        /// <typeparam name="TData">The type of the channel data expected for a single waveform.</typeparam>
        /// <param name="channel">The channel in the channel group from which to create a waveform.
        /// </param>
        /// <param name="channels">A list of channels contained in this channel group.
        /// </param>
        /// <param name="precisionTiming">True if precision timing to be extracted, false otherwise.
        /// </param>
        /// <returns>
        /// Returns the analog waveform data for the channel specified.
        /// </returns>
        private AnalogWaveform<TData> GetAnalogWaveformHelper<TData>(TdmsChannel channel, TdmsChannelCollection channels, bool precisionTiming)
        {
            TdmsPropertyCollection properties = channel.GetProperties();

            if (!properties.Contains(WaveformSamplesProperty))
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);

            object waveformSampleCountValue = properties[WaveformSamplesProperty].GetValue();
            int waveformSampleCount = 0;
            try
            {
                // Any conversion failure or a count of zero or less means the channel is not a
                // waveform.
                waveformSampleCount = Convert.ToInt32(waveformSampleCountValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
            }

            if (waveformSampleCount <= 0)
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);

            Type outputDataType = channel.GetDataType();

            //The channel data type must match the requested data type.
            if (outputDataType != typeof(TData))
                throw ExceptionBuilder.MethodTypeDoesNotMatchChannelDataType();

            // A time-stamp channel is valid data but cannot be returned as an analog waveform.
            if ((outputDataType == typeof(PrecisionDateTime)) || (outputDataType == typeof(DateTime)))
            {
                //This is a valid property, but not valid for a returned waveform.
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
            }
            // This placeholder is replaced in every branch that returns normally.
            AnalogWaveform<TData> returnValue = new AnalogWaveform<TData>(0);

            switch (this.WaveformLayout)
            {
                case TdmsWaveformLayout.NoTimeChannel:
                    {
                        TData[] data = channel.GetData<TData>();
                        returnValue = AnalogWaveform<TData>.FromArray1D(data);
                        returnValue.PrecisionTiming = TdmsChannelGroup.BuildPrecisionWaveformTiming(properties);
                        break;
                    }

                case TdmsWaveformLayout.SingleTimeChannel:
                    {
                        //Validate this waveform
                        TdmsChannel timingChannel = channels[0];

                        UInt64 measuredChannelCount = TdmsChannelAccessor.GetNumDataValues(channel.Handle);
                        UInt64 timingChannelCount = TdmsChannelAccessor.GetNumDataValues(timingChannel.Handle);

                        // Each sample must have a time stamp, so the data and timing channel
                        // counts have to be equal.
                        if (measuredChannelCount != timingChannelCount)
                            throw ExceptionBuilder.SampleAndTimeStampCountNotEqual(channel.Name);

                        TData[] data = channel.GetData<TData>();
                        returnValue = AnalogWaveform<TData>.FromArray1D(data);

                        if (precisionTiming)
                        {
                            returnValue.PrecisionTiming = BuildNonRegularWaveformPrecisionTiming(timingChannel);
                        }
                        else
                        {
                            returnValue.Timing = BuildNonRegularWaveformTiming(timingChannel);
                        }
                        break;
                    }

                case TdmsWaveformLayout.PairedTimeAndSampleChannels:
                    {
                        int channelIndex = channels.IndexOf(channel);

                        if (channelIndex < 0)
                            throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);

                        // In the paired layout, odd channel indexes hold data and each even index
                        // holds the timing channel for the data channel after it.
                        if ((channelIndex % 2) != 1)
                            throw ExceptionBuilder.ChannelDoesNotMatchWaveformLayout(channel.Name);

                        //Get the channel that contains the timing information for this waveform.
                        TdmsChannel timingChannel = channels[channelIndex - 1];
                        //Get the number of samples on this channel and on the relevant timing channel.
                        UInt64 measuredChannelCount = TdmsChannelAccessor.GetNumDataValues(channel.Handle);
                        UInt64 timingChannelCount = TdmsChannelAccessor.GetNumDataValues(timingChannel.Handle);
                        if (measuredChannelCount != timingChannelCount)
                        {
                            throw ExceptionBuilder.SampleAndTimeStampCountNotEqual(channel.Name);
                        }

                        TData[] data = channel.GetData<TData>();
                        returnValue = AnalogWaveform<TData>.FromArray1D(data);

                        if (precisionTiming)
                        {
                            returnValue.PrecisionTiming = BuildNonRegularWaveformPrecisionTiming(timingChannel);
                        }
                        else
                        {
                            returnValue.Timing = BuildNonRegularWaveformTiming(timingChannel);
                        }
                        break;
                    }
                default:
                    {
                        throw ExceptionBuilder.UnknownWaveformLayout();
                    }
            }//end switch

            //also read the channel name property if available
            if (properties.Contains(ChannelNameProperty))
            {
                string channelName = String.Empty;
                TdmsChannelAccessor.GetStringProperty(channel.Handle, ChannelNameProperty, out channelName);
                returnValue.ChannelName = channelName;
            }

            return returnValue;
        }
        
        /// <summary>
        /// Returns all of the analog waveforms in this channel group with the correct
        /// datatype and specified timing type.
        /// </summary>
        /// <typeparam name="TData">
        /// The type of the waveform you want to read from the file.
        /// If the requested waveform type does not match the type of the waveform in
        /// the file, an InvalidOperationException is thrown.
        /// </typeparam>
        public AnalogWaveform<TData>[] GetAnalogWaveforms<TData>()
        {
            lock(TdmsLockHolder.Lock)
            {
                return this.GetAnalogWaveforms<TData>(false);
            }
        }

        /// <summary>
        /// Returns all of the analog waveforms in this channel group with the correct
        /// datatype and specified timing type. 
        /// </summary>
        /// <typeparam name="TData">The type of the requested  waveform</typeparam>
        /// <param name="precisionTiming">A bool used to specify whether to use precision datetimes.</param>
        public AnalogWaveform<TData>[] GetAnalogWaveforms<TData>(bool precisionTiming)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();


                TdmsChannelCollection channels = GetChannels();
                AnalogWaveform<TData>[] returnValues = new AnalogWaveform<TData>[0];

                switch (WaveformLayout)
                {
                    case TdmsWaveformLayout.NoTimeChannel:
                        {
                            returnValues = new AnalogWaveform<TData>[channels.Count];
                            for (int channelIndex = 0; channelIndex < channels.Count; channelIndex++)
                            {
                                returnValues[channelIndex] = GetAnalogWaveformHelper<TData>(channels[channelIndex], channels, precisionTiming);
                            }
                            break;
                        }

                    case TdmsWaveformLayout.SingleTimeChannel:
                        {
                            // A group with only the timing channel, or with no channels, returns
                            // an empty array.
                            if (channels.Count > 1)
                            {
                                returnValues = new AnalogWaveform<TData>[channels.Count - 1];
                                //For free floating timing, the first channel must contain the timing
                                //information.
                                for (int channelIndex = 1; channelIndex < channels.Count; channelIndex++)
                                {
                                    returnValues[channelIndex - 1] = GetAnalogWaveformHelper<TData>(channels[channelIndex], channels, precisionTiming);
                                }
                            }

                            break;
                        }

                    case TdmsWaveformLayout.PairedTimeAndSampleChannels:
                        {
                            // The paired layout needs an even number of channels, at least two, so
                            // that every data channel has its timing channel.
                            if ((channels.Count > 1) && ((channels.Count % 2) == 0))
                            {
                                returnValues = new AnalogWaveform<TData>[channels.Count/2];
                                int location = 1;
                                int returnValueIndex = 0;
                                while (location < channels.Count)
                                {
                                    returnValues[returnValueIndex++] = GetAnalogWaveformHelper<TData>(channels[location], channels, precisionTiming);
                                    location += 2;
                                }
                            } else
                            {
                                throw ExceptionBuilder.ChannelsDoNotMatchWaveformLayout();
                            }

                            break;
                        }

                    default:
                        {
                            throw ExceptionBuilder.UnknownWaveformLayout();
                        }
                }//end switch

                return returnValues;
            }
        }

        /// <summary>
        /// Given a full set of waveform properties, this function computes
        /// the appropriate time object given the waveform xValueType.        
        /// </summary>
        /// <param name="properties">A TdmsPropertyCollection containing a full set of
        /// waveform properties.</param>
        /// <returns>Returns a precisionWaveformTiming object constructed from
        /// the waveform's properties.</returns>
        private static PrecisionWaveformTiming BuildPrecisionWaveformTiming(TdmsPropertyCollection properties)
        {
            //At this point we have a valid waveform with no time channel, so lets read
            //the timing properties.
            PrecisionWaveformTiming result = PrecisionWaveformTiming.Empty;

            PrecisionDateTime startTime = new PrecisionDateTime();
            if (properties.Contains(WaveformStartTimeProperty))
                startTime = properties[WaveformStartTimeProperty].GetValue<PrecisionDateTime>();

            double startOffset = 0.0;
            if (properties.Contains(WaveformStartOffsetProperty))
            {
                object startOffsetValue = properties[WaveformStartOffsetProperty].GetValue();
                try
                {
                    startOffset = Convert.ToDouble(startOffsetValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException) { }
            }

            double increment = 0.0;
            if (properties.Contains(WaveformIncrementProperty))
            {
                object incrementValue = properties[WaveformIncrementProperty].GetValue();
                try
                {
                    increment = Convert.ToDouble(incrementValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException) { }

            }

            PrecisionTimeSpan startPrecisionOffset = PrecisionTimeSpan.FromSeconds(startOffset);
            PrecisionTimeSpan timeIncrementInSeconds = PrecisionTimeSpan.FromSeconds(increment);

            // An increment of zero, whether missing or unconvertible, gives timing with no
            // interval instead of a regular one.
            if (increment != 0.0)
                result = PrecisionWaveformTiming.CreateWithRegularInterval(timeIncrementInSeconds,
                    startTime - startPrecisionOffset, startPrecisionOffset);
            else
                result = PrecisionWaveformTiming.CreateWithNoInterval(
                    startTime - startPrecisionOffset, startPrecisionOffset);

            return result;
        }

        /// <summary>
        /// Given a timing channel, this function computes the appropriate time object given the timingChannel xvalue type.
        /// </summary>
        /// <param name="timingChannel">a channel containing timing information.</param>
        /// <returns>A waveformTiming object constructed from its properties. </returns>
        private static WaveformTiming BuildNonRegularWaveformTiming(TdmsChannel timingChannel)
        {
            //The type must be TDMSBinary.TimeStamp for single timing and time interleaved data.
            Type dataType = timingChannel.GetDataType();

            if (dataType != typeof(PrecisionDateTime))
                throw ExceptionBuilder.TimingChannelNotValid();

            WaveformTiming result = WaveformTiming.Empty;

            // The timing channel stores PrecisionDateTime values, and they are read back as
            // DateTime for the non-precision timing.
            DateTime[] x1TimeStampArray = timingChannel.GetData<DateTime>();
            result = WaveformTiming.CreateWithIrregularInterval(x1TimeStampArray);
            return result;
        }

        /// <summary>
        /// Given a timing channel, this function computes the appropriate time object given the timingChannel xvalue type.
        /// </summary>
        /// <param name="timingChannel">A channel containing timing information.</param>
        /// <returns>A precisionWaveformTiming object constructed from its properties.</returns>
        private static PrecisionWaveformTiming BuildNonRegularWaveformPrecisionTiming(TdmsChannel timingChannel)
        {
            //The type must be TDMSBinary.TimeStamp for single timing and time interleaved data.
            Type dataType = timingChannel.GetDataType();

            if (dataType != typeof(PrecisionDateTime))
                throw ExceptionBuilder.TimingChannelNotValid();

            PrecisionWaveformTiming result = PrecisionWaveformTiming.Empty;

            PrecisionDateTime[] x1TimeStampArray = timingChannel.GetData<PrecisionDateTime>();
            result = PrecisionWaveformTiming.CreateWithIrregularInterval(x1TimeStampArray);
            return result;
        }

        /// <summary>
        /// Reads a digital waveform from the specified TDMS channel.
        /// </summary>
        /// <param name="channel">The TDMS channel on which to read the waveform.</param>
        /// <returns>Returns the waveform data for this channel.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="channel"/> is a null reference.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// The contents of the channel you are attempting to read are not
        /// a valid digital waveform.  The properties of the channels do not have the
        /// correct name/datatype combination.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// The waveform you are attempting to read is not a valid waveform (e.g., its
        /// AcquisitionArmed property is set to false), or the waveform is
        /// in a valid format, or the waveform is not of the correct signal type.
        /// </para>
        /// </exception>
        public DigitalWaveform GetDigitalWaveform(TdmsChannel channel)
        {
            lock(TdmsLockHolder.Lock)
            {
                if (channel == null)
                    throw ExceptionBuilderBase.ArgumentNull("channel");

                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (this.WaveformLayout == TdmsWaveformLayout.SingleTimeChannel ||
                    this.WaveformLayout == TdmsWaveformLayout.PairedTimeAndSampleChannels)
                {
                    throw ExceptionBuilder.DigitalWaveformLayoutNotSupported();
                }

                TdmsChannelCollection channels = GetChannels();
                if (!channels.Contains(channel))
                    throw ExceptionBuilder.ChannelNotMemberOfChannelGroup();

                int signalCount;
                DigitalWaveform waveform = BuildDigitalWaveform(channels, channel, out signalCount);
                // The returned waveform is named after the channel group, not after the channel.
                waveform.ChannelName = this.Name;

                return waveform;
            }
            
        }

        /// <summary>
        /// Reads all digital waveforms in this channel group.
        /// </summary>
        /// <returns>An array of waveform data.</returns>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// There are channels located in this channel group that are
        /// in an invalid format.  The properties of the channels do not have the
        /// correct name/datatype combination.
        /// </para>
        /// <para>
        /// -or-
        /// </para>
        /// <para>
        /// A waveform in the channel group is not a valid waveform (e.g., its
        /// AcquisitionArmed property is set to false), or the waveform is
        /// in a valid format, or the waveform is not of the correct signal type.
        /// </para>
        /// </exception>
        public DigitalWaveform[] GetDigitalWaveforms()
        {
            lock(TdmsLockHolder.Lock)
            {
                if (handle == null)
                    throw ExceptionBuilder.ChannelGroupNotInitialized();

                if (this.WaveformLayout == TdmsWaveformLayout.SingleTimeChannel ||
                    this.WaveformLayout == TdmsWaveformLayout.PairedTimeAndSampleChannels)
                {
                    throw ExceptionBuilder.DigitalWaveformLayoutNotSupported();
                }

                TdmsChannelCollection channels = GetChannels();
                List<DigitalWaveform> returnValues = new List<DigitalWaveform>();

                for (int i = 0; i < channels.Count; )
                {
                    int signalCount;
                    DigitalWaveform waveform = BuildDigitalWaveform(channels, channels[i], out signalCount);
                    waveform.ChannelName = this.Name;

                    returnValues.Add(waveform);
                    // Advances by the number of channels the waveform consumed, so each signal or
                    // compression channel is read only once. A signal count of zero would keep i
                    // in place, but BuildDigitalWaveform throws before returning when the channel
                    // holds no waveform.
                    i += signalCount;
                }

                return returnValues.ToArray();
            }
        }        

        #endregion

        #endregion

        #region Private Functions
        /// <summary>
        /// A toString method that will return a string representation for this channel group.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current 
        /// <see cref="T:System.Object"/>.</returns>
        public override string ToString()
        {
            lock (TdmsLockHolder.Lock)
            {
                // Without a handle, Name would fall back to the field anyway, so the field is used
                // directly.
                if (handle == null)
                    return String.Format(CultureInfo.InvariantCulture, "{0}: Name={1}", this.GetType().Name, this.internalName);
                else
                    return String.Format(CultureInfo.InvariantCulture, "{0}: Name={1}", this.GetType().Name, this.Name);
            }
        }
        /// <summary>
        /// Given a TDMS channel known to contain digital waveform data, this
        /// method iterates through the supplied TDMS channel collection looking for
        /// digital signals and returns a set of matching TDMS channels.
        /// </summary>
        /// <param name="channels">The list of channels in this channel group.</param>
        /// <param name="channel">The channel that contains the digital waveform data.</param>
        /// <param name="signalCount">Returns the number of channels contained in the
        /// returned digital waveform.</param>
        /// <returns>A collection of TDMS channels in this TDMS channel group.</returns>
        private static DigitalWaveform BuildDigitalWaveform(TdmsChannelCollection channels,
            TdmsChannel channel, out int signalCount)
        {
            TdmsPropertyCollection properties = channel.GetProperties();

            bool isCompressed = false;
            TdmsChannel compressionChannel = null;

            // A nonzero compression property marks this channel as the compression-index channel;
            // a value that cannot be cast is treated as 0, meaning uncompressed.
            if (properties.Contains(DigitalLineCompressionProperty))
            {
                int value = 0;
                object objValue = properties[DigitalLineCompressionProperty].GetValue();
                try
                {
                    value = Convert.ToInt32(objValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException) { }

                //0 means false, 1 means true. If true, then this channel is the compression channel.
                if (value != 0)
                {
                    isCompressed = true;
                    compressionChannel = channel;
                }
            }

            int index = channels.IndexOf(channel);
            if (index < 0)
            {
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
            }

            int digitalLine = 0;
            uint[] compressionIndices = null;
            if (isCompressed)
            {
                Type compressionType = compressionChannel.GetDataType();

                if (compressionType != typeof(UInt32))
                {
                    throw ExceptionBuilder.DigitalCompressionNotUInt();
                }

                compressionIndices = compressionChannel.GetData<uint>();

                //The digital data is the next channel after the compression channel.
                if ((index + 1) >= channels.Count)
                {
                    throw ExceptionBuilder.CompressedDigitalWaveformNoData();
                }

                // With compression, the digital data starts on the channel right after the
                // compression channel, so the rest of the method works from that channel and
                // index.
                channel = channels[index + 1];
                index++;
            }
            else if (!isCompressed && !properties.Contains(DigitalLineProperty))
            {
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
            }
            else
            {
                object objValue = properties[DigitalLineProperty].GetValue();
                try
                {
                    digitalLine = Convert.ToInt32(objValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
                }

                // Only the channel holding line 0 may start a digital waveform; reading from a
                // later line is rejected.
                if (digitalLine != 0)
                {
                    throw ExceptionBuilder.ChannelNotFirstDigitalSignal(channel.Name);
                }
            }

            if (!properties.Contains(WaveformSamplesProperty))
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);

            int waveformSampleCount = 0;
            object objLineValue = properties[WaveformSamplesProperty].GetValue();
            try
            {
                waveformSampleCount = Convert.ToInt32(objLineValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
            }
            if (waveformSampleCount <= 0)
                throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);

            Type channelDataType = channel.GetDataType();
            if (channelDataType != typeof(Byte))
                throw ExceptionBuilder.DigitalDataNotBytes();

            int signalDataCount = 0;
            // Signal channels must carry strictly increasing digital line numbers starting after
            // -1; the scan stops at the first channel whose line number is missing, not an
            // integer, or not greater than the previous one, which marks the start of the next
            // waveform.
            int priorPropertyValue = -1;
            for (int i = index; i < channels.Count; i++)
            {
                TdmsChannel nextChannel = channels[i];
                TdmsPropertyCollection nextProperties = nextChannel.GetProperties();

                if (!nextProperties.Contains(DigitalLineProperty))
                    break;

                object objNextValue = nextProperties[DigitalLineProperty].GetValue();
                try
                {
                    digitalLine = Convert.ToInt32(objNextValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    break;
                }

                if (digitalLine <= priorPropertyValue)
                {
                    break;
                }

                priorPropertyValue = digitalLine;
                signalDataCount++;
            }

            //copy the appropriate number of signals into an array
            object[][] data = new object[signalDataCount][];
            string[] names = new string[signalDataCount];
            int maxSamples = 0;
            for (int i = index, j = 0; i < (index + signalDataCount); i++, j++)
            {
                TdmsChannel nextChannel = channels[i];
                data[j] = nextChannel.GetData();
                names[j] = nextChannel.Name;

                if (data[j].Length > maxSamples)
                    maxSamples = data[j].Length;
            }

            DigitalWaveform returnValue = new DigitalWaveform(0, 0);
            // Get a reference to the service in the DigitalWaveform instance
            IServiceProvider serviceProviderWaveform = returnValue as IServiceProvider;
            IDigitalWaveformService serviceWaveform =
                serviceProviderWaveform.GetService(typeof(IDigitalWaveformService)) as IDigitalWaveformService;

            if (isCompressed)
            {
                if (compressionIndices == null || compressionIndices.Length == 0)
                {
                    throw ExceptionBuilder.CompressedDigitalWaveformNoData();
                }

                //read the highest position of the compressed waveform so we know the length.
                uint lastCompressionIndex = compressionIndices[compressionIndices.Length - 1];
                // The last compression index fixes the expanded length; it must stay below
                // MaxUncompressedSamples so the cast to int and the allocation of the state matrix
                // stay in range.
                if (lastCompressionIndex >= MaxUncompressedSamples)
                {
                    throw ExceptionBuilder.ChannelDataNotWaveform(channel.Name);
                }

                // Example: a last compression index of 7 expands the waveform to 8 samples.
                maxSamples = (int)lastCompressionIndex + 1;
            }

            // The state matrix is indexed [sample, signal]; maxSamples is the longest signal
            // channel, or for compressed data the last compression index plus one.
            DigitalState[,] states = new DigitalState[maxSamples, signalDataCount];

            for(int i = 0; i < signalDataCount; i++)
            {
                uint currentSample = 0;
                uint currentCompressionIndex = 0;
                // Every signal is expanded to maxSamples rows; positions past the end of a shorter
                // channel keep the default DigitalState.
                while (currentSample < maxSamples)
                {
                    if (isCompressed)
                    {
                        // In compressed data each stored value covers the samples from its
                        // compression index up to the next one, so the value index advances only
                        // when the sample reaches the next index. Example: indices {0, 3, 7} give
                        // samples 0-2 from value 0, samples 3-6 from value 1, and sample 7 from
                        // value 2.
                        if (((currentCompressionIndex + 1) < compressionIndices.Length) && 
                            (currentSample >= compressionIndices[currentCompressionIndex + 1]))
                        {
                            currentCompressionIndex++;
                        }

                        if (data[i].Length > currentCompressionIndex)
                        {
                            DigitalState val = (DigitalState)data[i][currentCompressionIndex];
                            if (!Enum.IsDefined(typeof(DigitalState), val))
                            {
                                throw ExceptionBuilder.DigitalDataNotDigitalState();
                            }

                            states[currentSample, i] = val;
                        }
                    }
                    else
                    {
                        if (data[i].Length > currentSample)
                        {
                            DigitalState val = (DigitalState)data[i][currentSample];
                            if (!Enum.IsDefined(typeof(DigitalState), val))
                            {
                                throw ExceptionBuilder.DigitalDataNotDigitalState();
                            }

                            states[currentSample, i] = val;
                        }
                    }
                    currentSample++;
                }
            }

            serviceWaveform.LoadData(states); 

            for (int i = 0; i < signalDataCount; i++)
            {
                returnValue.Signals[i].Name = names[i];
            }

            // The compression channel counts as one more channel consumed, so the caller in
            // GetDigitalWaveforms can step past both it and the signal channels.
            signalCount = signalDataCount;
            if (isCompressed)
            {
                signalCount++;
            }

            returnValue.PrecisionTiming = TdmsChannelGroup.BuildPrecisionWaveformTiming(properties);

            return returnValue;
        }

        internal Boolean HasProperty(string name)
        {
            return this.overrides.HasProperty(name);
        }

        private string GetHelper(string propertyName)
        {
            // Before the group is attached, only name and description are available, and they come
            // from the fields.
            if (handle == null)
            {
                if (propertyName == TdmsChannelGroup.NameAttribute)
                    return internalName;
                else if (propertyName == TdmsChannelGroup.DescriptionAttribute)
                    return description;
                else
                    throw ExceptionBuilder.ChannelGroupNotInitialized();
            }

            //Not allocated property collections, lazily read the property we care about
            string returnValue = String.Empty;
            // A property that is missing or not a string reads as an empty string.
            if (overrides.HasProperty(propertyName) &&
                TdmsChannelApi.GetChannelGroupPropertyType(handle, propertyName) == TdmsPropertyDataType.String)
                TdmsChannelApi.GetStringProperty(handle, propertyName, out returnValue);

            return returnValue;
        }

        private void SetHelper(string propertyValue, string propertyName)
        {
            if (propertyValue == null)
                throw ExceptionBuilderBase.ArgumentNull("value");

            if (propertyName == TdmsChannelGroup.NameAttribute)
                internalName = propertyValue;
            else if (propertyName == TdmsChannelGroup.DescriptionAttribute)
                description = propertyValue;
            else
                throw ExceptionBuilder.ChannelGroupNotInitialized();

            // Without a handle the value is only stored in the field, and Attach writes it to the
            // file later.
            if (handle != null)
            {
                TdmsChannelApi.SetStringProperty(handle, propertyName, propertyValue);
                parent.NotifyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether a channel is a child of of this channel group.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>
        /// 	<c>true</c> if the channel is a child of of this channel group; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// 	It is possible for a channel to be a child of this channel group but for its Tdms handle
        /// 	not to be initialized. So this method function both before and after adding a channel.
        /// </remarks>
        private bool IsTdmsChannelMemberOfThisTdmsChannelGroup(TdmsChannel channel)
        {
            // A matching handle reference settles membership quickly; otherwise the full names are
            // compared.
            if (Object.ReferenceEquals(channel.Parent.handle, this.handle))
            {
                return true;
            }
            else
            {
                string channelGroupName = TdmsDataConverter.GetChannelGroupFullNameFromChannel(channel.FullName);
                return (channelGroupName == this.FullName);
            }
        }
        #endregion
        #region Internal ITdmsContainerObject

        String ITdmsContainerObject.Description
        {
            get { return this.Description; }
        }

        TdmsPropertyCollection ITdmsContainerObject.GetProperties()
        {
            return GetProperties();
        }

        IEnumerable<ITdmsContainerObject> ITdmsContainerObject.GetChildren()
        {
            return GetChannels();
        }

        String ITdmsObject.Name
        {
            get { return this.Name; }
        }

        ITdmsContainerObject ITdmsObject.Parent
        {
            get { return this.Parent; }
        }
        #endregion
    }
}
