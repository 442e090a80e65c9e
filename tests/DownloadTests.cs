using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GNSS;
using WebData;
using Xunit;

namespace MMO.Tests
{
    public class DownloadTests
    {
        const string Pattern = "{server}/{year}/{doy}/{station}{doy}0.{yy}o";

        /// <summary>
        /// Loads the network from a station list written for the test; stations are name, x, y, z.
        /// </summary>
        static WebReferenceStationNetwork Load(WebReferenceStationNetwork network, string server, params object[] stations)
        {
            string folder = Ui.NewFolder();
            string list = "<ReferenceStationNetwork server=\"" + server + "\">";
            for (int i = 0; i < stations.Length; i += 4)
                list += string.Format("<Station name=\"{0}\" x=\"{1}\" y=\"{2}\" z=\"{3}\" files=\"{4}\" />", stations[i], stations[i + 1], stations[i + 2], stations[i + 3], Pattern);
            File.WriteAllText(Path.Combine(folder, WebReferenceStationNetwork.StationListFileName), list + "</ReferenceStationNetwork>");
            network.Load(folder);
            return network;
        }

        static WebRawDataObservation Observation(DateTime start, DateTime end)
        {
            return new WebRawDataObservation("rover.gps", "rover", new Position(4200000, 170000, 4780000), start, end);
        }

        [Fact]
        public void StationsAreOrderedByDistance()
        {
            var network = Load(new WebReferenceStationNetwork(), "file:///none", "far", 4300000, 170000, 4780000, "near", 4200100, 170000, 4780000, "mid", 4200000, 180000, 4780000);
            var manager = new WebRawDataManager(network, null, Ui.NewFolder());
            Assert.Equal(new[] { "near", "mid", "far" }, manager.GetNearestStations(Observation(DateTime.UtcNow, DateTime.UtcNow)).Select(s => s.Name));
        }

        [Fact]
        public void SpanAcrossMidnightNeedsTheFileOfEachDay()
        {
            var network = Load(new WebReferenceStationNetwork(), "http://server/data/", "abcd", 0, 0, 0);
            Assert.Equal(new[] { "http://server/data/2024/366/abcd3660.24o", "http://server/data/2025/001/abcd0010.25o" },
                network.GetFileAddresses(network.Stations[0], new DateTime(2024, 12, 31, 23, 30, 0), new DateTime(2025, 1, 1, 0, 30, 0)));
            // A span ending at midnight does not touch the next day.
            Assert.Single(network.GetFileAddresses(network.Stations[0], new DateTime(2025, 1, 1, 22, 0, 0), new DateTime(2025, 1, 2)));
        }

        [Fact]
        public void MissingDayOrUnreachableServerAddsNothing()
        {
            string server = Ui.NewFolder(), rawDataFolder = Ui.NewFolder();
            Directory.CreateDirectory(Path.Combine(server, "2024", "366"));
            File.WriteAllText(Path.Combine(server, "2024", "366", "abcd3660.24o"), "day one");
            WebRawDataObservation observation = Observation(new DateTime(2024, 12, 31, 23, 30, 0), new DateTime(2025, 1, 1, 0, 30, 0));
            foreach (string address in new[] { new Uri(server).AbsoluteUri, new Uri(Path.Combine(server, "missing")).AbsoluteUri })
            {
                var network = Load(new WebReferenceStationNetwork(), address, "abcd", 0, 0, 0);
                var manager = new WebRawDataManager(network, null, rawDataFolder);
                Assert.False(manager.Download(observation, network.Stations[0], out string message));
                Assert.Contains("abcd", message);
                Assert.Empty(manager.OutputFiles);
                Assert.Empty(Directory.GetFiles(rawDataFolder));
            }
        }
    
        [Fact]
        public void DownloadImportsTheNearestStationsFileWithItsPosition()
        {
            string root = Ui.NewFolder(), server = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            DateTime start = new DateTime(2024, 6, 1, 10, 0, 0, DateTimeKind.Utc);
            string rover = Path.Combine(Ui.NewFolder(), "rover.gps");
            TestData.WriteSirf(rover, Enumerable.Range(0, 60).Select(i => (new GpsTime(start.AddSeconds(5 * i)), 4200000.0, 170000.0, 4780000.0, 1.0, 6)));
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { rover }));

            // The server folder holds the station's file of 1 June 2024 (day 153); its header
            // position is not the station's.
            Directory.CreateDirectory(Path.Combine(server, "2024", "153"));
            TestData.WriteRinex(Path.Combine(server, "2024", "153", "abcd1530.24o"), "ABCD", new Position(4201005, 171005, 4779005),
                new GpsTime(start.AddMinutes(-5)), 30, 40, new[] { "G01", "G02", "G03", "G04", "G05", "G06" });
            Load(MainForm.webReferenceStationNetwork, new Uri(server).AbsoluteUri, "far", 4300000, 170000, 4780000, "abcd", 4201000, 171000, 4779000);

            Ui.Answer(() => Ui.Call(mainForm, "downloadReferenceDataButton_Click", null, EventArgs.Empty),
                Ui.Dialog<WebRawDataForm>(form =>
                {
                    // The nearest station first, its distance (1732 m) in the map's long units.
                    ListViewItem nearest = ((ListView)Ui.Field(form, "stationListView")).Items[0];
                    Assert.Equal(string.Format("{0:0.0} {1}", Map.MetersToLongDistUnits(1732.05), Map.GetLongDistUnitName()), nearest.SubItems[1].Text);
                    ((Button)Ui.Field(form, "downloadButton")).PerformClick();
                    Assert.True(form.DialogResult == DialogResult.OK, ((Label)Ui.Field(form, "statusLabel")).Text);
                }));

            RawDataFile reference = MainForm.rawDataFiles.ReferenceFiles.Single();
            Assert.Equal("abcd1530.24o", reference.FileName);
            Assert.Equal(new[] { 4201000.0, 171000.0, 4779000.0 }, new[] { reference.X, reference.Y, reference.Z });
        }
    }
}
