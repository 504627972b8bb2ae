namespace BelbeZa.MotionBench.Infrastructure.RT
{
    /// <summary>
    /// Defines the interface that is used to convert raw measurement data into displayed values.
    /// This is currently only used by ASAP2 where the scaling is done at the application level
    /// rather than at the ECU
    /// </summary>
    public interface IMeasurementConverter
    {
        /// <summary>
        /// Defines if scaling required. This is used by ASAP2 where the scaling is done at the 
        /// application level rather than at the ECU
        /// </summary>
        bool ProfileEnabled { get; }

        /// <summary>
        /// converts from the raw data format to a double value.
        /// </summary>
        /// <param name="newData">byte array from daq</param>
        double UnPackScalar(byte[] newData);

        /// <summary>
        /// Converts a represented value into physical units for display.
        /// </summary>
        double ConvertRepToPhys(double p);
        /// <summary>
        /// Converts a represented value into profile units; callers should check ProfileEnabled
        /// first, since profile scaling applies only when it is set.
        /// </summary>
        double ConvertRepToProfile(double p);
    }
}
