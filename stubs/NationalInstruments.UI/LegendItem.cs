// Stand-in for NationalInstruments.UI.LegendItem (not served as a package): one entry of a legend, a plot
// sample and a text.
using System;
using System.Windows.Forms;

namespace NationalInstruments.UI
{
    public class LegendItem
    {
        private XYPlot source;
        private string text = string.Empty;

        public LegendItem()
        {
        }

        public LegendItem(XYPlot source, string text)
        {
            Source = source;
            Text = text;
        }

        internal Control Owner { get; set; }

        /// <summary>Raised after the legend has drawn this item; the Graphics is clipped to the item.</summary>
        public event EventHandler<AfterDrawLegendItemEventArgs> AfterDraw;

        /// <summary>The plot whose line and points the item shows.</summary>
        public XYPlot Source
        {
            get { return source; }
            set
            {
                if (source != null)
                {
                    source.Changed -= SourceChanged;
                }
                source = value;
                if (source != null)
                {
                    source.Changed += SourceChanged;
                }
                SourceChanged(this, EventArgs.Empty);
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                SourceChanged(this, EventArgs.Empty);
            }
        }

        internal void OnAfterDraw(AfterDrawLegendItemEventArgs e)
        {
            if (AfterDraw != null)
            {
                AfterDraw(this, e);
            }
        }

        private void SourceChanged(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Owner.Invalidate();
            }
        }
    }
}
