namespace LORREVEX
{
    using System;
    using System.Linq;

    using LORREVEX.RT;

    /// <summary>
    /// A formatter class that aggregates SERCOS formatting and display logic.
    /// </summary>
    public class SercosInterfaceFormatter
    {
        /// <summary>
        /// Display the name for the LORREVEX runtime characteristic
        /// </summary>
        /// <param name="rtChar">The LORREVEX runtime characteristic</param>
        /// <param name="index">array index, if the characteristic is an array</param>
        /// <param name="addIdnPrefix">Indicates whether an IDN prefix (IDN 1234: ...) should be used.</param>
        /// <returns>Returns the display name as a string</returns>
        public static string DisplayName(LORREVEX.RT.LORREVEX_RTCharacteristic rtChar, int index, bool addIdnPrefix)
        {
            String name = String.Empty;

            if (addIdnPrefix == true)
            {
                // Gives, for example, "IDN 178: " in front of the displayed name.
                name = "IDN " + rtChar.dbCharacteristic.Id + ": ";
            }

            // ArraySize 0 marks a scalar, and the index is ignored. Otherwise the index is
            // appended as given, without checking it against ArraySize, e.g. "Name[2]".
            if (rtChar.dbCharacteristic.ArraySize == 0)
            {
                name += rtChar.dbCharacteristic.DisplayedName;
            }
            else
            {
                name += rtChar.dbCharacteristic.DisplayedName + "[" + index + "]";
            }

            return name;
        }

        /// <summary>
        /// Display the name for the LORREVEX runtime characteristic
        /// </summary>
        /// <param name="rtChar">The LORREVEX runtime characteristic</param>
        /// <param name="addIdnPrefix">Indicates whether an IDN prefix (IDN 1234: ...) should be used.</param>
        /// <returns>Returns the display name as a string</returns>
        public static string DisplayName(LORREVEX.RT.LORREVEX_RTCharacteristic rtChar, bool addIdnPrefix)
        {
            String name = String.Empty;

            if (addIdnPrefix == true)
            {
                name = "IDN " + rtChar.dbCharacteristic.Id + ": ";
            }

            // This overload never appends an index, even for array characteristics.
            name += rtChar.dbCharacteristic.DisplayedName;

            return name;
        }

        /// <summary>
        /// Display the id for a SERCOS IDN
        /// string
        /// </summary>
        /// <param name="rtChar">Runtime characteristic from LORREVEX</param>
        /// <returns>The IDN as a formatted string, e.g. IDN 178</returns>
        public static string DisplayId(LORREVEX.RT.LORREVEX_RTCharacteristic rtChar)
        {
            String name = String.Empty;

            return ("IDN " + rtChar.dbCharacteristic.Id);
        }

        /// <summary>
        /// Display the physical units of a measurement item
        /// </summary>
        /// <param name="msmtItem">Runtime measurement item from LORREVEX</param>
        /// <returns>Returns the LORREVEX scaled units</returns>
        public static string DisplayUnits(LORREVEX.RT.LORREVEX_RTMeasurementItem msmtItem)
        {
            String name = String.Empty;
            // Uses the item's cached value, so the units shown are those of the last value held
            // there.
            LORREVEX_Value lorrevexVal = msmtItem.cachedValue;

            // An empty unit gives an empty string, so callers can append the result
            // unconditionally; the leading space is part of the result.
            if (!String.IsNullOrEmpty(lorrevexVal.ScaledUnit))
            {
                name = " [" + lorrevexVal.ScaledUnit + "]";
            }

            return name;
        }

        /// <summary>
        /// Display the physical units of an IDN
        /// </summary>
        /// <param name="rtChar">Runtime characteristic from LORREVEX</param>
        /// <returns>Returns the LORREVEX scaled units</returns>
        public static string DisplayUnits(LORREVEX.RT.LORREVEX_RTCharacteristic rtChar)
        {
            String name = String.Empty;
            LORREVEX_Value lorrevexVal = new LORREVEX_Value(rtChar);

            if (!String.IsNullOrEmpty(lorrevexVal.ScaledUnit))
            {
                // Trailing NUL characters are removed, so "rpm\0\0" is shown as " [rpm]".
                name = " [" + lorrevexVal.ScaledUnit.TrimEnd('\0') + "]";
            }

            return name;
        }
    }

}
