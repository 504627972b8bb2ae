/*
 * Gives out write-access commands that carry the shared AmCoreController together with the
 * requested endpoint; each call builds a new WriteAccessCommand and nothing is cached.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.AMCore
{
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Foundation;

    public class GatewayWriteAccessService : IGatewayWriteAccessService, IGatewayService
    {
        private AmCoreController amcoreController;

        public GatewayWriteAccessService(AmCoreController amcoreController)
        {
            this.amcoreController = amcoreController;
        }

        public IExecutable GetWriteAccessCommand(DeviceEndPoint endPoint)
        {
            return new WriteAccessCommand(this.amcoreController, endPoint);
        }
    }
}
