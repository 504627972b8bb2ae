/*
 * Formats units for display by enclosing them in square brackets, unless they are null, empty or
 * already hold an opening bracket.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Globalization;
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// SoE implementation of IFormatterServices
    /// </summary>
    public class SoEFormatterServices : IFormatterServices
    {
        public string DisplayUnits(string units)
        {
            var displayUnits = units;

            // "rpm" becomes "[rpm]", while "[rpm]" is returned as is.
            if (!string.IsNullOrEmpty(units) && displayUnits.IndexOf('[') == -1)
            {
                displayUnits = string.Format("[{0}]", units, CultureInfo.InvariantCulture);
            }

            return displayUnits;
        }
    }
}
