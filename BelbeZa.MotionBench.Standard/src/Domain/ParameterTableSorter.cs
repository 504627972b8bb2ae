/*
 * Compares table rows by the value a list view column gives for each, for use by
 * ParameterTableDataSource.Sort.
 */
namespace BelbeZa.MotionBench.Standard.Domain
{
    using BrightIdeasSoftware;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class ParameterTableSorter : Comparer<TableInfo>
    {
        private readonly OLVColumn column;
        private readonly SortOrder sortOrder;

        public ParameterTableSorter(OLVColumn col, SortOrder order)
        {
            this.column = col;
            this.sortOrder = order;
        }

        public override int Compare(TableInfo x, TableInfo y)
        {
            IComparable value = this.column.GetValue(x) as IComparable;
            IComparable other = this.column.GetValue(y) as IComparable;
            // Values that are null or not IComparable sort first, and two of them count as equal;
            // any order other than Ascending reverses the result.
            int num = ((value == null) || (other == null)) ? (((value != null) || (other != null)) ? ((value != null) ? 1 : -1) : 0) : value.CompareTo(other);
            return ((this.sortOrder != SortOrder.Ascending) ? -num : num);
        }
    }
}
