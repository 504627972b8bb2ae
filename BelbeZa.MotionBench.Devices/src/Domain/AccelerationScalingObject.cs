/*
 * Derives the acceleration conversion factor from two values in the device's conversion data: an
 * unsigned 32-bit mantissa and a signed 16-bit decimal exponent. Each value is found by resolving
 * a parameter name to an address.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Encapsulates conversion information for accelerations (0x26EE)
    /// </summary>
    public class AccelerationScalingObject : Infrastructure.ScalingObject
    {
        public static string ObjectId
        {
            get { return "0x26EE"; }
        }

        public override void ReadScaling(Infrastructure.IConversionData conversionData)
        {
            double conversionFactorMantissa = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "ECCOE__u32AccelerationConversionFactorMantissa"));
            double conversionFactorExp = AddressReader.ReadInt16(conversionData, GetParameterAdderss(conversionData, "ECCOE__s16AccelerationConversionFactorExp"));

            // Mantissa 5 with exponent -3 gives 5 × 10^-3 = 0.005.
            this.ConversionFactor = conversionFactorMantissa * Math.Pow(10, conversionFactorExp);
        }
    }
}
