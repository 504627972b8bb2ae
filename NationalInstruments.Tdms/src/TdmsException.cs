using System;

namespace NationalInstruments.Tdms
{
    /// <summary>An error reported by the TDMS library, with its numeric error code.</summary>
    public class TdmsException : Exception
    {
        public TdmsException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
