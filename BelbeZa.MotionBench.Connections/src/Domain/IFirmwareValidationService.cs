/*
 * Validates device data into a ValidationResult, using an options service the caller assigns.
 */
using BelbeZa.MotionBench.Common.Applications.Services;


namespace BelbeZa.MotionBench.Connections.Domain
{
   public interface IFirmwareValidationService
   {
      IOptionsService OptionsService { get; set; }

      ValidationResult Validate(DeviceValidationData deviceInformation);
   }
}
