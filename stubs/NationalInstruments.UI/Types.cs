// Stand-in for NationalInstruments.UI's small types (not served as a package): the enums, ranges, event
// arguments and delegates that the graph windows and plot pages use.
using System;
using System.Drawing;

namespace NationalInstruments.UI
{
    /// <summary>An immutable axis range from Minimum to Maximum.</summary>
    public sealed class Range
    {
        public Range(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double Interval
        {
            get { return Maximum - Minimum; }
        }

        public override string ToString()
        {
            return Minimum + " - " + Maximum;
        }
    }

    /// <summary>
    /// How an axis chooses its range: AutoScale* fit the data, AutoScaleExpanding only ever widens,
    /// Fixed keeps the set range, StripChart keeps its width and follows the newest X value.
    /// </summary>
    public enum AxisMode
    {
        AutoScaleLoose,
        AutoScaleVisibleLoose,
        AutoScaleExpanding,
        Fixed,
        StripChart
    }

    [Flags]
    public enum GraphInteractionModes
    {
        ZoomX = 1,
        ZoomY = 2,
        ZoomAroundPoint = 4,
        PanX = 8,
        PanY = 16,
        DragCursor = 32,
        DragAnnotationCaption = 64,
        EditRange = 128
    }

    /// <summary>What a plain left-button drag does; PanX pans, the others zoom.</summary>
    public enum GraphDefaultInteractionMode
    {
        ZoomXY,
        ZoomFitX,
        PanX,
        EditRange
    }

    public enum PointStyle
    {
        None,
        Cross,
        Plus,
        EmptyCircle,
        EmptyDiamond,
        EmptySquare,
        EmptyTriangleDown,
        EmptyTriangleLeft,
        EmptyTriangleRight,
        EmptyTriangleUp,
        SolidCircle,
        SolidDiamond,
        SolidSquare,
        SolidTriangleDown,
        SolidTriangleLeft,
        SolidTriangleRight,
        SolidTriangleUp
    }

    public enum LineStyle
    {
        None,
        Solid
    }

    /// <summary>XYStep draws a step along X, then Y; YXStep along Y, then X.</summary>
    public enum LineStep
    {
        None,
        XYStep,
        YXStep
    }

    /// <summary>
    /// ColorGenerator: a plot whose line colour was never set takes the next colour of a graph with
    /// UseColorGenerator. UserDefinedColor (also spelled UserColor) keeps the plot's own colour.
    /// </summary>
    public enum ColorPrecedence
    {
        ColorGenerator,
        UserDefinedColor,
        UserColor = UserDefinedColor
    }

    /// <summary>NearestPoint and ToPlot move the cursor onto the nearest data point; SnapToPlane lets it go anywhere.</summary>
    public enum CursorSnapMode
    {
        SnapToPlane,
        NearestPoint,
        ToPlot
    }

    public enum CursorCrosshairMode
    {
        FullLength,
        None
    }

    /// <summary>LabelAndPointValue shows "(x, y)" by the cursor, ShowY only y.</summary>
    public enum XYCursorLabelDisplay
    {
        LabelAndPointValue,
        ShowY
    }

    public enum Border
    {
        Default,
        None
    }

    /// <summary>Vertical puts one item per row; ByRow and Automatic fill rows left to right.</summary>
    public enum LegendItemLayoutMode
    {
        Vertical,
        ByRow,
        Automatic
    }

    public enum PropertyEditorDisplayMode
    {
        NameAndValue,
        Value
    }

    public enum PropertyEditorRenderMode
    {
        Default,
        System
    }

    /// <summary>A labelled value on an axis, shown in place of the numbers.</summary>
    public sealed class AxisCustomDivision
    {
        public AxisCustomDivision(double value, string text)
        {
            Value = value;
            Text = text;
        }

        public double Value { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>Names a property of an object for a ToolStripPropertyEditor to edit.</summary>
    public sealed class PropertyEditorSource
    {
        public PropertyEditorSource(object source, string propertyName)
        {
            Source = source;
            PropertyName = propertyName;
        }

        internal object Source { get; private set; }

        internal string PropertyName { get; private set; }

        internal object Value
        {
            get { return Source.GetType().GetProperty(PropertyName).GetValue(Source, null); }
        }
    }

    public class ActionEventArgs : EventArgs
    {
    }

    public delegate void ActionEventHandler(object sender, ActionEventArgs e);

    public class AfterMoveXYCursorEventArgs : EventArgs
    {
    }

    public class AfterDrawLegendItemEventArgs : EventArgs
    {
        internal AfterDrawLegendItemEventArgs(Graphics graphics)
        {
            Graphics = graphics;
        }

        /// <summary>Clipped to the item's bounds.</summary>
        public Graphics Graphics { get; private set; }
    }
}
