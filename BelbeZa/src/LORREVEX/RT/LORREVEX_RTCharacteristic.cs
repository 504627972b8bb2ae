using System;
using System.Collections.Generic;
using System.Text;
using BelbeZa.MotionBench.Infrastructure;
using LORREVEX.DB;

namespace LORREVEX.RT
{
    /// <summary>
    /// A characteristic or measurement of a connected device. It caches one LORREVEX_Value per
    /// element (index X; NumY..Num5 are 1). Reads fill the cache; writes send cached values. A
    /// cached value changed by its user (e.g. a bound control) is written to the device at once;
    /// reads and SetCachedValue fill the cache without writing.
    /// </summary>
    public class LORREVEX_RTCharacteristic : LORREVEX_RTObject, IMCD_DBHashKey
    {
        public delegate void ValueChangedHandler(LORREVEX_RTCharacteristic o, EventArgs e);

        /// <summary>Raised when a read brings a different value or a value is written.</summary>
        public event ValueChangedHandler OnValueChanged;
        /// <summary>Raised after each read, so bound controls fetch the cached values again.</summary>
        public event ValueChangedHandler OnUpdateBinding;
        /// <summary>Raised when a written value joins the history.</summary>
        public event ValueChangedHandler OnUpdateHistory;

        private const int HistoryLength = 10;

        public LORREVEX_DBCharacteristic dbCharacteristic;
        public LORREVEX_RTDevice rtDevice;
        public RuntimeScalingInformation scalingData;

        private LORREVEX_ValueArray cache;
        private LORREVEX_Value[] initialValues;
        private List<LORREVEX_Value>[] history;
        private bool fillingCache;

        public LORREVEX_RTCharacteristic(LORREVEX_RTDevice newRtDevice, LORREVEX_DBCharacteristic newDbCharacteristic)
        {
            rtDevice = newRtDevice;
            dbCharacteristic = newDbCharacteristic;
            scalingData = rtDevice.dbDevice.ProfileFactory.CreateRuntimeScalingInformation();
        }

        internal static LORREVEX_RTCharacteristic Create(LORREVEX_RTDevice rtDevice, LORREVEX_DBCharacteristic dbCharacteristic)
        {
            if (dbCharacteristic is LORREVEX_DBCharacteristicASCII)
                return new LORREVEX_RTCharacteristic_ASCII(rtDevice, dbCharacteristic);
            if (dbCharacteristic is LORREVEX_DBCharacteristicValBlock)
                return new LORREVEX_RTCharacteristic_ValBlock(rtDevice, dbCharacteristic);
            if (dbCharacteristic is LORREVEX_DBCharacteristicCurve)
                return new LORREVEX_RTCharacteristic_Curve(rtDevice, dbCharacteristic);
            return new LORREVEX_RTCharacteristic_Scalar(rtDevice, dbCharacteristic);
        }

        #region Properties

        public string Hashkey { get { return Name; } }

        public string Name { get { return dbCharacteristic.name; } }

        public LORREVEX_RTDevice RtDevice { get { return rtDevice; } }

        public LORREVEX_DBCompu_Method dbCompuMethod { get { return dbCharacteristic.DbCompuMethod; } }

        public ProfileMetaData ProfileMetaData { get { return dbCharacteristic.ProfileMetaData; } }

        /// <summary>Converter between represented and profile (scaled) values; set by its user.</summary>
        public IValueConverter ValueConverter { get; set; }

        /// <summary>Whether the profile scaling has been read; clearing it makes the converter read it again.</summary>
        public bool HasScaling
        {
            get { return ProfileMetaData.HasScaling; }
            set { ProfileMetaData.HasScaling = value; }
        }

        public int NumX { get { return Math.Max(1, dbCharacteristic.ArraySize); } }
        public int NumY { get { return 1; } }
        public int NumZ { get { return 1; } }
        public int Num4 { get { return 1; } }
        public int Num5 { get { return 1; } }

        /// <summary>Bytes of one element.</summary>
        public int ElementSize { get { return dbCharacteristic.DbRecordLayout.Size; } }

        /// <summary>Address units one element takes (a byte element takes a whole unit).</summary>
        private int ElementStride
        {
            get { return (ElementSize + rtDevice.rtLink.AddressGranularity - 1) / rtDevice.rtLink.AddressGranularity; }
        }

        /// <summary>Device address of element x.</summary>
        public int ElementAddress(int x)
        {
            return (int)dbCharacteristic.Address + x * ElementStride;
        }

        /// <summary>
        /// The text held by the cached elements, up to the first NUL; setting it fills the cache
        /// (padded with NULs) without writing.
        /// </summary>
        public string ArrayString
        {
            get
            {
                StringBuilder text = new StringBuilder();
                for (int x = 0; x < NumX; x++)
                {
                    byte[] data = Cache.GetValue(x).Data;
                    if (data == null || data[0] == 0)
                        break;
                    text.Append((char)data[0]);
                }
                return text.ToString();
            }
            set
            {
                byte[] bytes = Encoding.ASCII.GetBytes(value ?? string.Empty);
                fillingCache = true;
                try
                {
                    for (int x = 0; x < NumX; x++)
                    {
                        byte[] data = new byte[ElementSize];
                        data[0] = x < bytes.Length ? bytes[x] : (byte)0;
                        Cache.GetValue(x).Data = data;
                    }
                }
                finally
                {
                    fillingCache = false;
                }
            }
        }

        /// <summary>The conversion context of this characteristic, new on each get.</summary>
        internal BelbeZa.MotionBench.Infrastructure.IConversionData ConversionData
        {
            get
            {
                return new ConversionData()
                {
                    RTCharacteristic = this,
                    RtDevice = rtDevice,
                    ProfileMetaData = dbCharacteristic.ProfileMetaData
                };
            }
        }

        /// <summary>Created on first use, as LORREVEX_Value needs the compu method and scaling data.</summary>
        private LORREVEX_ValueArray Cache
        {
            get
            {
                if (cache == null)
                {
                    cache = new LORREVEX_ValueArray(this);
                    initialValues = new LORREVEX_Value[NumX];
                    history = new List<LORREVEX_Value>[NumX];
                    for (int x = 0; x < NumX; x++)
                    {
                        int index = x;
                        history[x] = new List<LORREVEX_Value>();
                        cache.GetValue(x).OnValueChanged += (o, e) => CachedValueChanged(index);
                    }
                }
                return cache;
            }
        }

        #endregion

        #region Cache

        public LORREVEX_Value GetCachedValue(int[] indices)
        {
            return Cache.GetValue(indices[0]);
        }

        /// <summary>A copy of all cached elements.</summary>
        public LORREVEX_ValueArray GetCachedValueArray(int[] indices)
        {
            LORREVEX_ValueArray copy = new LORREVEX_ValueArray(this);
            for (int x = 0; x < NumX; x++)
            {
                copy.SetValue(x, Cache.GetValue(x).Clone());
            }
            return copy;
        }

        /// <summary>Puts the value's data into the cache at indices without writing it.</summary>
        public void SetCachedValue(LORREVEX_Value value, int[] indices)
        {
            fillingCache = true;
            try
            {
                Cache.GetValue(indices[0]).Data = value.Data;
            }
            finally
            {
                fillingCache = false;
            }
        }

        /// <summary>The value first read from the device at indices, or null before any read.</summary>
        public LORREVEX_Value InitialValue(int[] indices)
        {
            LORREVEX_ValueArray values = Cache;
            return initialValues[indices[0]];
        }

        /// <summary>Values written at indices, newest first.</summary>
        public IEnumerable<LORREVEX_Value> History(int[] indices)
        {
            LORREVEX_ValueArray values = Cache;
            return history[indices[0]].ToArray();
        }

        /// <summary>
        /// Reads the profile scaling through the value converter and refreshes the units of the
        /// cached values.
        /// </summary>
        public void UpdateScaling()
        {
            if (ValueConverter != null)
            {
                ValueConverter.ReadScaling(ConversionData);
            }
            for (int x = 0; x < NumX; x++)
            {
                Cache.GetValue(x).UpdateScaling();
            }
        }

        private void CachedValueChanged(int x)
        {
            if (!fillingCache)
            {
                Write(new int[] { x });
            }
        }

        #endregion

        #region Read / Write

        /// <summary>Reads the element at indices into the cache.</summary>
        public virtual void Read(int[] indices)
        {
            int x = indices[0];
            bool changed = Store(x, rtDevice.rtLink.ReadRaw(ElementAddress(x), dbCharacteristic.AddressExtension, ElementSize));
            AfterRead(changed);
        }

        /// <summary>Reads every element into the cache.</summary>
        public virtual void ReadAll()
        {
            ReadElements(NumX);
        }

        /// <summary>Writes the cached element at indices to the device.</summary>
        public virtual void Write(int[] indices)
        {
            int x = indices[0];
            rtDevice.rtLink.WriteRaw(Cache.GetValue(x).Data, ElementAddress(x), dbCharacteristic.AddressExtension);
            AfterWrite(x, x + 1);
        }

        /// <summary>Writes every cached element to the device.</summary>
        public virtual void WriteAll()
        {
            WriteElements(NumX);
        }

        protected int ReadElements(int count)
        {
            int step = ElementStride * rtDevice.rtLink.AddressGranularity;
            byte[] data = rtDevice.rtLink.ReadBlock(ElementAddress(0), dbCharacteristic.AddressExtension, count * step, step);
            bool changed = false;
            for (int x = 0; x < count; x++)
            {
                byte[] element = new byte[ElementSize];
                Array.Copy(data, x * step, element, 0, ElementSize);
                changed |= Store(x, element);
            }
            AfterRead(changed);
            return count;
        }

        protected void WriteElements(int count)
        {
            int step = ElementStride * rtDevice.rtLink.AddressGranularity;
            byte[] data = new byte[count * step];
            for (int x = 0; x < count; x++)
            {
                Array.Copy(Cache.GetValue(x).Data, 0, data, x * step, ElementSize);
            }
            rtDevice.rtLink.WriteBlock(data, ElementAddress(0), dbCharacteristic.AddressExtension, step);
            AfterWrite(0, count);
        }

        /// <summary>Reads several elements, one per characteristic, in one multi-frame request.</summary>
        public static void MultipleRead(int[][] indices, LORREVEX_RTCharacteristic[] characteristics)
        {
            if (characteristics.Length == 0)
                return;

            int[] addresses = new int[characteristics.Length];
            byte[] addressExtensions = new byte[characteristics.Length];
            int[] sizes = new int[characteristics.Length];
            for (int i = 0; i < characteristics.Length; i++)
            {
                addresses[i] = characteristics[i].ElementAddress(indices[i][0]);
                addressExtensions[i] = characteristics[i].dbCharacteristic.AddressExtension;
                sizes[i] = characteristics[i].ElementSize;
            }

            byte[][] data = characteristics[0].rtDevice.rtLink.ReadRaw(addresses, addressExtensions, sizes);
            for (int i = 0; i < characteristics.Length; i++)
            {
                characteristics[i].AfterRead(characteristics[i].Store(indices[i][0], data[i]));
            }
        }

        /// <summary>Writes several cached elements, one per characteristic, in one multi-frame request.</summary>
        public static void MultipleWrite(int[][] indices, LORREVEX_RTCharacteristic[] characteristics)
        {
            if (characteristics.Length == 0)
                return;

            byte[][] data = new byte[characteristics.Length][];
            int[] addresses = new int[characteristics.Length];
            byte[] addressExtensions = new byte[characteristics.Length];
            for (int i = 0; i < characteristics.Length; i++)
            {
                data[i] = characteristics[i].GetCachedValue(indices[i]).Data;
                addresses[i] = characteristics[i].ElementAddress(indices[i][0]);
                addressExtensions[i] = characteristics[i].dbCharacteristic.AddressExtension;
            }

            characteristics[0].rtDevice.rtLink.WriteRaw(data, addresses, addressExtensions);
            for (int i = 0; i < characteristics.Length; i++)
            {
                characteristics[i].AfterWrite(indices[i][0], indices[i][0] + 1);
            }
        }

        /// <summary>Puts read data into the cache; true if it differs from what was there.</summary>
        private bool Store(int x, byte[] data)
        {
            LORREVEX_Value value = Cache.GetValue(x);
            bool changed = value.Data == null || !LORREVEX_Value.CompareByteArrays(value.Data, data);
            fillingCache = true;
            try
            {
                value.Data = data;
            }
            finally
            {
                fillingCache = false;
            }
            if (initialValues[x] == null)
            {
                initialValues[x] = value.Clone();
            }
            return changed;
        }

        private void AfterRead(bool changed)
        {
            if (OnUpdateBinding != null)
                OnUpdateBinding(this, EventArgs.Empty);
            if (changed && OnValueChanged != null)
                OnValueChanged(this, EventArgs.Empty);
        }

        private void AfterWrite(int from, int to)
        {
            for (int x = from; x < to; x++)
            {
                // A value set through Represented reports its change twice (its Physical setter
                // reports it too), so it is written twice: it is one previous value.
                if (history[x].Count > 0 && LORREVEX_Value.CompareByteArrays(history[x][0].Data, Cache.GetValue(x).Data))
                    continue;
                history[x].Insert(0, Cache.GetValue(x).Clone());
                if (history[x].Count > HistoryLength)
                    history[x].RemoveAt(HistoryLength);
            }
            if (OnValueChanged != null)
                OnValueChanged(this, EventArgs.Empty);
            if (OnUpdateHistory != null)
                OnUpdateHistory(this, EventArgs.Empty);
        }

        #endregion
    }

    /// <summary>A single value.</summary>
    public class LORREVEX_RTCharacteristic_Scalar : LORREVEX_RTCharacteristic
    {
        public LORREVEX_RTCharacteristic_Scalar(LORREVEX_RTDevice newRtDevice, LORREVEX_DBCharacteristic newDbCharacteristic)
            : base(newRtDevice, newDbCharacteristic)
        {
        }

        /// <summary>Reads the value from the device and returns it in physical units.</summary>
        public double Read_physical()
        {
            Read(new int[1]);
            return GetCachedValue(new int[1]).Physical;
        }
    }

    /// <summary>A text, one byte per element.</summary>
    public class LORREVEX_RTCharacteristic_ASCII : LORREVEX_RTCharacteristic
    {
        public LORREVEX_RTCharacteristic_ASCII(LORREVEX_RTDevice newRtDevice, LORREVEX_DBCharacteristic newDbCharacteristic)
            : base(newRtDevice, newDbCharacteristic)
        {
        }
    }

    /// <summary>A curve; its values are handled as a one-dimensional array.</summary>
    public class LORREVEX_RTCharacteristic_Curve : LORREVEX_RTCharacteristic
    {
        public LORREVEX_RTCharacteristic_Curve(LORREVEX_RTDevice newRtDevice, LORREVEX_DBCharacteristic newDbCharacteristic)
            : base(newRtDevice, newDbCharacteristic)
        {
        }
    }

    /// <summary>An array of values, which can be read or written in part from its start.</summary>
    public class LORREVEX_RTCharacteristic_ValBlock : LORREVEX_RTCharacteristic
    {
        public LORREVEX_RTCharacteristic_ValBlock(LORREVEX_RTDevice newRtDevice, LORREVEX_DBCharacteristic newDbCharacteristic)
            : base(newRtDevice, newDbCharacteristic)
        {
        }

        /// <summary>Number of elements the last read brought.</summary>
        public int ArraySizeRead { get; private set; }

        public override void ReadAll()
        {
            ArraySizeRead = ReadElements(NumX);
        }

        /// <summary>Reads the first count elements.</summary>
        public void ReadArrayElements(int count)
        {
            ArraySizeRead = ReadElements(Math.Min(count, NumX));
        }

        /// <summary>Writes the first count cached elements.</summary>
        public void Write(int count)
        {
            WriteElements(Math.Min(count, NumX));
        }
    }

    /// <summary>
    /// Value of a characteristic by plain property access: each get reads the device, each set
    /// writes it (physical units).
    /// </summary>
    public class LORREVEX_RTCharacteristic_COM : LORREVEX_RTObject
    {
        private readonly LORREVEX_RTCharacteristic rtCharacteristic;

        public LORREVEX_RTCharacteristic_COM(LORREVEX_RTCharacteristic rtCharacteristic)
        {
            this.rtCharacteristic = rtCharacteristic;
        }

        public double Value
        {
            get
            {
                rtCharacteristic.Read(new int[1]);
                return rtCharacteristic.GetCachedValue(new int[1]).Physical;
            }
            set
            {
                LORREVEX_Value newValue = new LORREVEX_Value(rtCharacteristic) { Physical = value };
                rtCharacteristic.SetCachedValue(newValue, new int[1]);
                rtCharacteristic.Write(new int[1]);
            }
        }
    }
}
