/*
 * Turns raw device timestamps into internal ticks on a shared time line.
 * ClockDevice.Process_timestamp unwraps a device's rolling counter using its DAQ timestamp
 * settings and scales it to ticks. It then compares the result with the latest tick value seen
 * across all devices, which lives in one static ClockMain shared by every ClockDevice.
 * DaqListClock forwards raw values to its device clock and can also produce evenly spaced
 * timestamps from a start tick and an event period.
 */
namespace LORREVEX.RT.DAQClock
{
    using System;
    using LORREVEX.DB;

    public class DaqListClock
    {
        public long startTimestampTick;
        public long timestampCounter;
        public LORREVEX_DBEvent dbEvent;
        public ClockDevice rtDeviceClock;
        public long Process_timestamp(long new_timestamp_represented)
        {
            return rtDeviceClock.Process_timestamp(new_timestamp_represented);
        }

        /// <summary>
        /// Returns start plus counter times period, then advances the counter: start 1000 with
        /// periodTicks 500 gives 1000, 1500 and 2000 on successive calls.
        /// </summary>
        public long Next_timestamp()
        {
            long result = this.startTimestampTick + this.timestampCounter * this.dbEvent.periodTicks;
            this.timestampCounter++;
            return result;
        }  
    }

    public class ClockMain
    {
        public long LatestGlobalTimestampTicks;
        public long timestampRepresentedPrevious;
        public long timestampRepresentedOffset;
    }

    public class ClockDevice
    {
        public LORREVEX_RTDevice rtDevice;
        public long timestampRepresentedPrevious;
        public long timestampRepresentedOffset;
        public long firstTimestampRepresented;
        public long firstTimestampTicks;
        public bool firstTimestampSet;

        /// <summary>
        /// Static, so all ClockDevice instances share one latest-global-tick value; Reset does not
        /// clear it.
        /// </summary>
        private static ClockMain rtMainClock;
       
        public ClockDevice(LORREVEX_RTDevice parent_rtDevice)
        {
            this.rtDevice = parent_rtDevice;
        }

        public long Timestamp_represented_previous
        {
            get { return this.timestampRepresentedPrevious; }
            set { this.timestampRepresentedPrevious = value; }
        }

        public long Timestamp_represented_offset
        {
            get { return this.timestampRepresentedOffset; }
            set { this.timestampRepresentedOffset = value; }
        }

        public void Reset()
        {
            this.timestampRepresentedPrevious = 0;
            this.timestampRepresentedOffset = 0;
            this.firstTimestampSet = false;
            this.firstTimestampTicks = 0;
            this.firstTimestampRepresented = 0;
        }

        public long Process_timestamp(long new_timestamp_represented)
        {
            // A value below the previous raw value is read as one wrap, so one period of the
            // counter (maximumRepresentedTime + 1) is added. A jump of two or more wraps between
            // calls counts as one here.
            if (new_timestamp_represented < this.Timestamp_represented_previous)
            {
                this.Timestamp_represented_offset += this.rtDevice.dbDevice.dbDAQTimestamp.maximumRepresentedTime + 1;
            }

            // The raw value, before the offset, is stored so that the next wrap test compares raw
            // with raw.
            this.Timestamp_represented_previous = new_timestamp_represented;

            new_timestamp_represented += this.Timestamp_represented_offset;

            // The cast truncates the scaled product toward zero.
            long new_timestamp_ticks = (long)(new_timestamp_represented * this.rtDevice.dbDevice.dbDAQTimestamp.scaleRepresentedToInternal);

            long delta = this.RtMainClock.LatestGlobalTimestampTicks - new_timestamp_ticks;

            double deltatemp = this.rtDevice.dbDevice.dbDAQTimestamp.maximumRepresentedTime * this.rtDevice.dbDevice.dbDAQTimestamp.scaleRepresentedToInternal;
            double percentagePos = (double)(delta) / (double)deltatemp;
            double percentageSet = 0.8;

            // When this device lags the latest tick seen by more than 80% of one counter span in
            // ticks, whole spans are assumed missed. Example: Word size (span 65535) at scale 10
            // gives 655350; a lag of 600000 ticks is about 0.92 of that, Math.Floor(1.12) is 1, so
            // 65535 raw units and 655350 ticks are added.
            if (percentagePos > percentageSet)
            {
                long timeToAdd = (int)Math.Floor(1.0 + percentagePos - percentageSet) * this.rtDevice.dbDevice.dbDAQTimestamp.maximumRepresentedTime;
                long ticksToAdd = (long)(timeToAdd * this.rtDevice.dbDevice.dbDAQTimestamp.scaleRepresentedToInternal);

                this.Timestamp_represented_offset += timeToAdd;
                new_timestamp_ticks += ticksToAdd;
            }

            // The shared value only ever moves forward.
            if (new_timestamp_ticks > this.RtMainClock.LatestGlobalTimestampTicks)
            {
                this.RtMainClock.LatestGlobalTimestampTicks = new_timestamp_ticks;  // This is the Global time stamp in ticks.
            }

            if (this.firstTimestampSet == false)
            {
                this.firstTimestampSet = true;
                this.firstTimestampRepresented = new_timestamp_represented;
                this.firstTimestampTicks = new_timestamp_represented;
            }
            return new_timestamp_ticks;
        }

        ClockMain RtMainClock
        {
            get
            {
                if (rtMainClock == null)
                {
                    rtMainClock = new ClockMain();
                }

                return rtMainClock;
            }
        }                        
    }
}
