namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// The interface declaration for contract displayType with the display service
    /// </summary>
    public interface IDisplayTypeProvider
    {
        /// <summary>
        /// Gets or sets the type of the display project
        /// </summary>
        /// <value>
        /// The type of the profile display.
        /// </value>
        DisplayType DisplayType { get; set; }
    }
}
