namespace BelbeZa.MotionBench.Connections.Presentation.Controls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// A busy indicator: spokes around a circle, one of them highlighted, turning while Active.
    /// </summary>
    internal class LoadingCircle : Control
    {
        private readonly Timer timer = new Timer();
        private int numberSpoke = 12;
        private int innerCircleRadius = 8;
        private int outerCircleRadius = 10;
        private int spokeThickness = 4;
        private int progress;
        private Color color = Color.DarkGray;
        private StylePreset stylePreset = StylePreset.Custom;

        public LoadingCircle()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            this.timer.Interval = 100;
            this.timer.Tick += (s, e) =>
            {
                this.progress = (this.progress + 1) % this.numberSpoke;
                this.Invalidate();
            };
        }

        public bool Active
        {
            get { return this.timer.Enabled; }
            set { this.timer.Enabled = value; this.Invalidate(); }
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; this.Invalidate(); }
        }

        public int InnerCircleRadius
        {
            get { return this.innerCircleRadius; }
            set { this.innerCircleRadius = value; this.Invalidate(); }
        }

        public int OuterCircleRadius
        {
            get { return this.outerCircleRadius; }
            set { this.outerCircleRadius = value; this.Invalidate(); }
        }

        public int NumberSpoke
        {
            get { return this.numberSpoke; }
            set { this.numberSpoke = Math.Max(1, value); this.progress = 0; this.Invalidate(); }
        }

        public int SpokeThickness
        {
            get { return this.spokeThickness; }
            set { this.spokeThickness = value; this.Invalidate(); }
        }

        /// <summary>
        /// Milliseconds between two steps of the turn.
        /// </summary>
        public int RotationSpeed
        {
            get { return this.timer.Interval; }
            set { this.timer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// The named presets set the spokes and radii; Custom leaves them as they are.
        /// </summary>
        public StylePreset StylePreset
        {
            get { return this.stylePreset; }
            set
            {
                this.stylePreset = value;
                switch (value)
                {
                    case StylePreset.MacOsx:
                        this.SetCircle(12, 2, 5, 11);
                        break;
                    case StylePreset.Firefox:
                        this.SetCircle(8, 4, 6, 7);
                        break;
                    case StylePreset.IE7:
                        this.SetCircle(24, 4, 8, 9);
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The highlighted spoke has the full colour; the ones behind it fade.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            var centre = new PointF(this.Width / 2f, this.Height / 2f);
            for (int i = 0; i < this.numberSpoke; i++)
            {
                double angle = 2 * Math.PI * ((this.progress + i) % this.numberSpoke) / this.numberSpoke;
                int alpha = this.Active ? 255 * (i + 1) / this.numberSpoke : 60;
                using (var pen = new Pen(Color.FromArgb(alpha, this.color), this.spokeThickness))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(
                        pen,
                        centre.X + (float)(this.innerCircleRadius * Math.Cos(angle)),
                        centre.Y + (float)(this.innerCircleRadius * Math.Sin(angle)),
                        centre.X + (float)(this.outerCircleRadius * Math.Cos(angle)),
                        centre.Y + (float)(this.outerCircleRadius * Math.Sin(angle)));
                }
            }
        }

        private void SetCircle(int spokes, int thickness, int inner, int outer)
        {
            this.NumberSpoke = spokes;
            this.SpokeThickness = thickness;
            this.InnerCircleRadius = inner;
            this.OuterCircleRadius = outer;
        }
    }
}
