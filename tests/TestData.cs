using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GNSS;

namespace MMO.Tests
{
    /// <summary>
    /// Writes small raw-data files for tests: SiRF binary rover files, their .crw event files and
    /// RINEX 2 observation files.
    /// </summary>
    static class TestData
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// A SiRF binary file with one message 2 (Measure Navigation Data Out) frame per fix:
        /// ECEF X, Y, Z in metres, HDOP, satellites used.
        /// </summary>
        public static void WriteSirf(string path, IEnumerable<(GpsTime time, double x, double y, double z, double hdop, int sats)> fixes)
        {
            using (var file = File.Create(path))
                foreach (var fix in fixes)
                {
                    var payload = new List<byte> { 2 };
                    payload.AddRange(BigEndian((int)Math.Round(fix.x), 4).Concat(BigEndian((int)Math.Round(fix.y), 4)).Concat(BigEndian((int)Math.Round(fix.z), 4)));
                    payload.AddRange(new byte[6]);                                   // velocities
                    payload.Add(4);                                                  // mode 1: >3 satellites
                    payload.Add((byte)Math.Round(fix.hdop * 5));
                    payload.Add(0);                                                  // mode 2
                    payload.AddRange(BigEndian(fix.time.Week, 2).Concat(BigEndian((long)Math.Round(fix.time.Time * 100), 4)));
                    payload.Add((byte)fix.sats);
                    payload.AddRange(Enumerable.Range(1, 12).Select(prn => (byte)(prn <= fix.sats ? prn : 0)));
                    byte[] frame = SirfFrame(payload.ToArray());
                    file.Write(frame, 0, frame.Length);
                }
        }

        /// <summary>
        /// One SiRF frame: A0 A2, payload length, payload, 15-bit checksum, B0 B3.
        /// </summary>
        public static byte[] SirfFrame(byte[] payload)
        {
            int sum = payload.Sum(b => b) & 0x7FFF;
            return new byte[] { 0xA0, 0xA2 }.Concat(BigEndian(payload.Length, 2)).Concat(payload)
                .Concat(BigEndian(sum, 2)).Concat(new byte[] { 0xB0, 0xB3 }).ToArray();
        }

        static IEnumerable<byte> BigEndian(long value, int bytes)
        {
            for (int i = bytes - 1; i >= 0; i--)
                yield return (byte)(value >> (8 * i));
        }

        /// <summary>
        /// An event file: one line "week,seconds,X,Y,Z[,averaging,verticalOffset,horizontalOffset,
        /// bearing]" per event; values are X, Y, Z in the map's coordinates, then the optional ones.
        /// </summary>
        public static void WriteEvents(string path, params (GpsTime time, double[] values)[] events)
        {
            File.WriteAllLines(path, events.Select(e => string.Join(",",
                new[] { e.time.Week.ToString(inv), e.time.Time.ToString("R", inv) }.Concat(e.values.Select(v => v.ToString("R", inv))))));
        }

        /// <summary>
        /// A RINEX 2.11 GPS observation file: epochs from start (GPS time) at the interval, each
        /// listing the satellites (e.g. "G05") with obsTypes (at most 9) observations, 5 to a line,
        /// per satellite.
        /// </summary>
        public static void WriteRinex(string path, string marker, Position approx, GpsTime start, double interval, int epochs, string[] sats, int obsTypes = 1)
        {
            DateTime first = new DateTime(1980, 1, 6).AddSeconds(start.Week * 604800.0 + start.Time);
            var lines = new List<string>
            {
                Label("     2.11           OBSERVATION DATA    G (GPS)", "RINEX VERSION / TYPE"),
                Label(marker, "MARKER NAME"),
                Label(string.Format(inv, "{0,14:F4}{1,14:F4}{2,14:F4}", approx.x, approx.y, approx.z), "APPROX POSITION XYZ"),
                Label(string.Format(inv, "{0,6}", obsTypes) + string.Concat(Enumerable.Range(1, Math.Min(obsTypes, 9)).Select(i => "    L" + i)), "# / TYPES OF OBSERV"),
                Label(string.Format(inv, "{0,6}{1,6}{2,6}{3,6}{4,6}{5,13:F7}     GPS", first.Year, first.Month, first.Day, first.Hour, first.Minute, first.Second + first.Millisecond / 1000.0), "TIME OF FIRST OBS"),
                Label("", "END OF HEADER"),
            };
            for (int e = 0; e < epochs; e++)
            {
                DateTime t = first.AddSeconds(e * interval);
                string list = string.Concat(sats);
                lines.Add(string.Format(inv, " {0:00}{1,3}{2,3}{3,3}{4,3}{5,11:F7}  0{6,3}", t.Year % 100, t.Month, t.Day, t.Hour, t.Minute, t.Second + t.Millisecond / 1000.0, sats.Length) + list.Substring(0, Math.Min(36, list.Length)));
                for (int i = 36; i < list.Length; i += 36)
                    lines.Add(new string(' ', 32) + list.Substring(i, Math.Min(36, list.Length - i)));
                foreach (string sat in sats)
                    for (int k = 0; k < obsTypes; k += 5)
                        lines.Add(string.Concat(Enumerable.Range(k, Math.Min(5, obsTypes - k)).Select(i => string.Format(inv, "{0,14:F3}  ", 20000000.0 + e + i))));
            }
            File.WriteAllLines(path, lines);
        }

        static string Label(string text, string label)
        {
            return text.PadRight(60) + label;
        }
    }
}
