/*
 * Holds string constants naming value display types: physical, represented, raw, binary, ASCII and
 * SERCOS.
 */
using System.Runtime.InteropServices;

namespace LORREVEX.RT
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public static class LORREVEX_ValDisplayType
    {
        /// <summary>
        /// Const strings are copied into calling assemblies at build time, so changing a value
        /// needs those callers rebuilt.
        /// </summary>
        public const string Physical = "PHYS";
        public const string Represented = "REP";
        public const string RawData = "RAW";
        public const string Binary = "BIN";
        public const string ASCII = "ASCII";
        public const string PhysicalWithUnits = "PHYSUNITS";
        public const string Sercos = "SERCOS";
        public const string SercosWithUnits = "SERCOSUNITS";
    }
}
