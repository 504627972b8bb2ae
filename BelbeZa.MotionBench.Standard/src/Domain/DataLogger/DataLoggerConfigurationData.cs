/*
 * Holds a device's data logger setup as an ordered list of categorized parameters plus a control
 * word, and moves it between the device, this object and XML files. Initialise must run first. It
 * sets the device, builds the list in a fixed order and reads it, then derives TriggerType and
 * ComparisonType from the device values; the index constants depend on that order. Update pushes
 * the trigger settings and a modified control word back to the device, while the Get, Is and Reset
 * methods each read or write single device parameters on demand. Export and Import serialize the
 * list and control word through the nested DataLoggerParameter container.
 */
namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Infrastructure;
    using BelbeZa.MotionBench.Infrastructure.DB;
    using System.ComponentModel;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DataLoggerConfigurationData : INotifyPropertyChanged
    {
        /// <summary>
        /// Trigger IDN value that, together with trigger value 1 and mask 0, marks the
        /// fault-controlled trigger mode, both when the mode is set and when Initialise recognises
        /// it.
        /// </summary>
        private const int TriggerC1DFaultIdn = 33255;
        /// <summary>
        /// Positions in dataLoggerParameters after Initialise: trigger IDN 0, trigger value 1, mask
        /// 2, sample period factor 3, pre-trigger samples 4, then four VarsList entries at 5–8 and
        /// four VarsListIndex entries at 9–12.
        /// </summary>
        private const int TriggerIdnIndex = 0;
        private const int TriggerValueIndex = 1;
        private const int TriggerMaskIndex = 2;
        private const int SamplePeriodIndex = 3;
        private const int PreTriggerSamples = 4;

        /// <summary>
        /// Shared by ReadDataLoggerControlWord, WriteDataLoggerControlWord and Export, so its Value
        /// is whatever was last read from or written to the device.
        /// </summary>
        private readonly Parameter controlWordParameter = new Parameter("OSDL_biDataLog_ControlWord");
        private readonly List<CategorizedParameter> dataLoggerParameters = new List<CategorizedParameter>();
        private TriggerType triggerType;
        private ComparisonType comparisonType;
        private ArrayParameter triggerParameter;
        private CategorizedParameter triggerValue;
        /// <summary>
        /// Backing delegate for PropertyChanged, changed only through the compare-exchange loops in
        /// the event accessors.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        [XmlIgnore]
        public Device Device { get; private set; }

        [XmlIgnore]
        public ComparisonType ComparisonType
        {
            get
            {
                return this.comparisonType;
            }

            set
            {
                if (this.comparisonType != value)
                {
                    this.comparisonType = value;
                    this.OnPropertyChanged("ComparisonType");
                }
            }
        }

        public TriggerType TriggerType
        {
            get
            {
                return this.triggerType;
            }

            set
            {
                if (this.triggerType != value)
                {
                    this.triggerType = value;
                    // Switching to fault mode rewrites the trigger IDN and rebuilds the trigger
                    // value entry so its alias matches the new IDN. It then replaces
                    // TriggerParameter and forces value 1 and mask 0. comparisonType is set
                    // through its field, so no ComparisonType notification is raised.
                    if (this.triggerType == TriggerType.FaultControlledTrigger)
                    {
                        dataLoggerParameters[TriggerIdnIndex].Value = TriggerC1DFaultIdn;
                        this.UpdateTriggerValueParameter(dataLoggerParameters[TriggerIdnIndex]);
                        triggerParameter = new ArrayParameter(new DeviceParameter(dataLoggerParameters[TriggerIdnIndex], this.Device), new TriggerIdnIndex(this.Device));
                        this.comparisonType = ComparisonType.EqualTo;
                        this.dataLoggerParameters[TriggerValueIndex].Value = 1;
                        this.dataLoggerParameters[TriggerMaskIndex].Value = 0;
                    }
                    else if (this.triggerType == TriggerType.Manual)
                    {
                        // Manual mode clears the pre-trigger sample count; the other entries keep
                        // their values.
                        this.dataLoggerParameters[PreTriggerSamples].Value = 0d;
                    }

                    // This single notification covers all the side effects above, including the
                    // TriggerParameter replacement.
                    this.OnPropertyChanged("TriggerType");
                }
            }
        }

        [XmlIgnore]
        public ArrayParameter TriggerParameter
        {
            get
            {
                return this.triggerParameter;
            }

            set
            {
                if (this.triggerParameter != value)
                {
                    this.triggerParameter = value;
                    this.OnPropertyChanged("TriggerParameter");
                }
            }
        }

        public List<CategorizedParameter> DataLoggerParameters
        {
            get
            {
                return this.dataLoggerParameters;
            }
        }

        [XmlIgnore]
        public List<CategorizedParameter> DataLoggerBuffers
        {
            // Filters by name, so after Initialise this yields the four VarsList entries, not the
            // VarsListIndex ones, as a new list on each call.
            get { return dataLoggerParameters.Where(x => x.Name.Equals("OSDL_au16DataLog_VarsList")).ToList(); }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: combine with a snapshot and publish it only if the field
                // still holds that snapshot. If another thread changed the field meanwhile,
                // CompareExchange returns the newer delegate and the loop retries with it.
                PropertyChangedEventHandler originalHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler handler;
                
                do
                {
                    handler = originalHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, newHandler, handler);
                }
                while (originalHandler != handler);
            }

            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the delegate as it was.
                PropertyChangedEventHandler originalHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler handler;

                do
                {
                    handler = originalHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler) Delegate.Remove(handler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, newHandler, handler);
                }
                while (originalHandler != handler);
            }
        }

        /// <summary>
        /// Rebuilds the trigger value entry, aliased with the parameter name looked up for the
        /// given trigger IDN, and places it at TriggerValueIndex.
        /// </summary>
        public void UpdateTriggerValueParameter(Parameter triggerIdn)
        {
            ProfileId idnId;
            // The IDN value may already be a ProfileId; otherwise it is converted to int, so a
            // device read of 33255d becomes ProfileId(33255).
            if (triggerIdn.Value is ProfileId)
            {
                idnId = triggerIdn.Value as ProfileId;
            }
            else
            {
                idnId = new ProfileId(Convert.ToInt32(triggerIdn.Value));
            }

            var triggerValueName = this.Device.BaseDevice.dbDevice.dbCharacteristics.LookupParameterName(idnId);
            // Removing the previous entry before inserting keeps list length and positions stable
            // on repeat calls. When the entry is not in the list, nothing is removed and the
            // insert shifts later entries up by one.
            if (this.triggerValue != null)
            {
                if (this.dataLoggerParameters.Contains(this.triggerValue))
                {
                    this.dataLoggerParameters.Remove(this.triggerValue);
                }
            }

            // If the lookup returns no name, the entry is created without an alias.
            if (!string.IsNullOrEmpty(triggerValueName))
            {
                this.triggerValue = new CategorizedParameter("OSDL_s32Trigger_Value", Properties.Resources.DataLoggerTrigger, alias: triggerValueName);
            }
            else
            {
                this.triggerValue = new CategorizedParameter("OSDL_s32Trigger_Value", Properties.Resources.DataLoggerTrigger);
            }

            this.dataLoggerParameters.Insert(TriggerValueIndex, this.triggerValue);
        }

        public void Initialise(Device device)
        {
            this.Device = device;
            // Clearing drops any earlier trigger value entry too, so on re-initialisation
            // UpdateTriggerValueParameter only inserts.
            this.dataLoggerParameters.Clear();
            // Only the trigger IDN is read at first, because its value is needed to name the
            // trigger value entry inserted further down.
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_u16Trigger_IDN", Properties.Resources.DataLoggerTrigger));
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(this.dataLoggerParameters);
            }

            var triggerIdn = this.dataLoggerParameters.First();
            // Appended as mask, sample period, pre-trigger, then buffers at indexes 1–11. The
            // later insert at index 1 moves each of them up one place, to the positions the index
            // constants expect.
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_u32Trigger_Mask", Properties.Resources.DataLoggerTrigger));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_u16SamplePeriodFactor", Properties.Resources.DataLoggerTrigger));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_u16PreTriggerSamples", Properties.Resources.DataLoggerTrigger));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsList", Properties.Resources.DataLoggerData, 0));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsList", Properties.Resources.DataLoggerData, 1));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsList", Properties.Resources.DataLoggerData, 2));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsList", Properties.Resources.DataLoggerData, 3));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsListIndex", Properties.Resources.DataLoggerData, 0));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsListIndex", Properties.Resources.DataLoggerData, 1));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsListIndex", Properties.Resources.DataLoggerData, 2));
            this.dataLoggerParameters.Add(new CategorizedParameter("OSDL_au16DataLog_VarsListIndex", Properties.Resources.DataLoggerData, 3));
            
            // Inserted before the second read so the trigger value entry is read along with
            // everything else.
            this.UpdateTriggerValueParameter(triggerIdn);
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(this.dataLoggerParameters);
            }

            DataLoggerControlWord dataLoggerControlWord = this.ReadDataLoggerControlWord();
            this.ComparisonType = (ComparisonType)dataLoggerControlWord.ComparisonType;
            // Assigned through the field, so no TriggerParameter notification is raised here,
            // unlike ComparisonType above.
            this.triggerParameter = new ArrayParameter(new DeviceParameter(triggerIdn, this.Device), new TriggerIdnIndex(this.Device));
            // AutomaticTrigger 0 selects one of the two triggered modes, and any other value
            // selects Manual. Fault mode is recognised only from the exact combination of IDN
            // TriggerC1DFaultIdn, mask 0d and value 1d; anything else is IDN-controlled. The
            // setter's side effects run only if the type differs from the current one.
            if (dataLoggerControlWord.AutomaticTrigger == 0)
            {
                if ((uint)(double)triggerIdn.Value == TriggerC1DFaultIdn && this.dataLoggerParameters[TriggerMaskIndex].Value.Equals(0d) && this.dataLoggerParameters[TriggerValueIndex].Value.Equals(1d))
                {
                    this.TriggerType = TriggerType.FaultControlledTrigger;
                }
                else
                {
                    this.TriggerType = TriggerType.IdnControlledTrigger;
                }
            }
            else
            {
                this.TriggerType = TriggerType.Manual;
            }
        }

        public void Update()
        {
            // Reads the current control word so that only ComparisonType and AutomaticTrigger
            // change and all other fields are written back as read.
            var dataLoggerControlWord = this.ReadDataLoggerControlWord();
            if (this.TriggerType == TriggerType.IdnControlledTrigger)
            {
                dataLoggerControlWord.ComparisonType = (uint)this.ComparisonType;
            }
            else if (this.TriggerType == TriggerType.FaultControlledTrigger)
            {
                // Fault mode sends comparison Off to the device while the local ComparisonType
                // stays EqualTo. In Manual mode the comparison field is left as read.
                dataLoggerControlWord.ComparisonType = (uint)ComparisonType.Off;
                this.dataLoggerParameters[TriggerValueIndex].Value = 1;
                this.dataLoggerParameters[TriggerMaskIndex].Value = 0;
            }

            if (this.TriggerType == TriggerType.Manual)
            {
                dataLoggerControlWord.AutomaticTrigger = 1;
            }
            else
            {
                dataLoggerControlWord.AutomaticTrigger = 0;
            }

            // Only these four entries are written; the sample period and buffer entries are not
            // sent by Update.
            using (var writer = this.Device.CreateWriter())
            {
                writer.Write(this.dataLoggerParameters[TriggerIdnIndex]);
                writer.Write(this.dataLoggerParameters[PreTriggerSamples]);
                writer.Write(this.dataLoggerParameters[TriggerValueIndex]);
                writer.Write(this.dataLoggerParameters[TriggerMaskIndex]);
            }

            // The control word is written last, after the trigger parameters it accompanies.
            this.WriteDataLoggerControlWord(dataLoggerControlWord);
        }

        private DataLoggerControlWord ReadDataLoggerControlWord()
        {
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(this.controlWordParameter);
            }

            // The device value is handled as a double and narrowed to uint before being unpacked
            // into bit fields.
            var dataLoggerControlWord = BitfieldConversion.CreateFromInt<DataLoggerControlWord>((uint)(double)this.controlWordParameter.Value);
            return dataLoggerControlWord;
        }

        private void WriteDataLoggerControlWord(DataLoggerControlWord controlWord)
        {
            // Packs the bit fields back into one number in the shared parameter before writing it.
            this.controlWordParameter.Value = BitfieldConversion.ToLong(controlWord);
            using (var writer = this.Device.CreateWriter())
            {
                writer.Write(this.controlWordParameter);
            }
        }

        public bool IsDataLoggerRunning()
        {
            var running = false;
            var dataLoggerProcedureCommand = new Parameter("OSDL__en16EnabledState");
            var driveControlProcedureCommand = new Parameter("OSDL_biDataLog_ProcCmd");
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(dataLoggerProcedureCommand);
                reader.Read(driveControlProcedureCommand);
            }

            // Reported as running only when both reads match: the procedure command equals 3 and
            // the enabled state equals the string "WaitDataLogger".
            if ((double)driveControlProcedureCommand.Value == 3 && dataLoggerProcedureCommand.Value.Equals("WaitDataLogger"))
            {
                running = true;
            }

            return running;
        }

        public int DatalogCount()
        {
            var count = 0;
            // Starting at 5 skips the trigger and sampling entries. It counts VarsList and
            // VarsListIndex entries whose value is not exactly 0d, so two nonzero buffers plus two
            // nonzero indexes give 4.
            for (int i = 5; i < this.dataLoggerParameters.Count; i++)
            {
                if (!this.dataLoggerParameters[i].Value.Equals(0d))
                {
                    count++;
                }
            }

            return count;
        }

        public double GetSampleRate()
        {
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(this.dataLoggerParameters[SamplePeriodIndex]);
            }

            // The sample period factor is read fresh and scaled by Task0's period in seconds; a
            // factor of 10 returns ten Task0 periods.
            return (double)this.dataLoggerParameters[SamplePeriodIndex].Value * SampleRate.Task0.Seconds;
        }

        public int GetPreTriggerSamples()
        {
            using (var reader = this.Device.CreateReader())
            {
                reader.Read(this.dataLoggerParameters[PreTriggerSamples]);
            }

            // Casting through double truncates any fraction, so 12.7 becomes 12.
            return (int)(double)this.dataLoggerParameters[PreTriggerSamples].Value;
        }

        public void ResetTrigger()
        {
            // Writes false to the trigger-detected flag; nothing is read back afterwards.
            var triggerDetected = new Parameter("OSDL__boTrigger_Detected");
            using (var writer = this.Device.CreateWriter())
            {
                triggerDetected.Value = false;
                writer.Write(triggerDetected);
            }
        }

        public bool Export(string fileName)
        {
            var res = false;
            // FileMode.Create overwrites an existing file and runs before the device read, so a
            // failed read leaves an empty file and returns false.
            using (Stream stream = File.Open(fileName, FileMode.Create, FileAccess.Write))
            {
                var xmlExporter = new XmlSerializer(typeof(DataLoggerParameter));
                using (var reader = this.Device.CreateReader())
                {
                    if (reader.Read(this.dataLoggerParameters))
                    {
                        // The control word is exported as held in the shared parameter, not
                        // re-read here.
                        var dataLoggerParameters = new DataLoggerParameter
                                                       {
                                                           ProductCode = (int)this.Device.ProductCode,
                                                           Parameters = this.dataLoggerParameters,
                                                           ControlWordParameter = this.controlWordParameter
                                                       };
                        xmlExporter.Serialize(stream, dataLoggerParameters);
                        res = true;
                    }
                }
            }

            return res;
        }

        public bool Import(string fileName)
        {
            var res = false;
            using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                var xmlImporter = new XmlSerializer(typeof(DataLoggerParameter));
                // DTDs are rejected and no resolver is set, so DTD or external entity references
                // in the file are not processed.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                DataLoggerParameter dataLoggerParameters;
                using (var xmlReader = XmlReader.Create(stream, readerSettings))
                {
                    dataLoggerParameters = (DataLoggerParameter)xmlImporter.Deserialize(xmlReader);
                }

                using (var writer = this.Device.CreateWriter())
                {
                    // The control word is written only if all list parameters were written, and
                    // the result is true only when both succeed. The file's ProductCode is not
                    // checked against the device, and this object's list and trigger settings are
                    // not refreshed.
                    if (writer.TryWrite(dataLoggerParameters.Parameters) && writer.Write(dataLoggerParameters.ControlWordParameter))
                    {
                        res = true;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Public settable properties let XmlSerializer write and rebuild it; ProductCode is a
        /// double although Export fills it from an int.
        /// </summary>
        public class DataLoggerParameter
        {
            public double ProductCode { get; set; }

            public Parameter ControlWordParameter { get; set; }

            public List<CategorizedParameter> Parameters { get; set; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Raises with this object as sender; does nothing when there are no subscribers.
            if (this.PropertyChangedEvent != null)
            {
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
