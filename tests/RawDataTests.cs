/*
 * Checks how the main window brings GNSS raw data into a map: SiRF rover files with their event
 * files, RINEX reference files, drag and drop, an older raw list beside the map, format
 * recognition, and where a reference station's position comes from. Most tests make a map with
 * Ui.NewMap and write inputs with TestData. They then call MainForm's private handlers with
 * Ui.Call inside Ui.Answer, which answers the expected dialogs and fails on any other. Results are
 * read back from MainForm's static raw data collection, the saved Test.raw list and the copies in
 * the raw data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GNSS;
using MapData;
using TransfoProxy;
using Xunit;

namespace MMO.Tests
{
    public class RawDataTests
    {
        /// <summary>
        /// Each rover fix follows t0 one second apart, so the last fix is t0 plus 4 s.
        /// </summary>
        static readonly GpsTime t0 = new GpsTime(new DateTime(2024, 1, 15, 10, 0, 0, DateTimeKind.Utc));
        static readonly Position basePosition = new Position(4027000.5, 307000.25, 4919000.125);

        /// <summary>
        /// Five fixes whose X rises by 2 m from 4027894 to 4027902, averaging 4027898; the empty
        /// .crw beside them is the rover's event file, which the import must copy too.
        /// </summary>
        static string WriteRover(string folder)
        {
            string path = Path.Combine(folder, "rover.bin");
            TestData.WriteSirf(path, Enumerable.Range(0, 5).Select(i => (new GpsTime(t0.Week, t0.Time + i), 4027894.0 + 2 * i, 307045.0, 4919475.0, 1.2, 7)));
            File.WriteAllText(Path.ChangeExtension(path, ".crw"), "");
            return path;
        }

        /// <summary>
        /// Three epochs 30 s apart, with the marker and basePosition in the header; the name is
        /// fixed, so a second call in one folder overwrites the file.
        /// </summary>
        static string WriteReference(string folder, string marker)
        {
            string path = Path.Combine(folder, "base0150.24o");
            TestData.WriteRinex(path, marker, basePosition, t0, 30, 3, new[] { "G01", "G02", "G03" });
            return path;
        }

        /// <summary>
        /// Replaces the static collection with an empty one so files from earlier tests are not in
        /// it.
        /// </summary>
        static RawDataFile Import(RawDataFile file)
        {
            MainForm.rawDataFiles = new RawDataFileCollection();
            Assert.True(file.Import(), "import");
            return file;
        }

        /// <summary>
        /// Built from the resource format, so the assertion holds whatever its wording.
        /// </summary>
        static string Epochs(int count)
        {
            return string.Format(Properties.Resources.EpochsFormat, count);
        }

        [Fact]
        public void AddRoverFilesImportsSirfWithItsEventFileAndRefusesUnknownFiles()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            // The cast makes the array the one argument of AddRoverFiles; uncast, a string[] would
            // become Call's params array itself. With no answers given, any dialog fails the test.
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { WriteRover(root) }));

            string folder = mainForm.RawDataFolderPath;
            Assert.True(File.Exists(Path.Combine(folder, "rover.crw")));
            Assert.StartsWith("MMOPP 1", File.ReadAllText(Path.Combine(folder, "rover.bin.pp")));
            RawDataFileCollection saved = new RawDataFileCollection();
            Assert.True(saved.Load(Path.Combine(folder, "Test.raw")));
            RawDataFile file = saved[0];
            Assert.Equal(("rover.bin", "rover.bin.pp", RawDataFile.DataType.Rover, RawDataFile.FileFormatType.SIRF, Epochs(5)),
                (file.FileName, file.PostProcessingFileName, file.FileType, file.SourceFileFormat, file.Measurements));
            Assert.Equal(new DateTime(2024, 1, 15, 10, 0, 4, DateTimeKind.Utc), file.EndTime.ToUniversalTime());
            // 4027898 is the average of the five fix X values.
            Assert.Equal(4027898.0, file.X, 6);

            string unknown = Path.Combine(root, "notes.txt");
            File.WriteAllText(unknown, "not raw data");
            // An unknown file brings a message naming it, and the collection keeps only the rover.
            Ui.Answer(() => Ui.Call(mainForm, "AddRoverFiles", (object)new[] { unknown }), Ui.Message(DialogResult.OK, "notes.txt"));
            Assert.Single(MainForm.rawDataFiles);
        }

        [Fact]
        public void AddBaseFilesImportsRinexAsReferenceAndRemoveDropsIt()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            // A random marker keeps the static known-station list, which other tests fill, from
            // supplying this station's position, so X and Z must come from the header.
            string marker = "S" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Ui.Answer(() => Ui.Call(mainForm, "AddBaseFiles", (object)new[] { WriteReference(root, marker) }));

            RawDataFile file = MainForm.rawDataFiles[0];
            Assert.Equal((RawDataFile.DataType.Reference, RawDataFile.FileFormatType.RINEX, marker, basePosition.x, basePosition.z),
                (file.FileType, file.SourceFileFormat, file.StationName, file.X, file.Z));
            Assert.True(File.Exists(Path.Combine(mainForm.RawDataFolderPath, "base0150.24o.pp")));

            ListView list = (ListView)Ui.Field(mainForm, "rawDataListViewEx");
            Assert.NotEqual(IntPtr.Zero, list.Handle); // selections need the window
            // Removing the selected row leaves the saved list empty.
            list.Items[0].Selected = true;
            Ui.Call(mainForm, "removeRawDataButton_Click", null, EventArgs.Empty);
            RawDataFileCollection saved = new RawDataFileCollection();
            Assert.True(saved.Load(Path.Combine(mainForm.RawDataFolderPath, "Test.raw")));
            Assert.Empty(saved);
        }

        static void Drop(MainForm mainForm, params string[] fileNames)
        {
            DataObject data = new DataObject(DataFormats.FileDrop, fileNames);
            Ui.Call(mainForm, "MainForm_DragDrop", mainForm, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        }

        [Fact]
        public void DropImportsLayersFirstElseRawFilesByKind()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = Ui.NewMap(root);
            string layer = Path.Combine(root, "Wells.shp"), rover = WriteRover(root);
            Assert.True(ShapeStorage.Create(layer, GeometryType.Point, Dimension.Two, MCoordSystemEx.GeographicWkt));
            // When a layer is among the dropped files, the layer is opened after its coordinate
            // system dialog is accepted, and the rover is not imported.
            Ui.Answer(() => Drop(mainForm, layer, rover),
                Ui.Dialog<CoordinateSystemForm>(form => ((Button)Ui.Field(form, "okButton")).PerformClick()));
            Assert.Equal("Wells", MainForm.map.GetLayer(0).GetName());
            Assert.Empty(MainForm.rawDataFiles);

            string marker = "S" + Guid.NewGuid().ToString("N").Substring(0, 7);
            // With no layer, each raw file is imported by its kind while the map keeps its one
            // layer.
            Ui.Answer(() => Drop(mainForm, rover, WriteReference(root, marker)));
            Assert.Equal((RawDataFile.DataType.Rover, RawDataFile.DataType.Reference), (MainForm.rawDataFiles[0].FileType, MainForm.rawDataFiles[1].FileType));
            Assert.Equal(2, ((ListView)Ui.Field(mainForm, "rawDataListViewEx")).Items.Count);
            Assert.Equal(1, MainForm.map.GetLayerCount());
        }

        [Fact]
        public void OpenFileMovesAnOlderRawListAndItsFilesIntoTheRawDataFolder()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            string mapFolder = mainForm.MapFolderPath;
            // Without the raw data folder, the list and imported rover files are saved in the map
            // folder itself, the layout OpenFile must move.
            Directory.Delete(mainForm.RawDataFolderPath, true);
            RawDataFile rover = new RawDataFile(WriteRover(mapFolder));
            Assert.True(rover.Import(mapFolder));
            rover.RemoveAbsolutePath();
            RawDataFileCollection old = new RawDataFileCollection { rover };
            Assert.True(old.Save(Path.Combine(mapFolder, "Test.raw")));

            Ui.Call(mainForm, "OpenFile", Path.Combine(mapFolder, "Test.map"));

            foreach (string name in new[] { "Test.raw", "rover.bin", "rover.crw", "rover.bin.pp" })
                Assert.True(File.Exists(Path.Combine(mapFolder, MainForm.RawDataFolderName, name)) && !File.Exists(Path.Combine(mapFolder, name)), name);
            Assert.Equal(rover.StartTime, MainForm.rawDataFiles[0].StartTime);
        }

        [Fact]
        public void FormatsAreRecognisedByContentOrCompanionNamesAndProprietaryOnesAreRefused()
        {
            string folder = Ui.NewFolder();
            WriteRover(folder);
            WriteReference(folder, "BASE");
            foreach (string name in new[] { "G123.dat", "a123.dat", "B456.dat", "E456.dat", "notes.txt" })
                File.WriteAllText(Path.Combine(folder, name), "binary");
            // The .dat files and notes.txt hold the same text, so only names set them apart: G123
            // and B456 are recognised, a123 and E456 are not.
            Assert.Equal(new[] { "SIRF", "RINEX", "ATOM", "FENTERA", "Unknown", "Unknown", "Unknown", "Unknown", "Unknown" },
                new[] { "rover.bin", "base0150.24o", "G123.dat", "B456.dat", "a123.dat", "E456.dat", "notes.txt", "rover.crw", "missing" }
                    .Select(name => RawDataFile.GetRawDataFileFormat(Path.Combine(folder, name)).ToString()));

            // An ATOM file and a SiRF file offered as a reference are both refused, each adding
            // one error to the form, hence 2.
            RawDataProcessForm form = new RawDataProcessForm();
            RawDataFile atom = new RawDataFile(Path.Combine(folder, "G123.dat"));
            atom.SetRawDataManager(form);
            Assert.False(atom.Import(Ui.NewFolder()));
            RawDataFile sirfAsReference = new RawDataFile(new BaseReferenceStation(Path.Combine(folder, "rover.bin")));
            sirfAsReference.SetRawDataManager(form);
            Assert.False(sirfAsReference.Import());
            Assert.Equal(2, ((System.Collections.Generic.List<string>)Ui.Field(form, "errors")).Count);
        }

        [Fact]
        public void ReferencePositionIsTheGivenOneThenTheKnownStationsThenTheHeaders()
        {
            string folder = Ui.NewFolder();
            string marker = "S" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Func<Position, double> import = given => Import(new RawDataFile(new BaseReferenceStation(WriteReference(folder, marker), given))).X;
            Assert.Equal(basePosition.x, import(Position.UnknownPosition));
            Assert.Equal(4000000, import(new Position(4000000, 300000, 4900000)));
            // With no position given again, the one given before is used, so the known-station
            // list remembers it under the marker, in lower case as the load shows.
            Assert.Equal(4000000, import(Position.UnknownPosition));

            string list = Path.Combine(folder, "KnownStations.xml");
            Assert.True(RawDataFile.knownStationList.Save(list));
            RawDataFile.KnownStationList loaded = new RawDataFile.KnownStationList();
            Assert.True(loaded.Load(list));
            Assert.Equal(4900000, loaded[marker.ToLower()].z);
        }
    }
}
