/*
 * Binds real-time measurement items to National Instruments scatter plots on a graph. Each signal
 * item owns one plot, a style and a y-axis item. It subscribes to its measurement item's colour,
 * value, buffer-clear and delete events, and appends samples to the plot when values change. Value
 * updates are marshalled through one static SynchronizationContext shared by all signal items,
 * captured the first time a measurement item is assigned. The signal list is a CollectionBase that
 * raises IBindingList change notifications and disposes items as they leave it. Axis items group
 * the signals that share one y scale and build its caption from all of them.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using BelbeZa.MotionBench.Advanced.Presentation.Windows;

using LORREVEX;
using LORREVEX.RT;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using System.Drawing;
using LORREVEX.DB;

namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    /// <summary>
    /// Ties one measurement item to one scatter plot, keeping the plot's data and colour in step
    /// with the item through the item's events.
    /// </summary>
    public class RTUIGraphSignalListItem : LORREVEX_RTObject
    {

        #region Event Handlers
        /// <summary>
        /// Applied to NiPlot by UpdatePlotStyle; it is set to null on delete, after which
        /// UpdatePlotStyle skips all style properties.
        /// </summary>
        public SignalStyle mySignalStyle;
        /// <summary>
        /// Either created by the first constructor for this signal alone, or passed in by the
        /// second constructor so several signals share one axis.
        /// </summary>
        public RTUIGraphAxisListItem YAxis { get; set; }

        private LORREVEX_RTMeasurementItem rtMeasurementItem;
        public LORREVEX_RTMeasurementItem RtMeasurementItem
        {
            get
            {
                return rtMeasurementItem;
            }
            // Detaching from the previous item must come before the field is overwritten, or the
            // old item would keep raising events into this signal. A new item takes the style's
            // colour, so the style wins over the item's own colour. Assigning null only detaches.
            set
            {
                // Context is static, so the first thread to assign any measurement item fixes it
                // for every signal item; if that thread has no context it stays null and a later
                // assignment can set it.
                if (Context == null)
                {
                    Context = SynchronizationContext.Current;
                }

                if (rtMeasurementItem != null)
                {
                    rtMeasurementItem.OnColorChange -= RtMeasurementItem_OnColorChange;
                    rtMeasurementItem.rtMeasurementItemBuffer.OnClearBuffer -= HandleBuffersReset;
                    rtMeasurementItem.OnMeasurementItemValueChanged -= MeasurementItemValueChanged;
                    rtMeasurementItem.OnDelete -= RtMeasurementItem_OnDelete;
                }
                rtMeasurementItem = value;
                if (rtMeasurementItem != null)
                {
                    rtMeasurementItem.Colour = mySignalStyle.LineColor;
                    rtMeasurementItem.OnColorChange += RtMeasurementItem_OnColorChange;
                    rtMeasurementItem.rtMeasurementItemBuffer.OnClearBuffer += HandleBuffersReset;
                    rtMeasurementItem.OnMeasurementItemValueChanged += MeasurementItemValueChanged;
                    rtMeasurementItem.OnDelete += RtMeasurementItem_OnDelete;
                }
            }
        }

        /// <summary>
        /// Order matters: removing from the list also calls Dispose, which detaches this signal's
        /// events. The axis is removed and disposed only once its last signal is gone. Then the
        /// plot is disposed and the style cleared.
        /// </summary>
        void RtMeasurementItem_OnDelete(object sender, EventArgs e)
        {
            ParentList.Remove(this);
            YAxis.signals.Remove(this);
            if (YAxis.signals.Count == 0)
            {
                YAxis.ParentList.Remove(YAxis);
                YAxis.NiYAxis.Dispose();
            }
            NiPlot.Dispose();
            mySignalStyle = null;
        }


        /// <summary>
        /// Set by RTUIGraphSignalList when the item is added or inserted, and cleared by its
        /// Remove.
        /// </summary>
        internal RTUIGraphSignalList ParentList { get; set; }

        private ScatterPlot niPlot;
        public ScatterPlot NiPlot
        {
            get
            {
                return niPlot;
            }
            // Every new plot gets the current style at once; during construction the style is
            // still null here, so only the snap and history settings are applied.
            set
            {
                niPlot = value;
                UpdatePlotStyle();
            }
        }
        /// <summary>
        /// When set, this signal is drawn against the other item's values instead of against time.
        /// </summary>
        public RTUIGraphSignalListItem rtXAxisItem;
        /// <summary>
        /// While false, ValueChanged appends nothing to the plot.
        /// </summary>
        public bool plotEnabled = true;

        /// <summary>
        /// Creates a plot and a style (a null colour is passed through to SignalStyle), attaches
        /// the measurement item, refreshes the axis caption on display-name changes and builds a
        /// private axis.
        /// </summary>
        public RTUIGraphSignalListItem(LORREVEX_RTMeasurementItem newMsmtItem, Color? color = null)
        {

            try
            {
                NiPlot = new NationalInstruments.UI.ScatterPlot();
            }
            catch { }
            // The style is built after the plot because it is given the plot instance.
            mySignalStyle = new SignalStyle(true, NiPlot, color);
            RtMeasurementItem = newMsmtItem;
            RtMeasurementItem.Display_nameChange += new EventHandler(HandleMsmtItemDisplayNameChanged);
            // The axis constructor reads RtMeasurementItem for units and name, so this must follow
            // the assignment above.
            YAxis = new RTUIGraphAxisListItem(this);
            NiPlot.YAxis = YAxis.NiYAxis;
        }

        public void HandleMsmtItemDisplayNameChanged(object sender, EventArgs e)
        {
            YAxis.UpdateCaption();
        }

        /// <summary>
        /// Joins an existing axis; AddSignal adds this signal to the axis and rebuilds the shared
        /// caption.
        /// </summary>
        public RTUIGraphSignalListItem(LORREVEX_RTMeasurementItem newMsmtItem, RTUIGraphAxisListItem yAxis)
        {
            try
            {
                NiPlot = new NationalInstruments.UI.ScatterPlot();
            }
            catch { }
            mySignalStyle = new SignalStyle(true, NiPlot, null);
            RtMeasurementItem = newMsmtItem;
            YAxis = yAxis;
            NiPlot.YAxis = yAxis.NiYAxis;
            yAxis.AddSignal(this);
        }

        /// <summary>
        /// Copies the item's new colour into the style; events from senders that are not
        /// measurement items are ignored.
        /// </summary>
        void RtMeasurementItem_OnColorChange(object sender, EventArgs e)
        {
            LORREVEX_RTMeasurementItem NewMsmtItem = sender as LORREVEX_RTMeasurementItem;
            if (NewMsmtItem != null)
            {
                mySignalStyle.LineColor = NewMsmtItem.Colour;
            }
        }

        /// <summary>
        /// Detaches the name handler, then clears RtMeasurementItem through its setter, which
        /// detaches the remaining handlers. The plot and axis are left alone. Called by the list's
        /// Remove and OnClear.
        /// </summary>
        internal void Dispose()
        {
            RtMeasurementItem.Display_nameChange -= HandleMsmtItemDisplayNameChanged;
            RtMeasurementItem = null;
        }

        #endregion

        /// <summary>
        /// HistoryCapacity caps how many points the plot retains at 65536. If any style assignment
        /// throws, the ones after it are skipped and the exception is swallowed.
        /// </summary>
        public void UpdatePlotStyle()
        {
            NiPlot.Snappable = true;
            NiPlot.HistoryCapacity = 65536;
            if (mySignalStyle != null)
            {
                try
                {
                    NiPlot.LineColor = mySignalStyle.LineColor;
                    // Writes the style colour back to the measurement item so both show the same
                    // colour.
                    RtMeasurementItem.Colour = mySignalStyle.LineColor;
                    NiPlot.LineStyle = mySignalStyle.LineStyle;
                    NiPlot.LineWidth = mySignalStyle.LineWidth;
                    NiPlot.LineStep = mySignalStyle.LineStep;
                    NiPlot.PointColor = mySignalStyle.PointColor;
                    NiPlot.PointStyle = mySignalStyle.PointStyle;
                }
                catch
                {
                }
            }
        }

        public static SynchronizationContext Context;

        /// <summary>
        /// The passed value is not used; the plotted data is read from the item's MeasurementCursor
        /// instead.
        /// </summary>
        private void ValueChanged(LORREVEX_Value newValue)
        {
            if (!plotEnabled) return;

            // XY mode: this signal supplies the Y values and rtXAxisItem the X values.
            // AlignTimeStamps pairs the two series, and nothing is appended unless both output
            // vectors come back non-null.
            if (rtXAxisItem != null)
            {
                // x0 receives the X-axis item's samples and x1 this item's own.
                var x0 = new List<BelbeZa.MotionBench.Infrastructure.RT.MeasurementSample>();
                var x1 = new List<BelbeZa.MotionBench.Infrastructure.RT.MeasurementSample>();

                rtMeasurementItem.MeasurementCursor.GetRange(x1);
                rtXAxisItem.rtMeasurementItem.MeasurementCursor.GetRange(x0);

                //
                // Re-sample the time series to make sure they are synchronized.
                //
                BelbeZa.MotionBench.Devices.Domain.MeasurementSample[] xVector = null;
                BelbeZa.MotionBench.Devices.Domain.MeasurementSample[] yVector = null;
                
                BelbeZa.MotionBench.Devices.Domain.MeasurementUtility.AlignTimeStamps(
                    x0.Select(x => new BelbeZa.MotionBench.Devices.Domain.MeasurementSample(x.Timestamp, x.Value)).ToArray(),
                    x1.Select(x => new BelbeZa.MotionBench.Devices.Domain.MeasurementSample(x.Timestamp, x.Value)).ToArray(),
                    ref xVector,
                    ref yVector
                    );


                if ((xVector != null) && (yVector != null))
                {

                    // Only the values are appended; the aligned timestamps are dropped.
                    NiPlot.PlotXYAppend(xVector.Select(x => x.Value).ToArray(), yVector.Select(y => y.Value).ToArray());
                }
            } 
            else
            {
                long[] xaxisdata;
                double[] yaxisdata;

                // Time mode: X is the timestamp in ticks and Y is the value.
                rtMeasurementItem.MeasurementCursor.GetRange(out xaxisdata, out yaxisdata);

                //
                // Plot Signals on graph
                //
                try
                {
                    var xdatasec = new double[xaxisdata.Length];
                    for (int j = 0; j < xaxisdata.Length; j++)
                    {
                        // For example, 25,000,000 ticks becomes 2.5 seconds.
                        xdatasec[j] = xaxisdata[j] * 0.0000001; // Mult by 1E-7 to convert ticks to seconds
                    }

                    NiPlot.PlotXYAppend(xdatasec, yaxisdata);
                }
                catch { }
            }
        }

        /// <summary>
        /// Send is synchronous, so the raising thread waits until the context's thread has appended
        /// the data. With no context, the data is plotted inline on the raising thread.
        /// </summary>
        private void MeasurementItemValueChanged(LORREVEX_Value newValue)
        {
            if (Context == null)
            {
                ValueChanged(newValue);
                return;
            }
            Context.Send(delegate (object a)
            {
                ValueChanged(newValue);
            }, null);
        }

        #region Buffer handling

        /// <summary>
        /// This method can be called to refresh all charts with the data already held in the data buffer
        /// </summary>
        /// <param name="sender">The rt measurement item</param>
        public void HandleBuffersReset(Object sender, EventArgs e)
        {
            // Fires when the measurement item's buffer is cleared, so the plot is emptied with it.
            RefreshAllData();
        }

        /// <summary>
        /// This method refreshes all the data. To be called by the command
        /// </summary>
        public void RefreshAllData()
        {
            try
            {
                NiPlot.ClearData();
            }
            catch { }
        }
        #endregion

        #region ReadWrite Routines
        /// <summary>
        /// Writes the device name, characteristic name, X index and style as child elements of
        /// thisNode. Of these, LoadFromXML reads back only SignalStyle.
        /// </summary>
        internal void SaveToXML(System.Xml.XmlElement thisNode)
        {
            System.Xml.XmlElement element;

            element = thisNode.OwnerDocument.CreateElement("device");
            element.InnerText = rtMeasurementItem.RtCharacteristic.rtDevice.Name;
            thisNode.AppendChild(element);
            element = thisNode.OwnerDocument.CreateElement("name");
            element.InnerText = rtMeasurementItem.RtCharacteristic.Name;
            thisNode.AppendChild(element);
            element = thisNode.OwnerDocument.CreateElement("indexX");
            element.InnerText = rtMeasurementItem.IndexX.ToString();
            thisNode.AppendChild(element);

            // Save signal style
            element = thisNode.OwnerDocument.CreateElement("SignalStyle");
            mySignalStyle.StoreState(element);
            thisNode.AppendChild(element);

        }

        internal void LoadFromXML(System.Xml.XmlElement thisNode)
        {
            try
            {
                // Any exception from loading is swallowed, which leaves the current style in
                // place.
                mySignalStyle.LoadState(thisNode.SelectSingleNode("SignalStyle"));
            }
            catch { }
        }
        #endregion
        #region Cursor Value
        /// <summary>
        /// this will update value of measurement item with current datapoint in the display.
        /// </summary>
        internal void UpdateCurrentDataPoint(double xPos)
        {
            double[] xvalues = NiPlot.GetXData(); // Time
            int cursorPoints = 0;
            // Find out data point to report.
            // Check the range. 
            int i = 0;
            int j = 0;
            j = xvalues.Length - 1;
            if (i < j)
            {
                // Calculate a rough value for the period: j periods lie between the first and last point.
                double samplesPeriod = (xvalues[j] - xvalues[i]) / j; // Time period of each data point for the item
                cursorPoints = (int)Math.Round((xPos - xvalues[i]) / samplesPeriod); // Number of time points from start point to reference
                // A cursor left of the first or right of the last point reports that point.
                cursorPoints = Math.Max(0, Math.Min(j, cursorPoints));
            }
            double[] datayvalues = NiPlot.GetYData();   // Value for this measurement item
            // An empty plot has no element to report.
            double temp = datayvalues[cursorPoints]; // Value of Measurement Item at reference
            RtMeasurementItem.CurrentDataPoint = temp;
        }
        #endregion

    }

    /// <summary>
    /// A bindable list of signal items that raises ListChanged for inserts, removals, replacements
    /// and clears.
    /// </summary>
    public class RTUIGraphSignalList : CollectionBase, IBindingList
    {

        #region Region
        private ListChangedEventHandler onListChanged;
        #endregion
        #region  Constructors

        #endregion
        #region Properties

        /// <summary>
        /// Read/Write property. Get or set the (zero based) 
        /// item with the given id.
        /// </summary>
        public RTUIGraphSignalListItem this[int index]
        {
            get { return (RTUIGraphSignalListItem)base.List[index]; }
            set { base.List[index] = value; }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// ParentList is set before insertion; OnInsertComplete sets it again and raises ItemAdded.
        /// </summary>
        public int Add(RTUIGraphSignalListItem value)
        {
            value.ParentList = this;
            return base.List.Add(value);
        }
        public RTUIGraphSignalListItem AddNew()
        {
            return (RTUIGraphSignalListItem)((IBindingList)this).AddNew();
        }

        /// <summary>
        /// The item is detached and disposed before removal, so its measurement-item events stop
        /// firing. Removal then raises ItemDeleted through OnRemoveComplete.
        /// </summary>
        public void Remove(RTUIGraphSignalListItem value)
        {
            value.ParentList = null;
            value.Dispose();
            base.List.Remove(value);
        }
        #endregion
        #region Event handling  (Called by the CollectionBase middleware base class)

        /// <summary>
        /// One Reset argument object is reused for every clear.
        /// </summary>
        ListChangedEventArgs resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        
        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            if (onListChanged != null)
            {
                onListChanged(this, ev);
            }
        }

        /// <summary>
        /// Disposes every item while it is still in the list; OnClearComplete then raises Reset so
        /// bound controls reload.
        /// </summary>
        protected override void OnClear()
        {
            foreach (RTUIGraphSignalListItem signal in this.List)
            {
                signal.Dispose();
            }
        }
        protected override void OnClearComplete()
        {
            OnListChanged(resetEvent);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((RTUIGraphSignalListItem)value).ParentList = this;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((RTUIGraphSignalListItem)value).ParentList = this;
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }
        /// <summary>
        /// A replacement is reported as ItemAdded at the same index; assigning the same reference
        /// raises nothing.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue,object newValue)
        {
            if (oldValue != newValue)
            {
                RTUIGraphSignalListItem oldCust = (RTUIGraphSignalListItem)oldValue;
                RTUIGraphSignalListItem newCust = (RTUIGraphSignalListItem)newValue;
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }
        }
        /// <summary>
        /// If the item is not in the list, IndexOf gives -1 and that index is reported.
        /// </summary>
        internal void ItemChanged(RTUIGraphSignalListItem cust)
        {
            int index = List.IndexOf(cust);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }
        #endregion  
        #region IBindingList Members
        bool IBindingList.AllowEdit
        {
            get { return true; }
        }
        /// <summary>
        /// A signal can't exist without its measurement item, so bound controls add none.
        /// </summary>
        bool IBindingList.AllowNew
        {
            get { return false; }
        }
        bool IBindingList.AllowRemove
        {
            get { return true; }
        }
        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }
        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }
        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }
        /// <summary>
        /// Forwards subscriptions to the private delegate that OnListChanged invokes.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                onListChanged += value;
            }
            remove
            {
                onListChanged -= value; 
            }                
        }
        /// <summary>
        /// Reachable through the typed AddNew.
        /// </summary>
        object IBindingList.AddNew()
        {
            RTUIGraphSignalListItem newCust = new RTUIGraphSignalListItem(null);
            List.Add(newCust);
            return newCust;
        }
        /// <summary>
        /// The sorting members throw, matching SupportsSorting being false.
        /// </summary>
        bool IBindingList.IsSorted
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        ListSortDirection IBindingList.SortDirection
        {
            get { throw new NotSupportedException(); }
        }
        System.ComponentModel.PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        void IBindingList.AddIndex(System.ComponentModel.PropertyDescriptor property)
        {
            throw new NotSupportedException(); 
        }
        void IBindingList.ApplySort(System.ComponentModel.PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }
        int IBindingList.Find(System.ComponentModel.PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }
        void IBindingList.RemoveIndex(System.ComponentModel.PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
    /// <summary>
    /// Groups the signals drawn against one National Instruments y axis.
    /// </summary>
    public class RTUIGraphAxisListItem
    {
        private string name = null;
        public NationalInstruments.UI.YAxis NiYAxis { get; set; }
        public string Name
        {
            get
            {
                return name;
            }
            // Also pushed to the axis caption; AddSignal and UpdateCaption later overwrite that
            // caption, but Name keeps the value that SaveToXML stores.
            set
            {
                name = value;
                if (NiYAxis != null)
                {
                    NiYAxis.Caption = name;
                }
            }
        }

        RTUIGraphAxisList parentList;
        internal RTUIGraphAxisList ParentList
        {
            get
            {
                return parentList;
            }
            set
            {
                parentList = value;
            }
        }

        string units;
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
            }
        }

        /// <summary>
        /// Holds every signal on this axis; a signal that becomes empty-handed is removed by the
        /// signal's delete handler, which drops the axis when the list empties.
        /// </summary>
        public List<RTUIGraphSignalListItem> signals = new List<RTUIGraphSignalListItem>();

        public RTUIGraphAxisListItem(RTUIGraphSignalListItem msmtItem)
        {
            NiYAxis = new NationalInstruments.UI.YAxis();
            // Which source supplies the units depends on whether the Authority setting equals
            // 0x8000.
            if (BelbeZa.MotionBench.Properties.Settings.Default.Authority == 0x8000)
            {
                Units = msmtItem.RtMeasurementItem.cachedValue.ScaledUnit;
            }
            else
            {
                Units = msmtItem.RtMeasurementItem.RtCharacteristic.dbCompuMethod.Unit;
            }
            // For example, an item named "Speed" with units "rpm" gives "Speed [rpm]".
            Name = string.Format("{0} [{1}]", msmtItem.RtMeasurementItem.Name, Units);

            // For verbal-table conversions, each table key becomes a custom division labelled with
            // its text, replacing the plain numeric ticks.
            if (msmtItem.RtMeasurementItem.RtCharacteristic.dbCompuMethod is LORREVEX_DBCompu_Method_TabVerb)
            {
                NiYAxis.CustomDivisions.Clear();
                foreach (KeyValuePair<int, string> item in (msmtItem.RtMeasurementItem.RtCharacteristic.dbCompuMethod as LORREVEX_DBCompu_Method_TabVerb).DbCompu_VTAB.Items)
                {
                    NiYAxis.CustomDivisions.Add(new NationalInstruments.UI.AxisCustomDivision(item.Key, item.Value));
                }
            }
            AddSignal(msmtItem);
        }
        public void UpdateCaption()
        {
            NiYAxis.Caption = Caption;
        }

        /// <summary>
        /// Joins each signal's display name and units with ", ", so signals A and B in volts give
        /// "A [V], B [V]". When Authority is not 0x8000, the units come from dbCharacteristic,
        /// whereas the constructor reads them from dbCompuMethod.
        /// </summary>
        public string Caption
        {
            get
            {
                string result = string.Empty;
                foreach (RTUIGraphSignalListItem signal in signals)
                {
                    if (result != string.Empty)
                    {
                        result += ", ";
                    }
                    result += signal.RtMeasurementItem.Display_name;
                    if (BelbeZa.MotionBench.Properties.Settings.Default.Authority == 0x8000)
                    {
                        result += SercosInterfaceFormatter.DisplayUnits(signal.RtMeasurementItem);
                    }
                    else
                    {
                        result += " [" + signal.RtMeasurementItem.RtCharacteristic.dbCharacteristic.Unit + "]";
                    }
                }
                return result;
            }
        }


        /// <summary>
        /// No duplicate check is made, so a signal added twice appears twice in the caption.
        /// </summary>
        public void AddSignal(RTUIGraphSignalListItem signal)
        {
            signals.Add(signal);
            NiYAxis.Caption = Caption;
        }

        /// <summary>
        /// Stores only the axis name.
        /// </summary>
        internal void SaveToXML(System.Xml.XmlElement thisNode)
        {
            var element = thisNode.OwnerDocument.CreateElement("name");
            element.InnerText = name;
            thisNode.AppendChild(element);
        }

        internal void LoadFromXML(System.Xml.XmlElement thisNode)
        {
        }
    }
}
