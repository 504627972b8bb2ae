/*
 * Keeps a collection of measurement wrappers in step with an RT measurement item list, and drives
 * acquisition on the devices from that list. Register and Deregister edit both lists together.
 * During those edits they detach the list's ListChanged handler, so it does not mirror the same
 * change a second time. Changes made directly on the legacy list reach the wrappers through that
 * handler. Start downloads the list to each device's RT link and then starts acquisition, and Stop
 * stops it. When the device service removes a device, its measurements are deregistered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Infrastructure.RT;
using LORREVEX.RT;
using MeasurementSample = BelbeZa.MotionBench.Devices.Domain.MeasurementSample;
using Slf;
using System.Linq;
using System.IO;

namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    [Export(typeof(IMeasurementService))]
    class MeasurementService : DataModel, IMeasurementService
    {
        private readonly IDeviceService deviceService;
        private readonly IOptionsService optionsService;
        private readonly ObservableCollection<IMeasurement> measurements;
        private readonly ReadOnlyObservableCollection<IMeasurement> readOnlyMeasurements;
        private readonly IDisplayTypeProvider displayTypeProvider;
        /// <summary>
        /// Folder under common application data, created at construction if absent; Start with
        /// BufferToFile set deletes every file in it.
        /// </summary>
        private readonly string bufferPath;
        private bool isRunning;
        private bool bufferToFile;

        [ImportingConstructor]
        public MeasurementService(IDeviceService deviceService, IOptionsService optionsService, IDisplayTypeProvider displayTypeProvider)
        {
            this.deviceService = deviceService;
            this.optionsService = optionsService;
            this.LegacyMeasurements = new RTMeasurementItemList();
            this.measurements = new ObservableCollection<IMeasurement>();
            this.readOnlyMeasurements = new ReadOnlyObservableCollection<IMeasurement>(this.measurements);
            this.displayTypeProvider = displayTypeProvider;

            this.bufferPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), "BelbeZa", "MotionBench", "Buffers");

            if (!Directory.Exists(this.bufferPath))
                Directory.CreateDirectory(this.bufferPath);

            ((INotifyCollectionChanged)this.deviceService.Devices).CollectionChanged += this.Devices_CollectionChanged;
            // From here on, every edit of the legacy list made outside Register and Deregister is
            // mirrored into measurements.
            this.LegacyMeasurements.ListChanged += this.LegacyMeasurements_ListChanged;
        }

        public ReadOnlyObservableCollection<IMeasurement> Measurements
        {
            get { return this.readOnlyMeasurements; }
        }

        /// <summary>
        /// This list is what Start downloads to each device.
        /// </summary>
        public RTMeasurementItemList LegacyMeasurements { get; private set; }

        public bool IsRunning
        {
            get { return this.isRunning; }
            private set
            {
                if (this.isRunning != value)
                {
                    this.isRunning = value;
                    this.RaisePropertyChanged("IsRunning");
                }
            }
        }

        public bool BufferToFile
        {
            get { return this.bufferToFile; }
            set
            {
                if (this.bufferToFile != value)
                {
                    this.bufferToFile = value;
                    this.RaisePropertyChanged("BufferToFile");
                }
            }
        }

        public void Start()
        {
            try
            {
                // Calling Start while running does nothing, so the channels are not downloaded or
                // started twice.
                if (!this.IsRunning)
                {
                    LoggerService.GetLogger().Info("Starting measurement service");

                    // Prepare Buffer files
                    if (this.BufferToFile)
                    {
                        foreach (var measurement in this.measurements.OfType<Measurement>())
                            measurement.FileName = null;

                        // Deletes every file in the folder, including those left by earlier runs,
                        // before the new names are assigned.
                        foreach (var file in Directory.GetFiles(this.bufferPath))
                            File.Delete(file);

                        foreach (var measurement in this.measurements.OfType<Measurement>())
                            measurement.FileName = Path.Combine(this.bufferPath, Guid.NewGuid().ToString() + "-" + measurement.Parameter.Name + ".amm" );
                    }

                    // Downloading and starting the channels happens on the devices individually
                    foreach (var device in this.deviceService.Devices)
                        device.BaseDevice.rtLink.DaqDownload(this.LegacyMeasurements);

                    // Starting only runs after every device has been given the list, so no device
                    // starts while another download is pending.
                    foreach (var device in this.deviceService.Devices)
                        device.BaseDevice.rtLink.DaqStart();

                    // Set only when every download and start has returned without an exception.
                    this.IsRunning = true;
                }
            }
            catch (LORREVEX_RTCommsNoResponseException)
            {
                // Only this exception type is handled; any other leaves IsRunning unchanged and
                // propagates.
                LoggerService.GetLogger().Error("Failed to start measurement service due to communication issues");
                // Stop does nothing unless IsRunning is true, so it is set first to force DaqStop
                // on every device. IsRunning ends false, and the exception is rethrown to the
                // caller.
                this.IsRunning = true;
                this.Stop();

                throw;
            }
        }

        public void Stop()
        {
            // On xCute Alias channels [DXD74 CAN comms], stopping the channels multiple times can cause exceptions
            if (this.IsRunning)
            {
                LoggerService.GetLogger().Info("Stopping measurement service");

                // Stopping the channels has to happen on the devices individually
                foreach (var device in this.deviceService.Devices)
                    device.BaseDevice.rtLink.DaqStop();

                // Because of the guard above, a second Stop does not call DaqStop again.
                this.IsRunning = false;
            }
        }

        /// <summary>
        /// Resetting leaves BufferToFile off, so a later Start keeps the buffer folder's files
        /// unless the flag is set again.
        /// </summary>
        public void Reset()
        {
            this.Stop();
            this.LegacyMeasurements.Clear();
            this.BufferToFile = false;
        }

        // Make sure to Deregister every measurement that is registered, matching the arguments, otherwise
        // there'll be leakage of measurements, updateChannel will not be called on a Stop, and the hardware
        // will continue to send measurements. Depending on the communication method, might trigger issues,
        // for both MotionBench and/or the DRARIRO tools
        public void Register(Parameter parameter, Device device, EventHandler updatedHandler, SampleRate sampleRate)
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            // A device not held by the device service is refused with InvalidOperationException.
            if (!this.deviceService.Devices.Contains(device))
                throw new InvalidOperationException();

            // A parameter and device pair already registered is reused, so a repeated Register
            // only subscribes another handler. SingleOrDefault throws if the pair occurs more than
            // once.
            var measurement = this.measurements.SingleOrDefault(x => x.Device == device && x.Parameter.Equals(parameter)) as Measurement;

            if (measurement == null)
            {
                measurement = new Measurement(device, parameter, sampleRate);

                // The authority setting is copied from the options at creation only.
                measurement.LegacyMeasurement.AuthorityFlag = this.optionsService.Authority;

                // Without detaching, the ItemAdded branch of the handler would create a second
                // wrapper for the same item.
                this.LegacyMeasurements.ListChanged -= this.LegacyMeasurements_ListChanged;
                this.measurements.Add(measurement);
                this.LegacyMeasurements.Add(measurement.LegacyMeasurement);
                this.LegacyMeasurements.ListChanged += this.LegacyMeasurements_ListChanged;
            }

            // Each call subscribes the handler once more, so each needs a matching Deregister with
            // the same handler.
            if (updatedHandler != null)
                measurement.Updated += updatedHandler;
        }

        public void Register(Parameter parameter, Device device, SampleRate sampleRate)
        {
            this.Register(parameter, device, null, sampleRate);
        }

        public void Deregister(Parameter parameter, Device device, EventHandler updatedHandler)
        {
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            // The cast throws if the matching entry is not a Measurement.
            var measurement = (Measurement)this.measurements.FirstOrDefault(x => x.Device == device && x.Parameter.Equals(parameter));

            if (measurement != null)
            {
                // A null parameter index is looked up as 0, matching how the handler maps an
                // IndexX of 0 or less to null.
                var rtItem = this.LegacyMeasurements.FindItem(measurement.Device.BaseDevice, measurement.Parameter.Name,
                    measurement.Parameter.Index.GetValueOrDefault());

                if (rtItem != null)
                {
                    if (updatedHandler != null)
                        measurement.Updated -= updatedHandler;

                    // Without a handler the pair is removed regardless of other subscribers. With
                    // a handler it is removed only once SubscriberCount reaches 0; for example,
                    // after two handlers register and one deregisters, the pair stays.
                    if (updatedHandler == null || measurement.SubscriberCount == 0)
                    {
                        measurement.FileName = null;
                        // Detached for the same reason as in Register; otherwise the ItemDeleted
                        // branch would run for this removal.
                        this.LegacyMeasurements.ListChanged -= this.LegacyMeasurements_ListChanged;
                        this.measurements.Remove(measurement);
                        this.LegacyMeasurements.Remove(rtItem);
                        this.LegacyMeasurements.ListChanged += this.LegacyMeasurements_ListChanged;
                    }
                }
            }
        }

        public void Deregister(Parameter parameter, Device device)
        {
            this.Deregister(parameter, device, null);
        }

        public IMeasurementCursor CreateCursor(Parameter parameter, Device device)
        {
            IMeasurementCursor cursor = null;

            if (parameter == null)
                throw new ArgumentNullException("parameter");

            // Returns null when the pair is not registered. The cursor reads physical values when
            // the display type is Physical.
            var measurement = (Measurement)this.measurements.SingleOrDefault(x => x.Device == device && x.Parameter.Equals(parameter));

            if (measurement != null)
                cursor = measurement.LegacyMeasurement.CreateNewMeasurementCursor(this.displayTypeProvider.DisplayType == DisplayType.Physical);

            return cursor;
        }

        /// <summary>
        /// Reads the full range from the legacy item's own cursor, and returns an empty list if the
        /// pair or the item is missing.
        /// </summary>
        public IEnumerable<MeasurementSample> GetSamples(Parameter parameter, Device device)
        {
            var measurement = this.measurements.SingleOrDefault(x => x.Device == device && x.Parameter.Equals(parameter));

            if (measurement != null)
            {
                var rtItem = this.LegacyMeasurements.FindItem(measurement.Device.BaseDevice, measurement.Parameter.Name, measurement.Parameter.Index.GetValueOrDefault());

                if (rtItem != null)
                {
                    long[] timeStamps;
                    double[] values;
                    rtItem.MeasurementCursor.GetRange(out timeStamps, out values);

                    // Zip pairs time stamps and values by position and stops at the shorter array;
                    // pairing happens only when the result is enumerated.
                    return timeStamps.Zip(values,
                        (timeStamp, value) => new MeasurementSample(timeStamp, value));
                }
            }

            return new List<MeasurementSample>();
        }

        /// <summary>
        /// The given cursor is read, not the item's own cursor; the measurement lookup only decides
        /// whether to read at all.
        /// </summary>
        public IEnumerable<MeasurementSample> GetSamples(Parameter parameter, Device device, IMeasurementCursor cursor)
        {
            if (cursor == null)
                throw new ArgumentNullException("cursor");

            var measurement = this.measurements.SingleOrDefault(x => x.Device == device && x.Parameter.Equals(parameter));

            if (measurement != null)
            {
                long[] timeStamps;
                double[] values;
                cursor.GetRange(out timeStamps, out values);

                return timeStamps.Zip(values,
                    (timeStamp, value) => new MeasurementSample(timeStamp, value));
            }

            return new List<MeasurementSample>();
        }

        private void LegacyMeasurements_ListChanged(object sender, ListChangedEventArgs e)
        {
            // We are being extra safe by keeping our collection in sync with the underlying MTS/LORREVEX/OTI collection

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // NewIndex is the position of the item just added to the legacy list.
                var item = this.LegacyMeasurements[e.NewIndex];

                // The device is matched by name; Single throws if no device, or more than one
                // device, has that name.
                var device = this.deviceService.Devices.Single(x => x.Name == item.RtCharacteristic.rtDevice.Name);

                int? parameterIndex = null;
                // An IndexX of 0 or less means the parameter has no index.
                if (item.IndexX > 0)
                    parameterIndex = item.IndexX;

                var parameter = new Parameter(item.RtCharacteristic.Name, parameterIndex, null);

                // Task4 is used unless the event name, with underscores removed, equals a
                // supported rate's string; Task_10 becomes Task10 and matches a rate whose
                // ToString is Task10.
                var sampleRate = SampleRate.Task4;
                foreach (var sample in SampleRate.SupportedSampleRates)
                {
                    if (item.DbEvent.name.Replace("_", string.Empty).Equals(sample.ToString()))
                    {
                        sampleRate = sample;
                        break;
                    }
                }

                item.AuthorityFlag = this.optionsService.Authority;

                this.measurements.Add(new Measurement(device, parameter, sampleRate, item));
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                // Runs backwards because entries are removed inside the loop. Every wrapper whose
                // legacy item is no longer in the list is removed, not only the one at the
                // reported index.
                for (int i = this.measurements.Count - 1; i >= 0; i--)
                {
                    var measurement = (Measurement)this.measurements[i];

                    if (!this.LegacyMeasurements.Contains(measurement.LegacyMeasurement))
                    {
                        this.measurements.Remove(measurement);
                    }
                }
            }
            else if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                var item = this.LegacyMeasurements[e.NewIndex];

                // Only wrappers that hold this exact item are updated; a missing one is ignored.
                var measurement = (Measurement)this.measurements.SingleOrDefault(x => ((Measurement)x).LegacyMeasurement == item);

                if (measurement != null)
                {
                    var taskName = item.DbEvent.name.Replace("_", string.Empty);

                    if (measurement.SampleRate.ToString() != taskName)
                    {
                        // Task4 is used if the event name matches no supported rate, as when adding.
                        measurement.SampleRate = SampleRate.SupportedSampleRates.Where(x => x.ToString() == taskName)
                            .DefaultIfEmpty(SampleRate.Task4).First();
                    }

                    // Index is updated whenever it differs from IndexX. A null Index with IndexX 3
                    // becomes 3, while a null Index with IndexX 0 stays null. An Index of 2 with
                    // IndexX 0 becomes 0.
                    if ((measurement.Parameter.Index.HasValue && item.IndexX != measurement.Parameter.Index.Value) ||
                        (!measurement.Parameter.Index.HasValue && item.IndexX > 0))
                    {
                        measurement.Parameter.Index = item.IndexX;
                    }
                }
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                // Clears all wrappers without touching the legacy list.
                this.measurements.Clear();
            }
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
           if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // For a Reset action OldItems may be null, so devices no longer known are used instead.
                var devices = e.OldItems != null
                    ? e.OldItems.Cast<Device>().ToArray()
                    : this.Measurements.Select(x => x.Device).Where(x => !this.deviceService.Devices.Contains(x)).ToArray();

                // Makes sure unregistered measurements are removed from existing devices when the device service
                // removes a device
                foreach (var measurement in this.Measurements
                    .Where(x => devices.Contains(x.Device))
                    .ToArray()) // Need to make a copy as Deregister will remove from this.Measurements
                {
                    // Deregister without a handler removes each pair even if handlers are still
                    // subscribed.
                    this.Deregister(measurement.Parameter, measurement.Device);
                }
            }
        }
    }
}
