namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using BelbeZa.MotionBench.Devices.Domain;

    /// <summary>
    /// Defines the service for saving buffer samples.
    /// </summary>
    public interface ISaveBufferService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether [save completed].
        /// </summary>
        /// <value><c>true</c> if [save completed]; otherwise, <c>false</c>.</value>
        bool SaveCompleted { get;  }

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="increment">The increment.</param>
        /// <param name="fileName">The file name.</param>
        /// <returns><c>true</c> if operation successful.</returns>
        bool SaveBuffer(ICollection<DeviceParameter> parameters, double increment, string fileName);

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="measurementSamples">The measurement samples.</param>
        /// <param name="fileName">The file name.</param>
        /// <returns>True if save was successful.</returns>
        bool SaveBuffer(ICollection<MeasurementSample> measurementSamples, string fileName);
        
        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="measurementSamples">The measurement samples.</param>
        /// <param name="parameter">The measured parameter.</param>
        /// <param name="pathPrefix">The path prefix.</param>
        void SaveBuffer(ICollection<MeasurementSample> measurementSamples, Parameter parameter, string pathPrefix);

        /// <summary>
        /// Saves the buffer table.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="nonTableResults">The non table results.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="rows">The rows.</param>
        /// <returns>True if save was successful</returns>
        bool SaveBufferTable(List<double> results, List<Tuple<string, double>> nonTableResults, string fileName, List<string> columns, List<string> rows);

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="samples">The samples.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="timeStamp">if set to true a time stamp is used.</param>
        /// <returns>True if save was successful.</returns>
        bool SaveBuffer(ICollection<Tuple<double, double>> samples, string path, string fileName, bool timeStamp);

        /// <summary>
        /// Saves the buffer.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="timeStamp">if set to true use a time stamp prefix.</param>
        /// <returns>True if save was successful.</returns>
        bool SaveBuffer(double[] xValues, double[] yValues, string path, string fileName, bool timeStamp);
    }
}
