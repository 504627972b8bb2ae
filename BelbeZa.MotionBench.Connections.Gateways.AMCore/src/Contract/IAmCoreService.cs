namespace BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract
{
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// The service of the AMCore gateway process: lists its gateways and the devices behind them
    /// and hands out write control over them. Changes of control are called back on
    /// <see cref="IStatusCallback"/> to callers that have subscribed.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IStatusCallback))]
    public interface IAmCoreService
    {
        /// <summary>
        /// Gets the identity under which the gateway knows the caller.
        /// </summary>
        string CallerIdentity
        {
            [OperationContract]
            get;
        }

        [OperationContract]
        IEnumerable<GatewayData> GetGateways();

        [OperationContract]
        IEnumerable<DeviceEndPointData> GetGatewayEndpoints(string gatewayName);

        [OperationContract]
        void SubscribeStatusCallback();

        [OperationContract]
        void UnsubscribeStatusCallback();

        /// <summary>
        /// Takes (true) or gives back (false) write control over all devices of the gateway.
        /// </summary>
        [OperationContract]
        bool RequestControl(bool control);

        /// <summary>
        /// Makes the caller the external master of one device (true) or ends it (false).
        /// </summary>
        [OperationContract]
        bool RequestExternalMaster(int logicalDeviceId, bool control);

        [OperationContract]
        bool IsAlive();
    }
}
