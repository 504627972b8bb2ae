using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BrightIdeasSoftware;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Lists the drive's profile parameters (ID, name, value, units, description) in a virtual
    /// table whose shown rows are read from the drive and refreshed every second. The filter box
    /// keeps the rows whose ID, name or description holds its text; a column header sorts; a
    /// double click on a value edits it: a list for enumerated values, the element table for
    /// arrays, text otherwise.
    /// </summary>
    public class ParameterAccessPage : Page
    {
        private VirtualObjectListView parameterListView;
        private OLVColumn columnId;
        private OLVColumn columnName;
        private OLVColumn columnValue;
        private OLVColumn columnUnits;
        private OLVColumn columnDescription;
        private TextBox textBoxFilter;
        private ParameterTableDataSource dataSource;

        public ParameterAccessPage()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            var source = new ParameterTableDataSource(this.parameterListView, this.Drive) { ApplyProfileScaling = true };
            source.ParameterAvailable += this.DataSource_ParameterAvailable;
            source.OnDataRefreshed += this.DataSource_OnDataRefreshed;
            this.Invoke((MethodInvoker)delegate
            {
                this.dataSource = source;
                this.parameterListView.VirtualListDataSource = source;
            });
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            this.ReadShownRows();
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);
            if (this.dataSource != null)
            {
                this.dataSource.ParameterAvailable -= this.DataSource_ParameterAvailable;
                this.dataSource.OnDataRefreshed -= this.DataSource_OnDataRefreshed;
                // The list lets go of the source first, so no later paint asks its stopped timer.
                this.parameterListView.VirtualListDataSource = null;
                this.dataSource.Abort();
            }
        }

        /// <summary>
        /// Asks the data source for the rows in view.
        /// </summary>
        private void ReadShownRows()
        {
            int count = this.parameterListView.GetItemCount();
            if (this.dataSource == null || count == 0)
            {
                return;
            }

            int first = this.parameterListView.TopItem == null ? 0 : this.parameterListView.TopItem.Index;
            int rowHeight = Math.Max(1, this.parameterListView.GetItemRect(first).Height);
            int last = Math.Min(count - 1, first + (this.parameterListView.ClientSize.Height / rowHeight) + 1);
            this.dataSource.PrepareCache(first, last);
        }

        private void DataSource_ParameterAvailable(object sender, ParameterAvailableEventArgs e)
        {
            this.BeginInvoke(new Action(() => this.parameterListView.Invalidate()));
        }

        private void DataSource_OnDataRefreshed(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(this.ReadShownRows));
        }

        private void TextBoxFilter_TextChanged(object sender, EventArgs e)
        {
            var text = this.textBoxFilter.Text.Trim();
            this.parameterListView.ModelFilter = text.Length == 0 ? null : new TextFilter(text);
            this.dataSource.RefreshVisible();
            this.ReadShownRows();
        }

        private void ParameterListView_CellEditStarting(object sender, CellEditEventArgs e)
        {
            var info = e.RowObject as ParameterTableInfo;
            if (info == null || info.DeviceParameter.IsReadOnly)
            {
                e.Cancel = true;
                return;
            }

            var type = info.DeviceParameter.ParameterType;
            if (type == typeof(Enum))
            {
                e.Control = new EnumParameterCellEditor(info.DeviceParameter) { Bounds = e.CellBounds, Font = this.parameterListView.Font };
            }
            else if (type == typeof(double[]) || type == typeof(Enum[]))
            {
                // The element table writes each element it edits.
                var editor = new ArrayParameterCellEditor(this.Device, info.DeviceParameter.Name) { Location = e.CellBounds.Location, Width = Math.Max(e.CellBounds.Width, 200) };
                e.Control = editor;
                editor.Resize();
            }
        }

        private void ParameterListView_CellEditFinishing(object sender, CellEditEventArgs e)
        {
            var info = e.RowObject as ParameterTableInfo;
            if (e.Cancel || info == null)
            {
                return;
            }

            var parameter = info.DeviceParameter;
            if (parameter.ParameterType == typeof(double[]) || parameter.ParameterType == typeof(Enum[]))
            {
                // Already written element by element; the row shows what the drive holds.
                this.dataSource.UpdateParameter(info);
                e.NewValue = info.Value;
                return;
            }

            object value = e.NewValue is ComboBoxItem ? ((ComboBoxItem)e.NewValue).Key : e.NewValue;
            if (parameter.ParameterType == typeof(double))
            {
                double number;
                if (!double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    e.Cancel = true;
                    return;
                }

                value = number;
            }
            else if (parameter.ParameterType == typeof(bool))
            {
                bool flag;
                if (!bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out flag))
                {
                    e.Cancel = true;
                    return;
                }

                value = flag;
            }

            info.Value = value;
            this.dataSource.SaveParameter(info);
            this.dataSource.UpdateParameter(info);
            e.NewValue = info.Value;
        }

        private void InitializeComponent()
        {
            this.parameterListView = new VirtualObjectListView();
            this.columnId = new OLVColumn { AspectName = "DeviceParameter.Identifier", Text = "ID", Width = 90, Sortable = true };
            this.columnName = new OLVColumn { AspectName = "Name", Text = "Name", Width = 220, Sortable = true };
            this.columnValue = new OLVColumn { AspectName = "Value", Text = "Value", Width = 160, Sortable = true, IsEditable = true };
            this.columnUnits = new OLVColumn { AspectName = "Units", Text = "Units", Width = 70, Sortable = true };
            this.columnDescription = new OLVColumn { AspectName = "Description", Text = "Description", Width = 300, Sortable = true };
            this.textBoxFilter = new TextBox();
            var labelFilter = new Label();
            var panelFilter = new Panel();
            this.SuspendLayout();

            labelFilter.AutoSize = true;
            labelFilter.Location = new Point(3, 9);
            labelFilter.Text = Properties.Resources.FilterLabel;

            this.textBoxFilter.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxFilter.Location = new Point(60, 6);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new Size(710, 20);
            this.textBoxFilter.TextChanged += this.TextBoxFilter_TextChanged;

            panelFilter.Controls.Add(labelFilter);
            panelFilter.Controls.Add(this.textBoxFilter);
            panelFilter.Dock = DockStyle.Top;
            panelFilter.Height = 32;

            this.parameterListView.AllColumns.AddRange(new[] { this.columnId, this.columnName, this.columnValue, this.columnUnits, this.columnDescription });
            this.parameterListView.Columns.AddRange(new ColumnHeader[] { this.columnId, this.columnName, this.columnValue, this.columnUnits, this.columnDescription });
            this.parameterListView.CellEditActivation = ObjectListView.CellEditActivateMode.DoubleClick;
            this.parameterListView.Dock = DockStyle.Fill;
            this.parameterListView.Name = "parameterListView";
            this.parameterListView.CellEditStarting += this.ParameterListView_CellEditStarting;
            this.parameterListView.CellEditFinishing += this.ParameterListView_CellEditFinishing;

            this.Controls.Add(this.parameterListView);
            this.Controls.Add(panelFilter);
            this.Name = "ParameterAccessPage";
            this.Size = new Size(783, 650);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keeps the rows whose ID, name or description holds the text, ignoring case.
        /// </summary>
        private class TextFilter : IModelFilter
        {
            private readonly string text;

            public TextFilter(string text)
            {
                this.text = text;
            }

            public bool Filter(object modelObject)
            {
                var info = modelObject as TableInfo;
                return info != null && Array.Exists(
                    new[] { info.ID, info.Name, info.Description },
                    x => x != null && x.IndexOf(this.text, StringComparison.CurrentCultureIgnoreCase) >= 0);
            }
        }
    }
}
