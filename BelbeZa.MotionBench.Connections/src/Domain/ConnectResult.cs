/*
 * Connection outcome codes: 0 for success, errors from 0x1001 upward, a range kept apart from the
 * 0x2001 update codes.
 */
namespace BelbeZa.MotionBench.Connections.Domain
{
   public enum ConnectResult
   {
      Success = 0,
      ErrorUnknown = 0x1001,
      ErrorExtractEnc = 0x1002,
      ErrorXcp = 0x1003,
      ErrorSignature = 0x1004,
      ErrorProfile = 0x1005,
      ErrorParameter = 0x1006,
      ErrorUnknownDevice = 0x1007,
   }
}
