using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    /// <summary>
    /// Shows the low BitCount bits of Value as a row (or column) of numbered boxes, filled when the
    /// bit is set. Unless read-only, a click on a box toggles its bit. AutoLayout sizes the
    /// control to its boxes.
    /// </summary>
    public class Bitmask : Control
    {
        private const int BoxSize = 20;
        private uint bitCount = 8;
        private ulong value;
        private Color bitSetColor = Color.SkyBlue;
        private Color bitNotSetColor = Color.LightGray;
        private Orientation orientation = Orientation.Horizontal;
        private bool autoLayout;

        public Bitmask()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public event EventHandler ValueChanged;

        public uint BitCount
        {
            get { return this.bitCount; }
            set { this.bitCount = value; this.UpdateLayout(); }
        }

        public ulong Value
        {
            get { return this.value; }

            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.Invalidate();
                    this.ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Color BitSetColor
        {
            get { return this.bitSetColor; }
            set { this.bitSetColor = value; this.Invalidate(); }
        }

        public Color BitNotSetColor
        {
            get { return this.bitNotSetColor; }
            set { this.bitNotSetColor = value; this.Invalidate(); }
        }

        public Orientation Orientation
        {
            get { return this.orientation; }
            set { this.orientation = value; this.UpdateLayout(); }
        }

        public bool AutoLayout
        {
            get { return this.autoLayout; }
            set { this.autoLayout = value; this.UpdateLayout(); }
        }

        public bool ReadOnly { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int bit = 0; bit < this.bitCount; bit++)
            {
                var box = this.GetBox(bit);
                using (var brush = new SolidBrush((this.value & (1ul << bit)) != 0 ? this.bitSetColor : this.bitNotSetColor))
                using (var textBrush = new SolidBrush(this.ForeColor))
                {
                    e.Graphics.FillRectangle(brush, box);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                    var text = bit.ToString();
                    var size = e.Graphics.MeasureString(text, this.Font);
                    e.Graphics.DrawString(text, this.Font, textBrush, box.X + ((box.Width - size.Width) / 2), box.Y + ((box.Height - size.Height) / 2));
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!this.ReadOnly)
            {
                for (int bit = 0; bit < this.bitCount; bit++)
                {
                    if (this.GetBox(bit).Contains(e.Location))
                    {
                        this.Value ^= 1ul << bit;
                    }
                }
            }
        }

        /// <summary>
        /// Bit 0 is the last box, so the boxes read like the binary number.
        /// </summary>
        private Rectangle GetBox(int bit)
        {
            int position = (int)this.bitCount - 1 - bit;
            return this.orientation == Orientation.Horizontal
                ? new Rectangle(position * (BoxSize + 2), 0, BoxSize, BoxSize)
                : new Rectangle(0, position * (BoxSize + 2), BoxSize, BoxSize);
        }

        private void UpdateLayout()
        {
            if (this.autoLayout)
            {
                int length = ((int)this.bitCount * (BoxSize + 2)) + 1;
                this.Size = this.orientation == Orientation.Horizontal ? new Size(length, BoxSize + 1) : new Size(BoxSize + 1, length);
            }

            this.Invalidate();
        }
    }
}
