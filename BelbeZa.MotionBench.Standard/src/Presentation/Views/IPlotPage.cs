namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// A graph page shown by a <see cref="PlotFrame"/>: the frame's buttons zoom it, show its
    /// points and cursors and toggle its full view; InitPage runs each time the frame shows it.
    /// </summary>
    public interface IPlotPage
    {
        string PageName { get; }

        bool PointsVisible { get; set; }

        bool CursorVisible { get; set; }

        bool FullView { get; set; }

        PageZoom ZoomMode { get; set; }

        void ZoomIn();

        void ZoomOut();

        void ZoomFit();

        void InitPage();
    }
}
