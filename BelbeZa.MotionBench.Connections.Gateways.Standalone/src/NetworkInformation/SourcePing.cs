namespace BelbeZa.MotionBench.Connections.NetworkInformation
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Reflection;

    /// <summary>
    /// An ICMP echo sent from a given source address, which Ping cannot choose: the request goes
    /// out on a raw socket bound to that address (this needs the right to open raw sockets).
    /// </summary>
    public class SourcePing : IDisposable
    {
        private static readonly ushort Identifier = (ushort)Process.GetCurrentProcess().Id;
        private ushort sequence;
        private Socket socket;

        /// <summary>
        /// Waits at most timeout milliseconds for the echo reply of destination. Socket errors
        /// are thrown as PingException, as Ping does.
        /// </summary>
        public PingReply Send(IPAddress source, IPAddress destination, int timeout)
        {
            try
            {
                if (this.socket == null)
                {
                    this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
                    this.socket.Bind(new IPEndPoint(source, 0));
                }

                this.sequence++;
                var request = new byte[8 + 32];
                request[0] = 8; // echo request
                request[4] = (byte)(Identifier >> 8);
                request[5] = (byte)Identifier;
                request[6] = (byte)(this.sequence >> 8);
                request[7] = (byte)this.sequence;
                ushort checksum = Checksum(request);
                request[2] = (byte)(checksum >> 8);
                request[3] = (byte)checksum;

                var watch = Stopwatch.StartNew();
                this.socket.SendTo(request, new IPEndPoint(destination, 0));

                var buffer = new byte[1500];
                while (true)
                {
                    int remaining = timeout - (int)watch.ElapsedMilliseconds;
                    if (remaining <= 0 || !this.socket.Poll(remaining * 1000, SelectMode.SelectRead))
                    {
                        return CreateReply(IPStatus.TimedOut);
                    }

                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length = this.socket.ReceiveFrom(buffer, ref from);
                    int icmp = (buffer[0] & 0x0F) * 4;
                    // The raw socket sees every ICMP packet; only the reply to this request counts.
                    if (length >= icmp + 8
                        && ((IPEndPoint)from).Address.Equals(destination)
                        && buffer[icmp] == 0
                        && buffer[icmp + 4] == request[4] && buffer[icmp + 5] == request[5]
                        && buffer[icmp + 6] == request[6] && buffer[icmp + 7] == request[7])
                    {
                        return CreateReply(IPStatus.Success);
                    }
                }
            }
            catch (SocketException ex)
            {
                throw new PingException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            if (this.socket != null)
            {
                this.socket.Close();
                this.socket = null;
            }
        }

        /// <summary>
        /// PingReply has no public constructor; Ping itself makes one from a status.
        /// </summary>
        private static PingReply CreateReply(IPStatus status)
        {
            var constructor = typeof(PingReply).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IPStatus) }, null);
            return (PingReply)constructor.Invoke(new object[] { status });
        }

        private static ushort Checksum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 2)
            {
                sum += (uint)((data[i] << 8) | (i + 1 < data.Length ? data[i + 1] : 0));
            }
            while ((sum >> 16) != 0)
            {
                sum = (sum & 0xFFFF) + (sum >> 16);
            }
            return (ushort)~sum;
        }
    }
}
