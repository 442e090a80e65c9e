using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GNSS;
using GppProxy;
using Xunit;

namespace MMO.Tests
{
    /// <summary>
    /// The baseline engine stand-in, GPS time, east-north-up errors, quality limits.
    /// </summary>
    public class EngineTests
    {
        const double BaseX = 4000000, BaseY = 500000, BaseZ = 4900000, AX = BaseX + 100, AY = BaseY + 50, AZ = BaseZ + 80;

        static string Pp(string folder, string name, params string[] epochs)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllLines(path, new[] { "MMOPP 1", "FORMAT SIRF", "STATION ", "POSITION 0 0 0" }.Concat(epochs.Select(e => "EPOCH 2300 " + e)));
            return path;
        }

        static string Fix(double t, double x, double y, double z, double dop = 1, int sats = 8)
        {
            return FormattableString.Invariant($"{t} {x} {y} {z} {dop} {sats}");
        }

        /// <summary>
        /// Runs the engine as ProcessBaseline does, by default against a reference of 990-1100 s.
        /// </summary>
        static int Run(string folder, string rover, List<MDGPSSolution> solutions, double stop = 5000, string reference = null)
        {
            var engine = new MDGPSProcess();
            engine.SetRawFilePath(MDGpsRcvr.MDGR_Reference, reference ?? Pp(folder, "ref.pp", Fix(990, BaseX, BaseY, BaseZ, 0), Fix(1100, BaseX, BaseY, BaseZ, 0)));
            engine.SetRawFilePath(MDGpsRcvr.MDGR_Rover, rover);
            engine.SetBaseSiteCoord(BaseX, BaseY, BaseZ);
            engine.SetStartTime(2300, 0);
            engine.SetStopTime(2300, stop);
            engine.StartAsync();
            while (engine.GetCompletCode() < 0) { }
            MDGPSSolution solution;
            while (engine.GetSolution(out solution))
                solutions.Add(solution);
            Assert.Equal(100, engine.GetStatus());
            return engine.GetCompletCode();
        }

        [Fact]
        public void StillStretchesInsideTheWindowAndReferenceSpanGiveOneSolutionEach()
        {
            string folder = Ui.NewFolder();
            string rover = Pp(folder, "rover.pp",
                Fix(980, AX, AY, AZ),                          // before the reference: left out
                Fix(990, AX + 0.3, AY, AZ + 0.1, 1.0, 8),
                Fix(991, AX - 0.3, AY + 0.2, AZ, 1.2, 7),
                Fix(992, AX, AY - 0.2, AZ - 0.1, 1.4, 9),
                Fix(993, AX + 10, AY, AZ),                     // walking: one-epoch stretches
                Fix(994, AX + 20, AY, AZ),
                Fix(995, AX + 30, AY, AZ, 2, 6),
                Fix(996, AX + 30, AY, AZ, 2, 6),
                Fix(997, AX + 30, AY, AZ, 2, 6),
                Fix(998, AX + 30, AY, AZ, 2, 6));              // after the stop time: left out
            var solutions = new List<MDGPSSolution>();
            Assert.Equal(0, Run(folder, rover, solutions, 997));

            Assert.Equal(2, solutions.Count);
            MDGPSSolution a = solutions[0], b = solutions[1];
            var near = new Near(1e-6);
            Assert.Equal(new[] { AX, AY, AZ, 100, 50, 80 }, new[] { a.X, a.Y, a.Z, a.DeltaX, a.DeltaY, a.DeltaZ }, near);
            Assert.Equal(new[] { Math.Sqrt(0.06), Math.Sqrt(0.08 / 3), Math.Sqrt(0.02 / 3), -0.5, 0.5, 0.5, 1.2 }, new[] { a.ErrorX, a.ErrorY, a.ErrorZ, a.CorrelXY, a.CorrelXZ, a.CorrelYZ, a.PDOP }, near);
            Assert.Equal(new double[] { 3, 7, 2300, 991, 1 }, new double[] { a.Epoch, a.Sats, a.Week, a.SecOfWeek, a.Span });
            Assert.Equal(new double[] { AX + 30, 3, 6, 996, 1, 0, 0 }, new double[] { b.X, b.Epoch, b.Sats, b.SecOfWeek, b.Span, b.ErrorX, b.CorrelXY }, near);
        }

        [Fact]
        public void FailuresGiveTheirCodes()
        {
            string folder = Ui.NewFolder();
            var solutions = new List<MDGPSSolution>();
            string rover = Pp(folder, "rover.pp", Fix(1000, AX, AY, AZ), Fix(1001, AX, AY, AZ));
            Assert.Equal(MDGPSProcess.CodeCannotReadReference, Run(folder, rover, solutions, reference: Path.Combine(folder, "none.pp")));
            File.WriteAllText(Path.Combine(folder, "bad.pp"), "MMOPP 1\nEPOCH 2300 1000 x\n");
            Assert.Equal(MDGPSProcess.CodeCannotReadRover, Run(folder, Path.Combine(folder, "bad.pp"), solutions));
            Assert.Equal(MDGPSProcess.CodeNoCommonEpochs, Run(folder, Pp(folder, "late.pp", Fix(2000, AX, AY, AZ), Fix(2001, AX, AY, AZ)), solutions));
            // Common epochs but no still stretch: success with no solution (NoVectors upstream).
            Assert.Equal(0, Run(folder, Pp(folder, "moving.pp", Fix(1000, AX, AY, AZ), Fix(1001, AX + 5, AY, AZ)), solutions));
            Assert.Empty(solutions);
        }

        [Fact]
        public void GpsTimeCountsLeapSecondsBothWays()
        {
            // GPS week 1930 starts 2017-01-01 00:00 GPS; UTC was 18 s behind after the leap second
            // at the end of 2016, 17 s before it.
            var after = new GpsTime(new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            var before = new GpsTime(new DateTime(2016, 12, 31, 23, 59, 59, DateTimeKind.Utc));
            Assert.Equal(new double[] { 1930, 18, 1930, 16 }, new double[] { after.Week, after.Time, before.Week, before.Time });
            Assert.Equal(new[] { new DateTime(2017, 1, 1), new DateTime(2016, 12, 31, 23, 59, 59) }, new[] { (DateTime)new GpsTime(1930, 18), (DateTime)new GpsTime(1930, 16) });
        }

        [Fact]
        public void XyzErrorsRotateIntoEastNorthUp()
        {
            var position = new WGS84Position();
            // On the equator at longitude 0 east is Y, north is Z and up is X.
            position.SetXYZ(6378137, 0, 0);
            position.SetXYZCorrel(1, 2, 3, 0, 0, 0);
            Assert.Equal(new[] { 2.0, 3, 1 }, new[] { position.dSdE, position.dSdN, position.dSdH }, new Near(1e-9));
            // At longitude 45 fully correlated equal X and Y errors lie along up only.
            position.SetXYZ(4509997, 4509997, 0);
            position.SetXYZCorrel(1, 1, 0, 1, 0, 0);
            Assert.Equal(new[] { 0, 0, Math.Sqrt(2) }, new[] { position.dSdE, position.dSdN, position.dSdH }, new Near(1e-6));
        }

        [Fact]
        public void QualityLimitsPassAtTheLimitAndFailAbove()
        {
            var qc = new QualityControl { MaxHRMS = 0.5, MaxVRMS = 1, MaxPDOP = 6 };
            Assert.True(qc.Check(0.5, 1, 6));
            Assert.False(qc.Check(0.501, 1, 6) || qc.Check(0.5, 1.001, 6) || qc.Check(0.5, 1, 6.1));
        }
    }

    class Near : IEqualityComparer<double>
    {
        readonly double tolerance;
        public Near(double tolerance) { this.tolerance = tolerance; }
        public bool Equals(double x, double y) { return Math.Abs(x - y) <= tolerance; }
        public int GetHashCode(double value) { return 0; }
    }
}
