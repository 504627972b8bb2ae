// Stand-in for Crownwood.Magic.Common.VisualStyle (Magic library, not served as a package): the
// look of the docking windows.
namespace Crownwood.Magic.Common
{
    public enum VisualStyle
    {
        /// <summary>Flat windows, tabs along the bottom.</summary>
        IDE,

        /// <summary>Sunken windows, tabs along the top.</summary>
        Plain,
    }
}
