namespace BelbeZa.MotionBench.Advanced.Presentation.Windows
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Xml;
    using NationalInstruments.UI;

    /// <summary>
    /// How one signal is drawn in a graph window: line and point colour and style. The signal
    /// item copies the style onto its plot (UpdatePlotStyle).
    /// </summary>
    public class SignalStyle
    {
        /// <summary>
        /// Colours handed to new signals in turn, so that signals added one after another differ.
        /// </summary>
        private static readonly Color[] Colours =
        {
            Color.Yellow, Color.Lime, Color.Cyan, Color.Magenta, Color.Orange, Color.Red, Color.DodgerBlue, Color.White,
        };

        private static int nextColour;

        /// <summary>
        /// Takes the line and point settings of the plot. The line colour is the given one, else
        /// with newColour the next colour of the palette, else the plot's.
        /// </summary>
        public SignalStyle(bool newColour, ScatterPlot plot, Color? colour)
        {
            this.LineStyle = plot.LineStyle;
            this.LineWidth = plot.LineWidth;
            this.LineStep = plot.LineStep;
            this.PointStyle = plot.PointStyle;
            if (colour.HasValue)
            {
                this.LineColor = colour.Value;
            }
            else if (newColour)
            {
                this.LineColor = Colours[nextColour++ % Colours.Length];
            }
            else
            {
                this.LineColor = plot.LineColor;
            }

            this.PointColor = this.LineColor;
        }

        public Color LineColor { get; set; }

        public LineStyle LineStyle { get; set; }

        public float LineWidth { get; set; }

        public LineStep LineStep { get; set; }

        public Color PointColor { get; set; }

        public PointStyle PointStyle { get; set; }

        /// <summary>
        /// Lets the user change the style in a property grid; the changes apply as they are made.
        /// </summary>
        public void EditDialog()
        {
            using (Form form = new Form())
            {
                form.Text = "Signal Style";
                form.ClientSize = new Size(300, 260);
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;

                PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = this, ToolbarVisible = false, HelpVisible = false };
                Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(grid);
                form.Controls.Add(close);
                form.AcceptButton = close;
                form.ShowDialog();
            }
        }

        public void StoreState(XmlElement thisNode)
        {
            thisNode.SetAttribute("lineColor", ColorTranslator.ToHtml(this.LineColor));
            thisNode.SetAttribute("lineStyle", this.LineStyle.ToString());
            thisNode.SetAttribute("lineWidth", this.LineWidth.ToString(CultureInfo.InvariantCulture));
            thisNode.SetAttribute("lineStep", this.LineStep.ToString());
            thisNode.SetAttribute("pointColor", ColorTranslator.ToHtml(this.PointColor));
            thisNode.SetAttribute("pointStyle", this.PointStyle.ToString());
        }

        public void LoadState(XmlNode thisNode)
        {
            XmlElement element = (XmlElement)thisNode;
            this.LineColor = ColorTranslator.FromHtml(element.GetAttribute("lineColor"));
            this.LineStyle = (LineStyle)Enum.Parse(typeof(LineStyle), element.GetAttribute("lineStyle"));
            this.LineWidth = float.Parse(element.GetAttribute("lineWidth"), CultureInfo.InvariantCulture);
            this.LineStep = (LineStep)Enum.Parse(typeof(LineStep), element.GetAttribute("lineStep"));
            this.PointColor = ColorTranslator.FromHtml(element.GetAttribute("pointColor"));
            this.PointStyle = (PointStyle)Enum.Parse(typeof(PointStyle), element.GetAttribute("pointStyle"));
        }
    }
}
