/*
 * Reads protocol-layer settings from an XML element into a device-info record: maximum CTO and DTO
 * sizes, byte order and address granularity. It then creates dbTransport from the sibling
 * XCP_ON_UDP element. Each setting is read in its own try block, so a missing or unrecognised
 * value leaves only that field untouched.
 */
using System;
using System.Xml;

namespace LORREVEX.DB
{
    public class LORREVEX_DBProtocol : LORREVEX_DBObject
    {
        public LORREVEX_DBDevice dbDevice;
        TDevice_info deviceInfo;
        public LORREVEX_DBTransport_XCPUDP dbTransport;

        public LORREVEX_DBProtocol(LORREVEX_DBDevice newDbDevice)
            :base(newDbDevice.dbDatabase)
		{
			dbDevice = newDbDevice;
		}

		public void LoadFromXML(XmlElement thisElement)
		{
			try
			{
				deviceInfo.MAX_CTO = LORREVEX_DBUtils.StringToUInt16_withPrefix(thisElement.SelectSingleNode("max_cto").InnerText.Trim());
			}
			catch {}
			try
			{
                deviceInfo.MAX_DTO = LORREVEX_DBUtils.StringToUInt16_withPrefix(thisElement.SelectSingleNode("max_dto").InnerText.Trim());
			}
			catch {}
			try
			{
				String byte_order = thisElement.SelectSingleNode("byte_order").InnerText.Trim().ToUpper();
				switch (byte_order)
				{
					// The match ignores case; any other text leaves byte_order unchanged.
					case "MSB_FIRST": deviceInfo.byte_order = Byte_Order.MSB_FIRST;break;
					case "MSB_LAST": deviceInfo.byte_order = Byte_Order.MSB_LAST;break;
				}
			}
			catch {}
			try
			{
				String address_granuality = thisElement.SelectSingleNode("address_granuality").InnerText.Trim().ToUpper();
				switch (address_granuality)
				{
					// BYTE, WORD and DWORD are matched ignoring case; other text leaves
					// address_granuality unchanged.
					case "BYTE": deviceInfo.address_granuality = Address_Size.Byte;break;
					case "WORD": deviceInfo.address_granuality = Address_Size.Word;break;
                    case "DWORD": deviceInfo.address_granuality = Address_Size.DWord; break;
				}
			}
			catch {}
            try
            {
                dbTransport = new LORREVEX_DBTransport_XCPUDP(dbDevice);
                // "../XCP_ON_UDP" is resolved from the protocol_layer element, which means
                // if_data/XCP/XCP_ON_UDP. If thisElement is null, dbTransport is still created,
                // but the call that loads it throws and the exception is caught.
                dbTransport.LoadFromXML(thisElement.SelectSingleNode("../XCP_ON_UDP") as XmlElement);
            }
            catch { }
		}
    }
}
