using System;
using System.Collections.Generic;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Raised by the parameter table's data source when values of parameters have been read.
    /// </summary>
    public delegate void ParameterAvailableEvent(object sender, ParameterAvailableEventArgs e);

    /// <summary>
    /// The parameters just read, and whether they came from a periodic refresh of the shown rows
    /// (rather than from newly shown rows).
    /// </summary>
    public class ParameterAvailableEventArgs : EventArgs
    {
        public ParameterAvailableEventArgs(List<ParameterTableInfo> parameters, bool isRefresh)
        {
            this.Parameters = parameters;
            this.IsRefresh = isRefresh;
        }

        public List<ParameterTableInfo> Parameters { get; private set; }

        public bool IsRefresh { get; private set; }
    }
}
