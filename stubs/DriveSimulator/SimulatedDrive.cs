// Stand-in for the servo drive (a device this machine lacks): a small XCP-on-UDP slave over the memory image its description declares.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DriveSimulator
{
    /// <summary>
    /// Listens on one loopback address. Each UDP datagram holds XCP messages framed as LEN(2) CTR(2)
    /// little-endian, then the packet; replies go back to the sender. Addresses and sizes count
    /// address units of the description's granularity; data is little-endian. A command packet may
    /// hold several SHORT_UPLOAD, SET_MTA, DOWNLOAD or SHORT_DOWNLOAD commands back to back; they
    /// get one combined reply. A started DAQ list sends, at its event's rate, one DTO per ODT and
    /// datagram to the master that started it: the identification field (the absolute ODT number
    /// as PID) filled up to a whole address unit, in the first ODT the timestamp when the list mode
    /// asks for it, then each entry's WRITE_DAQ size in address units. An element of an array takes
    /// at least one address unit.
    /// </summary>
    public sealed class SimulatedDrive : IDisposable
    {
        private const byte PidRes = 0xFF;
        private const byte PidErr = 0xFE;
        private const byte ErrCmdSynch = 0x00;
        private const byte ErrCmdUnknown = 0x20;
        private const byte ErrCmdSyntax = 0x21;
        private const byte ErrOutOfRange = 0x22;
        private const byte ErrDaqConfig = 0x2A;
        private const uint HeaderMagic = 0x0101012A;
        private const byte ModeTimestamp = 0x10;

        private readonly List<Animated> animated = new List<Animated>();
        private readonly List<KeyValuePair<DriveDescription.Variable, DriveDescription.Variable>> acknowledged = new List<KeyValuePair<DriveDescription.Variable, DriveDescription.Variable>>();
        private readonly Stopwatch clock = new Stopwatch();
        private readonly object sendLock = new object();
        private readonly object daqLock = new object();
        private UdpClient socket;
        private Thread receiver;
        private Thread sampler;
        private volatile bool running;
        private ushort counter;
        private uint mta;
        private List<uint> pendingMta = new List<uint>();
        private DaqList[] daqLists = new DaqList[0];
        private int daqPointerList;
        private int daqPointerOdt;
        private int daqPointerEntry;
        private IPEndPoint daqMaster;
        private long animatedAt = -1;
        private DriveDescription.Variable dataLogCommand;

        public SimulatedDrive(string descriptionPath, IPAddress address, int port = 5555)
        {
            if (!IPAddress.IsLoopback(address))
            {
                throw new ArgumentException("The simulated drive listens on loopback addresses only.", nameof(address));
            }
            Description = new DriveDescription(descriptionPath);
            EndPoint = new IPEndPoint(address, port);
            Memory = new MemoryImage(Description.AddressGranularity);
            Load();
        }

        public DriveDescription Description { get; }

        public IPEndPoint EndPoint { get; }

        public MemoryImage Memory { get; }

        /// <summary>Raw value of element index of a characteristic or measurement.</summary>
        public double ReadRaw(string name, int index = 0)
        {
            var v = Description.Find(name) ?? throw new KeyNotFoundException(name);
            var bytes = Memory.Read(v.Address + (uint)(index * Memory.Stride(v.Size)), v.Size);
            if (v.DataType.StartsWith("FLOAT", StringComparison.Ordinal))
            {
                return v.Size == 8 ? BitConverter.ToDouble(bytes, 0) : BitConverter.ToSingle(bytes, 0);
            }
            long value = 0;
            for (int i = 0; i < v.Size; i++)
            {
                value |= (long)bytes[i] << (8 * i);
            }
            if (v.IsSigned && v.Size < 8 && (value & (1L << (8 * v.Size - 1))) != 0)
            {
                value -= 1L << (8 * v.Size);
            }
            return value;
        }

        /// <summary>
        /// Sets element index of a characteristic or measurement to a raw value, as the drive itself
        /// would; a measurement that moves takes its next value at the next command or sample.
        /// </summary>
        public void WriteRaw(string name, double raw, int index = 0)
        {
            var v = Description.Find(name) ?? throw new KeyNotFoundException(name);
            Memory.Write(v.Address + (uint)(index * Memory.Stride(v.Size)), Encode(v, raw));
        }

        public void Start()
        {
            if (running)
            {
                return;
            }
            socket = new UdpClient(EndPoint);
            running = true;
            clock.Restart();
            receiver = new Thread(Receive) { IsBackground = true, Name = "Drive " + EndPoint };
            sampler = new Thread(Sample) { IsBackground = true, Name = "Drive DAQ " + EndPoint, Priority = ThreadPriority.AboveNormal };
            receiver.Start();
            sampler.Start();
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }
            running = false;
            socket.Close();
            receiver.Join(2000);
            sampler.Join(2000);
        }

        public void Dispose() => Stop();

        /// <summary>The 44-byte firmware header and 12-byte identification block the description gives.</summary>
        public static byte[][] BuildFirmwareHeader(DriveDescription description)
        {
            var h = description.Header;
            var version = description.FirmwareVersion;
            var header = new byte[44];
            Put(header, 0, HeaderMagic, 4);
            Put(header, 4, (uint)h.Version.Major, 2);
            Put(header, 6, (uint)h.Version.Minor, 2);
            Put(header, 8, h.CrcLength, 4);
            Put(header, 12, (uint)description.FirmwareCrc, 2);
            Put(header, 20, h.ProductCode, 2);
            Put(header, 24, (uint)version.Major, 2);
            Put(header, 26, (uint)version.Minor, 2);
            Put(header, 28, (uint)version.Build, 2);
            Put(header, 30, h.Variant, 2);
            Put(header, 32, (uint)version.Revision, 4);
            Put(header, 36, h.VendorId, 4);
            Put(header, 40, h.IdentificationAddress, 4);
            var identification = new byte[12];
            Put(identification, 0, description.Find(h.SerialNumber).Address, 4);
            Put(identification, 4, description.Find(h.Identifier).Address, 4);
            Put(identification, 8, h.ProductCode, 4);
            return new[] { header, identification };
        }

        private static void Put(byte[] buffer, int offset, uint value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                buffer[offset + i] = (byte)(value >> (8 * i));
            }
        }

        private static uint Get(byte[] buffer, int offset, int size)
        {
            uint value = 0;
            for (int i = 0; i < size; i++)
            {
                value |= (uint)buffer[offset + i] << (8 * i);
            }
            return value;
        }

        private static byte[] Encode(DriveDescription.Variable v, double raw) =>
            MemoryImage.Encode(v.Size, raw, v.IsSigned, v.DataType.StartsWith("FLOAT", StringComparison.Ordinal));

        private void Load()
        {
            foreach (var v in Description.Variables)
            {
                if (v.InitialText != null)
                {
                    Memory.WriteText(v.Address, v.Count, v.InitialText);
                    continue;
                }
                for (int i = 0; i < v.Count; i++)
                {
                    var physical = v.InitialValues.Length == 0 ? 0 : v.InitialValues[Math.Min(i, v.InitialValues.Length - 1)];
                    Memory.Write(v.Address + (uint)(i * Memory.Stride(v.Size)), Encode(v, v.Conversion.ToRaw(physical)));
                }
                // Signed quantities a measurement reports move over time, so measurements show
                // something; the elements of a short array are a quarter period apart.
                if (v.IsMeasurement && v.Count <= 4 && v.IsSigned && !v.Conversion.IsTable && v.Max > v.Min)
                {
                    var n = animated.Count;
                    for (int i = 0; i < v.Count; i++)
                    {
                        var centre = v.InitialValues.Length == 0 ? 0 : v.InitialValues[Math.Min(i, v.InitialValues.Length - 1)];
                        var address = v.Address + (uint)(i * Memory.Stride(v.Size));
                        animated.Add(new Animated(v, address, centre, (v.Max - v.Min) / 20, 0.5 + (n % 4) * 0.5, n * 0.9 + i * Math.PI / 2));
                    }
                }
                // A procedure command's acknowledgement follows the command: the command completes at once.
                var ack = v.Name.EndsWith("_ProcCmd", StringComparison.Ordinal) ? Description.Find(v.Name + "_Ack") : null;
                if (ack != null)
                {
                    acknowledged.Add(new KeyValuePair<DriveDescription.Variable, DriveDescription.Variable>(v, ack));
                }
            }
            dataLogCommand = Description.Find("OSDL_biDataLog_ProcCmd");
            if (Description.Header != null)
            {
                var blocks = BuildFirmwareHeader(Description);
                Memory.Write(Description.Header.Address, blocks[0]);
                Memory.Write(Description.Header.IdentificationAddress, blocks[1]);
            }
        }

        private long NowNs() => clock.Elapsed.Ticks * 100;

        private void Animate(long ns)
        {
            if (ns == animatedAt)
            {
                return;
            }
            animatedAt = ns;
            var seconds = ns / 1e9;
            foreach (var a in animated)
            {
                var physical = a.Centre + a.Amplitude * Math.Sin(2 * Math.PI * seconds / a.Period + a.Phase);
                Memory.Write(a.Address, Encode(a.Variable, a.Variable.Conversion.ToRaw(physical)));
            }
        }

        private void WriteMemory(uint address, byte[] data, int offset, int length)
        {
            Memory.Write(address, data, offset, length);
            var end = address + (uint)((length + Memory.Granularity - 1) / Memory.Granularity);
            foreach (var pair in acknowledged.Where(p => p.Key.Address >= address && p.Key.Address < end))
            {
                var value = Memory.Read(pair.Key.Address, pair.Key.Size);
                Array.Resize(ref value, pair.Value.Size);
                Memory.Write(pair.Value.Address, value);
            }
            if (dataLogCommand != null && dataLogCommand.Address >= address && dataLogCommand.Address < end && ReadRaw(dataLogCommand.Name) == 3)
            {
                RecordDataLog();
            }
        }

        /// <summary>
        /// The data logger records at once when its command is set: each buffer whose signal
        /// (OSDL_au16DataLog_VarsList) is set gets a sine over its length, a quarter period apart
        /// from buffer to buffer; negative samples are held as two's complement, as an unsigned
        /// buffer holds them.
        /// </summary>
        private void RecordDataLog()
        {
            var signals = Description.Find("OSDL_au16DataLog_VarsList");
            for (int i = 0; signals != null && i < signals.Count; i++)
            {
                var buffer = Description.Find("OSDL_au32Buffer_" + i);
                if (buffer == null || ReadRaw(signals.Name, i) == 0)
                {
                    continue;
                }
                for (int k = 0; k < buffer.Count; k++)
                {
                    var raw = Math.Round(1000 * Math.Sin(2 * Math.PI * k / 512 + i * Math.PI / 2));
                    Memory.Write(buffer.Address + (uint)(k * Memory.Stride(buffer.Size)), MemoryImage.Encode(buffer.Size, raw, true));
                }
            }
        }

        private void Send(byte[] packet, IPEndPoint to)
        {
            var frame = new byte[packet.Length + 4];
            lock (sendLock)
            {
                Put(frame, 0, (uint)packet.Length, 2);
                Put(frame, 2, counter++, 2);
                Array.Copy(packet, 0, frame, 4, packet.Length);
                try
                {
                    socket.Send(frame, frame.Length, to);
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void Receive()
        {
            while (running)
            {
                byte[] datagram;
                var remote = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    datagram = socket.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                for (int offset = 0; offset + 4 <= datagram.Length;)
                {
                    var length = (int)Get(datagram, offset, 2);
                    if (offset + 4 + length > datagram.Length)
                    {
                        break;
                    }
                    var packet = new byte[length];
                    Array.Copy(datagram, offset + 4, packet, 0, length);
                    offset += 4 + length;
                    if (length > 0)
                    {
                        Send(Handle(packet, remote), remote);
                    }
                }
            }
        }

        private byte[] Handle(byte[] p, IPEndPoint remote)
        {
            var ag = Memory.Granularity;
            try
            {
                Animate(NowNs());
                switch (p[0])
                {
                    case 0xFF: // CONNECT
                        var agCode = ag == 1 ? 0 : ag == 2 ? 1 : 2;
                        return new byte[]
                        {
                            PidRes, 0x05, (byte)((Description.MsbFirst ? 1 : 0) | (agCode << 1)), (byte)Math.Min(Description.MaxCto, 255),
                            (byte)Description.MaxDto, (byte)(Description.MaxDto >> 8), (byte)Description.ProtocolVersion, (byte)Description.TransportVersion,
                        };
                    case 0xFE: // DISCONNECT
                        lock (daqLock)
                        {
                            if (remote.Equals(daqMaster))
                            {
                                StopDaq(l => true);
                            }
                        }
                        return new[] { PidRes };
                    case 0xFD: // GET_STATUS
                        lock (daqLock)
                        {
                            return new byte[] { PidRes, (byte)(daqLists.Any(l => l != null && l.Running) ? 0x40 : 0), 0, 0, 0, 0 };
                        }
                    case 0xFC: // SYNCH
                        return new[] { PidErr, ErrCmdSynch };
                    case 0xF5: // UPLOAD
                        var data = Memory.Read(mta, p[1] * ag);
                        mta += p[1];
                        return new[] { PidRes }.Concat(new byte[ag - 1]).Concat(data).ToArray();
                    case 0xF4: // SHORT_UPLOAD
                    case 0xF6: // SET_MTA
                    case 0xF0: // DOWNLOAD
                    case 0xED: // SHORT_DOWNLOAD
                        return HandleMemoryCommands(p);
                    case 0xDA: // GET_DAQ_PROCESSOR_INFO
                        var properties = (Description.DynamicDaq ? 0x01 : 0) | 0x02 | (Description.TimestampSize > 0 ? 0x10 : 0);
                        var key = (Description.OptimisationType & 0x0F) | ((Description.AddressExtensionType & 0x03) << 4) | ((Description.IdentificationFieldType & 0x03) << 6);
                        return new byte[]
                        {
                            PidRes, (byte)properties, (byte)Description.MaxDaq, (byte)(Description.MaxDaq >> 8),
                            (byte)Description.MaxEventChannel, (byte)(Description.MaxEventChannel >> 8), (byte)Description.MinDaq, (byte)key,
                        };
                    default:
                        lock (daqLock)
                        {
                            return HandleDaqCommand(p, remote);
                        }
                }
            }
            catch (IndexOutOfRangeException)
            {
                return new[] { PidErr, ErrCmdSyntax };
            }
            catch (DaqException e)
            {
                return new[] { PidErr, e.Code };
            }
        }

        /// <summary>
        /// Runs back-to-back memory commands. The reply is the PID, then (when any command returns
        /// data) granularity-1 fill bytes and every command's data in order. A SET_MTA frame sets the
        /// address for each DOWNLOAD of the next DOWNLOAD frame in turn.
        /// </summary>
        private byte[] HandleMemoryCommands(byte[] p)
        {
            var ag = Memory.Granularity;
            var reply = new List<byte> { PidRes };
            var hasData = false;
            var mtaList = new List<uint>();
            var downloads = 0;
            for (int off = 0; off < p.Length && p[off] != 0;)
            {
                var n = p[off + 1];
                switch (p[off])
                {
                    case 0xF4:
                        var address = Get(p, off + 4, 4);
                        reply.AddRange(Memory.Read(address, n * ag));
                        hasData = true;
                        mta = address + n;
                        off += 8;
                        break;
                    case 0xF6:
                        mta = Get(p, off + 4, 4);
                        mtaList.Add(mta);
                        off += 8;
                        break;
                    case 0xF0:
                        var target = downloads < pendingMta.Count ? pendingMta[downloads] : mta;
                        if (off + 2 + n * ag > p.Length)
                        {
                            return new[] { PidErr, ErrCmdSyntax };
                        }
                        WriteMemory(target, p, off + 2, n * ag);
                        mta = target + n;
                        downloads++;
                        off += 2 + n * ag;
                        break;
                    case 0xED:
                        address = Get(p, off + 4, 4);
                        if (off + 8 + n * ag > p.Length)
                        {
                            return new[] { PidErr, ErrCmdSyntax };
                        }
                        WriteMemory(address, p, off + 8, n * ag);
                        reply.AddRange(Memory.Read(address, n * ag));
                        hasData = true;
                        mta = address + n;
                        off += 8 + n * ag;
                        break;
                    default:
                        return new[] { PidErr, ErrCmdSyntax };
                }
            }
            if (mtaList.Count > 0)
            {
                pendingMta = mtaList;
            }
            else if (downloads > 0)
            {
                pendingMta = new List<uint>();
            }
            if (hasData)
            {
                reply.InsertRange(1, new byte[ag - 1]);
            }
            return reply.ToArray();
        }

        private byte[] HandleDaqCommand(byte[] p, IPEndPoint remote)
        {
            int Word(int offset) => (int)Get(p, offset, 2);
            switch (p[0])
            {
                case 0xD6: // FREE_DAQ
                    daqLists = new DaqList[0];
                    return new[] { PidRes };
                case 0xD5: // ALLOC_DAQ
                    daqLists = Enumerable.Range(0, Word(2)).Select(i => new DaqList()).ToArray();
                    return new[] { PidRes };
                case 0xD4: // ALLOC_ODT
                    List(Word(2)).Odts = Enumerable.Range(0, p[4]).Select(i => new DaqEntry[0]).ToArray();
                    return new[] { PidRes };
                case 0xD3: // ALLOC_ODT_ENTRY
                    var odts = List(Word(2)).Odts;
                    Check(p[4] < odts.Length);
                    odts[p[4]] = new DaqEntry[p[5]];
                    return new[] { PidRes };
                case 0xE2: // SET_DAQ_PTR
                    Check(p[4] < List(Word(2)).Odts.Length && p[5] < List(Word(2)).Odts[p[4]].Length);
                    daqPointerList = Word(2);
                    daqPointerOdt = p[4];
                    daqPointerEntry = p[5];
                    return new[] { PidRes };
                case 0xE1: // WRITE_DAQ
                    var entries = List(daqPointerList).Odts[daqPointerOdt];
                    Check(daqPointerEntry < entries.Length);
                    entries[daqPointerEntry++] = new DaqEntry { BitOffset = p[1], Size = p[2], Address = Get(p, 4, 4) };
                    return new[] { PidRes };
                case 0xE0: // SET_DAQ_LIST_MODE
                    var list = List(Word(2));
                    list.Mode = p[1];
                    list.Event = Word(4);
                    list.Prescaler = Math.Max((byte)1, p[6]);
                    list.Priority = p[7];
                    return new[] { PidRes };
                case 0xDF: // GET_DAQ_LIST_MODE
                    list = List(Word(2));
                    var mode = (list.Mode & 0x32) | (list.Selected ? 0x01 : 0) | (list.Running ? 0x40 : 0);
                    return new byte[] { PidRes, (byte)mode, 0, 0, (byte)list.Event, (byte)(list.Event >> 8), list.Prescaler, list.Priority };
                case 0xDE: // START_STOP_DAQ_LIST
                    var number = Word(2);
                    list = List(number);
                    if (p[1] == 1)
                    {
                        Begin(list, remote);
                    }
                    else
                    {
                        list.Running = list.Running && p[1] != 0;
                        list.Selected = p[1] == 2;
                    }
                    var firstPid = Description.IdentificationFieldType == 0 ? daqLists.Take(number).Sum(l => l.Odts.Length) : 0;
                    return new[] { PidRes, (byte)firstPid };
                case 0xDD: // START_STOP_SYNCH
                    if (p[1] == 1)
                    {
                        foreach (var selected in daqLists.Where(l => l.Selected))
                        {
                            Begin(selected, remote);
                        }
                    }
                    else
                    {
                        StopDaq(l => p[1] == 0 || l.Selected);
                    }
                    return new[] { PidRes };
                default:
                    return new[] { PidErr, ErrCmdUnknown };
            }
        }

        private DaqList List(int number)
        {
            Check(number < daqLists.Length);
            return daqLists[number];
        }

        private static void Check(bool condition)
        {
            if (!condition)
            {
                throw new DaqException(ErrOutOfRange);
            }
        }

        private void Begin(DaqList list, IPEndPoint master)
        {
            if (!Description.Events.ContainsKey(list.Event))
            {
                throw new DaqException(ErrDaqConfig);
            }
            daqMaster = master;
            list.Selected = false;
            list.Running = true;
            list.NextNs = NowNs();
        }

        private void StopDaq(Func<DaqList, bool> which)
        {
            foreach (var list in daqLists.Where(which))
            {
                list.Running = false;
                list.Selected = false;
            }
        }

        private void Sample()
        {
            while (running)
            {
                Thread.Sleep(1);
                var now = NowNs();
                lock (daqLock)
                {
                    for (int number = 0; number < daqLists.Length; number++)
                    {
                        var list = daqLists[number];
                        if (!list.Running || !Description.Events.TryGetValue(list.Event, out var daqEvent))
                        {
                            continue;
                        }
                        var period = Math.Max(1, daqEvent.PeriodNs * list.Prescaler);
                        // A stall of more than half a second is skipped rather than sent in a burst.
                        if (now - list.NextNs > 500000000)
                        {
                            list.NextNs = now - (now - list.NextNs) % period;
                        }
                        for (; list.NextNs <= now && running; list.NextNs += period)
                        {
                            SendSample(number, list, list.NextNs);
                        }
                    }
                }
            }
        }

        private void SendSample(int number, DaqList list, long ns)
        {
            var ag = Memory.Granularity;
            Animate(ns);
            var firstPid = daqLists.Take(number).Sum(l => l.Odts.Length);
            for (int odt = 0; odt < list.Odts.Length; odt++)
            {
                var dto = new List<byte>();
                switch (Description.IdentificationFieldType)
                {
                    case 0:
                        dto.Add((byte)(firstPid + odt));
                        break;
                    case 1:
                        dto.AddRange(new[] { (byte)odt, (byte)number });
                        break;
                    case 2:
                        dto.AddRange(new[] { (byte)odt, (byte)number, (byte)(number >> 8) });
                        break;
                    default:
                        dto.AddRange(new[] { (byte)odt, (byte)0, (byte)number, (byte)(number >> 8) });
                        break;
                }
                while (dto.Count % ag != 0)
                {
                    dto.Add(0);
                }
                if (odt == 0 && (list.Mode & ModeTimestamp) != 0 && Description.TimestampSize > 0)
                {
                    var stamp = (ulong)(ns / Description.TimestampUnitNs);
                    for (int i = 0; i < Description.TimestampSize; i++)
                    {
                        dto.Add((byte)(stamp >> (8 * i)));
                    }
                }
                foreach (var entry in list.Odts[odt].Where(e => e != null))
                {
                    var bytes = Memory.Read(entry.Address, entry.Size * ag);
                    if (entry.BitOffset != 0xFF && bytes.Length > 0)
                    {
                        var word = Memory.Read(entry.Address, 4);
                        Array.Clear(bytes, 0, bytes.Length);
                        bytes[0] = (byte)((Get(word, 0, 4) >> (entry.BitOffset & 31)) & 1);
                    }
                    dto.AddRange(bytes);
                }
                Send(dto.ToArray(), daqMaster);
            }
        }

        private sealed class DaqList
        {
            public DaqEntry[][] Odts = new DaqEntry[0][];
            public byte Mode;
            public int Event;
            public byte Prescaler = 1;
            public byte Priority;
            public bool Selected;
            public bool Running;
            public long NextNs;
        }

        private sealed class DaqEntry
        {
            public byte BitOffset;
            public byte Size;
            public uint Address;
        }

        private sealed class Animated
        {
            public Animated(DriveDescription.Variable variable, uint address, double centre, double amplitude, double period, double phase)
            {
                Variable = variable;
                Address = address;
                Centre = centre;
                Amplitude = amplitude;
                Period = period;
                Phase = phase;
            }

            public DriveDescription.Variable Variable { get; }

            public uint Address { get; }

            public double Centre { get; }

            public double Amplitude { get; }

            public double Period { get; }

            public double Phase { get; }
        }

        private sealed class DaqException : Exception
        {
            public DaqException(byte code)
            {
                Code = code;
            }

            public byte Code { get; }
        }
    }
}
