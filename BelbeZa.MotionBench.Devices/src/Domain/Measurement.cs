namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    using LORREVEX.RT;

    /// <summary>
    /// Describes a measurement.
    /// </summary>
    internal class Measurement : IMeasurement
    {
        /// <summary>
        /// Legacy LORREVEX representation.
        /// </summary>
        private LORREVEX_RTMeasurementItem legacyMeasurement;

        /// <summary>
        /// Initializes a new instance of the <see cref="Measurement"/> class.
        /// </summary>
        /// <param name="device">
        /// The device on which to measure.
        /// </param>
        /// <param name="parameter">
        /// Parameter to record.
        /// </param>
        /// <param name="sampleRate">
        /// The rate at which to take measurements.
        /// </param>
        public Measurement(Device device, Parameter parameter, SampleRate sampleRate)
            : this(device, parameter, sampleRate, null)
        {
        }

        /// <summary>
        /// A supplied legacyMeasurement is used as it is and no handler is attached, so its value
        /// changes neither update Parameter nor raise Updated.
        /// </summary>
        public Measurement(Device device, Parameter parameter, SampleRate sampleRate, LORREVEX_RTMeasurementItem legacyMeasurement)
        {
            this.Device = device;
            // The clone receives the live values, so the caller's parameter is never written by
            // this measurement.
            this.Parameter = (Parameter)parameter.Clone();
            // DbEvent is picked from this rate only once, below, so setting SampleRate later
            // leaves DbEvent unchanged.
            this.SampleRate = sampleRate;

            if (legacyMeasurement == null)
            {
                this.legacyMeasurement = new LORREVEX_RTMeasurementItem(new DeviceParameter(parameter, device));
                // Event names are compared with underscores removed, so "A_B" matches a rate
                // printing as "AB". If no name matches, Find returns null and DbEvent stays null.
                this.legacyMeasurement.DbEvent = this.legacyMeasurement.RtCharacteristic.rtDevice.dbDevice.dbEvents.Find(x =>
                    x.Name.Replace("_", string.Empty).Equals(sampleRate.ToString()));

                // IndexX is set only for an indexed parameter; otherwise it keeps its default.
                if (parameter.Index != null)
                {
                    this.legacyMeasurement.IndexX = parameter.Index.Value;
                }

                this.legacyMeasurement.RtCharacteristic.UpdateScaling();
                this.legacyMeasurement.OnMeasurementItemValueChanged += this.LegacyMeasurement_ValueChanged;
            }
            else
            {
                this.legacyMeasurement = legacyMeasurement;
            }
        }

        public event EventHandler Updated;

        /// <summary>
        /// Gets device on which to measure.
        /// </summary>
        public Device Device { get; private set; }

        /// <summary>
        /// Gets the parameter that is measured.
        /// </summary>
        public Parameter Parameter { get; private set; }

        /// <summary>
        /// Gets or sets the rate at which to take measurements.
        /// </summary>
        public SampleRate SampleRate { get; set; }

        /// <summary>
        /// Number of handlers attached to Updated, or 0 when there are none.
        /// </summary>
        public int SubscriberCount
        {
            get
            {
                if (Updated != null)
                {
                    return Updated.GetInvocationList().Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets or sets name of file to save data.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.legacyMeasurement.rtMeasurementItemBuffer.FileName;
            }

            set
            {
                this.legacyMeasurement.rtMeasurementItemBuffer.FileName = value;
            }
        }

        public LORREVEX_RTMeasurementItem LegacyMeasurement
        {
            get
            {
                return this.legacyMeasurement;
            }
        }

        public void OnUpdated()
        {
            if (Updated != null)
            {
                // Listeners receive null event args.
                Updated(this, null);
            }
        }

        /// <summary>
        /// Stores the physical value in the cloned Parameter, then notifies subscribers.
        /// </summary>
        private void LegacyMeasurement_ValueChanged(LORREVEX_Value newValue)
        {
            Parameter.Value = newValue.Physical;
            OnUpdated();
        }
    }
}
