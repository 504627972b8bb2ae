namespace BelbeZa.MotionBench.ExportPlugin.Interfaces
{
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// Class which represents an export entry for Source Generation
    /// </summary>
    public class ParameterExportEntry
    {
        /// <summary>
        /// Gets or sets the parameter id.
        /// </summary>
        /// <value>
        /// The parameter id.
        /// </value>
        public ProfileId Identifier { get; set; }

        /// <summary>
        /// Gets or sets the parameter value.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size { get; set; }
    }
}
