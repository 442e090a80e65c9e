using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GNSS;

namespace MMO.Tests
{
    /// <summary>
    /// Writes small raw-data files: SiRF binary rovers, their .crw event files, RINEX 2
    /// observation files.
    /// </summary>
    static class TestData
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// One SiRF message 2 frame per fix (X, Y, Z in metres, HDOP, satellites used).
        /// </summary>
        public static void WriteSirf(string path, IEnumerable<(GpsTime time, double x, double y, double z, double hdop, int sats)> fixes)
        {
            File.WriteAllBytes(path, fixes.SelectMany(fix => SirfFrame(new byte[] { 2 }
                .Concat(new[] { fix.x, fix.y, fix.z }.SelectMany(v => BigEndian((long)Math.Round(v), 4)))
                .Concat(new byte[6])                                                // velocities
                .Concat(new byte[] { 4, (byte)Math.Round(fix.hdop * 5), 0 })        // mode 1 (>3 satellites), HDOP, mode 2
                .Concat(BigEndian(fix.time.Week, 2)).Concat(BigEndian((long)Math.Round(fix.time.Time * 100), 4))
                .Concat(new[] { (byte)fix.sats }).Concat(Enumerable.Range(1, 12).Select(prn => (byte)(prn <= fix.sats ? prn : 0)))
                .ToArray())).ToArray());
        }

        /// <summary>
        /// A0 A2, payload length, payload, 15-bit checksum, B0 B3.
        /// </summary>
        static byte[] SirfFrame(byte[] payload)
        {
            return new byte[] { 0xA0, 0xA2 }.Concat(BigEndian(payload.Length, 2)).Concat(payload)
                .Concat(BigEndian(payload.Sum(b => b) & 0x7FFF, 2)).Concat(new byte[] { 0xB0, 0xB3 }).ToArray();
        }

        static IEnumerable<byte> BigEndian(long value, int bytes)
        {
            for (int i = bytes - 1; i >= 0; i--)
                yield return (byte)(value >> (8 * i));
        }

        /// <summary>
        /// One line "week,seconds,X,Y,Z[,averaging,verticalOffset,horizontalOffset,bearing]" per
        /// event, values in the map's coordinates.
        /// </summary>
        public static void WriteEvents(string path, params (GpsTime time, double[] values)[] events)
        {
            File.WriteAllLines(path, events.Select(e => string.Join(",",
                new[] { e.time.Week.ToString(inv), e.time.Time.ToString("R", inv) }.Concat(e.values.Select(v => v.ToString("R", inv))))));
        }

        /// <summary>
        /// Epochs from start (GPS time) at the interval, each listing the satellites (e.g. "G05"),
        /// with obsTypes (at most 9) observations, 5 to a line, per satellite.
        /// </summary>
        public static void WriteRinex(string path, string marker, Position approx, GpsTime start, double interval, int epochs, string[] sats, int obsTypes = 1)
        {
            DateTime first = new DateTime(1980, 1, 6).AddSeconds(start.Week * 604800.0 + start.Time);
            string list = string.Concat(sats);
            List<string> lines = new List<string>
            {
                "     2.11           OBSERVATION DATA    G (GPS)".PadRight(60) + "RINEX VERSION / TYPE",
                marker.PadRight(60) + "MARKER NAME",
                string.Format(inv, "{0,14:F4}{1,14:F4}{2,14:F4}", approx.x, approx.y, approx.z).PadRight(60) + "APPROX POSITION XYZ",
                (obsTypes.ToString().PadLeft(6) + string.Concat(Enumerable.Range(1, obsTypes).Select(i => "    L" + i))).PadRight(60) + "# / TYPES OF OBSERV",
                new string(' ', 60) + "END OF HEADER",
            };
            for (int e = 0; e < epochs; e++)
            {
                DateTime t = first.AddSeconds(e * interval);
                lines.Add(string.Format(inv, " {0:yy} {0,2:%M} {0,2:%d} {0,2:%H} {0,2:%m}{1,11:F7}  0{2,3}", t, t.Second + t.Millisecond / 1000.0, sats.Length) + list.Substring(0, Math.Min(36, list.Length)));
                for (int i = 36; i < list.Length; i += 36)
                    lines.Add(new string(' ', 32) + list.Substring(i, Math.Min(36, list.Length - i)));
                foreach (string sat in sats)
                    for (int k = 0; k < obsTypes; k += 5)
                        lines.Add(string.Concat(Enumerable.Range(k, Math.Min(5, obsTypes - k)).Select(i => string.Format(inv, "{0,14:F3}  ", 20000000.0 + e + i))));
            }
            File.WriteAllLines(path, lines);
        }
    }
}
