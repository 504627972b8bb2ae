using System.Runtime.InteropServices;
using Slf;

namespace LORREVEX.DB
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class LORREVEX_DBCompu_Tab : LORREVEX_DBObject, IMCD_DBHashKey
    {
        LORREVEX_DBDevice dbDevice;

        public LORREVEX_DBCompu_Tab(LORREVEX_DBDevice newDbDevice)
            : base(newDbDevice.dbDatabase)
        {
            dbDevice = newDbDevice;
        }

        #region IMCD_DBHashKey Members

        /// <summary>
        /// Lookup key in indexed lists is the plain name, so names must be unique per list.
        /// </summary>
        public string Hashkey
        {
            get { return name; }
        }

        #endregion
    }
}
