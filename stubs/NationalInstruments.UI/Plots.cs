// Stand-in for NationalInstruments.UI's plots (not served as a package): each plot keeps its points and
// draws them through a ZedGraph line item, with the NI line, point and history settings mapped onto it.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using NationalInstruments.UI.WindowsForms;
using ZG = ZedGraph;

namespace NationalInstruments.UI
{
    public abstract class Plot : IDisposable
    {
        private int historyCapacity = 1000;

        internal Plot()
        {
            Points = new ZG.PointPairList();
        }

        internal ZG.PointPairList Points { get; private set; }

        internal XYGraph Owner { get; set; }

        /// <summary>How many appended points are kept; the oldest go first.</summary>
        public int HistoryCapacity
        {
            get { return historyCapacity; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                lock (XYGraph.DataLock)
                {
                    historyCapacity = value;
                    TrimHistory();
                }
                DataChanged();
            }
        }

        public void ClearData()
        {
            lock (XYGraph.DataLock)
            {
                Points.Clear();
            }
            DataChanged();
        }

        /// <summary>Takes the plot out of the graph that holds it.</summary>
        public void Dispose()
        {
            if (Owner != null)
            {
                Owner.RemovePlot(this);
            }
        }

        internal void SetData(double[] xData, double[] yData, bool append)
        {
            if (xData == null || yData == null)
            {
                throw new ArgumentNullException(xData == null ? "xData" : "yData");
            }
            if (xData.Length != yData.Length)
            {
                throw new ArgumentException("The X and Y arrays must have the same length.");
            }
            lock (XYGraph.DataLock)
            {
                if (!append)
                {
                    Points.Clear();
                }
                for (int i = 0; i < xData.Length; i++)
                {
                    Points.Add(xData[i], yData[i]);
                }
                if (append)
                {
                    TrimHistory();
                }
            }
            DataChanged();
        }

        private void TrimHistory()
        {
            if (Points.Count > historyCapacity)
            {
                Points.RemoveRange(0, Points.Count - historyCapacity);
            }
        }

        internal void DataChanged()
        {
            if (Owner != null)
            {
                Owner.OnDataChanged();
            }
        }
    }

    public abstract class XYPlot : Plot
    {
        private XAxis xAxis;
        private YAxis yAxis;
        private Color lineColor = Color.White;
        private bool lineColorSet;
        private LineStyle lineStyle = LineStyle.Solid;
        private float lineWidth = 1f;
        private LineStep lineStep = LineStep.None;
        private Color pointColor = Color.White;
        private bool pointColorSet;
        private PointStyle pointStyle = PointStyle.None;
        private Size pointSize = new Size(5, 5);
        private bool visible = true;

        internal XYPlot(XAxis xAxis, YAxis yAxis)
        {
            Curve = new ZG.LineItem(string.Empty, Points, lineColor, ZG.SymbolType.None);
            Curve.Label.IsVisible = false;
            ApplyLine();
            ApplySymbol();
            this.xAxis = xAxis;
            this.yAxis = yAxis;
            Snappable = true;
            LineColorPrecedence = ColorPrecedence.ColorGenerator;
        }

        internal ZG.LineItem Curve { get; private set; }

        /// <summary>Raised when a setting that changes the plot's look changes.</summary>
        internal event EventHandler Changed;

        public XAxis XAxis
        {
            get { return xAxis; }
            set
            {
                xAxis = value;
                OnChanged();
            }
        }

        public YAxis YAxis
        {
            get { return yAxis; }
            set
            {
                yAxis = value;
                OnChanged();
            }
        }

        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                lineColorSet = true;
                ApplyLine();
            }
        }

        public ColorPrecedence LineColorPrecedence { get; set; }

        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set
            {
                lineStyle = value;
                ApplyLine();
            }
        }

        public float LineWidth
        {
            get { return lineWidth; }
            set
            {
                lineWidth = value;
                ApplyLine();
            }
        }

        public LineStep LineStep
        {
            get { return lineStep; }
            set
            {
                lineStep = value;
                ApplyLine();
            }
        }

        public Color PointColor
        {
            get { return pointColor; }
            set
            {
                pointColor = value;
                pointColorSet = true;
                ApplySymbol();
            }
        }

        public PointStyle PointStyle
        {
            get { return pointStyle; }
            set
            {
                pointStyle = value;
                ApplySymbol();
            }
        }

        public Size PointSize
        {
            get { return pointSize; }
            set
            {
                pointSize = value;
                ApplySymbol();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Curve.IsVisible = value;
                OnChanged();
            }
        }

        /// <summary>Whether cursors snap to this plot's points.</summary>
        public bool Snappable { get; set; }

        public object Tag { get; set; }

        public double[] GetXData()
        {
            lock (XYGraph.DataLock)
            {
                double[] values = new double[Points.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = Points[i].X;
                }
                return values;
            }
        }

        public double[] GetYData()
        {
            lock (XYGraph.DataLock)
            {
                double[] values = new double[Points.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = Points[i].Y;
                }
                return values;
            }
        }

        /// <summary>A graph that uses its colour generator gives this colour to a plot whose colours were never set.</summary>
        internal void TakeGeneratedColor(Color color)
        {
            if (LineColorPrecedence == ColorPrecedence.ColorGenerator && !lineColorSet)
            {
                lineColor = color;
                ApplyLine();
                if (!pointColorSet)
                {
                    pointColor = color;
                    ApplySymbol();
                }
            }
        }

        /// <summary>Index of the data point whose X is nearest to x, or -1 without data.</summary>
        internal int NearestIndex(double x)
        {
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < Points.Count; i++)
            {
                double distance = Math.Abs(Points[i].X - x);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }

        private void ApplyLine()
        {
            Curve.Line.Color = lineColor;
            Curve.Line.Width = lineWidth;
            Curve.Line.IsVisible = lineStyle != LineStyle.None;
            Curve.Line.Style = DashStyle.Solid;
            Curve.Line.StepType = lineStep == LineStep.XYStep ? ZG.StepType.ForwardStep
                : lineStep == LineStep.YXStep ? ZG.StepType.RearwardStep : ZG.StepType.NonStep;
            OnChanged();
        }

        private void ApplySymbol()
        {
            PointStyles.Apply(Curve.Symbol, pointStyle, pointColor, pointSize);
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
            if (Owner != null)
            {
                Owner.OnLayoutChanged();
            }
        }
    }

    public class ScatterPlot : XYPlot
    {
        public ScatterPlot() : base(null, null)
        {
        }

        public ScatterPlot(XAxis xAxis, YAxis yAxis) : base(xAxis, yAxis)
        {
        }

        /// <summary>Replaces the plot's data.</summary>
        public void PlotXY(double[] xData, double[] yData)
        {
            SetData(xData, yData, false);
        }

        /// <summary>Adds to the plot's data, keeping at most HistoryCapacity points.</summary>
        public void PlotXYAppend(double[] xData, double[] yData)
        {
            SetData(xData, yData, true);
        }
    }

    public class WaveformPlot : XYPlot
    {
        public WaveformPlot(XAxis xAxis, YAxis yAxis) : base(xAxis, yAxis)
        {
        }

        /// <summary>Replaces the plot's data with yData at X = start, start + increment, ...</summary>
        public void PlotY(double[] yData, double start, double increment)
        {
            if (yData == null)
            {
                throw new ArgumentNullException("yData");
            }
            double[] xData = new double[yData.Length];
            for (int i = 0; i < xData.Length; i++)
            {
                xData[i] = start + i * increment;
            }
            SetData(xData, yData, false);
        }
    }

    /// <summary>Maps NI point styles onto ZedGraph symbols.</summary>
    internal static class PointStyles
    {
        internal static void Apply(ZG.Symbol symbol, PointStyle style, Color color, Size size)
        {
            symbol.Size = Math.Max(size.Width, size.Height);
            symbol.Border.Color = color;
            symbol.Fill = new ZG.Fill(color);
            symbol.Fill.IsVisible = style.ToString().StartsWith("Solid", StringComparison.Ordinal);
            switch (style)
            {
                case PointStyle.None:
                    symbol.Type = ZG.SymbolType.None;
                    break;
                case PointStyle.Cross:
                    symbol.Type = ZG.SymbolType.XCross;
                    break;
                case PointStyle.Plus:
                    symbol.Type = ZG.SymbolType.Plus;
                    break;
                case PointStyle.EmptyCircle:
                case PointStyle.SolidCircle:
                    symbol.Type = ZG.SymbolType.Circle;
                    break;
                case PointStyle.EmptyDiamond:
                case PointStyle.SolidDiamond:
                    symbol.Type = ZG.SymbolType.Diamond;
                    break;
                case PointStyle.EmptySquare:
                case PointStyle.SolidSquare:
                    symbol.Type = ZG.SymbolType.Square;
                    break;
                case PointStyle.EmptyTriangleDown:
                case PointStyle.SolidTriangleDown:
                    symbol.Type = ZG.SymbolType.TriangleDown;
                    break;
                case PointStyle.EmptyTriangleUp:
                case PointStyle.SolidTriangleUp:
                    symbol.Type = ZG.SymbolType.Triangle;
                    break;
                default:
                    // Left and right triangles are drawn from a path in the unit square around the point.
                    bool left = style == PointStyle.EmptyTriangleLeft || style == PointStyle.SolidTriangleLeft;
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(left
                        ? new[] { new PointF(0.5f, -0.5f), new PointF(0.5f, 0.5f), new PointF(-0.5f, 0f) }
                        : new[] { new PointF(-0.5f, -0.5f), new PointF(-0.5f, 0.5f), new PointF(0.5f, 0f) });
                    symbol.UserSymbol = path;
                    symbol.Type = ZG.SymbolType.UserDefined;
                    break;
            }
        }
    }
}
