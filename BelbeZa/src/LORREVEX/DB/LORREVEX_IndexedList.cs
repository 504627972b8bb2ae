/*
 * A bindable list that keeps its items in insertion order and also indexes them by each item's
 * Hashkey, so lookups by key need no scan. The List holds the order and the SortedDictionary holds
 * the key index. Every add, insert, remove and replace updates both, then raises ListChanged with
 * the affected position, which is how bound views learn of changes. Keys must be unique across the
 * list, and sorting and searching through IBindingList are not supported.
 */
namespace LORREVEX.DB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class LORREVEX_IndexedList<T> : IBindingList, IList, ICollection, IEnumerable, IEnumerable<T>
        where T : class, IMCD_DBHashKey
    {
        #region Declarations

        private ListChangedEventHandler onListChanged;
        /// <summary>
        /// Position order; must hold the same items as contentsDict.
        /// </summary>
        protected List<T> contents = new List<T>();
        /// <summary>
        /// Key index by Hashkey; the key of every item in contents appears here exactly once.
        /// </summary>
        protected SortedDictionary<string, T> contentsDict = new SortedDictionary<string, T>();
        private ListChangedEventArgs resetEvent;
        
        #endregion

        #region Constructors
        public LORREVEX_IndexedList()
        {
            this.resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        }

        #endregion

        #region IList Members

        /// <summary>
        /// The dictionary is updated first, so a duplicate key throws ArgumentException before the
        /// list changes. The item then goes to the end, and its index is both returned and
        /// reported.
        /// </summary>
        public int Add(Object value)
        {
            T si = (T)value;
            this.contentsDict.Add(si.Hashkey, si);
            this.contents.Add(si);
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, this.contents.Count - 1));
            return (this.contents.Count - 1);
        }

        public void Clear()
        {
            // The Reset event is raised after the data is cleared, so handlers see the empty list.
            contents.Clear();
            contentsDict.Clear();
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        public int IndexOf(Object value)
        {
            // Uses T's equality on the list, not the key index; returns -1 when the item is not
            // found.
            return (contents.IndexOf((T)value));
        }

        public void Insert(int index, Object value)
        {
            T si = (T)value;
            // As in Add, a duplicate key throws before the list is touched.
            this.contentsDict.Add(si.Hashkey, si);
            this.contents.Insert(index, si);           
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        public bool Contains(Object value)
        {
            // Compares with T's equality by scanning the list; ContainsKey checks the key index
            // instead.
            return (contents.Contains((T)value));
        }

        public bool ContainsKey(string key)
        {
            return this.contentsDict.ContainsKey(key);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Remove(Object value)
        {
            T obj = (T)value;
            // The index is taken before removal, since afterward the item is no longer in the
            // list.
            int index = contents.IndexOf((T)value);
            contents.Remove(obj);
            this.contentsDict.Remove(obj.Hashkey);
            // Deleted is reported at the item's real position.
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        public void RemoveAt(int index)
        {
            // Looks the item up first so that Remove updates both collections and raises the
            // event.
            T item = (T)this[index];
            this.Remove(item);
        }

        public Object this[int index]
        {
            get
            {
                return (contents[index]);
            }
            set
            {
                T si = (T)value;
                // The replaced item's key is removed, and the new key must not already belong to
                // another item, or this throws. An ItemChanged event is raised.
                T old = contents[index];
                if (old.Hashkey == si.Hashkey)
                {
                    this.contentsDict[si.Hashkey] = si;
                }
                else
                {
                    // The new key is added before the old one is removed, so a clash throws while
                    // the dictionary and the list are still unchanged.
                    this.contentsDict.Add(si.Hashkey, si);
                    this.contentsDict.Remove(old.Hashkey);
                }
                contents[index] = si;
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }
        }

        /// <summary>
        /// Returns null for an unknown key rather than throwing, so callers must check the result.
        /// </summary>
        public T this[string key]
        {
            get
            {
                if (this.contentsDict.ContainsKey(key))
                {
                    return this.contentsDict[key];
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            // The target must be an array of T or of a type derived from T; other array types
            // throw InvalidCastException.
            contents.CopyTo((T[])(Array)array, index);
        }

        public int Count
        {
            get { return (contents.Count); }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public Object SyncRoot
        {
            get { return (this); }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates a copy taken by ToArray, so later changes to the list do not alter the
            // sequence being read.
            return (new LORREVEX_IndexedListEnumerator<T>(contents.ToArray()));
        }

        #endregion

        #region IBindingList Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return (new LORREVEX_IndexedListEnumerator<T>(contents.ToArray()));
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, after the data has changed; the null
        /// check skips the call when nobody has subscribed.
        /// </summary>
        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            if (null != onListChanged)
                onListChanged(this, ev);
        }

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowNew
        {
            get { return true; }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        public event ListChangedEventHandler ListChanged
        {
            add
            {
                onListChanged += value;
            }
            remove
            {
                onListChanged -= value;
            }
        }

        Object IBindingList.AddNew()
        {
            return null;
        }

        bool IBindingList.IsSorted
        {
            // Sort and index members throw NotSupportedException, matching SupportsSorting and
            // SupportsSearching returning false.
            get { throw new NotSupportedException(); }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(
            PropertyDescriptor property,
            Object key)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        #endregion
    }


}
