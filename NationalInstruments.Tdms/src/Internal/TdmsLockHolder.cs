/*
 * One static object that callers share as a common lock.
 */
namespace NationalInstruments.Tdms.Internal
{
    internal static class TdmsLockHolder
    {
        public static readonly object Lock = new object();
    }
}
