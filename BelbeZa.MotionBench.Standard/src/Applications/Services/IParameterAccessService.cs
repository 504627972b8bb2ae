using System;

namespace BelbeZa.MotionBench.Standard.Applications.Services
{
    /// <summary>
    /// The parameter access of the Standard mode that each page is handed. SynchronizationLost is
    /// raised when the drive's parameters can no longer be kept in step; the device is then set
    /// offline and the message tells the user why.
    /// </summary>
    public interface IParameterAccessService
    {
        event EventHandler<MessagedEventArgs> SynchronizationLost;
    }

    /// <summary>
    /// Event data carrying a message for the user.
    /// </summary>
    public class MessagedEventArgs : EventArgs
    {
        public MessagedEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }
    }
}
