using System.Collections;
using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    /// <summary>
    /// An array parameter together with the index, held elsewhere, that selects one of its
    /// elements.
    /// </summary>
    public class ArrayParameter
    {
        public ArrayParameter(DeviceParameter parameter, IIndexProvider indexProvider)
        {
            this.Parameter = parameter;
            this.IndexProvider = indexProvider;
        }

        public DeviceParameter Parameter { get; private set; }

        public IIndexProvider IndexProvider { get; private set; }

        public int Index
        {
            get { return this.IndexProvider.Index; }
            set { this.IndexProvider.Index = value; }
        }

        /// <summary>
        /// The selected element of the parameter's value as last read, or the value itself when it
        /// is not an array.
        /// </summary>
        public object Value
        {
            get
            {
                var values = this.Parameter.Value as IList;
                return values == null ? this.Parameter.Value : values[this.Index];
            }
        }
    }
}
