// Stand-in for small BrightIdeasSoftware types (ObjectListView, not served as a package): model
// filters, cell edit event data, the combo box item and the image renderer.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>
    /// Decides, object by object, which rows a list shows.
    /// </summary>
    public interface IModelFilter
    {
        bool Filter(object modelObject);
    }

    /// <summary>
    /// A filter over the whole list, handed to a virtual list data source with the model filter.
    /// </summary>
    public interface IListFilter
    {
    }

    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);

    /// <summary>
    /// Data of CellEditStarting (where Control may be replaced by another editor, placed at
    /// CellBounds) and CellEditFinishing (where NewValue, read from the editor, may be replaced
    /// before it is stored in the row object; Cancel stores nothing).
    /// </summary>
    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(OLVColumn column, Control control, Rectangle cellBounds, object rowObject, int rowIndex, object value)
        {
            this.Column = column;
            this.Control = control;
            this.CellBounds = cellBounds;
            this.RowObject = rowObject;
            this.RowIndex = rowIndex;
            this.Value = value;
            this.NewValue = value;
        }

        public bool Cancel { get; set; }

        public OLVColumn Column { get; private set; }

        public Control Control { get; set; }

        public Rectangle CellBounds { get; private set; }

        public object RowObject { get; private set; }

        public int RowIndex { get; private set; }

        public object Value { get; private set; }

        public object NewValue { get; set; }
    }

    /// <summary>
    /// An item of an editing combo box: a key with the text shown for it.
    /// </summary>
    public class ComboBoxItem
    {
        private readonly string description;

        public ComboBoxItem(object key, string description)
        {
            this.Key = key;
            this.description = description;
        }

        public object Key { get; private set; }

        public override string ToString()
        {
            return this.description;
        }
    }

    /// <summary>
    /// Created by a designer file and never attached to a column, so nothing is drawn with it.
    /// </summary>
    public class MappedImageRenderer
    {
    }
}
