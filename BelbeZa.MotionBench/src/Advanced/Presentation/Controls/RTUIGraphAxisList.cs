namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    using System.Collections;

    /// <summary>
    /// The Y axes of a graph window, one per signal unless signals share one. An axis knows its
    /// list, so that it can leave it when its last signal goes.
    /// </summary>
    public class RTUIGraphAxisList : CollectionBase
    {
        public RTUIGraphAxisListItem this[int index]
        {
            get { return (RTUIGraphAxisListItem)this.List[index]; }
        }

        public int Add(RTUIGraphAxisListItem value)
        {
            value.ParentList = this;
            return this.List.Add(value);
        }

        public void Remove(RTUIGraphAxisListItem value)
        {
            value.ParentList = null;
            this.List.Remove(value);
        }
    }
}
