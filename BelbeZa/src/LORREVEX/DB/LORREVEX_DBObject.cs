using Slf;

namespace LORREVEX.DB
{
    /// <summary>
    /// Generic database object.  This is the core of the hashable lists.  Give it a hashkey.
    /// </summary>
    public class LORREVEX_DBObject : LORREVEX_NamedObject
    {
        /// <summary>
        /// Owning database, shared with every object created for the same device.
        /// </summary>
        public LORREVEX_DBDatabase dbDatabase;

        public LORREVEX_DBObject(LORREVEX_DBDatabase newDbDatabase)
        {
            dbDatabase = newDbDatabase;
        }
    }
}
