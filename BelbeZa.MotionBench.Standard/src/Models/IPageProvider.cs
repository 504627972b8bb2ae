using System.Collections.Generic;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Models
{
    /// <summary>
    /// Supplies the pages of a device's navigation tree. A user state (guided configuration)
    /// from GetUserStates, passed to SetUserState and then to GetPages, selects another tree.
    /// </summary>
    public interface IPageProvider
    {
        IEnumerable<PageNode> GetPages(Device device, object userState);

        IEnumerable<object> GetUserStates(Device device);

        bool SetUserState(Device device, object userState);
    }
}
