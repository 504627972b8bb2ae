/*
 * Relays text messages over a named-pipe client and reports replies through an event. Send hands
 * out SendMessage as a delegate; each call queues work on the thread pool that opens a
 * PipeService, writes the message, then reads replies until one is null or empty, raising
 * MessageReceived for each. Callers get true at once, before the pipe is opened, and replies
 * arrive later on a pool thread.
 */
using System;
using System.ComponentModel.Composition;
using System.IO.Pipes;
using System.Threading;
using BelbeZa.MotionBench.Connections.Gateways.Standalone.Services;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services
{
    /// <summary>
    /// Exported under both the interface and the concrete type, so either contract can be imported.
    /// </summary>
    [Export(typeof(IMessageRelayService)), Export]
    internal class MessageRelayService : IMessageRelayService
    {
        public MessageRelayService()
        {
        }
        #region IMessageRelayService
        #region Events
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
        #endregion
        #region Properties
        /// <summary>
        /// Each read returns a new delegate bound to this instance's SendMessage.
        /// </summary>
        public Func<string, string, bool> Send
        {
            get
            {
                return SendMessage;
            }
        }
        #endregion
        #region Functions
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave it null.
        /// </summary>
        public void RaiseMessageReceived(string sender, string message)
        {
            var handler = MessageReceived;
            if (handler != null)
            {
                handler(sender, new MessageReceivedEventArgs(message));
            }
        }
        #endregion
        #endregion
        #region Private Methods
        private bool SendMessage(string id, string message)
        {
            // Queued so the caller does not wait for the pipe connection or the replies.
            ThreadPool.QueueUserWorkItem((o) =>
                {
                    try
                    {
                    using (var client = new PipeService())
                    {
                        client.Connect();
                        var stream = client.StreamString;
                        stream.WriteString(message);
                        string reply = string.Empty;
                        // Continues while ReadString returns non-empty text; the first null or
                        // empty reply ends the exchange and disposes the client.
                        do
                        {
                            reply = stream.ReadString();
                            if (!string.IsNullOrEmpty(reply))
                            {
                                RaiseMessageReceived(string.Empty, reply);
                            }
                        }
                        while (!string.IsNullOrEmpty(reply) && reply.Length > 0);
                    }
                    }
                    catch (Exception)
                    {
                    }
                });
            // Returned before the queued work runs, so it says nothing about whether the message
            // was delivered.
            return true;
        }
        #endregion
    }
}
