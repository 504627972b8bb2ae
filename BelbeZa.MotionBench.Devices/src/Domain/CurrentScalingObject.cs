/*
 * Derives the current conversion factor as a mantissa times a power of ten. Both values are read
 * from the device's conversion data at addresses resolved by parameter name.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    public class CurrentScalingObject : Infrastructure.ScalingObject
    {
        public static string ObjectId
        {
            get { return "0x26F2"; }
        }

        public override void ReadScaling(Infrastructure.IConversionData conversionData)
        {
            double conversionFactorMantissa = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "ECCOE__u32CurrentConversionFactorMantissa"));
            double conversionFactorExp = AddressReader.ReadInt16(conversionData, GetParameterAdderss(conversionData, "ECCOE__s16CurrentConversionFactorExp"));

            // Mantissa 25 with exponent -2 gives 0.25.
            this.ConversionFactor = conversionFactorMantissa * Math.Pow(10, conversionFactorExp);
        }
    }
}
