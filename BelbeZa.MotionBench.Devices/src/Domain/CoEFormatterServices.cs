/*
 * Formats a units string for display by wrapping it in square brackets, unless it already contains
 * an opening bracket.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// CoE implementation of IFormatterServices
    /// </summary>
    public class CoEFormatterServices : IFormatterServices
    {
        public string DisplayUnits(string units)
        {
            var displayUnits = units;

            // Null or empty units come back unchanged; "mm/s" becomes "[mm/s]", while "[mm/s]"
            // passes through as is.
            if (!string.IsNullOrEmpty(units) && displayUnits.IndexOf('[') == -1)
            {
                displayUnits = string.Format("[{0}]", units, CultureInfo.InvariantCulture);
            }

            return displayUnits;
        }
    }
}
