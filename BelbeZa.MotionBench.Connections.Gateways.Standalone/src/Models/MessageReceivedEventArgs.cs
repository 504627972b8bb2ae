/*
 * Carries the text of one relay message to MessageReceived handlers; the text cannot change after
 * construction.
 */
using System;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models {
    public class MessageReceivedEventArgs : EventArgs {
        public MessageReceivedEventArgs(string message) {
            Message = message;
        }

        public string Message {
            get;
            private set;
        }
    }
}
