namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using BelbeZa.MotionBench.Advanced.Presentation.Controls;
    using BelbeZa.MotionBench.Common.Presentation.Views;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Foundation;
    using LORREVEX.DB;
    using LORREVEX.RT;

    /// <summary>
    /// Edits characteristic values on their devices, one row (DataViewElement) per element.
    /// Characteristics are dropped on it from the parameter explorer, rows are dragged from one
    /// calibration window to another. In the array view (all elements of one array, opened from
    /// a row's "Expand array") a curve over the elements is edited too: the curve spans the
    /// characteristic's limits, and "Write Curve" writes its values at the elements.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CalibrationWindow : BaseWindow
    {
        private readonly IDeviceService deviceService;
        private readonly IDisplayTypeProvider displayTypeProvider;
        private readonly List<DataViewElement> elements = new List<DataViewElement>();
        private readonly Panel panelElements;
        private readonly Panel panelCurve;
        private readonly CurveCalibrationControl curve;
        private DataViewElement.ViewType viewType;
        private DataViewElement selected;

        [ImportingConstructor]
        public CalibrationWindow(IDeviceService deviceService, IDisplayTypeProvider displayTypeProvider)
        {
            this.deviceService = deviceService;
            this.displayTypeProvider = displayTypeProvider;
            this.MissingDataList = new List<XmlNode>();

            this.Text = "Calibration";
            this.ClientSize = new Size(560, 300);
            this.panelElements = new Panel { Dock = DockStyle.Fill, AutoScroll = true };

            this.curve = new CurveCalibrationControl { Dock = DockStyle.Fill };
            ToolStrip curveStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            curveStrip.Items.Add(new ToolStripButton("Read Curve", null, (s, e) => this.LoadCurve()));
            curveStrip.Items.Add(new ToolStripButton("Write Curve", null, (s, e) => this.WriteCurve()));
            curveStrip.Items.Add(new ToolStripButton("Clear", null, this.curve.Button_clear_click));
            this.panelCurve = new Panel { Dock = DockStyle.Top, Height = 330, Visible = false };
            this.panelCurve.Controls.Add(this.curve);
            this.panelCurve.Controls.Add(curveStrip);

            this.Controls.Add(this.panelElements);
            this.Controls.Add(new Splitter { Dock = DockStyle.Top });
            this.Controls.Add(this.panelCurve);

            this.IsDroppable = true;
            this.DragOver += (s, e) => DragDroppable(e);
            this.DragDrop += this.Form_DragDrop;
        }

        /// <summary>
        /// FullView: rows of any characteristics; ArrayElementsView: the elements of one array,
        /// with the curve.
        /// </summary>
        public DataViewElement.ViewType ViewType
        {
            get
            {
                return this.viewType;
            }

            set
            {
                this.viewType = value;
                this.panelCurve.Visible = value == DataViewElement.ViewType.ArrayElementsView;
                if (value == DataViewElement.ViewType.ArrayElementsView)
                {
                    // Room for the curve above the rows.
                    this.ClientSize = new Size(this.ClientSize.Width, this.panelCurve.Height + 250);
                }

                foreach (DataViewElement element in this.elements)
                {
                    element.ArrayView = value == DataViewElement.ViewType.ArrayElementsView;
                }
            }
        }

        /// <summary>
        /// Whether characteristics and rows may be dropped on the window.
        /// </summary>
        public bool IsDroppable
        {
            get { return this.AllowDrop; }
            set { this.AllowDrop = value; }
        }

        /// <summary>
        /// The "item" elements LoadState could not restore, because their device or
        /// characteristic is not there.
        /// </summary>
        public List<XmlNode> MissingDataList { get; private set; }

        /// <summary>
        /// Accepts a row of a calibration window and a characteristic from the parameter explorer.
        /// </summary>
        public static bool DragDroppable(DragEventArgs e)
        {
            if (e.Data.GetData(typeof(DataViewElement)) is DataViewElement)
            {
                e.Effect = DragDropEffects.Move;
                return true;
            }

            LORREVEX_TreeNodeObject node = e.Data.GetData(typeof(LORREVEX_TreeNodeObject)) as LORREVEX_TreeNodeObject;
            if (node != null && node.dbObject is LORREVEX_DBCharacteristic)
            {
                e.Effect = DragDropEffects.Copy;
                return true;
            }

            e.Effect = DragDropEffects.None;
            return false;
        }

        public void Form_DragDrop(object sender, DragEventArgs e)
        {
            if (!DragDroppable(e))
            {
                return;
            }

            DataViewElement element = e.Data.GetData(typeof(DataViewElement)) as DataViewElement;
            if (element != null)
            {
                element.RemoveFromWindow();
                this.AddDataView(element);
                return;
            }

            LORREVEX_DBCharacteristic characteristic = (LORREVEX_DBCharacteristic)((LORREVEX_TreeNodeObject)e.Data.GetData(typeof(LORREVEX_TreeNodeObject))).dbObject;
            LORREVEX_RTCharacteristic rtCharacteristic = characteristic.DbDevice.rtDevice.rtCharacteristics[characteristic.name];
            if (rtCharacteristic != null)
            {
                this.AddCharacteristic(rtCharacteristic);
            }
        }

        public DataViewElement AddCharacteristic(LORREVEX_RTCharacteristic characteristic)
        {
            DataViewElement element = new DataViewElement(characteristic, this.displayTypeProvider);
            this.AddDataView(element);
            return element;
        }

        /// <summary>
        /// Adds a row for the element at index of an array. Once the last element is in, the
        /// curve shows them.
        /// </summary>
        public DataViewElement AddCharacteristic(LORREVEX_RTCharacteristic characteristic, int index)
        {
            DataViewElement element = new DataViewElement(characteristic, this.displayTypeProvider);
            element.IndexX = index;
            this.AddDataView(element);
            if (this.ViewType == DataViewElement.ViewType.ArrayElementsView && index == characteristic.NumX - 1)
            {
                this.LoadCurve();
            }

            return element;
        }

        /// <summary>
        /// Adds a row at the bottom. The window takes the row's remove, fit and drag requests.
        /// </summary>
        public void AddDataView(DataViewElement element)
        {
            element.ArrayView = this.ViewType == DataViewElement.ViewType.ArrayElementsView;
            element.Dock = DockStyle.Top;
            element.OnRemove += this.Element_OnRemove;
            element.OnFitColumns += this.Element_OnFitColumns;
            element.GotFocus += this.Element_GotFocus;
            element.MouseDown += this.Element_MouseDown;
            this.elements.Add(element);
            this.panelElements.Controls.Add(element);
            element.BringToFront();
            this.FitColumns();
        }

        /// <summary>
        /// Gives every row's name the width of the longest name.
        /// </summary>
        public void FitColumns()
        {
            if (this.elements.Count == 0)
            {
                return;
            }

            int width = Math.Max(DataViewElement.MinNameWidth, this.elements.Max(x => x.NameLabel.PreferredWidth));
            foreach (DataViewElement element in this.elements)
            {
                // A selected row's name is one pixel narrower, for its border.
                element.NameLabel.Width = element == this.selected ? width - 1 : width;
            }
        }

        public override void StoreState(XmlNode thisNode)
        {
            base.StoreState(thisNode);
            XmlElement element = thisNode.OwnerDocument.CreateElement("viewType");
            element.InnerText = this.ViewType.ToString();
            thisNode.AppendChild(element);
            element = thisNode.OwnerDocument.CreateElement("isDroppable");
            element.InnerText = this.IsDroppable.ToString();
            thisNode.AppendChild(element);

            foreach (DataViewElement row in this.elements)
            {
                XmlElement item = thisNode.OwnerDocument.CreateElement("item");
                thisNode.AppendChild(item);
                row.SaveToXML(item);
            }
        }

        /// <summary>
        /// Rebuilds the rows of the connected devices' characteristics; the others go to
        /// MissingDataList.
        /// </summary>
        public override void LoadState(XmlNode thisNode)
        {
            base.LoadState(thisNode);
            XmlNode node = thisNode.SelectSingleNode("viewType");
            if (node != null)
            {
                this.ViewType = (DataViewElement.ViewType)Enum.Parse(typeof(DataViewElement.ViewType), node.InnerText.Trim());
            }

            node = thisNode.SelectSingleNode("isDroppable");
            if (node != null)
            {
                this.IsDroppable = bool.Parse(node.InnerText.Trim());
            }

            foreach (XmlNode item in thisNode.SelectNodes("item"))
            {
                string deviceName = item.SelectSingleNode("device")?.InnerText.Trim();
                string name = item.SelectSingleNode("name")?.InnerText.Trim();
                Device device = this.deviceService.Devices.FirstOrDefault(x => x.Name == deviceName);
                LORREVEX_RTCharacteristic characteristic = device == null || name == null ? null : device.BaseDevice.rtCharacteristics[name];
                if (characteristic == null)
                {
                    this.MissingDataList.Add(item);
                    continue;
                }

                DataViewElement element = new DataViewElement(characteristic, this.displayTypeProvider);
                element.LoadFromXML(item);
                this.AddDataView(element);
            }

            if (this.ViewType == DataViewElement.ViewType.ArrayElementsView)
            {
                this.LoadCurve();
            }
        }

        /// <summary>
        /// Shows the rows' values as the curve, each between the lower (0) and upper (1) limit of
        /// its characteristic, spread evenly from left to right.
        /// </summary>
        public void LoadCurve()
        {
            if (this.elements.Count > 1)
            {
                this.curve.Load_drive_data(this.elements.Select(x => Fraction(x, x.Characteristic.GetCachedValue(new[] { x.IndexX }).Physical)).ToArray());
            }
        }

        /// <summary>
        /// Writes the curve's value at each row's place to the device, in the row's limits.
        /// </summary>
        public void WriteCurve()
        {
            if (this.elements.Count < 2)
            {
                return;
            }

            float[] places = Enumerable.Range(0, this.elements.Count).Select(i => (float)i / (this.elements.Count - 1)).ToArray();
            float[] fractions = this.curve.EvaluateAtPoint(places);
            for (int i = 0; i < this.elements.Count; i++)
            {
                if (float.IsNaN(fractions[i]))
                {
                    continue;
                }

                LORREVEX_DBCharacteristic characteristic = this.elements[i].Characteristic.dbCharacteristic;
                this.elements[i].Characteristic.GetCachedValue(new[] { this.elements[i].IndexX }).Physical =
                    characteristic.LowerLimit + (fractions[i] * (characteristic.UpperLimit - characteristic.LowerLimit));
                this.elements[i].ReadBinding();
            }
        }

        private static double Fraction(DataViewElement element, double physical)
        {
            LORREVEX_DBCharacteristic characteristic = element.Characteristic.dbCharacteristic;
            double range = characteristic.UpperLimit - characteristic.LowerLimit;
            return range == 0 ? 0 : (physical - characteristic.LowerLimit) / range;
        }

        private void Element_OnRemove(object sender, EventArgs e)
        {
            DataViewElement element = (DataViewElement)sender;
            element.OnRemove -= this.Element_OnRemove;
            element.OnFitColumns -= this.Element_OnFitColumns;
            element.GotFocus -= this.Element_GotFocus;
            element.MouseDown -= this.Element_MouseDown;
            if (element == this.selected)
            {
                element.Deselect();
                this.selected = null;
            }

            this.elements.Remove(element);
            this.panelElements.Controls.Remove(element);
        }

        private void Element_OnFitColumns(object sender, EventArgs e)
        {
            this.FitColumns();
        }

        private void Element_GotFocus(object sender, EventArgs e)
        {
            DataViewElement element = (DataViewElement)sender;
            if (element != this.selected)
            {
                this.selected?.Deselect();
                this.selected = element;
                element.Select();
            }
        }

        /// <summary>
        /// A row dragged by its name goes to another calibration window, or to the shell for a new
        /// one.
        /// </summary>
        private void Element_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.IsDroppable)
            {
                ((Control)sender).DoDragDrop(sender, DragDropEffects.Move);
            }
        }
    }
}
