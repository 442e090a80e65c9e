// Stand-in for the commercial GNSS baseline post-processing engine. It does no carrier-phase
// processing: it reads the two post-processing files (format in notes/PPFILE.md) and averages
// the rover's own fixes over each stretch where the rover stood still, inside the processing
// window and the span the reference file covers. The vector is drawn from the base coordinate
// given by SetBaseSiteCoord to that mean.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GppProxy
{
    public enum MDGpsRcvr { MDGR_Reference, MDGR_Rover }

    /// <summary>
    /// Observation settings of one receiver session; the caller fills the five fields one by one
    /// and passes the struct by reference.
    /// </summary>
    public struct MDGPSObsInfo
    {
        public int SiteId;
        public bool IsMoving;
        public int Week;
        public double SecOfWeek;
        public double AntHeight;
    }

    /// <summary>
    /// One solution: the mean rover position (WGS 84 Earth-centred, metres), its standard
    /// deviations and correlation coefficients, the delta from the base coordinate, the mean dop,
    /// the middle of the stretch (GPS week and seconds), half the stretch duration as Span, the
    /// epoch count and the fewest satellites seen in the stretch.
    /// </summary>
    public struct MDGPSSolution
    {
        public double X, Y, Z;
        public double ErrorX, ErrorY, ErrorZ;
        public double CorrelXY, CorrelXZ, CorrelYZ;
        public double DeltaX, DeltaY, DeltaZ;
        public double PDOP;
        public int Week;
        public double SecOfWeek;
        public double Span;
        public int Epoch;
        public int Sats;
    }

    public class MDGPSProcess : IDisposable
    {
        /// <summary>
        /// A fix farther than this from the mean of the stretch so far ends the stretch.
        /// </summary>
        private const double StillRadius = 2.0;

        /// <summary>
        /// Fewest epochs a still stretch needs to give a solution.
        /// </summary>
        private const int MinimumEpochs = 2;

        // Completion codes: negative while running, 0 on success, else one of the failures below.
        private const int CodeRunning = -1;
        private const int CodeSuccess = 0;
        public const int CodeCannotReadReference = 1;
        public const int CodeCannotReadRover = 2;
        public const int CodeNoCommonEpochs = 3;

        const double secondsPerWeek = 604800.0;
        // Tolerance on time comparisons: the window comes through UTC DateTimes and back.
        const double timeTolerance = 0.001;

        private string programPath = "";
        private readonly string[] rawFilePaths = new string[2];
        private readonly List<MDGPSObsInfo>[] sessions = { new List<MDGPSObsInfo>(), new List<MDGPSObsInfo>() };
        private readonly Dictionary<int, double[]> knownSites = new Dictionary<int, double[]>();
        private double baseX, baseY, baseZ;
        private double startTime = double.MinValue, stopTime = double.MaxValue;

        private Thread thread;
        private volatile int status;
        private volatile int completCode = CodeRunning;
        private readonly Queue<MDGPSSolution> solutions = new Queue<MDGPSSolution>();

        /// <summary>
        /// One EPOCH record: absolute GPS seconds, position, dop and satellites.
        /// </summary>
        private struct Epoch
        {
            public double Time, X, Y, Z, Dop;
            public int Sats;
        }

        /// <summary>
        /// The engine's settings folder; the stand-in has no settings and only keeps it.
        /// </summary>
        public void SetProgramPath(string path)
        {
            programPath = path;
        }

        public void SetRawFilePath(MDGpsRcvr receiver, string path)
        {
            rawFilePaths[(int)receiver] = path;
        }

        /// <summary>
        /// Keeps each session given for the receiver (sessions are not used by the averaging).
        /// </summary>
        public void SetObsInfo(MDGpsRcvr receiver, ref MDGPSObsInfo obsInfo)
        {
            sessions[(int)receiver].Add(obsInfo);
        }

        /// <summary>
        /// The base coordinate the deltas are measured from.
        /// </summary>
        public void SetBaseSiteCoord(double x, double y, double z)
        {
            baseX = x;
            baseY = y;
            baseZ = z;
        }

        /// <summary>
        /// Keeps the coordinate of a known site (the averaging does not use it).
        /// </summary>
        public void SetKnownSiteCoord(int siteId, double x, double y, double z)
        {
            knownSites[siteId] = new double[] { x, y, z };
        }

        public void SetStartTime(int week, double secondsOfWeek)
        {
            startTime = week * secondsPerWeek + secondsOfWeek;
        }

        public void SetStopTime(int week, double secondsOfWeek)
        {
            stopTime = week * secondsPerWeek + secondsOfWeek;
        }

        /// <summary>
        /// Starts the processing on a background thread; GetCompletCode stays negative until it
        /// ends.
        /// </summary>
        public void StartAsync()
        {
            status = 0;
            completCode = CodeRunning;
            lock (solutions)
                solutions.Clear();
            thread = new Thread(Process);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Progress in percent.
        /// </summary>
        public int GetStatus()
        {
            return status;
        }

        /// <summary>
        /// Negative while running, 0 on success, else one of the Code… failure values.
        /// </summary>
        public int GetCompletCode()
        {
            return completCode;
        }

        /// <summary>
        /// Hands out the next solution; false when none is left.
        /// </summary>
        public bool GetSolution(out MDGPSSolution solution)
        {
            lock (solutions)
            {
                if (solutions.Count > 0)
                {
                    solution = solutions.Dequeue();
                    return true;
                }
            }
            solution = new MDGPSSolution();
            return false;
        }

        public void Dispose()
        {
            if (thread != null)
                thread.Join();
            lock (solutions)
                solutions.Clear();
        }

        private void Process()
        {
            List<Epoch> reference = ReadFile(rawFilePaths[(int)MDGpsRcvr.MDGR_Reference]);
            if (reference == null)
            {
                Finish(CodeCannotReadReference);
                return;
            }
            status = 30;

            List<Epoch> rover = ReadFile(rawFilePaths[(int)MDGpsRcvr.MDGR_Rover]);
            if (rover == null)
            {
                Finish(CodeCannotReadRover);
                return;
            }
            status = 60;

            // Rover epochs in common: inside the processing window and the reference's span.
            List<Epoch> common = new List<Epoch>();
            if (reference.Count > 0)
            {
                double first = Math.Max(startTime, reference[0].Time) - timeTolerance;
                double last = Math.Min(stopTime, reference[reference.Count - 1].Time) + timeTolerance;
                foreach (Epoch epoch in rover)
                    if (epoch.Time >= first && epoch.Time <= last)
                        common.Add(epoch);
            }
            if (common.Count == 0)
            {
                Finish(CodeNoCommonEpochs);
                return;
            }

            // A stretch grows while each next fix lies within StillRadius of the mean of the
            // stretch so far; a farther fix ends it and starts the next one.
            int start = 0;
            double sumX = 0, sumY = 0, sumZ = 0;
            for (int i = 0; i < common.Count; i++)
            {
                int n = i - start;
                if (n > 0 && Distance(common[i], sumX / n, sumY / n, sumZ / n) > StillRadius)
                {
                    if (n >= MinimumEpochs)
                        AddSolution(common.GetRange(start, n));
                    start = i;
                    sumX = sumY = sumZ = 0;
                }
                sumX += common[i].X;
                sumY += common[i].Y;
                sumZ += common[i].Z;
                status = 60 + 39 * (i + 1) / common.Count;
            }
            if (common.Count - start >= MinimumEpochs)
                AddSolution(common.GetRange(start, common.Count - start));
            Finish(CodeSuccess);
        }

        private void Finish(int code)
        {
            status = 100;
            completCode = code;
        }

        private static double Distance(Epoch epoch, double x, double y, double z)
        {
            double dx = epoch.X - x, dy = epoch.Y - y, dz = epoch.Z - z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// The solution of one still stretch: the mean, the population standard deviations and
        /// correlations of its fixes (0 when a deviation is 0), the mean dop and fewest satellites.
        /// </summary>
        private void AddSolution(List<Epoch> stretch)
        {
            int n = stretch.Count;
            double mx = 0, my = 0, mz = 0, dop = 0;
            int sats = int.MaxValue;
            foreach (Epoch e in stretch)
            {
                mx += e.X / n;
                my += e.Y / n;
                mz += e.Z / n;
                dop += e.Dop / n;
                sats = Math.Min(sats, e.Sats);
            }
            double cxx = 0, cyy = 0, czz = 0, cxy = 0, cxz = 0, cyz = 0;
            foreach (Epoch e in stretch)
            {
                double dx = e.X - mx, dy = e.Y - my, dz = e.Z - mz;
                cxx += dx * dx / n;
                cyy += dy * dy / n;
                czz += dz * dz / n;
                cxy += dx * dy / n;
                cxz += dx * dz / n;
                cyz += dy * dz / n;
            }

            MDGPSSolution solution = new MDGPSSolution();
            solution.X = mx;
            solution.Y = my;
            solution.Z = mz;
            solution.ErrorX = Math.Sqrt(cxx);
            solution.ErrorY = Math.Sqrt(cyy);
            solution.ErrorZ = Math.Sqrt(czz);
            solution.CorrelXY = Correlation(cxy, cxx, cyy);
            solution.CorrelXZ = Correlation(cxz, cxx, czz);
            solution.CorrelYZ = Correlation(cyz, cyy, czz);
            solution.DeltaX = mx - baseX;
            solution.DeltaY = my - baseY;
            solution.DeltaZ = mz - baseZ;
            solution.PDOP = dop;
            solution.Epoch = n;
            solution.Sats = sats;

            double first = stretch[0].Time, last = stretch[n - 1].Time;
            double middle = (first + last) / 2;
            solution.Week = (int)Math.Floor(middle / secondsPerWeek);
            solution.SecOfWeek = middle - solution.Week * secondsPerWeek;
            solution.Span = (last - first) / 2;

            lock (solutions)
                solutions.Enqueue(solution);
        }

        private static double Correlation(double covariance, double variance1, double variance2)
        {
            double product = variance1 * variance2;
            return product > 0 ? covariance / Math.Sqrt(product) : 0;
        }

        /// <summary>
        /// The EPOCH records of a post-processing file, or null when it is missing or not in the
        /// format (no MMOPP header, or an EPOCH line that does not parse).
        /// </summary>
        private static List<Epoch> ReadFile(string path)
        {
            try
            {
                string[] lines = File.ReadAllLines(path);
                if (lines.Length == 0 || !lines[0].StartsWith("MMOPP "))
                    return null;
                List<Epoch> epochs = new List<Epoch>();
                foreach (string line in lines)
                {
                    string[] parts = line.Split(' ');
                    if (parts[0] != "EPOCH")
                        continue;
                    if (parts.Length != 8)
                        return null;
                    Epoch epoch = new Epoch();
                    epoch.Time = Parse(parts[1]) * secondsPerWeek + Parse(parts[2]);
                    epoch.X = Parse(parts[3]);
                    epoch.Y = Parse(parts[4]);
                    epoch.Z = Parse(parts[5]);
                    epoch.Dop = Parse(parts[6]);
                    epoch.Sats = int.Parse(parts[7], CultureInfo.InvariantCulture);
                    epochs.Add(epoch);
                }
                return epochs;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static double Parse(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
