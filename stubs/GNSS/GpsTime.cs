// Stand-in for the GNSS toolkit's GPS time type: GPS week and seconds of week, converted to and
// from UTC with the leap seconds announced since the GPS epoch.
using System;

namespace GNSS
{
    public class GpsTime
    {
        static readonly DateTime gpsEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);
        const double secondsPerWeek = 604800.0;

        // UTC dates from which one more leap second separates GPS time from UTC.
        static readonly DateTime[] leapSeconds = {
            new DateTime(1981, 7, 1), new DateTime(1982, 7, 1), new DateTime(1983, 7, 1), new DateTime(1985, 7, 1),
            new DateTime(1988, 1, 1), new DateTime(1990, 1, 1), new DateTime(1991, 1, 1), new DateTime(1992, 7, 1),
            new DateTime(1993, 7, 1), new DateTime(1994, 7, 1), new DateTime(1996, 1, 1), new DateTime(1997, 7, 1),
            new DateTime(1999, 1, 1), new DateTime(2006, 1, 1), new DateTime(2009, 1, 1), new DateTime(2012, 7, 1),
            new DateTime(2015, 7, 1), new DateTime(2017, 1, 1) };

        private ushort week;
        private double time;

        /// <summary>
        /// A local time is turned into UTC first; an unspecified kind is taken as UTC.
        /// </summary>
        public GpsTime(DateTime utcTime)
        {
            if (utcTime.Kind == DateTimeKind.Local)
                utcTime = utcTime.ToUniversalTime();
            double seconds = (utcTime - gpsEpoch).Ticks / 1e7 + LeapSecondsAt(utcTime);
            week = (ushort)Math.Floor(seconds / secondsPerWeek);
            time = seconds - week * secondsPerWeek;
        }

        public GpsTime(ushort week, double seconds)
        {
            this.week = week;
            this.time = seconds;
        }

        public ushort Week { get { return week; } }

        /// <summary>
        /// Seconds of the GPS week.
        /// </summary>
        public double Time { get { return time; } }

        public static implicit operator DateTime(GpsTime gpsTime)
        {
            DateTime gps = gpsEpoch.AddTicks((long)Math.Round((gpsTime.week * secondsPerWeek + gpsTime.time) * 1e7));
            // The leap seconds are counted at the UTC instant, found from the GPS instant less the
            // count that applies just before it.
            return gps.AddSeconds(-LeapSecondsAt(gps.AddSeconds(-LeapSecondsAt(gps))));
        }

        static int LeapSecondsAt(DateTime utcTime)
        {
            int count = 0;
            foreach (DateTime date in leapSeconds)
                if (utcTime >= date)
                    count++;
            return count;
        }
    }
}
