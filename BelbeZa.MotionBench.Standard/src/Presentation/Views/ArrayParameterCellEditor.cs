/*
 * Shows one array-valued device parameter as an editable two-column list of index and value,
 * reading the whole array once when built and writing back single elements as cells are edited.
 * The constructor taking a device and name reads through InitList, filling dataList, which is
 * bound to the list view; Resize then fits height and column widths to the loaded rows.
 * CellEditStarting supplies an enum editor for enum elements, and CellEditFinishing writes the
 * edited element through a fresh writer addressed by parameter name and element index. Both
 * handlers use the device and parameterName set by that constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BrightIdeasSoftware;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class ArrayParameterCellEditor : UserControl
    {
        #region Private fields
        private string parameterName;
        private Device device;
        private class ArrayData
        {
            public int Index { get; set; }
            public object Value { get; set; }
        }
        /// <summary>
        /// One entry per array element, in array order; Index is the element position later used to
        /// address the single element when writing back.
        /// </summary>
        List<ArrayData> dataList = new List<ArrayData>();
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayParameterCellEditor"/> class.
        /// </summary>
        public ArrayParameterCellEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the parameter immediately; if the read fails, the list stays unbound and empty.
        /// </summary>
        public ArrayParameterCellEditor(Device device, string parameterName)
            : this()
        {
            this.device = device;
            this.parameterName = parameterName;

            InitList();
        }

        /// <summary>
        /// With 1 to 14 rows the height fits (count + 2) row heights, e.g. 5 rows of 17 px give 119
        /// px, so no scrollbar is expected and only borders are subtracted from the width.
        /// Otherwise the height is kept and the vertical scrollbar width is subtracted too.
        /// </summary>
        public void Resize()
        {
            int totalWidth = 0;
            if(dataList.Count > 0 && dataList.Count < 15 && this.parameterList.GetItemCount() > 0)
            {
                int totalHeight = (dataList.Count + 2) * parameterList.GetItemRect(0).Height;
                this.Size = new Size(this.Size.Width, totalHeight);
                totalWidth = this.Width - (SystemInformation.BorderSize.Width * 2 + SystemInformation.Border3DSize.Width * 2);
            } else {
                totalWidth = this.Width - (SystemInformation.VerticalScrollBarWidth + SystemInformation.BorderSize.Width * 2 + SystemInformation.Border3DSize.Width * 2);
            }
            // Columns split 20/80 of the usable width, e.g. 225 px gives 45 and 180 px.
            this.parameterList.Columns[0].Width = (int)(0.20 * totalWidth);
            this.parameterList.Columns[1].Width = (int)(0.80 * totalWidth);
        }

        private void InitList()
        {
            using (IParameterReader reader = this.device.CreateReader())
            {
                DeviceParameter parameter = new DeviceParameter(new Parameter(parameterName), device);
                if (reader.Read(parameter))
                {
                    // Only double arrays and enum arrays produce rows; any other array type binds
                    // an empty list.
                    if (parameter.ParameterType == typeof(double[]))
                    {
                        double[] items = (double[])parameter.Value;
                        int index = 0;
                        foreach (var item in items)
                        {
                            dataList.Add(new ArrayData
                            {
                                Index = (index++),
                                Value = item
                            });
                        }
                    }
                    else if (parameter.ParameterType == typeof(System.Enum[]))
                    {
                        // Enum arrays arrive as string values, so those rows hold the names as
                        // strings.
                        string[] items = (string[])parameter.Value;
                        int index = 0;
                        foreach (var item in items)
                        {
                            dataList.Add(new ArrayData
                            {
                                Index = (index++),
                                Value = item
                            });
                        }
                    }

                    this.parameterList.SetObjects(dataList);
                }
            }
        }
        private void parameterList_CellEditFinishing(object sender, CellEditEventArgs e)
        {
            ArrayData data = e.RowObject as ArrayData;
            if (data != null)
            {
                // The element's type decides the branch: Enum or double, taken from the indexed
                // parameter rather than the array.
                DeviceParameter parameter = new DeviceParameter(new Parameter(parameterName, data.Index), device);

                using (IParameterWriter writer = device.CreateWriter())
                {
                    if(parameter.ParameterType == typeof(Enum))
                    {
                        EnumParameterCellEditor editor = e.Control as EnumParameterCellEditor;
                        if (editor != null && editor.SelectedItem != null)
                        {
                            data.Value = editor.SelectedItem;
                            parameter.Value = editor.SelectedItem;
                            writer.Write(parameter);
                            // Setting NewValue makes the list show the chosen item instead of
                            // whatever the editor control reported.
                            e.NewValue = editor.SelectedItem;
                        }
                    }
                    else if (parameter.ParameterType == typeof(double))
                    {
                        // A null NewValue means nothing was entered, so no write happens.
                        if (e.NewValue != null && data.Value != e.NewValue)
                        {
                            // The editor hands in either a double or a string. If a string does not
                            // parse as a double, nothing is stored or written.
                            if (e.NewValue is double val || double.TryParse(e.NewValue as string, out val))
                            {
                                data.Value = val;
                                parameter.Value = val;
                                writer.Write(parameter);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only enum elements get a custom editor sized and styled to the cell; other elements keep
        /// the list view's default editor.
        /// </summary>
        private void parameterList_CellEditStarting(object sender, CellEditEventArgs e)
        {
            ArrayData data = e.RowObject as ArrayData;
            if (data != null)
            {
                DeviceParameter parameter = new DeviceParameter(new Parameter(parameterName, data.Index), device);
                // Seeds the editor's parameter with the row's current value, so it opens on the
                // present selection.
                parameter.Value = data.Value;
                if (parameter.ParameterType == typeof(Enum))
                {
                    EnumParameterCellEditor editor = new EnumParameterCellEditor(parameter);
                    editor.Bounds = e.CellBounds;
                    editor.Font = ((ObjectListView)sender).Font;
                    e.Control = editor;
                }
            }
        }
    }
}
