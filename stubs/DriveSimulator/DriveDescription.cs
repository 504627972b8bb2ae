// Stand-in for the servo drive (device): reads the device description XML that the drive's memory image is built from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace DriveSimulator
{
    /// <summary>
    /// The parts of a device description (the module element) the simulated drive needs: XCP
    /// settings, DAQ events, every characteristic and measurement, and the firmware header data.
    /// </summary>
    public sealed class DriveDescription
    {
        public DriveDescription(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            var module = document.SelectSingleNode("//module") ?? throw new FormatException("No module element in " + path);

            Name = Text(module, "name");
            var protocol = module.SelectSingleNode("if_data/XCP/protocol_layer");
            switch (Text(protocol, "address_granuality", "BYTE").ToUpperInvariant())
            {
                case "WORD": AddressGranularity = 2; break;
                case "DWORD": AddressGranularity = 4; break;
                default: AddressGranularity = 1; break;
            }
            MsbFirst = Text(protocol, "byte_order", "MSB_LAST").ToUpperInvariant() == "MSB_FIRST";
            MaxCto = (int)Number(protocol, "max_cto", 255);
            MaxDto = (int)Number(protocol, "max_dto", 1024);
            ProtocolVersion = (int)Number(protocol, "version", 1);
            TransportVersion = (int)Number(module.SelectSingleNode("if_data/XCP/XCP_ON_UDP"), "version", 1);

            var daq = module.SelectSingleNode("if_data/XCP/DAQ");
            DynamicDaq = Text(daq, "config_type", "DYNAMIC").ToUpperInvariant() == "DYNAMIC";
            MaxDaq = (int)Number(daq, "max_daq", 16);
            MinDaq = (int)Number(daq, "min_daq", 0);
            OptimisationType = Array.IndexOf(new[] { "DEFAULT", "ODT_TYPE_16", "ODT_TYPE_32", "ODT_TYPE_64", "ODT_TYPE_ALIGNMENT", "MAX_ENTRY_SIZE" }, Text(daq, "optimisation_type", "DEFAULT").ToUpperInvariant());
            AddressExtensionType = Array.IndexOf(new[] { "FREE", "ODT", "", "DAQ" }, Text(daq, "address_extension", "FREE").ToUpperInvariant());
            IdentificationFieldType = Array.IndexOf(new[] { "ABSOLUTE", "RELATIVE_BYTE", "RELATIVE_WORD", "RELATIVE_WORD_ALIGNED" }, Text(daq, "identification_field_type", "ABSOLUTE").ToUpperInvariant());
            var timestamp = daq?.SelectSingleNode("timestamp");
            if (timestamp != null)
            {
                TimestampSize = new Dictionary<string, int> { { "BYTE", 1 }, { "WORD", 2 }, { "DWORD", 4 } }[Text(timestamp, "size").ToUpperInvariant()];
                var unit = Text(timestamp, "unit").ToUpperInvariant();
                var exponent = Array.IndexOf(new[] { "1NS", "10NS", "100NS", "1US", "10US", "100US", "1MS", "10MS", "100MS", "1S" }, unit);
                TimestampUnitNs = (long)Math.Pow(10, exponent) * (long)Number(timestamp, "ticks", 1);
            }
            foreach (XmlNode e in module.SelectNodes("if_data/XCP/DAQ/events/event"))
            {
                Events[(int)Number(e, "number")] = new DaqEvent(Text(e, "name"), (long)(Number(e, "time_cycle") * Math.Pow(10, Number(e, "time_unit"))));
            }
            MaxEventChannel = Math.Max((int)Number(daq, "max_event_channel", 0), Events.Count == 0 ? 0 : Events.Keys.Max() + 1);

            var layouts = new Dictionary<string, string>();
            foreach (XmlNode layout in module.SelectNodes("record_layout"))
            {
                layouts[Text(layout, "name")] = Text(layout.SelectSingleNode("fcn_values"), "data_type").ToUpperInvariant();
            }
            var conversions = new Dictionary<string, Conversion>();
            foreach (XmlNode method in module.SelectNodes("compu_method"))
            {
                conversions[Text(method, "name")] = new Conversion(method);
            }
            foreach (XmlNode node in module.SelectNodes("characteristic | measurement"))
            {
                var isMeasurement = node.Name == "measurement";
                var dataType = isMeasurement ? Text(node, "asap2_type").ToUpperInvariant() : layouts[Text(node, "deposit")];
                conversions.TryGetValue(Text(node, "conversion", string.Empty), out var conversion);
                var variable = new Variable(
                    Text(node, "name"),
                    (uint)Number(node, isMeasurement ? "ECU_address" : "address"),
                    dataType,
                    (int)Number(node, "array", Number(node, "number", 1)),
                    isMeasurement,
                    conversion ?? Conversion.Identical,
                    Number(node, "min", 0),
                    Number(node, "max", 0),
                    Text(node, "default", string.Empty),
                    node.SelectSingleNode("default_text")?.InnerText);
                Variables.Add(variable);
            }

            var modPar = module.SelectSingleNode("mod_par");
            Epk = Text(modPar, "epk");
            FirmwareCrc = int.Parse(Text(modPar, "firmware_crc16"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            var header = modPar.SelectSingleNode("firmware_header");
            if (header != null)
            {
                Header = new FirmwareHeaderData
                {
                    Address = (uint)Number(header, "address"),
                    Version = Version.Parse(Text(header, "version")),
                    VendorId = (uint)Number(header, "vendor_id"),
                    ProductCode = (uint)Number(header, "product_code"),
                    Variant = (ushort)Number(header, "variant"),
                    CrcLength = (uint)Number(header, "crc_length", 0),
                    IdentificationAddress = (uint)Number(header, "identification_address"),
                    SerialNumber = Text(header, "serial_number"),
                    Identifier = Text(header, "identifier"),
                };
            }
        }

        public string Name { get; }

        /// <summary>Bytes per address unit: 1 (BYTE), 2 (WORD) or 4 (DWORD).</summary>
        public int AddressGranularity { get; }

        public bool MsbFirst { get; }

        public int MaxCto { get; }

        public int MaxDto { get; }

        public int ProtocolVersion { get; }

        public int TransportVersion { get; }

        public bool DynamicDaq { get; }

        public int MaxDaq { get; }

        public int MinDaq { get; }

        public int MaxEventChannel { get; }

        public int OptimisationType { get; }

        public int AddressExtensionType { get; }

        /// <summary>0 absolute, 1 relative byte, 2 relative word, 3 relative word aligned.</summary>
        public int IdentificationFieldType { get; }

        /// <summary>Timestamp bytes in the first ODT of a DAQ list; 0 when the drive has no timestamps.</summary>
        public int TimestampSize { get; }

        /// <summary>Nanoseconds per timestamp count (unit times ticks).</summary>
        public long TimestampUnitNs { get; } = 1000;

        public Dictionary<int, DaqEvent> Events { get; } = new Dictionary<int, DaqEvent>();

        public List<Variable> Variables { get; } = new List<Variable>();

        /// <summary>"major.minor.bugfix_build".</summary>
        public string Epk { get; }

        public int FirmwareCrc { get; }

        public FirmwareHeaderData Header { get; }

        /// <summary>Firmware version and build taken from the EPK.</summary>
        public Version FirmwareVersion
        {
            get
            {
                var parts = Epk.Split('_');
                var version = Version.Parse(parts[0].TrimEnd('A', 'B'));
                return new Version(version.Major, version.Minor, Math.Max(0, version.Build), parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0);
            }
        }

        public Variable Find(string name) => Variables.FirstOrDefault(v => v.Name == name);

        private static string Text(XmlNode node, string child, string fallback = null)
        {
            var found = node?.SelectSingleNode(child);
            if (found == null)
            {
                return fallback ?? throw new FormatException("Missing element " + child + " in " + node?.Name);
            }
            return found.InnerText.Trim();
        }

        private static double Number(XmlNode node, string child, double? fallback = null)
        {
            var found = node?.SelectSingleNode(child);
            if (found == null)
            {
                return fallback ?? throw new FormatException("Missing element " + child + " in " + node?.Name);
            }
            return ParseNumber(found.InnerText.Trim());
        }

        internal static double ParseNumber(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return ulong.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public sealed class DaqEvent
        {
            public DaqEvent(string name, long periodNs)
            {
                Name = name;
                PeriodNs = periodNs;
            }

            public string Name { get; }

            public long PeriodNs { get; }
        }

        public sealed class FirmwareHeaderData
        {
            public uint Address;
            public Version Version;
            public uint VendorId;
            public uint ProductCode;
            public ushort Variant;
            public uint CrcLength;
            public uint IdentificationAddress;
            public string SerialNumber;
            public string Identifier;
        }

        /// <summary>
        /// Physical to raw conversion of a compu method (IDENTICAL, TAB_VERB and RAT_FUNC with
        /// phys = (f*raw - c)/b, as the description's readers apply it).
        /// </summary>
        public sealed class Conversion
        {
            public static readonly Conversion Identical = new Conversion();

            private readonly double b = 1, c, f = 1;

            private Conversion()
            {
            }

            public Conversion(XmlNode method)
            {
                if (Text(method, "conversion_type").ToUpperInvariant() == "RAT_FUNC")
                {
                    b = Number(method, "coeffs/b");
                    c = Number(method, "coeffs/c");
                    f = Number(method, "coeffs/f");
                }
                IsTable = Text(method, "conversion_type").ToUpperInvariant() == "TAB_VERB";
            }

            public bool IsTable { get; }

            public double ToRaw(double physical) => (b * physical + c) / f;
        }

        /// <summary>A characteristic or measurement: its place in memory and its initial value.</summary>
        public sealed class Variable
        {
            public Variable(string name, uint address, string dataType, int count, bool isMeasurement, Conversion conversion, double min, double max, string initial, string initialText)
            {
                Name = name;
                Address = address;
                DataType = dataType;
                Size = DataType == "UBYTE" || DataType == "SBYTE" ? 1 : DataType.Contains("WORD") ? 2 : DataType.Contains("64") ? 8 : 4;
                Count = Math.Max(1, count);
                IsMeasurement = isMeasurement;
                Conversion = conversion;
                Min = min;
                Max = max;
                var values = initial.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                InitialValues = values.Select(x => ParseNumber(x.Trim())).ToArray();
                InitialText = initialText;
            }

            public string Name { get; }

            /// <summary>Address in address-granularity units.</summary>
            public uint Address { get; }

            public string DataType { get; }

            /// <summary>Bytes of one element.</summary>
            public int Size { get; }

            public int Count { get; }

            public bool IsMeasurement { get; }

            public Conversion Conversion { get; }

            public double Min { get; }

            public double Max { get; }

            /// <summary>Physical initial values; one value fills every element.</summary>
            public double[] InitialValues { get; }

            /// <summary>Initial text of an ASCII array, one character per element.</summary>
            public string InitialText { get; }

            public bool IsSigned => DataType.StartsWith("S", StringComparison.Ordinal) || DataType == "A_INT64" || DataType.StartsWith("FLOAT", StringComparison.Ordinal);
        }
    }
}
