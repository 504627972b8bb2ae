/*
 * Immutable pair of a long timestamp and a double value. Equality, hashing and ordering all use
 * only the timestamp, so samples sort and deduplicate by time.
 */
using System;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class MeasurementSample : IComparable<MeasurementSample>, IEquatable<MeasurementSample>
    {
        private readonly long timestamp;
        private readonly double value;

        public MeasurementSample(long timestamp, double value)
        {
            this.timestamp = timestamp;
            this.value = value;
        }

        public long Timestamp
        {
            get { return this.timestamp; }
        }

        public double Value
        {
            get { return this.value; }
        }

        public static bool operator ==(MeasurementSample left, MeasurementSample right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(MeasurementSample left, MeasurementSample right)
        {
            return !(left == right);
        }

        public bool Equals(MeasurementSample other)
        {
            if ((object)other == null)
            {
                return false;
            }

            // Value is ignored: two samples at the same timestamp are equal even with different
            // values, so a HashSet keeps only one of them.
            return this.Timestamp.Equals(other.Timestamp);
        }

        public override int GetHashCode()
        {
            return this.Timestamp.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as MeasurementSample;
            if ((object)other == null)
            {
                return false;
            }

            return this.Timestamp == other.Timestamp;
        }

        public int CompareTo(MeasurementSample other)
        {
            if ((object)other == null)
            {
                // Null sorts before any sample.
                return 1;
            }

            return this.Timestamp.CompareTo(other.Timestamp);
        }

        public override string ToString()
        {
            // Both fields are left-aligned in 10-character columns, formatted with the current
            // culture.
            return string.Format("{0,-10:F7} {1,-10:G}", this.Timestamp, this.Value);
        }
    }
}
