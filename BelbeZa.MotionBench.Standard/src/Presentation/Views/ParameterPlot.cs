/*
 * Shows live values of one device's parameters as scatter plots against a strip-chart time axis.
 * The AddPlot overloads all end in the per-parameter AddPlot. It finds or creates a Y axis by
 * caption, adds a colored plot and a hidden cursor, registers the parameter with the measurement
 * service and appends it to deviceParameterList. The first registration also hooks
 * OnMeasurement_Updated, which reads samples for every recorded parameter and appends them on the
 * UI thread, pairing parameters with plots by position. The point, cursor and zoom properties act
 * on all plots or cursors at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Devices.Applications.Services;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class ParameterPlot : UserControl, IPlotPage, IPlotContainer
    {
        #region Constants

        /// <summary>
        /// Seconds of history per plot. It is divided by the Task1 Seconds value to give a point
        /// count; for example, with 0.01 that is 60 / 0.01 = 6000 points.
        /// </summary>
        private const int plotsHistoryCapacityS = 60;

        #endregion

        #region Fields

        private bool pointsVisible;
        private bool cursorVisible;
        private bool fullView = false;
        private Device device;
        private PageZoom zoomMode = PageZoom.All;
        private IMeasurementService measurementService;
        private List<Parameter> deviceParameterList = new List<Parameter>();

        #endregion

        #region Constructor

        public ParameterPlot(Device device, IMeasurementService measurementService)
        {
            InitializeComponent();
            this.device = device;
            this.measurementService = measurementService;
            // Clearing the plots and Y axes added in InitializeComponent leaves AddPlot as the
            // only source of plots, so plot index N matches entry N of deviceParameterList.
            // XAxes[0] is kept and shared by every plot.
            this.plotGraph.Plots.Clear();
            this.plotGraph.YAxes.Clear();
        }

        private void OnLegendMouseClick(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PlotUtility.LegendMouseClickHandler(sender, e);
        }

        #endregion

        #region Properties

        public string PageName
        {
            get { return ""; }
        }

        public bool PointsVisible
        {
            get
            {
                return this.pointsVisible;
            }
            set
            {
                if (this.pointsVisible != value)
                {
                    PointStyle ps = value ? PointStyle.SolidDiamond : PointStyle.None;

                    foreach (ScatterGraph graph in new[] { this.plotGraph })
                    {
                        foreach (XYPlot plot in graph.Plots)
                        {
                            // The point color is copied from the line color, so the diamonds take
                            // each line's per-plot color.
                            plot.PointColor = plot.LineColor;
                            plot.PointStyle = ps;
                        }
                    }

                    this.pointsVisible = value;
                }
            }
        }
        public bool CursorVisible
        {
            get
            {
                return this.cursorVisible;
            }
            set
            {
                if (this.cursorVisible != value)
                {
                    this.cursorVisible = value;
                    foreach (XYCursor cursor in this.plotGraph.Cursors)
                    {
                        cursor.Visible = this.cursorVisible;

                        if (this.cursorVisible)
                        {
                            // A cursor left of the visible X range is moved to its plot's middle
                            // sample; for example, with 6000 X values it goes to index 3000. A
                            // plot with no data leaves the cursor where it is.
                            if (cursor.XPosition < this.plotGraph.XAxes[0].Range.Minimum)
                            {
                                double[] XValues = cursor.Plot.GetXData();
                                if (XValues.Length > 0)
                                {
                                    cursor.XPosition = XValues[XValues.Length / 2];
                                }
                            }
                        }
                    }

                }
            }
        }
        public bool FullView
        {
            get { return this.fullView; }
            set
            {
                if (this.fullView != value)
                {
                    // Only the flag is stored; nothing on the graph changes.
                    this.fullView = value;
                }
            }
        }
        public PageZoom ZoomMode
        {
            get { return this.zoomMode; }
            set
            {
                if (this.zoomMode != value)
                {
                    // Only the ZoomX and ZoomY bits are changed, so the pan, cursor-drag and
                    // range-edit modes set in InitializeComponent stay on. Any value other than
                    // All or Horizontal enables vertical zoom only.
                    foreach (XYGraph graph in new[] { this.plotGraph })
                    {
                        if (value == PageZoom.All)
                        {
                            graph.InteractionMode |= GraphInteractionModes.ZoomX;
                            graph.InteractionMode |= GraphInteractionModes.ZoomY;
                        }
                        else if (value == PageZoom.Horizontal)
                        {
                            graph.InteractionMode |= GraphInteractionModes.ZoomX;
                            graph.InteractionMode &= ~GraphInteractionModes.ZoomY;
                        }
                        else
                        {
                            graph.InteractionMode &= ~GraphInteractionModes.ZoomX;
                            graph.InteractionMode |= GraphInteractionModes.ZoomY;
                        }
                    }
                    this.zoomMode = value;
                }
            }
        }
        #endregion

        #region Methods
        public void ZoomIn()
        {
            this.plotGraph.ZoomAroundPoint(1.2f);
        }

        public void ZoomOut()
        {
            this.plotGraph.ZoomAroundPoint(0.8f);
        }

        public void ZoomFit()
        {
            this.plotGraph.ResetZoomPan();
        }

        public void InitPage()
        {

        }

        public void ClearPlot()
        {
            // Only plot data is removed; plots, cursors, axes and the measurement registrations
            // made by AddPlot remain, so later measurements keep appending.
            this.plotGraph.ClearData();
        }

        public void AddPlot(List<string> parameterNames, string yAxisName)
        {
            List<DeviceParameter> list = new List<DeviceParameter>();
            foreach (var name in parameterNames)
            {
                // Each name becomes a Parameter bound to this page's device.
                list.Add(new DeviceParameter(new Parameter(name), device));
            }

            AddPlot(list, yAxisName);
        }

        public void AddPlot(List<DeviceParameter> parameters, string yAxisName)
        {
            // Get units from the first fetched parameter
            string yAxisCaption = yAxisName;
            // Only the first parameter's units enter the shared caption, so every parameter in
            // this call lands on one Y axis, for example "Speed [rpm]". An empty list throws on
            // parameters[0].
            if (!String.IsNullOrEmpty(parameters[0].Units))
            {
                yAxisCaption = string.Format("{0} [{1}]", yAxisName, parameters[0].Units);
            }

            // Add plots of each parameter
            foreach (var parameter in parameters)
            {
                AddPlot(parameter, yAxisCaption);
            }

        }

        public void AddPlot(DeviceParameter parameter, string yAxisName) 
        {
            YAxis yAxis = null;
            // Y axes are shared by caption: a parameter whose caption matches an existing axis
            // reuses it, and otherwise a new axis is appended.
            foreach (YAxis axis in this.plotGraph.YAxes)
            {
                if (axis.Caption.Equals(yAxisName))
                {
                    yAxis = axis;
                    break;
                }
            }
            if (yAxis == null)
            {
                yAxis = new YAxis();
                this.plotGraph.YAxes.Add(yAxis);
                yAxis.Caption = yAxisName;
            }

            // Setup X-Axis and Y-Axis
            XAxis xAxis = this.plotGraph.XAxes[0];

            // Create new scatter plot object in the plot area
            // Color occording to counter
            KnownColor[] list = (KnownColor[])Enum.GetValues(typeof(KnownColor));
            // The color is taken by index from the array of KnownColor values, offset from
            // DarkGray's numeric value by the current plot count, so each new plot takes the next
            // entry in that array.
            KnownColor name = list[(int)KnownColor.DarkGray + plotGraph.Plots.Count];
            Color plotColor = Color.FromKnownColor(name);

            ScatterPlot scatterPlot = new ScatterPlot(xAxis, yAxis)
            {
                LineColor = plotColor,
                HistoryCapacity = (int)Math.Round(ParameterPlot.plotsHistoryCapacityS / SampleRate.Task1.Seconds)
            };

            this.plotGraph.Plots.Add(scatterPlot);

            // Use the scatter plot when creating the cursor

            XYCursor xyCursor = new XYCursor(scatterPlot);

            xyCursor.LabelDisplay = XYCursorLabelDisplay.ShowY;
            xyCursor.LabelVisible = true;
            xyCursor.PointStyle = PointStyle.EmptyCircle;
            xyCursor.SnapMode = CursorSnapMode.ToPlot;
            xyCursor.PointSize = new Size(7, 7);
            // Cursors start hidden until CursorVisible turns them all on. They take the plot's
            // color and snap to its samples.
            xyCursor.Visible = false;
            xyCursor.Color = plotColor;

            this.plotGraph.Cursors.Add(xyCursor);

            // Match graph labels with line color

            yAxis.CaptionForeColor = plotColor;

            // With no service the plot is still added and recorded, but it never receives samples.
            if (measurementService != null)
            {
                //Subscribe to OnMeasurementUpdated only once per device
                //Register other parameters outside measurementViewService manually
                if (this.deviceParameterList.Count == 0)
                {
                    // Only the first parameter registers OnMeasurement_Updated. That handler
                    // refreshes every parameter in deviceParameterList, so later registrations
                    // pass no callback.
                    measurementService.Register(parameter, device, OnMeasurement_Updated, SampleRate.Task1);
                }
                else
                {
                    measurementService.Register(parameter, device, SampleRate.Task1);
                }
            }

            // This lock pairs with the snapshot in OnMeasurement_Updated. That handler marshals to
            // the UI thread with BeginInvoke, so it can run on another thread while plots are
            // still being added.
            lock (this.deviceParameterList)
            {
                this.deviceParameterList.Add(parameter);
            }
            
            if (EventPlotAdded != null)
            {
                if (scatterPlot != null)
                    EventPlotAdded(scatterPlot, parameter);
            }
        }

        public void AddPlot(DeviceParameter parameter)
        {
            string yAxisCaption;

            if (!String.IsNullOrEmpty(parameter.Units))
            {
                // The caption joins the display name and units, for example "Position [mm]", or
                // holds the name alone when the units are empty. Parameters with equal captions
                // share an axis.
                yAxisCaption = string.Format("{0} [{1}]", parameter.DisplayName, parameter.Units);
            }
            else
            {
                yAxisCaption = string.Format("{0}", parameter.DisplayName);
            }
            AddPlot(parameter, yAxisCaption);
        }

        #endregion

        #region Event Handling

        public event PlotAddedEventHandler EventPlotAdded;

        private void OnMeasurement_Updated(object sender, EventArgs e)
        {
            // This one counter is captured by every queued delegate and advanced as each one runs.
            // Delegates run in queue order, so the first append goes to plot 0, the next to plot
            // 1, and so on.
            int plotIndex = 0;
            Parameter[] parameters;
            lock (deviceParameterList)
            {
                // The snapshot is taken under the lock, so the loop never sees the list while
                // AddPlot is changing it.
                parameters = deviceParameterList.ToArray();
            }
            // Each item is cast to DeviceParameter, the type AddPlot stores.
            foreach (DeviceParameter parameter in parameters)
            {
                var measurementSamples = measurementService.GetSamples(parameter, device);
                plotGraph.BeginInvoke(new MethodInvoker(() =>
                {
                    // Timestamps are scaled by 1e-7 before plotting; for example, 20,000,000
                    // becomes 2.0 on the X axis.
                    plotGraph.Plots[plotIndex++].PlotXYAppend(measurementSamples.Select(x => x.Timestamp*1e-7).ToArray(), measurementSamples.Select(x => x.Value).ToArray());
                }));
                // Yields the rest of the time slice after queuing each parameter's append.
                Thread.Yield();
            }
        }

        #endregion
    }
}
