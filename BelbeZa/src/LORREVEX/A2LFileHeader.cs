/*
 * Reads a header from the start of a file stream by copying its bytes into a sequential,
 * byte-packed struct through unmanaged memory, then reports whether the header's major and minor
 * version fields match the expected version.
 */
namespace LORREVEX
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public class A2LFileHeader
    {
        const Int32 EncryptedFileHeaderMagicNumber = 0x3344;
        const Int16 EncryptedFileHeaderVersionMajor = 1;
        const Int16 EncryptedFileHeaderVersionMinor = 2;

        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 128), Serializable]
        public struct ENCRYPTED_FILE_HEADER
        {
            public Int32 MagicNumber;
            public Int16 VersionMajor;
            public Int16 VersionMinor;
            public Int16 HeaderLengthBytes;
            public Int16 Reserved0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 120)]
            private Byte[] reserved;
        };

        public static bool CheckHeader(FileStream stream)
        {
            // Read header
            ENCRYPTED_FILE_HEADER hdr = new ENCRYPTED_FILE_HEADER();
            // The buffer length comes from the marshalled struct layout, so one read covers
            // exactly one header and leaves the stream just past it, where callers such as
            // AESEncryptor.LoadXmlDocument continue reading the payload.
            int headerSize = Marshal.SizeOf(hdr);
            byte[] bytes = new byte[headerSize];
            if (stream.Read(bytes, 0, headerSize) == headerSize)
            {
                IntPtr ptr = Marshal.AllocHGlobal(headerSize);
                Marshal.Copy(bytes, 0, ptr, headerSize);
                hdr = (ENCRYPTED_FILE_HEADER)Marshal.PtrToStructure(ptr, typeof(ENCRYPTED_FILE_HEADER));
                Marshal.FreeHGlobal(ptr);
            }
            
            // On a short read hdr stays default-initialised with zero versions, so this check
            // fails and false is returned.
            if (hdr.VersionMajor != A2LFileHeader.EncryptedFileHeaderVersionMajor ||
                hdr.VersionMinor != A2LFileHeader.EncryptedFileHeaderVersionMinor)
            {
                return false;
            }
  
            return true;
        }
    }
}
