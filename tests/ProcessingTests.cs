/*
 * Runs GNSS post-processing end to end through MainForm handlers and checks the resulting layers,
 * attributes and undo. Scene builds the map, writes a synthetic rover log with event marks and
 * RINEX references through TestData, adds them, and returns the expected positions. The tests then
 * call handlers through Call, which also reports whether undo is enabled. The static mainForm and
 * MainForm.coordSystem are shared by the helpers, so Scene must run first in each test. Near lets
 * coordinate arrays be compared within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using GNSS;
using MapData;
using MMO.Properties;
using Xunit;

namespace MMO.Tests
{
    /// <summary>
    /// Post-processing through MainForm's handlers: a UTM map whose Trees point and Roads line
    /// were mapped where a SiRF rover stopped; the rover's fixes lie 1-2 m off those spots.
    /// </summary>
    public class ProcessingTests
    {
        /// <summary>
        /// All rover and reference times are counted in seconds from this instant, in GPS week and
        /// time of week.
        /// </summary>
        static readonly GpsTime t0 = new GpsTime(new DateTime(2024, 1, 15, 10, 0, 0, DateTimeKind.Utc));
        /// <summary>
        /// Mapped spots in the map's UTM coordinates, given as x, y and height.
        /// </summary>
        static readonly double[][] mapped = { new[] { 500000.0, 4982950, 100 }, new[] { 500040.0, 4982960, 101 }, new[] { 500090.0, 4982930, 102 } };
        // The rover stands at each mapped spot from/to these seconds after t0; events at 1, 9, 16.
        static readonly int[][] stops = { new[] { 0, 4 }, new[] { 8, 11 }, new[] { 15, 19 } };
        /// <summary>
        /// Set by Scene and used by every helper.
        /// </summary>
        static MainForm mainForm;

        /// <summary>
        /// The default direction is map coordinates to WGS, and toLocal goes back. Both use the
        /// map's coordinate system, which exists only after the layers were added.
        /// </summary>
        static double[] Convert(double[] p, bool toLocal = false)
        {
            double[] q = new double[3];
            Assert.True(toLocal ? MainForm.coordSystem.WgsToLocal(p[0], p[1], p[2], ref q[0], ref q[1], ref q[2])
                : MainForm.coordSystem.LocalToWgs(p[0], p[1], p[2], ref q[0], ref q[1], ref q[2]));
            return q;
        }

        static string Layer(string name, AttributeField field, params double[][] points)
        {
            string path = Path.Combine(mainForm.MapFolderPath, name + ".shp");
            // One point makes a point layer and more points make one line; both are 3D, with one
            // attribute field and one feature.
            Assert.True(ShapeStorage.Create(path, points.Length == 1 ? GeometryType.Point : GeometryType.Line, Dimension.Three, TransfoProxy.MCoordSystemEx.CreateUtmWkt(32, true, 0)));
            ShapeStorage storage = new ShapeStorage(path);
            storage.SetFields(new[] { field });
            MapData.Line line = new MapData.Line();
            foreach (double[] p in points)
                line.AddPoint(p[0], p[1], p[2]);
            Assert.True(points.Length == 1 ? storage.AddPoint(points[0][0], points[0][1], points[0][2], new AttributeCollection()) : storage.AddLine(line, new AttributeCollection()));
            return path;
        }

        /// <summary>
        /// Map, layers, rover and references; returns the mean fix of each stop in map coordinates.
        /// The last stop's X scatters by 1 m, failing the default HRMS limit.
        /// </summary>
        static double[][] Scene(params (string name, double x, int start, int interval, int epochs)[] references)
        {
            string root = Ui.NewFolder();
            mainForm = Ui.NewMap(root);
            string[] layers = { Layer("Trees", new AttributeField(Resources.Status, AttributeType.Text, 10, 0), mapped[0]),
                Layer("Roads", new AttributeField(Resources.Length, AttributeType.Number, 15, 3), mapped[1], mapped[2]) };
            // Accepts whatever system the dialog proposes for the added layers.
            Ui.Answer(() => Ui.Call(mainForm, "AddLayers", (object)layers), Ui.Dialog<CoordinateSystemForm>(form => ((Button)Ui.Field(form, "okButton")).PerformClick()));

            List<(GpsTime time, double x, double y, double z, double hdop, int sats)> fixes = Enumerable.Range(0, 25).Select(t =>
            {
                // k is the index of the stop that contains second t, or -1 between stops.
                int k = Array.FindIndex(stops, s => t >= s[0] && t <= s[1]);
                // Each fix is the mapped spot shifted by (1.5, -1, 0.5), converted to WGS and
                // rounded. Between stops the first mapped spot is used as the base.
                double[] p = Convert(mapped[Math.Max(k, 0)].Zip(new[] { 1.5, -1, 0.5 }, (a, b) => a + b).ToArray());
                // Between stops x moves 20 per second away, so t=5 adds 100. In the last stop
                // before t=19, t%2*2-1 gives -1 at even seconds and +1 at odd ones, and at t=19
                // the offset is 0.
                double dx = k < 0 ? 20 * t : k == 2 && t < 19 ? t % 2 * 2 - 1 : 0;
                return (time: new GpsTime(t0.Week, t0.Time + t), x: Math.Round(p[0]) + dx, y: Math.Round(p[1]), z: Math.Round(p[2]), hdop: 1.2, sats: 7);
            }).ToList();
            string rover = Path.Combine(root, "rover.bin");
            TestData.WriteSirf(rover, fixes);
            // Event marks at seconds 1, 9 and 16, one inside each stop, carry the mapped spot each
            // belongs to.
            TestData.WriteEvents(Path.ChangeExtension(rover, ".crw"), new[] { 1, 9, 16 }.Select((t, k) => (new GpsTime(t0.Week, t0.Time + t), mapped[k])).ToArray());
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { rover }));
            // Each reference stands at (x, 4980000, 90) in map coordinates and logs the given
            // number of epochs from its start, at its interval, for three satellites.
            Ui.Answer(() => Ui.Call(mainForm, "AddBaseFiles", (object)references.Select(r =>
            {
                double[] p = Convert(new[] { r.x, 4980000, 90 });
                TestData.WriteRinex(Path.Combine(root, r.name), r.name, new Position(p[0], p[1], p[2]), new GpsTime(t0.Week, t0.Time + r.start), r.interval, r.epochs, new[] { "G01", "G02", "G03" });
                return Path.Combine(root, r.name);
            }).ToArray()));

            // The expected results average every fix of a stop, both ends included, and convert
            // back to map coordinates. For the last stop the offsets +1, -1, +1, -1, 0 cancel, so
            // they add scatter but no bias.
            return stops.Select(s => fixes.Skip(s[0]).Take(s[1] - s[0] + 1).ToList())
                .Select(f => Convert(new[] { f.Average(e => e.x), f.Average(e => e.y), f.Average(e => e.z) }, true)).ToArray();
        }

        static ShapeLayer Find(string name)
        {
            // Returns null when no layer has that name; more than one match throws.
            return MainForm.map.ShapeLayers().SingleOrDefault(layer => layer.GetName() == name);
        }

        static AttributeCollection Attributes(string layer)
        {
            AttributeCollection attributes = new AttributeCollection();
            Assert.True(Find(layer).GetStorage().GetAttributes(0, ref attributes));
            return attributes;
        }

        static string[] Layers()
        {
            return MainForm.map.ShapeLayers().Select(layer => layer.GetName() + " " + layer.isVisible).ToArray();
        }

        static double[] Vertex(string layer, int k)
        {
            MapData.Line line = new MapData.Line();
            double[] p = new double[3];
            VectorStorage storage = Find(layer).GetStorage();
            // For a point layer k is ignored; for a line it picks vertex k of the first feature.
            Assert.True(storage.GetGeometryType() == GeometryType.Point ? storage.GetPoint(0, ref p[0], ref p[1], ref p[2]) : storage.GetLine(0, line) && line.GetPoint(k, ref p[0], ref p[1], ref p[2]));
            return p;
        }

        static bool Call(string handler, params Action<Form>[] answers)
        {
            Ui.Answer(() => Ui.Call(mainForm, handler, null, EventArgs.Empty), answers);
            // The undo button's state tells whether a processed run is left to undo.
            return ((ButtonItem)Ui.Field(mainForm, "undoProcessButton")).Enabled;
        }

        [Fact]
        public void StartProcessingMovesMatchedFeaturesAndUndoRestoresTheMap()
        {
            // The reference logs at -30, 0 and 30 s, which covers the whole rover span from 0 to
            // 24 s.
            double[][] solved = Scene(("base0150.24o", 495000, -30, 30, 3));
            Assert.True(Call("startProcessButton_Click"));

            string final = " (" + Resources.FinalSuffix + ")", processed = " (" + Resources.PostProcessedSuffix + ")";
            // The sources are hidden, the final Trees layer is shown, and the post-processed copy
            // is kept but hidden.
            Assert.Equal(new[] { false, false, true, false }, new[] { "Trees", "Roads", "Trees" + final, "Trees" + processed }.Select(n => Find(n).isVisible));
            Near near = new Near(1e-6);
            Assert.Equal(solved[0], Vertex("Trees" + final, 0), near);
            Assert.Equal(solved[1], Vertex("Roads" + final, 0), near);
            Assert.Equal(solved[2], Vertex("Roads" + final, 1), near);
            Assert.Equal("DGPS", Attributes("Trees" + final).GetText(0));
            // The final Roads length is the horizontal distance between its two solved vertices,
            // in long-distance units.
            Assert.Equal(Map.MetersToLongDistUnits(Math.Sqrt(Math.Pow(solved[2][0] - solved[1][0], 2) + Math.Pow(solved[2][1] - solved[1][1], 2))), Attributes("Roads" + final).GetNumber(0), 6);
            // The hidden source line's Length is recomputed too; Undo brings back its 0.
            Assert.Equal(Map.MetersToLongDistUnits(Math.Sqrt(50 * 50 + 30 * 30)), Attributes("Roads").GetNumber(0), 6);
            // The 1 m scatter of the last stop fails the HRMS limit, so two vectors pass and one
            // is bad.
            Assert.Equal(new[] { 2, 1 }, new[] { Resources.GoodVectors, Resources.BadVectors }.Select(n => Find(n).GetStorage().GetFeatureCount()));

            // After undo the button is off, both sources are visible again, and only the two
            // original shapefiles remain in the folder.
            Assert.False(Call("undoProcessButton_Click"));
            Assert.Equal(new[] { "Trees True", "Roads True" }, Layers());
            Assert.Equal(0, Attributes("Roads").GetNumber(0));
            Assert.Equal(new[] { "Roads.shp", "Trees.shp" }, Directory.GetFiles(mainForm.MapFolderPath, "*.shp").Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void TheReferenceSharingMostTimeWinsAndOptionsResortTheVectors()
        {
            // The short reference is listed first but shares 20 s with the rover, against 24 s.
            Scene(("short0150.24o", 490000, 0, 20, 2), ("long0150.24o", 495000, -30, 30, 3));
            Assert.True(Call("startProcessButton_Click"));
            // The first vertex of a good vector is at the chosen reference, so its x of 495000
            // identifies the long reference.
            Assert.Equal(495000, Vertex(Resources.GoodVectors, 0)[0], 3);

            // Assigned inside the deferred action and read after the dialog has closed.
            NumericTextBox pdop = null;
            // Clicked after the answer returns, so that the next tick answers the refusal message.
            Call("optionsButton_Click", form => form.BeginInvoke((Action)(() =>
            {
                Button ok = (Button)Ui.Field(form, "okButton");
                ((TextBox)Ui.Field(form, "maxHRMSTextBox")).Text = "";
                ok.PerformClick();
                // An empty HRMS limit is refused, and the form stays open.
                Assert.True(form.Visible);
                ((TextBox)Ui.Field(form, "maxHRMSTextBox")).Text = "5";
                pdop = (NumericTextBox)Ui.Field(form, "maxPDOPTextBox");
                pdop.Text = 1000.ToString("N0");
                ok.PerformClick();
            })), Ui.Message(DialogResult.OK, Resources.QualityLimitIsInvalid));
            // A whole number with the culture's group separator, which the box takes, reads back as a whole number.
            Assert.Equal(1000, pdop.IntValue);
            // With HRMS raised to 5 the scattered stop passes, so all three vectors count as good.
            Assert.Equal(new[] { 3, 0 }, new[] { Resources.GoodVectors, Resources.BadVectors }.Select(n => Find(n).GetStorage().GetFeatureCount()));
        }

        [Fact]
        public void AFailedRunIsReportedAndChangesNothing()
        {
            Scene(("base0150.24o", 495000, -30, 30, 3));
            // Removing the rover's .pp file from the raw data folder makes the run fail, and the
            // message names the rover and the reference.
            File.Delete(Path.Combine(mainForm.RawDataFolderPath, "rover.bin.pp"));
            Assert.False(Call("startProcessButton_Click", Ui.Message(DialogResult.OK, string.Format(Resources.ProcessFailedFormat, "rover.bin", "base0150.24o"))));
            // The layers stay as added, and both remain visible.
            Assert.Equal(new[] { "Trees True", "Roads True" }, Layers());
        }

        [Fact]
        public void QualityLimitsPassAtTheLimitAndFailAbove()
        {
            QualityControl qc = new QualityControl { MaxHRMS = 0.5, MaxVRMS = 1, MaxPDOP = 6 };
            // Values equal to the limits pass, and any single value a little above its limit
            // fails.
            Assert.True(qc.Check(0.5, 1, 6));
            Assert.False(qc.Check(0.501, 1, 6) || qc.Check(0.5, 1.001, 6) || qc.Check(0.5, 1, 6.1));
        }
    }

    class Near : IEqualityComparer<double>
    {
        /// <summary>
        /// Largest absolute difference still treated as equal.
        /// </summary>
        readonly double tolerance;
        public Near(double tolerance) { this.tolerance = tolerance; }
        public bool Equals(double x, double y) { return Math.Abs(x - y) <= tolerance; }
        /// <summary>
        /// Every value hashes alike, so only Equals, within the tolerance, decides whether two
        /// values match.
        /// </summary>
        public int GetHashCode(double value) { return 0; }
    }
}
