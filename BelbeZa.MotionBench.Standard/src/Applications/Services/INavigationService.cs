using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Models;

namespace BelbeZa.MotionBench.Standard.Applications.Services
{
    /// <summary>
    /// The page tree of the Standard mode: one root node per device, the selected node, and the
    /// guided-configuration context of the selected device.
    /// </summary>
    public interface INavigationService : INotifyPropertyChanged
    {
        ICommand RefreshCommand { get; }

        ReadOnlyObservableCollection<PageNode> PageNodes { get; }

        PageNode SelectedNode { get; set; }

        string GuidedConfigurationContext { get; set; }

        bool SelectNodeByName(string nodeName);

        IEnumerable<object> GetUserStates(Device device);
    }
}
