/*
 * Supplies a fixed feed constant conversion factor of 1 × 10^-7; the conversion data passed in is
 * not read.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Encapsulates conversion information for the feed constant (0x26EF)
    /// </summary>
    public class FeedConstantScalingObject : Infrastructure.ScalingObject
    {
        public static string ObjectId
        {
            get { return "0x26EF"; }
        }

        public override void ReadScaling(Infrastructure.IConversionData conversionData)
        {
            double conversionFactorMantissa = 1;
            double conversionFactorExp = -7;

            // Gives 0.0000001, in the same mantissa × 10^exponent form the other scaling objects
            // use.
            this.ConversionFactor = conversionFactorMantissa * Math.Pow(10, conversionFactorExp);
        }
    }
}
