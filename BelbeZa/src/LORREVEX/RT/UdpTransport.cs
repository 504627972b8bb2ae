using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LORREVEX.DB;

namespace LORREVEX.RT
{
    /// <summary>
    /// XCP on UDP: each message goes out behind a 4-byte header (LEN and CTR, low byte first), one
    /// message per datagram. A background thread receives the datagrams; command replies (PID_RES,
    /// PID_ERR) are handed to the waiting SendAndReceive, DAQ packets (PID below PID_SERV) to
    /// EventDAQDataReceive. Host and port come from DbTransport.
    /// </summary>
    public class UdpTransport : LORREVEX_RTObject
    {
        public delegate void DAQDataReceiveHandler(byte[] packet);
        public event DAQDataReceiveHandler EventDAQDataReceive;

        private const int HeaderLength = 4;
        private UdpClient client;
        private Thread receiveThread;
        private BlockingCollection<byte[]> replies = new BlockingCollection<byte[]>();
        private ushort counter;
        private readonly object sendLock = new object();

        public UdpTransport()
        {
            ReceiveTimeout = 1000;
        }

        /// <summary>Host name or address and port of the device, from the device description.</summary>
        public LORREVEX_DBTransport_XCPUDP DbTransport { get; set; }

        /// <summary>Milliseconds SendAndReceive waits for a reply before it returns an empty one.</summary>
        public int ReceiveTimeout { get; set; }

        public int BytesReceived { get; private set; }
        public int BytesSent { get; private set; }

        public void Open()
        {
            Close();
            client = new UdpClient();
            client.Connect(DbTransport.Hostname, DbTransport.Port);
            UdpClient receiveClient = client;
            receiveThread = new Thread(() => ReceiveLoop(receiveClient)) { IsBackground = true, Name = "XCP on UDP receive" };
            receiveThread.Start();
        }

        public void Close()
        {
            UdpClient oldClient = client;
            client = null;
            if (oldClient != null)
            {
                oldClient.Close();
                if (receiveThread != null && receiveThread != Thread.CurrentThread)
                {
                    receiveThread.Join(ReceiveTimeout);
                }
                receiveThread = null;
            }
        }

        /// <summary>
        /// Sends one command and returns the reply without its header; an empty array when no
        /// reply came within ReceiveTimeout or the transport is not open.
        /// </summary>
        public byte[] SendAndReceive(byte[] message)
        {
            lock (sendLock)
            {
                UdpClient sender = client;
                if (sender == null)
                {
                    return new byte[0];
                }

                byte[] stale;
                while (replies.TryTake(out stale))
                {
                }

                byte[] frame = new byte[HeaderLength + message.Length];
                frame[0] = (byte)(message.Length & 0xFF);
                frame[1] = (byte)(message.Length >> 8);
                frame[2] = (byte)(counter & 0xFF);
                frame[3] = (byte)(counter >> 8);
                counter++;
                Array.Copy(message, 0, frame, HeaderLength, message.Length);

                try
                {
                    sender.Send(frame, frame.Length);
                }
                catch (SocketException e)
                {
                    logger.Error("UDP send failed: " + e.Message);
                    return new byte[0];
                }
                BytesSent += frame.Length;

                byte[] reply;
                return replies.TryTake(out reply, ReceiveTimeout) ? reply : new byte[0];
            }
        }

        /// <summary>
        /// Sends SYNCH; the device is in step when it answers with ERR_CMD_SYNCH.
        /// </summary>
        public bool Synchronise()
        {
            byte[] reply = SendAndReceive(new byte[] { (byte)ProtocolCommands.SYNCH });
            return reply.Length >= 2 && reply[0] == (byte)ProtocolPacketTypes.PID_ERR &&
                   reply[1] == (byte)XcpProtocol.XCP_ErrResp_Codes.ERR_CMD_SYNCH;
        }

        private void ReceiveLoop(UdpClient receiveClient)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (client == receiveClient)
            {
                byte[] datagram;
                try
                {
                    datagram = receiveClient.Receive(ref remote);
                }
                catch (SocketException)
                {
                    // A port-unreachable report from the last send; closing ends the loop.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                BytesReceived += datagram.Length;

                // A datagram may carry several messages, each behind its own header.
                int offset = 0;
                while (offset + HeaderLength <= datagram.Length)
                {
                    int length = datagram[offset] | (datagram[offset + 1] << 8);
                    length = Math.Min(length, datagram.Length - offset - HeaderLength);
                    byte[] packet = new byte[length];
                    Array.Copy(datagram, offset + HeaderLength, packet, 0, length);
                    offset += HeaderLength + length;

                    if (length == 0)
                    {
                        continue;
                    }
                    if (packet[0] < (byte)ProtocolPacketTypes.PID_SERV)
                    {
                        if (EventDAQDataReceive != null)
                        {
                            EventDAQDataReceive(packet);
                        }
                    }
                    else if (packet[0] >= (byte)ProtocolPacketTypes.PID_ERR)
                    {
                        replies.Add(packet);
                    }
                    else
                    {
                        logger.Debug("Event or service packet 0x{0:X2} ignored", packet[0]);
                    }
                }
            }
        }
    }
}
