// Stand-in for NationalInstruments.Common's PrecisionDateTime and PrecisionTimeSpan (not served as a package):
// whole seconds plus a 2^-64 s fraction, the members NationalInstruments.Tdms calls.
using System;

namespace NationalInstruments
{
    /// <summary>A point in time held as whole seconds since 0001-01-01 and a fraction in units of 2^-64 s.</summary>
    public struct PrecisionDateTime
    {
        internal const double FractionsPerSecond = 18446744073709551616.0;
        private const decimal FractionsPerSecondDecimal = 18446744073709551616m;
        private const long TicksPerSecond = TimeSpan.TicksPerSecond;
        // LabVIEW time counts from 1904-01-01 00:00:00 UTC.
        private static readonly long LabViewEpochSeconds = new DateTime(1904, 1, 1).Ticks / TicksPerSecond;

        private readonly long _seconds;
        private readonly ulong _fraction;
        private readonly DateTimeKind _kind;

        internal PrecisionDateTime(long seconds, ulong fraction, DateTimeKind kind)
        {
            _seconds = seconds;
            _fraction = fraction;
            _kind = kind;
        }

        /// <summary>Seconds since 0001-01-01 00:00:00.</summary>
        public PrecisionDateTime(double seconds, DateTimeKind kind)
        {
            double whole = Math.Floor(seconds);
            _seconds = (long)whole;
            _fraction = ToFraction(seconds - whole);
            _kind = kind;
        }

        internal static PrecisionDateTime FromDateTime(DateTime dateTime)
        {
            ulong fraction = (ulong)((dateTime.Ticks % TicksPerSecond) * FractionsPerSecondDecimal / TicksPerSecond);
            return new PrecisionDateTime(dateTime.Ticks / TicksPerSecond, fraction, dateTime.Kind);
        }

        public DateTimeKind Kind
        {
            get { return _kind; }
        }

        public long WholeSeconds
        {
            get { return _seconds; }
        }

        public double FractionalSeconds
        {
            get { return _fraction / FractionsPerSecond; }
        }

        public static PrecisionDateTime FromLabViewTime(long seconds, ulong fractions, DateTimeKind kind)
        {
            return new PrecisionDateTime(seconds + LabViewEpochSeconds, fractions, kind);
        }

        public void ToLabViewTime(out long seconds, out ulong fractions)
        {
            seconds = _seconds - LabViewEpochSeconds;
            fractions = _fraction;
        }

        public DateTime ToDateTime()
        {
            long ticks = _seconds * TicksPerSecond + (long)(_fraction * (decimal)TicksPerSecond / FractionsPerSecondDecimal);
            return new DateTime(ticks, _kind);
        }

        /// <summary>Like DateTime, an Unspecified kind counts as local time.</summary>
        public PrecisionDateTime ToUniversalTime()
        {
            if (_kind == DateTimeKind.Utc)
            {
                return this;
            }
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(new DateTime(ToDateTime().Ticks, DateTimeKind.Local));
            return new PrecisionDateTime(_seconds - offset.Ticks / TicksPerSecond, _fraction, DateTimeKind.Utc);
        }

        public PrecisionDateTime ToLocalTime()
        {
            if (_kind == DateTimeKind.Local)
            {
                return this;
            }
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(new DateTime(ToDateTime().Ticks, DateTimeKind.Utc));
            return new PrecisionDateTime(_seconds + offset.Ticks / TicksPerSecond, _fraction, DateTimeKind.Local);
        }

        public static PrecisionDateTime operator +(PrecisionDateTime time, PrecisionTimeSpan span)
        {
            ulong fraction = unchecked(time._fraction + span.Fraction);
            long carry = fraction < time._fraction ? 1 : 0;
            return new PrecisionDateTime(time._seconds + span.WholeSeconds + carry, fraction, time._kind);
        }

        public static PrecisionDateTime operator -(PrecisionDateTime time, PrecisionTimeSpan span)
        {
            ulong fraction = unchecked(time._fraction - span.Fraction);
            long borrow = time._fraction < span.Fraction ? 1 : 0;
            return new PrecisionDateTime(time._seconds - span.WholeSeconds - borrow, fraction, time._kind);
        }

        internal static ulong ToFraction(double fractionOfSecond)
        {
            double scaled = fractionOfSecond * FractionsPerSecond;
            return scaled >= FractionsPerSecond ? ulong.MaxValue : (ulong)scaled;
        }
    }

    /// <summary>A signed time span held as whole seconds (rounded down) and a 2^-64 s fraction.</summary>
    public struct PrecisionTimeSpan
    {
        private readonly long _seconds;
        private readonly ulong _fraction;

        private PrecisionTimeSpan(long seconds, ulong fraction)
        {
            _seconds = seconds;
            _fraction = fraction;
        }

        internal long WholeSeconds
        {
            get { return _seconds; }
        }

        internal ulong Fraction
        {
            get { return _fraction; }
        }

        public double TotalSeconds
        {
            get { return _seconds + _fraction / PrecisionDateTime.FractionsPerSecond; }
        }

        public static PrecisionTimeSpan FromSeconds(double seconds)
        {
            double whole = Math.Floor(seconds);
            return new PrecisionTimeSpan((long)whole, PrecisionDateTime.ToFraction(seconds - whole));
        }
    }
}
