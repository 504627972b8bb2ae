namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The encoder whose sine and cosine signals the circle graph shows.
    /// </summary>
    public enum EncoderSource
    {
        Motor,
        External
    }
}
