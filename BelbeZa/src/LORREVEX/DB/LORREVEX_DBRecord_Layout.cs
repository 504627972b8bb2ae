/*
 * Reads one record layout from an XML node, fixes its data type and byte width, and converts
 * single values between doubles and little-endian byte arrays. The constructor maps the data_type
 * text to an ASAP2_DataType through the Asap2Datatype property, which also sets lengthBytes. Size,
 * the length check in UnPackScalar and the buffer in PackScalar all read that width. A type must
 * therefore be set, by the XML constructor or the property, before packing or unpacking, or Size
 * stays 0. The layout's name is also its hash key.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Slf;

namespace LORREVEX.DB
{
    /// <summary>
    /// Storage layout of one value, giving its data type, byte size and little-endian packing.
    /// </summary>
    public class LORREVEX_DBRecord_Layout : LORREVEX_DBObject, IMCD_DBHashKey
    {
        /// <summary>
        /// The device this layout belongs to; the constructors also hand that device's database to
        /// the base object.
        /// </summary>
        public LORREVEX_DBDevice dbDevice;
        /// <summary>
        /// Lower-cased name of the layout element that was found. It stays null when the node has
        /// neither child, and then no data type is set either.
        /// </summary>
        public string typeString;
        /// <summary>
        /// Position read from the layout element; it stays 0 if the text is missing or is not a
        /// whole number.
        /// </summary>
        public int position;
        /// <summary>
        /// Upper-cased text kept as read; a missing element leaves it null, the same as
        /// addressTypeString.
        /// </summary>
        public string indexModeString;
        public string addressTypeString;
        /// <summary>
        /// Upper-cased data type text from the XML, kept alongside the enum value it is mapped to.
        /// </summary>
        public string dataTypeString;
        /// <summary>
        /// Byte width of one value. Only the Asap2Datatype setter assigns it, so it is 0 until a
        /// type is set through that property.
        /// </summary>
        int lengthBytes;
        /// <summary>
        /// Writing this public field directly changes the type but leaves lengthBytes as it was.
        /// Assigning through the Asap2Datatype property keeps the two in step.
        /// </summary>
        public ASAP2_DataType asap2Datatype;
        /// <summary>
        /// Setting the type also sets the byte size; an unlisted type falls back to 2 bytes.
        /// </summary>
        public ASAP2_DataType Asap2Datatype
        {
            get { return asap2Datatype; }
            set
            {

                asap2Datatype = value;
                // Each case fixes the width from the type alone. For example, SWORD gives 2,
                // FLOAT32_IEEE gives 4 and A_INT64 gives 8.
                switch (asap2Datatype)
                {
                    case ASAP2_DataType.UBYTE:
                        lengthBytes = 1;
                        break;
                    case ASAP2_DataType.SBYTE:
                        lengthBytes = 1;
                        break;
                    case ASAP2_DataType.UWORD:
                        lengthBytes = 2;
                        break;
                    case ASAP2_DataType.SWORD:
                        lengthBytes = 2;
                        break;
                    case ASAP2_DataType.ULONG:
                        lengthBytes = 4;
                        break;
                    case ASAP2_DataType.SLONG:
                        lengthBytes = 4;
                        break;
                    case ASAP2_DataType.A_UINT64:
                        lengthBytes = 8;
                        break;
                    case ASAP2_DataType.A_INT64:
                        lengthBytes = 8;
                        break;
                    case ASAP2_DataType.FLOAT32_IEEE:
                        lengthBytes = 4;
                        break;
                    case ASAP2_DataType.FLOAT64_IEEE:
                        lengthBytes = 8;
                        break;
                    default:
                        lengthBytes = 2;
                        break;
                }

            }
        }

        #region IMCD_DBHashKey Members

        public string Hashkey
        {
            // Two layouts with the same name give the same key.
            get { return name; }
        }

        #endregion

        /// <summary>
        /// The base call reads newDbDevice.dbDatabase before the body runs, so the device must not
        /// be null.
        /// </summary>
        public LORREVEX_DBRecord_Layout(LORREVEX_DBDevice newDbDevice)
            : base(newDbDevice.dbDatabase)
        {
            dbDevice = newDbDevice;
        }

        public LORREVEX_DBRecord_Layout(LORREVEX_DBDevice newDbDevice, XmlNode newNode)
            : this(newDbDevice)
        {
            try
            {
                // A missing name element makes SelectSingleNode return null. The exception that
                // follows is swallowed, and name keeps whatever the base object set.
                name = newNode.SelectSingleNode("name").InnerText.Trim();
            }
            catch
            { }

            // The comment is optional; it is read only when the element exists.
            XmlNode commentNode = newNode.SelectSingleNode("comment");
            if (commentNode != null)
            {
                try
                {
                    comment = commentNode.InnerText.Trim();
                }
                catch { }
            }

            // The XPath asks for axis_pts_X; the name is lowered so the check below accepts it
            // as axis_pts_x.
            XmlNode layoutNode = newNode.SelectSingleNode("fcn_values|axis_pts_X");

            if (layoutNode != null)
            {
                // Trimmed and lower-cased before the check, so the element name is compared in one
                // fixed case.
                typeString = layoutNode.Name.Trim().ToLower();
                if ((typeString != "fcn_values") && (typeString != "axis_pts_x"))
                {
                    throw new LORREVEX_DBException("Unknown record_layout type.");
                }
                try
                {
                    // For example, text " 2 " gives 2. Missing or non-numeric text throws inside
                    // the try, and position stays 0.
                    position = Convert.ToInt32(layoutNode.SelectSingleNode("position").InnerText.Trim().ToUpper());
                }
                catch
                { }
                try
                {
                    indexModeString = layoutNode.SelectSingleNode("index_mode").InnerText.Trim().ToUpper();
                }
                catch
                { }
                try
                {
                    addressTypeString = layoutNode.SelectSingleNode("address_type").InnerText.Trim().ToUpper();
                }
                catch
                { }
                // Unlike the optional fields above, a missing data_type throws and stops the
                // layout load.
                dataTypeString = layoutNode.SelectSingleNode("data_type").InnerText.Trim().ToUpper();

                // Each known text is assigned through the Asap2Datatype property, so lengthBytes
                // is set in the same step; "ULONG", for example, gives Size 4.
                switch (dataTypeString)
                {
                    case "UBYTE":
                        Asap2Datatype = ASAP2_DataType.UBYTE;
                        break;
                    case "SBYTE":
                        Asap2Datatype = ASAP2_DataType.SBYTE;
                        break;
                    case "UWORD":
                        Asap2Datatype = ASAP2_DataType.UWORD;
                        break;
                    case "SWORD":
                        Asap2Datatype = ASAP2_DataType.SWORD;
                        break;
                    case "ULONG":
                        Asap2Datatype = ASAP2_DataType.ULONG;
                        break;
                    case "SLONG":
                        Asap2Datatype = ASAP2_DataType.SLONG;
                        break;
                    case "A_UINT64":
                        Asap2Datatype = ASAP2_DataType.A_UINT64;
                        break;
                    case "A_INT64":
                        Asap2Datatype = ASAP2_DataType.A_INT64;
                        break;
                    case "FLOAT32_IEEE":
                        Asap2Datatype = ASAP2_DataType.FLOAT32_IEEE;
                        break;
                    case "FLOAT64_IEEE":
                        Asap2Datatype = ASAP2_DataType.FLOAT64_IEEE;
                        break;
                    default:
                        // An unknown type aborts the layout so its size is never left unset.
                        throw new LORREVEX_DBException(String.Format("Unkown ASAP2 datatype {0} reading  record layout {1}", dataTypeString, name));
                }
                
            }
        }

        /// <summary>
        /// Get the length in physical bytes
        /// </summary>
        public Int32 Size
        {
            // This is 0 until a type has been set.
            get { return lengthBytes; }
        }

        /// <summary>
        /// Unpack a value from a byte array
        /// </summary>
        /// <param name="read_data"></param>
        /// <returns></returns>
        public double UnPackScalar(byte[] read_data)
        {
            // Input must be exactly Size bytes; bytes are read least significant first.
            if (read_data.Length != lengthBytes)
                throw new LORREVEX_DBException("trying to unpack data of incorrect length");
            // The branch follows the stored enum value, and the byte count has already been
            // checked against lengthBytes above.
            switch (asap2Datatype)
            {
                case ASAP2_DataType.UBYTE:
                    return Convert.ToDouble(read_data[0]);
                case ASAP2_DataType.SBYTE:
                    // The SByte cast reinterprets the byte as two's complement, so 0xFF gives -1
                    // and 0x80 gives -128.
                    return Convert.ToDouble((SByte)read_data[0]);
                case ASAP2_DataType.UWORD:
                    // Low byte first: bytes 0x34, 0x12 give 0x1234 = 4660.
                    return Convert.ToDouble((UInt16)(read_data[0] + (read_data[1] << 8)));
                case ASAP2_DataType.SWORD:
                    // The Int16 cast turns values above 32767 negative: 0xFF, 0xFF gives -1.
                    return Convert.ToDouble((Int16)(read_data[0] + (read_data[1] << 8)));
                case ASAP2_DataType.ULONG:
                    // Shifts are done in UInt32 so byte 3 shifted by 24 does not overflow into the
                    // sign.
                    return Convert.ToDouble((UInt32)(read_data[0] + ((UInt32)read_data[1] << 8) + ((UInt32)read_data[2] << 16) + ((UInt32)read_data[3] << 24)));
                case ASAP2_DataType.SLONG:
                    // The int shifts let byte 3 wrap into the sign bit. Bytes 0xFF, 0xFF, 0xFF,
                    // 0xFF sum to 16777215 plus -16777216, which gives -1.
                    return Convert.ToDouble((Int32)(read_data[0] + (read_data[1] << 8) + (read_data[2] << 16) + (read_data[3] << 24)));
                case ASAP2_DataType.A_UINT64:
                    // The ulong result becomes a double on return, so values above 2^53 lose their
                    // low bits.
                    return Convert.ToUInt64(read_data[0] + ((UInt64)read_data[1] << 8) + ((UInt64)read_data[2] << 16) + ((UInt64)read_data[3] << 24)
                        + ((UInt64)read_data[4] << 32) + ((UInt64)read_data[5] << 40) + ((UInt64)read_data[6] << 48) + ((UInt64)read_data[7] << 56));
                case ASAP2_DataType.A_INT64:
                    // Byte 7 shifted by 56 supplies the sign, so eight 0xFF bytes give -1.
                    return Convert.ToInt64(read_data[0] + ((Int64)read_data[1] << 8) + ((Int64)read_data[2] << 16) + ((Int64)read_data[3] << 24)
                        + ((Int64)read_data[4] << 32) + ((Int64)read_data[5] << 40) + ((Int64)read_data[6] << 48) + ((Int64)read_data[7] << 56));
                case ASAP2_DataType.FLOAT32_IEEE:
                    // Bytes go to BitConverter in the given order, so the result matches only on a
                    // little-endian host.
                    return BitConverter.ToSingle(new byte[] { read_data[0], read_data[1], read_data[2], read_data[3] }, 0);
                case ASAP2_DataType.FLOAT64_IEEE:
                    // 64-bit floats are not decoded; any input gives 0.
                    return 0.0;
                default:
                    // A type outside the listed cases also yields 0.
                    return 0.0;
            }
        }

        /// <summary>
        /// Clamps value into min..max; with value 300, max 255 and min 0 the result is 255.
        /// </summary>
        public static double Saturate(double value, double max, double min)
        {
            // Min is applied first and then Max, so when max is below min the result is min.
            return Math.Max(Math.Min(value, max), min);
        }

        /// <summary>
        /// Pack a value into a byte array
        /// </summary>
        /// <param name="represented"></param>
        /// <returns></returns>
        public byte[] PackScalar(double represented)
        {
            // The buffer length comes from Size, so the type must be set before packing. Each
            // integer branch fills the buffer least significant byte first.
            byte[] ret = new byte[Size];
            switch (asap2Datatype)
            {
                case ASAP2_DataType.UBYTE:
                    {
                        // Convert.ToByte rounds to nearest even, so 2.5 becomes 2 and 3.5 becomes
                        // 4.
                        byte b = Convert.ToByte(Saturate(represented, 255, 0));
                        ret[0] = (byte)b;
                        break;
                    }
                case ASAP2_DataType.SBYTE:
                    {
                        // The value is clamped to -128..127 before conversion. The cast to byte
                        // keeps the two's complement bits, so -1 is stored as 0xFF.
                        SByte b = Convert.ToSByte(Saturate(represented, 127, -128));
                        ret[0] = (byte)b;
                        break;
                    }
                case ASAP2_DataType.UWORD:
                    {
                        UInt16 b = Convert.ToUInt16(Saturate(represented, 65535, 0));
                        // Written least significant byte first, the same order UnPackScalar reads.
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.SWORD:
                    {
                        // For negative values the shift copies the sign bit, and the mask keeps
                        // the low 8 bits. For example, -2 packs as 0xFE, 0xFF, which UnPackScalar
                        // reads back as -2.
                        Int16 b = Convert.ToInt16(Saturate(represented, 32767, -32768));
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.ULONG:
                    {
                        // Clamping first keeps out-of-range doubles from making Convert throw. For
                        // example, 5e9 becomes 4294967295 and packs as four 0xFF bytes.
                        UInt32 b = Convert.ToUInt32(Saturate(represented, 4294967295, 0));
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        ret[2] = (byte)((b >> 16) & 0xFF);
                        ret[3] = (byte)((b >> 24) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.SLONG:
                    {
                        Int32 b = Convert.ToInt32(Saturate(represented, 2147483647, -2147483648));
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        ret[2] = (byte)((b >> 16) & 0xFF);
                        ret[3] = (byte)((b >> 24) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.A_UINT64:
                    {
                        UInt64 b = Convert.ToUInt64(Saturate(represented, 18446744073709551615, 0));
                        // These are the same eight bytes, low first, that the A_UINT64 branch of
                        // UnPackScalar reads back.
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        ret[2] = (byte)((b >> 16) & 0xFF);
                        ret[3] = (byte)((b >> 24) & 0xFF);
                        ret[4] = (byte)((b >> 32) & 0xFF);
                        ret[5] = (byte)((b >> 40) & 0xFF);
                        ret[6] = (byte)((b >> 48) & 0xFF);
                        ret[7] = (byte)((b >> 56) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.A_INT64:
                    {
                        Int64 b = Convert.ToInt64(Saturate(represented, 9223372036854775807, -9223372036854775808));
                        // On Int64 the shift is arithmetic, and the mask keeps one byte per step,
                        // so the top byte carries the sign the A_INT64 unpack restores.
                        ret[0] = (byte)(b & 0xFF);
                        ret[1] = (byte)((b >> 8) & 0xFF);
                        ret[2] = (byte)((b >> 16) & 0xFF);
                        ret[3] = (byte)((b >> 24) & 0xFF);
                        ret[4] = (byte)((b >> 32) & 0xFF);
                        ret[5] = (byte)((b >> 40) & 0xFF);
                        ret[6] = (byte)((b >> 48) & 0xFF);
                        ret[7] = (byte)((b >> 56) & 0xFF);
                        break;
                    }
                case ASAP2_DataType.FLOAT32_IEEE:
                    {
                        // Replaces the buffer with the four bytes from BitConverter in host byte
                        // order.
                        ret = BitConverter.GetBytes((float)Saturate(represented, 3.4028234663852886E+38, -3.4028234663852886E+38));
                        break;
                    }
                case ASAP2_DataType.FLOAT64_IEEE:
                    {
                        // 64-bit floats are not encoded; the result is eight zero bytes.
                        ret[0] = 0;
                        break;
                    }
                default:
                    {
                        // A type not listed here but set through the property has Size 2, so the
                        // result is two zero bytes.
                        ret[0] = 0;
                        break;
                    }
            }
            // Every listed type returns Size bytes, so the array can go straight to UnPackScalar,
            // which rejects any other length.
            return ret;
        }
    }
}
