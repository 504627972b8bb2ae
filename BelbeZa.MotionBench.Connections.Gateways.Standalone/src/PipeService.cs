/*
 * Opens the client end of a fixed-name named pipe on the local machine and hands out StreamString
 * wrappers over it for length-prefixed text messages. Connect must be called before StreamString
 * or Close, since both use the stream that Connect creates.
 */
namespace BelbeZa.MotionBench.Connections.Gateways.Standalone
{
    using System;
    using System.IO.Pipes;
    using System.Security.Principal;

    public class PipeService : IDisposable
    {
        private const string PipeName = "A27CAE7D-A241-4d3a-B146-A869D5F64A16";
        private NamedPipeClientStream pipeClient;
        private bool disposed = false;

        public StreamString StreamString
        {
            get
            {
                return new StreamString(this.pipeClient);
            }
        }

        public void Connect()
        {
            this.pipeClient = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
            // Connect without a timeout waits until a server end of the pipe is available.
            this.pipeClient.Connect();
        }

        public void Close()
        {
            this.pipeClient.Close();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.Close();
                }

                this.disposed = true;
            }
        }
    }
}
