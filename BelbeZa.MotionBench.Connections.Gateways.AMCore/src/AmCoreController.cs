/*
 * Launches the AMCore gateway as a separate process, keeps a duplex WCF client to it, and passes
 * gateway, endpoint and control requests through that client. The ServiceClient property is the
 * single way in: each access probes the current client and, if it is missing, closed, faulted or
 * not alive, runs Start and builds a new one. Start and Dispose coordinate with the gateway
 * process only through two named system events, one for readiness and one for exit. Status
 * callbacks from the gateway are delivered to the one AmCoreControlService this controller owns.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract;
    using BelbeZa.MotionBench.Connections.Gateways.AMCore.Properties;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;

    public class AmCoreController : IDisposable
    {
        /// <summary>
        /// Names of system-wide events shared with the gateway process; the strings are used only
        /// as names.
        /// </summary>
        private const string ServiceReadyEventName = "659B29EE-8502-42FE-8A85-E72034F617E3";
        private const string ExitServiceEventName = "25C52C6D-46CC-4128-94BA-1281E027BB78";

        private bool disposed;
        private AmCoreServiceClient serviceClient;
        private AmCoreControlService amcoreControlService;
        private bool hideServiceWindow = true;
        private bool closeProcessOnExit = true;

        /// <summary>
        /// An iterator, so GetGateways runs only when the sequence is enumerated, and a null reply
        /// counts as empty. Each gateway is reported by name with a new six-byte address, not one
        /// taken from the gateway data.
        /// </summary>
        public IEnumerable<GatewayInformation> GatewayInformation
        {
            get
            {
                IEnumerable<GatewayData> gateways = this.ServiceClient.GetGateways();
                gateways = gateways == null ? new List<GatewayData>() : gateways;
                foreach (GatewayData gateway in gateways)
                {
                    yield return new GatewayInformation(gateway.Name, new System.Net.NetworkInformation.PhysicalAddress(new byte[6]));
                }
            }
        }

        /// <summary>
        /// Created on first use and then reused, so the callback InstanceContext below and the
        /// plugin's GetGatewayServices share one instance and its endpoint table.
        /// </summary>
        public AmCoreControlService AmCoreControlService
        {
            get
            {
                if (this.amcoreControlService == null)
                {
                    this.amcoreControlService = new AmCoreControlService(this);
                }

                return this.amcoreControlService;
            }
        }

        public AmCoreServiceClient ServiceClient
        {
            get
            {
                var needStart = this.serviceClient == null;
                try
                {
                    // An exception thrown by the State or IsAlive checks is treated like a dead
                    // client. A healthy client still costs an IsAlive call on every access.
                    if (this.serviceClient == null || this.serviceClient.State == CommunicationState.Closed
                        || this.serviceClient.State == CommunicationState.Faulted || !this.serviceClient.IsAlive())
                    {
                        needStart = true;
                    }
                }
                catch
                {
                    needStart = true;
                }

                if (needStart)
                {
                    if (serviceClient != null)
                    {
                        serviceClient.Dispose();
                    }

                    this.Start();

                    // Callbacks on the new duplex channel go to AmCoreControlService through this
                    // InstanceContext, and the client uses the endpoint configuration named TCP.
                    var instanceContext = new InstanceContext(this.AmCoreControlService);
                    serviceClient = new AmCoreServiceClient(instanceContext, "TCP");
                    serviceClient.Open();
                    // Spins without pausing until the channel is Opened. It stops early on Faulted
                    // or Closed, and the client is then returned in that state.
                    while (serviceClient.State != CommunicationState.Opened)
                    {
                        if (serviceClient.State == CommunicationState.Faulted || serviceClient.State == CommunicationState.Closed)
                        {
                            break;
                        }
                    }
                }

                return serviceClient;
            }
        }

        /// <summary>
        /// Loops until the ready event already exists when it is opened. If this call creates the
        /// event (createdNew, stored in isServiceReady), the gateway executable is launched and the
        /// call blocks until the event is set; the handle is then closed and the check repeats.
        /// Example: the first pass creates the event and launches the process, and the second pass
        /// finds the event existing and returns.
        /// </summary>
        public void Start()
        {
            var hasConnected = false;
            do
            {
                bool isServiceReady;
                using (var eventHandle = new EventWaitHandle(false, EventResetMode.AutoReset, ServiceReadyEventName, out isServiceReady))
                {
                    if (isServiceReady)
                    {
                        var gatewayProcessPath = Resource.AmCoreGatewayProcessPath;
                        // The resource path is tried first, then a file of the same name beside
                        // this assembly. The exception names the resource path.
                        if (!File.Exists(gatewayProcessPath))
                        {
                            gatewayProcessPath = Path.Combine(
                                Path.GetDirectoryName(this.GetType().Assembly.Location),
                                Path.GetFileName(gatewayProcessPath));
                            if (!File.Exists(gatewayProcessPath))
                            {
                                throw new FileNotFoundException("AMCore GatewayProcess not found", Resource.AmCoreGatewayProcessPath);
                            }
                        }

                        if (hideServiceWindow)
                        {
                            Process.Start(new ProcessStartInfo(gatewayProcessPath) { UseShellExecute = false, CreateNoWindow = true });
                        }
                        else
                        {
                            Process.Start(gatewayProcessPath);
                        }

                        // There is no timeout, so Start returns only once something sets the
                        // event.
                        eventHandle.WaitOne();
                    }
                    else
                    {
                        hasConnected = true;
                    }
                }
            } while (!hasConnected);
        }

        /// <summary>
        /// Lazy like GatewayInformation: the endpoint call is made on enumeration, and a null reply
        /// yields nothing.
        /// </summary>
        public IEnumerable<DeviceEndPoint> GetGatewayEndpointInformation(string gatewayName)
        {
            IEnumerable<DeviceEndPointData> deviceEndpoints = this.ServiceClient.GetGatewayEndpoints(gatewayName);
            deviceEndpoints = deviceEndpoints == null ? new List<DeviceEndPointData>() : deviceEndpoints;
            foreach (DeviceEndPointData deviceEndpoint in deviceEndpoints)
            {
                yield return new DeviceEndPoint(deviceEndpoint.IPAddress, deviceEndpoint.Context);
            }
        }

        /// <summary>
        /// On success, taking control subscribes to status callbacks and releasing it unsubscribes.
        /// Aborted and faulted channel errors give false; other exceptions, such as the
        /// ProtocolException that TrySetAccessControl catches, pass to the caller.
        /// </summary>
        public bool RequestControl(bool accessControl)
        {
            var succeeded = false;
            var log = Slf.LoggerService.GetLogger();
            try
            {
                log.Debug("AmCorePlugin, RequestControl " + accessControl);
                succeeded = this.ServiceClient.RequestControl(accessControl);
                if (succeeded)
                {
                    if (accessControl)
                    {
                        this.ServiceClient.SubscribeStatusCallback();
                    }
                    else
                    {
                        this.ServiceClient.UnsubscribeStatusCallback();
                    }
                }
            }
            catch (CommunicationObjectAbortedException ex)
            {
                log.Error("AmCorePlugin, RequestControl " + ex.Message);
                succeeded = false;
            }
            catch (CommunicationObjectFaultedException ex)
            {
                log.Error("AmCorePlugin, RequestControl " + ex.Message);
                succeeded = false;
            }

            return succeeded;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Uses the serviceClient field rather than the property, so disposing never starts the
        /// gateway. Both AmCorePlugin and AmCoreControlService dispose this controller; the
        /// disposed flag makes later calls do nothing, and errors are logged, not thrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (this.closeProcessOnExit)
                        {
                            // Sets the named exit event for any process waiting on it, creating
                            // the event if needed; the handle is closed right after.
                            using (var eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset, ExitServiceEventName))
                            {
                                eventHandle.Set();
                            }
                        }

                        if (this.serviceClient != null)
                        {
                            if (this.serviceClient.State == CommunicationState.Opened)
                            {
                                this.serviceClient.UnsubscribeStatusCallback();
                            }

                            Thread.Sleep(100);
                            this.serviceClient.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        Slf.LoggerService.GetLogger().Error("AmCorePlugin, Dispose " + ex.Message);
                    }
                }

                this.disposed = true;
            }
        }
    }
}
