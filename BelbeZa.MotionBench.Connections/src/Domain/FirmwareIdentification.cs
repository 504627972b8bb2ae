/*
 * Maps a packed 12-byte firmware identification block: three 32-bit values at offsets 0, 4 and 8,
 * holding two addresses and a product code.
 */
using System.Runtime.InteropServices;


namespace BelbeZa.MotionBench.Connections.Domain
{
   [StructLayout( LayoutKind.Explicit, Pack = 1, Size = 12 )]
   internal struct FirmwareIdentification
   {
      [FieldOffset( 0 )][MarshalAs( UnmanagedType.U4 )] public uint SerialNumberAddress;

      [FieldOffset( 4 )][MarshalAs( UnmanagedType.U4 )] public uint IdentifierAddress;
      [FieldOffset( 8 )][MarshalAs( UnmanagedType.U4 )] public uint ProductCode;
   }
}
