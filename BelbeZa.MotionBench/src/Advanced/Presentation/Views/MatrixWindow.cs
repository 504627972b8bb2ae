namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using BelbeZa.MotionBench.Common.Presentation.Views;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Devices.Domain;
    using LORREVEX.DB;
    using LORREVEX.RT;

    /// <summary>
    /// Shows characteristics dropped from the parameter explorer as a matrix: one row per
    /// characteristic, one column per array element, physical values. A value edited in a cell
    /// is written to the device; a selection of cells copies to the clipboard as text.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MatrixWindow : BaseWindow
    {
        private readonly IDeviceService deviceService;
        private readonly DataGridView grid;

        [ImportingConstructor]
        public MatrixWindow(IDeviceService deviceService)
        {
            this.deviceService = deviceService;
            this.Text = "Matrix";
            this.ClientSize = new Size(600, 200);
            this.grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = true,
                RowHeadersVisible = false,
                ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
            };
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Parameter", HeaderText = "Parameter", ReadOnly = true, Width = 200 });
            this.grid.CellEndEdit += this.Grid_CellEndEdit;
            this.grid.UserDeletedRow += (s, e) => this.Detach((LORREVEX_RTCharacteristic)e.Row.Tag);
            this.Controls.Add(this.grid);

            this.AllowDrop = true;
            this.DragOver += (s, e) => DragDroppable(e);
            this.DragDrop += this.MatrixWindow_DragDrop;
        }

        /// <summary>
        /// Accepts a characteristic from the parameter explorer.
        /// </summary>
        public static bool DragDroppable(DragEventArgs e)
        {
            LORREVEX_TreeNodeObject node = e.Data.GetData(typeof(LORREVEX_TreeNodeObject)) as LORREVEX_TreeNodeObject;
            if (node != null && node.dbObject is LORREVEX_DBCharacteristic)
            {
                e.Effect = DragDropEffects.Copy;
                return true;
            }

            e.Effect = DragDropEffects.None;
            return false;
        }

        public void MatrixWindow_DragDrop(object sender, DragEventArgs e)
        {
            if (DragDroppable(e))
            {
                LORREVEX_DBCharacteristic characteristic = (LORREVEX_DBCharacteristic)((LORREVEX_TreeNodeObject)e.Data.GetData(typeof(LORREVEX_TreeNodeObject))).dbObject;
                LORREVEX_RTCharacteristic rtCharacteristic = characteristic.DbDevice.rtDevice.rtCharacteristics[characteristic.name];
                if (rtCharacteristic != null)
                {
                    this.AddCharacteristic(rtCharacteristic);
                }
            }
        }

        /// <summary>
        /// Adds a row with the characteristic's values, read from the device.
        /// </summary>
        public void AddCharacteristic(LORREVEX_RTCharacteristic characteristic)
        {
            for (int x = this.grid.ColumnCount - 1; x < characteristic.NumX; x++)
            {
                string header = string.Format(CultureInfo.InvariantCulture, "[{0}]", x);
                this.grid.Columns.Add(new DataGridViewTextBoxColumn { Name = header, HeaderText = header, Width = 80, SortMode = DataGridViewColumnSortMode.NotSortable });
            }

            int index = this.grid.Rows.Add();
            DataGridViewRow row = this.grid.Rows[index];
            row.Tag = characteristic;
            row.Cells[0].Value = string.Format("{0}.{1}", characteristic.rtDevice.Name, characteristic.Name);
            for (int x = characteristic.NumX + 1; x < this.grid.ColumnCount; x++)
            {
                row.Cells[x].ReadOnly = true;
            }

            characteristic.OnUpdateBinding += this.Characteristic_Updated;
            characteristic.OnValueChanged += this.Characteristic_Updated;
            try
            {
                characteristic.ReadAll();
            }
            catch (LORREVEX_RTCommsException)
            {
            }

            this.ShowValues(row);
        }

        /// <summary>
        /// Puts the selected cells on the clipboard as tab separated text.
        /// </summary>
        public void CopySelectionToClipboard()
        {
            if (this.grid.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                Clipboard.SetDataObject(this.grid.GetClipboardContent(), true);
            }
        }

        public override void StoreState(XmlNode thisNode)
        {
            base.StoreState(thisNode);
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                LORREVEX_RTCharacteristic characteristic = (LORREVEX_RTCharacteristic)row.Tag;
                XmlElement item = thisNode.OwnerDocument.CreateElement("item");
                thisNode.AppendChild(item);
                item.AppendChild(thisNode.OwnerDocument.CreateElement("device")).InnerText = characteristic.rtDevice.Name;
                item.AppendChild(thisNode.OwnerDocument.CreateElement("name")).InnerText = characteristic.Name;
            }
        }

        /// <summary>
        /// Rebuilds the rows of the connected devices' characteristics; others are left out.
        /// </summary>
        public override void LoadState(XmlNode thisNode)
        {
            base.LoadState(thisNode);
            foreach (XmlNode item in thisNode.SelectNodes("item"))
            {
                string deviceName = item.SelectSingleNode("device")?.InnerText.Trim();
                string name = item.SelectSingleNode("name")?.InnerText.Trim();
                Device device = this.deviceService.Devices.FirstOrDefault(x => x.Name == deviceName);
                LORREVEX_RTCharacteristic characteristic = device == null || name == null ? null : device.BaseDevice.rtCharacteristics[name];
                if (characteristic != null)
                {
                    this.AddCharacteristic(characteristic);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    this.Detach((LORREVEX_RTCharacteristic)row.Tag);
                }
            }

            base.Dispose(disposing);
        }

        private void Detach(LORREVEX_RTCharacteristic characteristic)
        {
            characteristic.OnUpdateBinding -= this.Characteristic_Updated;
            characteristic.OnValueChanged -= this.Characteristic_Updated;
        }

        private void Characteristic_Updated(LORREVEX_RTCharacteristic characteristic, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => this.Characteristic_Updated(characteristic, e)));
                return;
            }

            foreach (DataGridViewRow row in this.grid.Rows.Cast<DataGridViewRow>().Where(x => x.Tag == characteristic && !x.IsNewRow))
            {
                this.ShowValues(row);
            }
        }

        private void ShowValues(DataGridViewRow row)
        {
            LORREVEX_RTCharacteristic characteristic = (LORREVEX_RTCharacteristic)row.Tag;
            for (int x = 0; x < characteristic.NumX; x++)
            {
                if (!row.Cells[x + 1].IsInEditMode)
                {
                    row.Cells[x + 1].Value = characteristic.GetCachedValue(new[] { x }).ToString(LORREVEX_ValDisplayType.Physical, null);
                }
            }
        }

        /// <summary>
        /// Writes the physical value typed in a cell to its element; text that is no number puts
        /// the value back.
        /// </summary>
        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = this.grid.Rows[e.RowIndex];
            LORREVEX_RTCharacteristic characteristic = (LORREVEX_RTCharacteristic)row.Tag;
            double value;
            if (e.ColumnIndex > 0 && double.TryParse(Convert.ToString(row.Cells[e.ColumnIndex].Value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                characteristic.GetCachedValue(new[] { e.ColumnIndex - 1 }).Physical = value;
            }

            this.ShowValues(row);
        }
    }
}
