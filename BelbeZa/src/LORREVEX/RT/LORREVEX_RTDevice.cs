using System.Net;
using System.Xml;
using LORREVEX.DB;

namespace LORREVEX.RT
{
    /// <summary>
    /// A device at runtime: its description (dbDevice), a runtime characteristic for each of its
    /// characteristics and measurements, and the link that talks to it.
    /// </summary>
    public class LORREVEX_RTDevice : LORREVEX_RTObject
    {
        public LORREVEX_DBDevice dbDevice;
        public LORREVEX_RTLink rtLink;
        public LORREVEX_IndexedList<LORREVEX_RTCharacteristic> rtCharacteristics = new LORREVEX_IndexedList<LORREVEX_RTCharacteristic>();

        public LORREVEX_RTDevice(LORREVEX_DBDevice newDbDevice)
        {
            dbDevice = newDbDevice;
            dbDevice.rtDevice = this;
            Name = dbDevice.name;

            foreach (LORREVEX_DBCharacteristic dbCharacteristic in dbDevice.dbCharacteristics)
            {
                rtCharacteristics.Add(LORREVEX_RTCharacteristic.Create(this, dbCharacteristic));
            }

            rtLink = new LORREVEX_RTLink(this);
        }

        /// <summary>
        /// Loads a device description (XML, plain or encrypted; its first module element, else its
        /// root) with the comms profile of its fieldbus, and builds the runtime device.
        /// </summary>
        /// <param name="descriptionFile">device description file</param>
        /// <param name="profileFile">comms profile file</param>
        public static LORREVEX_RTDevice Load(string descriptionFile, string profileFile)
        {
            XmlDocument doc = new XmlDocument();
            if (!AESEncryptor.LoadXmlDocument(descriptionFile, stream => doc.Load(stream)))
            {
                doc.Load(descriptionFile);
            }

            XmlNode deviceNode = doc.SelectSingleNode("//module") ?? doc.DocumentElement;
            LORREVEX_DBDatabase dbDatabase = new LORREVEX_DBDatabase(descriptionFile, profileFile);
            return new LORREVEX_RTDevice(new LORREVEX_DBDevice(dbDatabase, deviceNode));
        }

        /// <summary>Name of the device; the description's name until the owner sets another.</summary>
        public string Name { get; set; }

        /// <summary>Whether the device takes several SHORT_UPLOADs or DOWNLOADs in one frame.</summary>
        public bool MultiFrameXCPEnabled { get; set; }

        /// <summary>Most bytes of one multi-frame request; set to the device's MAX_CTO on Connect.</summary>
        public int MultiFrameXCPMaxBytesNumber { get; set; }

        /// <summary>
        /// Connects the link. A given address (and port, when not 0) replaces the one of the device
        /// description, e.g. the endpoint that a gateway reports.
        /// </summary>
        public void Connect(IPAddress address = null, int port = 0)
        {
            LORREVEX_DBTransport_XCPUDP transport = dbDevice.dbProtocol.dbTransport;
            if (address != null)
            {
                transport.Hostname = address.ToString();
            }
            if (port != 0)
            {
                transport.Port = (ushort)port;
            }

            rtLink.Connect();
            MultiFrameXCPMaxBytesNumber = rtLink.DeviceInfo.MAX_CTO;
        }

        public void Disconnect()
        {
            rtLink.Disconnect();
        }

        /// <summary>Value accessor of the named characteristic, or null if there is none.</summary>
        public LORREVEX_RTCharacteristic_COM GetCharacteristic_COM(string name)
        {
            LORREVEX_RTCharacteristic rtCharacteristic = rtCharacteristics[name];
            return rtCharacteristic == null ? null : new LORREVEX_RTCharacteristic_COM(rtCharacteristic);
        }

        public LORREVEX_RTCharacteristic_COM getCharacteristic_COM(string name)
        {
            return GetCharacteristic_COM(name);
        }
    }
}
