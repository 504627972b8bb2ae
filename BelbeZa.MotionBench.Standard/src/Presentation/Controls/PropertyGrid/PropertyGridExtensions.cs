using System.Reflection;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid
{
    /// <summary>
    /// Extensions of the WinForms property grid.
    /// </summary>
    public static class PropertyGridExtensions
    {
        /// <summary>
        /// Moves the splitter between the names and the values to x pixels from the left. The grid
        /// offers no public member for it: its inner view is reached by reflection, the
        /// .NET Framework's (gridView.MoveSplitterTo) or Mono's (property_grid_view.SplitterPercent).
        /// </summary>
        public static void MoveSplitterTo(this System.Windows.Forms.PropertyGrid grid, int x)
        {
            const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var type = typeof(System.Windows.Forms.PropertyGrid);
            var view = type.GetField("gridView", Flags)?.GetValue(grid);
            if (view != null)
            {
                view.GetType().GetMethod("MoveSplitterTo", Flags)?.Invoke(view, new object[] { x });
                return;
            }

            view = type.GetField("property_grid_view", Flags)?.GetValue(grid);
            var percent = view?.GetType().GetProperty("SplitterPercent", Flags | BindingFlags.Public);
            if (percent != null && grid.Width > 0)
            {
                percent.SetValue(view, (double)x / grid.Width, null);
            }
        }
    }
}
