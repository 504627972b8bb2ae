/*
 * Holds the host address, port and version for one device's XCP-over-UDP link. Each value is read
 * from XML in its own try block, so a missing or malformed element leaves only that field
 * unchanged. LORREVEX_DBUtils adds parsers that accept either decimal text or hexadecimal with a
 * 0x prefix.
 */
using System;
using System.Xml;

namespace LORREVEX.DB
{
	public class LORREVEX_DBTransport_XCPUDP : LORREVEX_DBObject
    {
		#region Fields
		//--------------------------------------------------
		// <fields>

		// Parent
		public LORREVEX_DBDevice dbDevice;

		// Properties 
        private string hostname;
        private UInt16 port;

        public int version;
        

		// </fields>
		//--------------------------------------------------
		#endregion 

		#region Constructors
		//--------------------------------------------------
		// <constructors>

        public LORREVEX_DBTransport_XCPUDP(LORREVEX_DBDevice newDbDevice) : base (newDbDevice.dbDatabase)
        {
			dbDevice = newDbDevice;
		}

		// </constructors>
		//--------------------------------------------------
		#endregion
        
        public string Hostname
        {
            get { return hostname; }
            set { hostname = value; }
        }

        public UInt16 Port
        {
            get { return port; }
            set { port = value; }
        }
		#region Public Methods
		//--------------------------------------------------
		// <public methods>

        public void LoadFromXML(XmlElement thisElement)
        {
            try
            {
                // Parsed as UInt16 and then stored in an int field, so a negative version or one
                // above 65535 fails and is ignored.
                this.version = Convert.ToUInt16(thisElement.SelectSingleNode("version").InnerText.Trim());
            }
            catch
            {
            }
            try
            {
                this.Hostname = thisElement.SelectSingleNode("address").InnerText.Trim();
            }
            catch
            {
            }
            try
            {
                // Port text outside 0..65535 makes Convert.ToUInt16 throw, and the catch keeps the
                // previous port.
                this.Port = Convert.ToUInt16(thisElement.SelectSingleNode("port").InnerText.Trim());
            }
            catch
            {
            }
        }
        
        // </public methods>
		//--------------------------------------------------
		#endregion 

	}

    internal class LORREVEX_DBUtils
    {
        public static UInt32 StringToUInt32_withPrefix(string input)
        {
            // The prefix check ignores case, so "0x1A" and "0X1A" both give 26. A bare "0x" has
            // only two characters, so it goes to decimal parsing and throws.
            if ((input.Length > 2) && (input.Substring(0, 2).ToUpper() == "0X"))
            {
                // The prefix is removed because AllowHexSpecifier accepts only hex digits.
                return UInt32.Parse(input.Substring(2, input.Length - 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            else
            {
                return UInt32.Parse(input);
            }
        }
        public static UInt16 StringToUInt16_withPrefix(string u)
        {
            if (u.Length >= 3)
            {
                
                // Needs at least three characters, so "0x" alone is parsed as decimal and throws,
                // while "0x1F" gives 31.
                if ((u[0] == '0') && (u.ToUpper()[1] == 'X'))
                {
                    return Convert.ToUInt16(u.Substring(2, u.Length - 2),16);
                }
                else
                {
                    return Convert.ToUInt16(u, 10);
                }
            }
            else
            {
                return Convert.ToUInt16(u, 10);
            }
        }
    }
}
