namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the device write access.
    /// </summary>
    public interface IParameterWriter : IDisposable
    {
        /// <summary>
        /// Writes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter without a value, the value is assumed to be set in the buffer.</param>
        /// <returns><c>true</c> if the value has been successfully written; otherwise, <c>false</c>.</returns>
        bool Write(Parameter parameter);

        /// <summary>
        /// Writes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the value has been successfully written; otherwise, <c>false</c>.</returns>
        bool Write(Parameter parameter, object value);

        /// <summary>
        /// Tries to write the specified values.
        /// </summary>
        /// <param name="parameters">The parameters to be written.</param>
        /// <returns>
        /// <c>true</c> If writing is successful for all parameters; otherwise, <c>false</c>.
        /// </returns>
        bool TryWrite(IEnumerable<Parameter> parameters);

        /// <summary>
        /// Tries to write the specified values.
        /// </summary>
        /// <param name="parameters">The parameters to be written.</param>
        /// <param name="values">The values to be written.</param>
        /// <returns>
        /// <c>true</c> If writing is successful for all parameters; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentException">The parameter and order values must have the same length.</exception>
        bool TryWrite(Parameter[] parameters, object[] values);

        /// <summary>
        /// Writes the default values to the specified <paramref name="parameters"/>.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// <c>true</c>, if the operation is successfully completed for all parameters; otherwise, <c>false</c>.
        /// </returns>
        bool WriteDefault(IEnumerable<Parameter> parameters);

        /// <summary>
        /// Writes the all.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// <c>true</c>, if the operation is successfully completed for all parameters; otherwise, <c>false</c>.
        /// </returns>
        bool WriteAll(IEnumerable<Parameter> parameters);

        /// <summary>
        /// Writes the all.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="values">The values.</param>
        /// <returns>
        /// <c>true</c>, if the operation is successfully completed for all parameters; otherwise, <c>false</c>.
        /// </returns>
        bool WriteAll(Parameter[] parameters, object[] values);
    }
}
