// Stand-in for the EtherCAT master that the Standalone gateway drives: one network adapter, the configured slaves behind it, EtherCAT AL states.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace EtherCatMaster
{
    /// <summary>
    /// A slave on the bus: its station address (an IP address, as the drives behind the gateway
    /// speak XCP on UDP) and the identity the master reports for it.
    /// </summary>
    public sealed class Slave
    {
        /// <summary>
        /// Parses "ip|productCode|hardwareVersion|softwareVersion"; missing fields are empty or 1.0.
        /// </summary>
        public Slave(string spec)
        {
            var bits = spec.Split('|');
            Address = System.Net.IPAddress.Parse(bits[0].Trim()).ToString();
            ProductCode = bits.Length > 1 ? bits[1] : string.Empty;
            HardwareVersion = Version.Parse(bits.Length > 2 ? bits[2] : "1.0").ToString();
            SoftwareVersion = Version.Parse(bits.Length > 3 ? bits[3] : "1.0").ToString();
        }

        public string Address { get; }

        public string ProductCode { get; }

        public string HardwareVersion { get; }

        public string SoftwareVersion { get; }

        public int State { get; set; } = Master.Init;
    }

    /// <summary>
    /// Answers one command with the packets the gateway reads: "ACK\r" first, then data packets
    /// ending in an empty one of the same letter. A command it cannot carry out gets "ERR\r".
    /// </summary>
    public sealed class Master
    {
        public const int Init = 0x01, PreOp = 0x02, Bootstrap = 0x03, SafeOp = 0x04, Op = 0x08;

        private const string Ack = "ACK\r";
        private const string Error = "ERR\r";
        private static readonly int[] States = { Init, PreOp, Bootstrap, SafeOp, Op };

        /// <summary>
        /// The firmware header: its magic number, its size, and where the drives keep it (the
        /// address the program reads it from); the identification block follows it in the image.
        /// </summary>
        private const uint HeaderMagic = 0x0101012A;
        private const uint HeaderAddress = 0x300008;
        private const int HeaderSize = 44;
        private const int IdentificationSize = 12;

        private readonly string adapterName;
        private readonly string adapterMac;
        private readonly List<Slave> slaves;
        private bool adapterSelected;
        private bool linkUp;
        private int state = Init;

        public Master(string adapterName, string adapterMac, IEnumerable<Slave> slaves)
        {
            this.adapterName = adapterName;
            this.adapterMac = adapterMac.ToUpperInvariant();
            this.slaves = slaves.ToList();
        }

        public IEnumerable<string> Handle(string command)
        {
            var bits = command.Trim('\0', '\r', '\n', ' ').Split('|');
            switch (bits[0])
            {
                case "ListAdapters":
                    return new[] { Ack, Adapter(), "A\r" };
                case "GetAdapter":
                    return new[] { Ack, adapterSelected ? Adapter() : "A\r" };
                case "SetAdapter":
                    if (bits.Length != 2 || !string.Equals(bits[1], adapterMac, StringComparison.OrdinalIgnoreCase))
                    {
                        return new[] { Error };
                    }
                    adapterSelected = true;
                    return new[] { Ack };
                case "SetLinkState":
                    if (bits.Length != 2 || (bits[1] != "0" && bits[1] != "1") || !adapterSelected)
                    {
                        return new[] { Error };
                    }
                    linkUp = bits[1] == "1";
                    if (!linkUp)
                    {
                        SetState(Init);
                    }
                    return new[] { Ack };
                case "GetMasterState":
                    return new[] { Ack, string.Format(CultureInfo.InvariantCulture, "S0|{0}\r", state) };
                case "SetMasterState":
                    int newState;
                    if (bits.Length != 2 || !TryParseState(bits[1], out newState) || (!linkUp && newState != Init))
                    {
                        return new[] { Error };
                    }
                    SetState(newState);
                    return new[] { Ack };
                case "ListDevices":
                    // Only a bus that is up shows its slaves.
                    var packets = new List<string> { Ack };
                    if (linkUp)
                    {
                        packets.AddRange(slaves.Select((x, i) => string.Format(CultureInfo.InvariantCulture,
                            "D{0}|{1}|{2}|{3}|{4}|{5}\r", i, SlaveMac(i), x.Address, x.ProductCode, x.HardwareVersion, x.SoftwareVersion)));
                    }
                    packets.Add("D\r");
                    return packets;
                case "GetSlaveState":
                    int id;
                    if (bits.Length != 2 || !TryParseSlave(bits[1], out id))
                    {
                        return new[] { Error };
                    }
                    return new[] { Ack, string.Format(CultureInfo.InvariantCulture, "S{0}|{1}\r", id, slaves[id].State) };
                case "SetSlaveState":
                    int slaveState;
                    if (bits.Length != 3 || !TryParseSlave(bits[1], out id) || !TryParseState(bits[2], out slaveState) || slaveState > state)
                    {
                        return new[] { Error };
                    }
                    slaves[id].State = slaveState;
                    return new[] { Ack };
                case "FileDownload":
                    if (bits.Length != 3 || !TryParseSlave(bits[1], out id) || !File.Exists(bits[2]))
                    {
                        return new[] { Error };
                    }
                    return Download(slaves[id], bits[2]);
                case "SetXmlConfiguration":
                    if (bits.Length != 2 || !File.Exists(bits[1]))
                    {
                        return new[] { Error };
                    }
                    return new[] { Ack };
                default:
                    return new[] { Error };
            }
        }

        /// <summary>
        /// Hands the firmware image to the slave: the image is the firmware header (44 bytes) and
        /// the identification block (12 bytes) the drive keeps in its memory. The master writes
        /// the header where the drives keep it and the identification block where the header
        /// points, over XCP on UDP, and answers "P&lt;percent&gt;\r" after each block, then "P\r".
        /// An image that is no firmware header, or a slave that does not take it, gets "ERR\r".
        /// </summary>
        private static IEnumerable<string> Download(Slave slave, string fileName)
        {
            var image = File.ReadAllBytes(fileName);
            if (image.Length < HeaderSize + IdentificationSize || BitConverter.ToUInt32(image, 0) != HeaderMagic)
            {
                yield return Error;
                yield break;
            }
            yield return Ack;
            yield return "P0\r";
            var blocks = new[]
            {
                (Address: HeaderAddress, Offset: 0, Length: HeaderSize),
                (Address: BitConverter.ToUInt32(image, 40), Offset: HeaderSize, Length: IdentificationSize),
            };
            using (var xcp = new XcpClient(slave.Address))
            {
                if (!xcp.Connect())
                {
                    yield return Error;
                    yield break;
                }
                foreach (var block in blocks)
                {
                    if (!xcp.Write(block.Address, image, block.Offset, block.Length))
                    {
                        yield return Error;
                        yield break;
                    }
                    yield return string.Format(CultureInfo.InvariantCulture, "P{0}\r", (block.Offset + block.Length) * 100 / (HeaderSize + IdentificationSize));
                }
                xcp.Disconnect();
            }
            yield return "P\r";
        }

        private static bool TryParseState(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && States.Contains(value);
        }

        /// <summary>
        /// Locally administered MAC addresses, one per slave.
        /// </summary>
        private static string SlaveMac(int index)
        {
            return string.Format(CultureInfo.InvariantCulture, "02-00-00-00-01-{0:X2}", index + 1);
        }

        private string Adapter()
        {
            return string.Format(CultureInfo.InvariantCulture, "A0|{0}|{1}\r", adapterName, adapterMac);
        }

        private bool TryParseSlave(string text, out int id)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && id >= 0 && id < slaves.Count;
        }

        /// <summary>
        /// The slaves follow the master's state.
        /// </summary>
        private void SetState(int newState)
        {
            state = newState;
            foreach (var slave in slaves)
            {
                slave.State = newState;
            }
        }
    }
}
