namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Defines the device read access.
    /// </summary>
    public interface IParameterReader : IDisposable
    {
        /// <summary>
        /// Reads the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c>, if read operation is successful; otherwise, <c>false</c>.
        /// </returns>
        bool Read(Parameter parameter);

        /// <summary>
        /// Reads the specified parameter(s).
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// <c>true</c>, if read operation is successful; otherwise, <c>false</c>.
        /// </returns>
        bool Read(params Parameter[] parameters);

        /// <summary>
        /// Reads the specified parameter(s).
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// <c>true</c>, if read operation is successful; otherwise, <c>false</c>.
        /// </returns>
        bool Read(IEnumerable<Parameter> parameters);
    }
}
