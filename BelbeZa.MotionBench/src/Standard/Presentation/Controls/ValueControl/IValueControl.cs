namespace BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl
{
    /// <summary>
    /// A control that edits the represented value of one element of a characteristic. It is
    /// bound to the element's cached value ("RepresentedVal" to "Represented"), so a value the
    /// user enters is written to the device, and it remembers the first value read for each
    /// element, to which ResetValue returns.
    /// </summary>
    public interface IValueControl
    {
        double RepresentedVal { get; set; }

        /// <summary>
        /// False while the device cannot be reached; the control then shows its value as stale.
        /// </summary>
        bool Valid { get; set; }

        int[] CurrentIndices { get; set; }

        void SetInitialValue(double represented, int[] indices);

        bool InitialValueSet(int[] indices);

        void ResetValue();

        void IncreaseValue(double increment);

        void DecreaseValue(double increment);

        void MultiplyValue(double factor);

        void DivideValue(double factor);
    }
}
