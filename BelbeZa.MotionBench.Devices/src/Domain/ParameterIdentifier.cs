/*
 * Identifies a device parameter by any mix of a name, an IDN and an object index, each of which
 * may be absent. Equality compares all three parts, and the hash and text form are both built from
 * the same joined description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public sealed class ParameterIdentifier
    {
        public ParameterIdentifier(string name, int? idn, int? objectIndex)
        {
            Name = name;
            // The IDN is kept in decimal display format and the object index in hexadecimal; a
            // null argument leaves that part null.
            IDN = idn != null ? new ProfileId((int)idn, ProfileId.DisplayFormatType.Dec) : null; 
            ObjectIndex = objectIndex != null ? new ProfileId((int)objectIndex, ProfileId.DisplayFormatType.Hex) : null;
        }
		
		/// <summary>
		/// Only the name is set here, so IDN and ObjectIndex stay null.
		/// </summary>
		public ParameterIdentifier(string name)
        {
            Name = name;
        }

        public ParameterIdentifier(int idn, int? objectIndex = null)
        {
            IDN = new ProfileId(idn, ProfileId.DisplayFormatType.Dec);
            ObjectIndex = objectIndex != null ? new ProfileId((int)objectIndex, ProfileId.DisplayFormatType.Hex) : null;
        }

        public ProfileId IDN { get; private set; }

        public ProfileId ObjectIndex { get; private set; }

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            var compareWith = obj as ParameterIdentifier;
            if (compareWith != null)
            {
                // A null part equals only another null part, and a null name counts the same as an
                // empty one.
                var idnEquals = IDN == null ? compareWith.IDN == null : IDN.Equals(compareWith.IDN);
                var idxEquals = ObjectIndex == null ? compareWith.ObjectIndex == null : ObjectIndex.Equals(compareWith.ObjectIndex);
                var strEquals = string.IsNullOrEmpty(Name) ? string.IsNullOrEmpty(compareWith.Name) : Name.Equals(compareWith.Name);

                return idnEquals && idxEquals && strEquals;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // The hash comes from the text form, so identifiers that render the same text share a
            // hash code.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            string idn = IDN == null ? string.Empty : "IDN: " + IDN.ToString();
            string index = ObjectIndex == null ? string.Empty : "ObjectIndex: " + ObjectIndex.ToString();

            string name = string.IsNullOrEmpty(Name) ? string.Empty : "Name: " + Name;

            IEnumerable<string> values = new List<string>() { idn, index, name };
            // Absent parts are dropped before joining; for example, a name of "Speed" alone gives
            // "{ Name: Speed }", and no parts at all give an empty string.
            values = values.Where(x => !string.IsNullOrEmpty(x));
            if (values.Count() > 0)
            {
                return "{ " + string.Join(" / ", values.ToArray()) + " }";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
