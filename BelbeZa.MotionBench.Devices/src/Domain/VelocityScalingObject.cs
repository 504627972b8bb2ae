/*
 * Reads a velocity conversion factor from conversion data as an unsigned mantissa times a signed
 * power of ten, each at a named parameter address.
 */
using System;
using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class VelocityScalingObject : ScalingObject
    {
        public static string ObjectId { get { return "0x26ED"; } }

        // scaled velocity conversion factor = u32VelocityConversionFactorMantissa * 10 ^ s16VelocityConversionFactorExp
        public override void ReadScaling(IConversionData conversionData)
        {
            double m = AddressReader.ReadUInt32(conversionData, this.GetParameterAdderss(conversionData, "ECCOE__u32VelocityConversionFactorMantissa"));
            double e = AddressReader.ReadInt16(conversionData, this.GetParameterAdderss(conversionData, "ECCOE__s16VelocityConversionFactorExp"));
            // A mantissa of 125 and an exponent of -2 give 1.25.
            this.ConversionFactor = m * Math.Pow(10, e);
        }
    }
}
