namespace BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract
{
    using System.ServiceModel;

    /// <summary>
    /// Called back by the gateway when the caller's control over its devices changes.
    /// </summary>
    public interface IStatusCallback
    {
        [OperationContract(IsOneWay = true)]
        void ControlStateChanged(AmCoreAccessControl accessControl);
    }
}
