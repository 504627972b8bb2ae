/*
 * Carries one text message from the relay to MessageReceived handlers, such as
 * MasterService.Receive; the private setter fixes it at construction.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Services
{
    #region Using Directives

    using System;

    #endregion
    
    public class MessageReceivedEventArgs : EventArgs
    {
        #region Constructors and Destructor

        public MessageReceivedEventArgs(string message)
        {
            this.Message = message;
        }

        #endregion
        
        #region Properties

        public string Message { get; private set; }

        #endregion
    }
}
