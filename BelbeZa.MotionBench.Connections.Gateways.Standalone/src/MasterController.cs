/*
 * Controls a master process through IMasterService to list network adapters as gateways and the
 * devices behind one adapter as endpoints. Each query first makes sure the process runs, then
 * selects the named adapter, loading the XML configuration once per instance, then brings the link
 * up and sets the master to PreOp before reading. The selected adapter is remembered so Renew can
 * restart the process and replay that setup. Devices are checked by ping, and those that never
 * answer are listed with IPAddress.None.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Models;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Properties;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Services;
    using BelbeZa.MotionBench.Connections.NetworkInformation;

    public class MasterController : IDisposable, IGatewayRenewService
    {
        /// <summary>
        /// Milliseconds allowed for each ping attempt, used by both TryPing and TrySourcePing.
        /// </summary>
        private const int PingTimeout = 1500;
        /// <summary>
        /// Parsed on first use of the type; an invalid setting makes that first use throw a
        /// TypeInitializationException.
        /// </summary>
        private static readonly IPAddress StandaloneAdapterIP = IPAddress.Parse(Settings.Default.StandaloneAdapterAddress);
        private bool disposed = false;
        /// <summary>
        /// Null until SetAdapter succeeds, and reset at the start of each SetAdapter call; Renew
        /// re-applies it after a restart.
        /// </summary>
        private NetworkAdapter selectedNetworkAdapter = null;
        private IMasterService masterService;
        private bool configurationSet = false;

        [ImportingConstructor]
        public MasterController(IMasterService masterService)
        {
            this.masterService = masterService ?? throw new ArgumentNullException("masterService", "must not be null");
        }

        public IEnumerable<GatewayInformation> GatewayInformation
        {
            get
            {
                // The start result is ignored, so adapters are listed even if the start failed.
                this.StartMasterProcess();
                var result = new List<GatewayInformation>();
                foreach (var adapter in this.masterService.ListAdapters())
                {
                    result.Add(new GatewayInformation(adapter.Name, adapter.PhysicalAddress));
                }

                return result;
            }
        }

        public IEnumerable<DeviceEndPoint> GetGatewayEndpointInformation(string gatewayName)
        {
            var result = new List<DeviceEndPoint>();
            // Short-circuits: a failed start, an unknown adapter name or a failed activation
            // yields an empty list rather than an exception.
            if (this.StartMasterProcess()
                && this.SetAdapter(gatewayName)
                && this.ActivateMaster())
            {
                Thread.Sleep(100);
                foreach (var device in this.masterService.ListDevices())
                {
                    AddToList(result, device);
                }
            }

            return result;
        }

        public NetworkAdapter GetNetworkAdapter(string gatewayName)
        {
            NetworkAdapter gateway = null;
            if (this.StartMasterProcess()
                && this.SetAdapter(gatewayName)
                && this.ActivateMaster())
            {
                gateway = this.masterService.GetAdapter();
            }

            return gateway;
        }

        /// <summary>
        /// Restarts the process and replays setup in first-use order: XML configuration, then the
        /// remembered adapter (skipped if none), then link and PreOp. Run is called without
        /// checking IsRunning, the XML is resent even if it was already set, and the first failing
        /// step returns false.
        /// </summary>
        public bool Renew()
        {
            if (!this.masterService.Run())
            {
                return false;
            }

            if (!this.masterService.SetXmlConfiguration(Settings.Default.MasterXml))
            {
                return false;
            }

            if (this.selectedNetworkAdapter != null
                && !this.masterService.SetAdapter(this.selectedNetworkAdapter))
            {
                return false;
            }

            if (!this.ActivateMaster())
            {
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Pings up to four times: count starts at 3 and the post-decrement test runs the loop for
        /// 3, 2, 1 and 0, sleeping 300 ms after each failure except the last. With no replies,
        /// including the source ping, this can take 1.5 + 4 × 1.5 + 0.9 = 8.4 seconds per device.
        /// </summary>
        internal static bool ValidateIpAddress(IPAddress address)
        {
            const int PingReattempts = 3;
            int count = PingReattempts;

            TrySourcePing(address);     // dummy call for arp cache

            do
            {
                if (TryPing(address))
                {
                    return true;
                }

                if (count > 0)
                {
                    Thread.Sleep(300);
                }
            }
            while (count-- > 0);

            return false;
        }

        /// <summary>
        /// A PingException or any status other than Success yields false; other exceptions
        /// propagate.
        /// </summary>
        internal static bool TryPing(IPAddress address)
        {
            using (var ping = new Ping())
            {
                try
                {
                    PingReply reply = ping.Send(address, PingTimeout);
                    return reply.Status == IPStatus.Success;
                }
                catch (PingException)
                {
                }
            }

            return false;
        }

        internal static bool TrySourcePing(IPAddress address)
        {
            using (var sourcePing = new SourcePing())
            {
                try
                {
                    PingReply reply = sourcePing.Send(StandaloneAdapterIP, address, PingTimeout);
                    return reply.Status == IPStatus.Success;
                }
                catch (PingException)
                {
                }
            }

            return false;
        }

        internal bool StartMasterProcess()
        {
            bool success = this.masterService.IsRunning;
            if (!success)
            {
                success = this.masterService.Run();
            }

            return success;
        }

        /// <summary>
        /// Requires a running process, else InvalidOperationException. A null adapterName throws
        /// NullReferenceException once a name comparison is reached.
        /// </summary>
        internal bool SetAdapter(string adapterName)
        {
            if (!this.masterService.IsRunning)
            {
                throw new InvalidOperationException("Master process is not running");
            }

            this.selectedNetworkAdapter = null;
            // Its result is ignored; a rejected configuration leaves the flag false, so the next
            // call retries it.
            this.SetConfiguration();
            var adapter = this.masterService.GetAdapter();
            // An adapter already in use under this name is kept without calling SetAdapter again.
            if (adapter == null || !adapterName.Equals(adapter.Name))
            {
                foreach (var list in this.masterService.ListAdapters())
                {
                    if (adapterName.Equals(list.Name))
                    {
                        if (this.masterService.SetAdapter(list))
                        {
                            this.selectedNetworkAdapter = list;
                        }

                        // The first name match ends the search even if SetAdapter fails, which
                        // leaves the selection null.
                        break;
                    }
                }
            }
            else
            {
                this.selectedNetworkAdapter = adapter;
            }

            return this.selectedNetworkAdapter != null;
        }

        /// <summary>
        /// SetMasterState runs only if the link came up, and the 300 ms wait follows only full
        /// success.
        /// </summary>
        internal bool ActivateMaster()
        {
            bool success = false;
            if (!this.masterService.IsRunning)
            {
                throw new InvalidOperationException("Master process is not running");
            }

            if (this.masterService.SetLinkState(true)
                && this.masterService.SetMasterState(EthercatState.PreOp))
            {
                success = true;
                Thread.Sleep(300);
            }

            return success;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.masterService.Dispose();
                }

                this.disposed = true;
            }
        }

        private static void AddToList(List<DeviceEndPoint> list, DeviceInformation deviceInformation)
        {
            // Unreachable devices stay in the list, with IPAddress.None as their address.
            if (ValidateIpAddress(deviceInformation.IPAddress))
            {
                list.Add(new DeviceEndPoint(deviceInformation.IPAddress, deviceInformation));
            }
            else
            {
                list.Add(new DeviceEndPoint(IPAddress.None, deviceInformation));
            }
        }

        /// <summary>
        /// Returns true without calling the service once the configuration has been accepted.
        /// </summary>
        private bool SetConfiguration()
        {
            bool result = true;
            if (!this.configurationSet)
            {
                if (this.masterService.SetXmlConfiguration(Settings.Default.MasterXml))
                {
                    this.configurationSet = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
