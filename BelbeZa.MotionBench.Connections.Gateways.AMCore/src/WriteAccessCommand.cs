namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Makes the bench the external master of one device through the gateway; the endpoint's
    /// context is the gateway's logical device id. Reset gives the device back.
    /// </summary>
    public class WriteAccessCommand : IExecutable
    {
        private AmCoreController amcoreController;
        private DeviceEndPoint endPoint;

        public WriteAccessCommand(AmCoreController amcoreController, DeviceEndPoint endPoint)
        {
            this.amcoreController = amcoreController;
            this.endPoint = endPoint;
        }

        public ExecuteResult Execute()
        {
            return this.amcoreController.ServiceClient.RequestExternalMaster((int)this.endPoint.Context, true)
                ? ExecuteResult.Success
                : ExecuteResult.Failed;
        }

        public void Reset()
        {
            this.amcoreController.ServiceClient.RequestExternalMaster((int)this.endPoint.Context, false);
        }
    }
}
