namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Defines the measurement interface.
    /// </summary>
    public interface IMeasurement
    {
        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        Device Device { get; }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        Parameter Parameter { get; }

        /// <summary>
        /// Gets the sample rate.
        /// </summary>
        /// <value>The sample rate.</value>
        SampleRate SampleRate { get;  }
    }
}
