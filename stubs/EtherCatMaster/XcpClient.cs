// Stand-in for the EtherCAT master's firmware download to a slave: the drives behind the stand-in master speak XCP on UDP, so the image goes over it.
using System;
using System.Net;
using System.Net.Sockets;

namespace EtherCatMaster
{
    /// <summary>
    /// An XCP master on UDP port 5555 of one slave: CONNECT, SHORT_DOWNLOAD, DISCONNECT. Each
    /// message is framed as LEN(2) CTR(2) little-endian, then the packet; a reply is positive when
    /// its first byte is 0xFF.
    /// </summary>
    internal sealed class XcpClient : IDisposable
    {
        private const int Port = 5555;
        private const int Timeout = 1500;

        private readonly UdpClient client;
        private ushort counter;
        private int granularity = 1;
        private int maxCto = 8;

        public XcpClient(string address)
        {
            client = new UdpClient(address, Port);
            client.Client.ReceiveTimeout = Timeout;
        }

        /// <summary>
        /// Connects in normal mode and takes the slave's address granularity and largest command.
        /// </summary>
        public bool Connect()
        {
            var reply = Exchange(new byte[] { 0xFF, 0x00 });
            if (reply == null || reply.Length < 4)
            {
                return false;
            }
            granularity = 1 << ((reply[2] >> 1) & 0x03);
            maxCto = reply[3];
            return true;
        }

        /// <summary>
        /// Writes length bytes of data from offset at the slave's address (in address units), in
        /// SHORT_DOWNLOAD commands as large as the slave takes.
        /// </summary>
        public bool Write(uint address, byte[] data, int offset, int length)
        {
            var perCommand = (maxCto - 8) / granularity;
            for (int done = 0; done < length;)
            {
                var units = Math.Min(perCommand, (length - done + granularity - 1) / granularity);
                var packet = new byte[8 + units * granularity];
                packet[0] = 0xED;
                packet[1] = (byte)units;
                BitConverter.GetBytes(address + (uint)(done / granularity)).CopyTo(packet, 4);
                Array.Copy(data, offset + done, packet, 8, Math.Min(units * granularity, length - done));
                if (Exchange(packet) == null)
                {
                    return false;
                }
                done += units * granularity;
            }
            return true;
        }

        public void Disconnect()
        {
            Exchange(new byte[] { 0xFE });
        }

        public void Dispose()
        {
            client.Close();
        }

        private byte[] Exchange(byte[] packet)
        {
            var frame = new byte[packet.Length + 4];
            frame[0] = (byte)packet.Length;
            frame[1] = (byte)(packet.Length >> 8);
            frame[2] = (byte)counter;
            frame[3] = (byte)(counter++ >> 8);
            packet.CopyTo(frame, 4);
            try
            {
                client.Send(frame, frame.Length);
                var remote = new IPEndPoint(IPAddress.Any, 0);
                var reply = client.Receive(ref remote);
                if (reply.Length < 5 || reply[4] != 0xFF)
                {
                    return null;
                }
                var result = new byte[reply.Length - 4];
                Array.Copy(reply, 4, result, 0, result.Length);
                return result;
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
