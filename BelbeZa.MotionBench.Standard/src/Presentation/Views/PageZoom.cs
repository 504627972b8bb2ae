namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The axes a graph zooms on. The names are the texts of the plot frame's zoom menu.
    /// </summary>
    public enum PageZoom
    {
        Vertical,
        Horizontal,
        All
    }
}
