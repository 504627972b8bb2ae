// Stand-in for NationalInstruments.Common's DigitalWaveform, DigitalState and IDigitalWaveformService (not
// served as a package): a [sample, signal] state matrix with named signals and timing, the members
// NationalInstruments.Tdms calls.
using System;
using System.Collections.ObjectModel;

namespace NationalInstruments
{
    /// <summary>The eight logic states of a digital line: drive 0, 1, Z, compare L, H, X, T, V.</summary>
    public enum DigitalState : byte
    {
        ForceDown = 0,
        ForceUp = 1,
        ForceOff = 2,
        CompareLow = 3,
        CompareHigh = 4,
        CompareUnknown = 5,
        CompareOff = 6,
        CompareValid = 7
    }

    /// <summary>Loads a whole state matrix into a digital waveform.</summary>
    public interface IDigitalWaveformService
    {
        /// <summary>states is indexed [sample, signal]; the waveform takes its size from it.</summary>
        void LoadData(DigitalState[,] states);
    }

    public class DigitalWaveform : IServiceProvider
    {
        private DigitalState[,] _states;
        private WaveformTiming _timing = WaveformTiming.Empty;
        private PrecisionWaveformTiming _precisionTiming = PrecisionWaveformTiming.Empty;

        public DigitalWaveform(int sampleCount, int signalCount)
        {
            Load(new DigitalState[sampleCount, signalCount]);
        }

        public ReadOnlyCollection<DigitalWaveformSignal> Signals { get; private set; }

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

        private void Load(DigitalState[,] states)
        {
            _states = states;
            DigitalWaveformSignal[] signals = new DigitalWaveformSignal[states.GetLength(1)];
            for (int i = 0; i < signals.Length; i++)
            {
                signals[i] = new DigitalWaveformSignal(this, i);
            }
            Signals = Array.AsReadOnly(signals);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return serviceType == typeof(IDigitalWaveformService) ? new DataService(this) : null;
        }

        internal DigitalState GetState(int sample, int signal)
        {
            return _states[sample, signal];
        }

        internal int SampleCount
        {
            get { return _states.GetLength(0); }
        }

        private sealed class DataService : IDigitalWaveformService
        {
            private readonly DigitalWaveform _owner;

            public DataService(DigitalWaveform owner)
            {
                _owner = owner;
            }

            public void LoadData(DigitalState[,] states)
            {
                if (states == null)
                {
                    throw new ArgumentNullException("states");
                }
                _owner.Load((DigitalState[,])states.Clone());
            }
        }
    }

    /// <summary>One line of a digital waveform.</summary>
    public sealed class DigitalWaveformSignal
    {
        internal DigitalWaveformSignal(DigitalWaveform owner, int index)
        {
            States = new DigitalWaveformSignalStates(owner, index);
            Name = string.Empty;
        }

        public string Name { get; set; }

        public DigitalWaveformSignalStates States { get; private set; }
    }

    /// <summary>The states of one signal, sample by sample.</summary>
    public sealed class DigitalWaveformSignalStates
    {
        private readonly DigitalWaveform _owner;
        private readonly int _signal;

        internal DigitalWaveformSignalStates(DigitalWaveform owner, int signal)
        {
            _owner = owner;
            _signal = signal;
        }

        public int Count
        {
            get { return _owner.SampleCount; }
        }

        public DigitalState this[int sample]
        {
            get { return _owner.GetState(sample, _signal); }
        }
    }
}
