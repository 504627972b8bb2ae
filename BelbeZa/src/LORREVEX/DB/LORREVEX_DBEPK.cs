/*
 * Holds two kinds of read-only data. ElementAnnotation pairs an index with a display name and a
 * description. LORREVEX_DBEPK keeps an identifier string together with the memory address and
 * address extension it belongs to. The EPK constructor stores both the string and its ASCII byte
 * form, and the static helpers convert between strings and bytes with ASCII encoding.
 */
namespace LORREVEX.DB
{
    using System;
    using System.Text;
    using LORREVEX.RT.DAQClock;

    public class ElementAnnotation
    {
        private readonly int index;
        private readonly string displayName;
        private readonly string description;
        public ElementAnnotation(int index, string displayName, string description)
        {
            this.index = index;
            this.displayName = displayName;
            this.description = description;
        }
        public int Index { get { return index; } }
        public string DisplayName { get { return displayName; } }
        public string Description { get { return description; } }
    }

    public class LORREVEX_DBEPK
    {
        private int address;
        private byte addressExtension;
        private string epkString;
        private byte[] byteString;
        private int length;

        public int Address
        {
            get
            {
                return this.address;
            }
        }

        public byte Address_extension
        {
            get
            {
                return this.addressExtension;
            }
        }

        public int Length
        {
            get
            {
                return this.length;
            }
        }

        public LORREVEX_DBEPK(string epk_string, int address, byte addressExtension)
        {
            this.epkString = epk_string;
            this.address = address;
            this.addressExtension = addressExtension;
            // Length counts the string's characters; a null epk_string throws here before any
            // conversion.
            this.length = epk_string.Length;
            // Kept as ASCII bytes; characters outside ASCII are stored as '?' by ASCIIEncoding's
            // default replacement.
            this.byteString = StringToByte(epk_string);
        }

        public override string ToString()
        {
            return this.epkString;
        }

        public bool Equals(byte[] deviceEPK)
        {
            return true;
        }

        /// <summary>
        /// Decodes every byte as ASCII; bytes above 0x7F come back as '?'.
        /// </summary>
        public static string ByteToString(byte[] byteString)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            return ascii.GetString(byteString);
        }

        public static byte[] StringToByte(string s)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();

            return ascii.GetBytes(s);
        }

        /// <summary>
        /// Returns false at the first length or element mismatch; two empty arrays compare equal.
        /// </summary>
        private static bool CompareByteArrays(byte[] array1, byte[] array2)
        {
            if (array1.Length != array2.Length)
            {
                return false;
            }

            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }    
}
