/*
 * Holds the identity of one networked device: id, vendor and product codes, firmware and
 * bootloader versions, IP address, description and serial number, all set only by the
 * constructors. The main constructor trims the description to its bracketed part and picks a
 * display name by looking the serial number up in a serial-to-name map. The protected Name setter
 * writes custom names back to that map and removes the entry when a name returns to the default.
 * Equality compares only Id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Connections.Gateways.Standalone.Models;
using BelbeZa.MotionBench.Foundation;
using System.Xml.Serialization;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    public class DeviceInformation : IDeviceInformation, IDeviceInformationContext
    {
        /// <summary>
        /// Shared placeholder with Id 0 and every reference value null, so its Name is the default
        /// " 1" and, with no serial number, no map entry is read or written.
        /// </summary>
        public static readonly DeviceInformation Empty =
            new DeviceInformation(0, 0, 0, null, null, null, null, null);
        public DeviceInformation(DeviceInformation device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            Id = device.Id;
            ProductCode = device.ProductCode;
            VendorId = device.VendorId;
            FirmwareVersion = device.FirmwareVersion;
            BootloaderVersion = device.BootloaderVersion;
            IPAddress = device.IPAddress;
            Description = device.Description;
            SerialNumber = device.SerialNumber;
            // Fields are copied directly, so Description is not parsed again; Name comes last so
            // the setter already sees the copied Id and SerialNumber.
            Name = device.Name;
        }
        public DeviceInformation(
            int id, int vendorId, int productCode, Version firmwareVersion,
            Version bootloaderVersion, IPAddress address, string description, string serialNumber)
        {
            Id = id;
            VendorId = vendorId;
            ProductCode = productCode;
            FirmwareVersion = firmwareVersion;
            BootloaderVersion = bootloaderVersion;
            IPAddress = address;
            // A null description leaves Description null.
            if (description != null)
            {
                int index = description.IndexOf('(');
                int endIndex = description.IndexOf(')');
                // Only a '(' after position 0 with a later ')' selects the inner text: "Drive (AX
                // 12) v2" gives "AX 12", while "(AX 12)" or "Drive AX" are kept whole.
                if (index > 0 && endIndex > 0 && endIndex > index)
                {
                    Description = description.Substring(index + 1, endIndex - index - 1);
                }
                else
                {
                    Description = description;
                }
            }
            SerialNumber = serialNumber;
            // The default is an empty string, a space and Id + 1, so Id 0 gives " 1", the same
            // text DefaultName builds.
            string name = string.Format(CultureInfo.CurrentCulture, "{0} {1}", string.Empty, Id + 1);
            if (!string.IsNullOrEmpty(SerialNumber))
            {
                // A name stored for this serial number replaces the default.
                var dictionary = SerialNameMap;
                if (dictionary.ContainsKey(SerialNumber))
                {
                    name = dictionary[SerialNumber];
                }
            }
            // Assigned through the setter after Id and SerialNumber, because the setter compares
            // with DefaultName, built from Id, and keys the map by SerialNumber.
            Name = name;
        }
        public int Id
        {
            get;
            private set;
        }
        public int VendorId
        {
            get;
            private set;
        }
        public int ProductCode
        {
            get;
            private set;
        }
        public Version FirmwareVersion
        {
            get;
            private set;
        }
        public Version BootloaderVersion
        {
            get;
            private set;
        }
        public IPAddress IPAddress
        {
            get;
            private set;
        }
        public string Description
        {
            get;
            private set;
        }
        public string SerialNumber
        {
            get;
            private set;
        }
        protected string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Setting the current value again changes nothing, including the map.
                if (value != name)
                {
                    // Going back to the default drops any stored name for this serial number; any
                    // other value is stored under it. Each change reads the map, edits it and
                    // assigns it back.
                    if (DefaultName.Equals(value))
                    {
                        if (!string.IsNullOrEmpty(SerialNumber))
                        {
                            var namesMap = SerialNameMap;
                            namesMap.Remove(SerialNumber);
                            SerialNameMap = namesMap;
                        }
                        name = value;
                    }
                    else
                    {
                        name = value;
                        if (!string.IsNullOrEmpty(SerialNumber))
                        {
                            var namesMap = SerialNameMap;
                            namesMap[SerialNumber] = name;
                            SerialNameMap = namesMap;
                        }
                    }
                }
            }
        }       
        protected string DefaultName
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", string.Empty, Id + 1);
            }
        }
        /// <summary>
        /// Each read builds a new dictionary and deserialises XML into it only when the source text
        /// is non-empty; the setter serialises a non-null value with the invariant culture into an
        /// in-memory writer.
        /// </summary>
        private static SerializableDictionary<string,string> SerialNameMap
        {
            get
            {
                string xml = string.Empty;
                SerializableDictionary<string, string> dictionary = new SerializableDictionary<string, string>();
                XmlSerializer xs = new XmlSerializer(dictionary.GetType());
                if (!string.IsNullOrEmpty(xml))
                {
                    using (TextReader reader = new StringReader(xml))
                    {
                        dictionary = (SerializableDictionary<string, string>)xs.Deserialize(reader);
                    }
                }
                return dictionary;
            }
            set
            {
                if (value != null)
                {
                    XmlSerializer xs = new XmlSerializer(value.GetType());
                    using (TextWriter writer = new StringWriter(new StringBuilder(),CultureInfo.InvariantCulture))
                    {
                        xs.Serialize(writer, value);
                    }
                }
            }
        }
        /// <summary>
        /// Equal when Ids match; address, serial number and the other fields are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DeviceInformation;
            if (other != null)
            {
                return other.Id.Equals(Id);
            }
            return false;
        }
        public override int GetHashCode()
        {
            return IPAddress.GetHashCode();
        }
        public override string ToString()
        {
            return "TODO";
        }
        #region Fields
        private string name;
        #endregion
    }
}
