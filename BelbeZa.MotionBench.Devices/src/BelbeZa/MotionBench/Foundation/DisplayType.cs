namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// The Physical or DataHub or other way
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// The physical display type
        /// </summary>
        Physical,
        /// <summary>
        /// The GINA display type
        /// </summary>
        ProfileSpecific
    }   
}
