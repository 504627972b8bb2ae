namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Infrastructure.RT;
    using LORREVEX.RT;
    using MeasurementSample = BelbeZa.MotionBench.Devices.Domain.MeasurementSample;

    /// <summary>
    /// Defines the measurement service.
    /// </summary>
    public interface IMeasurementService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>The measurements.</value>
        ReadOnlyObservableCollection<IMeasurement> Measurements{ get; }

        /// <summary>
        /// Gets the legacy list of measurements.
        /// </summary>
        /// <value>The measurements in old layout.</value>
        RTMeasurementItemList LegacyMeasurements { get;  }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        bool IsRunning { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [buffer to file].
        /// </summary>
        /// <value><c>true</c> if [buffer to file]; otherwise, <c>false</c>.</value>
        bool BufferToFile { get; set; }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();

        /// <summary>
        /// Registers to the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device.</param>
        /// <param name="updatedHandler">The updated handler.</param>
        /// <param name="sampleRate">The sample rate.</param>
        void Register(Parameter parameter, Device device, EventHandler updatedHandler, SampleRate sampleRate);

        /// <summary>
        /// Registers to the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device.</param>
        /// <param name="sampleRate">The sample rate.</param>
        void Register(Parameter parameter, Device device, SampleRate sampleRate);

        /// <summary>
        /// Deregisters from the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device to register.</param>
        /// <param name="updatedHandler">The updatedHandler.</param>
        void Deregister(Parameter parameter, Device device, EventHandler updatedHandler);

        /// <summary>
        /// Deregisters from the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device to register.</param>
        void Deregister(Parameter parameter, Device device);

        /// <summary>
        /// Creates a new cursor containing current buffer sample count.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device.</param>
        /// <returns>The measurement cursor.</returns>
        IMeasurementCursor CreateCursor(Parameter parameter, Device device);

        /// <summary>
        /// Gets the samples after the cursor position.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device.</param>
        /// <returns>The collection of samples.</returns>
        IEnumerable<MeasurementSample> GetSamples(Parameter parameter, Device device);

        /// <summary>
        /// Gets the samples after the cursor position and updates the cursor.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="device">The device.</param>
        /// <param name="cursor">The cursor.</param>
        /// <returns>The collection of samples.</returns>
        IEnumerable<MeasurementSample> GetSamples(Parameter parameter, Device device, IMeasurementCursor cursor);
    }
}
