namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Defines the write access of the drive.
    /// </summary>
    public enum DriveWriteAccess
    {
        /// <summary>
        /// The write access is not defined.
        /// </summary>
        None,

        /// <summary>
        /// The drive is write protected.
        /// </summary>
        Protected,

        /// <summary>
        /// The write access to the drive is granted.
        /// </summary>
        Full
    }
}
