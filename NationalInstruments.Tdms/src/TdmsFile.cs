using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using NationalInstruments;
using NationalInstruments.Restricted;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// Represents a TDMS file.
    /// </summary>
    public sealed class TdmsFile : ITdmsContainerObject, IDisposable
    {
        private const string StrName = "name";
        private const string StrDescription = "description";
        private const string StrTitle = "title";
        private const string StrAuthor = "author";

        private const string Empty = "";
        private const string NullString = "";
        private const string DefaultNamePrefix = "";
        private const TdmsFileAccess DefaultAccess = TdmsFileAccess.ReadWrite;
        private const string TdmsIndexFileExtension = "_index";
        private const string TdmsFileExtension = ".tdms";

        private NativeFileHandle _nativeFile;

        private bool _isOpen, _isModified;
        private TdmsFileAccess _access;
        private PropertyExistenceCache _filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TdmsFile" /> class. This form of the
        /// constructor will open an existing TDMS file at the specified path. If the file does
        /// not already exist, you will receive a <see cref="TdmsException" />.
        /// </summary>
        /// <param name="path">The path to the TDMS file on disk.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use TdmsFile(string, TdmsFileOptions) to achieve the same functionality.")]
        public TdmsFile(string path) : this(path, TdmsFileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TdmsFile" /> class. If the file does
        /// not already exist, it will create a new TDMS file at the specified path.
        /// </summary>
        /// <param name="path">The path to the TDMS file on disk.</param>
        /// <param name="access">The read and write access you would like to open the TDMS file with.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use TdmsFile(string, TdmsFileOptions) to achieve the same functionality.")]
        public TdmsFile(string path, TdmsFileAccess access)
            : this(path, new TdmsFileOptions(TdmsFileFormat.Version20, access))
        {
        }

        private string _originalPath = string.Empty;
        private string _key = string.Empty;
        private bool _autoSave = true;
        private DateTimeKind _dateTimeKind = DateTimeKind.Local;

        /// <summary>
        /// Initializes a new instance of the <see cref="TdmsFile" /> class. This form of the
        /// constructor will create a new TDMS file at the specified path with a specified
        /// file format. If the file is of a format that can't be written to, you will receive a
        /// <see cref="TdmsException" />.
        /// </summary>
        /// <param name="path">The path to the TDMS file on disk.</param>
        /// <param name="fileOptions">The properties and format for the new file.</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="path"/> is empty.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="fileOptions"/> is <see langword="null"/>.</exception>
        /// <exception cref="TdmsException">An error occurred saving the TDMS File, possibly due to an invalid path or a file that doesn't exist.</exception>
        /// <exception cref="TdmsException">A generic File Format error occurred.</exception>
        /// <exception cref="TdmsException">The file exists and was created with a file format that is
        ///  not supported by this version of Tdms.</exception>
        /// <exception cref="TdmsException"><see cref="TdmsFileOptions.Access"/> is
        /// <see cref="TdmsFileAccess.Read"/>, but the file doesn't already exist.</exception>
        /// <exception cref="NotSupportedException">TdmsFile with a <see cref="FileFormat"/>="TdmsFileFormat.Version10" and the default or <see cref="TdmsByteOrder.LittleEndian"/> <see cref="TdmsFileOptions.ByteOrder"/> is not supported.</exception>
        public TdmsFile(string path, TdmsFileOptions fileOptions)
        {
            lock (TdmsLockHolder.Lock)
            {
                // The object is created only for its constructor's effect; the instance itself is
                // not kept.
                new TdmsLicenser();
                if (path == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("path");
                }
                if (path.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("path");
                }
                if (fileOptions == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("fileOptions");
                }
                // Version 1.0 files require a byte order other than little-endian; a ByteOrder of
                // 0 counts as the default and is treated as little-endian.
                if (fileOptions.FileFormat == TdmsFileFormat.Version10 && (fileOptions.ByteOrder == 0 || fileOptions.ByteOrder == TdmsByteOrder.LittleEndian))
                {
                    throw ExceptionBuilderBase.NotSupported();
                }
                try
                {
                    string filePath = path;
                    // A relative path is resolved against the current directory, so the key does
                    // not change if the working directory changes later.
                    if (!System.IO.Path.IsPathRooted(path))
                    {
                        filePath = System.IO.Path.GetFullPath(path);
                    }
                    // Path keeps the caller's text, while the key is the upper-cased absolute path
                    // so the same file under different casing yields one key.
                    _originalPath = path;
                    _key = filePath.ToUpper(CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    throw ExceptionBuilder.InvalidFilePath();
                }
                // The cache needs this instance, so it is created before Initialize and before any
                // property read.
                _filter = new PropertyExistenceCache(this);

                Initialize(fileOptions);
                // AutoSave is on for every new instance, so each change is saved at once unless
                // the caller turns it off.
                _autoSave = true;
            }
        }

        /// <summary>
        /// Releases the managed and unmanaged resources for the
        /// <see cref="TdmsFile"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords",
            MessageId = "Dispose")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path frees anything; the class has no finalizer, so there is nothing
        /// to do when disposing is false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposal locks this instance, not TdmsLockHolder.Lock, so it is not serialized
                // with the other members unless the caller already holds the shared lock, as Close
                // does.
                lock (this)
                {
                    if (_nativeFile != null)
                    {
                        // The native file is closed before its handle is disposed; the field is
                        // then cleared so a second Dispose or Close does nothing.
                        TdmsFileWrapper.CloseFile(_nativeFile);
                        _nativeFile.Dispose();
                        _nativeFile = null;
                        _isOpen = false;
                        // Closing drops the modified flag; changes not saved before this point are
                        // not saved here.
                        _isModified = false;
                    }
                }
            }
        }

        internal NativeFileHandle Handle
        {
            get { return _nativeFile; }
        }

        /// <summary>
        /// Gets a value indicating whether the file is open.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
        }

        /// <summary>
        /// Gets a value indicating whether there have been changes to the file in memory that
        /// haven't yet been saved to disk.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the file will be saved automatically.
        /// This applies to the file itself as well as any of the child <see cref="TdmsChannelGroup" />s,
        /// <see cref="TdmsChannel" />s, or <see cref="TdmsProperty" />s.
        /// The default is <see langword="true" />.
        /// </summary>
        /// <remarks>
        /// You will want to save the file manually if you turn this off.
        /// </remarks>
        public bool AutoSave
        {
            get { return _autoSave; }
            set { _autoSave = value; }
        }

        /// <summary>
        /// Gets the path to the file on disk.
        /// </summary>
        public string Path
        {
            get { return _originalPath; }
        }

        /// <summary>
        /// Gets the read and write access you would like to open the TDMS file with.
        /// </summary>
        public TdmsFileAccess Access
        {
            get { return _access; }
        }

        /// <summary>
        /// Gets the file format the file was created in.
        /// </summary>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first. </exception>
        public TdmsFileFormat FileFormat
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    if (_nativeFile == null)
                    {
                        throw ExceptionBuilder.FileNotInitialized();
                    }
                    // The format is read from the path on disk rather than from the open handle.
                    return TdmsFileWrapper.GetFileFormat(_originalPath);
                }
            }
        }

        /// <summary>
        /// Determines the format of a TDMS file.
        /// </summary>
        /// <param name="path">This parameter specifies a valid path to the TDMS file.<br /><br />This value cannot be null.</param>
        /// <returns>The format (version) of the TDMS file.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="path"/> is empty.</exception>
        /// <exception cref="TdmsException">The file does not exist.</exception>
        public static TdmsFileFormat GetFileFormat(string path)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (path == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("path");
                }
                if (path.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("path");
                }
                // The native query is reached only for a path that exists; other paths give an
                // invalid-path error.
                if (!File.Exists(path))
                {
                    throw ExceptionBuilder.InvalidFilePath();
                }
                return TdmsFileWrapper.GetFileFormat(path);
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/> (only in set accessor).</exception>
        public string Name
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return ReadStringProperty(StrName);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    WriteStringProperty(value, StrName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the file.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/> (only in set accessor).</exception>
        public string Description
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return ReadStringProperty(StrDescription);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    WriteStringProperty(value, StrDescription);
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the file.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/> (only in set accessor).</exception>
        public string Title
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return ReadStringProperty(StrTitle);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    WriteStringProperty(value, StrTitle);
                }
            }
        }

        /// <summary>
        /// Gets or sets the author of the file.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/> (only in set accessor).</exception>
        public string Author
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return ReadStringProperty(StrAuthor);
                }
            }
            set
            {
                lock (TdmsLockHolder.Lock)
                {
                    WriteStringProperty(value, StrAuthor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date/time's kind (local or UTC) used to create the timestamp of a <see cref="TdmsChannel"/>
        /// when data is written during the session. In other words, the default DateTimeKind used for new TdmsChannels.
        /// If none was set, DateTimeKind.Local is used.
        /// </summary>
        /// <remarks>
        /// Note:
        /// This value only applies to new TdmsChannels created during the session. It does not apply to
        /// TdmsChannels already written to disk and closed.
        /// </remarks>
        /// <exception cref="ArgumentException">The <see cref="DateTimeKind" /> value is not a
        ///   member of the <see cref="T:System.DateTimeKind" />   enumeration. </exception>
        /// <exception cref="ArgumentException"> value is not a member of the <see cref="T:System.DateTimeKind" /> enumeration and is not currently support in DateTime.</exception>
        public DateTimeKind DateTimeKind
        {
            get { return _dateTimeKind; }
            set
            {
                // Two checks are made: an undefined value is an invalid argument, and the defined
                // Unspecified kind is not supported.
                if (!Enum.IsDefined(typeof(DateTimeKind), value))
                {
                    throw ExceptionBuilderBase.InvalidEnumArgument("value", (int)value, typeof(DateTimeKind));
                }
                if (value != DateTimeKind.Local && value != DateTimeKind.Utc)
                {
                    throw ExceptionBuilderBase.NotSupported();
                }
                _dateTimeKind = value;
            }
        }

        /// <summary>
        /// Opens the file, so that further methods can be called.
        /// </summary>
        public void Open()
        {
            lock (TdmsLockHolder.Lock)
            {
                Open(TdmsFileAccess.ReadWrite);
            }
        }

        /// <summary>
        /// Opens the file, so that further methods can be called.
        /// </summary>
        public void Open(TdmsFileAccess access)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (!Enum.IsDefined(typeof(TdmsFileAccess), access))
                {
                    throw ExceptionBuilderBase.InvalidEnumArgument("access", (int)access, typeof(TdmsFileAccess));
                }

                TdmsFileOptions openOptions = new TdmsFileOptions();
                openOptions.Access = access;
                Initialize(openOptions);
            }
        }

        private void Initialize(TdmsFileOptions fileOptions)
        {
            // Opening is idempotent: once a native handle exists, later Open calls and their
            // access argument are ignored until Close or Dispose clears the handle.
            if (_nativeFile != null)
            {
                return;
            }

            // An existing file is opened as it is and fileOptions.FileFormat is not applied; only
            // a missing file is created with the requested options.
            if (File.Exists(_originalPath))
            {
                _nativeFile = TdmsFileWrapper.OpenFile(_originalPath, fileOptions.Access == TdmsFileAccess.Read, fileOptions.BufferingDisabled);
            }
            else
            {
                // Read access cannot create a file, so a missing path with Read fails here instead
                // of producing an empty file.
                if (fileOptions.Access == TdmsFileAccess.Read)
                {
                    throw ExceptionBuilder.OpeningNonExistentFileForReading(_originalPath);
                }

                // The default Name property is the file name without its extension, for example
                // "C:\data\run1.tdms" gives "run1".
                FileInfo tdmsFile = new FileInfo(_originalPath);
                string fileName = tdmsFile.Name;
                // The cut is at the first case-insensitive match of the extension text, so a name
                // that repeats it earlier is cut there, for example "a.tdms.b.tdms" gives "a".
                if (tdmsFile.Extension.Length > 0 && fileName.Contains(tdmsFile.Extension))
                {
                    fileName = fileName.Substring(0, fileName.IndexOf(tdmsFile.Extension, StringComparison.OrdinalIgnoreCase));
                }
                _nativeFile = TdmsFileWrapper.CreateFile(_originalPath, fileOptions, fileName, Empty, Empty, Empty);
                // A new file is saved at once, so it exists on disk before any change is made
                // through this object.
                TdmsFileWrapper.SaveFile(_nativeFile);
            }

            _isOpen = true;
            // A freshly opened or created file has no unsaved changes.
            _isModified = false;
            _access = fileOptions.Access;
        }

        /// <summary>
        /// Gets all the <see cref="TdmsChannelGroup" />s contained within this file.
        /// </summary>
        /// <returns>A collection of all the <see cref="TdmsChannelGroup" />s.</returns>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first.</exception>
        public TdmsChannelGroupCollection GetChannelGroups()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                return new TdmsChannelGroupCollection(_key, this);
            }
        }

        /// <summary>
        /// Gets all the <see cref="TdmsProperty" />s that are associated with the file (but not any
        /// of the channel groups or channels).
        /// </summary>
        /// <returns>A collection of all the file's <see cref="TdmsProperty" />s.</returns>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first. </exception>
        public TdmsPropertyCollection GetProperties()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                return new TdmsPropertyCollection(_key, this);
            }
        }

        /// <summary>
        /// Adds a new <see cref="TdmsChannelGroup" /> to the file.
        /// </summary>
        /// <param name="name">The name of the new <see cref="TdmsChannelGroup" />.</param>
        /// <returns>The new <see cref="TdmsChannelGroup" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first. </exception>
        public TdmsChannelGroup AddChannelGroup(string name)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                TdmsChannelGroup channelGroup = new TdmsChannelGroup(name);
                channelGroup.Attach(_originalPath, this);
                return channelGroup;
            }
        }

        /// <summary>
        /// Adds a new <see cref="TdmsChannelGroup" /> to the file.
        /// </summary>
        /// <param name="name">The name of the new <see cref="TdmsChannelGroup" />.</param>
        /// <param name="description">The description of the new <see cref="TdmsChannelGroup" />.</param>
        /// <returns>The new <see cref="TdmsChannelGroup" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="description"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first.
        /// <br /><br />
        /// A TdmsChannelGroup with the same name already exists in the file.</exception>
        public TdmsChannelGroup AddChannelGroup(string name, string description)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                TdmsChannelGroup channelGroup = new TdmsChannelGroup(name, description);
                channelGroup.Attach(_originalPath, this);
                return channelGroup;
            }
        }

        /// <summary>
        /// Adds a <see cref="TdmsChannelGroup" /> to the file.
        /// </summary>
        /// <param name="channelGroup">The <see cref="TdmsChannelGroup" /> to be added.</param>
        /// <exception cref="ArgumentNullException"><paramref name="channelGroup"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first.
        /// <br /><br />
        /// A TdmsChannelGroup with the same name already exists in the file.
        /// <br /><br />
        /// This TdmsChannelGroup is already a member of a file or is a member of a different file.</exception>
        public void AddChannelGroup(TdmsChannelGroup channelGroup)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                if (channelGroup == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("channelGroup");
                }
                if (channelGroup.Parent != null)
                {
                    throw ExceptionBuilder.ChannelGroupAlreadyMemberOfFile();
                }
                channelGroup.Attach(_originalPath, this);
            }
        }

        /// <summary>
        /// Gets the <see cref="TdmsChannelGroup" /> that was specified by the name.
        /// </summary>
        /// <param name="name">The name of the <see cref="TdmsChannelGroup" /> to get.</param>
        /// <returns>The <see cref="TdmsChannelGroup" /> that was specified by the name.
        /// If there is no <see cref="TdmsChannelGroup" /> by that name, null is returned.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first. </exception>
        public TdmsChannelGroup GetChannelGroup(string name)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                if (name == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("name");
                }
                TdmsChannelGroup channelGroup = null;
                // Every group is scanned with no early exit, so if several groups share the name,
                // the last match is returned.
                foreach (ChannelGroupHandle property in TdmsFileWrapper.GetChannelGroups(_nativeFile))
                {
                    // Groups without a name property, or with a non-string one, are skipped rather
                    // than causing an error.
                    if (TdmsChannelApi.ChannelGroupPropertyExists(property, StrName) && TdmsChannelApi.GetChannelGroupPropertyType(property, StrName) == TdmsPropertyDataType.String)
                    {
                        string tempName;
                        TdmsChannelApi.GetStringProperty(property, StrName, out tempName);
                        if (tempName == name)
                        {
                            channelGroup = new TdmsChannelGroup(_originalPath, this, property);
                        }
                    }
                }
                return channelGroup;
            }
        }

        /// <summary>
        /// Adds a property to the file. This new property will be on its own, not on any specific
        /// <see cref="TdmsChannel" /> or <see cref="TdmsChannelGroup" />.
        /// </summary>
        /// <param name="name">The name of the <see cref="TdmsProperty" />.</param>
        /// <param name="dataType">The data type of the <see cref="TdmsProperty" />
        /// being created.
        /// <br /><br />
        /// This property must have the data type MetaDataString, MetaDataDouble,
        /// MetaDataSingle, MetaDataInt32, or MetaDataBool in order to be read by
        /// <it>DIAdem</it>.
        /// </param>
        /// <param name="value">The value of the property.</param>
        /// <returns>The new <see cref="TdmsProperty" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first.
        /// <br /><br />
        /// A property with the same name already exists in this file.
        /// <br /><br />
        /// The property was created with a tstring pseudo type instead of a DT_String.</exception>
        public TdmsProperty AddProperty(string name, TdmsPropertyDataType dataType, object value)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                TdmsProperty property = new TdmsProperty(name, dataType, value);
                property.WriteToFile(_originalPath, this);
                return property;
            }
        }

        /// <summary>
        /// Adds a property to the file. This new property will be on its own, not on any specific
        /// <see cref="TdmsChannel" /> or <see cref="TdmsChannelGroup" />.
        /// </summary>
        /// <param name="property">The property to be added.</param>
        /// <exception cref="ArgumentNullException"><paramref name="property"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first.
        /// <br /><br />
        /// A property with the same name already exists in this file.
        /// <br /><br />
        /// The property was created with a tstring pseudo type instead of a DT_String.</exception>
        public void AddProperty(TdmsProperty property)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                if (property == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("property");
                }
                if (property.Parent != null)
                {
                    throw ExceptionBuilder.PropertyAlreadyMember();
                }
                property.WriteToFile(_originalPath, this);
            }
        }

        /// <summary>
        /// Gets the specified <see cref="TdmsProperty" />. This looks in all the properties of the file.
        /// </summary>
        /// <param name="name">The name of the property to get.</param>
        /// <returns>The <see cref="TdmsProperty" /> that was specified by the name. Null is returned
        /// if there is no <see cref="TdmsProperty" /> by that name.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not called first. </exception>
        public TdmsProperty GetProperty(string name)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                if (name == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("name");
                }
                // The cache is checked first; when it misses, the native file is asked, so a
                // property added outside the cache can still be found.
                bool foundProperty = _filter.HasProperty(name);
                if (!foundProperty)
                {
                    foundProperty = TdmsFileWrapper.FilePropertyExists(_nativeFile, name);
                }
                TdmsProperty property = null;
                if (foundProperty)
                {
                    property = new TdmsProperty(_originalPath, this, name);
                }
                return property;
            }
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        /// <exception cref="InvalidOperationException">The TdmsFile is not initalized. A Create or Open method was not
        /// called first. </exception>
        public void Close()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                // Close and Dispose share one path; after Close, Open can be called again to get a
                // new native handle.
                Dispose(true);
            }
        }

        /// <summary>
        /// Saves any changes in memory that haven't yet been written to disk.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public void Save()
        {
            lock (TdmsLockHolder.Lock)
            {
                if (_nativeFile == null)
                {
                    throw ExceptionBuilder.FileNotInitialized();
                }
                TdmsFileWrapper.SaveFile(_nativeFile);
                // The modified flag is cleared only after SaveFile returns; if it throws, the flag
                // keeps its value.
                _isModified = false;
            }
        }

        /// <summary>
        /// Deletes the file from the disk.
        /// </summary>
        /// <param name="path">This parameter specifies a valid path to the TDMS file to delete from the disk.<br /><br />This value cannot be null.</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="path"/> is empty.</exception>
        /// <exception cref="TdmsException">The path provided is not a valid tdms file path.</exception>
        public static void Delete(string path)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (path == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("path");
                }
                if (path.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("path");
                }
                // The extension check is ordinal and case-sensitive, so only a lower-case ".tdms"
                // path is accepted.
                if (System.IO.Path.GetExtension(path) != TdmsFileExtension)
                {
                    throw ExceptionBuilder.FilePathNotTdmsFile();
                }

                if (File.Exists(path))
                {
                    // The file may still be present briefly after File.Delete returns, so this
                    // waits up to 10 times 100 ms, about one second, for it to disappear. If it is
                    // still there after that, no error is raised.
                    File.Delete(path);
                    for (int loopCount = 0; loopCount < 10; loopCount++)
                    {
                        if (!File.Exists(path))
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }
                // The companion index file is the data path with "_index" appended, for example
                // "run1.tdms_index", and is removed the same way even when the data file is
                // already gone.
                if (File.Exists(path + TdmsIndexFileExtension))
                {
                    File.Delete(path + TdmsIndexFileExtension);
                    for (int loopCount = 0; loopCount < 10; loopCount++)
                    {
                        if (!File.Exists(path + TdmsIndexFileExtension))
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Defragments data in a TDMS file and saves it to disk. Use when you have several TdmsFiles open at once which data interleaved in the same TDMS file on disk.
        /// </summary>
        /// <param name="path">This parameter specifies a valid path to the TDMS file containing data to defragment on disk.<br /><br />This value cannot be null.</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="path"/> is empty.</exception>
        /// <exception cref="TdmsException">The path provided is not a valid TDMS File path.</exception>
        public static void Defragment(string path)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (path == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("path");
                }
                if (path.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("path");
                }
                TdmsFileWrapper.DefragmentFile(path);
            }
        }

        /// <summary>
        /// Converts a TDMS file from one system format to another.
        /// TDMS files of version 1.0 (.tdms_index) will most likely be converted to version 2.0 (.tdms).
        /// </summary>
        /// <param name="path">This parameter specifies a valid tdms file path to the TDMS file on disk to convert.<br /><br />This value cannot be <see langword="null"/>.</param>
        /// <param name="fileFormat">This parameter specifies the version of the TDMS file requested for conversion.</param>
        /// <remarks>
        /// The TDMS File conversion will not be performed until the next time the file is opened with a supported TdmsFile constructor,
        /// or Open(...) method, and an appropriate file creation option is provided in addition to TdmsFileAccess=ReadWrite.<br />
        /// <br />
        /// If the fileformat matches the existing file format no scheduled conversion will occur.<br />
        /// <br />
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentEmptyException"><paramref name="path"/> is empty.</exception>
        /// <exception cref="TdmsException">The path provided is not a valid TDMS File path.</exception>
        /// <exception cref="TdmsException">An <see cref="InvalidEnumArgumentException" /> occurred caused by an errant TdmsFileFormat.</exception>
        public static void ConvertFileFormat(string path, TdmsFileFormat fileFormat)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (path == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("path");
                }
                if (path.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("path");
                }
                // Conversion needs an existing file, while the format value is checked after the
                // path.
                if (!File.Exists(path))
                {
                    throw ExceptionBuilder.InvalidFilePath();
                }
                if (!Enum.IsDefined(typeof(TdmsFileFormat), fileFormat))
                {
                    throw ExceptionBuilderBase.InvalidEnumArgument("fileFormat", (int)fileFormat, typeof(TdmsFileFormat));
                }
                TdmsFileWrapper.ConvertFileFormat(path, fileFormat);
            }
        }

        /// <summary>
        /// Provides a string representation of the file in the form:<br/>
        /// "{TypeName}: Path={Path}"
        /// </summary>
        /// <returns>A string which represents this file.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "Invalid Warning")]
        public override string ToString()
        {
            lock (TdmsLockHolder.Lock)
            {
                // Both branches give the same text, since Path returns _originalPath; the result
                // does not depend on whether the file is open.
                if (_nativeFile == null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0}: Path={1}", GetType().Name,
                                         _originalPath);
                }

                return string.Format(CultureInfo.InvariantCulture, "{0}: Path={1}", GetType().Name,
                                     Path);
            }
        }

        internal bool HasProperty(string name)
        {
            return _filter.HasProperty(name);
        }

        // ----------------------------------------------------
        // ----------------------------------------------------
        // ----------------------------------------------------
        // All Private functions
        // ----------------------------------------------------
        // ----------------------------------------------------
        // ----------------------------------------------------

        private string ReadStringProperty(string name)
        {
            if (_nativeFile == null)
            {
                throw ExceptionBuilder.FileNotInitialized();
            }
            string output = NullString;
            // A missing property or a non-string one gives the empty NullString value rather than
            // an error.
            if (_filter.HasProperty(name) && TdmsFileWrapper.GetFilePropertyType(_nativeFile, name) == TdmsPropertyDataType.String)
            {
                TdmsFileWrapper.GetFileProperty(_nativeFile, name, out output);
            }
            return output;
        }

        private void WriteStringProperty(string value, string name)
        {
            if (_nativeFile == null)
            {
                throw ExceptionBuilder.FileNotInitialized();
            }
            if (value == null)
            {
                throw ExceptionBuilderBase.ArgumentNull("value");
            }
            // Setting the property goes through NotifyChanged, so with AutoSave on every setter
            // writes the file to disk.
            TdmsFileWrapper.SetFileProperty(_nativeFile, name, value);
            NotifyChanged();
        }

        internal void NotifyChanged()
        {
            SaveOrMarkModified(_autoSave);
        }

        /// <summary>
        /// With setAutoSave true the change is saved at once; otherwise the file is only marked
        /// modified until Save is called.
        /// </summary>
        internal void SaveOrMarkModified(bool setAutoSave)
        {
            if (setAutoSave)
            {
                // Save throws if the handle is gone, so a change notified after Close fails here
                // instead of being marked modified.
                Save();
            }
            else
            {
                _isModified = true;
            }
        }

        // ----------------------------------------------------
        // ----------------------------------------------------
        // ----------------------------------------------------
        // All Explicit Implementation of ITdmsContainerObject
        // ----------------------------------------------------
        // ----------------------------------------------------
        // ----------------------------------------------------

        string ITdmsContainerObject.Description => Description;

        TdmsPropertyCollection ITdmsContainerObject.GetProperties()
        {
            return GetProperties();
        }

        IEnumerable<ITdmsContainerObject> ITdmsContainerObject.GetChildren()
        {
            return GetChannelGroups();
        }

        string ITdmsObject.Name => Name;

        /// <summary>
        /// A file is the root of the object tree, so its parent is always null.
        /// </summary>
        ITdmsContainerObject ITdmsObject.Parent => null;
    }
}
