namespace BelbeZa.MotionBench.Infrastructure
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    #endregion


    /// <summary>
    /// Identifies profiles
    /// </summary>
    [DataContract(Namespace = "http://schemas.belbeza.com/motionbench/2018/12")]
    public class ProfileId : IComparable<ProfileId>, IComparable
    {
        public enum DisplayFormatType
        {
            Hex = 0x00,
            Dec = 0x01
        }

        #region Public Members

        public const char Delimiter = '.';

        /// <summary>
        /// Gives Index 0, no SubIndex and Hex display, because Hex is the enum's zero value.
        /// </summary>
        public ProfileId()
        {
        }

        public ProfileId(int index, DisplayFormatType displayFormatType)
        {
            Index = index;
            DisplayFormat = displayFormatType;
        }

        public ProfileId(int index)
        {
            Index = index;
            DisplayFormat = DisplayFormatType.Hex;
        }

        /// <summary>
        /// The cast truncates toward zero, so 3.9 gives Index 3 and -3.9 gives Index -3.
        /// </summary>
        public ProfileId(double index) : this((int)index)
        {
        }

        public ProfileId(int index, int subindex) : this(index)
        {
            SubIndex = subindex;
        }

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Saved only when set (CoE object entries), so a file tells entries of one object apart
        /// and an id without one is written as before.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? SubIndex { get; set; }

        /// <summary>
        /// Specifies how to display the profile ID to the user  
        /// </summary>
        [DataMember]
        public DisplayFormatType DisplayFormat { get; set; }

        #endregion

        #region operators

        public static implicit operator int(ProfileId id)
        {
            // A null id converts to -1.
            return id != null ? id.Index : -1;
        }

        public static implicit operator ProfileId(int id)
        {
            return new ProfileId(id);
        }

        public static implicit operator double(ProfileId id)
        {
            return id != null ? id.Index : -1;
        }

        public static implicit operator ProfileId(double id)
        {
            return new ProfileId(id);
        }

        public static bool operator ==(ProfileId left, ProfileId right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator ==(ProfileId left, int right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Index.Equals(right);
        }

        public static bool operator !=(ProfileId left, ProfileId right)
        {
            return !(left == right);
        }

        public static bool operator !=(ProfileId left, int right)
        {
            return !(left == right);
        }

        public static bool operator <(ProfileId left, ProfileId right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator <(ProfileId left, int right)
        {
            return Compare(left, new ProfileId(right)) < 0;
        }

        public static bool operator >(ProfileId left, ProfileId right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator >(ProfileId left, int right)
        {
            return Compare(left, new ProfileId(right)) > 0;
        }

        #endregion operators

        #region Public Methods

        public static ProfileId Parse(string idString)
        {
            ProfileId id = null;

            // The ProfileId can be specified as idString XXXX or XXXX.YY
            if (!String.IsNullOrEmpty(idString))
            {
                // Only the first two parts are read, so "1.2.3" parses like "1.2". Each part is
                // read as a decimal integer, so a "0x" prefix makes the parse fail.
                string[] splitted = idString.Split(new[] { Delimiter });

                if (splitted == null || splitted.Length == 1)
                {
                    int idValue = 0;
                    if (Int32.TryParse(splitted[0], out idValue))
                    {
                        id = new ProfileId(idValue);
                    }
                }
                else
                {
                    int idValue = 0;
                    int subidValue = 0;

                    if (Int32.TryParse(splitted[0], out idValue) && Int32.TryParse(splitted[1], out subidValue))
                    {
                        id = new ProfileId(idValue, subidValue);
                    }
                }
            }

            // Returns null for null, empty or non-numeric input. A parsed id always uses Hex
            // display.
            return id;
        }

        /// <summary>
        /// Returns 0 if left and right are both null or are equal, a negative number if left is less than right and
        /// and positive number if left is greater than right.
        /// </summary>
        public static int Compare(ProfileId left, ProfileId right)
        {
            // Two nulls compare equal, and a null left sorts before any instance.
            if (ReferenceEquals(left, right))
            {
                return 0;
            }
            if (ReferenceEquals(left, null))
            {
                return -1;
            }
            return left.CompareTo(right);
        }

        /// <summary>
        /// Returns 0 if other ProfileId is identical ( ID and SubID, if present are the same). 
        /// A positive number if this instance is greater than other, and a negative number if this instance is less than the other profile ID.
        /// </summary>
        public int CompareTo(ProfileId other)
        {
            // Any instance sorts after null.
            if (ReferenceEquals(other, null))
            {
                return 1;
            }

            int cmp = Index.CompareTo(other.Index);

            // SubIndex counts only when both sides have one, so 5 and 5.02 compare as 0 while
            // Equals returns false for them.
            if (cmp == 0 && SubIndex != null && other.SubIndex != null)
            {
                cmp = SubIndex.GetValueOrDefault().CompareTo(other.SubIndex.GetValueOrDefault());
            }

            return cmp;
        }

        /// <summary>
        /// Compares with another ProfileId as above, for sorters that take any IComparable.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            return this.CompareTo(obj as ProfileId);
        }

        public override bool Equals(object obj)
        {
            ProfileId other = obj as ProfileId;
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Both Index and SubIndex must match, so an id without a SubIndex never equals one
            // that has a SubIndex.
            return Index == other.Index && SubIndex == other.SubIndex;
        }

        public override int GetHashCode()
        {
            // A null SubIndex hashes as 0, so an id without a SubIndex and one with SubIndex 0 get
            // the same hash.
            return Index.GetHashCode() ^ SubIndex.GetHashCode();
        }

        /// <summary>
        /// Returns ID and ID.SubID if ProfileId has one
        /// </summary>
        public override string ToString()
        {
            string stringVal = String.Empty;

            if (DisplayFormat == DisplayFormatType.Hex)
            {
                // For example, Index 4096 shows as "0x1000" and 255 as "0xFF".
                stringVal = "0x" + Index.ToString("X");
            }
            else
            {
                stringVal = Index.ToString();
            }

            if (SubIndex != null)
            {
                // The SubIndex is padded to at least two digits, so 4096 with SubIndex 3 shows as
                // "0x1000.03".
                stringVal += Delimiter + ((int)SubIndex).ToString("D2");
            }

            return stringVal;
        }

        #endregion Public Methods
    }
}
