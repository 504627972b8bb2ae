// Stand-in for NationalInstruments.UI.WindowsForms.Legend (not served as a package): a control that lists
// its items, each with a sample of its plot's line and points and the item's text.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZG = ZedGraph;

namespace NationalInstruments.UI.WindowsForms
{
    public class Legend : Control, ISupportInitialize
    {
        private static readonly ZG.GraphPane SymbolPane = new ZG.GraphPane();
        private LegendItemLayoutMode itemLayoutMode = LegendItemLayoutMode.Vertical;
        private Size itemSize = new Size(24, 16);

        public Legend()
        {
            Items = new LegendItemCollection();
            Items.ItemAdded = item => item.Owner = this;
            Items.ItemRemoved = item => item.Owner = null;
            Items.Changed = Invalidate;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public LegendItemCollection Items { get; private set; }

        public LegendItemLayoutMode ItemLayoutMode
        {
            get { return itemLayoutMode; }
            set
            {
                itemLayoutMode = value;
                Invalidate();
            }
        }

        /// <summary>Size of the plot sample in front of each item's text.</summary>
        public Size ItemSize
        {
            get { return itemSize; }
            set
            {
                itemSize = value;
                Invalidate();
            }
        }

        /// <summary>The item drawn at the point, or null.</summary>
        public LegendItem GetItemAt(int x, int y)
        {
            Rectangle[] bounds = ItemBounds();
            for (int i = 0; i < bounds.Length; i++)
            {
                if (bounds[i].Contains(x, y))
                {
                    return Items[i];
                }
            }
            return null;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle[] bounds = ItemBounds();
            for (int i = 0; i < bounds.Length; i++)
            {
                LegendItem item = Items[i];
                Rectangle sample = new Rectangle(bounds[i].X + 2, bounds[i].Y + (bounds[i].Height - itemSize.Height) / 2, itemSize.Width, itemSize.Height);
                XYPlot plot = item.Source;
                if (plot != null)
                {
                    int middle = sample.Y + sample.Height / 2;
                    if (plot.LineStyle != LineStyle.None)
                    {
                        using (Pen pen = new Pen(plot.LineColor, plot.LineWidth))
                        {
                            g.DrawLine(pen, sample.Left, middle, sample.Right, middle);
                        }
                    }
                    if (plot.PointStyle != PointStyle.None)
                    {
                        ZG.Symbol symbol = new ZG.Symbol(ZG.SymbolType.None, plot.PointColor);
                        PointStyles.Apply(symbol, plot.PointStyle, plot.PointColor, plot.PointSize);
                        symbol.DrawSymbol(g, SymbolPane, sample.X + sample.Width / 2, middle, 1f, false, new ZG.PointPair());
                    }
                }
                Rectangle text = new Rectangle(sample.Right + 4, bounds[i].Y, bounds[i].Right - sample.Right - 4, bounds[i].Height);
                TextRenderer.DrawText(g, item.Text, Font, text, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);

                Region clip = g.Clip;
                g.SetClip(bounds[i]);
                item.OnAfterDraw(new AfterDrawLegendItemEventArgs(g));
                g.Clip = clip;
            }
        }

        /// <summary>Vertical: one full-width row per item; otherwise items fill rows left to right.</summary>
        private Rectangle[] ItemBounds()
        {
            Rectangle[] bounds = new Rectangle[Items.Count];
            int x = 2;
            int y = 2;
            int rowHeight = 0;
            for (int i = 0; i < bounds.Length; i++)
            {
                Size text = TextRenderer.MeasureText(Items[i].Text, Font);
                int width = itemSize.Width + text.Width + 10;
                int height = Math.Max(itemSize.Height, text.Height) + 2;
                if (itemLayoutMode == LegendItemLayoutMode.Vertical)
                {
                    bounds[i] = new Rectangle(2, y, Math.Max(width, ClientSize.Width - 4), height);
                    y += height;
                    continue;
                }
                if (x > 2 && x + width > ClientSize.Width)
                {
                    x = 2;
                    y += rowHeight;
                    rowHeight = 0;
                }
                bounds[i] = new Rectangle(x, y, width, height);
                x += width;
                rowHeight = Math.Max(rowHeight, height);
            }
            return bounds;
        }
    }
}
