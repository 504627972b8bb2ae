using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    /// <summary>
    /// A row of seven-segment digits showing Value, e.g. the drive's LED display. A '.' lights the
    /// decimal point of the digit before it; characters that have no segment pattern are blank.
    /// </summary>
    public class SevenSegmentArray : Control
    {
        // Segments a..g as bits 0..6: a top, b upper right, c lower right, d bottom, e lower left,
        // f upper left, g middle.
        private static readonly Dictionary<char, int> Patterns = new Dictionary<char, int>
        {
            { '0', 0x3F }, { '1', 0x06 }, { '2', 0x5B }, { '3', 0x4F }, { '4', 0x66 }, { '5', 0x6D },
            { '6', 0x7D }, { '7', 0x07 }, { '8', 0x7F }, { '9', 0x6F }, { 'A', 0x77 }, { 'b', 0x7C },
            { 'C', 0x39 }, { 'c', 0x58 }, { 'd', 0x5E }, { 'E', 0x79 }, { 'F', 0x71 }, { 'H', 0x76 },
            { 'h', 0x74 }, { 'J', 0x1E }, { 'L', 0x38 }, { 'n', 0x54 }, { 'o', 0x5C }, { 'P', 0x73 },
            { 'r', 0x50 }, { 'S', 0x6D }, { 't', 0x78 }, { 'U', 0x3E }, { 'u', 0x1C }, { 'y', 0x6E },
            { '-', 0x40 }, { '_', 0x08 }, { ' ', 0x00 },
        };

        private int arrayCount = 4;
        private Color colorBackground = SystemColors.Control;
        private Color colorDark = Color.Gainsboro;
        private Color colorLight = Color.Red;
        private bool decimalShow = true;
        private Padding elementPadding = new Padding(4);
        private int elementWidth = 10;
        private float italicFactor;
        private string value = string.Empty;

        public SevenSegmentArray()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public int ArrayCount
        {
            get { return this.arrayCount; }
            set { this.arrayCount = value; this.Invalidate(); }
        }

        public Color ColorBackground
        {
            get { return this.colorBackground; }
            set { this.colorBackground = value; this.Invalidate(); }
        }

        public Color ColorDark
        {
            get { return this.colorDark; }
            set { this.colorDark = value; this.Invalidate(); }
        }

        public Color ColorLight
        {
            get { return this.colorLight; }
            set { this.colorLight = value; this.Invalidate(); }
        }

        public bool DecimalShow
        {
            get { return this.decimalShow; }
            set { this.decimalShow = value; this.Invalidate(); }
        }

        public Padding ElementPadding
        {
            get { return this.elementPadding; }
            set { this.elementPadding = value; this.Invalidate(); }
        }

        /// <summary>
        /// The width of a segment line, in hundredths of a digit's width.
        /// </summary>
        public int ElementWidth
        {
            get { return this.elementWidth; }
            set { this.elementWidth = value; this.Invalidate(); }
        }

        /// <summary>
        /// How far the digits lean: the top is shifted right by this part of the height.
        /// </summary>
        public float ItalicFactor
        {
            get { return this.italicFactor; }
            set { this.italicFactor = value; this.Invalidate(); }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value ?? string.Empty; this.Invalidate(); }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return this.Size;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.colorBackground);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Split Value into digits, each with its decimal point.
            var digits = new List<KeyValuePair<char, bool>>();
            foreach (char c in this.value)
            {
                if (c == '.' && digits.Count > 0 && !digits[digits.Count - 1].Value)
                {
                    digits[digits.Count - 1] = new KeyValuePair<char, bool>(digits[digits.Count - 1].Key, true);
                }
                else
                {
                    digits.Add(new KeyValuePair<char, bool>(c == '.' ? ' ' : c, c == '.'));
                }
            }

            float cellWidth = (float)this.Width / Math.Max(1, this.arrayCount);
            for (int i = 0; i < this.arrayCount; i++)
            {
                var digit = i < digits.Count ? digits[i] : new KeyValuePair<char, bool>(' ', false);
                var cell = new RectangleF(
                    (i * cellWidth) + this.elementPadding.Left,
                    this.elementPadding.Top,
                    cellWidth - this.elementPadding.Horizontal,
                    this.Height - this.elementPadding.Vertical);
                this.DrawDigit(e.Graphics, cell, digit.Key, digit.Value);
            }
        }

        private void DrawDigit(Graphics g, RectangleF cell, char c, bool point)
        {
            int pattern;
            if (!Patterns.TryGetValue(c, out pattern) && !Patterns.TryGetValue(char.ToUpperInvariant(c), out pattern) && !Patterns.TryGetValue(char.ToLowerInvariant(c), out pattern))
            {
                pattern = 0;
            }

            float w = cell.Width * 0.8f;
            float h = cell.Height;
            float t = Math.Max(1f, cell.Width * this.elementWidth / 100f);
            float x = cell.X, y = cell.Y, m = y + (h / 2);

            // Each segment as a line from one end to the other.
            var segments = new[]
            {
                new[] { new PointF(x + t, y + (t / 2)), new PointF(x + w - t, y + (t / 2)) },
                new[] { new PointF(x + w - (t / 2), y + t), new PointF(x + w - (t / 2), m - (t / 2)) },
                new[] { new PointF(x + w - (t / 2), m + (t / 2)), new PointF(x + w - (t / 2), y + h - t) },
                new[] { new PointF(x + t, y + h - (t / 2)), new PointF(x + w - t, y + h - (t / 2)) },
                new[] { new PointF(x + (t / 2), m + (t / 2)), new PointF(x + (t / 2), y + h - t) },
                new[] { new PointF(x + (t / 2), y + t), new PointF(x + (t / 2), m - (t / 2)) },
                new[] { new PointF(x + t, m), new PointF(x + w - t, m) },
            };

            for (int s = 0; s < segments.Length; s++)
            {
                using (var pen = new Pen((pattern & (1 << s)) != 0 ? this.colorLight : this.colorDark, t) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    g.DrawLine(pen, this.Lean(segments[s][0], cell), this.Lean(segments[s][1], cell));
                }
            }

            if (this.decimalShow)
            {
                using (var brush = new SolidBrush(point ? this.colorLight : this.colorDark))
                {
                    var p = this.Lean(new PointF(x + w + (t * 0.5f), y + h - t), cell);
                    g.FillEllipse(brush, p.X, p.Y, t, t);
                }
            }
        }

        private PointF Lean(PointF p, RectangleF cell)
        {
            return new PointF(p.X + ((cell.Bottom - p.Y) * this.italicFactor), p.Y);
        }
    }
}
