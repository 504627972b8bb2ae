// Stand-in for BrightIdeasSoftware.VirtualObjectListView, IVirtualListDataSource and
// AbstractVirtualListDataSource (ObjectListView, not served as a package): an ObjectListView in
// ListView virtual mode whose rows come from a data source on demand.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Gives a VirtualObjectListView its rows: counts, fetches by index, and sorts, filters and
    /// searches them itself.
    /// </summary>
    public interface IVirtualListDataSource
    {
        object GetNthObject(int n);

        int GetObjectCount();

        int GetObjectIndex(object model);

        /// <summary>
        /// Told the rows first to last (inclusive) are about to be shown.
        /// </summary>
        void PrepareCache(int first, int last);

        int SearchText(string value, int first, int last, OLVColumn column);

        void Sort(OLVColumn column, SortOrder order);

        void ApplyFilters(IModelFilter modelFilter, IListFilter listFilter);
    }

    /// <summary>
    /// A base for data sources: rows and count are required, the rest does nothing by default
    /// except searching, which tries each row.
    /// </summary>
    public abstract class AbstractVirtualListDataSource : IVirtualListDataSource
    {
        protected readonly VirtualObjectListView listView;

        protected AbstractVirtualListDataSource(VirtualObjectListView listView)
        {
            this.listView = listView;
        }

        /// <summary>
        /// Gets the first row from first to last (either way round) whose text in the column
        /// starts with the value, ignoring case, or -1.
        /// </summary>
        public static int DefaultSearchText(string value, int first, int last, OLVColumn column, IVirtualListDataSource source)
        {
            int step = first <= last ? 1 : -1;
            for (int i = first; i != last + step; i += step)
            {
                if (column.GetStringValue(source.GetNthObject(i)).StartsWith(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        public abstract object GetNthObject(int n);

        public abstract int GetObjectCount();

        public virtual int GetObjectIndex(object model)
        {
            return -1;
        }

        public virtual void PrepareCache(int from, int to)
        {
        }

        public virtual int SearchText(string value, int first, int last, OLVColumn column)
        {
            return DefaultSearchText(value, first, last, column, this);
        }

        public virtual void Sort(OLVColumn column, SortOrder order)
        {
        }

        public virtual void ApplyFilters(IModelFilter modelFilter, IListFilter listFilter)
        {
        }
    }

    /// <summary>
    /// An ObjectListView that asks VirtualListDataSource for the rows it draws and tells it
    /// which rows are about to be shown. Sorting and filtering are handed to the data source.
    /// </summary>
    public class VirtualObjectListView : ObjectListView
    {
        private IVirtualListDataSource dataSource;

        public VirtualObjectListView()
        {
            this.VirtualMode = true;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IVirtualListDataSource VirtualListDataSource
        {
            get { return this.dataSource; }
            set
            {
                this.dataSource = value;
                this.BuildList();
            }
        }

        /// <summary>
        /// Not available: the rows come from VirtualListDataSource.
        /// </summary>
        public override void SetObjects(IEnumerable collection)
        {
            throw new NotSupportedException("A VirtualObjectListView takes its rows from its VirtualListDataSource.");
        }

        /// <summary>
        /// Takes the row count from the data source again and redraws every row.
        /// </summary>
        public override void BuildList()
        {
            int count = this.dataSource == null ? 0 : this.dataSource.GetObjectCount();
            if (this.VirtualListSize != count)
            {
                this.SelectedIndices.Clear();
                this.VirtualListSize = count;
            }

            this.Invalidate();
        }

        public override object GetModelObject(int index)
        {
            return this.dataSource != null && index >= 0 && index < this.VirtualListSize ? this.dataSource.GetNthObject(index) : null;
        }

        public override int IndexOf(object modelObject)
        {
            return this.dataSource == null ? -1 : this.dataSource.GetObjectIndex(modelObject);
        }

        public override void Sort(OLVColumn column, SortOrder order)
        {
            if (this.dataSource != null)
            {
                this.dataSource.Sort(column, order);
            }

            base.Sort(column, order);
        }

        protected override IEnumerable GetObjects()
        {
            for (int i = 0; i < this.GetItemCount(); i++)
            {
                yield return this.GetModelObject(i);
            }
        }

        protected override void OnModelFilterChanged()
        {
            if (this.dataSource != null)
            {
                this.dataSource.ApplyFilters(this.ModelFilter, null);
            }

            this.BuildList();
        }

        protected override int FindMatchingRow(string value, int first, int last, OLVColumn column)
        {
            return this.dataSource == null ? -1 : this.dataSource.SearchText(value, first, last, column);
        }

        protected override void RefreshRow(int index)
        {
            this.RedrawItems(index, index, false);
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            base.OnRetrieveVirtualItem(e);
            e.Item = this.MakeItem(this.GetModelObject(e.ItemIndex));
        }

        protected override void OnCacheVirtualItems(CacheVirtualItemsEventArgs e)
        {
            base.OnCacheVirtualItems(e);
            if (this.dataSource != null)
            {
                this.dataSource.PrepareCache(e.StartIndex, e.EndIndex);
            }
        }
    }
}
