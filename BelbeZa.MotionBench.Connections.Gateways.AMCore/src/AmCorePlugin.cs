/*
 * Exposes the AMCore gateway to the host through IGatewayPlugin, with one lazily created
 * AmCoreController behind every call. Disposing the plugin disposes that controller, which sets
 * the gateway's exit event.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Gateways.AMCore.Properties;

    public class AmCorePlugin : IGatewayPlugin, IDisposable
    {
        private bool disposed;
        private AmCoreController amcoreController;

        public string Name
        {
            get
            {
                return Resource.PluginName;
            }
        }

        /// <summary>
        /// Start runs on every access, not just on creation. Each plugin call therefore first
        /// checks the ready event and relaunches the gateway if that event no longer exists.
        /// </summary>
        private AmCoreController AmCoreController
        {
            get
            {
                if (this.amcoreController == null)
                {
                    this.amcoreController = new AmCoreController();
                }

                this.amcoreController.Start();
                return this.amcoreController;
            }
        }

        // Both lists are read from the gateway within the call, so that a caller's timeout on the
        // call covers the service calls.
        public IEnumerable<GatewayInformation> GetGateways()
        {
            return this.AmCoreController.GatewayInformation.ToList();
        }

        public IEnumerable<DeviceEndPoint> GetGatewayEndpoints(string gatewayName)
        {
            return this.AmCoreController.GetGatewayEndpointInformation(gatewayName).ToList();
        }

        /// <summary>
        /// An iterator that ignores gatewayName. Each enumeration yields the controller's shared
        /// control service and a new write-access service. Each yield goes through
        /// AmCoreController, so Start runs twice for a full enumeration.
        /// </summary>
        public IEnumerable<IGatewayService> GetGatewayServices(string gatewayName)
        {
            yield return this.AmCoreController.AmCoreControlService;
            yield return new GatewayWriteAccessService(this.AmCoreController);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a controller that was actually created is disposed; a plugin that was never queried
        /// starts and stops nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.amcoreController != null)
                    {
                        this.amcoreController.Dispose();
                    }
                }

                this.disposed = true;
            }
        }
    }
}
