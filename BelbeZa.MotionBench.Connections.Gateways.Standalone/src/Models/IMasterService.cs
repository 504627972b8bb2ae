/*
 * Declares a disposable contract for a service that can be started and shut down, toggle a link,
 * choose among network adapters, list devices, read and set master and device states, load an XML
 * configuration file and download a file to a device while reporting Int32 progress.
 */
using System;
using System.Collections.Generic;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    public interface IMasterService : IDisposable
    {
        Boolean IsRunning { get; }

        Boolean Run();
        void Shutdown();
        Boolean SetLinkState(Boolean active);
        IEnumerable<NetworkAdapter> ListAdapters();
        NetworkAdapter GetAdapter();
        Boolean SetAdapter(NetworkAdapter networkAdapter);
        IEnumerable<DeviceInformation> ListDevices();
        EthercatState GetMasterState();
        Boolean SetMasterState(EthercatState state);
        /// <summary>
        /// This overload adds an attempt limit, maxAttempts.
        /// </summary>
        Boolean SetMasterState(EthercatState state, Int32 maxAttempts);
        EthercatState GetSlaveState(DeviceInformation device);
        Boolean SetXmlConfiguration(String fileName);
        Boolean FileDownload(DeviceInformation device, String path, Action<Int32> progressHandler);
    }
}
