/*
 * Looks up a characteristic by ProfileId in an indexed list and returns either its internal name
 * or its displayed name.
 */
using System.Linq;
using System.Linq;
using LORREVEX.DB;

namespace BelbeZa.MotionBench.Infrastructure
{
    public static class IndexedListExtension
    {
        public static string LookupParameterName(this LORREVEX_IndexedList<LORREVEX_DBCharacteristic> list, ProfileId id)
        {
            string displayName = string.Empty;

            // The first match wins when several characteristics share the id; when there is no
            // match, the empty string is returned.
            LORREVEX_DBCharacteristic dbChar = list.Where<LORREVEX_DBCharacteristic>(c => c.Id == id).FirstOrDefault();

            if (dbChar != null)
            {
                displayName = dbChar.Name;
            }

            return displayName;
        }

        public static string LookupDisplayName(this LORREVEX_IndexedList<LORREVEX_DBCharacteristic> list, ProfileId id)
        {
            string displayName = string.Empty;

            // This is the same search as LookupParameterName; only the returned field differs.
            LORREVEX_DBCharacteristic dbChar = list.Where<LORREVEX_DBCharacteristic>(c => c.Id == id).FirstOrDefault();

            if (dbChar != null)
            {
                displayName = dbChar.DisplayedName;
            }

            return displayName;
        }
    }
}
