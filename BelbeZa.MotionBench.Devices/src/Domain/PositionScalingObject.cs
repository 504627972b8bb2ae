/*
 * Builds the position conversion factor from a decimal mantissa and exponent, scaled by a gear
 * ratio and a feed constant denominator. All of these are read from the device's conversion data
 * by parameter name.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Encapsulates conversion information for programmed positions, stored in Program Position Values (0x26EC)
    /// </summary>
    public class PositionScalingObject : Infrastructure.ScalingObject
    {
        public static string ObjectId
        {
            get { return "0x26EC"; }
        }

        public override void ReadScaling(Infrastructure.IConversionData conversionData)
        {
            double conversionFactorMantissa = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "ECCOE__u32PositionConversionFactorMantissa"));
            double conversionFactorExp = AddressReader.ReadInt16(conversionData, GetParameterAdderss(conversionData, "ECCOE__s16PositionConversionFactorExp"));

            double feedConstantDenominator = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "ECCOE__u32FeedConstantDenominator"));

            double gearRatioInputRev = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "PEST__u32GearRatio_InputRevolutions"));
            double gearRatioOutputRev = AddressReader.ReadUInt32(conversionData, GetParameterAdderss(conversionData, "PEST__u32GearRatio_OutputRevolutions"));

            double positionFactor = conversionFactorMantissa * Math.Pow(10, conversionFactorExp);
            // The output revolutions cancel, so this equals input revolutions divided by the feed
            // constant denominator; for example, 3 and 2 give 1.5. Because the arithmetic is in
            // double, a zero count yields Infinity or NaN rather than an exception.
            double gearRatioFactor = (gearRatioInputRev / gearRatioOutputRev) / (feedConstantDenominator / gearRatioOutputRev);

            // A position factor of 10^-4 with a gear factor of 1.5 gives 0.00015.
            this.ConversionFactor = positionFactor * gearRatioFactor;
        }
    }
}
