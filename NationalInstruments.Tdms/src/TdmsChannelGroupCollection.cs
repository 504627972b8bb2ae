using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// The channel groups of a TDMS file, one for each native group handle, in the order the native
    /// API returns them. All members lock the one shared TdmsLockHolder.Lock.
    /// </summary>
    [DebuggerDisplay("Count={Count}")]
    public sealed class TdmsChannelGroupCollection : IEnumerable<ITdmsContainerObject>
    {
        private List<TdmsChannelGroup> m_collection = new List<TdmsChannelGroup>();

        internal TdmsChannelGroupCollection(string filePath, TdmsFile parent)
        {
            foreach (ChannelGroupHandle handle in TdmsFileWrapper.GetChannelGroups(parent.Handle))
            {
                m_collection.Add(new TdmsChannelGroup(filePath, parent, handle));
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

        public TdmsChannelGroup this[int index]
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return m_collection[index];
                }
            }
        }

        /// <summary>The first group with this name, or null.</summary>
        public TdmsChannelGroup this[string name]
        {
            get
            {
                lock (TdmsLockHolder.Lock)
                {
                    return m_collection.Find(group => group.InternalName == name);
                }
            }
        }

        public IEnumerator<ITdmsContainerObject> GetEnumerator()
        {
            lock (TdmsLockHolder.Lock)
            {
                return new List<ITdmsContainerObject>(m_collection).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
