using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Infrastructure.RT;
using LORREVEX.DB;

namespace LORREVEX.RT
{
    /// <summary>
    /// One element of a characteristic measured on an event of its device. Samples go into the
    /// item's buffer (raw, with their timestamps in 100 ns ticks) and are read through cursors.
    /// The item converts them itself (IMeasurementConverter).
    /// </summary>
    public class LORREVEX_RTMeasurementItem : LORREVEX_RTObject, IMeasurementConverter, INotifyPropertyChanged
    {
        public delegate void MeasurementItemValueChangedHandler(LORREVEX_Value newValue);

        /// <summary>Raised by PollUpdate when samples came since the last poll, with the newest.</summary>
        public event MeasurementItemValueChangedHandler OnMeasurementItemValueChanged;
        /// <summary>Raised by PollUpdate when no sample came since the last poll.</summary>
        public event MeasurementItemValueChangedHandler OnMeasurementItemDataDropped;
        public event EventHandler OnColorChange;
        public event EventHandler OnDelete;
        public event EventHandler Display_nameChange;
        public event PropertyChangedEventHandler PropertyChanged;

        public LORREVEX_RTCharacteristic rtCharacteristic;
        public MeasurementItemBuffer rtMeasurementItemBuffer;
        public LORREVEX_Value cachedValue;

        private LORREVEX_DBEvent dbEvent;
        private LORREVEX_index index = new LORREVEX_index();
        private Color colour = Color.Yellow;
        private string displayName;
        private bool isEnabled = true;
        private IMeasurementCursor measurementCursor;
        private byte[] latestData;
        private int sampleCount;
        private int polledCount;

        public LORREVEX_RTMeasurementItem()
        {
            DisplayPhysical = true;
        }

        public LORREVEX_RTMeasurementItem(LORREVEX_RTCharacteristic newRtCharacteristic)
            : this()
        {
            SetCharacteristic(newRtCharacteristic);
            dbEvent = newRtCharacteristic.rtDevice.dbDevice.DefaultEvent;
        }

        private void SetCharacteristic(LORREVEX_RTCharacteristic newRtCharacteristic)
        {
            rtCharacteristic = newRtCharacteristic;
            index.AddCharacteristic(newRtCharacteristic);
            cachedValue = new LORREVEX_Value(newRtCharacteristic);
            rtMeasurementItemBuffer = new MeasurementItemBuffer(this);
            rtMeasurementItemBuffer.OnClearBuffer += (o, e) => measurementCursor = null;
        }

        #region Properties

        public LORREVEX_RTCharacteristic RtCharacteristic { get { return rtCharacteristic; } }

        public string Name { get { return rtCharacteristic.Name; } }

        /// <summary>Name of the device, for the measurement list.</summary>
        public string Device { get { return rtCharacteristic.rtDevice.Name; } }

        public LORREVEX_DBEvent DbEvent
        {
            get { return dbEvent; }
            set { dbEvent = value; RaisePropertyChanged("DbEvent"); }
        }

        /// <summary>Name of the event; setting it picks the device's event of that name.</summary>
        public string EventName
        {
            get { return dbEvent == null ? string.Empty : dbEvent.name; }
            set { DbEvent = rtCharacteristic.rtDevice.dbDevice.dbEvents.FirstOrDefault(x => x.name == value); }
        }

        /// <summary>Sample period of the event in milliseconds.</summary>
        public string SampleRate
        {
            get { return dbEvent == null || dbEvent.periodTicks == 0 ? string.Empty : string.Format(CultureInfo.CurrentCulture, "{0} ms", dbEvent.periodTicks / 10000.0); }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }

        public int IndexX { get { return index.IndexX; } set { index.IndexX = value; IndexChanged(); } }
        public int IndexY { get { return index.IndexY; } set { index.IndexY = value; IndexChanged(); } }
        public int IndexZ { get { return index.IndexZ; } set { index.IndexZ = value; IndexChanged(); } }
        public int Index4 { get { return index.Index4; } set { index.Index4 = value; IndexChanged(); } }
        public int Index5 { get { return index.Index5; } set { index.Index5 = value; IndexChanged(); } }

        /// <summary>"[x]" for an array element, empty for a single value.</summary>
        public string IndexString
        {
            get { return index.ToString(); }
        }

        public string Display_name
        {
            get { return displayName ?? Name + IndexString; }
            set
            {
                displayName = value;
                if (Display_nameChange != null)
                    Display_nameChange(this, EventArgs.Empty);
                RaisePropertyChanged("Display_name");
            }
        }

        /// <summary>Display name of the profile parameter (e.g. "IDN 160: ..."), else Display_name.</summary>
        public string ProfileDisplayName
        {
            get
            {
                ProfileMetaData metaData = rtCharacteristic.dbCharacteristic.ProfileMetaData;
                return metaData != null && !string.IsNullOrEmpty(metaData.DisplayName) ? metaData.DisplayName + IndexString : Display_name;
            }
        }

        public Color Colour
        {
            get { return colour; }
            set
            {
                colour = value;
                if (OnColorChange != null)
                    OnColorChange(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether cursors show physical rather than profile units.</summary>
        public bool DisplayPhysical { get; set; }

        /// <summary>User authority; with bit 15 set cursors may show profile units.</summary>
        public int AuthorityFlag { get; set; }

        public bool SingleCursor { get; set; }

        public double CurrentDataPoint { get; set; }

        /// <summary>The item's own cursor, made on first use after each buffer clear.</summary>
        public IMeasurementCursor MeasurementCursor
        {
            get
            {
                if (measurementCursor == null)
                    measurementCursor = CreateNewMeasurementCursor(DisplayPhysical);
                return measurementCursor;
            }
        }

        #endregion

        public IMeasurementCursor CreateNewMeasurementCursor(bool displayPhysical)
        {
            return rtMeasurementItemBuffer.CreateMeasurementCursor(AuthorityFlag, displayPhysical);
        }

        /// <summary>Tells the item's users that it goes; true, so a list may drop it.</summary>
        public bool Delete()
        {
            if (OnDelete != null)
                OnDelete(this, EventArgs.Empty);
            rtMeasurementItemBuffer.Dispose();
            return true;
        }

        /// <summary>Adds a sample from the device (raw data, timestamp in ticks).</summary>
        internal void AddSample(byte[] data, long timestamp)
        {
            rtMeasurementItemBuffer.AppendSample(data, timestamp);
            latestData = data;
            sampleCount++;
        }

        /// <summary>Reports the newest sample, or that none came, since the last call.</summary>
        internal void PollUpdate()
        {
            if (sampleCount != polledCount)
            {
                polledCount = sampleCount;
                cachedValue.Data = latestData;
                if (OnMeasurementItemValueChanged != null)
                    OnMeasurementItemValueChanged(cachedValue);
            }
            else if (OnMeasurementItemDataDropped != null)
            {
                OnMeasurementItemDataDropped(cachedValue);
            }
        }

        private void IndexChanged()
        {
            if (Display_nameChange != null)
                Display_nameChange(this, EventArgs.Empty);
            RaisePropertyChanged("IndexX");
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IMeasurementConverter

        public bool ProfileEnabled
        {
            get { return rtCharacteristic.ValueConverter != null && rtCharacteristic.dbCharacteristic.HasProfileParameter; }
        }

        public double UnPackScalar(byte[] newData)
        {
            return rtCharacteristic.dbCharacteristic.DbRecordLayout.UnPackScalar(newData);
        }

        public double ConvertRepToPhys(double p)
        {
            return rtCharacteristic.dbCompuMethod.ConvertRepToPhys(p);
        }

        public double ConvertRepToProfile(double p)
        {
            return (double)rtCharacteristic.ValueConverter.ConvertBack(p, rtCharacteristic.ConversionData);
        }

        #endregion

        #region XML

        /// <summary>Writes device, name, indices, event, colour and display name as child elements.</summary>
        public void SaveToXML(XmlElement element)
        {
            AddElement(element, "device", Device);
            AddElement(element, "name", Name);
            XmlElement indexElement = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("index"));
            index.SaveToXML(indexElement);
            AddElement(element, "event", EventName);
            AddElement(element, "colour", ColorTranslator.ToHtml(Colour));
            if (displayName != null)
                AddElement(element, "display_name", displayName);
        }

        /// <summary>
        /// Reads an item written by SaveToXML for the given device; false if the device has no
        /// characteristic of that name.
        /// </summary>
        public bool LoadFromXML(XmlElement element, LORREVEX_RTDevice rtDevice)
        {
            XmlNode nameNode = element.SelectSingleNode("name");
            LORREVEX_RTCharacteristic characteristic = nameNode == null ? null : rtDevice.rtCharacteristics[nameNode.InnerText.Trim()];
            if (characteristic == null)
                return false;

            SetCharacteristic(characteristic);
            XmlElement indexElement = element.SelectSingleNode("index") as XmlElement;
            if (indexElement != null)
                index.LoadFromXML(indexElement);
            XmlNode node = element.SelectSingleNode("event");
            dbEvent = node == null ? rtDevice.dbDevice.DefaultEvent : rtDevice.dbDevice.dbEvents.FirstOrDefault(x => x.name == node.InnerText) ?? rtDevice.dbDevice.DefaultEvent;
            node = element.SelectSingleNode("colour");
            if (node != null)
                colour = ColorTranslator.FromHtml(node.InnerText);
            node = element.SelectSingleNode("display_name");
            if (node != null)
                displayName = node.InnerText;
            return true;
        }

        private static void AddElement(XmlElement parent, string name, string text)
        {
            parent.AppendChild(parent.OwnerDocument.CreateElement(name)).InnerText = text;
        }

        #endregion
    }
}
