using System;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Stores IDN parameter data.
    /// </summary>
    public class IdnData : IComparable<IdnData>, IDescribable, IComparable<IDescribable>
    {
        /// <summary>
        /// Gets or sets the display name of the parameter.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        public string VarName { get; set; }

        /// <summary>
        /// Gets or sets the IDN.
        /// </summary>
        /// <value>
        /// The IDN.
        /// </value>
        public ushort Idn { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        #region IComparable<IdnData> Members

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="otherIoListBoxData">An object to compare with this object.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. 
        /// The return value has the following meanings: Value Meaning 
        /// Less than zero This object is less than the <paramref name="otherIoListBoxData"/> parameter.
        /// Zero This object is equal to <paramref name="otherIoListBoxData"/>. 
        /// Greater than zero This object is greater than <paramref name="otherIoListBoxData"/>.
        /// </returns>
        public int CompareTo(IdnData otherIoListBoxData)
        {
            // Orders by DisplayName alone, using culture-sensitive string comparison; Idn and
            // VarName are ignored, so two entries with the same display name compare as equal.
            // This instance's DisplayName must not be null, while a null DisplayName on the other
            // entry sorts before this one.
            return DisplayName.CompareTo(otherIoListBoxData.DisplayName);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. 
        /// The return value has these meanings: 
        /// Less than zero: This instance precedes <paramref name="other"/> in the sort order.
        ///  Zero: This instance occurs in the same position in the sort order as <paramref name="other"/>. 
        ///  Greater than zero: This instance follows <paramref name="other"/> in the sort order.
        /// </returns>
        public int CompareTo(IDescribable other)
        {
            // Any IDescribable that is not an IdnData becomes null here, and the comparison below
            // then reads DisplayName from it, so only IdnData instances can be compared this way.
            return CompareTo(other as IdnData);
        }

        #endregion

        #region Conversion Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// This overridden method returns the display name, preceded by the IDN in
        /// parentheses when the IDN is not zero, since this data is displayed in a ListBox
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Zero means no identifier, so only the name is shown. For example, Idn 32 with name
            // "Velocity" shows as "(32) Velocity", and Idn 0 shows as "Velocity".
            return Idn != 0 ? string.Format("({0}) {1}", Idn, DisplayName) : DisplayName;
        }
        
        #endregion
    }
}
