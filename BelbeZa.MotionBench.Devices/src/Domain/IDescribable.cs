namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Defines the interface for describing a device.
    /// </summary>
    public interface IDescribable : IComparable<IDescribable>
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }
    }
}
