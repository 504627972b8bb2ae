/*
 * Converts between raw and physical values using six coefficients read from the child elements a
 * to f of a coeffs element. Only b, c and f (indices 1, 2 and 5) are used, so each direction
 * reduces to a linear formula. Each direction returns NaN when its divisor is zero.
 */
using System;
using System.Xml;

using Slf;

namespace LORREVEX.DB
{
    public class LORREVEX_DBCompu_Method_RatFunc : LORREVEX_DBCompu_Method
    {
        public Double[] coeffs = new Double[6];


        public LORREVEX_DBCompu_Method_RatFunc(LORREVEX_DBDevice newDevice)
            : base(newDevice)
        {
        }

        public override void LoadFromXML(XmlElement newElement)
        {
            base.LoadFromXML(newElement);
            // The numbers are parsed with the invariant culture, so a decimal point is always
            // expected. SelectSingleNode returns null for a missing element, so one absent
            // coefficient makes the whole load throw.
            coeffs[0] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/a").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            coeffs[1] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/b").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            coeffs[2] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/c").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            coeffs[3] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/d").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            coeffs[4] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/e").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            coeffs[5] = Convert.ToDouble(newElement.SelectSingleNode("coeffs/f").InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public override double ConvertRepToPhys(double valueRep)
        {
            if (coeffs[1] == 0.0)// Protect against dividing by zero
                return double.NaN;
            // Example: with b=2, c=1 and f=1, a raw value of 5 gives (1*5 - 1) / 2 = 2.
            return (((coeffs[5] * valueRep) - coeffs[2]) / coeffs[1]);
        }

        public override double ConvertPhysToRep(double valuePhys)
        {
            if (coeffs[5] == 0.0) // Protect against dividing  by zero
                return double.NaN;
            // This is the inverse of ConvertRepToPhys: with b=2, c=1 and f=1, a physical value of
            // 2 gives (2*2 + 1) / 1 = 5. Math.Round defaults to rounding to even, so a result of
            // 2.5 becomes 2.
            return Math.Round((coeffs[1] * valuePhys + coeffs[2]) / coeffs[5]);
        }
    }
}
