// Stand-in for the GNSS engine's raw-data reader: turns a SiRF binary rover file or a RINEX 2
// observation file into the post-processing file the engine reads (/work/notes/PPFILE.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GNSS;

namespace GppProxy
{
    /// <summary>
    /// What the reader learnt from a raw file: its format, station name (RINEX MARKER NAME, empty
    /// for SiRF), position (rover: the mean of its fixes; reference: APPROX POSITION XYZ), the
    /// first and last epoch in GPS time and the number of epochs.
    /// </summary>
    public class RawDataSummary
    {
        public RawDataReader.Format Format;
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
        static readonly DateTime gpsEpoch = new DateTime(1980, 1, 6);

        // SiRF message 2 (Measure Navigation Data Out): byte offsets in the payload, after the
        // message id at 0. X, Y, Z: signed 32-bit metres; 13-18 velocities; 19 mode 1 (bits 0-2:
        // 0 = no solution); 20 HDOP x5; 21 mode 2; 22 week; 24 time of week in 1/100 s; 28
        // satellites used; 29-40 channel PRNs.
        const int sirfX = 1, sirfY = 5, sirfZ = 9, sirfMode1 = 19, sirfHdop = 20, sirfWeek = 22, sirfTow = 24, sirfSats = 28, sirfMessage2Length = 41;

        /// <summary>
        /// Recognises a file by its content: SiRF binary starts with the frame start A0 A2; a RINEX
        /// 2 observation file starts with "RINEX VERSION / TYPE", version 2 and type O.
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
            if (count >= 2 && head[0] == 0xA0 && head[1] == 0xA2)
                return Format.SIRF;
            string line = Encoding.ASCII.GetString(head, 0, count).Split('\n')[0].TrimEnd('\r');
            if (line.Length > 60 && line.Substring(60).Trim() == "RINEX VERSION / TYPE" && line.Substring(0, 9).Trim().StartsWith("2") && line[20] == 'O')
                return Format.RINEX;
            return Format.Unknown;
        }

        /// <summary>
        /// Reads the raw file and writes its post-processing file; progress gets the percentage
        /// read. Throws InvalidDataException for an unknown format or a file without epochs, and
        /// the IO exceptions of reading and writing.
        /// </summary>
        public static RawDataSummary Convert(string rawFilePath, string postProcessingFilePath, Action<int> progress)
        {
            RawDataSummary summary = new RawDataSummary();
            summary.Format = GetFormat(rawFilePath);
            List<string> epochs = new List<string>();
            if (summary.Format == Format.SIRF)
                ReadSirf(rawFilePath, summary, epochs, progress);
            else if (summary.Format == Format.RINEX)
                ReadRinex(rawFilePath, summary, epochs, progress);
            else
                throw new InvalidDataException("Neither SiRF binary nor RINEX 2 observation data.");
            if (summary.Epochs == 0)
                throw new InvalidDataException("The file holds no epochs.");

            using (StreamWriter writer = new StreamWriter(postProcessingFilePath))
            {
                writer.WriteLine("MMOPP 1");
                writer.WriteLine("FORMAT " + summary.Format);
                writer.WriteLine("STATION " + summary.StationName);
                writer.WriteLine(string.Format(inv, "POSITION {0:R} {1:R} {2:R}", summary.Position.x, summary.Position.y, summary.Position.z));
                foreach (string epoch in epochs)
                    writer.WriteLine(epoch);
            }
            return summary;
        }

        static void AddEpoch(RawDataSummary summary, List<string> epochs, GpsTime time, Position position, double dop, int satellites)
        {
            if (summary.Epochs++ == 0)
                summary.FirstEpoch = time;
            summary.LastEpoch = time;
            epochs.Add(string.Format(inv, "EPOCH {0} {1:R} {2:R} {3:R} {4:R} {5:R} {6}", time.Week, time.Time, position.x, position.y, position.z, dop, satellites));
        }

        /// <summary>
        /// Walks the frames A0 A2, length (15 bits), payload, checksum (15-bit sum of the payload
        /// bytes), B0 B3; a damaged frame is skipped by searching the next start from the byte
        /// after it. Each message 2 with a solution is an epoch; the position is their mean.
        /// </summary>
        static void ReadSirf(string path, RawDataSummary summary, List<string> epochs, Action<int> progress)
        {
            byte[] data = File.ReadAllBytes(path);
            double sumX = 0, sumY = 0, sumZ = 0;
            int lastPercent = -1;
            for (int i = 0; i + 8 <= data.Length; )
            {
                int length = (data[i + 2] << 8 | data[i + 3]) & 0x7FFF;
                int end = i + 4 + length;
                if (data[i] != 0xA0 || data[i + 1] != 0xA2 || end + 4 > data.Length || data[end + 2] != 0xB0 || data[end + 3] != 0xB3)
                {
                    i++;
                    continue;
                }
                int sum = 0;
                for (int k = i + 4; k < end; k++)
                    sum += data[k];
                if ((sum & 0x7FFF) != (data[end] << 8 | data[end + 1]))
                {
                    i++;
                    continue;
                }
                int p = i + 4;
                if (data[p] == 2 && length >= sirfMessage2Length && (data[p + sirfMode1] & 7) != 0)
                {
                    Position position = new Position(Int(data, p + sirfX, 4), Int(data, p + sirfY, 4), Int(data, p + sirfZ, 4));
                    GpsTime time = new GpsTime((ushort)Int(data, p + sirfWeek, 2), (uint)Int(data, p + sirfTow, 4) / 100.0);
                    AddEpoch(summary, epochs, time, position, data[p + sirfHdop] / 5.0, data[p + sirfSats]);
                    sumX += position.x;
                    sumY += position.y;
                    sumZ += position.z;
                }
                i = end + 4;
                int percent = (int)(100L * i / data.Length);
                if (percent != lastPercent && progress != null)
                    progress(lastPercent = percent);
            }
            if (summary.Epochs > 0)
                summary.Position = new Position(sumX / summary.Epochs, sumY / summary.Epochs, sumZ / summary.Epochs);
        }

        /// <summary>
        /// A big-endian signed integer of 2 or 4 bytes.
        /// </summary>
        static int Int(byte[] data, int offset, int bytes)
        {
            int value = 0;
            for (int k = 0; k < bytes; k++)
                value = value << 8 | data[offset + k];
            return bytes == 2 ? (short)value : value;
        }

        /// <summary>
        /// Reads the header (MARKER NAME, APPROX POSITION XYZ, # / TYPES OF OBSERV) up to END OF
        /// HEADER, then the epoch records "yy mm dd hh mm ss.sssssss  flag nsat" with 12
        /// satellites to a line, each satellite followed by its observation lines (5 types to a
        /// line). Flags 0 and 1 are epochs; 2 to 5 are followed by nsat header lines and 6 by
        /// cycle-slip records, which are skipped.
        /// </summary>
        static void ReadRinex(string path, RawDataSummary summary, List<string> epochs, Action<int> progress)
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
                int linesPerSatellite = (obsTypes + 4) / 5;
                long length = Math.Max(1, reader.BaseStream.Length);
                int lastPercent = -1;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    int flag = (int)Number(line, 28, 1);
                    int count = (int)Number(line, 29, 3);
                    int skip = flag >= 2 && flag <= 5 ? count : (count - 1) / 12 + count * linesPerSatellite;
                    if (flag <= 1)
                    {
                        int year = (int)Number(line, 1, 2);
                        DateTime time = new DateTime(year < 80 ? 2000 + year : 1900 + year, (int)Number(line, 4, 2), (int)Number(line, 7, 2),
                            (int)Number(line, 10, 2), (int)Number(line, 13, 2), 0).AddSeconds(Number(line, 15, 11));
                        double seconds = (time - gpsEpoch).Ticks / 1e7;
                        int week = (int)Math.Floor(seconds / 604800);
                        AddEpoch(summary, epochs, new GpsTime((ushort)week, seconds - week * 604800.0), summary.Position, 0, count);
                    }
                    for (int k = 0; k < skip && reader.ReadLine() != null; k++)
                    {
                    }
                    int percent = (int)(100L * reader.BaseStream.Position / length);
                    if (percent != lastPercent && progress != null)
                        progress(lastPercent = percent);
                }
            }
        }

        /// <summary>
        /// The number in the given columns of a fixed-format line; blank or missing columns are 0.
        /// </summary>
        static double Number(string line, int start, int length)
        {
            if (start >= line.Length)
                return 0;
            string text = line.Substring(start, Math.Min(length, line.Length - start)).Trim();
            return text.Length == 0 ? 0 : double.Parse(text, inv);
        }
    }
}
