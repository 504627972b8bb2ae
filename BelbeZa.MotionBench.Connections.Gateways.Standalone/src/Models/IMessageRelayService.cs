using System;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    /// <summary>
    /// Defines a service that sends messages and reports the replies.
    /// </summary>
    public interface IMessageRelayService
    {
        /// <summary>
        /// Occurs when [message received].
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Gets the sent method delegate.
        /// </summary>
        /// <value>The sent.</value>
        Func<string, string, Boolean> Send { get; }
    }
}
