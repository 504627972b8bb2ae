namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    /// <summary>
    /// Defines the enumeration for the ASP status SoE data type.
    /// </summary>
    [Flags]
    public enum DriveStatusSoE
    {
        /// <summary>
        /// Undefined status.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// An command execution ready flag.
        /// </summary>
        Ready = 0x8000,

        /// <summary>
        /// The drive is in powered state.
        /// </summary>
        Powered = 0x4000,

        /// <summary>
        /// An error in Drive.
        /// </summary>
        Error = 0x2000,

        /// <summary>
        /// A warning in Drive.
        /// </summary>
        Warning = 0x1000,

        /// <summary>
        /// A notification message.
        /// </summary>
        Notification = 0x0800,

        /// <summary>
        /// command executed.
        /// </summary>
        CommandExecuted = 0x0020
    }
}
