/*
 * Shows two stacked scatter graphs: the top one plots the electrical and commutation angles, and
 * the bottom one plots the DQ current command against the feedback, each with a legend panel
 * beside it. InitPage registers four device parameters with the measurement service at the Task1
 * rate. Only the first of them gets a callback, and OnMeasurement_Updated then pulls samples for
 * all four and appends them on the UI thread. The zoom and pan handlers copy the X range from one
 * graph to the other so both time axes stay in step. The public properties switch point markers,
 * cursors, zoom axes and legend-panel collapse for both graphs together.
 */
using BelbeZa.MotionBench.Devices.Applications;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using LORREVEX.RT;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Input;


namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class DqAlignmentPlot : System.Windows.Forms.UserControl, IPlotPage
    {
        // History capacity (how much time back we can see, in [s])
        private const int plotsHistoryCapacityS = 20; // [s]

        /// <summary>
        /// Each command works on panel 2 (the legend side) of its split container; FullView runs
        /// both commands once whenever its value changes, whichever direction it changes in.
        /// </summary>
        private ICommand collapsePlot1command;
        private ICommand collapsePlot2command;

        private IMeasurementService measurementService;
        private Device device;

        public DqAlignmentPlot(Device device, IMeasurementService measurementService)
        {
            // Devices which control the plots
            this.measurementService = measurementService;
            this.device = device;

            // This must run before the commands and legend handlers below, because the split
            // containers and legends they use are created here.
            InitializeComponent();

            this.collapsePlot1command = new CollapseSplitterCommand(splitContainer3, 2);
            this.collapsePlot2command = new CollapseSplitterCommand(splitContainer4, 2);

            legend1.MouseClick += this.OnLegendMouseClick;
            legend2.MouseClick += this.OnLegendMouseClick;
        }

        private void OnLegendMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PlotUtility.LegendMouseClickHandler(sender, e);
        }

        public string PageName { get { return ""; } }

        bool pointsVisible = false;
        public bool PointsVisible
        {
            get { return pointsVisible; }
            set
            {
                // Returning early avoids restyling every plot when the value has not changed.
                if (pointsVisible == value) return;

                var style = value ? PointStyle.SolidDiamond : PointStyle.None;
                foreach (var multigraph in new[] { multiGraph1, multiGraph2 })
                {
                    foreach (ScatterPlot plot in multigraph.Plots)
                    {
                        // The point colour is copied from the line colour before the style is set,
                        // so markers match their line.
                        plot.PointColor = plot.LineColor;
                        plot.PointStyle = style;
                    }
                }

                pointsVisible = value;
            }
        }

        bool cursorVisible = false;
        public bool CursorVisible
        {
            get { return cursorVisible; }
            set
            {
                if (cursorVisible != value)
                {
                    cursorVisible = value;

                    // All four cursors share one flag, so both graphs show or hide their cursors
                    // together.
                    xyCursor1.Visible = cursorVisible;
                    xyCursor2.Visible = cursorVisible;
                    xyCursor3.Visible = cursorVisible;
                    xyCursor4.Visible = cursorVisible;
                }
            }
        }

        // View mode
        bool fullView = false;
        public bool FullView
        {
            set
            {
                if (fullView == value) return;
                fullView = value;


                // Both commands run on every change, so the two graphs collapse and expand as a
                // pair.
                collapsePlot1command.Execute(null);
                collapsePlot2command.Execute(null);
            }

            get
            {
                return fullView;
            }
        }

        PageZoom zoomMode = PageZoom.All;
        public PageZoom ZoomMode
        {
            set
            {
                if (zoomMode == value) return;

                // Each branch sets both zoom bits explicitly. For example, switching from
                // Horizontal to All adds ZoomY back, and any value other than All or Horizontal
                // allows Y zoom only.
                foreach (var g in new[] { multiGraph1, multiGraph2 })
                {
                    if (value == PageZoom.All)
                    {
                        // Zoom all axes (zoomMode on X and Y axes)
                        g.InteractionMode |= GraphInteractionModes.ZoomX;
                        g.InteractionMode |= GraphInteractionModes.ZoomY;
                    }
                    else if (value == PageZoom.Horizontal)
                    {
                        // Zoom only horizontal axis (Zoom on X axis)
                        g.InteractionMode |= GraphInteractionModes.ZoomX;
                        g.InteractionMode &= ~GraphInteractionModes.ZoomY;
                    }
                    else
                    {
                        // Zoom only vertical axes (Zoom on Y axis)
                        g.InteractionMode &= ~GraphInteractionModes.ZoomX;
                        g.InteractionMode |= GraphInteractionModes.ZoomY;
                    }
                }
                this.zoomMode = value;
            }
            get
            {
                return zoomMode;
            }
        }

        /// <summary>
        /// The order of each list must match the order of the plots in its graph. Item i is
        /// appended to Plots[i], so plot1ParameterList[0] feeds thetaElectrical and [1] feeds
        /// thetaCommutation.
        /// </summary>
        private List<Parameter> plot1ParameterList = new List<Parameter>();
        private List<Parameter> plot2ParameterList = new List<Parameter>();

        public void ZoomIn()
        {
            // Both graphs are zoomed by the same factor so their views stay comparable.
            multiGraph1.ZoomAroundPoint(1.2f);
            multiGraph2.ZoomAroundPoint(1.2f);
        }

        public void ZoomOut()
        {
            multiGraph1.ZoomAroundPoint(0.8f);
            multiGraph2.ZoomAroundPoint(0.8f);
        }

        public void ZoomFit()
        {
            // Only multiGraph1 is reset here; its ZoomPanReset handler resets multiGraph2 and
            // copies the X range across.
            this.multiGraph1.ResetZoomPan();
        }

        public void InitPage()
        {
            plot1ParameterList.Clear();
            try
            {
                // When the device is offline, plot1ParameterList stays empty and nothing is
                // registered, so no callback will arrive.
                if (device.IsOnline)
                {
                    plot1ParameterList.Add(new Parameter("MCPOS_s32ThetaElec_Estim_Motor"));
                    plot1ParameterList.Add(new Parameter("CMNT_s32ThetaComm"));

                    // Only this registration passes OnMeasurement_Updated. The other three
                    // parameters are read inside that callback, so one event refreshes all four
                    // plots.
                    measurementService.Register(plot1ParameterList[0], device, OnMeasurement_Updated, SampleRate.Task1);
                    measurementService.Register(plot1ParameterList[1], device, SampleRate.Task1);

                    plot2ParameterList.Clear();
                    plot2ParameterList.Add(new Parameter("ICONT_as32Idq_Cmd"));
                    plot2ParameterList.Add(new Parameter("CMNT_as32Idq_Estim"));

                    measurementService.Register(plot2ParameterList[0], device, SampleRate.Task1);
                    measurementService.Register(plot2ParameterList[1], device, SampleRate.Task1);

                    // For a Task1 period of 0.001 s this gives round(20 / 0.001) = 20000 points
                    // per plot, which replaces the 1000000 set in the designer.
                    var capacity = (int)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);

                    foreach (Plot p in multiGraph1.Plots)
                    {
                        // Clearing before resizing drops samples left over from an earlier
                        // session.
                        p.ClearData();
                        p.HistoryCapacity = capacity;

                    }
                    foreach (Plot p in multiGraph2.Plots)
                    {
                        p.ClearData();
                        p.HistoryCapacity = capacity;
                    }

                }
            }
            catch (LORREVEX_RTCommsNoResponseException)
            {
                // During high latency loss of data will ocur, we do not want the page to crash because of this
            }
        }

        public void ClearPlot()
        {
            foreach (Plot plot in multiGraph1.Plots) plot.ClearData();
            foreach (Plot plot in multiGraph2.Plots) plot.ClearData();
        }

        // Handler for measurement events
        private void OnMeasurement_Updated(object sender, EventArgs e)
        {
            // plotIndex is captured by the lambda. Invoke runs the delegate on the UI thread and
            // waits for it, so each increment finishes before the next parameter is read.
            int plotIndex = 0;
            foreach (Parameter measurementEntry in plot1ParameterList)
            {
                var measurementSamples = measurementService.GetSamples(measurementEntry, device);
                multiGraph1.Invoke(new Action(() =>
                {
                    // Timestamps are scaled by 0.0000001 for the Time (s) axis; for example, a
                    // timestamp of 10,000,000 plots at 1.0.
                    multiGraph1.Plots[plotIndex++].PlotXYAppend(

                        measurementSamples.Select(x => x.Timestamp * 0.0000001).ToArray(),
                        measurementSamples.Select(x => x.Value).ToArray()
                    );
                }));
            }

            // The index restarts so the second list maps onto multiGraph2's plots from index 0.
            plotIndex = 0;
            foreach (Parameter measurementEntry in plot2ParameterList)
            {
                var measurementSamples = measurementService.GetSamples(measurementEntry, device);
                multiGraph2.Invoke(new Action(() =>
                {
                    multiGraph2.Plots[plotIndex++].PlotXYAppend(

                        measurementSamples.Select(x => x.Timestamp * 0.0000001).ToArray(),
                        measurementSamples.Select(x => x.Value).ToArray()
                    );
                }));
            }

        }

        private void multiGraph1_Zoom(object sender, ActionEventArgs e)
        {
            // Switching the other graph's X axis to Fixed keeps it from autoscaling away from the
            // copied range.
            multiGraph2.XAxes[0].Mode = AxisMode.Fixed;
            multiGraph2.XAxes[0].Range = multiGraph1.XAxes[0].Range;
        }

        private void multiGraph1_ZoomPanUndone(object sender, ActionEventArgs e)
        {
            // The undo, pan and reset handlers copy the range without changing the axis mode.
            multiGraph2.XAxes[0].Range = multiGraph1.XAxes[0].Range;
        }

        private void multiGraph2_Zoom(object sender, ActionEventArgs e)
        {
            multiGraph1.XAxes[0].Mode = AxisMode.Fixed;
            multiGraph1.XAxes[0].Range = multiGraph2.XAxes[0].Range;
        }

        private void multiGraph2_ZoomPanUndone(object sender, ActionEventArgs e)
        {
            multiGraph1.XAxes[0].Range = multiGraph2.XAxes[0].Range;
        }

        private void multiGraph1_ZoomPanReset(object sender, ActionEventArgs e)
        {
            // The reset runs first so that the copied range is not overwritten by multiGraph2's
            // own reset.
            this.multiGraph2.ResetZoomPan();
            multiGraph2.XAxes[0].Range = multiGraph1.XAxes[0].Range;
        }

        private void multiGraph1_Pan(object sender, ActionEventArgs e)
        {
            // Panning copies the X range both ways, so either graph drives the other.
            multiGraph2.XAxes[0].Range = multiGraph1.XAxes[0].Range;
        }

        private void multiGraph2_Pan(object sender, ActionEventArgs e)
        {
            multiGraph1.XAxes[0].Range = multiGraph2.XAxes[0].Range;
        }
    }
}
