/*
 * EtherCAT slave states as numeric codes, from None up to Op, plus Error.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    public enum EthercatState
    {
        None   = 0x00,
        Init   = 0x01,
        PreOp  = 0x02,
        Bootstrap = 0x03,
        SafeOp = 0x04,
        Op     = 0x08,
        Error  = 0x10
    }
}
