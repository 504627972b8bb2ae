/*
 * Value type for a sampling period in microseconds, limited to the fixed task periods in Tasks and
 * exposed as Task0, Task1, Task3 and Task4. Equality, hashing and ordering all use Microseconds,
 * which reports a zeroed default instance as the Task1 period of 250. ToString names a rate by its
 * position in Tasks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public struct SampleRate : IComparable, IEquatable<SampleRate>, IComparable<SampleRate>
    {
        /// <summary>
        /// Task periods in microseconds, indexed by task number; slot 2 holds 0, so there is no
        /// Task2 and the constructor rejects that value.
        /// </summary>
        private static readonly double[] Tasks = { 62.5, 250.0, 0.0, 4000.0, 16000.0 };

        public static readonly SampleRate Task0 = new SampleRate(Tasks[0]);
        public static readonly SampleRate Task1 = new SampleRate(Tasks[1]);
        public static readonly SampleRate Task3 = new SampleRate(Tasks[3]);
        public static readonly SampleRate Task4 = new SampleRate(Tasks[4]);

        /// <summary>
        /// Declared after the Task fields because static initializers run in textual order; the
        /// list runs in ascending order from 62.5 to 16000.
        /// </summary>
        private static IEnumerable<SampleRate> supportedSampleRates = new[] { Task0, Task1, Task3, Task4 };

        private readonly double microseconds;

        public SampleRate(double microseconds)
        {
            // Zero is in Tasks, so it needs this separate check. Any other value not in Tasks,
            // such as 100, throws, while 4000 is accepted.
            if (microseconds == 0)
            {
                throw new InvalidOperationException();
            }

            if (!Tasks.Contains(microseconds))
            {
                throw new InvalidOperationException();
            }

            this.microseconds = microseconds;
        }

        public static IEnumerable<SampleRate> SupportedSampleRates => supportedSampleRates;

        public double Microseconds
        {
            get
            {
                // Only default(SampleRate) can hold 0; it reads as 250, so it equals Task1 and
                // prints as "Task1".
                if (this.microseconds == 0)
                {
                    return Tasks[1];
                }

                return this.microseconds;
            }
        }

        /// <summary>
        /// Reads Microseconds. For example, 62.5 microseconds gives 0.0000625 seconds.
        /// </summary>
        public double Seconds => this.Microseconds * 0.000001d;

        public static int Compare(SampleRate left, SampleRate right)
        {
            if (object.ReferenceEquals(left, right))
            {
                return 0;
            }

            return left.CompareTo(right);
        }

        public static bool operator ==(SampleRate left, SampleRate right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(SampleRate left, SampleRate right)
        {
            return !(left == right);
        }

        public static bool operator <(SampleRate left, SampleRate right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(SampleRate left, SampleRate right)
        {
            return Compare(left, right) > 0;
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            // A non-SampleRate argument makes this cast throw InvalidCastException.
            return this.Microseconds.CompareTo(((SampleRate)obj).Microseconds);
        }

        public int CompareTo(SampleRate other)
        {
            return this.Microseconds.CompareTo(other.Microseconds);
        }

        public override int GetHashCode()
        {
            return this.Microseconds.GetHashCode();
        }

        public bool Equals(SampleRate other)
        {
            return this.Microseconds.Equals(other.Microseconds);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SampleRate))
            {
                return false;
            }

            var other = (SampleRate)obj;
            return this.Microseconds == other.Microseconds;
        }

        public override string ToString()
        {
            // The period's position in Tasks gives the number, so 4000 gives "Task3".
            int index = Tasks.ToList().IndexOf(this.Microseconds);
            return string.Format(CultureInfo.InvariantCulture, "Task{0}", index);
        }
    }
}
