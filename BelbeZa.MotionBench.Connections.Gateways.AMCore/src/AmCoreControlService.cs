namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;

    /// <summary>
    /// Callbacks run on a WCF thread, not the UI context, and may overlap each other.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AmCoreControlService : IGatewayControlService, IGatewayService, IStatusCallback, IDisposable
    {
        /// <summary>
        /// Holds the last requested or reported access for each endpoint; endpoints that are not
        /// listed count as None.
        /// </summary>
        private readonly Dictionary<DeviceEndPoint, DeviceAccessControl> endPointControlStateList =
            new Dictionary<DeviceEndPoint, DeviceAccessControl>();
        private bool disposed;
        private AmCoreController amcoreController;

        public AmCoreControlService(AmCoreController amcoreController)
        {
            this.amcoreController = amcoreController;
        }

        public event EventHandler<DeviceAccessControlChangedEventArgs> AccessControlChanged;

        /// <summary>
        /// Records the requested access and then asks the gateway for control if any endpoint wants
        /// Full, or releases it if none do. The result is the gateway's answer, not whether the
        /// entry was stored.
        /// </summary>
        public bool TrySetAccessControl(DeviceEndPoint endPoint, DeviceAccessControl access)
        {
            var result = false;
            lock (this)
            {
                try
                {
                    if (this.endPointControlStateList.ContainsKey(endPoint))
                    {
                        this.endPointControlStateList[endPoint] = access;
                    }
                    else
                    {
                        this.endPointControlStateList.Add(endPoint, access);
                    }

                    // The gateway grants a single control for all endpoints, so the request
                    // depends on every entry, not just this one.
                    if (this.endPointControlStateList.Where(x => x.Value == DeviceAccessControl.Full).ToList().Count == 0)
                    {
                        result = this.amcoreController.RequestControl(false);
                    }
                    else
                    {
                        result = this.amcoreController.RequestControl(true);
                    }
                }
                catch (ProtocolException ex)
                {
                    Slf.LoggerService.GetLogger().Error("AmCorePlugin, TrySetAccessControl " + ex.Message);
                    result = false;
                }
            }

            return result;
        }

        public DeviceAccessControl GetAccessControl(DeviceEndPoint endPoint)
        {
            lock (this)
            {
                if (this.endPointControlStateList.ContainsKey(endPoint))
                {
                    return this.endPointControlStateList[endPoint];
                }
            }

            return DeviceAccessControl.None;
        }

        /// <summary>
        /// One gateway state is applied to every known endpoint, and each endpoint raises its own
        /// event. When there are no subscribers the list is left unchanged.
        /// </summary>
        public void ControlStateChanged(AmCoreAccessControl accessControl)
        {
            // Mono reads the gateway's replies and callbacks on one loop: a handler that calls the
            // gateway (a drive giving control back) would wait for a reply that loop cannot read
            // while it runs this callback, so the change is handed on off that loop.
            ThreadPool.QueueUserWorkItem(state => this.OnControlStateChanged(accessControl));
        }

        private void OnControlStateChanged(AmCoreAccessControl accessControl)
        {
            try
            {
                if (this.AccessControlChanged != null)
                {
                    // Iterates over a snapshot of the keys because entries are overwritten inside
                    // the loop. The list is read and written under the lock TrySetAccessControl
                    // takes; the handlers run outside it.
                    DeviceEndPoint[] endpoints;
                    lock (this)
                    {
                        endpoints = this.endPointControlStateList.Keys.ToArray();
                    }

                    foreach (var endpoint in endpoints)
                    {
                        DeviceAccessControl state = MapControlState(accessControl);
                        lock (this)
                        {
                            this.endPointControlStateList[endpoint] = state;
                        }

                        this.AccessControlChanged.Invoke(this, new DeviceAccessControlChangedEventArgs(endpoint, state));
                    }
                }
            }
            catch (Exception ex)
            {
                Slf.LoggerService.GetLogger().Error("ControlStateChanged Error: " + ex.Message);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.amcoreController != null)
                    {
                        // Disposing this service also disposes the shared controller, which
                        // signals the gateway process to exit.
                        this.amcoreController.Dispose();
                    }
                }

                this.disposed = true;
            }
        }

        private static DeviceAccessControl MapControlState(AmCoreAccessControl accessControl)
        {
            // Only ReadAndWrite maps to Full; every other state maps to None.
            if (accessControl == AmCoreAccessControl.ReadAndWrite)
            {
                return DeviceAccessControl.Full;
            }

            return DeviceAccessControl.None;
        }
    }
}
