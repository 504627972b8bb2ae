/*
 * Maps the 44-byte firmware header as a packed struct, so raw header bytes can be marshalled
 * straight into its fields. Explicit offsets pin each field: the last one starts at 40 and takes 4
 * bytes, ending exactly at the declared Size of 44, with no gaps between fields.
 */
using System.Runtime.InteropServices;


namespace BelbeZa.MotionBench.Connections.Domain
{
   [StructLayout( LayoutKind.Explicit, Pack = 1, Size = 44 )]
   internal struct FirmwareHeader
   {
      [FieldOffset( 0 )][MarshalAs( UnmanagedType.U4 )]  public uint  MagicNumber;

      [FieldOffset( 4 )][MarshalAs( UnmanagedType.U2 )]  public ushort HeaderVersionMajor;
      [FieldOffset( 6 )][MarshalAs( UnmanagedType.U2 )]  public ushort HeaderVersionMinor;


      [FieldOffset( 8 )][MarshalAs( UnmanagedType.U4 )]  public uint  CrcLength;
      [FieldOffset( 12 )][MarshalAs( UnmanagedType.U2 )] public ushort Crc;

      /// <summary>
      /// Three 16-bit reserved words fill offsets 14 to 19, which puts the product ID at 20.
      /// </summary>
      [FieldOffset( 14 )][MarshalAs( UnmanagedType.U2 )] public ushort Reserved0;
      [FieldOffset( 16 )][MarshalAs( UnmanagedType.U2 )] public ushort Reserved1;
      [FieldOffset( 18 )][MarshalAs( UnmanagedType.U2 )] public ushort Reserved2;


      [FieldOffset( 20 )][MarshalAs( UnmanagedType.U2 )] public ushort ProductId;
      [FieldOffset( 22 )][MarshalAs( UnmanagedType.U2 )] public ushort Reserved3;

      /// <summary>
      /// The version is four 16-bit parts at offsets 24 to 31, followed by the 32-bit build number
      /// at 32.
      /// </summary>
      [FieldOffset( 24 )][MarshalAs( UnmanagedType.U2 )] public ushort VersionMajor;
      [FieldOffset( 26 )][MarshalAs( UnmanagedType.U2 )] public ushort VersionMinor;
      [FieldOffset( 28 )][MarshalAs( UnmanagedType.U2 )] public ushort VersionBugfix;
      [FieldOffset( 30 )][MarshalAs( UnmanagedType.U2 )] public ushort VersionVariant;

      [FieldOffset( 32 )][MarshalAs( UnmanagedType.U4 )] public uint  VersionBuild;

      [FieldOffset( 36 )][MarshalAs( UnmanagedType.U4 )] public uint  VendorId;

      [FieldOffset( 40 )][MarshalAs( UnmanagedType.U4 )] public uint  IdentificationAddress;       // Address of the identification structure

   }
}
