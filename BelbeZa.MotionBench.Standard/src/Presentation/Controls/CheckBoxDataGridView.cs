/*
 * Makes check box columns act as a radio group. Clicking a check box cell sets every checked cell
 * in that column to false and then checks the clicked cell. Painting draws those cells as radio
 * buttons through DataGridViewRadioButtonColumn.Paint. Any click on a data cell also makes it the
 * current cell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    public class CheckBoxDataGridView : DataGridView
    {

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            
            // Header clicks carry an index of -1 and are ignored.
            if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                
                if (cell.OwningColumn is DataGridViewCheckBoxColumn)
                {
                    
                    for (int i = 0; i < RowCount; i++)
                    {
                        
                        // Only cells holding true are reset, which leaves at most one checked cell
                        // per column.
                        if (this[e.ColumnIndex, i].Value.Equals(true))
                        {
                            
                            this[e.ColumnIndex, i].Value = false;
                        }
                    }
                    
                    cell.Value = true;
                }
                CurrentCell = cell;
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            
            if(e != null && e.RowIndex > -1 && e.ColumnIndex > -1 && Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
            {
                e.PaintBackground(e.CellBounds, true);
                string s= e.Value.ToString();
                // The cast requires each check box cell value to be a bool.
                DataGridViewRadioButtonColumn.Paint(e.Graphics, e.CellBounds, (bool)e.Value);
                // Marking the event handled suppresses the default check box drawing, while the
                // base call still raises CellPainting for listeners.
                e.Handled = true;
            }
            
            base.OnCellPainting(e);
        }
    }
    
    
    public class DataGridViewRadioButtonColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// This is the glyph height in pixels, used to centre the radio button vertically.
        /// </summary>
        internal const int radioButtonSize = 14;
        
        public DataGridViewRadioButtonColumn()
        {
            // The column is read-only, so clicking it does not start text editing.
            this.ReadOnly = true;
        }

        internal static void Paint(Graphics g, Rectangle cellBounds, bool state)
        {
            cellBounds.Inflate(-1, -1);
            Brush brush = new SolidBrush(Color.White);
            g.FillRectangle(brush, cellBounds);
            // For example, a 24-pixel cell is 22 pixels high after the 1-pixel inset, and
            // (22-14)/2 = 4 shrinks it by 4 at top and bottom to a 14-pixel band.
            cellBounds.Inflate(0, -((cellBounds.Height - radioButtonSize) / 2));
            ControlPaint.DrawRadioButton(g, cellBounds, state ? ButtonState.Checked : ButtonState.Normal);
            brush.Dispose();
        }
    }
}
