// Stand-in for NationalInstruments.UI.XYCursor (not served as a package): a vertical cursor line on a
// plot, drawn and dragged by the graph that holds it.
using System;
using System.ComponentModel;
using System.Drawing;
using NationalInstruments.UI.WindowsForms;

namespace NationalInstruments.UI
{
    public class XYCursor : ISupportInitialize
    {
        private XYPlot plot;
        private double xPosition;
        private CursorSnapMode snapMode = CursorSnapMode.SnapToPlane;
        private bool visible = true;
        private Color color = Color.Cyan;
        private CursorCrosshairMode horizontalCrosshairMode = CursorCrosshairMode.FullLength;
        private bool labelVisible;
        private XYCursorLabelDisplay labelDisplay = XYCursorLabelDisplay.LabelAndPointValue;
        private PointStyle pointStyle = PointStyle.None;
        private Size pointSize = new Size(7, 7);

        public XYCursor()
        {
        }

        public XYCursor(XYPlot plot)
        {
            this.plot = plot;
        }

        internal XYGraph Owner { get; set; }

        /// <summary>Raised after the user has dragged the cursor.</summary>
        public event EventHandler<AfterMoveXYCursorEventArgs> AfterMove;

        public XYPlot Plot
        {
            get { return plot; }
            set
            {
                plot = value;
                Snap();
            }
        }

        /// <summary>With NearestPoint or ToPlot the position moves onto the X of the nearest data point.</summary>
        public double XPosition
        {
            get { return xPosition; }
            set
            {
                xPosition = value;
                Snap();
            }
        }

        public CursorSnapMode SnapMode
        {
            get { return snapMode; }
            set
            {
                snapMode = value;
                Snap();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Changed();
            }
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Changed();
            }
        }

        public CursorCrosshairMode HorizontalCrosshairMode
        {
            get { return horizontalCrosshairMode; }
            set
            {
                horizontalCrosshairMode = value;
                Changed();
            }
        }

        public bool LabelVisible
        {
            get { return labelVisible; }
            set
            {
                labelVisible = value;
                Changed();
            }
        }

        public XYCursorLabelDisplay LabelDisplay
        {
            get { return labelDisplay; }
            set
            {
                labelDisplay = value;
                Changed();
            }
        }

        public PointStyle PointStyle
        {
            get { return pointStyle; }
            set
            {
                pointStyle = value;
                Changed();
            }
        }

        public Size PointSize
        {
            get { return pointSize; }
            set
            {
                pointSize = value;
                Changed();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            Changed();
        }

        /// <summary>The Y of the plot's data point nearest to the cursor, if the plot has data.</summary>
        internal bool TryGetY(out double y)
        {
            y = 0;
            if (plot == null)
            {
                return false;
            }
            lock (XYGraph.DataLock)
            {
                int index = plot.NearestIndex(xPosition);
                if (index < 0)
                {
                    return false;
                }
                y = plot.Points[index].Y;
                return true;
            }
        }

        internal void OnAfterMove()
        {
            if (AfterMove != null)
            {
                AfterMove(this, new AfterMoveXYCursorEventArgs());
            }
        }

        private void Snap()
        {
            if (snapMode != CursorSnapMode.SnapToPlane && plot != null && plot.Snappable)
            {
                lock (XYGraph.DataLock)
                {
                    int index = plot.NearestIndex(xPosition);
                    if (index >= 0)
                    {
                        xPosition = plot.Points[index].X;
                    }
                }
            }
            Changed();
        }

        private void Changed()
        {
            if (Owner != null)
            {
                Owner.Invalidate();
            }
        }
    }
}
