// Stand-in for NationalInstruments.Common's AnalogWaveform<TData> (not served as a package): samples with
// timing, the members NationalInstruments.Tdms calls. No scale is applied: scaled data are the raw
// samples as doubles.
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace NationalInstruments
{
    public class AnalogWaveform<TData>
    {
        private TData[] _data;
        private WaveformTiming _timing = WaveformTiming.Empty;
        private PrecisionWaveformTiming _precisionTiming = PrecisionWaveformTiming.Empty;

        public AnalogWaveform(int sampleCount)
        {
            if (sampleCount < 0)
            {
                throw new ArgumentOutOfRangeException("sampleCount");
            }
            _data = new TData[sampleCount];
        }

        public static AnalogWaveform<TData> FromArray1D(TData[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            AnalogWaveform<TData> waveform = new AnalogWaveform<TData>(0);
            waveform._data = (TData[])data.Clone();
            return waveform;
        }

        public int SampleCount
        {
            get { return _data.Length; }
        }

        public ReadOnlyCollection<TData> Samples
        {
            get { return Array.AsReadOnly(_data); }
        }

        private string _channelName = string.Empty;

        /// <summary>The name of the channel the waveform was acquired on; never null.</summary>
        public string ChannelName
        {
            get { return _channelName; }
            set { _channelName = value ?? string.Empty; }
        }

        /// <summary>True when PrecisionTiming was set after Timing.</summary>
        public bool IsPrecisionTimingInitialized { get; private set; }

        public WaveformTiming Timing
        {
            get { return _timing; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _timing = value;
                IsPrecisionTimingInitialized = false;
            }
        }

        public PrecisionWaveformTiming PrecisionTiming
        {
            get { return _precisionTiming; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _precisionTiming = value;
                IsPrecisionTimingInitialized = true;
            }
        }

        public TData[] GetRawData()
        {
            return (TData[])_data.Clone();
        }

        public void GetRawData(int sampleIndex, int sampleCount, TData[] destination, int destinationIndex)
        {
            Array.Copy(_data, sampleIndex, destination, destinationIndex, sampleCount);
        }

        public double[] GetScaledData()
        {
            double[] scaled = new double[_data.Length];
            GetScaledData(0, _data.Length, scaled, 0);
            return scaled;
        }

        public void GetScaledData(int sampleIndex, int sampleCount, double[] destination, int destinationIndex)
        {
            if (sampleIndex < 0 || sampleCount < 0 || sampleIndex + sampleCount > _data.Length)
            {
                throw new ArgumentOutOfRangeException("sampleCount");
            }
            for (int i = 0; i < sampleCount; i++)
            {
                destination[destinationIndex + i] = Convert.ToDouble(_data[sampleIndex + i], CultureInfo.InvariantCulture);
            }
        }

        public DateTime[] GetTimeStamps()
        {
            DateTime[] stamps = new DateTime[_data.Length];
            if (IsPrecisionTimingInitialized)
            {
                PrecisionDateTime[] precise = GetPrecisionTimeStamps();
                for (int i = 0; i < stamps.Length; i++)
                {
                    stamps[i] = precise[i].ToDateTime();
                }
                return stamps;
            }
            if (_timing.SampleIntervalMode != WaveformSampleIntervalMode.Irregular)
            {
                throw new InvalidOperationException("The waveform timing has no sample interval to give time stamps.");
            }
            CheckStampCount(_timing.TimeStamps.Length);
            Array.Copy(_timing.TimeStamps, stamps, stamps.Length);
            return stamps;
        }

        public PrecisionDateTime[] GetPrecisionTimeStamps()
        {
            PrecisionDateTime[] stamps = new PrecisionDateTime[_data.Length];
            GetPrecisionTimeStamps(0, _data.Length, stamps, 0);
            return stamps;
        }

        public void GetPrecisionTimeStamps(int sampleIndex, int sampleCount, PrecisionDateTime[] destination, int destinationIndex)
        {
            if (sampleIndex < 0 || sampleCount < 0 || sampleIndex + sampleCount > _data.Length)
            {
                throw new ArgumentOutOfRangeException("sampleCount");
            }
            if (!IsPrecisionTimingInitialized)
            {
                DateTime[] stamps = GetTimeStamps();
                for (int i = 0; i < sampleCount; i++)
                {
                    destination[destinationIndex + i] = PrecisionDateTime.FromDateTime(stamps[sampleIndex + i]);
                }
                return;
            }
            switch (_precisionTiming.SampleIntervalMode)
            {
                case WaveformSampleIntervalMode.Irregular:
                    CheckStampCount(_precisionTiming.TimeStamps.Length);
                    Array.Copy(_precisionTiming.TimeStamps, sampleIndex, destination, destinationIndex, sampleCount);
                    break;
                case WaveformSampleIntervalMode.Regular:
                    // Sample i is at StartTime + TimeOffset + i * SampleInterval.
                    PrecisionDateTime first = _precisionTiming.StartTime + _precisionTiming.TimeOffset;
                    double interval = _precisionTiming.SampleInterval.TotalSeconds;
                    for (int i = 0; i < sampleCount; i++)
                    {
                        destination[destinationIndex + i] = first + PrecisionTimeSpan.FromSeconds(interval * (sampleIndex + i));
                    }
                    break;
                default:
                    throw new InvalidOperationException("The waveform timing has no sample interval to give time stamps.");
            }
        }

        private void CheckStampCount(int stampCount)
        {
            if (stampCount != _data.Length)
            {
                throw new InvalidOperationException("The number of time stamps does not match the number of samples.");
            }
        }
    }
}
