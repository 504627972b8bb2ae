using System;

namespace BelbeZa.MotionBench.Foundation
{
    public class ExecuteStateChangedEventArgs : EventArgs
    {
        public ExecuteStateChangedEventArgs(ExecuteState state)
        {
            State = state;
        }

        public ExecuteState State { get; private set; }
    }
}
