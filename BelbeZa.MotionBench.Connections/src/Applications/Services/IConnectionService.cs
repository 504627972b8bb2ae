/*
 * Exposes a read-only observable list of monitored devices plus the add, update and details
 * commands as get-only properties for consumers.
 */
namespace BelbeZa.MotionBench.Connections.Applications.Services
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using BelbeZa.MotionBench.Connections.Domain;

    public interface IConnectionService
    {
        ReadOnlyObservableCollection<IMonitoredDevice> MonitoredDevices { get; }

        ICommand AddCommand { get; }

        ICommand UpdateCommand { get; }

        ICommand DetailsCommand { get; }
    }
}
