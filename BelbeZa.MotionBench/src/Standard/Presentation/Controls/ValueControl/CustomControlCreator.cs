namespace BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Foundation;
    using LORREVEX.GUI.Controls;
    using LORREVEX.RT;

    /// <summary>
    /// Creates the value control of a characteristic element.
    /// </summary>
    public static class CustomControlCreator
    {
        /// <summary>
        /// A text box bound to the cached value of the element at indices, showing physical
        /// values, or the drive profile (SERCOS) values of a profile parameter when the display
        /// type is not physical.
        /// </summary>
        public static Control ValueControl(LORREVEX_RTCharacteristic characteristic, int[] indices, DisplayType displayType)
        {
            CustomTextBox textBox = new CustomTextBox(characteristic, indices);
            textBox.LORREVEXFormatString =
                displayType != DisplayType.Physical && characteristic.dbCharacteristic.HasProfileParameter
                    ? LORREVEX_ValDisplayType.Sercos
                    : LORREVEX_ValDisplayType.Physical;

            Binding binding = new Binding("RepresentedVal", characteristic.GetCachedValue(indices), "Represented");
            binding.Parse += OnParse;
            textBox.DataBindings.Add(binding);
            return textBox;
        }

        /// <summary>
        /// Hands the control's value to the cached value as a double.
        /// </summary>
        public static void OnParse(object sender, ConvertEventArgs e)
        {
            e.Value = Convert.ToDouble(e.Value, CultureInfo.CurrentCulture);
        }
    }
}
