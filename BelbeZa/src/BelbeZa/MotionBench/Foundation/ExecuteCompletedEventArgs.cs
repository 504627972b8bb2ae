using System;

namespace BelbeZa.MotionBench.Foundation
{
    public class ExecuteCompletedEventArgs : EventArgs
    {
        public ExecuteCompletedEventArgs(ExecuteResult result)
        {
            Result = result;
        }

        public ExecuteResult Result { get; private set; }
    }
}
