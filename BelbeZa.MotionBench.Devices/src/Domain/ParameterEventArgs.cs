using System;

namespace BelbeZa.MotionBench.Devices.Domain
{
    /// <summary>
    /// Event arguments carrying a parameter.
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterEventArgs"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public ParameterEventArgs(Parameter parameter)
        {
            // Stored as given, and a null parameter is not rejected.
            this.Parameter = parameter;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        public Parameter Parameter { get; private set; }
    }
}
