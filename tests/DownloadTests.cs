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
        static void Load(WebReferenceStationNetwork network, string server, params object[] stations)
        {
            string folder = Ui.NewFolder();
            string list = "<ReferenceStationNetwork server=\"" + server + "\">";
            for (int i = 0; i < stations.Length; i += 4)
                list += string.Format("<Station name=\"{0}\" x=\"{1}\" y=\"{2}\" z=\"{3}\" files=\"{4}\" />", stations[i], stations[i + 1], stations[i + 2], stations[i + 3], Pattern);
            File.WriteAllText(Path.Combine(folder, WebReferenceStationNetwork.StationListFileName), list + "</ReferenceStationNetwork>");
            network.Load(folder);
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
