/*
 * Event arguments carrying a proposed boolean value for a change that handlers can cancel.
 */
using System.ComponentModel;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class ControlChangingEventArgs : CancelEventArgs
    {
        public ControlChangingEventArgs(bool newValue)
        {
            NewValue = newValue;
        }

        public bool NewValue { get; private set; }
    }
}
