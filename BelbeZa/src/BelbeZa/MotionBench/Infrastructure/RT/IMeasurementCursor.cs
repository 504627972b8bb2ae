using System.Collections.Generic;

namespace BelbeZa.MotionBench.Infrastructure.RT
{
    /// <summary>
    /// A cursor returns only data added since its last read, as the summaries state "latest data".
    /// </summary>
    public interface IMeasurementCursor
    {
        /// <summary>
        /// gets the latest data.
        /// </summary>
        void GetRange(out double[] data);

        /// <summary>
        /// gets the latest data and associated time stamp.
        /// </summary>
        /// <param name="timeStamp">timestamp for data</param>
        /// <param name="data">new data</param>
        void GetRange(out long[] timeStamp, out double[] data);

        /// <summary>
        /// gets the latest data and associated time stamp.
        /// </summary>
        void GetRange(List<MeasurementSample> measurementSample);
    }

    /// <summary>
    /// Timestamps sit in a fixed-size ring, so older entries are overwritten once it is full.
    /// </summary>
    public interface ITimestampProvider
    {
        CircularBuffer<long> Timestamps { get; }
    }
}
