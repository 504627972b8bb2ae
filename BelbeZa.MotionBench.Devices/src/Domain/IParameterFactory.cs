namespace BelbeZa.MotionBench.Devices.Domain
{
    using BelbeZa.MotionBench.Infrastructure;

    /// <summary>
    /// Defines the interface for instantiating device parameters.
    /// </summary>
    public interface IParameterFactory
    {
        /// <summary>
        /// Reads the parameter information from the profile description.
        /// </summary>
        /// <param name="profileData">The profile data.</param>
        /// <param name="device">The device associated with the parameters.</param>
        /// <returns>The device parameter instances.</returns>
        DeviceParameter[] CreateParameters(ProfileData profileData, Device device);
    }
}
