/*
 * Exposes the standalone gateway to the host as a plugin and builds its master service, controller
 * and download service lazily on first use. The controller and the download service share one
 * MasterService instance, which is created together with the controller. For that reason
 * DownloadService first reads MasterController to make sure the instance exists. Disposal releases
 * whichever parts were created.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone
{
    using System;
    using System.Collections.Generic;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Properties;
    using BelbeZa.MotionBench.Connections.Gateways.Standalone.Services;

    public class StandalonePlugin : IGatewayPlugin, IDisposable
    {
        private bool disposed = false;
        private MasterController masterController; // for composition container
        private IMasterService masterService;
        private IGatewayDownloadService gatewayDownloadService; // for composition container

        public string Name
        {
            get
            {
                return Resources.PluginName;
            }
        }

        private MasterController MasterController
        {
            get
            {
                if (this.masterController == null)
                {
                    // construct services
                    var messageRelayService = new MessageRelayService();
                    this.masterService = new MasterService(messageRelayService);

                    // construct controller
                    this.masterController = new MasterController(this.masterService);
                }

                return this.masterController;
            }
        }

        private IGatewayDownloadService DownloadService
        {
            get
            {
                if (this.gatewayDownloadService == null)
                {
                    // the master service is created together with the controller
                    var controller = this.MasterController;
                    this.gatewayDownloadService = new DownloadService(this.masterService);
                }

                return this.gatewayDownloadService;
            }
        }

        public IEnumerable<GatewayInformation> GetGateways()
        {
            // The controller starts the master process if needed before listing adapters.
            return this.MasterController.GatewayInformation;
        }

        public IEnumerable<DeviceEndPoint> GetGatewayEndpoints(string gatewayName)
        {
            return this.MasterController.GetGatewayEndpointInformation(gatewayName);
        }

        /// <summary>
        /// Returns the same download service and controller for every gateway name. Because this is
        /// an iterator, they are only created when the sequence is enumerated.
        /// </summary>
        public IEnumerable<IGatewayService> GetGatewayServices(string gatewayName)
        {
            yield return this.DownloadService;
            yield return this.MasterController;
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
                    // The controller, the master service and the download service are disposed in
                    // that order, each only if it was created; all three share one master service
                    // instance.
                    if (this.masterController != null)
                    {
                        this.masterController.Dispose();
                    }

                    if (this.masterService != null)
                    {
                        this.masterService.Dispose();
                    }

                    if (this.gatewayDownloadService != null)
                    {
                        this.gatewayDownloadService.Dispose();
                    }
                }

                this.disposed = true;
            }
        }
    }
}
