using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// The properties of a TDMS file, channel group or channel, read when the collection is made.
    /// All members lock the one shared TdmsLockHolder.Lock.
    /// </summary>
    [DebuggerDisplay("Count={Count}")]
    public sealed class TdmsPropertyCollection : IEnumerable<TdmsProperty>
    {
        private List<TdmsProperty> m_collection = new List<TdmsProperty>();

        internal TdmsPropertyCollection(string filePath, TdmsFile parent)
        {
            foreach (string name in TdmsFileWrapper.GetFilePropertyNames(parent.Handle))
            {
                m_collection.Add(new TdmsProperty(filePath, parent, name));
            }
        }

        internal TdmsPropertyCollection(string filePath, TdmsChannelGroup parent)
        {
            foreach (string name in TdmsChannelApi.GetChannelGroupPropertyNames(parent.Handle))
            {
                m_collection.Add(new TdmsProperty(filePath, parent, name));
            }
        }

        internal TdmsPropertyCollection(string filePath, TdmsChannel parent)
        {
            foreach (string name in TdmsChannelAccessor.GetAllChannelPropertyNames(parent.Handle))
            {
                m_collection.Add(new TdmsProperty(filePath, parent, name));
            }
        }

        public int Count
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return m_collection.Count;
                }
            }
        }

        /// <summary>The property with this name, or null.</summary>
        public TdmsProperty this[string name]
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return m_collection.Find(property => property.Name == name);
                }
            }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public IEnumerator<TdmsProperty> GetEnumerator()
        {
            lock (TdmsLockHolder.Lock)
            {
                return new List<TdmsProperty>(m_collection).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
