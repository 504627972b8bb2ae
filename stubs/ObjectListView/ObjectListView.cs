// Stand-in for BrightIdeasSoftware.ObjectListView (ObjectListView, not served as a package): a
// details ListView whose rows are model objects and whose OLVColumns read the cells from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Shows a collection of model objects, one row each. Clicking a sortable column header sorts
    /// by it; typing selects the next row whose sort column (or first column) starts with the
    /// typed text; editable cells open an editor as CellEditActivation says.
    /// </summary>
    public class ObjectListView : ListView, ISupportInitialize
    {
        private IEnumerable objects;
        private IModelFilter modelFilter;
        private CellEditEventArgs editing;
        private string searchText = string.Empty;
        private DateTime lastSearchKey;

        public ObjectListView()
        {
            this.AllColumns = new List<OLVColumn>();
            this.View = View.Details;
            this.FullRowSelect = true;
            this.HideSelection = false;
        }

        public enum CellEditActivateMode
        {
            None,
            SingleClick,
            DoubleClick,
        }

        public event CellEditEventHandler CellEditStarting;

        public event CellEditEventHandler CellEditFinishing;

        /// <summary>
        /// Gets every column the list knows, shown or not.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OLVColumn> AllColumns { get; private set; }

        [DefaultValue(CellEditActivateMode.None)]
        public CellEditActivateMode CellEditActivation { get; set; }

        /// <summary>
        /// Kept for the designer; the list shows no groups.
        /// </summary>
        [DefaultValue(true)]
        public bool HasCollapsibleGroups { get; set; }

        /// <summary>
        /// Kept for the designer; the list shows no check boxes of its own.
        /// </summary>
        [DefaultValue(true)]
        public bool PersistentCheckBoxes { get; set; }

        /// <summary>
        /// Gets or sets the model objects. The collection given is kept, so objects added to it
        /// later appear after BuildList.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable Objects
        {
            get { return this.GetObjects(); }
            set { this.SetObjects(value); }
        }

        /// <summary>
        /// Gets or sets the filter that decides which objects are shown; null shows all.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IModelFilter ModelFilter
        {
            get { return this.modelFilter; }
            set
            {
                this.modelFilter = value;
                this.OnModelFilterChanged();
            }
        }

        /// <summary>
        /// Gets the model objects of the selected rows, in row order.
        /// </summary>
        [Browsable(false)]
        public IList SelectedObjects
        {
            get
            {
                var list = new ArrayList();
                foreach (int index in this.SelectedIndices.Cast<int>().OrderBy(i => i))
                {
                    list.Add(this.GetModelObject(index));
                }

                return list;
            }
        }

        /// <summary>
        /// Gets the model object of the only selected row, or null.
        /// </summary>
        [Browsable(false)]
        public object SelectedObject
        {
            get { return this.SelectedIndices.Count == 1 ? this.GetModelObject(this.SelectedIndices[0]) : null; }
        }

        protected OLVColumn SortColumn { get; private set; }

        protected SortOrder SortOrder { get; private set; }

        public virtual void SetObjects(IEnumerable collection)
        {
            this.objects = collection;
            this.BuildList();
        }

        /// <summary>
        /// Rebuilds the rows from the objects, applying the filter and the sort, keeping the
        /// selection.
        /// </summary>
        public virtual void BuildList()
        {
            IList selected = this.SelectedObjects;
            IEnumerable<object> models = (this.objects ?? new object[0]).Cast<object>();
            if (this.modelFilter != null)
            {
                models = models.Where(this.modelFilter.Filter);
            }

            if (this.SortColumn != null && this.SortOrder != SortOrder.None)
            {
                models = this.SortOrder == SortOrder.Ascending
                    ? models.OrderBy(this.SortColumn.GetValue, ValueComparer.Instance)
                    : models.OrderByDescending(this.SortColumn.GetValue, ValueComparer.Instance);
            }

            this.BeginUpdate();
            try
            {
                this.Items.Clear();
                this.Items.AddRange(models.Select(this.MakeItem).ToArray());
                foreach (ListViewItem item in this.Items)
                {
                    item.Selected = selected.Contains(item.Tag);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public void AddObject(object modelObject)
        {
            ArrayList list = this.CopyObjects();
            list.Add(modelObject);
            this.SetObjects(list);
        }

        public void RemoveObjects(ICollection modelObjects)
        {
            ArrayList list = this.CopyObjects();
            foreach (object modelObject in modelObjects)
            {
                list.Remove(modelObject);
            }

            this.SetObjects(list);
        }

        /// <summary>
        /// Scrolls the row of the model object into view, if it is shown.
        /// </summary>
        public void EnsureModelVisible(object modelObject)
        {
            int index = this.IndexOf(modelObject);
            if (index >= 0)
            {
                this.EnsureVisible(index);
            }
        }

        public int GetItemCount()
        {
            return this.VirtualMode ? this.VirtualListSize : this.Items.Count;
        }

        /// <summary>
        /// Gets the model object of a row, or null for an index outside the list.
        /// </summary>
        public virtual object GetModelObject(int index)
        {
            return index >= 0 && index < this.Items.Count ? this.Items[index].Tag : null;
        }

        /// <summary>
        /// Gets the row of a model object, or -1.
        /// </summary>
        public virtual int IndexOf(object modelObject)
        {
            foreach (ListViewItem item in this.Items)
            {
                if (Equals(item.Tag, modelObject))
                {
                    return item.Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Sorts the rows by the column's values; SortOrder.None shows them in object order.
        /// </summary>
        public virtual void Sort(OLVColumn column, SortOrder order)
        {
            this.SortColumn = column;
            this.SortOrder = order;
            this.BuildList();
        }

        void ISupportInitialize.BeginInit()
        {
            this.BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            this.EndUpdate();
        }

        protected virtual IEnumerable GetObjects()
        {
            return this.objects;
        }

        protected virtual void OnModelFilterChanged()
        {
            this.BuildList();
        }

        /// <summary>
        /// Gets the first row from first to last (either way round) whose text in the column
        /// starts with the value, ignoring case, or -1.
        /// </summary>
        protected virtual int FindMatchingRow(string value, int first, int last, OLVColumn column)
        {
            int step = first <= last ? 1 : -1;
            for (int i = first; i != last + step; i += step)
            {
                if (column.GetStringValue(this.GetModelObject(i)).StartsWith(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Shows the row's values again after its model object changed.
        /// </summary>
        protected virtual void RefreshRow(int index)
        {
            ListViewItem fresh = this.MakeItem(this.GetModelObject(index));
            ListViewItem item = this.Items[index];
            for (int i = 0; i < item.SubItems.Count && i < fresh.SubItems.Count; i++)
            {
                item.SubItems[i].Text = fresh.SubItems[i].Text;
            }

            item.ToolTipText = fresh.ToolTipText;
        }

        protected ListViewItem MakeItem(object modelObject)
        {
            string[] texts = this.Columns.Cast<ColumnHeader>()
                .Select(c => modelObject != null && c is OLVColumn ? ((OLVColumn)c).GetStringValue(modelObject) : string.Empty)
                .ToArray();
            return new ListViewItem(texts.Length > 0 ? texts : new[] { string.Empty })
            {
                Tag = modelObject,
                ToolTipText = string.Join(" ", texts.Where(t => t.Length > 0)),
            };
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            var column = this.Columns[e.Column] as OLVColumn;
            if (column != null && column.Sortable)
            {
                this.Sort(column, column == this.SortColumn && this.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (this.CellEditActivation == CellEditActivateMode.SingleClick && e.Button == MouseButtons.Left)
            {
                this.StartCellEdit(e.Location);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (this.CellEditActivation == CellEditActivateMode.DoubleClick && e.Button == MouseButtons.Left)
            {
                this.StartCellEdit(e.Location);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            int count = this.GetItemCount();
            OLVColumn column = this.SortColumn ?? this.Columns.OfType<OLVColumn>().FirstOrDefault();
            if (e.Handled || char.IsControl(e.KeyChar) || count == 0 || column == null)
            {
                return;
            }

            DateTime now = DateTime.Now;
            this.searchText = (now - this.lastSearchKey).TotalMilliseconds > 1000 ? e.KeyChar.ToString() : this.searchText + e.KeyChar;
            this.lastSearchKey = now;
            int start = this.SelectedIndices.Count > 0 ? this.SelectedIndices[0] : 0;
            int found = this.FindMatchingRow(this.searchText, start, count - 1, column);
            if (found < 0 && start > 0)
            {
                found = this.FindMatchingRow(this.searchText, 0, start - 1, column);
            }

            if (found >= 0)
            {
                this.SelectedIndices.Clear();
                this.SelectedIndices.Add(found);
                this.EnsureVisible(found);
                e.Handled = true;
            }
        }

        private ArrayList CopyObjects()
        {
            var list = new ArrayList();
            if (this.objects != null)
            {
                list.AddRange(this.objects.Cast<object>().ToArray());
            }

            return list;
        }

        /// <summary>
        /// Opens an editor on the editable cell under the point: a text box with the cell text,
        /// unless a CellEditStarting handler puts another control in its place or cancels.
        /// </summary>
        private void StartCellEdit(Point location)
        {
            // Without full-row selection only the first column hits the row.
            ListViewItem item = this.GetItemAt(location.X, location.Y) ?? this.GetItemAt(0, location.Y);
            if (item == null)
            {
                return;
            }

            int row = item.Index;
            Rectangle rowBounds = this.GetItemRect(row);
            int x = rowBounds.X;
            foreach (ColumnHeader header in this.Columns.Cast<ColumnHeader>().OrderBy(c => c.DisplayIndex))
            {
                if (location.X >= x && location.X < x + header.Width)
                {
                    var column = header as OLVColumn;
                    if (column == null || !column.IsEditable)
                    {
                        return;
                    }

                    object model = this.GetModelObject(row);
                    var cell = new Rectangle(x, rowBounds.Y, header.Width, rowBounds.Height);
                    var box = new TextBox { Text = column.GetStringValue(model), Bounds = cell, Font = this.Font };
                    var args = new CellEditEventArgs(column, box, cell, model, row, column.GetValue(model));
                    this.CellEditStarting?.Invoke(this, args);
                    if (args.Control != box)
                    {
                        box.Dispose();
                    }

                    if (args.Cancel || args.Control == null)
                    {
                        args.Control?.Dispose();
                        return;
                    }

                    this.editing = args;
                    this.Controls.Add(args.Control);
                    args.Control.KeyDown += this.Editor_KeyDown;
                    args.Control.Leave += this.Editor_Leave;
                    args.Control.Focus();
                    (args.Control as TextBox)?.SelectAll();
                    return;
                }

                x += header.Width;
            }
        }

        /// <summary>
        /// Closes the editor. Unless cancelled, NewValue is read from it, CellEditFinishing may
        /// change or cancel it, and it is stored in the row object through the column.
        /// </summary>
        private void FinishCellEdit(bool cancel)
        {
            CellEditEventArgs args = this.editing;
            if (args == null)
            {
                return;
            }

            this.editing = null;
            Control control = args.Control;
            if (!cancel)
            {
                var box = control as TextBox;
                var combo = control as ComboBox;
                args.NewValue = box != null ? box.Text : combo != null ? combo.SelectedItem : control.Text;
            }

            args.Cancel = cancel;
            this.CellEditFinishing?.Invoke(this, args);
            if (!args.Cancel)
            {
                args.Column.PutValue(args.RowObject, args.NewValue);
                this.RefreshRow(args.RowIndex);
            }

            control.KeyDown -= this.Editor_KeyDown;
            control.Leave -= this.Editor_Leave;
            this.Controls.Remove(control);
            control.Dispose();
            this.Focus();
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                this.FinishCellEdit(e.KeyCode == Keys.Escape);
            }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            this.FinishCellEdit(false);
        }

        /// <summary>
        /// Orders cell values: nulls first, then by IComparable when both are of one type, else
        /// by their text.
        /// </summary>
        private sealed class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                {
                    return x == null ? (y == null ? 0 : -1) : 1;
                }

                var comparable = x as IComparable;
                if (comparable != null && x.GetType() == y.GetType())
                {
                    return comparable.CompareTo(y);
                }

                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }
    }
}
