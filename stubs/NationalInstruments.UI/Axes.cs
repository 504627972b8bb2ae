// Stand-in for NationalInstruments.UI's axes (not served as a package): each X or Y axis carries its own
// settings and hands them to a ZedGraph axis (a Y axis owns one; X axis 0 of a graph uses the pane's).
using System;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.UI.WindowsForms;
using ZG = ZedGraph;

namespace NationalInstruments.UI
{
    public abstract class Axis : IDisposable
    {
        private string caption = string.Empty;
        private Font captionFont = Control.DefaultFont;
        private Color captionForeColor = SystemColors.ControlText;
        private AxisMode mode = AxisMode.AutoScaleLoose;
        private Range range = new Range(0, 10);
        private bool visible = true;
        private Color originLineColor = Color.Gray;
        private bool originLineVisible;
        private float originLineWidth = 1f;
        private ZG.Axis zedAxis;
        private double expandedMin = double.NaN;
        private double expandedMax = double.NaN;

        internal Axis()
        {
            MajorDivisions = new AxisDivisions(this, true);
            MinorDivisions = new AxisDivisions(this, false);
            CustomDivisions = new AxisCustomDivisionCollection();
            CustomDivisions.Changed = ApplyCustomDivisions;
        }

        internal XYGraph Owner { get; set; }

        /// <summary>The ZedGraph axis that shows this axis; setting it hands over every setting.</summary>
        internal ZG.Axis ZedAxis
        {
            get { return zedAxis; }
            set
            {
                zedAxis = value;
                if (zedAxis != null)
                {
                    zedAxis.MajorGrid.IsZeroLine = false;
                    zedAxis.MajorTic.IsOpposite = false;
                    zedAxis.MinorTic.IsOpposite = false;
                    zedAxis.MajorTic.IsInside = false;
                    zedAxis.MinorTic.IsInside = false;
                    zedAxis.IsVisible = visible;
                    ApplyTitle();
                    MajorDivisions.Apply();
                    MinorDivisions.Apply();
                    SetScale(range.Minimum, range.Maximum);
                    ApplyCustomDivisions();
                    ApplyOwnSettings();
                }
            }
        }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value ?? string.Empty;
                ApplyTitle();
            }
        }

        public Font CaptionFont
        {
            get { return captionFont; }
            set
            {
                captionFont = value ?? Control.DefaultFont;
                ApplyTitle();
            }
        }

        public Color CaptionForeColor
        {
            get { return captionForeColor; }
            set
            {
                captionForeColor = value;
                ApplyTitle();
            }
        }

        public AxisMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                expandedMin = expandedMax = double.NaN;
                if (zedAxis != null)
                {
                    // Fixed and StripChart keep the range now shown; an autoscale mode fits the data at once.
                    zedAxis.Scale.MinAuto = zedAxis.Scale.MaxAuto = IsAutoScale;
                    if (IsAutoScale && Owner != null)
                    {
                        Owner.RescaleNow();
                    }
                }
                Changed();
            }
        }

        /// <summary>The range now shown: the set range, or the fitted, zoomed or panned one.</summary>
        public Range Range
        {
            get { return zedAxis == null ? range : new Range(zedAxis.Scale.Min, zedAxis.Scale.Max); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                range = value;
                SetScale(range.Minimum, range.Maximum);
                Changed();
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (zedAxis != null)
                {
                    zedAxis.IsVisible = value;
                }
                Changed();
            }
        }

        public AxisDivisions MajorDivisions { get; private set; }

        public AxisDivisions MinorDivisions { get; private set; }

        public AxisCustomDivisionCollection CustomDivisions { get; private set; }

        public Color OriginLineColor
        {
            get { return originLineColor; }
            set
            {
                originLineColor = value;
                Changed();
            }
        }

        public bool OriginLineVisible
        {
            get { return originLineVisible; }
            set
            {
                originLineVisible = value;
                Changed();
            }
        }

        public float OriginLineWidth
        {
            get { return originLineWidth; }
            set
            {
                originLineWidth = value;
                Changed();
            }
        }

        /// <summary>Takes the axis out of the graph that holds it.</summary>
        public void Dispose()
        {
            if (Owner != null)
            {
                Owner.RemoveAxis(this);
            }
        }

        internal bool IsAutoScale
        {
            get { return mode == AxisMode.AutoScaleLoose || mode == AxisMode.AutoScaleVisibleLoose || mode == AxisMode.AutoScaleExpanding; }
        }

        /// <summary>StripChart: keeps the set width and moves the window so the newest X value is at its right end.</summary>
        internal void FollowStrip(double newest)
        {
            if (mode == AxisMode.StripChart && zedAxis != null && (newest > zedAxis.Scale.Max || newest < zedAxis.Scale.Min))
            {
                SetScale(newest - range.Interval, newest);
            }
        }

        /// <summary>AutoScaleExpanding: after a fit, widens the range to everything shown so far.</summary>
        internal void KeepExpanded()
        {
            if (mode != AxisMode.AutoScaleExpanding || zedAxis == null)
            {
                return;
            }
            if (!double.IsNaN(expandedMin))
            {
                SetScale(Math.Min(expandedMin, zedAxis.Scale.Min), Math.Max(expandedMax, zedAxis.Scale.Max));
            }
            expandedMin = zedAxis.Scale.Min;
            expandedMax = zedAxis.Scale.Max;
        }

        internal void ResetExpansion()
        {
            expandedMin = expandedMax = double.NaN;
        }

        /// <summary>Hands settings that only one kind of axis has to the ZedGraph axis.</summary>
        internal virtual void ApplyOwnSettings()
        {
        }

        internal void Changed()
        {
            if (Owner != null)
            {
                Owner.OnAxisChanged();
            }
        }

        private void SetScale(double minimum, double maximum)
        {
            if (zedAxis == null)
            {
                return;
            }
            // Setting Min or Max turns ZedGraph's autoscale off, so the mode's setting follows.
            zedAxis.Scale.Min = minimum;
            zedAxis.Scale.Max = maximum;
            zedAxis.Scale.MinAuto = zedAxis.Scale.MaxAuto = IsAutoScale;
        }

        private void ApplyTitle()
        {
            if (zedAxis != null)
            {
                zedAxis.Title.Text = caption;
                zedAxis.Title.IsVisible = caption.Length > 0;
                ZG.FontSpec spec = zedAxis.Title.FontSpec;
                spec.Family = captionFont.FontFamily.Name;
                spec.Size = captionFont.SizeInPoints;
                spec.IsBold = captionFont.Bold;
                spec.IsItalic = captionFont.Italic;
                spec.FontColor = captionForeColor;
                spec.Border.IsVisible = false;
                spec.Fill.IsVisible = false;
            }
            Changed();
        }

        /// <summary>
        /// With custom divisions the axis has a tick at every whole number and labels only the
        /// values that have a division, with that division's text.
        /// </summary>
        private void ApplyCustomDivisions()
        {
            if (zedAxis == null)
            {
                return;
            }
            zedAxis.ScaleFormatEvent -= FormatCustomDivision;
            bool custom = CustomDivisions.Count > 0;
            if (custom)
            {
                zedAxis.Scale.MajorStep = 1;
                zedAxis.Scale.MinorStep = 1;
                zedAxis.ScaleFormatEvent += FormatCustomDivision;
            }
            zedAxis.Scale.MajorStepAuto = !custom;
            zedAxis.Scale.MinorStepAuto = !custom;
            Changed();
        }

        private string FormatCustomDivision(ZG.GraphPane pane, ZG.Axis axis, double value, int index)
        {
            foreach (AxisCustomDivision division in CustomDivisions)
            {
                if (Math.Abs(division.Value - value) < 1e-9)
                {
                    return division.Text;
                }
            }
            return string.Empty;
        }
    }

    public sealed class XAxis : Axis
    {
    }

    public sealed class YAxis : Axis
    {
        private int minimumWidth;

        public YAxis()
        {
            ZedAxis = new ZG.YAxis();
        }

        /// <summary>Space kept for the axis, in pixels.</summary>
        public int MinimumWidth
        {
            get { return minimumWidth; }
            set
            {
                minimumWidth = value;
                ApplyOwnSettings();
                Changed();
            }
        }

        internal override void ApplyOwnSettings()
        {
            ZedAxis.MinSpace = minimumWidth;
        }
    }

    /// <summary>The major or minor grid of an axis.</summary>
    public sealed class AxisDivisions
    {
        private readonly Axis owner;
        private readonly bool major;
        private Color gridColor = Color.Gray;
        private bool gridVisible;

        internal AxisDivisions(Axis owner, bool major)
        {
            this.owner = owner;
            this.major = major;
        }

        public Color GridColor
        {
            get { return gridColor; }
            set
            {
                gridColor = value;
                Apply();
            }
        }

        public bool GridVisible
        {
            get { return gridVisible; }
            set
            {
                gridVisible = value;
                Apply();
            }
        }

        internal void Apply()
        {
            ZG.Axis axis = owner.ZedAxis;
            if (axis == null)
            {
                return;
            }
            if (major)
            {
                axis.MajorGrid.Color = gridColor;
                axis.MajorGrid.IsVisible = gridVisible;
            }
            else
            {
                axis.MinorGrid.Color = gridColor;
                axis.MinorGrid.IsVisible = gridVisible;
            }
            owner.Changed();
        }
    }
}
