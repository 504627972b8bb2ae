/*
 * Shows the measurement service's LegacyMeasurements list in a grid and lets the user add, remove
 * and adjust those measurements. The constructor reads the display type, builds the designer
 * controls and then calls InitList, which binds the grid to the list and adds the columns.
 * Dropping a characteristic tree node adds a new measurement item to the list. Pressing the left
 * mouse button on a row starts a drag that carries that row's item. Each time the current cell
 * changes, the Event choices and the toolbar's array-index combo boxes are rebuilt for the current
 * row's item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Common.Presentation.Views;

namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MeasurementListWindow : BaseWindow
    {
#region Fields (8)
        /// <summary>
        /// Holds LegacyMeasurements, which is both the grid's data source and the target of drops;
        /// grid row indices are used directly as indices into this list.
        /// </summary>
        readonly IMeasurementService measurementService;
        /// <summary>
        /// The column fields are kept so that handlers can recognise a column by reference, as
        /// CurrentCellChanged and MouseDown do with columnEvent.
        /// </summary>
        DataGridViewTextBoxColumn columnDevice;
        DataGridViewTextBoxColumn columnName;
        DataGridViewComboBoxColumn columnEvent;
        DataGridViewTextBoxColumn columnArrayIndex;
        DataGridViewTextBoxColumn columnSampleRate;
        DataGridViewCheckBoxColumn columnEnable;
        /// <summary>
        /// Read once in the constructor; each dropped item gets DisplayPhysical set from it, so
        /// items added earlier keep the value they were created with.
        /// </summary>
        Foundation.DisplayType displayType;
#endregion Fields

#region Constructors (1)

        /// <summary>
        /// With Export and CreationPolicy.NonShared, MEF builds a new window for each import and
        /// supplies both services through this constructor.
        /// </summary>
        [ImportingConstructor]
        public MeasurementListWindow(
            IMeasurementService measurementService,
            Foundation.IDisplayTypeProvider displayTypeProvider)
        {
          this.measurementService = measurementService;
          this.displayType = displayTypeProvider.DisplayType;
          // InitializeComponent must run before InitList, because InitList uses dataGridView1,
          // which is created there.
          InitializeComponent();
          InitList();
          FormClosing += (s,e) => { dataGridView1.DataSource = null; }; // Avoid refreshing after form is closed
        }

#endregion Constructors

#region Methods (7)

// Public Methods (2) 

        public void InitList()
        {
            // With column generation off, only the six columns added below appear, each bound to
            // its item property through DataPropertyName.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = this.measurementService.LegacyMeasurements;

            columnDevice = new DataGridViewTextBoxColumn();
            columnDevice.Name = "Device";
            columnDevice.DataPropertyName = "device";
            columnDevice.ValueType = typeof(string);
            columnDevice.ReadOnly = false;
            dataGridView1.Columns.Add(columnDevice);

            columnName = new DataGridViewTextBoxColumn();
            columnName.Name = "Signal";
            // The Authority setting picks which item property the Signal column shows:
            // ProfileDisplayName when it equals 32768, display_name for any other value.
            if (Properties.Settings.Default.Authority == 32768)
            {
                columnName.DataPropertyName = "ProfileDisplayName";
            }
            else
            {
                columnName.DataPropertyName = "display_name";
            }
            columnName.ReadOnly = false;
            columnName.Width = 200;
            // Fill mode makes the Signal column take up the width the other columns leave free, so
            // it grows and shrinks with the window.
            columnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columnName.ValueType = typeof(string);
            dataGridView1.Columns.Add(columnName);

            columnEvent = new DataGridViewComboBoxColumn();
            columnEvent.Name = "Event";
            columnEvent.DataPropertyName = "eventName";
            columnEvent.ReadOnly = false;
            // These are the initial choices. Moving onto an Event cell replaces that cell's choices
            // with the row device's own events.
            columnEvent.Items.Add("On Start");
            columnEvent.Items.Add("On Stop");
            columnEvent.Items.Add("Polling");
            columnEvent.Items.Add("Task_0");
            columnEvent.Items.Add("Task_1");
            columnEvent.Items.Add("Task_2");
            columnEvent.Items.Add("Task_3");
            columnEvent.Items.Add("Task_4");
            columnEvent.Items.Add("Task_5");
            columnEvent.ValueMember = "eventName";
            columnEvent.DisplayMember = "eventName";
            
            dataGridView1.Columns.Add(columnEvent);

            columnArrayIndex = new DataGridViewTextBoxColumn();
            columnArrayIndex.Name = "Array Index";
            // The index is not typed into the grid; it is changed through the toolbar combo boxes,
            // which CurrentCellChanged binds to the item's index properties.
            columnArrayIndex.ReadOnly = true;
            columnArrayIndex.DataPropertyName = "indexString";
            dataGridView1.Columns.Add(columnArrayIndex);

            columnSampleRate = new DataGridViewTextBoxColumn();
            columnSampleRate.Name = "Sample Rate";
            columnSampleRate.ReadOnly = false;
            columnSampleRate.DataPropertyName = "sampleRate";
            dataGridView1.Columns.Add(columnSampleRate);

            columnEnable = new DataGridViewCheckBoxColumn();
            columnEnable.Name = "Enable";
            columnEnable.ReadOnly = false;
            columnEnable.DataPropertyName = "isEnabled";
            dataGridView1.Columns.Add(columnEnable);           

            // Subscribed here rather than in the designer; this handler rebuilds the Event choices
            // and the index toolbar each time the current cell moves.
            dataGridView1.CurrentCellChanged += new EventHandler(DataGridView1_CurrentCellChanged);
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.AutoResizeColumns();

            // add deleting function
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.DataGridView1_UserDeletingRow);
        }

        /// <summary>
        /// Returns true and sets the Copy effect only when the drag data holds a
        /// LORREVEX_TreeNodeObject whose dbObject is a LORREVEX_DBCharacteristic; any other data
        /// gets the None effect and false.
        /// </summary>
        public static bool DragDroppable(DragEventArgs e)
        {
            var node = (LORREVEX_TreeNodeObject)e.Data.GetData(typeof(LORREVEX_TreeNodeObject));
            if (node != null)
            {
                if (node.dbObject is LORREVEX.DB.LORREVEX_DBCharacteristic)
                {
                    e.Effect = DragDropEffects.Copy;
                    return true;
                }
            }
            e.Effect = DragDropEffects.None;
            return false;
        }

        /// <summary>
        /// Delete on the bound item decides the outcome: when it returns false the event is
        /// cancelled and the row stays in both the grid and the list.
        /// </summary>
        private void DataGridView1_UserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e)
        {
            if (!(e.Row.DataBoundItem as LORREVEX.RT.LORREVEX_RTMeasurementItem).Delete())
            {
                e.Cancel = true;     
            }
        }

        /// <summary>
        /// Runs on every move of the current cell, including moves made in code, and does nothing
        /// when there is no current cell.
        /// </summary>
        private void DataGridView1_CurrentCellChanged(object sender, System.EventArgs e)
        {
            if (sender is DataGridView)
            {
                DataGridView dataGridView = (sender as DataGridView);
                if (dataGridView.CurrentCell != null)
                {
                    // Add list for event column
                    if (dataGridView.Columns[dataGridView.CurrentCell.ColumnIndex] == columnEvent)
                    {
                        // Replaces the current cell's copy of the fixed list built in InitList with
                        // this device's event names, so the choices offered depend on the current
                        // row's device.
                        DataGridViewComboBoxCell eventCell = (DataGridViewComboBoxCell)dataGridView.CurrentCell;
                        // Only this cell's Items are replaced, so each Event cell keeps the last
                        // list it was given until it becomes current again.
                        eventCell.Items.Clear();
                        // The grid row index is used directly as the list index to reach the row's
                        // device events.
                        var devEvents = measurementService.LegacyMeasurements[dataGridView.CurrentCell.RowIndex].RtCharacteristic.rtDevice.dbDevice.dbEvents;

                        foreach (LORREVEX.DB.LORREVEX_DBEvent eve in devEvents)
                        {
                            eventCell.Items.Add(eve.name);
                        }
                    }

                    // Every toolbar item is hidden and every SelectedIndex binding removed first,
                    // so no combo box stays bound to the item of the previous row; the visible
                    // ones are bound again below.
                    foreach (ToolStripItem itemX in toolStrip2.Items)
                    {
                        itemX.Visible = false;
                        ToolStripComboBox comboBoxIdx = itemX as ToolStripComboBox;

                        if (comboBoxIdx != null)
                        {
                            // Bindings are collected first and removed afterwards, so the
                            // collection is not changed while the loop is enumerating it.
                            List<Binding> deletedBindings = new List<Binding>();
                            foreach (Binding itemBinding in comboBoxIdx.ComboBox.DataBindings)
                            {
                                if (itemBinding.PropertyName == "SelectedIndex")
                                {
                                    deletedBindings.Add(itemBinding);
                                }
                            }
                            foreach (Binding iteItemBinding in deletedBindings)
                            {
                                comboBoxIdx.ComboBox.DataBindings.Remove(iteItemBinding);
                            }
                        }
                    }
                    
                    LORREVEX.RT.LORREVEX_RTMeasurementItem dataGridRtMeasurementItem = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].DataBoundItem as LORREVEX.RT.LORREVEX_RTMeasurementItem;

                    // Each dimension's controls appear only if every earlier dimension is larger
                    // than 1; for example NumX=4, NumY=3, NumZ=1 shows X with items 0–3 and Y with
                    // items 0–2, and leaves Z, 4 and 5 hidden.
                    if (dataGridRtMeasurementItem != null  && dataGridRtMeasurementItem.RtCharacteristic.NumX > 1)
                    {
                        tslX.Visible = true;
                        tscbX.Visible = true;
                        if (dataGridRtMeasurementItem.RtCharacteristic.NumY > 1)
                        {
                            tslY.Visible = true;
                            tscbY.Visible = true;
                            tssY.Visible = true;
                            if (dataGridRtMeasurementItem.RtCharacteristic.NumZ > 1)
                            {
                                tslZ.Visible = true;
                                tscbZ.Visible = true;
                                tssZ.Visible = true;
                                if (dataGridRtMeasurementItem.RtCharacteristic.Num4 > 1)
                                {
                                    tsl4.Visible = true;
                                    tscb4.Visible = true;
                                    tss4.Visible = true;
                                    if (dataGridRtMeasurementItem.RtCharacteristic.Num5 > 1)
                                    {
                                        tsl5.Visible = true;
                                        tscb5.Visible = true;
                                        tss5.Visible = true;
                                        // Items are filled before the binding is added, so the
                                        // SelectedIndex pushed from Index5 falls inside 0 to
                                        // Num5-1; the same order holds for each dimension below.
                                        tscb5.ComboBox.Items.Clear();
                                        for (int i = 0; i < dataGridRtMeasurementItem.RtCharacteristic.Num5; i++)
                                        {
                                            tscb5.ComboBox.Items.Add(i);
                                        }
                                        tscb5.ComboBox.DataBindings.Add("SelectedIndex", dataGridRtMeasurementItem, "Index5");
                                    }
                                    tscb4.ComboBox.Items.Clear();
                                    for (int i = 0; i < dataGridRtMeasurementItem.RtCharacteristic.Num4; i++)
                                    {
                                        tscb4.ComboBox.Items.Add(i);
                                    }
                                    tscb4.ComboBox.DataBindings.Add("SelectedIndex", dataGridRtMeasurementItem, "Index4");
                                }
                                tscbZ.ComboBox.Items.Clear();
                                for (int i = 0; i < dataGridRtMeasurementItem.RtCharacteristic.NumZ; i++)
                                {
                                    tscbZ.ComboBox.Items.Add(i);
                                }
                                tscbZ.ComboBox.DataBindings.Add("SelectedIndex", dataGridRtMeasurementItem, "IndexZ");
                            }
                            tscbY.ComboBox.Items.Clear();
                            for (int i = 0; i < dataGridRtMeasurementItem.RtCharacteristic.NumY; i++)
                            {
                                tscbY.ComboBox.Items.Add(i);
                            }
                            tscbY.ComboBox.DataBindings.Add("SelectedIndex", dataGridRtMeasurementItem, "IndexY");
                        }
                        // X is filled last, after all the inner dimensions, and has no separator
                        // because it is the first item on the toolbar.
                        tscbX.ComboBox.Items.Clear();
                        for (int i = 0; i < dataGridRtMeasurementItem.RtCharacteristic.NumX; i++)
                        {
                            tscbX.ComboBox.Items.Add(i);
                        }
                        tscbX.ComboBox.DataBindings.Add("SelectedIndex", dataGridRtMeasurementItem, "IndexX");
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the drag effect; the returned bool is not used here.
        /// </summary>
        private void Form_DragOver(object sender, DragEventArgs e)
        {
            DragDroppable(e);
        }

        private void Form_DragDrop(object sender, DragEventArgs e)
        {
            // The node is read again here, as DragDroppable reads it, and the drop adds nothing
            // unless its dbObject is a characteristic.
            var node = (LORREVEX_TreeNodeObject)e.Data.GetData(typeof(LORREVEX_TreeNodeObject));
            LORREVEX.DB.LORREVEX_DBCharacteristic Char = node.dbObject as LORREVEX.DB.LORREVEX_DBCharacteristic;
            if (Char != null)
            {
                // The runtime characteristic is looked up by the characteristic's name in its
                // device's rtCharacteristics and wrapped in a new measurement item.
                var measurement = new LORREVEX.RT.LORREVEX_RTMeasurementItem(Char.DbDevice.rtDevice.rtCharacteristics[Char.name]);
                measurement.DisplayPhysical = displayType == Foundation.DisplayType.Physical;
                // Adding the item to the bound list is what makes the new row appear in the grid;
                // no grid row is added directly.
                this.measurementService.LegacyMeasurements.Add(measurement);
            }
        }

        /// <summary>
        /// A left press on a data row starts a Copy drag carrying that row's item; header clicks
        /// (row index −1) and Event column clicks start no drag.
        /// </summary>
        private void DataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var hit = dataGridView1.HitTest(e.X, e.Y);
                if (hit.RowIndex >= 0 && hit.ColumnIndex != columnEvent.Index)
                {
                    LORREVEX.RT.LORREVEX_RTMeasurementItem item;
                    // Any exception from the list lookup turns into a null item, and no drag
                    // starts for it.
                    try { item = measurementService.LegacyMeasurements[hit.RowIndex]; } catch { item = null; }

                    if (item != null)
                        dataGridView1.DoDragDrop(item, DragDropEffects.Copy);
                }
            }
        }
#endregion Methods
    }
}
