/*
 * Draws encoder cosine samples against sine samples as scatter points on one NationalInstruments
 * ScatterGraph. It also draws orange and red reference circles for the minimum and maximum
 * amplitude read from the device, plus a gray grid of circles and two diagonals. The constructor
 * stores the device and plot data, builds the controls and wraps the splitter in a collapse
 * command. InitPage must then run while the device is online to read the limits, size the axes,
 * draw the reference geometry and correct the X range so circles look round. UpdateMeasurement is
 * called with sample arrays and appends them on the UI thread. The IPlotPage members switch point
 * markers, zoom axes and full view.
 */
#region
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Standard.Domain;
using NationalInstruments.Analysis.Math;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using System.Drawing;
using Device = BelbeZa.MotionBench.Devices.Domain.Device;
using System.Windows.Input;
using BelbeZa.MotionBench.Devices;
#endregion

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Plot page control whose single graph shares one X axis and one Y axis across all of its
    /// plots.
    /// </summary>
    public class CirclePlot : UserControl, IPlotPage
    {
        #region Constants

        /// <summary>
        /// Seconds of scatter history to keep. It is divided by the sample period in InitPage, and
        /// the same value is passed to the splitter collapse command.
        /// </summary>
        private const Int32 plotsHistoryCapacityS = 2;
        #endregion

        #region Private fields
        
        private Boolean pointsVisible = false;
        private CirclePlotData circlePlotData = null;
        private ICommand collapsePlotcommand = null;
        private PageZoom zoomMode = PageZoom.All;
        /// <summary>
        /// Amplitude limits as whole numbers, read from the device in InitPage. They stay 0 until a
        /// successful read, so min and max circles drawn earlier would have radius 0.
        /// </summary>
        private Int32 encoderCosSinAmplitudeMin = 0;
        private Int32 encoderCosSinAmplitudeMax = 0;
        private Int32 encoderCosSinAmplitudeMinSquared = 0;
        private Int32 encoderCosSinAmplitudeMaxSquared = 0;
        private Boolean fullView = false;
        private Device device = null;
        private ScatterGraph multiGraph;
        private ScatterPlot encoderSineVsCosine;
        private XAxis xEncoderCosine;
        private YAxis yEncoderSine;
        private ScatterPlot encoderSineAdjVsCosineAdj;
        private ScatterPlot minCosineVsMinSine;
        private ScatterPlot maxCosineVsMaxSine;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NationalInstruments.UI.WindowsForms.Legend legend3;
        private NationalInstruments.UI.LegendItem legendItem2;
        private NationalInstruments.UI.LegendItem legendItem5;
        private NationalInstruments.UI.LegendItem legendItem6;
        private NationalInstruments.UI.LegendItem legendItem7;
        /// <summary>
        /// The first numGridPlots entries are grid circles and the last two are the diagonals;
        /// intitGridPlots indexes the list on this order.
        /// </summary>
        private List<ScatterPlot> gridPlots = new List<ScatterPlot>();
        /// <summary>
        /// Backs CursorVisible; the value is only stored here.
        /// </summary>
        private Boolean rh = false;
        private IContainer components = null;

        #endregion

        #region Delegate declaration and instance
        
        /// <summary>
        /// Output of LeastSquaresFit: B1 and B2 are the fitted centre in input coordinates, A1 and
        /// A2 are amplitudes, and phi is an angle in degrees.
        /// </summary>
        public class LeastSquaresFitResultSet
        {
            public Double phi, B1, B2, A2, A1;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor serves only the designer; at runtime it throws, so the
        /// device and plot data must always be supplied.
        /// </summary>
        public CirclePlot()
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime) 
                throw new NotSupportedException();
        }

        public CirclePlot(Device device, CirclePlotData circlePlotData)
        {
            this.device = device;
            this.circlePlotData = circlePlotData;

            InitializeComponent();

            // Must follow InitializeComponent, because splitContainer1 is created there.
            collapsePlotcommand = new CollapseSplitterCommand(splitContainer1, plotsHistoryCapacityS);
        }
        #endregion

        #region IPlotPage Interface

        public String PageName { get { return Properties.Resources.CirclePlot; } }

        public Boolean PointsVisible
        {
            get { return pointsVisible; }
            set
            {
                if (pointsVisible != value)
                {
                    PointStyle pointStyle = value ? PointStyle.SolidDiamond : PointStyle.None;

                    var graphs = new[] { multiGraph };
                    foreach (ScatterGraph graph in graphs)
                    {
                        foreach (XYPlot plot in graph.Plots)
                        {
                            // Markers take each plot's line color. The loop also reaches the grid
                            // plots, because they are inserted into the same Plots collection.
                            plot.PointColor = plot.LineColor;
                            plot.PointStyle = pointStyle;
                        }
                    }

                    pointsVisible = value;
                }
            }
        }

        public Boolean CursorVisible
        {
            get { return rh; }
            set { rh = value; }
        }

        public Boolean FullView
        {
            get { return fullView; }
            set
            {
                if (fullView != value)
                {
                    fullView = value;
                    // The command receives the new value, true to collapse and false to restore.
                    collapsePlotcommand.Execute(fullView);
                }
            }
        }

        public PageZoom ZoomMode
        {
            get { return zoomMode; }
            set
            {
                if (zoomMode != value)
                {
                    var graphs = new[] { multiGraph };
                    foreach (XYGraph graph in graphs)
                    {
                        // All enables zoom on both axes, Horizontal enables it on X only, and any
                        // other value enables it on Y only. Pan and the other interaction flags
                        // stay as they are.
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

                    zoomMode = value;
                }
            }
        }

        public void ZoomIn()
        {
            // Factor above 1 zooms in; ZoomOut uses 0.8 to zoom out around the point.
            multiGraph.ZoomAroundPoint(1.2f);
        }

        public void ZoomOut()
        {
            multiGraph.ZoomAroundPoint(0.8f);
        }

        public void ZoomFit()
        {
            multiGraph.ResetZoomPan();
        }
        #endregion

        #region Private methods

        public void InitPage()
        {
            // When the device is offline nothing happens: the axes keep the designer range of
            // ±50000 and no grid or circles are drawn.
            if (device.IsOnline)
            {
                List<String> parameterNames = circlePlotData.GetParameterNames();

                // Expects GetParameterNames to return at least four names, with the amplitude
                // minimum and maximum at positions 2 and 3.
                Parameter minEncoderCosSinAmplitude = new Parameter(parameterNames[2]);
                Parameter maxEncoderCosSinAmplitude = new Parameter(parameterNames[3]);

                List<Parameter> parameters = new List<Parameter> { minEncoderCosSinAmplitude, maxEncoderCosSinAmplitude };

                using (IParameterReader reader = device.CreateReader())
                    if (reader.Read(parameters))
                    {
                        // Y range is the maximum amplitude plus a 600 margin on each side. For
                        // example, a maximum of 10000 gives -10600 to 10600.
                        Double maxAmplitude = (Double)maxEncoderCosSinAmplitude.Value + 600;
                        multiGraph.YAxes[0].Range = new Range(maxAmplitude * -1, maxAmplitude);
                        Range plotRange = multiGraph.XAxes[0].Range;

                        // Value holds a boxed Double, so it is unboxed as Double and then
                        // truncated. For example, 9999.7 becomes 9999.
                        encoderCosSinAmplitudeMin = (Int32)(Double)minEncoderCosSinAmplitude.Value;
                        encoderCosSinAmplitudeMinSquared = encoderCosSinAmplitudeMin * encoderCosSinAmplitudeMin;

                        encoderCosSinAmplitudeMax = (Int32)(Double)maxEncoderCosSinAmplitude.Value;
                        encoderCosSinAmplitudeMaxSquared = encoderCosSinAmplitudeMax * encoderCosSinAmplitudeMax;

                        // Points kept equal seconds divided by sample period. For example, a 0.001
                        // s period gives 2 / 0.001 = 2000 points, after which the oldest are
                        // dropped.
                        encoderSineVsCosine.HistoryCapacity =
                            (Int32)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        encoderSineAdjVsCosineAdj.HistoryCapacity =
                            (Int32)Math.Round(plotsHistoryCapacityS / SampleRate.Task1.Seconds);
                        
                        // Order matters: the grid and diagonals use the X range before
                        // CompensateCircleGraphDistortion narrows or widens it.
                        intitGridPlots();
                        PlotMinMaxCircles();
                        CompensateCircleGraphDistortion();
                    }
            }
        }

        /// <summary>
        /// Fits an ellipse to the points by least squares, modelling x² as a linear mix of y², xy,
        /// y, x and 1 around the mean. It returns false when the lengths differ or there are 6
        /// points or fewer.
        /// </summary>
        private Boolean LeastSquaresFit(Double[] Xs, Double[] Ys, LeastSquaresFitResultSet rs)
        {
            int N = Xs.Length;
            if (Xs.Length != Ys.Length || Xs.Length <= 6) return false;

            double avX = Statistics.Mean(Xs);
            double avY = Statistics.Mean(Ys);

            // x and y are the caller's arrays, not copies, so the centring below changes Xs and Ys
            // in place.
            double[] x = Xs,
                    y = Ys;

            // Design matrix M has columns y², xy, y, x and 1; vx2 is the target vector x².
            double[,] m = new double[N, 5];
            double[] vx2 = new double[N];

            double sum;

            for (Int32 i = 0; i < N; i++)
            {
                x[i] -= avX;
                y[i] -= avY;

                m[i, 0] = y[i] * y[i];
                m[i, 1] = y[i] * x[i];
                m[i, 2] = y[i];
                m[i, 3] = x[i];
                m[i, 4] = 1.0;

                vx2[i] = x[i] * x[i];
            }

            // Builds the 5×5 normal matrix MᵀM.
            double[,] mTm = new double[5, 5];

            for (Int32 i = 0; i < 5; i++)
                for (Int32 j = 0; j < 5; j++)
                {
                    sum = 0;
                    for (Int32 k = 0; k < N; k++) sum += m[k, i] * m[k, j];
                    mTm[i, j] = sum;
                }

            // Uses the pseudo-inverse so that a singular MᵀM still yields coefficients.
            double[,] pinvm = LinearAlgebra.PseudoInverse(mTm, 1.0);

            double[] mTb = new double[5];

            for (Int32 i = 0; i < 5; i++)
            {
                sum = 0;
                for (Int32 k = 0; k < N; k++) sum += m[k, i] * vx2[k];
                mTb[i] = sum;
            }

            // x1 = pinv(MᵀM)·Mᵀx² holds the five least-squares coefficients, in the same order as
            // the columns.
            double[] x1 = new double[5];

            for (Int32 i = 0; i < 5; i++)
            {
                sum = 0;
                for (Int32 j = 0; j < 5; j++) sum += pinvm[i, j] * mTb[j];
                x1[i] = sum;
            }

            // Angle and centre come from the coefficients. The y² coefficient must be negative:
            // otherwise Math.Sqrt returns NaN and the results become NaN.
            rs.phi = Math.Asin(-x1[1] / 2 / Math.Sqrt(-x1[0]));
            rs.B1 = -x1[2] / (2 * x1[0] + x1[1]);
            rs.B2 = x1[3] / (2 - x1[1]);
            double v = x1[4] + rs.B2 * rs.B2 - x1[0] * rs.B1 * rs.B1 + 2 * rs.B1 * rs.B2 * Math.Sin(rs.phi) * Math.Sqrt(-x1[0]);
            rs.A2 = Math.Sqrt(v) / Math.Abs(Math.Cos(rs.phi));
            rs.A1 = rs.A2 / Math.Sqrt(-x1[0]);

            // Restores the centre to uncentred coordinates and converts phi from radians to
            // degrees.
            rs.B1 += avX;
            rs.B2 += avY;
            rs.phi *= 180 / Math.PI;

            return true;
        }

        /// <summary>
        /// Creates the grid plots only while gridPlots is empty, so the circle count is computed on
        /// the first call only; on later calls numGridPlots stays 0.
        /// </summary>
        private void intitGridPlots()
        {
            Int32 numGridPlots = 0;

            if (gridPlots.Count == 0)
            {
                // One circle per 2500 units of the X maximum, truncated. For example, 50000 / 2500
                // gives 20 circles.
                numGridPlots = (Int32)(multiGraph.XAxes[0].Range.Maximum / 2500);

                for (Int32 i = 0; i < numGridPlots; i++)
                {
                    // draw circles
                    ScatterPlot lineSection = new ScatterPlot
                    {
                        LineColor = Color.DarkGray,
                        PointColor = Color.DarkGray,
                        XAxis = xEncoderCosine,
                        YAxis = yEncoderSine
                    };
                    gridPlots.Add(lineSection);
                    // Inserting at index 0 places the grid plots ahead of the data and limit plots
                    // in the collection.
                    multiGraph.Plots.Insert(0, lineSection);
                }

                for (Int32 i = 0; i < 2; i++)
                {
                    // draw lines
                    ScatterPlot lineSection = new ScatterPlot
                    {
                        LineColor = Color.DarkGray,
                        PointColor = Color.DarkGray,
                        LineStyle = LineStyle.Solid,
                        LineColorPrecedence = ColorPrecedence.UserColor,
                        XAxis = xEncoderCosine,
                        YAxis = yEncoderSine,
                    };

                    // Origin line styling repeats on each pass with the same values.
                    multiGraph.XAxes[0].OriginLineWidth = 2f;
                    multiGraph.XAxes[0].OriginLineColor = Color.DarkGray;

                    multiGraph.YAxes[0].OriginLineWidth = 2f;
                    multiGraph.YAxes[0].OriginLineColor = Color.DarkGray;                  

                    gridPlots.Add(lineSection);
                    multiGraph.Plots.Insert(0, lineSection);
                }
            }

            for (Int32 i = 0; i < numGridPlots; i++)
            {
                // Radius is 500·(i·10) = 5000·i. With 20 circles the radii run 0, 5000, …, 95000,
                // and the first circle is a single point at the origin.
                PlotCircle(500 * (i * 10), gridPlots[i]);
            }

            // The two entries after the circles receive the diagonals.
            PlotLines(gridPlots[numGridPlots], gridPlots[numGridPlots + 1]);
           }

        public void ClearPlot()
        {
            // Only the sample plots are cleared; grid and limit circles stay.
            encoderSineVsCosine.ClearData();
            encoderSineAdjVsCosineAdj.ClearData();
        }

        internal void UpdateMeasurement(
            MeasurementSample[] cosSinMeasurement1Samples,
            MeasurementSample[] cosSinMeasurement2Samples,
            MeasurementSample[] cosSinAdjMeasurement1Samples,
            MeasurementSample[] cosSinAdjMeasurement2Samples)
        {
            // Invoke runs the lambda on the UI thread and blocks the caller until it finishes.
            multiGraph.Invoke(
                    new Action(() =>
                    {
                        MeasurementSample[] measurement1Samples = null;
                        MeasurementSample[] measurement2Samples = null;

                        MeasurementUtility.AlignTimeStamps(
                            cosSinMeasurement1Samples,
                            cosSinMeasurement2Samples,
                            ref measurement1Samples,
                            ref measurement2Samples);

                        // Plots a pair only when alignment produced both arrays; the first array
                        // supplies X and the second supplies Y.
                        if (measurement1Samples != null && measurement2Samples != null)
                        {
                            Double[] measurement1Values = measurement1Samples.Select(x => x.Value).ToArray();
                            Double[] measurement2Values = measurement2Samples.Select(x => x.Value).ToArray();

                            encoderSineVsCosine.PlotXYAppend(measurement1Values, measurement2Values);
                        }

                        // The same locals are passed again, so the adjusted plot uses whatever
                        // this second call leaves in them.
                        MeasurementUtility.AlignTimeStamps(
                            cosSinAdjMeasurement1Samples,
                            cosSinAdjMeasurement2Samples,
                            ref measurement1Samples,
                            ref measurement2Samples);

                        if (measurement1Samples != null && measurement2Samples != null)
                        {
                            Double[] measurement1Values = measurement1Samples.Select(x => x.Value).ToArray();
                            Double[] measurement2Values = measurement2Samples.Select(x => x.Value).ToArray();

                            encoderSineAdjVsCosineAdj.PlotXYAppend(measurement1Values, measurement2Values);
                        }
                    })
          );
        }

        /// <summary>
        /// Makes one data unit as long on screen in X as in Y, so circles appear round. The new X
        /// interval is the Y interval times plot width divided by plot height, centred on zero.
        /// </summary>
        private void CompensateCircleGraphDistortion()
        {
            // compute graphs scale (X_range_interval/Y_range_interval)
            Double scale = multiGraph.XAxes[0].Range.Interval / multiGraph.YAxes[0].Range.Interval;

            // compute graphs aspect ratio
            Rectangle plotAreaBounds = this.multiGraph.PlotAreaBounds;
            double scaleY = plotAreaBounds.Height;
            plotAreaBounds = this.multiGraph.PlotAreaBounds;
            // Worked example: a Y interval of 21200 in a 400×300 plot area gives a new X interval
            // of 21200·400/300 ≈ 28267, so the X range becomes about ±14133.
            Double aspectRatio = scale * (scaleY / plotAreaBounds.Width);

            // compute new distortion uncompensated x axes range
            Double scaleXMax = multiGraph.XAxes[0].Range.Interval / aspectRatio;

            // compute new distortion compensated x axes ranges
            Double scaleXMax2 = scaleXMax / 2;
            Double scaleXMin = (0 - scaleXMax2);

            // set new x axes range
            if (scaleXMin != 0 && scaleXMax2 != 0)
            {
                // A zero half-width leaves the X range unchanged.
                Range scaleRange = new Range(scaleXMin, scaleXMax2);
                multiGraph.XAxes[0].Range = scaleRange;
            }
        }

        private void PlotLines(ScatterPlot plot1, ScatterPlot plot2)
        {
            // plot the lines from the outermost maximum circle across the x and y axes
            Double[] line1x = new Double[2];
            Double[] line1y = new Double[2];
            Double[] line2x = new Double[2];
            Double[] line2y = new Double[2];

            // Both coordinates use the X maximum M, giving diagonals from (M, M) to (−M, −M) and
            // from (−M, M) to (M, −M).
            line1x[0] = multiGraph.XAxes[0].Range.Maximum;
            line1y[0] = multiGraph.XAxes[0].Range.Maximum;

            line1x[1] = -multiGraph.XAxes[0].Range.Maximum;
            line1y[1] = -multiGraph.XAxes[0].Range.Maximum;

            plot1.PlotXY(line1x, line1y);

            line2x[0] = -multiGraph.XAxes[0].Range.Maximum;
            line2y[0] = multiGraph.XAxes[0].Range.Maximum;

            line2x[1] = multiGraph.XAxes[0].Range.Maximum;
            line2y[1] = -multiGraph.XAxes[0].Range.Maximum;

            plot2.PlotXY(line2x, line2y);
        }

        private void PlotCircle(Double radious, ScatterPlot plot)
        {
            double[] xs, t, ys, x, y;

            t = new double[1000];
            xs = new double[1000];
            ys = new double[1000];
            x = new double[1000];
            y = new double[1000];

            // calculate circle angles
            for (Int32 i = 0; i < 1000; i++)
            {
                // 1000 evenly spaced angles from 0 up to one step short of 2π, so the curve's last
                // point stops just before its first.
                t[i] = i * 2 * Math.PI / 1000;
            }

            // calculate circle x and y coordinates based on radious and circle angles
            for (Int32 i = 0; i < 1000; i++)
            {
                // Sine for X and cosine for Y puts the first point at (0, radius).
                xs[i] = radious * Math.Sin(t[i]);
                ys[i] = radious * Math.Cos(t[i]);
            }

            // plot circle
            plot.PlotXY(xs, ys);
        }

        /// <summary>
        /// The amplitudes are whole numbers, so fractional limits have already been truncated when
        /// the circles are drawn.
        /// </summary>
        private void PlotMinMaxCircles()
        {
            // min circle plotting
            PlotCircle(this.encoderCosSinAmplitudeMin, minCosineVsMinSine);

            // max circle plotting
            PlotCircle(this.encoderCosSinAmplitudeMax, maxCosineVsMaxSine);
        }

        private void OnLegendMouseClick(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Legend click handling is delegated to PlotUtility.
            PlotUtility.LegendMouseClickHandler(sender, e);
        }

        /// <summary>
        /// Disposes the components container only for an explicit dispose, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the graph with four plots in the order raw samples, adjusted samples, min circle
        /// and max circle. It fixes both axes at ±50000, puts the graph and legend in the split
        /// container's two panels, and binds each legend item to its plot.
        /// </summary>
        private void InitializeComponent()
        {
            multiGraph = new ScatterGraph();
            encoderSineVsCosine = new ScatterPlot();
            xEncoderCosine = new XAxis();
            yEncoderSine = new YAxis();
            encoderSineAdjVsCosineAdj = new ScatterPlot();
            minCosineVsMinSine = new ScatterPlot();
            maxCosineVsMaxSine = new ScatterPlot();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            legend3 = new NationalInstruments.UI.WindowsForms.Legend();
            legendItem2 = new NationalInstruments.UI.LegendItem();
            legendItem5 = new NationalInstruments.UI.LegendItem();
            legendItem6 = new NationalInstruments.UI.LegendItem();
            legendItem7 = new NationalInstruments.UI.LegendItem();

            ((ISupportInitialize)(this.multiGraph)).BeginInit();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.legend3)).BeginInit();
            this.SuspendLayout();
            // 
            // multiGraph
            // 
            this.multiGraph.Border = NationalInstruments.UI.Border.None;
            this.multiGraph.Dock = DockStyle.Fill;
            this.multiGraph.InteractionMode = ((NationalInstruments.UI.GraphInteractionModes)((((((((NationalInstruments.UI.GraphInteractionModes.ZoomX | NationalInstruments.UI.GraphInteractionModes.ZoomY) | NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint) | NationalInstruments.UI.GraphInteractionModes.PanX) | NationalInstruments.UI.GraphInteractionModes.PanY) | NationalInstruments.UI.GraphInteractionModes.DragCursor) | NationalInstruments.UI.GraphInteractionModes.DragAnnotationCaption) | NationalInstruments.UI.GraphInteractionModes.EditRange)));

            this.multiGraph.Location = new System.Drawing.Point(0, 0);
            this.multiGraph.Name = "multiGraph";
            this.multiGraph.Plots.AddRange(new ScatterPlot[] { 
                encoderSineVsCosine, 
                encoderSineAdjVsCosineAdj, 
                minCosineVsMinSine, 
                maxCosineVsMaxSine});
            this.multiGraph.Size = new System.Drawing.Size(434, 479);
            this.multiGraph.TabIndex = 2;
            this.multiGraph.UseColorGenerator = true;
            this.multiGraph.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xEncoderCosine});
            this.multiGraph.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yEncoderSine});
            this.multiGraph.ZoomAnimation = false;
            // 
            // encoderSineVsCosine
            // 
            this.encoderSineVsCosine.LineColor = System.Drawing.Color.DarkViolet;
            this.encoderSineVsCosine.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserColor;
            this.encoderSineVsCosine.LineStyle = NationalInstruments.UI.LineStyle.None;
            this.encoderSineVsCosine.PointColor = System.Drawing.Color.DarkViolet;
            this.encoderSineVsCosine.PointSize = new System.Drawing.Size(1, 1);
            this.encoderSineVsCosine.PointStyle = NationalInstruments.UI.PointStyle.SolidCircle;
            this.encoderSineVsCosine.XAxis = this.xEncoderCosine;
            this.encoderSineVsCosine.YAxis = this.yEncoderSine;

            // 
            // xEncoderCosine
            // 
            this.xEncoderCosine.Caption = "Encoder CosSin [0]";
            this.xEncoderCosine.MajorDivisions.GridColor = System.Drawing.Color.DimGray;
            this.xEncoderCosine.MajorDivisions.GridVisible = true;
            this.xEncoderCosine.MinorDivisions.GridColor = System.Drawing.Color.DimGray;
            this.xEncoderCosine.MinorDivisions.GridVisible = true;
            this.xEncoderCosine.Mode = NationalInstruments.UI.AxisMode.Fixed;
            this.xEncoderCosine.OriginLineColor = System.Drawing.Color.DarkGray;
            this.xEncoderCosine.OriginLineVisible = true;
            this.xEncoderCosine.OriginLineWidth = 4F;
            this.xEncoderCosine.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // yEncoderSine
            // 
            this.yEncoderSine.Caption = "Encoder CosSin [1]";            
            this.yEncoderSine.MajorDivisions.GridColor = System.Drawing.Color.DimGray;
            this.yEncoderSine.MajorDivisions.GridVisible = true;
            this.yEncoderSine.MinorDivisions.GridColor = System.Drawing.Color.DimGray;
            this.yEncoderSine.MinorDivisions.GridVisible = true;
            this.yEncoderSine.Mode = NationalInstruments.UI.AxisMode.Fixed;
            this.yEncoderSine.OriginLineColor = System.Drawing.Color.DarkGray;
            this.yEncoderSine.OriginLineVisible = true;
            this.yEncoderSine.OriginLineWidth = 4F;
            this.yEncoderSine.Range = new NationalInstruments.UI.Range(-50000D, 50000D);
            // 
            // encoderSineAdjVsCosineAdj
            // 
            this.encoderSineAdjVsCosineAdj.LineColor = System.Drawing.Color.Lime;
            this.encoderSineAdjVsCosineAdj.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserColor;
            this.encoderSineAdjVsCosineAdj.LineStyle = NationalInstruments.UI.LineStyle.None;
            this.encoderSineAdjVsCosineAdj.PointColor = System.Drawing.Color.Lime;
            this.encoderSineAdjVsCosineAdj.PointSize = new System.Drawing.Size(1, 1);
            this.encoderSineAdjVsCosineAdj.PointStyle = NationalInstruments.UI.PointStyle.SolidCircle;
            this.encoderSineAdjVsCosineAdj.XAxis = this.xEncoderCosine;
            this.encoderSineAdjVsCosineAdj.YAxis = this.yEncoderSine;
            // 
            // minCosineVsMinSine
            // 
            this.minCosineVsMinSine.LineColor = System.Drawing.Color.Orange;
            this.minCosineVsMinSine.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserColor;
            this.minCosineVsMinSine.LineWidth = 3F;
            this.minCosineVsMinSine.PointColor = System.Drawing.Color.Orange;
            this.minCosineVsMinSine.XAxis = this.xEncoderCosine;
            this.minCosineVsMinSine.YAxis = this.yEncoderSine;
            // 
            // maxCosineVsMaxSine
            // 
            this.maxCosineVsMaxSine.LineColor = System.Drawing.Color.Red;
            this.maxCosineVsMaxSine.LineColorPrecedence = NationalInstruments.UI.ColorPrecedence.UserColor;
            this.maxCosineVsMaxSine.LineWidth = 3F;
            this.maxCosineVsMaxSine.PointColor = System.Drawing.Color.Red;
            this.maxCosineVsMaxSine.XAxis = this.xEncoderCosine;
            this.maxCosineVsMaxSine.YAxis = this.yEncoderSine;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.multiGraph);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(legend3);
            this.splitContainer1.Size = new System.Drawing.Size(623, 479);
            this.splitContainer1.SplitterDistance = 434;
            this.splitContainer1.TabIndex = 3;
            // 
            // legend3
            // 
            this.legend3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.legend3.Items.AddRange(new NationalInstruments.UI.LegendItem[] {
                legendItem2,
                legendItem5,
                legendItem6,
                legendItem7});
            legend3.Location = new System.Drawing.Point(0, 0);
            legend3.Name = "legend3";
            legend3.Size = new System.Drawing.Size(185, 479);
            legend3.TabIndex = 14;
            legend3.MouseClick += new System.Windows.Forms.MouseEventHandler(OnLegendMouseClick);
            // 
            // legendItem2
            // 
            legendItem2.Source = encoderSineVsCosine;
            legendItem2.Text = "Encoder Sine vs Cosine";
            // 
            // legendItem5
            // 
            legendItem5.Source = encoderSineAdjVsCosineAdj;
            legendItem5.Text = "Encoder Sine vs Cosine Adj.";
            // 
            // legendItem6
            // 
            legendItem6.Source = this.minCosineVsMinSine;
            legendItem6.Text = "Minimum";
            // 
            // legendItem7
            // 
            legendItem7.Source = maxCosineVsMaxSine;
            legendItem7.Text = "Maximum";
            // 
            // CirclePlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "CirclePlot";
            this.Size = new System.Drawing.Size(623, 479);

            ((ISupportInitialize)(this.multiGraph)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.legend3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
