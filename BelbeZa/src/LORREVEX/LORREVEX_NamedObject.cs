using System;

using Slf;

namespace LORREVEX
{
    /// <summary>object that has a name</summary>
    public class LORREVEX_NamedObject : LORREVEX_Object, IComparable
    {
        /// <summary>comment</summary>
        public string comment;

        /// <summary>name</summary>
        public string name;

        /// <summary>get and set comment attribute</summary>
        public string Comment { get { return comment; } set { comment = value; } }

        /// <summary>get and set the name attribute (or element)</summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// Determines the order of objects in sorted objects, AML classes 
        /// are sorted by name
        /// </summary>
        public int CompareTo(object o)
        {
            // Throws InvalidCastException when o is not a LORREVEX_NamedObject, and a null name on
            // this object throws NullReferenceException.
            LORREVEX_NamedObject t = (LORREVEX_NamedObject)o;
            // Uses the culture-sensitive string comparison, so sort order follows the current
            // culture; a null t.name sorts first.
            return name.CompareTo(t.name);
        }
    }
}
