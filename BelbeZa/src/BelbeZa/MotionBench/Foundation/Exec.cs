/*
 * Runs a delegate and swallows any exception it throws; the bool overload returns false when the
 * function throws, and otherwise returns the function's own result.
 */
using System;
namespace BelbeZa.MotionBench.Foundation
{
    public static class Exec
    {
        public static void IgnoreExceptions(Action act)
        {
            try
            {
                act();
            }
            catch { }
        }

        public static bool IgnoreExceptions(Func<bool> fx)
        {
            bool ret = false;
            try
            {
                ret = fx();
            }
            catch { }

            return ret;
        }
    }
}
