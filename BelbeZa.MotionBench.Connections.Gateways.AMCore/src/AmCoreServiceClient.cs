/*
 * Gives the gateway contract a client that sends each call through the WCF channel built by
 * DuplexClientBase, whose callback instance context lets the gateway call back into this process.
 * Each method reads Channel inside a try, logs through the shared logger and turns any exception
 * into a default result. Dispose closes and then disposes that channel, and falls back to Abort
 * when closing throws.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract;

    /// <summary>
    /// Wraps every contract call and logs failures instead of throwing, so callers see null, false
    /// or a placeholder string rather than an exception. A duplex client, so that the gateway's
    /// callbacks are served (Mono serves them only through DuplexClientBase).
    /// </summary>
    public class AmCoreServiceClient : DuplexClientBase<IAmCoreService>, IAmCoreService, IDisposable
    {
        /// <summary>
        /// Set only when the dispose body finishes; an exception that is rethrown leaves it false,
        /// so a later Dispose tries again.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The callback instance wraps the object that receives the gateway's callbacks, and the
        /// endpoint configuration name picks the client endpoint entry in the application
        /// configuration from which the base class builds the channel.
        /// </summary>
        public AmCoreServiceClient(InstanceContext callbackInstance, string endpointConfigurationName)
            : base(callbackInstance, endpointConfigurationName)
        {
        }

        public string CallerIdentity
        {
            get
            {
                try
                {
                    // The identity is read from the gateway on each access; nothing is cached.
                    return this.Channel.CallerIdentity;
                }
                catch (Exception ex)
                {
                    Slf.LoggerService.GetLogger().Error("AmCoreServiceClient: CallerIdentity {0}", ex.Message);
                    // On failure this returns a fixed text, not an identity, so callers cannot
                    // tell the two apart by type.
                    return "Invalid CallerIdentity";
                }
            }
        }

        public IEnumerable<GatewayData> GetGateways()
        {
            // A null result, not an empty sequence, means the call failed, so callers must check
            // for null before enumerating; on success the gateway's sequence is returned as
            // received.
            IEnumerable<GatewayData> enumrator = null;
            try
            {
                enumrator = this.Channel.GetGateways();
            }
            catch (Exception ex)
            {
                Slf.LoggerService.GetLogger().Error("AmCoreServiceClient: GetGateways failed " + ex.Message);
                enumrator = null;
            }

            return enumrator;
        }

        public IEnumerable<DeviceEndPointData> GetGatewayEndpoints(string gatewayName)
        {
            // Follows the same pattern as GetGateways: gatewayName is passed on without checks,
            // and a failure gives null.
            IEnumerable<DeviceEndPointData> endPointData = null;
            try
            {
                endPointData = this.Channel.GetGatewayEndpoints(gatewayName);
            }
            catch (Exception ex)
            {
                Slf.LoggerService.GetLogger().Error("AmCoreServiceClient: GetGatewayEndpoints failed " + ex.Message);
                endPointData = null;
            }

            return endPointData;
        }

        /// <summary>
        /// Returns normally whether or not the gateway accepted the subscription; only the log
        /// shows a failure.
        /// </summary>
        public void SubscribeStatusCallback()
        {
            var log = Slf.LoggerService.GetLogger();
            log.Debug("AmCoreServiceClient, SubscribeStatusCallback");
            try
            {
                this.Channel.SubscribeStatusCallback();
            }
            catch (Exception ex)
            {
                log.Error("AmCoreServiceClient, SubscribeStatusCallback error " + ex.Message);
            }
        }

        public void UnsubscribeStatusCallback()
        {
            var log = Slf.LoggerService.GetLogger();
            log.Debug("AmCoreServiceClient, UnsubscribeStatusCallback");
            try
            {
                this.Channel.UnsubscribeStatusCallback();
            }
            catch (Exception ex)
            {
                log.Error("AmCoreServiceClient, UnsubscribeStatusCallback error " + ex.Message);
            }
        }

        public bool RequestControl(bool control)
        {
            // The request is logged at Info before the call, so a refused request and a failed
            // call both return false and differ only in the error entry.
            var succeeded = false;
            var log = Slf.LoggerService.GetLogger();
            try
            {
                log.Info("AmCoreServiceClient, RequestControl " + control);
                succeeded = this.Channel.RequestControl(control);
            }
            catch (Exception ex)
            {
                log.Error("AmCoreServiceClient, RequestControl error " + ex.Message);
                succeeded = false;
            }

            return succeeded;
        }

        public bool RequestExternalMaster(int logicalDeviceId, bool control)
        {
            // logicalDeviceId is passed on without any range check, and the debug entry records
            // both arguments before the call.
            var succeeded = false;
            var log = Slf.LoggerService.GetLogger();
            try
            {
                log.Debug("AmCoreServiceClient, RequestExternalMaster device " + logicalDeviceId + " control " + control);
                succeeded = this.Channel.RequestExternalMaster(logicalDeviceId, control);
            }
            catch (Exception ex)
            {
                log.Error("AmCoreServiceClient, RequestExternalMaster error " + ex.Message);
                succeeded = false;
            }

            return succeeded;    
        }

        /// <summary>
        /// A fault or timeout gives false, so the controller reconnects instead of failing.
        /// </summary>
        public bool IsAlive()
        {
            var succeeded = false;
            try
            {
                // Any exception, not only a fault or a timeout, ends as false.
                succeeded = this.Channel.IsAlive();
            }
            catch (Exception ex)
            {
                Slf.LoggerService.GetLogger().Error("AmCoreServiceClient, IsAlive Failed " + ex.Message);
                succeeded = false;
            }

            return succeeded;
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
                    // ProtocolException derives from CommunicationException, so its catch has to
                    // come first for the code to compile; every catch ends in Abort, which drops
                    // the channel without the closing handshake.
                    try
                    {
                        // Close is skipped on a closed channel because closing it again would
                        // throw.
                        if (this.State != CommunicationState.Closed)
                        {
                            this.Close();
                        }

                        ((IDisposable)this.Channel).Dispose();
                    }
                    catch (ProtocolException ex)
                    {
                        Slf.LoggerService.GetLogger().Error("AmCorePlugin, Dispose " + ex.Message);
                        // Known communication failures abort the channel and are swallowed; any
                        // other exception aborts it and is rethrown.
                        this.Abort();
                    }
                    catch (CommunicationException ex)
                    {
                        Slf.LoggerService.GetLogger().Error("AmCorePlugin, Dispose " + ex.Message);
                        this.Abort();
                    }
                    catch (TimeoutException ex)
                    {
                        Slf.LoggerService.GetLogger().Error("AmCorePlugin, Dispose " + ex.Message);
                        this.Abort();
                    }
                    catch (Exception ex)
                    {
                        Slf.LoggerService.GetLogger().Error("AmCorePlugin, Dispose " + ex.Message);
                        this.Abort();
                        // Rethrowing skips the disposed flag below, so the object still counts
                        // itself as not disposed.
                        throw;
                    }
                }

                this.disposed = true;
            }
        }
    }
}
