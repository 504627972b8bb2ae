namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System.Drawing;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Advanced.Presentation.Controls;
    using BelbeZa.MotionBench.Foundation;
    using CommonServiceLocator;
    using LORREVEX.DB;
    using LORREVEX.RT;

    /// <summary>
    /// Shows a database object's properties. For a characteristic of a connected device it also
    /// edits the value on the device (a DataViewElement: formats, step keys, previous values,
    /// reset), unless it is shown read-only.
    /// </summary>
    public class Form_EditCharacteristic : Form
    {
        private readonly PropertyGrid propertyGrid;
        private readonly Button buttonClose;

        public Form_EditCharacteristic()
        {
            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            this.buttonClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.buttonClose);
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(460, 420);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The value editor, when the dialog edits a value on the device.
        /// </summary>
        public DataViewElement ValueElement { get; private set; }

        public DialogResult ShowDialog(LORREVEX_DBObject dbObject, bool readOnly)
        {
            LORREVEX_DBCharacteristic characteristic = dbObject as LORREVEX_DBCharacteristic;
            this.Text = characteristic != null ? characteristic.name : dbObject.GetType().Name;
            this.propertyGrid.SelectedObject = dbObject;
            if (readOnly)
            {
                // Changes made in the grid are undone at once.
                this.propertyGrid.PropertyValueChanged += (s, e) =>
                {
                    e.ChangedItem.PropertyDescriptor.SetValue(this.propertyGrid.SelectedObject, e.OldValue);
                    this.propertyGrid.Refresh();
                };
            }
            else if (characteristic != null && characteristic.DbDevice.rtDevice != null)
            {
                LORREVEX_RTCharacteristic rtCharacteristic = characteristic.DbDevice.rtDevice.rtCharacteristics[characteristic.name];
                if (rtCharacteristic != null)
                {
                    this.ValueElement = new DataViewElement(rtCharacteristic, ServiceLocator.Current.GetInstance<IDisplayTypeProvider>());
                    this.ValueElement.Dock = DockStyle.Top;
                    this.ValueElement.OnFitColumns += (s, e) => this.ValueElement.NameLabel.Width = this.ValueElement.NameLabel.PreferredWidth;
                    this.ValueElement.NameLabel.Width = this.ValueElement.NameLabel.PreferredWidth;
                    this.Controls.Add(this.ValueElement);
                    this.ActiveControl = this.ValueElement.ValueControl;
                }
            }

            return this.ShowDialog();
        }
    }
}
