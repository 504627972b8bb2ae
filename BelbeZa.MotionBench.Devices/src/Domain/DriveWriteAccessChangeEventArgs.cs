/*
 * Event arguments reporting a change in a drive's write access, holding both the previous and the
 * new DriveWriteAccess value set at construction.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    public class DriveWriteAccessChangeEventArgs : EventArgs
    {
        public DriveWriteAccessChangeEventArgs(DriveWriteAccess oldValue, DriveWriteAccess newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DriveWriteAccess OldValue { get; private set; }

        public DriveWriteAccess NewValue { get; private set; }
    }
}
