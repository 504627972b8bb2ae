/*
 * A WinForms user control that shows encoder signals over time in two stacked graphs. The top
 * graph shows raw cosine and sine samples; the bottom graph shows cos²+sin² (raw and adjusted)
 * alongside flat minimum and maximum limit lines. InitPage reads two device parameters to derive
 * the limit levels and sizes each plot's history; UpdateMeasurement then appends sample batches,
 * marshalling each graph's work onto its owning thread with Invoke. The IPlotPage members switch
 * points, cursors, legend collapsing and zoom modes across both graphs, and zoom and pan handlers
 * copy one graph's X range onto the other so their time axes stay aligned.
 */
namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Standard.Domain;

    using global::System.ComponentModel;

    using NationalInstruments.UI;

    using Properties;

    using Legend = NationalInstruments.UI.WindowsForms.Legend;
    using ScatterGraph = NationalInstruments.UI.WindowsForms.ScatterGraph;
    using XYGraph = NationalInstruments.UI.WindowsForms.XYGraph;

    public class TimeDomainPlot : UserControl, IPlotPage
    {
        // The default maximum size in memory of the History Buffer for plot data.
        private const int plotsHistoryCapacityS = 20;

        // Divisor applied to the squared encoder amplitude limits.
        private const double scalingAdjustment = 16;

        private bool cursorVisible;

        /// <summary>
        /// False at start, so both legend panels begin expanded.
        /// </summary>
        private bool fullView = false;

        private bool pointsVisible;

        /// <summary>
        /// Starts as All to match the designer's InteractionMode, which enables both ZoomX and
        /// ZoomY on each graph.
        /// </summary>
        private PageZoom zoomMode = PageZoom.All;

        /// <summary>
        /// Built in the constructor over splitContainer2, the bottom graph with legend3, and run by
        /// the FullView setter.
        /// </summary>
        System.Windows.Input.ICommand collapsePlot1command;

        /// <summary>
        /// Built in the constructor over splitContainer3, the top graph with legend2, and run by
        /// the FullView setter.
        /// </summary>
        System.Windows.Input.ICommand collapsePlot2command;

        private CirclePlotData circlePlotData;

        private Device device;

        /// <summary>
        /// These are limit levels in squared units, set by InitPage and read on every
        /// UpdateMeasurement call to draw the constant Minimum and Maximum lines. They stay 0 until
        /// a parameter read succeeds or a caller sets the properties.
        /// </summary>
        private int encoderCosSinAmplitudeMinSquared;
        private int encoderCosSinAmplitudeMaxSquared;

        /// <summary>
        /// Initializes a new instance of the TimeDomainPlot class.
        /// </summary>
        public TimeDomainPlot()
        {
            // Designer-only path: at run time this constructor throws NotSupportedException, so
            // real pages must use the device and circle-data constructor.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Initializes a new instance of the TimeDomainPlot class.
        /// </summary>
        /// <param name="device">Device that measurement data is from</param>
        /// <param name="circlePlotData">Circle plot data</param>
        public TimeDomainPlot(Device device, CirclePlotData circlePlotData)
        {
            // This must run first, because the commands below capture splitContainer2 and
            // splitContainer3, which InitializeComponent creates.
            this.InitializeComponent();

            this.device = device;
            this.circlePlotData = circlePlotData;

            // Create commands to respond to button selection.
            this.collapsePlot1command =
                new CollapseSplitterCommand(this.splitContainer2, 2);
            this.collapsePlot2command =
                new CollapseSplitterCommand(this.splitContainer3, 2);
        }

        /// <summary>
        /// Gets or sets the encoder cosine/sine amplitude minimum squared adjusted
        /// </summary>
        public int EncoderCosSinAmplitudeMinSquared
        {
            get
            {
                return this.encoderCosSinAmplitudeMinSquared;
            }

            set
            {
                this.encoderCosSinAmplitudeMinSquared = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoder cosine/sine amplitude maximum squared adjusted
        /// </summary>
        public int EncoderCosSinAmplitudeMaxSquared
        {
            get
            {
                return this.encoderCosSinAmplitudeMaxSquared;
            }

            set
            {
                this.encoderCosSinAmplitudeMaxSquared = value;
            }
        }

        /// <summary>
        /// Sets the Measurement Data.
        /// </summary>
        /// <param name="cosSinMeasurement1Samples">Encoder cosine samples</param>
        /// <param name="cosSinMeasurement2Samples">Encoder sine samples</param>
        /// <param name="cosSinAdjMeasurement1Samples">Encoder cosine squared adjusted samples</param>
        /// <param name="cosSinAdjMeasurement2Samples">Encoder sine squared adjusted samples</param>
        /// <param name="cosSinAmpSquaredAdjMeasurementSamples">Encoder sine cosine squared adjusted samples</param>
        /// <param name="cosSinAmpSquaredMeasurementSamples">Encoder sine cosine squared samples</param>
        internal void UpdateMeasurement(
            MeasurementSample[] cosSinMeasurement1Samples,
            MeasurementSample[] cosSinMeasurement2Samples,
            MeasurementSample[] cosSinAdjMeasurement1Samples,
            MeasurementSample[] cosSinAdjMeasurement2Samples,
            MeasurementSample[] cosSinAmpSquaredAdjMeasurementSamples,
            MeasurementSample[] cosSinAmpSquaredMeasurementSamples)
        {
            // Plots the values of Encoder Cosine data against time
            Action action = () =>
            {
                // Timestamps are multiplied by 1e-7 to match the "Time (s)" axis caption; for
                // example, 25,000,000 becomes 2.5. Samples are appended to each plot's history, so
                // earlier batches stay visible up to the capacity set in InitPage.
                this.encoderCosineVsTime
                    .PlotXYAppend(
                        cosSinMeasurement1Samples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        cosSinMeasurement1Samples.Select(x => x.Value).ToArray());
                this.encoderSineVsTime
                    .PlotXYAppend(
                        cosSinMeasurement2Samples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        cosSinMeasurement2Samples.Select(x => x.Value).ToArray());
            };
            // Invoke runs the action synchronously on the thread that owns multiGraph1, so
            // UpdateMeasurement can be called from a worker thread and returns only after the top
            // graph is updated.
            this.multiGraph1.Invoke(action);

            Action action2 = () =>
            {
                // Enumerable.Repeat builds one constant Y per adjusted timestamp, so the limit
                // line covers exactly the same X span as the adjusted series. For example, 3
                // samples with a minimum of 5625 give Y = [5625, 5625, 5625]. The value is read at
                // call time, so a later change to the property affects only new points.
                this.encoderCosineSineSquaredMinVsTime
                    .PlotXYAppend(
                        cosSinAmpSquaredAdjMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        Enumerable.Repeat((double)this.EncoderCosSinAmplitudeMinSquared, cosSinAmpSquaredAdjMeasurementSamples.Length).ToArray());

                // Same construction as the minimum line, using the maximum level.
                this.encoderCosineSineSquaredMaxVsTime
                    .PlotXYAppend(
                        cosSinAmpSquaredAdjMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        Enumerable.Repeat((double)this.EncoderCosSinAmplitudeMaxSquared, cosSinAmpSquaredAdjMeasurementSamples.Length).ToArray());

                // Plots the values of Encoder Cosine^2 + Sine^2 data against time
                this.encoderCosineSineSquaredVsTime
                    .PlotXYAppend(
                        cosSinAmpSquaredMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        cosSinAmpSquaredMeasurementSamples.Select(x => x.Value).ToArray());
                // The adjusted series and both limit lines share the adjusted timestamps, while
                // the raw squared series uses its own timestamps.
                this.encoderCosineSineSquaredAdjVsTime
                    .PlotXYAppend(
                        cosSinAmpSquaredAdjMeasurementSamples.Select(x => x.Timestamp * 1e-7).ToArray(),
                        cosSinAmpSquaredAdjMeasurementSamples.Select(x => x.Value).ToArray());
            };
            // The bottom graph gets its own Invoke on multiGraph2, separate from the top graph's
            // batch.
            this.multiGraph2.Invoke(action2);
        }

        #region IPlotPage Members

        public string PageName
        {
            get { return Resources.TimeDomain; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display all points on plot.
        /// </summary>
        public bool PointsVisible
        {
            get
            {
                return this.pointsVisible;
            }

            set
            {
                // The setter acts only on a change; when it does, it rewrites every plot on both
                // graphs.
                if (this.pointsVisible != value)
                {
                    PointStyle style = (value) ? PointStyle.SolidDiamond : PointStyle.None;

                    // toggle points visibility
                    ScatterGraph[] graphs =
                        new ScatterGraph[] { this.multiGraph1, this.multiGraph2 };

                    // enumerate all plots on our graph control - set all points on/off
                    foreach (ScatterGraph graph in graphs)
                    {
                        foreach (XYPlot plot in graph.Plots)
                        {
                            // The point color is copied from the line color so markers match each
                            // trace, including plots whose designer PointColor differs or is
                            // unset.
                            plot.PointColor = plot.LineColor;
                            plot.PointStyle = style;
                        }
                    }

                    this.pointsVisible = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the cursor on the plot.
        /// </summary>
        public bool CursorVisible
        {
            get
            {
                return this.cursorVisible;
            }

            set
            {
                // One flag drives all six cursors: two on multiGraph1 and four on multiGraph2. The
                // designer creates them hidden, which matches the false default.
                if (this.cursorVisible != value)
                {
                    this.cursorVisible = value;

                    this.xyCursor1.Visible = this.cursorVisible;
                    this.xyCursor2.Visible = this.cursorVisible;
                    this.xyCursor3.Visible = this.cursorVisible;
                    this.xyCursor4.Visible = this.cursorVisible;
                    this.xyCursor5.Visible = this.cursorVisible;
                    this.xyCursor6.Visible = this.cursorVisible;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display plots on full view.
        /// </summary>
        public bool FullView
        {
            get
            {
                return this.fullView;
            }

            set
            {
                if (this.fullView != value)
                {
                    // The new state is passed to both collapse commands, each acting on a split
                    // container whose fixed Panel2 holds a legend.
                    this.fullView = value;

                    // toggle the legend panels
                    this.collapsePlot1command.Execute(this.fullView);
                    this.collapsePlot2command.Execute(this.fullView);
                }
            }
        }

        /// <summary>
        /// Gets or sets zoom made.
        /// </summary>
        public PageZoom ZoomMode
        {
            get
            {
                return this.zoomMode;
            }

            set
            {
                if (this.zoomMode != value)
                {
                    // Only the ZoomX and ZoomY bits are changed; pan, cursor drag and the other
                    // designer-set interaction flags are left as they are.
                    XYGraph[] graphs = new XYGraph[] { this.multiGraph1, this.multiGraph2 };
                    foreach (XYGraph graph in graphs)
                    {
                        switch (value)
                        {
                            // All enables zooming on both axes.
                            case PageZoom.All:
                                graph.InteractionMode |= GraphInteractionModes.ZoomX;
                                graph.InteractionMode |= GraphInteractionModes.ZoomY;

                                break;
                            // Horizontal keeps X zoom and removes Y zoom.
                            case PageZoom.Horizontal:
                                graph.InteractionMode |= GraphInteractionModes.ZoomX;
                                graph.InteractionMode &= ~GraphInteractionModes.ZoomY;

                                break;
                            // Any value other than All or Horizontal falls here and gives Y-only
                            // zoom.
                            default:
                                graph.InteractionMode &= ~GraphInteractionModes.ZoomX;
                                graph.InteractionMode |= GraphInteractionModes.ZoomY;

                                break;
                        }
                    }

                    this.zoomMode = value;
                }
            }
        }

        /// <summary>
        /// Zooms in all time-domain plots
        /// </summary>
        public void ZoomIn()
        {
            // Both graphs get the same factor, 1.2 here and 0.8 in ZoomOut, so they change
            // together.
            this.multiGraph1.ZoomAroundPoint(1.2f);
            this.multiGraph2.ZoomAroundPoint(1.2f);
        }

        /// <summary>
        /// Zooms out all time-domain plots
        /// </summary>
        public void ZoomOut()
        {
            this.multiGraph1.ZoomAroundPoint(0.8f);
            this.multiGraph2.ZoomAroundPoint(0.8f);
        }

        /// <summary>
        /// Adjusts zoom level to fit all time-domain plots
        /// </summary>
        public void ZoomFit()
        {
            // Only multiGraph1 is reset directly; multiGraph1_ZoomPanReset, wired to multiGraph1,
            // is where multiGraph2 gets reset and given multiGraph1's X range.
            this.multiGraph1.ResetZoomPan();
        }

        /// <summary>
        /// Initializes the page.
        /// </summary>
        public void InitPage()
        {
            // When the device is offline nothing is read: the limit levels keep their current
            // values (0 at start) and the history capacities keep their designer defaults.
            if (this.device.IsOnline)
            {
                // Get the parameter data 
                // Get the amplitude min and max values for the Encoder cosine/sine amplitude override
                List<string> parameterNames = this.circlePlotData.GetParameterNames();

                // Positions 2 and 3 of the name list are taken as the minimum and maximum
                // parameters, so the list needs at least four entries or the indexer throws
                // ArgumentOutOfRangeException.
                Parameter minSignal = new Parameter(parameterNames[2]);
                Parameter maxSignal = new Parameter(parameterNames[3]);

                List<Parameter> queryResults =
                    new List<Parameter>()
                    {
                        minSignal,
                        maxSignal
                    };

                // The reader is disposed when the block ends; if Read returns false, the limits
                // and capacities are left unchanged.
                using (IParameterReader parameterReader = this.device.CreateReader())
                {
                    if (parameterReader.Read(queryResults))
                    {
                        // Each value is converted to double, squared and divided by
                        // scalingAdjustment, and the result is truncated toward zero by the int
                        // cast.
                        this.EncoderCosSinAmplitudeMinSquared =
                            (int)((double)minSignal.Value * (double)minSignal.Value / scalingAdjustment);
                        this.EncoderCosSinAmplitudeMaxSquared =
                            (int)((double)maxSignal.Value * (double)maxSignal.Value / scalingAdjustment);

                        // All six plots get the same rounded capacity, so every trace keeps the
                        // same span of history.
                        this.encoderCosineVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        this.encoderSineVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        this.encoderCosineSineSquaredMinVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        this.encoderCosineSineSquaredMaxVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        this.encoderCosineSineSquaredVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        this.encoderCosineSineSquaredAdjVsTime.HistoryCapacity =
                            (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                    }
                }
            }
        }

        /// <summary>
        /// Clear graph
        /// </summary>
        public void ClearPlot()
        {
            // Both graphs are cleared together, so their traces start from the same moment on the
            // next update.
            this.multiGraph1.ClearData();
            this.multiGraph2.ClearData();
        }

        /// <summary>
        /// Event handler for rendering zoom on second time-domain plot
        /// </summary>
        private void multiGraph1_Zoom(object sender, ActionEventArgs e)
        {
            // The X axis is switched to Fixed before the range is copied, so multiGraph2 does not
            // autoscale away from multiGraph1's zoomed range as new data arrives.
            this.multiGraph2.XAxes[0].Mode = AxisMode.Fixed;
            this.multiGraph2.XAxes[0].Range = this.multiGraph1.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering zoom pan on second time-domain plot
        /// </summary>
        private void multiGraph1_ZoomPanUndone(object sender, ActionEventArgs e)
        {
            // Only the range is copied here; the axis mode set by an earlier zoom stays as it is.
            this.multiGraph2.XAxes[0].Range = this.multiGraph1.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering zoom on first time-domain plot
        /// </summary>
        private void multiGraph2_Zoom(object sender, ActionEventArgs e)
        {
            // This mirrors multiGraph1_Zoom in the other direction, fixing multiGraph1's X axis
            // before copying the range.
            this.multiGraph1.XAxes[0].Mode = AxisMode.Fixed;
            this.multiGraph1.XAxes[0].Range = this.multiGraph2.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering zoom pan on first time-domain plot
        /// </summary>
        private void multiGraph2_ZoomPanUndone(object sender, ActionEventArgs e)
        {
            this.multiGraph1.XAxes[0].Range = this.multiGraph2.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering zoom pan reset on second time-domain plot
        /// </summary>
        private void multiGraph1_ZoomPanReset(object sender, ActionEventArgs e)
        {
            // The reset comes before the copy, so multiGraph2 ends up with multiGraph1's X range
            // rather than its own reset range.
            this.multiGraph2.ResetZoomPan();
            this.multiGraph2.XAxes[0].Range = this.multiGraph1.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering pan on second time-domain plot
        /// </summary>
        private void multiGraph1_Pan(object sender, ActionEventArgs e)
        {
            // Panning copies only the X range; the Y axes of the two graphs pan on their own.
            this.multiGraph2.XAxes[0].Range = this.multiGraph1.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering pan on first time-domain plot
        /// </summary>
        private void multiGraph2_Pan(object sender, ActionEventArgs e)
        {
            this.multiGraph1.XAxes[0].Range = this.multiGraph2.XAxes[0].Range;
        }

        /// <summary>
        /// Event handler for rendering legend visibility
        /// </summary>
        private void OnLegendMouseClick(object sender, MouseEventArgs e)
        {
            // Both legend2 and legend3 route their clicks here, and the shared PlotUtility handler
            // does the work.
            PlotUtility.LegendMouseClickHandler(sender, e);
        }
        #endregion

        /// <summary>
        /// Standard designer disposal: owned components are released only on an explicit dispose,
        /// then the base control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private SplitContainer splitContainer1;
        /// <summary>
        /// This is the top graph, holding the cosine and sine plots on xAxis1 and yAxis1, with
        /// cursors xyCursor1 and xyCursor2.
        /// </summary>
        private ScatterGraph multiGraph1;
        private ScatterPlot encoderCosineVsTime;
        private XAxis xAxis1;
        private YAxis yAxis1;
        private ScatterPlot encoderSineVsTime;
        /// <summary>
        /// This is the bottom graph, holding the squared, adjusted, minimum and maximum plots on
        /// xAxis2 and yAxis3, with cursors xyCursor3 to xyCursor6.
        /// </summary>
        private ScatterGraph multiGraph2;
        private ScatterPlot encoderCosineSineSquaredVsTime;
        private XAxis xAxis2;
        private YAxis yAxis3;
        private ScatterPlot encoderCosineSineSquaredMinVsTime;
        private ScatterPlot encoderCosineSineSquaredMaxVsTime;
        private ScatterPlot encoderCosineSineSquaredAdjVsTime;
        private Legend legend2;
        private LegendItem legendItem3;
        private LegendItem legendItem4;
        private Legend legend3;
        private LegendItem legendItem2;
        private LegendItem legendItem5;
        private LegendItem legendItem6;
        private LegendItem legendItem7;
        private SplitContainer splitContainer3;
        private SplitContainer splitContainer2;
        private XYCursor xyCursor1;
        private XYCursor xyCursor2;
        private XYCursor xyCursor3;
        private XYCursor xyCursor4;
        private XYCursor xyCursor5;
        private XYCursor xyCursor6;

        /// <summary>
        /// Builds the layout: splitContainer1 splits horizontally into splitContainer3 on top
        /// (multiGraph1 with legend2) and splitContainer2 below (multiGraph2 with legend3), each
        /// keeping its legend in the fixed Panel2. It also wires the zoom, pan and legend click
        /// handlers. Every BeginInit and SuspendLayout at the start is paired with an EndInit or
        /// ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.splitContainer3 = new SplitContainer();
            this.multiGraph1 = new ScatterGraph();
            this.xyCursor1 = new XYCursor();
            this.encoderCosineVsTime = new ScatterPlot();
            this.xAxis1 = new XAxis();
            this.yAxis1 = new YAxis();
            this.xyCursor2 = new XYCursor();
            this.encoderSineVsTime = new ScatterPlot();
            this.legend2 = new Legend();
            this.legendItem3 = new LegendItem();
            this.legendItem4 = new LegendItem();
            this.splitContainer2 = new SplitContainer();
            this.multiGraph2 = new ScatterGraph();
            this.xyCursor3 = new XYCursor();
            this.encoderCosineSineSquaredVsTime = new ScatterPlot();
            this.xAxis2 = new XAxis();
            this.yAxis3 = new YAxis();
            this.xyCursor4 = new XYCursor();
            this.encoderCosineSineSquaredAdjVsTime = new ScatterPlot();
            this.xyCursor5 = new XYCursor();
            this.encoderCosineSineSquaredMinVsTime = new ScatterPlot();
            this.xyCursor6 = new XYCursor();
            this.encoderCosineSineSquaredMaxVsTime = new ScatterPlot();
            this.legend3 = new Legend();
            this.legendItem2 = new LegendItem();
            this.legendItem5 = new LegendItem();
            this.legendItem6 = new LegendItem();
            this.legendItem7 = new LegendItem();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer3).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((ISupportInitialize)this.multiGraph1).BeginInit();
            ((ISupportInitialize)this.xyCursor1).BeginInit();
            ((ISupportInitialize)this.xyCursor2).BeginInit();
            ((ISupportInitialize)this.legend2).BeginInit();
            ((ISupportInitialize)this.splitContainer2).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((ISupportInitialize)this.multiGraph2).BeginInit();
            ((ISupportInitialize)this.xyCursor3).BeginInit();
            ((ISupportInitialize)this.xyCursor4).BeginInit();
            ((ISupportInitialize)this.xyCursor5).BeginInit();
            ((ISupportInitialize)this.xyCursor6).BeginInit();
            ((ISupportInitialize)this.legend3).BeginInit();
            this.SuspendLayout();

            // splitContainer1
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new Size(646, 427);
            this.splitContainer1.SplitterDistance = 215;
            this.splitContainer1.TabIndex = 0;

            // splitContainer3
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.FixedPanel = FixedPanel.Panel2;
            this.splitContainer3.Location = new Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.multiGraph1);
            this.splitContainer3.Panel2.Controls.Add(this.legend2);
            this.splitContainer3.Size = new Size(646, 215);
            this.splitContainer3.SplitterDistance = 450;
            this.splitContainer3.TabIndex = 1;

            // multiGraph1
            this.multiGraph1.Border = Border.None;
            this.multiGraph1.Cursors.AddRange(new XYCursor[] { this.xyCursor1, this.xyCursor2 });
            this.multiGraph1.Dock = DockStyle.Fill;
            this.multiGraph1.InteractionMode =
                GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint
                | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.DragCursor
                | GraphInteractionModes.DragAnnotationCaption | GraphInteractionModes.EditRange;
            this.multiGraph1.Location = new Point(0, 0);
            this.multiGraph1.Name = "multiGraph1";
            this.multiGraph1.Plots.AddRange(new ScatterPlot[] { this.encoderCosineVsTime, this.encoderSineVsTime });
            this.multiGraph1.Size = new Size(450, 215);
            this.multiGraph1.TabIndex = 2;
            this.multiGraph1.UseColorGenerator = true;
            this.multiGraph1.XAxes.AddRange(new XAxis[] { this.xAxis1 });
            this.multiGraph1.YAxes.AddRange(new YAxis[] { this.yAxis1 });
            this.multiGraph1.Zoom += new ActionEventHandler(this.multiGraph1_Zoom);
            this.multiGraph1.Pan += new ActionEventHandler(this.multiGraph1_Pan);
            this.multiGraph1.ZoomPanUndone += new ActionEventHandler(this.multiGraph1_ZoomPanUndone);
            this.multiGraph1.ZoomPanReset += new ActionEventHandler(this.multiGraph1_ZoomPanReset);

            // xyCursor1
            this.xyCursor1.LabelVisible = true;
            this.xyCursor1.Plot = this.encoderCosineVsTime;
            this.xyCursor1.Visible = false;

            // encoderCosineVsTime
            this.encoderCosineVsTime.LineColor = Color.DodgerBlue;
            this.encoderCosineVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderCosineVsTime.PointColor = Color.DodgerBlue;
            this.encoderCosineVsTime.XAxis = this.xAxis1;
            this.encoderCosineVsTime.YAxis = this.yAxis1;

            // xAxis1
            this.xAxis1.Caption = "Time (s)";

            // yAxis1
            this.yAxis1.Caption = "Encoder sine and cosine";
            this.yAxis1.MinimumWidth = 100;

            // xyCursor2
            this.xyCursor2.Color = Color.Yellow;
            this.xyCursor2.LabelVisible = true;
            this.xyCursor2.Plot = this.encoderSineVsTime;
            this.xyCursor2.Visible = false;

            // encoderSineVsTime
            this.encoderSineVsTime.LineColor = Color.Yellow;
            this.encoderSineVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderSineVsTime.XAxis = this.xAxis1;
            this.encoderSineVsTime.YAxis = this.yAxis1;

            // legend2
            this.legend2.Dock = DockStyle.Fill;
            this.legend2.Items.AddRange(new LegendItem[] { this.legendItem3, this.legendItem4 });
            this.legend2.Location = new Point(0, 0);
            this.legend2.Name = "legend2";
            this.legend2.Size = new Size(192, 215);
            this.legend2.TabIndex = 12;
            this.legend2.MouseClick += new MouseEventHandler(this.OnLegendMouseClick);

            // legendItem3
            this.legendItem3.Source = this.encoderCosineVsTime;
            this.legendItem3.Text = "Enc. Cosine";

            // legendItem4
            this.legendItem4.Source = this.encoderSineVsTime;
            this.legendItem4.Text = "Enc. Sine";

            // splitContainer2
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.FixedPanel = FixedPanel.Panel2;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.multiGraph2);
            this.splitContainer2.Panel2.Controls.Add(this.legend3);
            this.splitContainer2.Size = new Size(646, 208);
            this.splitContainer2.SplitterDistance = 450;
            this.splitContainer2.TabIndex = 1;

            // multiGraph2
            this.multiGraph2.AllowDrop = true;
            this.multiGraph2.Border = Border.None;
            this.multiGraph2.Cursors.AddRange(
                new XYCursor[] { this.xyCursor3, this.xyCursor4, this.xyCursor5, this.xyCursor6 });
            this.multiGraph2.Dock = DockStyle.Fill;
            this.multiGraph2.InteractionMode =
                GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.ZoomAroundPoint
                | GraphInteractionModes.PanX | GraphInteractionModes.PanY | GraphInteractionModes.DragCursor
                | GraphInteractionModes.DragAnnotationCaption | GraphInteractionModes.EditRange;
            this.multiGraph2.Location = new Point(0, 0);
            this.multiGraph2.Name = "multiGraph2";
            this.multiGraph2.Plots.AddRange(
                new ScatterPlot[]
                {
                    this.encoderCosineSineSquaredVsTime,
                    this.encoderCosineSineSquaredMinVsTime,
                    this.encoderCosineSineSquaredMaxVsTime,
                    this.encoderCosineSineSquaredAdjVsTime
                });
            this.multiGraph2.Size = new Size(450, 208);
            this.multiGraph2.TabIndex = 3;
            this.multiGraph2.UseColorGenerator = true;
            this.multiGraph2.XAxes.AddRange(new XAxis[] { this.xAxis2 });
            this.multiGraph2.YAxes.AddRange(new YAxis[] { this.yAxis3 });
            this.multiGraph2.Zoom += new ActionEventHandler(this.multiGraph2_Zoom);
            this.multiGraph2.Pan += new ActionEventHandler(this.multiGraph2_Pan);

            // xyCursor3
            this.xyCursor3.Color = Color.FromArgb(192, 0, 192);
            this.xyCursor3.LabelVisible = true;
            this.xyCursor3.Plot = this.encoderCosineSineSquaredVsTime;
            this.xyCursor3.Visible = false;

            // encoderCosineSineSquaredVsTime
            this.encoderCosineSineSquaredVsTime.LineColor = Color.DarkViolet;
            this.encoderCosineSineSquaredVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderCosineSineSquaredVsTime.PointColor = Color.DarkViolet;
            this.encoderCosineSineSquaredVsTime.XAxis = this.xAxis2;
            this.encoderCosineSineSquaredVsTime.YAxis = this.yAxis3;

            // xAxis2
            this.xAxis2.Caption = "Time (s)";

            // yAxis3
            this.yAxis3.Caption = "Encoder sine and cosine squared";
            this.yAxis3.MinimumWidth = 100;

            // xyCursor4
            this.xyCursor4.Color = Color.FromArgb(0, 192, 0);
            this.xyCursor4.LabelVisible = true;
            this.xyCursor4.Plot = this.encoderCosineSineSquaredAdjVsTime;
            this.xyCursor4.Visible = false;

            // encoderCosineSineSquaredAdjVsTime
            this.encoderCosineSineSquaredAdjVsTime.LineColor = Color.Lime;
            this.encoderCosineSineSquaredAdjVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderCosineSineSquaredAdjVsTime.PointColor = Color.Lime;
            this.encoderCosineSineSquaredAdjVsTime.XAxis = this.xAxis2;
            this.encoderCosineSineSquaredAdjVsTime.YAxis = this.yAxis3;

            // xyCursor5
            this.xyCursor5.Color = Color.FromArgb(255, 192, 128);
            this.xyCursor5.LabelVisible = true;
            this.xyCursor5.Plot = this.encoderCosineSineSquaredMinVsTime;
            this.xyCursor5.Visible = false;

            // encoderCosineSineSquaredMinVsTime
            this.encoderCosineSineSquaredMinVsTime.LineColor = Color.Orange;
            this.encoderCosineSineSquaredMinVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderCosineSineSquaredMinVsTime.PointColor = Color.Orange;
            this.encoderCosineSineSquaredMinVsTime.XAxis = this.xAxis2;
            this.encoderCosineSineSquaredMinVsTime.YAxis = this.yAxis3;

            // xyCursor6
            this.xyCursor6.Color = Color.Red;
            this.xyCursor6.LabelVisible = true;
            this.xyCursor6.Plot = this.encoderCosineSineSquaredMaxVsTime;
            this.xyCursor6.Visible = false;

            // encoderCosineSineSquaredMaxVsTime
            this.encoderCosineSineSquaredMaxVsTime.LineColor = Color.Red;
            this.encoderCosineSineSquaredMaxVsTime.LineColorPrecedence = ColorPrecedence.UserDefinedColor;
            this.encoderCosineSineSquaredMaxVsTime.PointColor = Color.Red;
            this.encoderCosineSineSquaredMaxVsTime.XAxis = this.xAxis2;
            this.encoderCosineSineSquaredMaxVsTime.YAxis = this.yAxis3;

            // legend3
            this.legend3.Dock = DockStyle.Fill;
            this.legend3.Items.AddRange(
                new LegendItem[] { this.legendItem2, this.legendItem5, this.legendItem6, this.legendItem7 });
            this.legend3.Location = new Point(0, 0);
            this.legend3.Name = "legend3";
            this.legend3.Size = new Size(192, 208);
            this.legend3.TabIndex = 13;
            this.legend3.MouseClick += new MouseEventHandler(this.OnLegendMouseClick);

            // legendItem2
            this.legendItem2.Source = this.encoderCosineSineSquaredVsTime;
            this.legendItem2.Text = "Enc. Sine Cosine Squared";

            // legendItem5
            this.legendItem5.Source = this.encoderCosineSineSquaredAdjVsTime;
            this.legendItem5.Text = "Enc. Sine Cosine Squared Adj.";

            // legendItem6
            this.legendItem6.Source = this.encoderCosineSineSquaredMinVsTime;
            this.legendItem6.Text = "Minimum";

            // legendItem7
            this.legendItem7.Source = this.encoderCosineSineSquaredMaxVsTime;
            this.legendItem7.Text = "Maximum";

            // TimeDomainPlot
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TimeDomainPlot";
            this.Size = new Size(646, 427);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer3).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((ISupportInitialize)this.multiGraph1).EndInit();
            ((ISupportInitialize)this.xyCursor1).EndInit();
            ((ISupportInitialize)this.xyCursor2).EndInit();
            ((ISupportInitialize)this.legend2).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer2).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((ISupportInitialize)this.multiGraph2).EndInit();
            ((ISupportInitialize)this.xyCursor3).EndInit();
            ((ISupportInitialize)this.xyCursor4).EndInit();
            ((ISupportInitialize)this.xyCursor5).EndInit();
            ((ISupportInitialize)this.xyCursor6).EndInit();
            ((ISupportInitialize)this.legend3).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
