namespace BelbeZa.MotionBench.Devices.Domain
{
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Defines the interface for the drive control status.
    /// </summary>
    public interface IControlStatus
    {
        /// <summary>
        /// Gets a value indicating whether the drive is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> when the drive is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets the control word.
        /// </summary>
        Parameter ControlWordParameter { get; }

        /// <summary>
        /// Gets the status word.
        /// </summary>
        Parameter StatusWordParameter { get; }

        /// <summary>
        /// Gets a value indicating whether an error in the drive exists.
        /// </summary>
        /// <value>
        /// <c>true</c> When an error exists; otherwise, <c>false</c>.
        /// </value>
        bool HasError { get; }

        /// <summary>
        /// Creates the control word parameter for the drive enable.
        /// </summary>
        /// <param name="enable">The enable state of the drive.</param>
        /// <returns>The control word parameter with the new value.</returns>
        Parameter CreateControlWordParameter(bool enable);

        /// <summary>
        /// Creates the control word parameter for the drive enable.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The control word parameter with the new value.</returns>
        Parameter CreateControlWordParameter(uint value);

        /// <summary>
        /// Sets the state of the enable.
        /// </summary>
        /// <param name="enable">The enable state of the drive.</param>
        void SetEnable(bool enable);
    }
}
