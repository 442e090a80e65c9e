using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GNSS;
using Xunit;

namespace MMO.Tests
{
    public class RawDataTests
    {
        static readonly GpsTime t0 = new GpsTime(new DateTime(2024, 1, 15, 10, 0, 0, DateTimeKind.Utc));
        static readonly Position basePosition = new Position(4027000.5, 307000.25, 4919000.125);

        static string WriteRover(string folder, string name = "rover.bin", int count = 5)
        {
            string path = Path.Combine(folder, name);
            TestData.WriteSirf(path, Enumerable.Range(0, count).Select(i => (new GpsTime(t0.Week, t0.Time + i), 4027894.0 + 2 * i, 307045.0, 4919475.0, 1.2, 7)));
            TestData.WriteEvents(Path.ChangeExtension(path, ".crw"), (new GpsTime(t0.Week, t0.Time + 2), new double[] { 10, 20, 30 }));
            return path;
        }

        static string WriteReference(string folder, string marker, string name = "base0150.24o")
        {
            string path = Path.Combine(folder, name);
            TestData.WriteRinex(path, marker, basePosition, t0, 30, 3, new[] { "G01", "G02", "G03" });
            return path;
        }

        static string Unique()
        {
            return "S" + Guid.NewGuid().ToString("N").Substring(0, 7);
        }

        static RawDataFile Import(RawDataFile file, RawDataProcessForm manager = null)
        {
            MainForm.rawDataFiles = new RawDataFileCollection();
            file.SetRawDataManager(manager);
            Assert.True(file.Import(), "import");
            return file;
        }

        [Fact]
        public void AddRoverFilesImportsSirfWithItsEventFileAndRefusesUnknownFiles()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            string rover = WriteRover(root);
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { rover }));

            string folder = mainForm.RawDataFolderPath;
            Assert.True(File.Exists(Path.Combine(folder, "rover.bin")) && File.Exists(Path.Combine(folder, "rover.crw")));
            Assert.StartsWith("MMOPP 1", File.ReadAllText(Path.Combine(folder, "rover.bin.pp")));
            var saved = new RawDataFileCollection();
            Assert.True(saved.Load(Path.Combine(folder, "Test.raw")));
            RawDataFile file = saved[0];
            Assert.Equal(new[] { "rover.bin", "rover.bin.pp" }, new[] { file.FileName, file.PostProcessingFileName });
            Assert.Equal((RawDataFile.DataType.Rover, RawDataFile.FileFormatType.SIRF), (file.FileType, file.SourceFileFormat));
            Assert.Equal(new DateTime(2024, 1, 15, 10, 0, 4, DateTimeKind.Utc), file.EndTime.ToUniversalTime());
            Assert.Equal(string.Format(Properties.Resources.EpochsFormat, 5), file.Measurements);
            Assert.Equal(4027898.0, file.X, 6);
            var list = (ListView)Ui.Field(mainForm, "rawDataListViewEx");
            Assert.Equal(file.StartTime.ToLocalTime().ToString(), list.Items[0].SubItems[1].Text);

            string unknown = Path.Combine(root, "notes.txt");
            File.WriteAllText(unknown, "not raw data");
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { unknown }),
                Ui.Message(DialogResult.OK, "notes.txt"));
            Assert.Single(MainForm.rawDataFiles);
            Assert.Single(list.Items);
        }

        [Fact]
        public void AddBaseFilesImportsRinexAsReferenceAndRemoveDropsIt()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            string marker = Unique();
            Ui.Answer(() => Ui.Call(mainForm, "AddBaseFiles", (object)new[] { WriteReference(root, marker) }));

            RawDataFile file = MainForm.rawDataFiles[0];
            Assert.Equal((RawDataFile.DataType.Reference, RawDataFile.FileFormatType.RINEX, marker), (file.FileType, file.SourceFileFormat, file.StationName));
            Assert.Equal((basePosition.x, basePosition.y, basePosition.z), (file.X, file.Y, file.Z));
            Assert.True(File.Exists(Path.Combine(mainForm.RawDataFolderPath, "base0150.24o.pp")));

            var list = (ListView)Ui.Field(mainForm, "rawDataListViewEx");
            Assert.NotEqual(IntPtr.Zero, list.Handle); // selections need the window
            list.Items[0].Selected = true;
            Ui.Call(mainForm, "removeRawDataButton_Click", null, EventArgs.Empty);
            Assert.Empty(MainForm.rawDataFiles);
            Assert.Empty(list.Items);
            var saved = new RawDataFileCollection();
            Assert.True(saved.Load(Path.Combine(mainForm.RawDataFolderPath, "Test.raw")));
            Assert.Empty(saved);
        }

        [Fact]
        public void OpenFileMovesAnOlderRawListAndItsFilesIntoTheRawDataFolder()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            string mapFolder = mainForm.MapFolderPath;
            Directory.Delete(mainForm.RawDataFolderPath, true);
            RawDataFile rover = new RawDataFile(WriteRover(mapFolder));
            Assert.True(rover.Import(mapFolder));
            rover.RemoveAbsolutePath();
            var old = new RawDataFileCollection();
            old.Add(rover);
            Assert.True(old.Save(Path.Combine(mapFolder, "Test.raw")));

            Ui.Call(mainForm, "OpenFile", Path.Combine(mapFolder, "Test.map"));

            foreach (string name in new[] { "Test.raw", "rover.bin", "rover.crw", "rover.bin.pp" })
            {
                Assert.True(File.Exists(Path.Combine(mapFolder, MainForm.RawDataFolderName, name)), name);
                Assert.False(File.Exists(Path.Combine(mapFolder, name)), name);
            }
            Assert.Equal(rover.StartTime, MainForm.rawDataFiles[0].StartTime);
        }

        [Fact]
        public void FormatsAreRecognisedByContentOrCompanionNamesAndProprietaryOnesAreRefused()
        {
            string folder = Ui.NewFolder();
            Func<string, RawDataFile.FileFormatType> format = name => RawDataFile.GetRawDataFileFormat(Path.Combine(folder, name));
            WriteRover(folder);
            WriteReference(folder, "BASE");
            foreach (string name in new[] { "G123.dat", "a123.dat", "B456.dat", "E456.dat", "notes.txt" })
                File.WriteAllText(Path.Combine(folder, name), "binary");
            Assert.Equal(RawDataFile.FileFormatType.SIRF, format("rover.bin"));
            Assert.Equal(RawDataFile.FileFormatType.RINEX, format("base0150.24o"));
            Assert.Equal(RawDataFile.FileFormatType.ATOM, format("G123.dat"));
            Assert.Equal(RawDataFile.FileFormatType.FENTERA, format("B456.dat"));
            foreach (string name in new[] { "a123.dat", "E456.dat", "notes.txt", "rover.crw", "missing" })
                Assert.Equal(RawDataFile.FileFormatType.Unknown, format(name));

            var form = new RawDataProcessForm();
            var atom = new RawDataFile(Path.Combine(folder, "G123.dat"));
            atom.SetRawDataManager(form);
            Assert.False(atom.Import(Ui.NewFolder()));
            var sirfAsReference = new RawDataFile(new BaseReferenceStation(Path.Combine(folder, "rover.bin")));
            sirfAsReference.SetRawDataManager(form);
            Assert.False(sirfAsReference.Import());
            Assert.Equal(2, ((System.Collections.Generic.List<string>)Ui.Field(form, "errors")).Count);
        }

        [Fact]
        public void RinexEpochsAreReadPastContinuationLinesObservationLinesAndEventRecords()
        {
            string folder = Ui.NewFolder();
            string path = Path.Combine(folder, "abcd0150.24o");
            string[] sats = Enumerable.Range(1, 14).Select(i => "G" + i.ToString("00")).ToArray();
            TestData.WriteRinex(path, "", basePosition, t0, 30, 3, sats, 7);
            var lines = File.ReadAllLines(path).ToList();
            int second = lines.FindIndex(7, l => l.StartsWith(" 24  1 15"));
            lines.InsertRange(second, new[] { " 24  1 15 10  0 20.0000000  4  1", "A COMMENT".PadRight(60) + "COMMENT" });
            File.WriteAllLines(path, lines);

            RawDataFile file = Import(new RawDataFile(new BaseReferenceStation(path)));
            Assert.Equal("abcd", file.StationName);
            Assert.Equal(string.Format(Properties.Resources.EpochsFormat, 3), file.Measurements);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 0, 0, DateTimeKind.Utc), file.StartTime);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 1, 0, DateTimeKind.Utc), file.EndTime);
            string[] pp = File.ReadAllLines(file.PostProcessingFileName);
            Assert.Equal(string.Format("EPOCH {0} {1} 4027000.5 307000.25 4919000.125 0 14", t0.Week, t0.Time + 60), pp.Last());
        }

        [Fact]
        public void SirfFramesWithOtherIdsOrBadChecksumsAreSkipped()
        {
            string folder = Ui.NewFolder();
            string path = WriteRover(folder, count: 3);
            byte[] good = File.ReadAllBytes(path).Take(49).ToArray();
            byte[] bad = (byte[])good.Clone();
            bad[5]++;
            File.WriteAllBytes(path, File.ReadAllBytes(path).Concat(new byte[] { 1, 2 }).Concat(TestData.SirfFrame(new byte[] { 4, 1, 2, 3 })).Concat(bad).ToArray());

            RawDataFile file = Import(new RawDataFile(path));
            Assert.Equal(string.Format(Properties.Resources.EpochsFormat, 3), file.Measurements);
            Assert.Equal((4027896.0, 307045.0, 4919475.0), (file.X, file.Y, file.Z));
            Assert.Equal(new DateTime(2024, 1, 15, 10, 0, 2, DateTimeKind.Utc), file.EndTime);
            string[] pp = File.ReadAllLines(file.PostProcessingFileName);
            Assert.Equal(new[] { "MMOPP 1", "FORMAT SIRF", "STATION ", "POSITION 4027896 307045 4919475" }, pp.Take(4));
            Assert.Equal(string.Format("EPOCH {0} {1} 4027894 307045 4919475 1.2 7", t0.Week, t0.Time), pp[4]);
        }

        [Fact]
        public void CommonTimeSpanIsTheOverlapAndNegativeWithoutOne()
        {
            Func<int, int, RawDataFile> file = (start, end) => new RawDataFile { StartTime = new DateTime(2024, 1, 1, start, 0, 0, DateTimeKind.Utc), EndTime = new DateTime(2024, 1, 1, end, 0, 0, DateTimeKind.Utc) };
            DateTime startTime, endTime;
            RawDataFile.GetCommonTimeSpan(file(8, 12), file(10, 14), out startTime, out endTime);
            Assert.Equal((10, 12), (startTime.Hour, endTime.Hour));
            Assert.Equal(TimeSpan.FromHours(2), RawDataFile.GetCommonTimeSpan(file(10, 14), file(8, 12)));
            Assert.Equal(TimeSpan.FromHours(-1), RawDataFile.GetCommonTimeSpan(file(8, 9), file(10, 14)));
        }

        [Fact]
        public void PostProcessingFileNameIsMadeUniqueInTheList()
        {
            string path = WriteRover(Ui.NewFolder());
            RawDataFile first = Import(new RawDataFile(path));
            MainForm.rawDataFiles.Add(first);
            var second = new RawDataFile(path);
            Assert.True(second.Import());
            Assert.Equal(path + ".pp_1", second.PostProcessingFileName);
        }

        [Fact]
        public void ReferencePositionIsTheGivenOneThenTheKnownStationsThenTheHeaders()
        {
            string folder = Ui.NewFolder();
            string marker = Unique();
            Assert.Equal(basePosition.x, Import(new RawDataFile(new BaseReferenceStation(WriteReference(folder, marker)))).X);
            var given = new Position(4000000, 300000, 4900000);
            Assert.Equal(given.x, Import(new RawDataFile(new BaseReferenceStation(WriteReference(folder, marker), given))).X);
            Assert.Equal(given.x, Import(new RawDataFile(new BaseReferenceStation(WriteReference(folder, marker)))).X);

            string list = Path.Combine(folder, "KnownStations.xml");
            Assert.True(RawDataFile.knownStationList.Save(list));
            var loaded = new RawDataFile.KnownStationList();
            Assert.True(loaded.Load(list));
            Position known = Position.UnknownPosition;
            Assert.True(loaded.TryGetPosition(marker.ToLower(), ref known));
            Assert.Equal(given.z, known.z);
        }
    }
}
