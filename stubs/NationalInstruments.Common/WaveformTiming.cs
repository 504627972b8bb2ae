// Stand-in for NationalInstruments.Common's waveform timing types (not served as a package): the
// factories and properties NationalInstruments.Tdms calls.
using System;

namespace NationalInstruments
{
    public enum WaveformSampleIntervalMode
    {
        None,
        Regular,
        Irregular
    }

    /// <summary>Timing of a waveform in DateTime resolution.</summary>
    public sealed class WaveformTiming
    {
        private readonly DateTime[] _timeStamps;

        private WaveformTiming(WaveformSampleIntervalMode mode, DateTime[] timeStamps)
        {
            SampleIntervalMode = mode;
            _timeStamps = timeStamps;
        }

        public static WaveformTiming Empty
        {
            get { return new WaveformTiming(WaveformSampleIntervalMode.None, null); }
        }

        public static WaveformTiming CreateWithIrregularInterval(DateTime[] timeStamps)
        {
            if (timeStamps == null)
            {
                throw new ArgumentNullException("timeStamps");
            }
            return new WaveformTiming(WaveformSampleIntervalMode.Irregular, (DateTime[])timeStamps.Clone());
        }

        public WaveformSampleIntervalMode SampleIntervalMode { get; private set; }

        public bool HasTimeStamp
        {
            get { return _timeStamps != null && _timeStamps.Length > 0; }
        }

        public DateTime StartTime
        {
            get { return HasTimeStamp ? _timeStamps[0] : DateTime.MinValue; }
        }

        public TimeSpan TimeOffset
        {
            get { return TimeSpan.Zero; }
        }

        public TimeSpan SampleInterval
        {
            get { return TimeSpan.Zero; }
        }

        internal DateTime[] TimeStamps
        {
            get { return _timeStamps; }
        }
    }

    /// <summary>Timing of a waveform in PrecisionDateTime resolution.</summary>
    public sealed class PrecisionWaveformTiming
    {
        private readonly PrecisionDateTime[] _timeStamps;
        private readonly bool _hasTimeStamp;

        private PrecisionWaveformTiming(WaveformSampleIntervalMode mode, bool hasTimeStamp, PrecisionDateTime startTime,
            PrecisionTimeSpan timeOffset, PrecisionTimeSpan sampleInterval, PrecisionDateTime[] timeStamps)
        {
            SampleIntervalMode = mode;
            _hasTimeStamp = hasTimeStamp;
            StartTime = startTime;
            TimeOffset = timeOffset;
            SampleInterval = sampleInterval;
            _timeStamps = timeStamps;
        }

        public static PrecisionWaveformTiming Empty
        {
            get { return new PrecisionWaveformTiming(WaveformSampleIntervalMode.None, false, new PrecisionDateTime(), new PrecisionTimeSpan(), new PrecisionTimeSpan(), null); }
        }

        public static PrecisionWaveformTiming CreateWithNoInterval(PrecisionDateTime startTime, PrecisionTimeSpan timeOffset)
        {
            return new PrecisionWaveformTiming(WaveformSampleIntervalMode.None, true, startTime, timeOffset, new PrecisionTimeSpan(), null);
        }

        public static PrecisionWaveformTiming CreateWithRegularInterval(PrecisionTimeSpan sampleInterval, PrecisionDateTime startTime, PrecisionTimeSpan timeOffset)
        {
            return new PrecisionWaveformTiming(WaveformSampleIntervalMode.Regular, true, startTime, timeOffset, sampleInterval, null);
        }

        public static PrecisionWaveformTiming CreateWithIrregularInterval(PrecisionDateTime[] timeStamps)
        {
            if (timeStamps == null)
            {
                throw new ArgumentNullException("timeStamps");
            }
            PrecisionDateTime start = timeStamps.Length > 0 ? timeStamps[0] : new PrecisionDateTime();
            return new PrecisionWaveformTiming(WaveformSampleIntervalMode.Irregular, timeStamps.Length > 0, start,
                new PrecisionTimeSpan(), new PrecisionTimeSpan(), (PrecisionDateTime[])timeStamps.Clone());
        }

        public WaveformSampleIntervalMode SampleIntervalMode { get; private set; }

        public bool HasTimeStamp
        {
            get { return _hasTimeStamp; }
        }

        public PrecisionDateTime StartTime { get; private set; }

        public PrecisionTimeSpan TimeOffset { get; private set; }

        public PrecisionTimeSpan SampleInterval { get; private set; }

        internal PrecisionDateTime[] TimeStamps
        {
            get { return _timeStamps; }
        }
    }
}
