// Stand-in for the commercial GNSS baseline post-processing engine. It does no carrier-phase
// processing: it reads the two post-processing files (format in RawDataReader.cs) and averages
// the rover's own fixes over each stretch where the rover stood still, inside the processing
// window and the span the reference file covers. The vector is drawn from the base coordinate
// given by SetBaseSiteCoord to that mean. It has no settings folder, and the observation
// sessions and known sites PostProcessing passes do not change its averages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GppProxy
{
    public enum MDGpsRcvr { MDGR_Reference, MDGR_Rover }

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
        // A fix farther than this (metres) from the mean of the stretch so far ends the stretch.
        const double StillRadius = 2.0;
        const int MinimumEpochs = 2;
        const double SecondsPerWeek = 604800.0;
        // Tolerance on time comparisons: the window comes through UTC DateTimes and back.
        const double TimeTolerance = 0.001;

        // Completion codes besides -1 (running) and 0 (success).
        public const int CodeCannotReadReference = 1;
        public const int CodeCannotReadRover = 2;
        public const int CodeNoCommonEpochs = 3;

        private readonly string[] rawFilePaths = new string[2];
        private double[] baseSite = new double[3];
        private double startTime = double.MinValue, stopTime = double.MaxValue;

        private Thread thread;
        private volatile int status;
        private volatile int completCode = -1;
        // Filled by the thread before completCode is set, read after.
        private readonly Queue<MDGPSSolution> solutions = new Queue<MDGPSSolution>();

        // The stand-in reads no settings, so the settings folder is not needed.
        public void SetProgramPath(string path)
        {
        }

        public void SetRawFilePath(MDGpsRcvr receiver, string path)
        {
            rawFilePaths[(int)receiver] = path;
        }

        // Sessions and antenna heights do not enter the averages of the rover's own fixes.
        public void SetObsInfo(MDGpsRcvr receiver, ref MDGPSObsInfo obsInfo)
        {
        }

        public void SetBaseSiteCoord(double x, double y, double z)
        {
            baseSite = new[] { x, y, z };
        }

        // The one known site PostProcessing gives is the base coordinate set above.
        public void SetKnownSiteCoord(int siteId, double x, double y, double z)
        {
        }

        public void SetStartTime(int week, double secondsOfWeek)
        {
            startTime = week * SecondsPerWeek + secondsOfWeek;
        }

        public void SetStopTime(int week, double secondsOfWeek)
        {
            stopTime = week * SecondsPerWeek + secondsOfWeek;
        }

        public void StartAsync()
        {
            thread = new Thread(Process) { IsBackground = true };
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

        public bool GetSolution(out MDGPSSolution solution)
        {
            bool any = solutions.Count > 0;
            solution = any ? solutions.Dequeue() : new MDGPSSolution();
            return any;
        }

        public void Dispose()
        {
            if (thread != null)
                thread.Join();
        }

        private void Process()
        {
            // An epoch is { absolute GPS seconds, X, Y, Z, dop, satellites }.
            List<double[]> reference = ReadFile(rawFilePaths[(int)MDGpsRcvr.MDGR_Reference]);
            List<double[]> rover = ReadFile(rawFilePaths[(int)MDGpsRcvr.MDGR_Rover]);
            status = 50;
            if (reference == null || rover == null)
            {
                Finish(reference == null ? CodeCannotReadReference : CodeCannotReadRover);
                return;
            }
            List<double[]> common = new List<double[]>();
            if (reference.Count > 0)
            {
                double first = Math.Max(startTime, reference[0][0]) - TimeTolerance;
                double last = Math.Min(stopTime, reference[reference.Count - 1][0]) + TimeTolerance;
                foreach (double[] epoch in rover)
                {
                    if (epoch[0] >= first && epoch[0] <= last)
                        common.Add(epoch);
                }
            }
            if (common.Count == 0)
            {
                Finish(CodeNoCommonEpochs);
                return;
            }

            // A stretch grows while each next fix lies within StillRadius of the mean of the
            // stretch so far; a farther fix ends it and starts the next one.
            int start = 0;
            double[] sum = new double[4];
            for (int i = 0; i < common.Count; i++)
            {
                int n = i - start;
                double squares = 0;
                for (int k = 1; k < 4; k++)
                    squares += Math.Pow(common[i][k] - sum[k] / n, 2);
                if (n > 0 && Math.Sqrt(squares) > StillRadius)
                {
                    AddSolution(common.GetRange(start, n));
                    start = i;
                    sum = new double[4];
                }
                for (int k = 1; k < 4; k++)
                    sum[k] += common[i][k];
                status = 50 + 49 * (i + 1) / common.Count;
            }
            AddSolution(common.GetRange(start, common.Count - start));
            Finish(0);
        }

        private void Finish(int code)
        {
            status = 100;
            completCode = code;
        }

        /// <summary>
        /// The solution of a still stretch of at least MinimumEpochs fixes: the mean, the population
        /// standard deviations and correlations of its fixes (0 when a deviation is 0), the mean
        /// dop and fewest satellites.
        /// </summary>
        private void AddSolution(List<double[]> stretch)
        {
            int n = stretch.Count;
            if (n < MinimumEpochs)
                return;
            double[] m = new double[5];
            double[,] c = new double[4, 4];
            foreach (double[] e in stretch)
                for (int i = 1; i < 5; i++)
                    m[i] += e[i] / n;
            foreach (double[] e in stretch)
                for (int i = 1; i < 4; i++)
                    for (int j = 1; j < 4; j++)
                        c[i, j] += (e[i] - m[i]) * (e[j] - m[j]) / n;
            double sats = stretch[0][5];
            foreach (double[] e in stretch)
                if (e[5] < sats)
                    sats = e[5];

            double first = stretch[0][0], last = stretch[n - 1][0], middle = (first + last) / 2;
            int week = (int)Math.Floor(middle / SecondsPerWeek);
            MDGPSSolution solution = new MDGPSSolution();
            solution.X = m[1];
            solution.Y = m[2];
            solution.Z = m[3];
            solution.ErrorX = Math.Sqrt(c[1, 1]);
            solution.ErrorY = Math.Sqrt(c[2, 2]);
            solution.ErrorZ = Math.Sqrt(c[3, 3]);
            solution.CorrelXY = Correl(c, 1, 2);
            solution.CorrelXZ = Correl(c, 1, 3);
            solution.CorrelYZ = Correl(c, 2, 3);
            solution.DeltaX = m[1] - baseSite[0];
            solution.DeltaY = m[2] - baseSite[1];
            solution.DeltaZ = m[3] - baseSite[2];
            solution.PDOP = m[4];
            solution.Week = week;
            solution.SecOfWeek = middle - week * SecondsPerWeek;
            solution.Span = (last - first) / 2;
            solution.Epoch = n;
            solution.Sats = (int)sats;
            solutions.Enqueue(solution);
        }

        private static double Correl(double[,] c, int i, int j)
        {
            return c[i, i] * c[j, j] > 0 ? c[i, j] / Math.Sqrt(c[i, i] * c[j, j]) : 0;
        }

        /// <summary>
        /// The EPOCH records of a post-processing file, or null when it is missing or not in the
        /// format (no MMOPP header, or an EPOCH line that does not parse).
        /// </summary>
        private static List<double[]> ReadFile(string path)
        {
            try
            {
                string[] lines = File.ReadAllLines(path);
                if (!lines[0].StartsWith("MMOPP "))
                    return null;
                List<double[]> epochs = new List<double[]>();
                foreach (string line in lines)
                {
                    if (!line.StartsWith("EPOCH "))
                        continue;
                    string[] fields = line.Split(' ');
                    double[] p = new double[fields.Length - 1];
                    for (int k = 1; k < fields.Length; k++)
                        p[k - 1] = double.Parse(fields[k], CultureInfo.InvariantCulture);
                    epochs.Add(new double[] { p[0] * SecondsPerWeek + p[1], p[2], p[3], p[4], p[5], p[6] });
                }
                return epochs;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
