using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Runs a function on a pool thread and waits for it at most the given time.
    /// </summary>
    public static class WaitFor<T>
    {
        /// <summary>
        /// Returns the function's result, or throws TimeoutException when it has not returned in
        /// time (the function then goes on in the background and its result is dropped). An
        /// exception of the function is thrown again here.
        /// </summary>
        public static T Run(TimeSpan timeout, Func<T> function)
        {
            var task = Task.Factory.StartNew(function, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);

            try
            {
                if (!task.Wait(timeout))
                {
                    throw new TimeoutException();
                }
            }
            catch (AggregateException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }

            return task.Result;
        }
    }
}
