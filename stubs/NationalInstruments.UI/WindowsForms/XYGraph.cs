// Stand-in for NationalInstruments.UI.WindowsForms' XY graphs (not served as a package): ScatterGraph and
// WaveformGraph are ZedGraph controls. Y axes become the pane's Y axes (one ZedGraph Y axis each), X axis 0
// the pane's X axis, plots ZedGraph line items; cursors and origin lines are drawn over the chart.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZG = ZedGraph;

namespace NationalInstruments.UI.WindowsForms
{
    public abstract class XYGraph : ZG.ZedGraphControl, ISupportInitialize
    {
        /// <summary>Guards plot data between the threads that plot and the thread that draws.</summary>
        internal static readonly object DataLock = new object();

        private static readonly Color[] GeneratedColors =
        {
            Color.Red, Color.Lime, Color.Yellow, Color.Cyan, Color.Magenta, Color.Orange, Color.DodgerBlue, Color.White
        };

        private readonly ZG.YAxis spareYAxis = new ZG.YAxis { IsVisible = false };
        private readonly Keys defaultPanModifierKeys;
        private readonly Keys defaultZoomModifierKeys;
        private GraphInteractionModes interactionMode;
        private GraphDefaultInteractionMode interactionModeDefault = GraphDefaultInteractionMode.ZoomXY;
        private Border border = Border.Default;
        private bool useColorGenerator;
        private bool scaleDirty = true;
        private bool resetting;
        private int zoomDepth;
        private XYCursor draggedCursor;

        internal XYGraph()
        {
            XAxes = new XAxisCollection();
            XAxes.ItemAdded = axis => axis.Owner = this;
            XAxes.ItemRemoved = axis =>
            {
                axis.Owner = null;
                axis.ZedAxis = null;
            };
            XAxes.Changed = BindXAxis;
            YAxes = new YAxisCollection();
            YAxes.ItemAdded = axis => axis.Owner = this;
            YAxes.ItemRemoved = axis => axis.Owner = null;
            YAxes.Changed = OnLayoutChanged;
            Cursors = new XYCursorCollection();
            Cursors.ItemAdded = cursor => cursor.Owner = this;
            Cursors.ItemRemoved = cursor => cursor.Owner = null;
            Cursors.Changed = Invalidate;

            ZG.GraphPane pane = GraphPane;
            pane.Title.IsVisible = false;
            pane.Legend.IsVisible = false;
            pane.IsFontsScaled = false;
            pane.Fill = new ZG.Fill(SystemColors.Control);
            pane.Chart.Fill = new ZG.Fill(Color.Black);
            pane.XAxis.Title.IsVisible = false;
            IsShowContextMenu = false;
            IsShowPointValues = false;
            defaultPanModifierKeys = PanModifierKeys;
            defaultZoomModifierKeys = ZoomModifierKeys;
            ZoomEvent += OnZedZoom;
            MouseDownEvent += OnZedMouseDown;
            MouseMoveEvent += OnZedMouseMove;
            MouseUpEvent += OnZedMouseUp;
            InteractionMode = GraphInteractionModes.ZoomX | GraphInteractionModes.ZoomY | GraphInteractionModes.PanX
                | GraphInteractionModes.PanY | GraphInteractionModes.DragCursor;
            ZoomAnimation = true;
        }

        public event ActionEventHandler Zoom;

        public event ActionEventHandler Pan;

        public event ActionEventHandler ZoomPanUndone;

        public event ActionEventHandler ZoomPanReset;

        /// <summary>Only the first X axis is drawn; plots always use it.</summary>
        public XAxisCollection XAxes { get; private set; }

        /// <summary>Every Y axis is drawn, side by side on the left.</summary>
        public YAxisCollection YAxes { get; private set; }

        public XYCursorCollection Cursors { get; private set; }

        /// <summary>
        /// ZoomX/ZoomY: drag a rectangle to zoom; ZoomAroundPoint: mouse wheel; PanX/PanY: pan;
        /// DragCursor: drag cursor lines. EditRange and DragAnnotationCaption change nothing here.
        /// </summary>
        public GraphInteractionModes InteractionMode
        {
            get { return interactionMode; }
            set
            {
                interactionMode = value;
                IsEnableHZoom = (value & GraphInteractionModes.ZoomX) != 0;
                IsEnableVZoom = (value & GraphInteractionModes.ZoomY) != 0;
                IsEnableWheelZoom = (value & GraphInteractionModes.ZoomAroundPoint) != 0;
                IsEnableHPan = (value & GraphInteractionModes.PanX) != 0;
                IsEnableVPan = (value & GraphInteractionModes.PanY) != 0;
            }
        }

        /// <summary>PanX makes a plain left drag pan (Ctrl+drag zooms); the others make it zoom.</summary>
        public GraphDefaultInteractionMode InteractionModeDefault
        {
            get { return interactionModeDefault; }
            set
            {
                interactionModeDefault = value;
                bool pan = value == GraphDefaultInteractionMode.PanX;
                PanModifierKeys = pan ? Keys.None : defaultPanModifierKeys;
                ZoomModifierKeys = pan ? defaultPanModifierKeys : defaultZoomModifierKeys;
            }
        }

        public Border Border
        {
            get { return border; }
            set
            {
                border = value;
                GraphPane.Border.IsVisible = value != Border.None;
                Invalidate();
            }
        }

        /// <summary>When on, each plot whose line colour was never set takes a colour by its position.</summary>
        public bool UseColorGenerator
        {
            get { return useColorGenerator; }
            set
            {
                useColorGenerator = value;
                if (value)
                {
                    foreach (XYPlot plot in PlotItems)
                    {
                        GenerateColor(plot);
                    }
                }
            }
        }

        /// <summary>Kept for the designer; ZedGraph zooms without animation.</summary>
        public bool ZoomAnimation { get; set; }

        /// <summary>The chart rectangle in client coordinates.</summary>
        public Rectangle PlotAreaBounds
        {
            get
            {
                lock (DataLock)
                {
                    SyncLayout();
                    if (scaleDirty || GraphPane.Chart.Rect.IsEmpty)
                    {
                        Rescale(null);
                    }
                    return Rectangle.Round(GraphPane.Chart.Rect);
                }
            }
        }

        /// <summary>Zooms the allowed directions (ZoomX, ZoomY) by factor around the middle; above 1 zooms in.</summary>
        public void ZoomAroundPoint(float factor)
        {
            if (factor <= 0)
            {
                throw new ArgumentOutOfRangeException("factor");
            }
            lock (DataLock)
            {
                SyncLayout();
                GraphPane.ZoomStack.Push(GraphPane, ZG.ZoomState.StateType.Zoom);
                zoomDepth = GraphPane.ZoomStack.Count;
                if ((interactionMode & GraphInteractionModes.ZoomX) != 0)
                {
                    ZoomAbout(GraphPane.XAxis.Scale, factor);
                }
                if ((interactionMode & GraphInteractionModes.ZoomY) != 0)
                {
                    foreach (ZG.YAxis axis in GraphPane.YAxisList)
                    {
                        ZoomAbout(axis.Scale, factor);
                    }
                }
            }
            Invalidate();
            Raise(Zoom);
        }

        /// <summary>Undoes every zoom and pan; autoscaled axes fit the data again.</summary>
        public void ResetZoomPan()
        {
            lock (DataLock)
            {
                resetting = true;
                try
                {
                    ZoomOutAll(GraphPane);
                }
                finally
                {
                    resetting = false;
                }
                zoomDepth = 0;
                foreach (Axis axis in AllAxes())
                {
                    if (axis.IsAutoScale && axis.ZedAxis != null)
                    {
                        axis.ZedAxis.Scale.MinAuto = axis.ZedAxis.Scale.MaxAuto = true;
                    }
                }
                scaleDirty = true;
            }
            Invalidate();
            Raise(ZoomPanReset);
        }

        public void ClearData()
        {
            foreach (XYPlot plot in PlotItems)
            {
                plot.ClearData();
            }
            foreach (Axis axis in AllAxes())
            {
                axis.ResetExpansion();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            OnLayoutChanged();
        }

        internal abstract IEnumerable<XYPlot> PlotItems { get; }

        internal abstract void RemovePlot(Plot plot);

        internal void RemoveAxis(Axis axis)
        {
            if (axis is XAxis)
            {
                XAxes.Remove((XAxis)axis);
            }
            else
            {
                YAxes.Remove(axis as YAxis);
            }
        }

        internal void WirePlots<T>(ItemCollection<T> plots) where T : XYPlot
        {
            plots.ItemAdded = plot =>
            {
                plot.Owner = this;
                // A plot without axes uses the graph's first ones.
                if (plot.XAxis == null && XAxes.Count > 0)
                {
                    plot.XAxis = XAxes[0];
                }
                if (plot.YAxis == null && YAxes.Count > 0)
                {
                    plot.YAxis = YAxes[0];
                }
                if (useColorGenerator)
                {
                    GenerateColor(plot);
                }
            };
            plots.ItemRemoved = plot => plot.Owner = null;
            plots.Changed = OnLayoutChanged;
        }

        internal void OnDataChanged()
        {
            scaleDirty = true;
            Invalidate();
        }

        internal void OnLayoutChanged()
        {
            scaleDirty = true;
            Invalidate();
        }

        internal void OnAxisChanged()
        {
            scaleDirty = true;
            Invalidate();
        }

        /// <summary>Fits the autoscaled axes to the data now, so their Range shows the fit at once.</summary>
        internal void RescaleNow()
        {
            lock (DataLock)
            {
                SyncLayout();
                Rescale(null);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (DataLock)
            {
                SyncLayout();
                if (scaleDirty)
                {
                    Rescale(e.Graphics);
                }
                base.OnPaint(e);
                DrawOverlay(e.Graphics);
            }
        }

        private IEnumerable<Axis> AllAxes()
        {
            foreach (XAxis axis in XAxes)
            {
                yield return axis;
            }
            foreach (YAxis axis in YAxes)
            {
                yield return axis;
            }
        }

        private void BindXAxis()
        {
            for (int i = 0; i < XAxes.Count; i++)
            {
                ZG.Axis target = i == 0 ? GraphPane.XAxis : null;
                if (XAxes[i].ZedAxis != target)
                {
                    XAxes[i].ZedAxis = target;
                }
            }
            OnLayoutChanged();
        }

        private void GenerateColor(XYPlot plot)
        {
            int index = 0;
            foreach (XYPlot other in PlotItems)
            {
                if (other == plot)
                {
                    break;
                }
                index++;
            }
            plot.TakeGeneratedColor(GeneratedColors[index % GeneratedColors.Length]);
        }

        /// <summary>Puts the Y axes and the plots' line items into the ZedGraph pane.</summary>
        private void SyncLayout()
        {
            ZG.GraphPane pane = GraphPane;
            pane.YAxisList.Clear();
            foreach (YAxis axis in YAxes)
            {
                pane.YAxisList.Add((ZG.YAxis)axis.ZedAxis);
            }
            if (pane.YAxisList.Count == 0)
            {
                pane.YAxisList.Add(spareYAxis);
            }
            pane.CurveList.Clear();
            foreach (XYPlot plot in PlotItems)
            {
                plot.Curve.YAxisIndex = Math.Max(0, plot.YAxis == null ? 0 : YAxes.IndexOf(plot.YAxis));
                pane.CurveList.Add(plot.Curve);
            }
        }

        private void Rescale(Graphics g)
        {
            for (int i = 0; i < XAxes.Count; i++)
            {
                double newest = double.NaN;
                foreach (XYPlot plot in PlotItems)
                {
                    bool onAxis = plot.XAxis == XAxes[i] || (plot.XAxis == null && i == 0);
                    if (onAxis && plot.Points.Count > 0 && !(plot.Points[plot.Points.Count - 1].X <= newest))
                    {
                        newest = plot.Points[plot.Points.Count - 1].X;
                    }
                }
                if (!double.IsNaN(newest))
                {
                    XAxes[i].FollowStrip(newest);
                }
            }
            if (g == null)
            {
                GraphPane.AxisChange();
            }
            else
            {
                GraphPane.AxisChange(g);
            }
            foreach (Axis axis in AllAxes())
            {
                axis.KeepExpanded();
            }
            scaleDirty = false;
        }

        private void DrawOverlay(Graphics g)
        {
            RectangleF chart = GraphPane.Chart.Rect;
            if (chart.Width <= 0 || chart.Height <= 0)
            {
                return;
            }
            Region clip = g.Clip;
            g.SetClip(chart);
            try
            {
                foreach (XAxis axis in XAxes)
                {
                    if (axis.OriginLineVisible && axis.ZedAxis != null && Shows(axis.ZedAxis.Scale, 0))
                    {
                        float x = axis.ZedAxis.Scale.Transform(0);
                        using (Pen pen = new Pen(axis.OriginLineColor, axis.OriginLineWidth))
                        {
                            g.DrawLine(pen, x, chart.Top, x, chart.Bottom);
                        }
                    }
                }
                foreach (YAxis axis in YAxes)
                {
                    if (axis.OriginLineVisible && Shows(axis.ZedAxis.Scale, 0))
                    {
                        float y = axis.ZedAxis.Scale.Transform(0);
                        using (Pen pen = new Pen(axis.OriginLineColor, axis.OriginLineWidth))
                        {
                            g.DrawLine(pen, chart.Left, y, chart.Right, y);
                        }
                    }
                }
                foreach (XYCursor cursor in Cursors)
                {
                    if (cursor.Visible && cursor.Plot != null && cursor.Plot.Owner == this)
                    {
                        DrawCursor(g, cursor, chart);
                    }
                }
            }
            finally
            {
                g.Clip = clip;
            }
        }

        private void DrawCursor(Graphics g, XYCursor cursor, RectangleF chart)
        {
            ZG.Scale xScale = GraphPane.XAxis.Scale;
            ZG.Scale yScale = cursor.Plot.YAxis != null && YAxes.Contains(cursor.Plot.YAxis)
                ? cursor.Plot.YAxis.ZedAxis.Scale : GraphPane.YAxisList[0].Scale;
            double x = cursor.XPosition;
            if (!Shows(xScale, x))
            {
                return;
            }
            float px = xScale.Transform(x);
            using (Pen pen = new Pen(cursor.Color))
            {
                g.DrawLine(pen, px, chart.Top, px, chart.Bottom);
                double y;
                if (!cursor.TryGetY(out y) || !Shows(yScale, y))
                {
                    return;
                }
                float py = yScale.Transform(y);
                if (cursor.HorizontalCrosshairMode == CursorCrosshairMode.FullLength)
                {
                    g.DrawLine(pen, chart.Left, py, chart.Right, py);
                }
                if (cursor.PointStyle != PointStyle.None)
                {
                    ZG.Symbol symbol = new ZG.Symbol(ZG.SymbolType.None, cursor.Color);
                    PointStyles.Apply(symbol, cursor.PointStyle, cursor.Color, cursor.PointSize);
                    symbol.DrawSymbol(g, GraphPane, (int)px, (int)py, 1f, false, new ZG.PointPair(x, y));
                }
                if (cursor.LabelVisible)
                {
                    string text = cursor.LabelDisplay == XYCursorLabelDisplay.ShowY
                        ? y.ToString("G5") : "(" + x.ToString("G5") + ", " + y.ToString("G5") + ")";
                    using (Brush brush = new SolidBrush(cursor.Color))
                    {
                        g.DrawString(text, Font, brush, px + 4, py - Font.Height - 2);
                    }
                }
            }
        }

        private static bool Shows(ZG.Scale scale, double value)
        {
            return value >= Math.Min(scale.Min, scale.Max) && value <= Math.Max(scale.Min, scale.Max);
        }

        private static void ZoomAbout(ZG.Scale scale, double factor)
        {
            double middle = (scale.Min + scale.Max) / 2;
            double half = (scale.Max - scale.Min) / 2 / factor;
            scale.Min = middle - half;
            scale.Max = middle + half;
            scale.MinAuto = scale.MaxAuto = false;
        }

        private void Raise(ActionEventHandler handler)
        {
            if (handler != null)
            {
                handler(this, new ActionEventArgs());
            }
        }

        private void OnZedZoom(ZG.ZedGraphControl sender, ZG.ZoomState oldState, ZG.ZoomState newState)
        {
            if (resetting)
            {
                return;
            }
            // An undo takes a state off the zoom stack; zooming and panning put one on.
            int depth = GraphPane.ZoomStack.Count;
            bool undone = depth < zoomDepth;
            zoomDepth = depth;
            Raise(undone ? ZoomPanUndone : newState != null && newState.Type == ZG.ZoomState.StateType.Pan ? Pan : Zoom);
        }

        private bool OnZedMouseDown(ZG.ZedGraphControl sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || (interactionMode & GraphInteractionModes.DragCursor) == 0
                || !GraphPane.Chart.Rect.Contains(e.Location))
            {
                return false;
            }
            foreach (XYCursor cursor in Cursors)
            {
                if (cursor.Visible && cursor.Plot != null && Shows(GraphPane.XAxis.Scale, cursor.XPosition)
                    && Math.Abs(GraphPane.XAxis.Scale.Transform(cursor.XPosition) - e.X) <= 4)
                {
                    draggedCursor = cursor;
                    return true;
                }
            }
            return false;
        }

        private bool OnZedMouseMove(ZG.ZedGraphControl sender, MouseEventArgs e)
        {
            if (draggedCursor == null)
            {
                return false;
            }
            draggedCursor.XPosition = GraphPane.XAxis.Scale.ReverseTransform(e.X);
            return true;
        }

        private bool OnZedMouseUp(ZG.ZedGraphControl sender, MouseEventArgs e)
        {
            if (draggedCursor == null)
            {
                return false;
            }
            XYCursor moved = draggedCursor;
            draggedCursor = null;
            moved.OnAfterMove();
            return true;
        }
    }

    public class ScatterGraph : XYGraph
    {
        public ScatterGraph()
        {
            Plots = new ScatterPlotCollection();
            WirePlots(Plots);
        }

        public ScatterPlotCollection Plots { get; private set; }

        internal override IEnumerable<XYPlot> PlotItems
        {
            get { return Plots ?? (IEnumerable<XYPlot>)new XYPlot[0]; }
        }

        internal override void RemovePlot(Plot plot)
        {
            Plots.Remove(plot as ScatterPlot);
        }
    }

    public class WaveformGraph : XYGraph
    {
        public WaveformGraph()
        {
            Plots = new WaveformPlotCollection();
            WirePlots(Plots);
        }

        public WaveformPlotCollection Plots { get; private set; }

        internal override IEnumerable<XYPlot> PlotItems
        {
            get { return Plots ?? (IEnumerable<XYPlot>)new XYPlot[0]; }
        }

        internal override void RemovePlot(Plot plot)
        {
            Plots.Remove(plot as WaveformPlot);
        }
    }
}
