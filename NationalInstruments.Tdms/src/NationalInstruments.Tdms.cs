using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using NationalInstruments.Restricted;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// All members lock the one shared TdmsLockHolder.Lock, so the collection can be used from
    /// several threads; removal, insertion, clearing and setting by index always throw.
    /// </summary>
    [DebuggerDisplay("Count={Count}")]
    public sealed class TdmsChannelCollection : IList, IList<ITdmsContainerObject>
    {
        private TdmsChannelGroup m_parent;
        private string m_filePath = string.Empty;
        private List<TdmsChannel> m_collection = new List<TdmsChannel>();

        /// <summary>
        /// Builds one channel for each native handle of the parent group, in the order the native
        /// API returns them.
        /// </summary>
        internal TdmsChannelCollection(string filePath, TdmsChannelGroup parent)
        {
            m_filePath = filePath;
            m_parent = parent;

            // Construct the channels within the collection.
            NativeChannelHandle[] channelHandles = TdmsChannelApi.GetChannels(m_parent.Handle);
            TdmsChannel previous = null;
            for (int index = 0; index < channelHandles.Length; index++)
            {
                TdmsChannel channel = new TdmsChannel(m_filePath, m_parent, channelHandles[index]);
                // InternalAdd skips AssignToGroup, because these channels are built with this
                // group's file path and parent already.
                InternalAdd(channel);

                // Each channel after the first is linked to the one read just before it, so the
                // links follow the order in which the native handles were returned; the first
                // channel gets no link.
                if (previous != null)
                {
                    channel.SetLinkedChannel(previous);
                }

                previous = channel;
            }
        }

        public TdmsChannel this[int index]
        {
            get
            {
                TdmsChannel channel;
                lock (TdmsLockHolder.Lock)
                {
                    if (index < 0)
                    {
                        throw ExceptionBuilder.ArgumentLessThanZero("index");
                    }

                    // Count takes the same lock again; that is allowed because the lock is
                    // re-entrant for the thread that holds it.
                    if (index >= Count)
                    {
                        throw ExceptionBuilder.ArgumentGreaterThanCount("index");
                    }

                    channel = m_collection[index];
                }

                return channel;
            }
        }

        public TdmsChannel this[string name]
        {
            get
            {
                TdmsChannel channel;
                lock (TdmsLockHolder.Lock)
                {
                    if (name == null)
                    {
                        throw ExceptionBuilderBase.ArgumentNull("name");
                    }

                    if (name.Length == 0)
                    {
                        throw ExceptionBuilderBase.EmptyString("name");
                    }

                    channel = null;

                    // Finds the first channel whose InternalName equals the name with ordinal,
                    // case-sensitive comparison; an unknown name returns null rather than
                    // throwing.
                    foreach (TdmsChannel tdmsChannel in m_collection)
                    {
                        if (tdmsChannel.InternalName == name)
                        {
                            channel = tdmsChannel;
                            break;
                        }
                    }
                }

                return channel;
            }
        }

        /// <summary>
        /// Adds the value to this collection, and returns its index.
        /// </summary>
        /// <param name="value">The value to add to the collection.</param>
        /// <returns>The index of the newly-added element.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference.</exception>
        public int Add(TdmsChannel value)
        {
            int retVal;
            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                // The channel is bound to this group's file path and parent before it joins the
                // list, so a failure there leaves the list unchanged.
                value.AssignToGroup(m_filePath, m_parent);

                m_collection.Add(value);
                // IndexOf on the list finds the first match by the list's equality, so if the same
                // instance was added before, the earlier index is returned rather than the last
                // one.
                retVal = m_collection.IndexOf(value);
            }

            return retVal;
        }

        /// <summary>
        /// Adds the value to the collection (for internal purposes only, not to be confused with public API methods).
        /// </summary>
        /// <param name="value"> The value associated with the element to be added to the collection. </param>
        private void InternalAdd(TdmsChannel value)
        {
            m_collection.Add(value);
        }

        /// <summary>
        /// Determines whether the collection contains a value.
        /// </summary>
        /// <param name="item">The value for which to search.</param>
        /// <returns>
        /// true if <paramref name="item"/> is in the collection; otherwise false.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is a null reference.</exception>
        public bool Contains(TdmsChannel item)
        {
            string name;
            bool ret;

            lock (TdmsLockHolder.Lock)
            {
                if (item == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("item");
                }

                // Matching is by FullName rather than by reference, so a different channel object
                // with the same full name counts as contained.
                name = item.FullName;

                ret = false;

                foreach (TdmsChannel x in m_collection)
                {
                    if (name == x.FullName)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Determines whether the collection contains a value with the specified name.
        /// </summary>
        /// <param name="name">The name for which to search.</param>
        /// <returns>
        /// true if a value with the name <paramref name="name"/> is in the collection; otherwise <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is a null reference.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is a zero-length string.</exception>
        public bool Contains(string name)
        {
            bool ret;

            lock (TdmsLockHolder.Lock)
            {
                if (name == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("name");
                }

                if (name.Length == 0)
                {
                    throw ExceptionBuilderBase.EmptyString("name");
                }

                ret = false;

                // Same match rule as the string indexer: the first channel whose InternalName
                // equals the name, case-sensitive.
                foreach (TdmsChannel x in m_collection)
                {
                    if (x.InternalName == name)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the index of the given value.
        /// </summary>
        /// <param name="value">The item for which to search.</param>
        /// <returns>The index of the element.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is a null reference.</exception>
        public int IndexOf(TdmsChannel value)
        {
            string name;
            int retVal;

            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                // Lookup compares FullName, matching Contains(TdmsChannel); -1 means no channel
                // with that full name is in the list.
                name = value.FullName;

                retVal = -1;

                for (int index = 0; index < m_collection.Count; index++)
                {
                    if (name == m_collection[index].FullName)
                    {
                        retVal = index;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        /// <value>The number of elements in the collection.</value>
        public int Count
        {
            get
            {
                int count;
                lock (TdmsLockHolder.Lock)
                {
                    count = m_collection.Count;
                }

                return count;
            }
        }

        /// <summary>
        /// Copies the elements of the collection to an array, starting at a particular index.
        /// </summary>
        /// <param name="array">An array to copy the elements of this collection into.</param>
        /// <param name="arrayIndex">
        /// The zero-based index in <paramref name="array"/> at which copying
        /// begins.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than zero.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="arrayIndex"/> is greater than or equal to the length of
        /// <paramref name="array"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="arrayIndex"/> is equal to zero, and the length of <paramref name="array"/> is zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The number of elements in this collection is greater than
        /// the available space at the specified location in <paramref name="array"/>.
        /// </exception>
        public void CopyTo(TdmsChannel[] array, int arrayIndex)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (array == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("array");
                }

                if (arrayIndex < 0)
                {
                    throw ExceptionBuilder.ArgumentLessThanZero("arrayIndex");
                }

                // The second clause lets an empty array with index 0 pass, so copying an empty
                // collection into an empty array succeeds; any other index at or past the end
                // throws.
                if (arrayIndex >= array.Length && (arrayIndex != 0 || array.Length != 0))
                {
                    throw ExceptionBuilder.ArgumentGreaterThanLength("arrayIndex");
                }

                // Written as a subtraction so the sum of arrayIndex and Count is never formed;
                // arrayIndex is already known to be within 0..array.Length here. Example: array
                // length 5, arrayIndex 3, leaves room for 2 channels, so a Count of 3 throws.
                if (Count > array.Length - arrayIndex)
                {
                    throw ExceptionBuilder.NotEnoughCapacity();
                }

                for (int index = 0; index < Count; index++)
                {
                    // Goes through the public indexer, which re-checks bounds under the lock
                    // already held; Count cannot change between checks while the lock is held.
                    array[arrayIndex] = this[index];
                    ++arrayIndex;
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>
        public override string ToString()
        {
            string retString;
            lock (TdmsLockHolder.Lock)
            {
                retString = string.Format(CultureInfo.InvariantCulture, "{0}: Count={1}", GetType().Name, Count);
            }

            return retString;
        }

        #region IList Members

        object IList.this[int index]
        {
            get
            {
                object item;
                lock (TdmsLockHolder.Lock)
                {
                    item = this[index];
                }

                return item;
            }

            set
            {
                throw ExceptionBuilder.MethodNotSupported();
            }
        }

        int IList.Add(object value)
        {
            TdmsChannel typedValue;
            int retVal;

            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                typedValue = value as TdmsChannel;
                if (typedValue == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), value);
                }

                retVal = Add(typedValue);
            }

            return retVal;
        }

        void IList.Clear()
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        bool IList.Contains(object value)
        {
            TdmsChannel typedItem;
            bool ret;

            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                typedItem = value as TdmsChannel;
                if (typedItem == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), value);
                }

                ret = Contains(typedItem);
            }

            return ret;
        }

        int IList.IndexOf(object value)
        {
            TdmsChannel typedValue;
            int retVal;

            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                typedValue = value as TdmsChannel;
                if (typedValue == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), value);
                }

                retVal = IndexOf(typedValue);
            }

            return retVal;
        }

        void IList.Insert(int index, object value)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        bool IList.IsFixedSize
        {
            get
            {
                // Reports a variable size because Add is supported, even though removal and
                // insertion always throw.
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        void IList.Remove(object value)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        void IList.RemoveAt(int index)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        #endregion // IList Members

        #region IList<ITdmsContainerObject> Members

        ITdmsContainerObject IList<ITdmsContainerObject>.this[int index]
        {
            get
            {
                ITdmsContainerObject item;
                lock (TdmsLockHolder.Lock)
                {
                    item = this[index];
                }

                return item;
            }

            set
            {
                throw ExceptionBuilder.MethodNotSupported();
            }
        }

        int IList<ITdmsContainerObject>.IndexOf(ITdmsContainerObject value)
        {
            TdmsChannel typedValue;
            int retVal;

            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                typedValue = value as TdmsChannel;
                if (typedValue == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), value);
                }

                retVal = IndexOf(typedValue);
            }

            return retVal;
        }

        void IList<ITdmsContainerObject>.Insert(int index, ITdmsContainerObject value)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        void IList<ITdmsContainerObject>.RemoveAt(int index)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        #endregion // IList<ITdmsContainerObject> Members

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            lock (TdmsLockHolder.Lock)
            {
                if (array == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("array");
                }

                if (index < 0)
                {
                    throw ExceptionBuilder.ArgumentLessThanZero("index");
                }

                if (index >= array.Length && (index != 0 || array.Length != 0))
                {
                    throw ExceptionBuilder.ArgumentGreaterThanLength("index");
                }

                if (Count > array.Length - index)
                {
                    throw ExceptionBuilder.NotEnoughCapacity();
                }

                for (int srcIndex = 0; srcIndex < Count; srcIndex++)
                {
                    // Array.SetValue throws if the element type of the array cannot hold a
                    // TdmsChannel.
                    array.SetValue(this[srcIndex], index);
                    ++index;
                }
            }
        }

        int ICollection.Count
        {
            get
            {
                int retVal;
                lock (TdmsLockHolder.Lock)
                {
                    retVal = Count;
                }

                return retVal;
            }
        }
        bool ICollection.IsSynchronized
        {
            get
            {
                // Reports false, although every member takes TdmsLockHolder.Lock internally.
                return false;
            }
        }
        object ICollection.SyncRoot
        {
            get
            {
                // This object is static, so every collection instance reports the same sync root;
                // it is not the lock the members use.
                return s_syncRoot;
            }
        }

        #endregion // ICollection Members

        #region ICollection<ITdmsContainerObject> Members

        void ICollection<ITdmsContainerObject>.Add(ITdmsContainerObject value)
        {
            TdmsChannel typedItem;
            lock (TdmsLockHolder.Lock)
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }

                typedItem = value as TdmsChannel;
                if (typedItem == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), value);
                }

                Add(typedItem);
            }
        }

        bool ICollection<ITdmsContainerObject>.Remove(ITdmsContainerObject value)
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        bool ICollection<ITdmsContainerObject>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        void ICollection<ITdmsContainerObject>.Clear()
        {
            throw ExceptionBuilder.MethodNotSupported();
        }

        void ICollection<ITdmsContainerObject>.CopyTo(ITdmsContainerObject[] array, int arrayIndex)
        {
            TdmsChannel[] typedArray;
            lock (TdmsLockHolder.Lock)
            {
                if (array == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("array");
                }

                if (arrayIndex < 0)
                {
                    throw ExceptionBuilder.ArgumentLessThanZero("arrayIndex");
                }

                if (arrayIndex >= array.Length && (arrayIndex != 0 || array.Length != 0))
                {
                    throw ExceptionBuilder.ArgumentGreaterThanLength("arrayIndex");
                }

                if (Count > array.Length - arrayIndex)
                {
                    throw ExceptionBuilder.NotEnoughCapacity();
                }

                // The array's runtime type must be TdmsChannel[] (or a covariant view of one); an
                // ITdmsContainerObject[] created as such is refused here even though it could hold
                // the channels.
                typedArray = array as TdmsChannel[];
                if (typedArray == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), array);
                }

                CopyTo(typedArray, arrayIndex);
            }
        }

        bool ICollection<ITdmsContainerObject>.Contains(ITdmsContainerObject item)
        {
            TdmsChannel typedItem;
            bool ret;

            lock (TdmsLockHolder.Lock)
            {
                if (item == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("item");
                }

                typedItem = item as TdmsChannel;
                if (typedItem == null)
                {
                    throw ExceptionBuilderBase.TypedCollectionDoesNotSupportType(typeof(TdmsChannel), item);
                }

                ret = Contains(typedItem);
            }

            return ret;
        }

        #endregion // ICollection<ITdmsContainerObject> Members

        #region IEnumerable Members

        /// <summary>
        /// The lock is held from the first MoveNext until the enumeration ends or the enumerator is
        /// disposed, so other threads block on it for that whole time, and the enumerator must be
        /// used on one thread.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (TdmsLockHolder.Lock)
            {
                for (int index = 0; index < Count; index++)
                {
                    yield return this[index];
                }
            }
        }

        #endregion

        #region IEnumerable<ITdmsContainerObject> Members

        /// <summary>
        /// Holds the lock across yields exactly like the non-generic enumerator; dispose it so the
        /// lock is released.
        /// </summary>
        IEnumerator<ITdmsContainerObject> IEnumerable<ITdmsContainerObject>.GetEnumerator()
        {
            lock (TdmsLockHolder.Lock)
            {
                for (int index = 0; index < Count; index++)
                {
                    yield return this[index];
                }
            }
        }

        #endregion

        private static readonly object s_syncRoot = new object();
    }
    public sealed class TdmsAnalogWaveformWriteOptions
    {
        // Fields
        private const TdmsSaveFile DefaultSaveFile = TdmsSaveFile.UseGlobalAutoSaveValue;
        private const string DefaultTimingAxisName = "";
        private const TdmsWaveformTimingType DefaultWaveformTimingType = TdmsWaveformTimingType.Absolute;
        private const bool DefaultWriteScaledData = false;
        private const bool DefaultContainsTimingProperties = false;
        private TdmsSaveFile m_saveFile;
        private bool m_scaledData;
        private bool m_timingPropertiesSet;
        private string m_timingAxisName;
        private TdmsWaveformTimingType m_waveformTimingType;

        // Methods
        public TdmsAnalogWaveformWriteOptions() : this(TdmsSaveFile.UseGlobalAutoSaveValue, false, false, "", TdmsWaveformTimingType.Absolute)
        {
        }

        /// <summary>
        /// Any call through this public constructor marks the timing properties as set, even when
        /// the given values equal the defaults.
        /// </summary>
        public TdmsAnalogWaveformWriteOptions(TdmsSaveFile saveFile, bool writeScaledData, string timingAxisName, TdmsWaveformTimingType waveformTimingType) : this(saveFile, writeScaledData, true, timingAxisName, waveformTimingType)
        {
        }

        /// <summary>
        /// Checks run before any field is written, so a failed call leaves no partly set object.
        /// </summary>
        private TdmsAnalogWaveformWriteOptions(TdmsSaveFile saveFile, bool writeScaledData, bool containsTimingProperties, string timingAxisName, TdmsWaveformTimingType waveformTimingType)
        {
            // Enum.IsDefined rejects values cast from integers that match no named member of the
            // enum.
            if (!Enum.IsDefined(typeof(TdmsSaveFile), saveFile))
            {
                throw ExceptionBuilderBase.InvalidEnumArgument("saveFile", (int)saveFile, typeof(TdmsSaveFile));
            }
            if (timingAxisName == null)
            {
                throw ExceptionBuilderBase.ArgumentNull("timingAxisName");
            }
            if (!Enum.IsDefined(typeof(TdmsWaveformTimingType), waveformTimingType))
            {
                throw ExceptionBuilderBase.InvalidEnumArgument("waveformTimingType", (int)waveformTimingType, typeof(TdmsWaveformTimingType));
            }
            this.m_saveFile = saveFile;
            this.m_scaledData = writeScaledData;
            this.m_timingPropertiesSet = containsTimingProperties;
            this.m_timingAxisName = timingAxisName;
            this.m_waveformTimingType = waveformTimingType;
        }

        // Properties
        internal bool ContainsTimingProperties
        {
            get
            {
                return this.m_timingPropertiesSet;
            }
        }

        public string TimingAxisName
        {
            get
            {
                return this.m_timingAxisName;
            }
            set
            {
                if (value == null)
                {
                    throw ExceptionBuilderBase.ArgumentNull("value");
                }
                this.m_timingAxisName = value;
                // Setting the axis name marks timing properties as set even if the value equals
                // the current one; the flag is never cleared.
                this.m_timingPropertiesSet = true;
            }
        }

        public TdmsSaveFile SaveFile
        {
            get
            {
                return this.m_saveFile;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TdmsSaveFile), value))
                {
                    throw ExceptionBuilderBase.InvalidEnumArgument("value", (int)value, typeof(TdmsSaveFile));
                }
                this.m_saveFile = value;
            }
        }

        internal string WaveformTimingTypeString
        {
            get
            {
                return TdmsDataConverter.TdmsWaveformTimingTypeToString(this.m_waveformTimingType);
            }
        }

        public TdmsWaveformTimingType WaveformTimingType
        {
            get
            {
                return this.m_waveformTimingType;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TdmsWaveformTimingType), value))
                {
                    throw ExceptionBuilderBase.InvalidEnumArgument("value", (int)value, typeof(TdmsWaveformTimingType));
                }
                this.m_waveformTimingType = value;
                // Like TimingAxisName, this setter marks timing properties as set; SaveFile and
                // WriteScaledData do not.
                this.m_timingPropertiesSet = true;
            }
        }

        public bool WriteScaledData
        {
            get
            {
                return this.m_scaledData;
            }
            set
            {
                this.m_scaledData = value;
            }
        }
    }
}
