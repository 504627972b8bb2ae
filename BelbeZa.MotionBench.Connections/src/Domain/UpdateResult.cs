/*
 * Update outcome codes: 0 for success, errors from 0x2001 upward.
 */
namespace BelbeZa.MotionBench.Connections.Domain
{
   public enum UpdateResult
   {
      Success = 0,
      ErrorUnknown = 0x2001,
      ErrorExtractEfw = 0x2002,
      ErrorDownload = 0x2003,
      ErrorExtractEbl = 0x2004,
   }
}
