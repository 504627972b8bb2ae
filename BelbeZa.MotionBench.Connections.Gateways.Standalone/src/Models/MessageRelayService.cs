using BelbeZa.MotionBench.Connections.Gateways.Standalone.Async;
using System;
using System.ComponentModel.Composition;
using System.Threading;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    /// <summary>
    /// Relays messages to the pipe service and raises the replies as events.
    /// </summary>
    [Export(typeof(IMessageRelayService))]
    [Export]
    internal class MessageRelayService : IMessageRelayService
    {
        #region IMessageRelayService Implementation

        /// <summary>
        /// Backing delegate for MessageReceived; it changes only through the compare-and-swap loops
        /// below, so subscribing never takes a lock.
        /// </summary>
        EventHandler<MessageReceivedEventArgs> _messageReceived;

        /// <summary>
        /// Occurs when [message received].
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                var original = _messageReceived;
                EventHandler<MessageReceivedEventArgs> refer,
                next;
                // Retries until no other thread replaced the delegate between the read and the
                // swap; each pass rebuilds the combined delegate from the latest value.
                do
                {
                    refer = original;
                    next = (EventHandler<MessageReceivedEventArgs>)Delegate.Combine(refer, value);
                }
                while (original != (original = Interlocked.CompareExchange(ref _messageReceived, next, refer)));
            }
            remove
            {
                var original = _messageReceived;
                EventHandler<MessageReceivedEventArgs> refer,
                next;
                // Same retry loop as add; removing a handler that is not subscribed leaves the
                // delegate unchanged.
                do
                {
                    refer = original;
                    next = (EventHandler<MessageReceivedEventArgs>)Delegate.Remove(refer, value);
                }
                while (original != (original = Interlocked.CompareExchange(ref _messageReceived, next, refer)));
            }
        }

        /// <summary>
        /// Gets the send mesage method.
        /// </summary>
        /// <value>The send.</value>
        public Func<string, string, bool> Send
        {
            // Hands out a delegate bound to this instance, so replies still arrive through this
            // instance's MessageReceived.
            get { return SendMessage; }
        }

        /// <summary>
        /// Raises the <see cref="E:MessageReceived" /> event.
        /// </summary>
        /// <param name="sender">The sender passed to the handlers.</param>
        /// <param name="message">The received message.</param>
        public void RaiseMessageReceived(String sender, String message)
        {
            var handler = _messageReceived;
            if (handler != null)
                handler(sender, new MessageReceivedEventArgs(message));
        }

        #endregion

        #region Functions
        private Boolean SendMessage(string id, String message)
        {
            // Set up the task to run asynchronously.
            ThreadPool.QueueUserWorkItem(o =>  
                {
                    // A new pipe connection is opened for every message and disposed once the
                    // replies end.
                    using (var pipeService = new PipeService())
                    {
                        pipeService.Connect();
                        var streamString = pipeService.StreamString;

                        // Write the message to the pipe.
                        streamString.WriteString(message);

                        // Receive the responses from the pipe.
                        String response = String.Empty;
                        // Reads replies until the first null or empty string, raising one event
                        // per non-empty reply on the thread-pool thread with an empty sender.
                        do
                        {
                            response = streamString.ReadString();
                            if (!String.IsNullOrEmpty(response))
                                RaiseMessageReceived(String.Empty, response);
                        }
                        while (!String.IsNullOrEmpty(response) && response.Length > 0);
                    }
                });
            // Always true once the work is queued, before anything is written to the pipe.
            return true;
        }
        #endregion
    }
}
