// Stand-in for Crownwood.Magic.Docking.State (Magic library, not served as a package): where a
// docking window sits.
namespace Crownwood.Magic.Docking
{
    public enum State
    {
        Floating,
        DockTop,
        DockBottom,
        DockLeft,
        DockRight,
    }
}
