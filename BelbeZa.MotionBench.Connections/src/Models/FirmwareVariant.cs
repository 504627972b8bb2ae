/*
 * Firmware variant codes: implicit members run 1 to 10, and AMD5xHF is 13.
 */
namespace BelbeZa.MotionBench.Connections.Models
{
   public enum FirmwareVariant
   {
      Unknown = 0,
      Amd5000,
      Amd2000,
      Amt,
      TechniSap,
      Gyro,
      Knitting,
      Tna,
      Dcsm,
      AMD5x,
      AMD5xEEP,
      AMD5xHF = 13
   }
}
