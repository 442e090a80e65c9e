// Stand-in for the GNSS engine's raw-data reader: turns a SiRF binary rover file or a RINEX 2
// observation file into the post-processing file the engine reads. That file is text, one record
// to a line, fields split by single spaces, numbers in the invariant culture: the header lines
// "MMOPP 1", "FORMAT SIRF" or "FORMAT RINEX", "STATION name" and "POSITION x y z" (Earth-centred
// metres), then one "EPOCH week seconds x y z dop sats" line per epoch (GPS week and seconds of
// week, the fix, its dop and satellite count; a RINEX epoch has the header position and dop 0).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GNSS;

namespace GppProxy
{
    /// <summary>
    /// What the reader learnt from a raw file: station name (RINEX MARKER NAME), position (rover:
    /// the mean of its fixes; reference: APPROX POSITION XYZ), first and last epoch in GPS time,
    /// number of epochs.
    /// </summary>
    public class RawDataSummary
    {
        public string StationName = "";
        public Position Position = Position.UnknownPosition;
        public GpsTime FirstEpoch;
        public GpsTime LastEpoch;
        public int Epochs;
    }

    public static class RawDataReader
    {
        public enum Format { Unknown, SIRF, RINEX }

        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// SiRF binary starts with the frame start A0 A2; a RINEX 2 observation file with "RINEX
        /// VERSION / TYPE", version 2 and type O.
        /// </summary>
        public static Format GetFormat(string path)
        {
            byte[] head = new byte[256];
            int count;
            try
            {
                using (FileStream file = File.OpenRead(path))
                    count = file.Read(head, 0, head.Length);
            }
            catch (Exception)
            {
                return Format.Unknown;
            }
            if (head[0] == 0xA0 && head[1] == 0xA2)
                return Format.SIRF;
            string line = Encoding.ASCII.GetString(head, 0, count).Split('\n')[0].TrimEnd('\r');
            return line.Length > 60 && line.Substring(60).Trim() == "RINEX VERSION / TYPE" && line.Substring(0, 9).Trim().StartsWith("2") && line[20] == 'O'
                ? Format.RINEX : Format.Unknown;
        }

        /// <summary>
        /// Reads the raw file and writes its post-processing file; progress gets the percentage
        /// read. Throws InvalidDataException for a file without epochs (any other format too).
        /// </summary>
        public static RawDataSummary Convert(string rawFilePath, string postProcessingFilePath, Action<int> progress)
        {
            RawDataSummary summary = new RawDataSummary();
            Format format = GetFormat(rawFilePath);
            List<string> lines = new List<string>();
            if (format == Format.SIRF)
                ReadSirf(rawFilePath, summary, lines, progress);
            else if (format == Format.RINEX)
                ReadRinex(rawFilePath, summary, lines, progress);
            if (summary.Epochs == 0)
                throw new InvalidDataException("No SiRF or RINEX 2 epochs.");
            lines.InsertRange(0, new[] { "MMOPP 1", "FORMAT " + format, "STATION " + summary.StationName,
                string.Format(inv, "POSITION {0:R} {1:R} {2:R}", summary.Position.x, summary.Position.y, summary.Position.z) });
            File.WriteAllLines(postProcessingFilePath, lines);
            return summary;
        }

        static void AddEpoch(RawDataSummary summary, List<string> lines, GpsTime time, Position position, double dop, int satellites)
        {
            if (summary.Epochs++ == 0)
                summary.FirstEpoch = time;
            summary.LastEpoch = time;
            lines.Add(string.Format(inv, "EPOCH {0} {1:R} {2:R} {3:R} {4:R} {5:R} {6}", time.Week, time.Time, position.x, position.y, position.z, dop, satellites));
        }

        /// <summary>
        /// Frames: A0 A2, length (15 bits), payload, checksum (15-bit sum of the payload), B0 B3;
        /// after a damaged frame the next start is searched from the following byte. Each message 2
        /// (Measure Navigation Data Out) with a solution is an epoch. Its payload offsets: 1, 5, 9
        /// X, Y, Z (signed 32-bit metres); 19 mode 1 (bits 0-2: 0 = no solution); 20 HDOP x5; 22
        /// week; 24 time of week in 1/100 s; 28 satellites used.
        /// </summary>
        static void ReadSirf(string path, RawDataSummary summary, List<string> lines, Action<int> progress)
        {
            byte[] data = File.ReadAllBytes(path);
            double x = 0, y = 0, z = 0;
            for (int i = 0; i + 8 <= data.Length; )
            {
                int length = (data[i + 2] << 8 | data[i + 3]) & 0x7FFF, p = i + 4, end = p + length;
                if (data[i] != 0xA0 || data[i + 1] != 0xA2 || end + 4 > data.Length || data[end + 2] != 0xB0 || data[end + 3] != 0xB3
                    || (Sum(data, p, length) & 0x7FFF) != (data[end] << 8 | data[end + 1]))
                {
                    i++;
                    continue;
                }
                if (data[p] == 2 && length >= 41 && (data[p + 19] & 7) != 0)
                {
                    Position position = new Position(Int(data, p + 1, 4), Int(data, p + 5, 4), Int(data, p + 9, 4));
                    AddEpoch(summary, lines, new GpsTime((ushort)Int(data, p + 22, 2), (uint)Int(data, p + 24, 4) / 100.0), position, data[p + 20] / 5.0, data[p + 28]);
                    x += position.x;
                    y += position.y;
                    z += position.z;
                }
                i = end + 4;
                progress((int)(100L * i / data.Length));
            }
            summary.Position = new Position(x / summary.Epochs, y / summary.Epochs, z / summary.Epochs);
        }

        static int Sum(byte[] data, int offset, int count)
        {
            int sum = 0;
            for (int k = offset; k < offset + count; k++)
                sum += data[k];
            return sum;
        }

        /// <summary>
        /// A big-endian integer of 2 or 4 bytes.
        /// </summary>
        static int Int(byte[] data, int offset, int bytes)
        {
            int value = 0;
            for (int k = 0; k < bytes; k++)
                value = value << 8 | data[offset + k];
            return value;
        }

        /// <summary>
        /// Reads the header (MARKER NAME, APPROX POSITION XYZ, # / TYPES OF OBSERV) up to END OF
        /// HEADER, then the epoch records "yy mm dd hh mm ss.sssssss  flag nsat" with 12
        /// satellites to a line, each satellite followed by its observation lines (5 types to a
        /// line). Flags 0 and 1 are epochs; 2 to 5 are followed by nsat header lines and 6 by
        /// cycle-slip records, which are skipped.
        /// </summary>
        static void ReadRinex(string path, RawDataSummary summary, List<string> lines, Action<int> progress)
        {
            using (StreamReader reader = new StreamReader(path, Encoding.ASCII))
            {
                int obsTypes = 0;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string label = line.Length > 60 ? line.Substring(60).Trim() : "";
                    if (label == "MARKER NAME")
                        summary.StationName = line.Substring(0, 60).Trim();
                    else if (label == "APPROX POSITION XYZ")
                        summary.Position = new Position(Number(line, 0, 14), Number(line, 14, 14), Number(line, 28, 14));
                    else if (label == "# / TYPES OF OBSERV" && obsTypes == 0)
                        obsTypes = (int)Number(line, 0, 6);
                    else if (label == "END OF HEADER")
                        break;
                }
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    int flag = (int)Number(line, 28, 1), count = (int)Number(line, 29, 3);
                    int skip = flag >= 2 && flag <= 5 ? count : (count - 1) / 12 + count * ((obsTypes + 4) / 5);
                    if (flag <= 1)
                    {
                        int year = (int)Number(line, 1, 2);
                        DateTime time = new DateTime(year < 80 ? 2000 + year : 1900 + year, (int)Number(line, 4, 2), (int)Number(line, 7, 2),
                            (int)Number(line, 10, 2), (int)Number(line, 13, 2), 0).AddSeconds(Number(line, 15, 11));
                        double seconds = (time - new DateTime(1980, 1, 6)).Ticks / 1e7;
                        int week = (int)Math.Floor(seconds / 604800);
                        AddEpoch(summary, lines, new GpsTime((ushort)week, seconds - week * 604800.0), summary.Position, 0, count);
                    }
                    for (int k = 0; k < skip; k++)
                        reader.ReadLine();
                    progress((int)(100 * reader.BaseStream.Position / reader.BaseStream.Length));
                }
            }
        }

        /// <summary>
        /// The number in the given columns of a fixed-format line; blank or missing columns are 0.
        /// </summary>
        static double Number(string line, int start, int length)
        {
            string text = start < line.Length ? line.Substring(start, Math.Min(length, line.Length - start)).Trim() : "";
            return text.Length == 0 ? 0 : double.Parse(text, inv);
        }
    }
}
