namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Defines the generic interface for driving a device.
    /// </summary>
    public interface IControllable
    {
        /// <summary>
        /// Signals that the control is going to be changed.
        /// </summary>
        event EventHandler<ControlChangingEventArgs> ControlChanging;
        
        /// <summary>
        /// Signals that the control state change is complete.
        /// </summary>
        event EventHandler<EventArgs> ControlChanged;

        /// <summary>
        /// Gets a value indicating whether the drive has control.
        /// </summary>
        /// <value>
        /// <c>true</c> when the drive has control; otherwise, <c>false</c>.
        /// </value>
        bool HasControl { get; }

        /// <summary>
        /// Tries the set control.
        /// </summary>
        /// <param name="hasControl">if set to <c>true</c> get control.</param>
        /// <returns>
        /// <c>true</c> when the control was successfully taken to the drive; otherwise, <c>false</c>.
        /// </returns>
        bool TrySetControl(bool hasControl);
    }
}
