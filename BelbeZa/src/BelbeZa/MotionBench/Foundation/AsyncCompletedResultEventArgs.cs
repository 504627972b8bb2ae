using System;
using System.ComponentModel;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Completion of an asynchronous operation that carries a result. Result can be read also
    /// when the operation failed, e.g. to show a failure code.
    /// </summary>
    public class AsyncCompletedResultEventArgs<T> : AsyncCompletedEventArgs
    {
        public AsyncCompletedResultEventArgs(T result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }
}
