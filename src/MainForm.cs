using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;
using GNSS;
using MapData;
using static MMO.PostProcessing;
using TransfoProxy;
using WebData;
using GppProxy;

namespace MMO
{
    public partial class MainForm : Office2007RibbonForm, IManMachineInterface, IUnitSettings
    {
        /// <summary>
        /// The single map shared through static access. newButton_Click replaces the instance with
        /// a new Map, while OpenFile keeps the same instance and calls Open or Clear on it.
        /// </summary>
        static public Map map = new Map();
        /// <summary>
        /// Coordinate system of the open map, shared statically. OpenFile sets it from the map's
        /// WKT, the coordinate system dialogs edit it in place, and InitMapCoordSystem copies it
        /// back into the map. Every local-to-WGS conversion in this class goes through it, and
        /// MainForm_FormClosing disposes it.
        /// </summary>
        static public MCoordSystemEx coordSystem = new MCoordSystemEx();
        /// <summary>
        /// Reference station list, loaded once in the constructor and handed to WebRawDataManager
        /// when reference data are downloaded.
        /// </summary>
        static public WebReferenceStationNetwork webReferenceStationNetwork = new WebReferenceStationNetwork();
        /// <summary>
        /// Rover and reference raw data files of the open map. Its RawFilePath decides
        /// RawDataFolderPath, and saveRawFile writes it to its .raw file after every add or remove.
        /// </summary>
        static public RawDataFileCollection rawDataFiles = new RawDataFileCollection();
        /// <summary>
        /// Recent map files, loaded from and saved to the current user's registry. OpenFile adds
        /// paths that open and removes paths that fail, and the start menu shows them in five
        /// buttons.
        /// </summary>
        private RecentFileList mruList = new RecentFileList();
        /// <summary>
        /// Current selection: a layer, a feature index and pointIndex, the vertex shown in the
        /// status bar. Only SelectFeature sets layer and index; the status slider also moves
        /// pointIndex. IsValid gates the delete button and decides whether the status label follows
        /// the mouse.
        /// </summary>
        public VectorFeature selectedFeature = new VectorFeature();
        /// <summary>
        /// Quality thresholds (maximum HRMS, VRMS and PDOP). LoadDefaults fills them from the
        /// registry, the options dialog replaces them, and CheckPostProcessingVectorQuality uses
        /// them to sort vectors into good and bad.
        /// </summary>
        private QualityControl qc = new QualityControl();
        /// <summary>
        /// Round-tripped through the registry by LoadDefaults and SaveDefaults.
        /// </summary>
        public string postProcessingPasscode = "";

        public const int postProcessingOptionID = 959;
        /// <summary>
        /// Subfolder of the map folder that holds imported raw data and the map's .raw index file.
        /// </summary>
        public const string RawDataFolderName = "GNSS Raw Data";
        /// <summary>
        /// Subfolder of the map folder that exportButton_Click creates on demand and proposes as
        /// the target folder.
        /// </summary>
        public const string ExportFolderName = "Export";
        /// <summary>
        /// Companion files that travel with a .shp. CloneLayer, BackupLayer and RestoreLayer copy
        /// them, and UndoPostProcessing and RemovePostProcessingLayer delete them, so a change to
        /// this list affects all five.
        /// </summary>
        static readonly string[] shapeCoExtensions = new string[] { ".dbf", ".shx", ".drw", ".prj", ".mnd" };

        /// <summary>
        /// Registers the form with the GNSS library as both unit settings and interface provider,
        /// then builds the unit list, the designer controls, the saved settings and the event
        /// hooks. InitializeComponent must run before LoadDefaults, which sets properties on
        /// ribbonControl and on the style buttons.
        /// </summary>
        public MainForm()
        {
            GNSS.Application.Units = this;
            GNSS.Application.MMI = this;

            // Create Meter, Feet, USFeet List
            coordSystem.CreateLinearUnit(Properties.Resources.Meters, 1);
            // Each unit is registered with its length in meters, for example 1 foot = 0.3048 m.
            // The survey foot on the next line is slightly longer, about 0.3048006 m.
            coordSystem.CreateLinearUnit(Properties.Resources.Feet, 0.3048);
            coordSystem.CreateLinearUnit(Properties.Resources.SurveyFeet, 0.304800609601219);

            // Required by designer
            InitializeComponent();

            // Reads the color scheme, toolbar layout, map units, quality thresholds and passcode
            // from the registry.
            LoadDefaults();
            // The recent-file list persists under the application's key in the current user's
            // registry and is saved back in MainForm_FormClosing.
            mruList.Load("Software\\Fentera\\MMO\\MRU");

            // These are static events. A change to any layer's settings redraws the map and
            // rebuilds the tree icons, and a unit change redraws the map.
            MapLayer.SettingsChanged += mapLayer_SettingsChanged;
            Map.UnitsChanged += map_UnitsChanged;
            
            // Mouse tracking drives the coordinate readout in the status bar while no feature is
            // selected.
            mapView.MouseLeave += mapView_MouseLeave;
            mapView.MouseMove += mapView_MouseMove;
            // Stored in a static, so every vector layer draws with the symbol list owned by this
            // map view.
            VectorLayer.symbols = mapView.SymbolList;

            // Station definitions come from a folder under the common program files folder when
            // that folder exists, otherwise from the executable's folder.
            string stationFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Fentera\\CORS");
            if (Directory.Exists(stationFolderPath))
                webReferenceStationNetwork.Load(stationFolderPath);
            else
                webReferenceStationNetwork.Load(System.Windows.Forms.Application.StartupPath);
            // In Windows Forms, a width of -2 sizes a column to its header, and the last column
            // fills the remaining width, so the timeline column stretches with the list.
            timeTagColumnHeader.Width = -2;

            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = string.Format("MobileMapper Office {0}.{1}", v.Major, v.Minor);

            // Replaces the ribbon's built-in captions for minimize, maximize and the quick access
            // toolbar dialogs with strings from the application resources, so they follow the
            // application's language.
            ribbonControl.SystemText.MaximizeRibbonText = Properties.Resources.MaximizeRibbonText;
            ribbonControl.SystemText.MinimizeRibbonText = Properties.Resources.MinimizeRibbonText;
            ribbonControl.SystemText.QatAddItemText = Properties.Resources.QatAddItemText;
            ribbonControl.SystemText.QatCustomizeMenuLabel = Properties.Resources.QatCustomizeMenuLabel;
            ribbonControl.SystemText.QatCustomizeText = Properties.Resources.QatCustomizeText;
            ribbonControl.SystemText.QatDialogAddButton = Properties.Resources.QatDialogAddButton;
            ribbonControl.SystemText.QatDialogCancelButton = Properties.Resources.QatDialogCancelButton;
            ribbonControl.SystemText.QatDialogCaption = Properties.Resources.QatDialogCaption;
            ribbonControl.SystemText.QatDialogCategoriesLabel = Properties.Resources.QatDialogCategoriesLabel;
            ribbonControl.SystemText.QatDialogOkButton = Properties.Resources.QatDialogOkButton;
            ribbonControl.SystemText.QatDialogPlacementCheckbox = Properties.Resources.QatDialogPlacementCheckbox;
            ribbonControl.SystemText.QatDialogRemoveButton = Properties.Resources.QatDialogRemoveButton;
            ribbonControl.SystemText.QatPlaceAboveRibbonText = Properties.Resources.QatPlaceAboveRibbonText;
            ribbonControl.SystemText.QatPlaceBelowRibbonText = Properties.Resources.QatPlaceBelowRibbonText;
            ribbonControl.SystemText.QatRemoveItemText = Properties.Resources.QatRemoveItemText;

            // Known stations are cached in the user's temporary folder between runs and saved back
            // when the form closes.
            RawDataFile.knownStationList.Load(Path.Combine(Path.GetTempPath(), "KnownStations.xml"));
        }

        /// <summary>
        /// Picks the map to show at startup: the first command-line argument that is an existing
        /// .map file, else the most recent file, else the new map dialog. If that dialog is
        /// cancelled, the form keeps its initial empty map with the designer's disabled buttons.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Open file provided through command line
            string[] argv = Environment.GetCommandLineArgs();
            // The executable's own path is among the arguments but does not end in .map, so it
            // never matches.
            foreach (string arg in argv)
            {
                if (File.Exists(arg) && Path.GetExtension(arg).ToLower() == ".map")
                {
                    OpenFile(arg);
                    return;
                }
            }


            // Open last file from what is available
            if (mruList.GetFileCount() > 0)
            {
                // A recent path that no longer opens is reported by OpenFile and removed from the
                // list in its failure branch.
                OpenFile(mruList.GetFilePath(0));
                return;
            }

            // Open new file
            newButton_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// Saves the settings and the recent list to the registry and the known stations to the
        /// temporary folder. coordSystem is disposed here, so nothing may use it after closing.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveDefaults();
            mruList.Save("Software\\Fentera\\MMO\\MRU");
            coordSystem.Dispose();
            RawDataFile.knownStationList.Save(Path.Combine(Path.GetTempPath(), "KnownStations.xml"));
        }

        /// <summary>
        /// Folder one level above the map's folder, used as the starting folder of the new and open
        /// dialogs. For D:\Work\Site\Site.map it gives D:\Work. With no map path it gives the
        /// Documents folder. For a map directly in a drive root, GetDirectoryName returns null and
        /// the map folder itself is used.
        /// </summary>
        public string RootPath
        {
            get
            {
                if (string.IsNullOrEmpty(map.MapFilePath))
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string mapFolderPath = Path.GetDirectoryName(map.MapFilePath);
                string rootPath = Path.GetDirectoryName(mapFolderPath);
                if (rootPath == null)
                    return mapFolderPath;
                return rootPath;
            }
        }

        /// <summary>
        /// Folder that holds the map file. While map.MapFilePath is empty it falls back to the
        /// temporary folder, so files written then go there.
        /// </summary>
        public string MapFolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(map.MapFilePath))
                    return Path.GetTempPath();
                return Path.GetDirectoryName(map.MapFilePath);
            }
        }

        /// <summary>
        /// Base name shared by the map file, its .raw file and the default export name, for example
        /// Site for Site.map. It gives the untitled resource string when no map path is set.
        /// </summary>
        public string MapFileNameWithoutExtension
        {
            get
            {
                if (string.IsNullOrEmpty(map.MapFilePath))
                    return Properties.Resources.Untitled;
                return Path.GetFileNameWithoutExtension(map.MapFilePath);
            }
        }

        /// <summary>
        /// Raw data live beside the loaded .raw file. Until one is loaded or saved, the default
        /// subfolder under the map folder is assumed. After TryMoveRawDataToGpsFolder reloads the
        /// .raw from the subfolder, this path follows the new location.
        /// </summary>
        public string RawDataFolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(rawDataFiles.RawFilePath))
                    return Path.Combine(MapFolderPath, RawDataFolderName);
                return Path.GetDirectoryName(rawDataFiles.RawFilePath);
            }
        }

        /// <summary>
        /// Derived on every read, so it moves with the map. exportButton_Click creates the folder
        /// if it is missing.
        /// </summary>
        public string ExportFolderPath { get { return Path.Combine(MapFolderPath, ExportFolderName); } }

        /// <summary>
        /// Creates an empty map at the location chosen in NewMapForm and makes it current;
        /// cancelling the dialog changes nothing. The raw data paths are built only after map.Save,
        /// because MapFolderPath and MapFileNameWithoutExtension read map.MapFilePath. That path is
        /// empty on a fresh Map, so building them earlier would give the temporary folder and the
        /// untitled name.
        /// </summary>
        private void newButton_Click(object sender, EventArgs e)
        {
            NewMapForm newMapForm = new NewMapForm();
            newMapForm.RootFolderPath = RootPath;

            if (newMapForm.ShowDialog() == DialogResult.OK)
            {
                if (map != null)
                {
                    // The old map is cleared before the new instance replaces it. SelectFeature
                    // then drops any selection that pointed into the old map's layers.
                    map.Clear();
                }
                map = new Map();
                SelectFeature(null, -1);

                if (!Directory.Exists(newMapForm.MapFolderPath))
                    Directory.CreateDirectory(newMapForm.MapFolderPath);
                map.Save(newMapForm.MapFilePath);
                mruList.Add(newMapForm.MapFilePath);

                // A fresh, empty raw data collection is saved as GNSS Raw Data\<map name>.raw, the
                // first place OpenFile looks later.
                rawDataFiles = new RawDataFileCollection();
                string rawDataFolderPath = Path.Combine(MapFolderPath, RawDataFolderName);
                if (!Directory.Exists(rawDataFolderPath)) Directory.CreateDirectory(rawDataFolderPath);
                string rawFilePath = Path.Combine(rawDataFolderPath, MapFileNameWithoutExtension + ".raw");
                rawDataFiles.Save(rawFilePath);
                
                PopulateMapLayerTreeView();
                PopulateRawDataListView();

                // With no layers yet, the zoom applies to an empty map and the selection falls on
                // the map's root node, which shows the map in the property grid.
                mapView.ZoomToFit();
                SelectMapLayerTreeViewItem(map);
                mapLayersTreeView.Select();
        
                // On an empty map only adding layers is possible. Rover data need at least one
                // layer, reference data also need a rover file, and processing needs both.
                addLayersButton.Enabled = true;
                reprojectAsButton.Enabled = exportButton.Enabled = false;
                addRoverDataButton.Enabled = false;
                addReferenceDataButton.Enabled = false;
                startProcessButton.Enabled = false;
                undoProcessButton.Enabled = false;
            }
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The trailing '|' is trimmed because a dialog filter must consist of
            // description|pattern pairs; an extra separator would leave an unpaired entry that the
            // dialog rejects.
            openFileDialog.Filter = Properties.Resources.MapFilesFilter.TrimEnd(new char[] { '|' });
            openFileDialog.InitialDirectory = RootPath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                OpenFile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Refreshes the recent-file buttons each time the start menu opens. Each used slot gets a
        /// caption such as '&amp;1. Site.map' with the full path in its tooltip, and slots past the
        /// list's current count are hidden.
        /// </summary>
        private void office2007StartButton_ExpandChange(object sender, EventArgs e)
        {
            ButtonItem[] mruButtons = new ButtonItem[] { mruButton1, mruButton2, mruButton3, mruButton4, mruButton5 };

            // The loop indexes a five-element button array, so the list's maximum count must stay
            // at five or fewer.
            for (int i = 0; i < mruList.GetMaxFileCount(); i++)
            {
                if (i < mruList.GetFileCount())
                {
                    mruButtons[i].Text = string.Format("&{0}. {1}", i + 1, Path.GetFileName(mruList.GetFilePath(i)));
                    mruButtons[i].Tooltip = string.Format(Properties.Resources.MruToolTipFormat, mruList.GetFilePath(i));
                    mruButtons[i].Visible = true;
                }
                else
                {
                    mruButtons[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// The clicked button's position in the array is its index in the recent list. A slot past
        /// the list's end does nothing.
        /// </summary>
        private void mruButton_Click(object sender, EventArgs e)
        {
            ButtonItem[] mruButtons = new ButtonItem[] { mruButton1, mruButton2, mruButton3, mruButton4, mruButton5 };

            for (int i = 0; i < mruButtons.Length; i++)
            {
                if (sender == mruButtons[i] && i < mruList.GetFileCount())
                {
                    OpenFile(mruList.GetFilePath(i));
                }
            }
        }

        /// <summary>
        /// Opens a map and its raw data, then resets every view and button to match. The open
        /// succeeds when the map file opens and its WKT sets the coordinate system; a map with no
        /// layers also counts as opened without a usable coordinate system. On failure the map and
        /// raw data are cleared, the path leaves the recent list and every data button is disabled.
        /// </summary>
        private void OpenFile(string filePath)
        {
            bool success = false;
            // Clearing the selection first keeps selectedFeature from pointing into layers that
            // Open is about to replace.
            SelectFeature(null, -1);

            if (map.Open(filePath))
            {
                if (coordSystem.SetFromWKT(map.GetCoordSystemWkt()))
                {
                    // Update map coordinate system names
                    map.SetCoordSystemName(coordSystem.IsLatLon() ? coordSystem.GetDatumName() : coordSystem.GetSystemName(), coordSystem.GetVerticalDatumName());
                    // The shared layer statics follow the coordinate system. unitsToMeters is the
                    // inverse of MetersToUnits, so a foot-based system with 1 m = 3.28084 units
                    // gives 0.3048.
                    MapLayer.isLatLon = coordSystem.IsLatLon();
                    MapLayer.unitsToMeters = 1.0 / coordSystem.MetersToUnits(1.0);
                    success = true;
                }
                else if (map.GetLayerCount() == 0)
                    success = true;
            }

            if (success)
            {
                // Looks for the .raw file in the raw data subfolder first, then directly in the
                // map folder; a file found there is moved by TryMoveRawDataToGpsFolder. If neither
                // exists, an empty collection is created and saved in the subfolder.
                string rawDataFolderPath = Path.Combine(MapFolderPath, RawDataFolderName);
                string rawFilePath = Path.Combine(rawDataFolderPath, MapFileNameWithoutExtension + ".raw");
                if (File.Exists(rawFilePath))
                {
                    rawDataFiles.Load(rawFilePath);
                }
                else // Try former .raw file location: same as map
                {
                    rawFilePath = Path.Combine(MapFolderPath, MapFileNameWithoutExtension + ".raw");
                    if (File.Exists(rawFilePath))
                    {
                        rawDataFiles.Load(rawFilePath);
                        TryMoveRawDataToGpsFolder();
                    }
                    else // No raw data in any location
                    {
                        rawDataFiles = new RawDataFileCollection();
                        if (!Directory.Exists(rawDataFolderPath)) Directory.CreateDirectory(rawDataFolderPath);
                        rawFilePath = Path.Combine(rawDataFolderPath, MapFileNameWithoutExtension + ".raw");
                        rawDataFiles.Save(rawFilePath);
                    }
                }

                PopulateMapLayerTreeView();
                PopulateRawDataListView();

                mapView.ZoomToFit();
                SelectMapLayerTreeViewItem(map);
                mapLayersTreeView.Select();

                // The recent list records the path only after the map and raw data have loaded.
                mruList.Add(filePath);

                addLayersButton.Enabled = true;
                // Button rules shared with the other handlers: export and reproject need an
                // exportable layer, rover data need a layer, reference data a layer and a rover
                // file, and processing needs all of these plus a reference file. Undo depends on
                // the Vectors shapefile existing on disk.
                reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                undoProcessButton.Enabled = PostProcessingDone();

                // Layers listed in the map file that could not be opened are shown together in one
                // message, one path per line.
                if (map.MissingLayers.Count > 0)
                {
                    StringBuilder str = new StringBuilder();
                    foreach (string missingLayer in map.MissingLayers)
                    {
                        str.AppendLine(missingLayer);
                    }
                    MessageBoxEx.Show(string.Format(Properties.Resources.FailedToOpenMapLayerFormat, str.ToString()));
                    // Reset the map file content
                    saveMapFile();
                }
            }
            else
            {
                // The failure branch clears the same Map instance rather than replacing it, so the
                // form keeps an empty map after a failed open.
                MessageBoxEx.Show(string.Format(Properties.Resources.FailedToOpenMapFormat, filePath));
                map.Clear();
                rawDataFiles.Clear();

                PopulateMapLayerTreeView();
                PopulateRawDataListView();

                mapView.ZoomToFit();

                mruList.Remove(filePath);

                addLayersButton.Enabled = false;
                reprojectAsButton.Enabled = exportButton.Enabled = false;
                addRoverDataButton.Enabled = false;
                addReferenceDataButton.Enabled = false;
                startProcessButton.Enabled = false;
                undoProcessButton.Enabled = false;
            }
        }

        /// <summary>
        /// Moves raw data kept directly in the map folder into the raw data subfolder. It acts only
        /// when the .raw file lies in the map folder itself, and returns false otherwise. All files
        /// are copied first, the .raw is reloaded from its new place, and only then are the
        /// originals deleted, so a failed copy or reload leaves the old layout in use.
        /// </summary>
        private bool TryMoveRawDataToGpsFolder()
        {
            string mapFolderPath = MapFolderPath;

            if (!string.Equals(mapFolderPath, Path.GetDirectoryName(rawDataFiles.RawFilePath), StringComparison.InvariantCultureIgnoreCase))
                return false;

            // List all files to move
            List<string> fileList = new List<string>();
            // The list starts with the .raw index itself. For each raw file it adds the
            // post-processing file, the source file if present, and companions that depend on the
            // source format.
            fileList.Add(rawDataFiles.RawFilePath);

            foreach (RawDataFile rawData in rawDataFiles)
            {
                fileList.Add(Path.Combine(mapFolderPath, rawData.PostProcessingFileName));

                string fileName = Path.Combine(mapFolderPath, rawData.FileName);
                if (File.Exists(fileName))
                    fileList.Add(fileName);

                switch (rawData.SourceFileFormat)
                {
                    case RawDataFile.FileFormatType.SIRF:
                        // In this case the companion has the same base name with a .crw extension.
                        fileName = Path.Combine(mapFolderPath, Path.GetFileNameWithoutExtension(rawData.FileName) + ".crw");
                        if (File.Exists(fileName))
                            fileList.Add(fileName);
                        
                       break;

                    case RawDataFile.FileFormatType.RINEX:
                        char[] suffixList = { 'n', 'm', 'g', 'l', 'p', 'h', 'b', 'c', 's' };
                        foreach (char suffix in suffixList)
                        {
                            // Companion names come from the observation extension by turning 'd'
                            // into 'o' and then 'o' into the suffix letter. For A001.15o this
                            // tries A001.15n, A001.15m and so on, and A001.15d maps the same way.
                            fileName = Path.Combine(mapFolderPath, Path.GetFileNameWithoutExtension(rawData.FileName) + Path.GetExtension(rawData.FileName).ToLower().Replace('d', 'o').Replace('o', suffix));
                            if (File.Exists(fileName))
                                fileList.Add(fileName);
                        }

                        break;

                    case RawDataFile.FileFormatType.FENTERA:
                        // For this format the companions differ only in the first character of the
                        // file name, so each prefix replaces that character. For X1234.dat the
                        // candidates are P1234.dat, E1234.dat and so on.
                        string[] FenteraPrefixList = { "P", "E", "D", "M", "S", "W" };
                        foreach (string prefix in FenteraPrefixList)
                        {
                            fileName = Path.Combine(mapFolderPath, prefix + Path.GetFileName(rawData.FileName).Substring(1));
                            if (File.Exists(fileName))
                                fileList.Add(fileName);
                        }
                        break;

                    case RawDataFile.FileFormatType.ATOM:
                        // Here the single companion replaces the first character with 'a', so
                        // G1234.dat gives a1234.dat.
                        fileName = Path.Combine(mapFolderPath, "a" + Path.GetFileName(rawData.FileName).Substring(1));
                        if (File.Exists(fileName))
                            fileList.Add(fileName);
                        break;
                }
            }

            // Create and use 'GNSS Raw Data' folder
            string rawDataFolderPath = Path.Combine(MapFolderPath, RawDataFolderName);
            if (!Directory.Exists(rawDataFolderPath)) Directory.CreateDirectory(rawDataFolderPath);

            bool allMoved = true;
            foreach (string sourcePath in fileList)
            {
                // Any failed copy abandons the move before anything is deleted.
                try
                {
                    File.Copy(sourcePath, Path.Combine(rawDataFolderPath, Path.GetFileName(sourcePath)), allMoved);
                }
                catch
                {
                    return false;
                }
            }

            // Reloading from the copy makes rawDataFiles.RawFilePath point into the subfolder. If
            // the reload fails, the originals are kept and false is returned.
            string rawFilePath = Path.Combine(rawDataFolderPath, MapFileNameWithoutExtension + ".raw");
            if (!rawDataFiles.Load(rawFilePath))
                return false;
            
            // Delete failures are ignored, because every file already exists in the subfolder.
            foreach (string sourcePath in fileList)
            {
                try
                {
                    File.Delete(sourcePath);
                }
                catch { }
            }
            
            return true;
        }

        private void saveMapFile()
        {
            map.Save(map.MapFilePath);
        }

        /// <summary>
        /// Writes the raw collection to &lt;map name&gt;.raw inside RawDataFolderPath. Every add
        /// and remove calls this right away, so the file matches the list.
        /// </summary>
        public void saveRawFile()
        {
            string rawFilePath = Path.Combine(RawDataFolderPath, MapFileNameWithoutExtension + ".raw");
            rawDataFiles.Save(rawFilePath);
        }

        /// <summary>
        /// Writes a copy of the map in another coordinate system. The target starts as a WKT copy
        /// of the current system, so the dialog opens on it; a second dialog picks the new map's
        /// location, and cancelling either stops before any file is written. Only visible shape
        /// layers are copied, each point going from local to WGS to target coordinates, and the new
        /// map is then saved and opened in place of the current one.
        /// </summary>
        private void reprojectAsButton_Click(object sender, EventArgs e)
        {
            MCoordSystemEx targetCoordSystem = new MCoordSystemEx();
            targetCoordSystem.SetFromWKT(coordSystem.GetWkt());
            CoordinateSystemForm coordSystemForm = new CoordinateSystemForm(targetCoordSystem);
            if (coordSystemForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string wkt = targetCoordSystem.GetWkt();

            NewMapForm newMapForm = new NewMapForm();
            newMapForm.RootFolderPath = RootPath;
            if (newMapForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            Map newMap = new Map();
            newMap.SetCoordSystemWkt(wkt);

            if (!Directory.Exists(newMapForm.MapFolderPath))
                Directory.CreateDirectory(newMapForm.MapFolderPath);

            // Progress appears in a modeless window owned by this form.
            progressForm = new RunningForm();
            progressForm.Show(this);
            progressForm.Text = Properties.Resources.MapReprojection;
            progressForm.StatusText = Properties.Resources.ReprojectingLayers;
            progressForm.Refresh();

            // Shape layers whose storage holds measurements are skipped, and a single message
            // after the copy says some were left out.
            bool unsupportedMeasurementShapeFile = false;
            for (int i = 0, max = map.GetLayerCount(); i < max; i++)
            {
                // Percentages use integer arithmetic. With 4 layers, layer index 1 sets 50; inside
                // it, feature 5 of 10 shows (1*10+5)*100/4/10 = 37.
                progressForm.ProgressPercentage = (i + 1) * 100 / max;
                MapLayer layer = map.GetLayer(i);
                if (layer.isVisible && layer is ShapeLayer)
                {
                    ShapeLayer fromShapeLayer = layer as ShapeLayer;
                    ShapeStorage fromStorage = fromShapeLayer.GetStorage() as ShapeStorage;
                    if (fromStorage.GotMeasurments())
                    {
                        // Reprojection of shape files with measurements is not supported yet
                        unsupportedMeasurementShapeFile = true;
                    }
                    else
                    {
                        // The copy keeps the source file name but is written to the new map
                        // folder. Attribute definitions are copied one by one and saved before any
                        // feature is written.
                        string filePath = Path.Combine(newMapForm.MapFolderPath, Path.GetFileName(fromStorage.GetFilePath()));
                        ShapeLayer toShapeLayer = (ShapeLayer)newMap.AddNewLayer(filePath, fromStorage.GetGeometryType(), fromStorage.GetDimension());
                        ShapeStorage toStorage = toShapeLayer.GetStorage() as ShapeStorage;
                        foreach (VectorLayer.MapLayerAttributeDefinition definition in fromShapeLayer.LayerAttributes)
                        {
                            toShapeLayer.LayerAttributes.Add(new VectorLayer.MapLayerAttributeDefinition(definition));
                        }
                        toShapeLayer.LayerAttributes.Save();

                        toShapeLayer.LayerSymbol = fromShapeLayer.LayerSymbol;
                        toShapeLayer.LayerColor = fromShapeLayer.LayerColor;
                        toShapeLayer.LayerStyle = fromShapeLayer.LayerStyle;
                        toShapeLayer.LayerFill = fromShapeLayer.LayerFill;
                        toShapeLayer.LayerScale = fromShapeLayer.LayerScale;

                        // The scratch coordinates and the line object are reused for every
                        // feature, and GetLine refills the line each time.
                        double x = 0, y = 0, z = 0, lon = 0, lat = 0, height = 0;
                        AttributeCollection attributes = new AttributeCollection();
                        
                        MapData.Line line = toShapeLayer.NewLine();
                        for (int j = 0, jmax = fromStorage.GetFeatureCount(); j < jmax; j++)
                        {
                            progressForm.ProgressPercentage = (i * jmax + j) * 100 / max / jmax;
                            if (fromStorage.GetAttributes(j, ref attributes))
                            {
                                if (fromStorage.GetGeometryType() == GeometryType.Point)
                                {
                                    if (fromStorage.GetPoint(j, ref x, ref y, ref z))
                                    {
                                        // A point whose conversion fails at either step is left
                                        // out of the new layer.
                                        if (coordSystem.LocalToWgs(x, y, z, ref lon, ref lat, ref height))
                                        {
                                            if (targetCoordSystem.WgsToLocal(lon, lat, height, ref x, ref y, ref z))
                                            {
                                                toStorage.AddPoint(x, y, z, attributes);
                                            }
                                        }
                                    }
                                }
                                else if (fromStorage.GetGeometryType() == GeometryType.Line || fromStorage.GetGeometryType() == GeometryType.Polygon)
                                {
                                    if (fromStorage.GetLine(j, line))
                                    {
                                        // Vertices are converted in place on the reused line,
                                        // which is then added with the feature's attributes.
                                        for (int k = 0, kmax = line.GetPointCount(); k < kmax; k++)
                                        {
                                            if (line.GetPoint(k, ref x, ref y, ref z))
                                            {
                                                if (coordSystem.LocalToWgs(x, y, z, ref lon, ref lat, ref height))
                                                {
                                                    if (targetCoordSystem.WgsToLocal(lon, lat, height, ref x, ref y, ref z))
                                                    {
                                                        line.SetPoint(k, x, y, z);
                                                    }
                                                }
                                            }
                                        }
                                        toStorage.AddLine(line, attributes);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The new map is saved and released before OpenFile reloads it from disk, so the saved
            // file becomes the current map.
            newMap.Save(newMapForm.MapFilePath);
            newMap.Clear();

            progressForm.Close();

            if (unsupportedMeasurementShapeFile)
            {
                MessageBoxEx.Show(Properties.Resources.MeasurementsReprojectionIsNotSupported);
            }

            OpenFile(newMapForm.MapFilePath);
        }

        /// <summary>
        /// Applies new quality thresholds. If a previous run left a Vectors shapefile, the good and
        /// bad vector layers are rebuilt against the new limits and the map is saved.
        /// </summary>
        private void optionsButton_Click(object sender, EventArgs e)
        {
            OptionsForm optionsForm = new OptionsForm();
            optionsForm.qc = qc;
            if (optionsForm.ShowDialog() == DialogResult.OK)
            {
                qc = optionsForm.qc;
                if (CheckPostProcessingVectorQuality())
                {
                    saveMapFile();
                    PopulateMapLayerTreeView();
                    mapView.ZoomToFit();
                }
            }
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            AboutBox aboutBox = new AboutBox();
            aboutBox.ShowDialog();
        }

        /// <summary>
        /// Display name for tree nodes; an empty or null name shows the untitled resource string.
        /// </summary>
        public static string LayerName(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return Properties.Resources.Untitled;
            return layerName;
        }

        /// <summary>
        /// Rebuilds the layer tree from scratch: one checked root node for the map and one child
        /// per layer in map order, each tagged with its object. Image list entries below
        /// LayerImageIndex.Layers are fixed icons; every entry from that index on is removed and
        /// re-added, so layer j uses image Layers + j. RefreshMapLayerTreeViewImages relies on this
        /// order.
        /// </summary>
        public void PopulateMapLayerTreeView()
        {
            mapLayersTreeView.Nodes.Clear();
            while ((int)LayerImageIndex.Layers < mapImageList.Images.Count)
                mapImageList.Images.RemoveAt((int)LayerImageIndex.Layers);
            
            TreeNode node = new TreeNode();
            node.Text = LayerName(MapFileNameWithoutExtension);
            node.Checked = true;
            node.ImageIndex = node.SelectedImageIndex = (int)LayerImageIndex.Map;
            node.Tag = map;

            int i = (int)LayerImageIndex.Layers;
            for (int j = 0; j < map.GetLayerCount(); j++)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = LayerName(map.GetLayer(j).GetName());
                childNode.Checked = map.GetLayer(j).isVisible;
                mapImageList.Images.Add(map.GetLayer(j).GetLayerImage());
                childNode.ImageIndex = childNode.SelectedImageIndex = i++;
                childNode.Tag = map.GetLayer(j);
                node.Nodes.Add(childNode);
            }
            mapLayersTreeView.Nodes.Add(node);
            mapLayersTreeView.ExpandAll();
        }

        /// <summary>
        /// Finds the node whose Tag is the same object reference. No node carries a null tag, so a
        /// null or unknown tag leaves the selection unchanged.
        /// </summary>
        public void SelectMapLayerTreeViewItem(object tag)
        {
            if (mapLayersTreeView.Nodes.Count > 0)
            {
                TreeNode rootNode = mapLayersTreeView.Nodes[0];
                if (rootNode.Tag == tag)
                {
                    mapLayersTreeView.SelectedNode = rootNode;
                    return;
                }
                foreach (TreeNode childNode in rootNode.Nodes)
                {
                    if (childNode.Tag == tag)
                    {
                        mapLayersTreeView.SelectedNode = childNode;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates the per-layer icons after a style change without rebuilding the nodes. It
        /// assumes the tree still lists the layers in map order, as PopulateMapLayerTreeView built
        /// it.
        /// </summary>
        public void RefreshMapLayerTreeViewImages()
        {
            while ((int)LayerImageIndex.Layers < mapImageList.Images.Count)
                mapImageList.Images.RemoveAt((int)LayerImageIndex.Layers);
            for (int j = 0; j < map.GetLayerCount(); j++)
            {
                mapImageList.Images.Add(map.GetLayer(j).GetLayerImage());
            }
            mapLayersTreeView.Refresh();
        }

        /// <summary>
        /// Checking or unchecking the root sets every child to match. Each of those assignments
        /// raises AfterCheck again, which lands in the layer branch and sets that layer's
        /// visibility; the root's own check changes nothing on the map.
        /// </summary>
        private void mapLayersTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // check if parent
            if (e.Node.Parent == null)
            {
                foreach (TreeNode childNode in e.Node.Nodes)
                {
                    childNode.Checked = e.Node.Checked;
                }
            }
            else if (e.Node.Tag != null && e.Node.Tag.GetType().IsSubclassOf(typeof(MapLayer)))
            {
                // Only tags whose type derives from MapLayer reach this branch, because of the
                // IsSubclassOf test. Hiding the layer that holds the selected feature clears the
                // selection.
                MapLayer layer = (MapLayer)e.Node.Tag;
                layer.isVisible = e.Node.Checked;
                if (!layer.isVisible && selectedFeature.layer == layer) SelectFeature(null, -1);
                mapView.Refresh();
                reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
            }
        }

        /// <summary>
        /// Focusing the tree drops any feature selection and shows the selected node's object in
        /// the property grid. The remove button is usable only for layer nodes, not for the map
        /// root.
        /// </summary>
        private void mapLayersTreeView_Enter(object sender, EventArgs e)
        {
            SelectFeature(null, -1);
            TreeNode selectNode = mapLayersTreeView.SelectedNode;
            if (selectNode != null)
            {
                object selectObject = selectNode.Tag;
                removeLayerButton.Enabled = selectObject is MapLayer;
                propertyGrid.SelectedObject = selectObject;
            }
        }

        /// <summary>
        /// The same rule applies on each selection change: layer nodes enable removal, and every
        /// node's object goes to the property grid.
        /// </summary>
        private void mapLayersTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode selectNode = e.Node;
            object selectObject = selectNode.Tag;
            removeLayerButton.Enabled = selectObject is MapLayer;
            propertyGrid.SelectedObject = selectObject;
        }

        /// <summary>
        /// Leaving the tree disables layer removal, so the button acts only while the tree is in
        /// use.
        /// </summary>
        private void mapLayersTreeView_Leave(object sender, EventArgs e)
        {
            removeLayerButton.Enabled = false;
        }

        /// <summary>
        /// Delete in the tree removes the selected layer, as the ribbon button would.
        /// </summary>
        private void mapLayersTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                removeLayerButton_Click(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the selected layer from the map and saves the map. Selection and property grid
        /// entries that referred to the layer are cleared, and the enabled state of the ribbon
        /// buttons is recomputed from the new layer count.
        /// </summary>
        private void removeLayerButton_Click(object sender, EventArgs e)
        {
            TreeNode selectNode = mapLayersTreeView.SelectedNode;
            if (selectNode != null)
            {
                object selectObject = selectNode.Tag;
                if (selectObject is MapLayer)
                {
                    // The next sibling's tag is taken before removal, so the selection moves to
                    // the following layer. Removing the last layer leaves the tag null, and then
                    // nothing is selected.
                    object tag = null;
                    TreeNode parent = selectNode.Parent;
                    if (parent != null)
                    {
                        int itemIndex = parent.Nodes.IndexOf(selectNode);
                        itemIndex++;
                        if (itemIndex < parent.Nodes.Count)
                            tag = parent.Nodes[itemIndex].Tag;
                    }
                    map.RemoveLayer((MapLayer)selectObject);
                    if (selectedFeature.layer == selectObject) SelectFeature(null, -1);
                    if (propertyGrid.SelectedObject == selectObject) propertyGrid.SelectedObject = null;
                    saveMapFile();
                    PopulateMapLayerTreeView();
                    SelectMapLayerTreeViewItem(tag);
                    mapView.ZoomToFit();
                    reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                    addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                    addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                    startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                }
            }
        }

        /// <summary>
        /// Tooltip text for a node: the map file path for the root, the layer's file path for a
        /// layer, and an empty string otherwise.
        /// </summary>
        private string GetToolTipText(object tag)
        {
            if (tag != null)
            {
                if (tag is Map)
                    return (tag as Map).MapFilePath;
                else if (tag is MapLayer)
                    return (tag as MapLayer).GetFilePath();
            }
            return "";
        }

        /// <summary>
        /// One tooltip serves the whole tree, so its text is swapped as the mouse crosses nodes.
        /// SetToolTip is called only when the text changes, and empty space clears it.
        /// </summary>
        private void mapLayersTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            TreeNode node = mapLayersTreeView.GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                if (node.Tag != null)
                {
                    string toolTip = GetToolTipText(node.Tag);
                    if (toolTip != toolTip1.GetToolTip(mapLayersTreeView))
                    {
                        toolTip1.SetToolTip(mapLayersTreeView, toolTip);
                    }
                }
                else
                {
                    toolTip1.SetToolTip(mapLayersTreeView, "");
                }
            }
            else
            {
                toolTip1.SetToolTip(mapLayersTreeView, "");
            }
        }

        /// <summary>
        /// Rebuilds the list from rawDataFiles in collection order. Each row holds the file name
        /// without its folder, start and end in local time, the measurements text, and a single
        /// space as placeholder for the timeline that rawDataListViewEx_DrawSubItem paints. The
        /// icon follows the file type, and the tag holds the RawDataFile for selection and removal.
        /// </summary>
        private void PopulateRawDataListView()
        {
            rawDataListViewEx.Items.Clear();
            ListViewItem item;
            foreach (RawDataFile rawDataFile in rawDataFiles)
            {
                item = new ListViewItem(new string[]{Path.GetFileName(rawDataFile.FileName), rawDataFile.StartTime.ToLocalTime().ToString(),
                        rawDataFile.EndTime.ToLocalTime().ToString(), rawDataFile.Measurements, " "});
                if ( rawDataFile.FileType == RawDataFile.DataType.Rover)
                    item.ImageIndex = (int)RawDataImageIndex.Rover;
                else
                    item.ImageIndex = (int)RawDataImageIndex.Reference;
                item.Tag = rawDataFile;
                rawDataListViewEx.Items.Add(item);
            }
        }

        /// <summary>
        /// Selects the first item whose tag is the same object reference; an unknown tag selects
        /// nothing.
        /// </summary>
        public void SelectRawDataListViewItem(object tag)
        {
            foreach (ListViewItem item in rawDataListViewEx.Items)
            {
                if (item.Tag == tag)
                {
                    item.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Scales each file's time range against the span of the whole collection, inside the cell
        /// narrowed by 5 px on each side.
        /// </summary>
        private void rawDataListViewEx_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // The time tag column is owner-drawn as a timeline bar; the others draw normally.
            if (e.ColumnIndex == timeTagColumnHeader.Index && e.Item.Tag != null && e.Item.Tag.GetType() == typeof(RawDataFile))
            {
                RawDataFile rawDataFile = (RawDataFile)e.Item.Tag;
                DateTime fileStartTime = rawDataFile.StartTime;
                DateTime fileEndTime = rawDataFile.EndTime;
                TimeSpan fileDuration = fileEndTime - fileStartTime;
                DateTime rawDataStartTime = rawDataFiles.StartTime;
                DateTime rawDataEndTime = rawDataFiles.EndTime;
                TimeSpan rawDataDuration = rawDataEndTime - rawDataStartTime;

                // A zero-length file or collection draws nothing, which also keeps the divisions
                // below away from zero.
                if (fileDuration.TotalSeconds > 0 && rawDataDuration.TotalSeconds > 0)
                {
                    TimeSpan delayTime = fileStartTime - rawDataStartTime;
                    int left = e.Bounds.Left + 5;
                    int width = e.Bounds.Width - 10;
                    // Example: a collection from 10:00 to 12:00 (7200 s), a file from 10:30 to
                    // 11:30, and a 210 px cell starting at x = 0. That gives width = 200, bar left
                    // = 5 + 1800*200/7200 = 55, and bar width = 3600*200/7200 = 100.
                    int rectLeft = left + (int)(delayTime.TotalSeconds * width / rawDataDuration.TotalSeconds);
                    int rectTop = e.Bounds.Top;
                    int rectWidth = (int)(fileDuration.TotalSeconds * width / rawDataDuration.TotalSeconds);
                    int rectHeight = e.Bounds.Height;

                    Rectangle rect = new Rectangle(rectLeft, rectTop, rectWidth, rectHeight);
                    // Shrinks the bar by 1 px on each side and by a quarter of the row height at
                    // top and bottom, so a 20 px row gives a 10 px tall bar. A very short file
                    // still gets at least 2 px.
                    rect.Inflate(-1, -rect.Height / 4);
                    rect.Width = Math.Max(2, rect.Width);

                    // Rover files draw in blue shades and reference files in orange to yellow.
                    // Each brush is disposed right after its fill.
                    if (rawDataFile.FileType == RawDataFile.DataType.Rover)
                    {
                        LinearGradientBrush rBrush = new LinearGradientBrush(rect, Color.Blue, Color.LightBlue, LinearGradientMode.Vertical);
                        rBrush.SetSigmaBellShape(0.5f, 0.8f);
                        e.Graphics.FillRectangle(rBrush, rect);
                        rBrush.Dispose();
                    }
                    else
                    {
                        LinearGradientBrush rBrush = new LinearGradientBrush(rect, Color.FromArgb(255, 200, 100), Color.FromArgb(255, 255, 128), LinearGradientMode.Vertical);
                        rBrush.SetSigmaBellShape(0.5f, 0.8f);
                        e.Graphics.FillRectangle(rBrush, rect);
                        rBrush.Dispose();
                    }

                    e.Graphics.DrawRectangle(Pens.Black, rect);
                }
            }
        }

        /// <summary>
        /// Focusing the list drops any feature selection. If a row is selected, removal is enabled
        /// and that file is shown in the property grid.
        /// </summary>
        private void rawDataListViewEx_Enter(object sender, EventArgs e)
        {
            SelectFeature(null, -1);
            if (rawDataListViewEx.SelectedItems.Count > 0)
            {
                removeRawDataButton.Enabled = true;
                propertyGrid.SelectedObject = rawDataListViewEx.SelectedItems[0].Tag;
            }
        }

        /// <summary>
        /// The removal icon follows the selected file's type; with nothing selected the button is
        /// disabled.
        /// </summary>
        private void rawDataListViewEx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rawDataListViewEx.SelectedItems.Count > 0)
            {
                RawDataFile rawDataFile = (RawDataFile)rawDataListViewEx.SelectedItems[0].Tag;
                if (rawDataFile.FileType == RawDataFile.DataType.Reference)
                    removeRawDataButton.Image = Properties.Resources.RemoveReferenceData;
                else
                    removeRawDataButton.Image = Properties.Resources.RemoveRoverData;
                removeRawDataButton.Enabled = true;
                propertyGrid.SelectedObject = rawDataListViewEx.SelectedItems[0].Tag;
            }
            else
            {
                removeRawDataButton.Enabled = false;
            }
        }

        /// <summary>
        /// Leaving the list disables removal, which downloadReferenceDataButton_Click also reads as
        /// a sign that no rover row is in use.
        /// </summary>
        private void rawDataListViewEx_Leave(object sender, EventArgs e)
        {
            removeRawDataButton.Enabled = false;
        }

        private void rawDataListViewEx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                removeRawDataButton_Click(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the selected files from the collection, saves the .raw file and rebuilds the
        /// list.
        /// </summary>
        private void removeRawDataButton_Click(object sender, EventArgs e)
        {
            if (rawDataListViewEx.SelectedItems.Count > 0)
            {
                int selectedIndex = rawDataListViewEx.SelectedIndices[0];
                foreach (ListViewItem item in rawDataListViewEx.SelectedItems)
                {
                    rawDataFiles.Remove((RawDataFile)item.Tag);
                }
                saveRawFile();
                PopulateRawDataListView();
                
                // Reselects the row at the old index, or the new last row if the list got shorter.
                // Removing index 2 of 3 leaves two rows and selects index 1; an empty list clears
                // the grid and disables the button.
                selectedIndex = Math.Min(selectedIndex, rawDataListViewEx.Items.Count - 1);
                if (selectedIndex >= 0)
                {
                    rawDataListViewEx.Items[selectedIndex].Selected = true;
                }
                else
                {
                    propertyGrid.SelectedObject = null;
                    removeRawDataButton.Enabled = false;
                }
                
                addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
            }
        }

        private void mapLayer_SettingsChanged(object sender, EventArgs e)
        {
            mapView.Refresh();
            RefreshMapLayerTreeViewImages();
        }

        private void map_UnitsChanged(object sender, EventArgs e)
        {
            mapView.Refresh();
        }

        /// <summary>
        /// Restores the ready text when the mouse leaves the map, unless the label is showing a
        /// selected feature's coordinates.
        /// </summary>
        private void mapView_MouseLeave(object sender, EventArgs e)
        {
            if (!selectedFeature.IsValid)
                statusLabel.Text = Properties.Resources.Ready;
        }

        /// <summary>
        /// Shows the coordinates under the mouse while no feature is selected. A geographic system
        /// shows latitude and longitude, any other system easting and northing, each formatted by
        /// the type converters.
        /// </summary>
        private void mapView_MouseMove(object sender, MouseEventArgs e)
        {
            if (!selectedFeature.IsValid)
            {
                MapPoint point = new MapPoint();
                MapLayer.ScreenToLayer(e.Location, ref point);

                if (MapLayer.isLatLon)
                {
                    LatitudeConverter latitudeConverter = new LatitudeConverter();
                    LongitudeConverter longitudeConverter = new LongitudeConverter();

                    statusLabel.Text = string.Format("{0}: {1} - {2}: {3}",
                        Properties.Resources.Latitude, latitudeConverter.ConvertToString(point.y),
                        Properties.Resources.Longitude, longitudeConverter.ConvertToString(point.x));
                }
                else
                {
                    DistanceConverter distanceConverter = new DistanceConverter();

                    statusLabel.Text = string.Format("{0}: {1} - {2}: {3}",
                        Properties.Resources.Easting, distanceConverter.ConvertToString(point.x),
                        Properties.Resources.Northing, distanceConverter.ConvertToString(point.y));
                }
            }
        }

        /// <summary>
        /// Moves the selected feature's current vertex to the slider value, shows that vertex's
        /// coordinates and height in the status label, and redraws the map. SelectFeature also
        /// calls this directly for features with a single vertex.
        /// </summary>
        private void statusSlider_ValueChanged(object sender, EventArgs e)
        {
            selectedFeature.pointIndex = statusSlider.Value;

            double x = 0, y = 0, z = 0;
            if (selectedFeature.GetCurrentPoint(ref x, ref y, ref z))
            {
                if (MapLayer.isLatLon)
                {
                    LatitudeConverter latitudeConverter = new LatitudeConverter();
                    LongitudeConverter longitudeConverter = new LongitudeConverter();
                    DistanceConverter distanceConverter = new DistanceConverter();

                    statusLabel.Text = string.Format("{0}: {1} - {2}: {3} - {4}: {5}",
                        Properties.Resources.Latitude, latitudeConverter.ConvertToString(y),
                        Properties.Resources.Longitude, longitudeConverter.ConvertToString(x),
                        Properties.Resources.Height, distanceConverter.ConvertToString(z));
                }
                else
                {
                    DistanceConverter distanceConverter = new DistanceConverter();

                    statusLabel.Text = string.Format("{0}: {1} - {2}: {3} - {4}: {5}",
                        Properties.Resources.Easting, distanceConverter.ConvertToString(x),
                        Properties.Resources.Northing, distanceConverter.ConvertToString(y),
                        Properties.Resources.Height, distanceConverter.ConvertToString(z));
                }

                mapView.Refresh();
            }
        }

        /// <summary>
        /// Creates a new point shapefile at the chosen path and adds it to the map. For the map's
        /// first layer the user must confirm a coordinate system, which is then copied into the
        /// map; cancelling that dialog creates nothing. After creation the map is saved, the layer
        /// is selected in the tree, and its attribute definitions open for editing.
        /// </summary>
        private void createPointShapeFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Properties.Resources.PointShapeFileFilter.TrimEnd(new char[] { '|' });
            saveFileDialog.InitialDirectory = MapFolderPath;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (map.GetLayerCount() == 0)
                {
                    CoordinateSystemForm coordSystemForm = new CoordinateSystemForm(coordSystem);
                    if (coordSystemForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    InitMapCoordSystem();
                }

                // The second entry of the dialog's filter makes a 3D layer; any other entry makes
                // a 2D one.
                Dimension dim = saveFileDialog.FilterIndex == 2 ? Dimension.Three : Dimension.Two;
                MapLayer layer = map.AddNewLayer(saveFileDialog.FileName, GeometryType.Point, dim);

                if (layer != null)
                {
                    saveMapFile();
                    PopulateMapLayerTreeView();
                    mapView.ZoomToFit();
                    SelectMapLayerTreeViewItem(layer);
                    mapLayersTreeView.Select();

                    doEditAttributes(layer);

                    reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                    addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                    addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                    startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                }
                else
                {
                    MessageBoxEx.Show(string.Format(Properties.Resources.FailedToCreateFileFormat, saveFileDialog.FileName));
                }
            }
        }

        /// <summary>
        /// Same steps as createPointShapeFile_Click, creating a line shapefile.
        /// </summary>
        private void createLineShapeFileButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Properties.Resources.LineShapeFileFilter.TrimEnd(new char[] { '|' });
            saveFileDialog.InitialDirectory = MapFolderPath;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (map.GetLayerCount() == 0)
                {
                    CoordinateSystemForm coordSystemForm = new CoordinateSystemForm(coordSystem);
                    if (coordSystemForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    InitMapCoordSystem();
                }

                Dimension dim = saveFileDialog.FilterIndex == 2 ? Dimension.Three : Dimension.Two;
                MapLayer layer = map.AddNewLayer(saveFileDialog.FileName, GeometryType.Line, dim);
                
                if (layer != null)
                {
                    saveMapFile();
                    PopulateMapLayerTreeView();
                    mapView.ZoomToFit();
                    SelectMapLayerTreeViewItem(layer);
                    mapLayersTreeView.Select();

                    doEditAttributes(layer);

                    reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                    addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                    addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                    startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                }
                else
                {
                    MessageBoxEx.Show(string.Format(Properties.Resources.FailedToCreateFileFormat, saveFileDialog.FileName));
                }
            }
        }

        /// <summary>
        /// Same steps as createPointShapeFile_Click, creating a polygon shapefile.
        /// </summary>
        private void createPolygonShapeFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Properties.Resources.PolygonShapeFileFilter.TrimEnd(new char[] { '|' });
            saveFileDialog.InitialDirectory = MapFolderPath;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (map.GetLayerCount() == 0)
                {
                    CoordinateSystemForm coordSystemForm = new CoordinateSystemForm(coordSystem);
                    if (coordSystemForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    InitMapCoordSystem();
                }

                Dimension dim = saveFileDialog.FilterIndex == 2 ? Dimension.Three : Dimension.Two;
                MapLayer layer = map.AddNewLayer(saveFileDialog.FileName, GeometryType.Polygon, dim);
                
                if (layer != null)
                {
                    saveMapFile();
                    PopulateMapLayerTreeView();
                    mapView.ZoomToFit();
                    SelectMapLayerTreeViewItem(layer);
                    mapLayersTreeView.Select();

                    doEditAttributes(layer);

                    reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                    addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                    addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                    startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                }
                else
                {
                    MessageBoxEx.Show(string.Format(Properties.Resources.FailedToCreateFileFormat, saveFileDialog.FileName));
                }
            }
        }

        /// <summary>
        /// Opens the attribute definition editor for vector layers; other layer types are ignored.
        /// The definitions are saved only when the dialog returns OK.
        /// </summary>
        private void doEditAttributes(MapLayer layer)
        {
            if (layer is VectorLayer)
            {
                VectorLayer vectorLayer = (VectorLayer)layer;
                LayerAttributesForm layerAttributesForm = new LayerAttributesForm();
                layerAttributesForm.AttributeCollection = vectorLayer.LayerAttributes;

                // The edited layer's geometry type goes into the shared PredefinedAttributes
                // before the dialog opens.
                PredefinedAttributes.CurrentLayerGeometry = layerAttributesForm.AttributeCollection.GetLayerGeometryType();

                if (layerAttributesForm.ShowDialog() == DialogResult.OK)
                {
                    // Save the layer attribute definitions, including the menu permanently
                    layerAttributesForm.AttributeCollection.Save();
                }
            }
        }

        private void importLayersButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Properties.Resources.LayerFilesFilter.TrimEnd(new char[] { '|' });
            openFileDialog.Multiselect = true;
            openFileDialog.InitialDirectory = MapFolderPath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddLayers(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Adds layer files to the map, checking each against the map's coordinate system. When the
        /// added file is the map's first layer, its own WKT, if any, seeds coordSystem and the user
        /// must confirm the system; cancelling removes that layer and returns, leaving any
        /// remaining files unopened. A later layer with no coordinate system or a different one is
        /// kept only if the user answers Yes, and No is the default.
        /// </summary>
        private void AddLayers(string[] fileNames)
        {
            object newObject = null;
            foreach (string filePath in fileNames)
            {
                MapLayer layer = map.AddLayer(filePath);
                if (layer != null)
                {
                    string layerWkt = layer.GetCoordSystemWkt();
                    if (map.GetLayerCount() == 1)
                    {
                        if (layerWkt.Length > 0)
                        {
                            coordSystem.SetFromWKT(layerWkt, true);
                        }
                        CoordinateSystemForm coordSystemForm = new CoordinateSystemForm(coordSystem);
                        if (coordSystemForm.ShowDialog() != DialogResult.OK)
                        {
                            map.RemoveLayer(layer);
                            return;
                        }
                        InitMapCoordSystem();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(layerWkt))
                        {
                            if (MessageBoxEx.Show(string.Format(Properties.Resources.CoordSystemUnknownAreYouSure, layer.GetName()), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                map.RemoveLayer(layer);
                                mapView.Refresh();
                                continue;
                            }
                        }
                        else if (!coordSystem.Compare(layerWkt))
                        {
                            if (MessageBoxEx.Show(string.Format(Properties.Resources.CoordSystemMismatchAreYouSure, layer.GetName()), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                map.RemoveLayer(layer);
                                mapView.Refresh();
                                continue;
                            }
                        }
                    }
                    // newObject ends up holding the last layer kept, which is selected after the
                    // loop.
                    newObject = layer;
                }
                else
                {
                    // A file the map cannot open is reported, and the loop continues with the next
                    // file.
                    MessageBoxEx.Show(string.Format(Properties.Resources.FailedToOpenFileFormat, filePath));
                }
            }

            // The map is saved and the views refreshed only if at least one layer was kept.
            if (newObject != null)
            {
                saveMapFile();

                PopulateMapLayerTreeView();
                mapView.ZoomToFit();
                SelectMapLayerTreeViewItem(newObject);
                mapLayersTreeView.Select();

                reprojectAsButton.Enabled = exportButton.Enabled = map.GetExportableLayerCount() > 0;
                addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
            }
        }

        /// <summary>
        /// Copies coordSystem into the map as WKT and display names and updates the shared layer
        /// statics, the same way OpenFile does. It is called once the first layer's coordinate
        /// system is confirmed.
        /// </summary>
        private void InitMapCoordSystem()
        {
            map.SetCoordSystemWkt(coordSystem.GetWkt());
            map.SetCoordSystemName(coordSystem.IsLatLon() ? coordSystem.GetDatumName() : coordSystem.GetSystemName(), coordSystem.GetVerticalDatumName());
            MapLayer.isLatLon = coordSystem.IsLatLon();
            MapLayer.unitsToMeters = 1.0 / coordSystem.MetersToUnits(1.0);
        }

        /// <summary>
        /// Sets the selection and updates everything that shows it: property grid, status slider
        /// and delete button. A selection whose IsValid is false, such as SelectFeature(null, -1),
        /// hands the property grid back to the tree's selected node.
        /// </summary>
        public void SelectFeature(VectorLayer layer, int index)
        {
            selectedFeature.layer = layer;
            selectedFeature.index = index;
            selectedFeature.pointIndex = 0;

            if (selectedFeature.IsValid)
            {
                propertyGrid.SelectedObject = selectedFeature;
                int count = selectedFeature.PointCount;
                if (count > 1)
                {
                    // A feature with two or more vertices gets a slider from 0 to count - 1, so 5
                    // vertices give 0 to 4. Value and Minimum go to 0 before Maximum changes.
                    statusSlider.Value = statusSlider.Minimum = 0;
                    statusSlider.Maximum = count - 1;
                    statusSlider.Visible = true;
                    statusBar.Refresh();
                }
                else
                {
                    // Calling the handler directly shows the only point's coordinates, once the
                    // slider it reads pointIndex from is back at 0.
                    statusSlider.Value = 0;
                    statusSlider_ValueChanged(this, EventArgs.Empty);
                    statusSlider.Visible = false;
                    statusBar.Refresh();
                }
                deleteButton.Enabled = true;
            }
            else
            {
                propertyGrid.SelectedObject = null;
                TreeNode selectNode = mapLayersTreeView.SelectedNode;
                if (selectNode != null)
                {
                    object selectObject = selectNode.Tag;
                    if (selectObject != null)
                    {
                        propertyGrid.SelectedObject = selectObject;
                    }
                }
                statusLabel.Text = Properties.Resources.Ready;
                statusSlider.Visible = false;
                statusBar.Refresh();
                deleteButton.Enabled = false;
            }
        }

        /// <summary>
        /// Entering the map view enables deletion only when a valid feature is selected.
        /// </summary>
        private void mapView_Enter(object sender, EventArgs e)
        {
            deleteButton.Enabled = selectedFeature.IsValid;
        }

        /// <summary>
        /// Deletes the selected feature from its shapefile after a Yes answer, with No as the
        /// default. Only features of shape layers are deleted.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (selectedFeature.IsValid && selectedFeature.layer is ShapeLayer)
            {
                if (MessageBox.Show(Properties.Resources.ConfirmDeleteMessage, Properties.Resources.ConfirmDeleteTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    ShapeLayer layer = selectedFeature.layer as ShapeLayer;
                    ShapeStorage storage = layer.GetStorage() as ShapeStorage;
                    // The selection is cleared afterwards, because its index no longer names the
                    // same feature.
                    storage.DeleteFeature(selectedFeature.index);
                    SelectFeature(null, -1);
                    mapView.Refresh();
                }
            }
        }

        private void mapView_Leave(object sender, EventArgs e)
        {
            deleteButton.Enabled = false;
        }

        /// <summary>
        /// KeyPreview lets the form see Delete before its controls. A feature is deleted only while
        /// the map view is the active control, so Delete in the layer tree or raw data list is left
        /// to their own handlers.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && selectedFeature.IsValid && ActiveControl == mapView)
            {
                deleteButton_Click(null, EventArgs.Empty);
            }
        }

        private void addRoverDataButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Properties.Resources.RoverRawDataFilesFilter.TrimEnd(new char[] { '|' });
            openFileDialog.Multiselect = true;
            openFileDialog.InitialDirectory = MapFolderPath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddRoverFiles(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Imports each rover file into the raw data folder, with one progress window for the whole
        /// batch. Each success is added, saved and selected at once, so earlier files are kept even
        /// if a later one fails. Errors gathered by the window are reported once at the end.
        /// </summary>
        private void AddRoverFiles(string[] fileNames)
        {
            RawDataProcessForm progressForm = new RawDataProcessForm();
            progressForm.Show(this);

            foreach (string filePath in fileNames)
            {
                RawDataFile rawDataFile = new RawDataFile(filePath);
                rawDataFile.SetRawDataManager(progressForm);
                if (rawDataFile.Import(RawDataFolderPath))
                {
                    // The absolute path is stripped before the file joins the collection that is
                    // written to the .raw file.
                    rawDataFile.RemoveAbsolutePath();
                    rawDataFiles.Add(rawDataFile);

                    saveRawFile();
                    PopulateRawDataListView();
                    SelectRawDataListViewItem(rawDataFile);
                    rawDataListViewEx.Select();

                    addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                    addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                    startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
                }
            }

            progressForm.ReportErrors();
            progressForm.Close();
        }

        /// <summary>
        /// Submits every rover file as an observation for reference data download and adds each
        /// returned file as reference data. With no rover files, nothing is shown.
        /// </summary>
        private void downloadReferenceDataButton_Click(object sender, EventArgs e)
        {
            RawDataFile selectedRover = null;
            if (removeRawDataButton.Enabled && rawDataListViewEx.SelectedItems.Count > 0)
            {
                RawDataFile selectedItem = rawDataListViewEx.SelectedItems[0].Tag as RawDataFile;
                if (selectedItem.FileType == RawDataFile.DataType.Rover)
                    selectedRover = selectedItem;
            }
            
            WebRawDataManager webRawDataManager = new WebRawDataManager(webReferenceStationNetwork, coordSystem, RawDataFolderPath);

            foreach (RawDataFile rawDataFile in rawDataFiles)
            {
                if (rawDataFile.FileType == RawDataFile.DataType.Rover)
                {
                    WebRawDataObservation submittedObservation = new WebRawDataObservation(rawDataFile.FileName, rawDataFile.StationName, new Position(rawDataFile.X, rawDataFile.Y, rawDataFile.Z), rawDataFile.StartTime, rawDataFile.EndTime);
                    // A rover counts as selected only while its row is selected and the remove
                    // button is enabled; the list's Enter and SelectedIndexChanged handlers set
                    // that state and Leave clears it. Then only that rover is flagged Selected,
                    // otherwise every flag keeps its default.
                    if (selectedRover != null)
                        submittedObservation.Selected = rawDataFile == selectedRover;
                    webRawDataManager.AddSubmittedObservation(submittedObservation);
                }
            }
            
            if (webRawDataManager.SubmittedObservations.Count > 0)
            {
                WebRawDataForm webRawDataForm = new WebRawDataForm(webRawDataManager);
                // The form receives conversion factors and symbols for the map's short and long
                // distance units: meters per unit and the unit's name.
                webRawDataForm.ShortDistanceToMeters = Map.ShortDistUnitsToMeters(1.0);
                webRawDataForm.ShortDistanceUnitSymbol = Map.GetShortDistUnitName();
                webRawDataForm.LongDistanceToMeters = Map.LongDistUnitsToMeters(1.0);
                webRawDataForm.LongDistanceUnitSymbol = Map.GetLongDistUnitName();

                if (webRawDataForm.ShowDialog() == DialogResult.OK)
                {
                    foreach (WebRawDataOutputFile outputFile in webRawDataManager.OutputFiles)
                    {
                        // Passing false imports each downloaded file in place, instead of copying
                        // it into the raw data folder as AddBaseFiles does.
                        AddReferenceRawData(new BaseReferenceStation(outputFile.FileName, outputFile.Position), false);
                    }
                }
            }
        }

        private void importReferenceDataButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Properties.Resources.ReferenceRawDataFilesFilter.TrimEnd(new char[] { '|' });
            openFileDialog.Multiselect = true;
            openFileDialog.InitialDirectory = RawDataFolderPath;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddBaseFiles(openFileDialog.FileNames);
            }
        }

        private void AddBaseFiles(string[] fileNames)
        {
            foreach (string filePath in fileNames)
            {
                BaseReferenceStation baseStation = new BaseReferenceStation(filePath);
                AddReferenceRawData(baseStation, true);
            }
        }

        /// <summary>
        /// Wraps a reference station in a RawDataFile and imports it, with a progress window of its
        /// own, either by copying into the raw data folder or in place. On success the file is
        /// added, saved and selected; errors are reported only when the import fails. A null
        /// station is ignored.
        /// </summary>
        private void AddReferenceRawData(BaseReferenceStation baseStation, bool copyToRawDataFolder)
        {
            if (baseStation == null) return;

            RawDataFile rawDataFile = new RawDataFile(baseStation);

            RawDataProcessForm progressForm = new RawDataProcessForm();
            rawDataFile.SetRawDataManager(progressForm);
            progressForm.Show(this);

            if (copyToRawDataFolder ? rawDataFile.Import(RawDataFolderPath) : rawDataFile.Import())
            {
                rawDataFile.RemoveAbsolutePath();
                rawDataFiles.Add(rawDataFile);

                saveRawFile();
                PopulateRawDataListView();
                SelectRawDataListViewItem(rawDataFile);
                rawDataListViewEx.Select();

                addRoverDataButton.Enabled = map.GetLayerCount() > 0;
                addReferenceDataButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0;
                startProcessButton.Enabled = map.GetLayerCount() > 0 && rawDataFiles.GetRoverFileCount() > 0 && rawDataFiles.GetReferenceFileCount() > 0;
            }
            else
            {
                progressForm.ReportErrors();
            }
            progressForm.Close();
        }

        private bool IsPostProcessingAuthorized()
        {
            return true;
        }

        /// <summary>
        /// Post-processes every rover file against the reference files that overlap it in time and
        /// applies the results to the map. UndoPostProcessing runs first, so each run starts from
        /// restored layers; if a layer cannot be restored, nothing is processed.
        /// </summary>
        private void startProcessButton_Click(object sender, EventArgs e)
        {
            if (!IsPostProcessingAuthorized()) return;

            if (!UndoPostProcessing()) return;

            RawDataProcessForm progressForm = new RawDataProcessForm();
            // The window is also stored in the shared progressForm field, so
            // CheckPostProcessingVectorQuality reports into it instead of opening its own.
            this.progressForm = progressForm;
            progressForm.Show(this);

            VectorCollection solutions = new VectorCollection();
            EventCollection events = new EventCollection();
            ProcessOptions options = new ProcessOptions();
            options.RawDataFolder = RawDataFolderPath;

            foreach (RawDataFile roverRawDataFile in rawDataFiles.RoverFiles)
            {
                // Reference files with a positive common time span are kept in descending order of
                // that span by insertion; on a tie the newcomer goes before the equal entry. Spans
                // of 30, 60 and 45 minutes give 60, 45, 30, and the baselines are processed in
                // that order.
                List<RawDataFile> sortedReferenceFiles = new List<RawDataFile>();
                foreach (RawDataFile referenceRawDataFile in rawDataFiles.ReferenceFiles)
                {
                    TimeSpan commonTimeSpan = RawDataFile.GetCommonTimeSpan(roverRawDataFile, referenceRawDataFile);
                    if (commonTimeSpan > TimeSpan.Zero)
                    {
                        bool inserted = false;
                        for (int i = 0; i < sortedReferenceFiles.Count; i++)
                        {
                            if (commonTimeSpan >= RawDataFile.GetCommonTimeSpan(roverRawDataFile, sortedReferenceFiles[i]))
                            {
                                sortedReferenceFiles.Insert(i, referenceRawDataFile);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                        {
                            sortedReferenceFiles.Add(referenceRawDataFile);
                        }
                    }
                }

                if (sortedReferenceFiles.Count > 0)
                {
                    foreach (RawDataFile referenceRawDataFile in sortedReferenceFiles)
                    {
                        // The rover file reports progress and errors through the processing
                        // window.
                        roverRawDataFile.SetRawDataManager(progressForm);
                        
                        VectorCollection solutionsCollection;
                        EventCollection eventsCollection;

                        // Only successful baselines add their solutions and events to the totals.
                        if (ProcessBaseline(referenceRawDataFile, roverRawDataFile, options, out solutionsCollection, out eventsCollection))
                        {
                            solutions.AddRange(solutionsCollection);
                            events.AddRange(eventsCollection);
                        }
                    }
                }
            }
            
            // Nothing on the map changes when no baseline produced a solution. Otherwise every
            // shape layer is first backed up to .bak files, so UndoPostProcessing can restore it.
            if (solutions.Count > 0)
            {
                // Go thru all layers and update matching layers
                foreach (ShapeLayer layer in map.ShapeLayers())
                    BackupLayer(layer);
                // The returned solutions are those matched to mapped points; they become the used
                // vectors flagged in the Vectors layer.
                VectorCollection usedVectors = UpdatePostProcessingShapeLayers(solutions, events);

                MapLayer newLayer = null;
                // The KeepAllVectors registry switch keeps every solution in the Vectors layer,
                // hidden when some were used. By default only used vectors are written, and that
                // layer is then taken off the map while its shapefile stays on disk, where
                // PostProcessingDone and the quality check find it.
                if (SystemTestWantsAllResults())
                {
                    // Create Vectors layer
                    newLayer = CreatePostProcessingVectorLayer(solutions, usedVectors);
                    if (newLayer != null && usedVectors.Count > 0)
                    {
                        newLayer.isVisible = false;
                    }
                }
                else
                {
                    // Create Vectors layer
                    newLayer = CreatePostProcessingVectorLayer(usedVectors, usedVectors);
                    if (newLayer != null)
                    {
                        map.RemoveLayer(newLayer);
                    }

                }

                // Quality splitting and the length and area updates run only when some vector was
                // used; the map is saved either way.
                if (newLayer != null)
                {
                    if (usedVectors.Count > 0)
                    {
                        CheckPostProcessingVectorQuality();
                        UpdateAreasAndLengths();
                    }

                    saveMapFile();

                    PopulateMapLayerTreeView();
                    mapView.ZoomToFit();
                }
            }

            // The field is cleared after closing, so a later quality check opens its own window.
            progressForm.ReportErrors();
            progressForm.Close();
            this.progressForm = null;

            undoProcessButton.Enabled = PostProcessingDone();

            // Reselecting the current feature refreshes the property grid and status slider after
            // the layers changed.
            SelectFeature(selectedFeature.layer, selectedFeature.index);
        }

        /// <summary>
        /// Undoes post-processing, then saves the map and refreshes the view even if a layer could
        /// not be restored. The undo button is disabled and the selection refreshed only on full
        /// success.
        /// </summary>
        private void undoProcessButton_Click(object sender, EventArgs e)
        {
            bool done = UndoPostProcessing();
            saveMapFile();
            PopulateMapLayerTreeView();
            mapView.ZoomToFit();
            if (done)
            {
                undoProcessButton.Enabled = false;
                SelectFeature(selectedFeature.layer, selectedFeature.index);
            }
        }

        /// <summary>
        /// Removes the results of an earlier run: the Vectors, good and bad vector layers and their
        /// files, the backups restored over each shape layer, and the clones carrying the final and
        /// post-processed suffixes. With no earlier run, every step finds nothing and true is
        /// returned.
        /// </summary>
        private bool UndoPostProcessing()
        {
            RemovePostProcessingLayer(Properties.Resources.Vectors);
            // The Vectors layer is usually detached from the map, so its files are deleted here.
            File.Delete(Path.Combine(MapFolderPath, Properties.Resources.Vectors + ".shp"));
            foreach (string shapeCoExtension in shapeCoExtensions)
                File.Delete(Path.Combine(MapFolderPath, Properties.Resources.Vectors + shapeCoExtension));
            RemovePostProcessingLayer(Properties.Resources.GoodVectors);
            RemovePostProcessingLayer(Properties.Resources.BadVectors);

            // Restoring happens before the clones are removed, and it stops at the first layer
            // that fails, returning false after a message, so processing never starts from a
            // half-restored map.
            foreach (ShapeLayer shapeLayer in map.ShapeLayers())
            {
                if (!RestoreLayer(shapeLayer))
                {
                    MessageBoxEx.Show(string.Format(Properties.Resources.CannotRestoreShapeFile, shapeLayer.GetName()));
                    return false;
                }
            }

            // A copy is iterated because RemovePostProcessingLayer changes the map's layer list.
            // Every shape layer becomes visible again, undoing the hiding done when results were
            // written, and layers named '<layer> (<suffix>)' are removed.
            List<MapLayer> layers = new List<MapLayer>(map.ShapeLayers());
            foreach (MapLayer layer in layers)
            {
                layer.isVisible = true;

                string layerName = string.Format("{0} ({1})", layer.GetName(), Properties.Resources.FinalSuffix);
                RemovePostProcessingLayer(layerName);

                layerName = string.Format("{0} ({1})", layer.GetName(), Properties.Resources.PostProcessedSuffix);
                RemovePostProcessingLayer(layerName);
            }

            return true;
        }

        /// <summary>
        /// Post-processing counts as done while the Vectors shapefile exists in the map folder,
        /// whether or not that layer is on the map.
        /// </summary>
        private bool PostProcessingDone()
        {
            return File.Exists(Path.Combine(MapFolderPath, Properties.Resources.Vectors + ".shp"));
        }

        /// <summary>
        /// Copies a shapefile, with its companion and menu files, to '&lt;name&gt;
        /// (&lt;suffix&gt;)' in the same folder and inserts the copy into the map by passing the
        /// source layer to map.InsertLayer. A missing source file or any exception returns null,
        /// which the update methods report as a layer creation error.
        /// </summary>
        private ShapeLayer CloneLayer(ShapeLayer layer, string suffix)
        {
            try
            {
                string sourceFilePath = layer.GetStorage().GetFilePath();
                string folderPath = Path.GetDirectoryName(sourceFilePath);
                string sourceName = Path.GetFileNameWithoutExtension(sourceFilePath);
                string name = string.Format("{0} ({1})", sourceName, suffix);
                string destinationFilePath = Path.Combine(folderPath, name + ".shp");

                if (File.Exists(sourceFilePath))
                    File.Copy(sourceFilePath, destinationFilePath, true);
                else
                    return null;
     
                foreach (string shapeCoExtension in shapeCoExtensions)
                {
                    string sourceSidFilePath = Path.Combine(folderPath, sourceName + shapeCoExtension);
                    string destinationSidFilePath = Path.Combine(folderPath, name + shapeCoExtension);
                    if (File.Exists(sourceSidFilePath))
                        File.Copy(sourceSidFilePath, destinationSidFilePath, true);
                }

                foreach (VectorLayer.MapLayerAttributeDefinition definition in layer.LayerAttributes)
                {
                    if (definition.LayerAttributeType == VectorLayer.MapLayerAttributeType.Menu)
                    {
                        // Menu attributes keep their choices in '<layer name><attribute name>.mnu'
                        // files, which are copied under the clone's name.
                        string sourceMenuFilePath = Path.Combine(folderPath, sourceName + definition.LayerAttributeName + ".mnu");
                        string destinationMenuFilePath = Path.Combine(folderPath, name + definition.LayerAttributeName + ".mnu");
                        if (File.Exists(sourceMenuFilePath))
                            File.Copy(sourceMenuFilePath, destinationMenuFilePath, true);
                    }
                }

                // The copy holds every feature, so its feature indices match the source; the
                // update methods write into it by source index.
                return (ShapeLayer)map.InsertLayer(layer, destinationFilePath);
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Creates an empty shapefile '&lt;name&gt; (&lt;suffix&gt;)' with the source's geometry
        /// type, dimension, attribute definitions and symbology, for the update methods to append
        /// post-processed features to. Returns null if the map cannot create it.
        /// </summary>
        private ShapeLayer CloneLayerStructure(ShapeLayer layer, string suffix)
        {
            string sourceFilePath = layer.GetStorage().GetFilePath();
            string folderPath = Path.GetDirectoryName(sourceFilePath);
            string sourceName = Path.GetFileNameWithoutExtension(sourceFilePath);
            string name = string.Format("{0} ({1})", sourceName, suffix);
            string destinationFilePath = Path.Combine(folderPath, name + ".shp");

            ShapeLayer newLayer = (ShapeLayer)map.InsertNewLayer(layer, destinationFilePath, layer.GetStorage().GetGeometryType(), layer.GetStorage().GetDimension());
            if (newLayer != null)
            {
                foreach (VectorLayer.MapLayerAttributeDefinition definition in layer.LayerAttributes)
                {
                    newLayer.LayerAttributes.Add(new VectorLayer.MapLayerAttributeDefinition(definition));
                }
                newLayer.LayerAttributes.Save();

                newLayer.LayerSymbol = layer.LayerSymbol;
                newLayer.LayerColor = layer.LayerColor;
                newLayer.LayerStyle = layer.LayerStyle;
                newLayer.LayerFill = layer.LayerFill;
                newLayer.LayerScale = layer.LayerScale;

                return newLayer;
            }
            return null;
        }

        /// <summary>
        /// Copies the shapefile and its companions to '.bak' files in the same folder, overwriting
        /// earlier backups; for example Roads.shp becomes Roads.bak.shp and Roads.dbf becomes
        /// Roads.bak.dbf. Returns false if the .shp is missing or a copy throws.
        /// </summary>
        private bool BackupLayer(ShapeLayer layer)
        {
            try
            {
                string filePath = layer.GetStorage().GetFilePath();
                string folderPath = Path.GetDirectoryName(filePath);
                string name = Path.GetFileNameWithoutExtension(filePath);
                string destinationFilePath = Path.Combine(folderPath, name + ".bak.shp");
                
                if (File.Exists(filePath))
                    File.Copy(filePath, destinationFilePath, true);
                else
                    return false;

                foreach (string shapeCoExtension in shapeCoExtensions)
                {
                    string sourceSidFilePath = Path.Combine(folderPath, name + shapeCoExtension);
                    string destinationSidFilePath = Path.Combine(folderPath, name + ".bak" + shapeCoExtension);
                    if (File.Exists(sourceSidFilePath))
                        File.Copy(sourceSidFilePath, destinationSidFilePath, true);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the .bak files back over the shapefile and deletes them. A layer without backups
        /// is only closed and reopened, and still counts as restored.
        /// </summary>
        private bool RestoreLayer(ShapeLayer layer)
        {
            try
            {
                // The layer is closed first so its files can be overwritten, and the finally block
                // reopens the storage on every path, success or not.
                layer.Close();
                
                string filePath = layer.GetStorage().GetFilePath();
                string folderPath = Path.GetDirectoryName(filePath);
                string name = Path.GetFileNameWithoutExtension(filePath);
                string sourceFilePath = Path.Combine(folderPath, name + ".bak.shp");

                if (File.Exists(sourceFilePath))
                {
                    File.Copy(sourceFilePath, filePath, true);
                    File.Delete(sourceFilePath);
                }

                foreach (string shapeCoExtension in shapeCoExtensions)
                {
                    string destinationSidFilePath = Path.Combine(folderPath, name + shapeCoExtension);
                    string sourceSidFilePath = Path.Combine(folderPath, name + ".bak" + shapeCoExtension);
                    if (File.Exists(sourceSidFilePath))
                    {
                        File.Copy(sourceSidFilePath, destinationSidFilePath, true);
                        File.Delete(sourceSidFilePath);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                layer.GetStorage().Open();
            }
        }

        // Updates the Selected and Final Data layers.
        // Returns a collection of points used to compute the final data.
        private VectorCollection UpdatePostProcessingShapeLayers(VectorCollection solutions, EventCollection events)
        {
            VectorCollection usedVectors = new VectorCollection();
            if (solutions.Count == 0)
                return usedVectors;

            // A copy of the list is iterated because CloneLayer and CloneLayerStructure insert new
            // layers into the map during the loop. Using the copy also keeps those clones from
            // being processed themselves.
            List<MapLayer> shapeLayers = new List<MapLayer>(map.ShapeLayers());

            foreach (ShapeLayer layer in shapeLayers)
            {
                switch (layer.GetStorage().GetGeometryType())
                {
                    case GeometryType.Point:
                        usedVectors.AddRange(UpdatePostProcessingPointShapeLayer(layer, solutions, events));
                        break;
                    case GeometryType.Line:
                    case GeometryType.Polygon:
                        usedVectors.AddRange(UpdatePostProcessingLineShapeLayer(layer, solutions, events));
                        break;
                }
            }
            return usedVectors;
        }

        /// <summary>
        /// For each point that matches a solution, writes the solution's local position into the
        /// final clone at the same index and appends a point with updated attributes to the
        /// post-processed clone. Both clones are created on the first match, so layers without a
        /// match get none. If the final clone cannot be created, the error is reported and the
        /// vectors used so far are returned.
        /// </summary>
        private VectorCollection UpdatePostProcessingPointShapeLayer(ShapeLayer layer, VectorCollection solutions, EventCollection events)
        {
            VectorCollection usedVectors = new VectorCollection();

            int count = layer.GetStorage().GetFeatureCount();
            MapPoint point = new MapPoint();
            double x, y, z;

            ShapeLayer finalLayer = null;
            ShapeLayer postProcessedLayer = null;
            AttributeCollection attributes = new AttributeCollection();
            PredefinedAttributesManager predefinedAttributesManager = new PredefinedAttributesManager(layer);
            for (int i = 0; i < count; i++)
            {
                if (layer.GetStorage().GetPoint(i, ref point))
                {
                    // The out values are the solution converted to the map's local coordinates.
                    Vector vector = GetPostProcessingPoint(point, solutions, events, out x, out y, out z);
                    if (vector != null)
                    {
                        // Progress is the share of points scanned, so point index 2 of 4 reports
                        // 75. Unmatched points report against the first solution's rover file.
                        vector.RoverFile.OnUpdateShapeFile(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), vector.RoverFile.FileName, (100 * (i + 1) / count)));
                        if (finalLayer == null)
                        {
                            finalLayer = CloneLayer(layer, Properties.Resources.FinalSuffix);
                            if (finalLayer != null)
                            {
                                postProcessedLayer = CloneLayerStructure(layer, Properties.Resources.PostProcessedSuffix);
                                if (postProcessedLayer != null)
                                    postProcessedLayer.isVisible = false;
                            }
                        }
                        if (finalLayer != null)
                        {
                            finalLayer.GetStorage().SetPoint(i, x, y, z);
                            // Predefined attribute columns, such as satellites, PDOP and HRMS, are
                            // filled from the solution; other attributes keep the source values.
                            if (predefinedAttributesManager.GotPredefinedAttributes)
                            {
                                finalLayer.GetStorage().GetAttributes(i, ref attributes);
                                predefinedAttributesManager.UpdateValues(ref attributes, vector);
                                finalLayer.GetStorage().SetAttributes(i, attributes);
                            }

                            // The post-processed copy takes its attributes from the source layer,
                            // not from the final clone, and then applies the same predefined
                            // updates.
                            if (postProcessedLayer != null && layer.GetStorage().GetAttributes(i, ref attributes))
                            {
                                if (predefinedAttributesManager.GotPredefinedAttributes)
                                {
                                    predefinedAttributesManager.UpdateValues(ref attributes, vector);
                                }
                                postProcessedLayer.GetStorage().AddPoint(x, y, z, attributes);
                            }

                            usedVectors.Add(vector);
                            // Once any point has been updated, the source layer is hidden, leaving
                            // the final clone on view.
                            layer.isVisible = false;
                        }
                        else
                        {
                            vector.RoverFile.OnUpdateShapeFileError(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), vector.RoverFile.FileName, RawDataUpdateShapeFileStatus.StatusCode.CannotCreateLayerPP));
                            return usedVectors;
                        }
                    }
                    else
                    {
                        solutions[0].RoverFile.OnUpdateShapeFile(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), solutions[0].RoverFile.FileName, (100 * (i + 1) / count)));   
                    }
                }
            }
            return usedVectors;
        }

         /// <summary>
         /// Applies solutions vertex by vertex to line and polygon layers. A first pass sums all
         /// vertex counts so progress can cover the whole layer. The second pass moves matched
         /// vertices in the reused line, writes the whole line into the final clone at the same
         /// index, and appends a line made of only the matched vertices, with the source
         /// attributes, to the post-processed clone.
         /// </summary>
         private VectorCollection UpdatePostProcessingLineShapeLayer(ShapeLayer layer, VectorCollection solutions, EventCollection events)
        {
            VectorCollection usedVectors = new VectorCollection();

            int count = layer.GetStorage().GetFeatureCount();
            MapData.Line line = layer.NewLine();
            MapData.Line postProcessedLine = null;
            MapPoint point = new MapPoint();
            double x, y, z;

            ShapeLayer finalLayer = null;
            ShapeLayer postProcessedLayer = null;
            AttributeCollection attributes = new AttributeCollection();
            long sum = 0, i = 0;

            for (int j = 0; j < count; j++)
            {
                if (layer.GetStorage().GetLine(j, line))
                {
                    sum += line.GetPointCount();
                }
            }

            for (int j = 0; j < count; j++)
            {
                if (layer.GetStorage().GetLine(j, line))
                {
                    bool updatedLine = false;
                    int pointCount = line.GetPointCount();
                    for (int k = 0; k < pointCount; k++)
                    {
                        if (line.GetPoint(k, ref point))
                        {
                            Vector vector = GetPostProcessingPoint(point, solutions, events, out x, out y, out z);
                            if (vector != null)
                            {
                                // Progress adds the running vertex total i to k and divides by the
                                // sum. With lines of 3 and 2 vertices, vertex 1 of the second line
                                // reports 100*(3+1)/5 = 80.
                                vector.RoverFile.OnUpdateShapeFile(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), vector.RoverFile.FileName, (int)(100 * (i + k) / sum)));
                                if (finalLayer == null)
                                {
                                    finalLayer = CloneLayer(layer, Properties.Resources.FinalSuffix);
                                    if (finalLayer != null)
                                    {
                                        postProcessedLayer = CloneLayerStructure(layer, Properties.Resources.PostProcessedSuffix);
                                        if (postProcessedLayer != null)
                                            postProcessedLayer.isVisible = false;
                                    }
                                }
                                if (finalLayer != null)
                                {
                                    usedVectors.Add(vector);
                                    line.SetPoint(k, x, y, z);
                                    
                                    if (postProcessedLayer != null)
                                    {
                                        if (postProcessedLine == null)
                                        {
                                            postProcessedLine = postProcessedLayer.NewLine();
                                        }
                                        
                                        if (postProcessedLine != null)
                                        {
                                            postProcessedLine.AddPoint(x, y, z);
                                        }
                                    }
                                    
                                    updatedLine = true;
                                }
                                else
                                {
                                    vector.RoverFile.OnUpdateShapeFileError(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), vector.RoverFile.FileName, RawDataUpdateShapeFileStatus.StatusCode.CannotCreateLayerPP));
                                    return usedVectors;
                                }
                            }
                            else
                            {
                                solutions[0].RoverFile.OnUpdateShapeFile(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.UpdatingLayer, layer.GetName(), solutions[0].RoverFile.FileName, (int)(100 * (i + k) / sum)));
                            }
                        }
                    }

                    if (updatedLine)
                    {
                        // updatedLine is set only after finalLayer exists, so this write always
                        // has a target.
                        finalLayer.GetStorage().SetLine(j, line);
                        if (postProcessedLine != null)
                        {
                            if (layer.GetStorage().GetAttributes(j, ref attributes))
                            {
                                postProcessedLayer.GetStorage().AddLine(postProcessedLine, attributes);
                            }
                            // Reset so the next line builds its own post-processed line.
                            postProcessedLine = null;
                        }

                        layer.isVisible = false;
                    }

                    // i counts the vertices of every line read so far and feeds the progress
                    // figures.
                    i += pointCount;
                }
            }
            return usedVectors;
        }

        // Returns the matching point in the solutions vector collection
        private Vector GetPostProcessingPoint(MapPoint point, VectorCollection solutions, EventCollection events, out double x, out double y, out double z)
        {
            // Only the first event recorded at the point's real-time position is considered. If no
            // solution from that event's rover file falls inside the time window, the result is
            // null, even when later events share the position.
            x = y = z = 0.0;
            Vector finalVector = null;
            double bestX = 0.0, bestY = 0.0, bestZ = 0.0;
            foreach (Event evt in events)
            {
                if (MapLayer.AreCoincidingPoints(evt.RealTimeX, evt.RealTimeY, point.x, point.y))
                {
                    DateTime time = evt.Time;
                    foreach (Vector solution in solutions)
                    {
                        if (solution.RoverFile == evt.RoverFile)
                        {
                            // The match window runs from half the solution span (rounded up to
                            // whole seconds) before the solution time to that half span plus the
                            // event's averaging time after it. For example, Span 5 and Averaging
                            // 10 give a window from 3 s before to 13 s after.
                            TimeSpan timeNeg = new TimeSpan((long)(Math.Ceiling(solution.Span / 2) * TimeSpan.TicksPerSecond));
                            TimeSpan timePos = new TimeSpan((long)(evt.Averaging * TimeSpan.TicksPerSecond));

                            if (solution.RoverFile == evt.RoverFile && time >= solution.Time - timeNeg && time <= solution.Time + timeNeg + timePos && 
                                coordSystem.WgsToLocal(solution.RoverPosition.x, solution.RoverPosition.y, solution.RoverPosition.z, ref x, ref y, ref z)) 
                            {
                                // Among matching solutions, the one with more epochs wins, and for
                                // equal epochs the lower PDOP. Its local coordinates are kept
                                // aside because the out values are overwritten by every conversion
                                // attempt.
                                if (finalVector == null || finalVector.Epochs < solution.Epochs || (finalVector.Epochs == solution.Epochs && finalVector.PDOP > solution.PDOP))
                                {
                                    finalVector = solution;
                                    bestX = x;
                                    bestY = y;
                                    bestZ = z;
                                }
                            }
                        }
                    }

                    if (finalVector != null)
                    {
                        // A new Vector built from the chosen one carries the event-specific
                        // changes below.
                        Vector newVector = new Vector(finalVector);

                        // A single-epoch solution (Span 0) under an averaged event takes the
                        // averaging count as both span and epochs: Averaging 10 gives Span 10 and
                        // Epochs 10.
                        if (evt.Averaging > 0 && finalVector.Span == 0)
                        {
                            newVector.Span = newVector.Epochs = evt.Averaging;
                        }

                        x = bestX;
                        y = bestY;
                        z = bestZ;

                        // The event's real-time offset is applied to the returned position and
                        // recorded on the vector, which CreatePostProcessingVectorLayer draws as a
                        // third point.
                        if (evt.HasOffset)
                        {
                            MapLayer.ApplyOffset(ref x, ref y, ref z, evt.RealTimeHorizontalOffset, evt.RealTimeOffsetBearing, evt.RealTimeVerticalOffset);
                            newVector.SetRealTimeOffset(evt.RealTimeHorizontalOffset, evt.RealTimeOffsetBearing, evt.RealTimeVerticalOffset);
                        }

                        return newVector;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first shape layer with the given name from the map and clears any selection
        /// or property grid entry on it. It then deletes the layer's .shp, its companions and every
        /// file matching '&lt;name&gt;*.mnu' in its folder; file errors are only traced.
        /// </summary>
        private void RemovePostProcessingLayer(string layerName)
        {
            foreach (ShapeLayer layer in map.ShapeLayers())
            {
                if (layer.GetName() == layerName)
                {                    
                    map.RemoveLayer(layer);
                    if (selectedFeature.layer == layer)
                        SelectFeature(null, -1);
                    if (propertyGrid.SelectedObject == layer) 
                        propertyGrid.SelectedObject = null;

                    try
                    {
                        string filePath = layer.GetStorage().GetFilePath();
                        string folderPath = Path.GetDirectoryName(filePath);
                        string name = Path.GetFileNameWithoutExtension(filePath);

                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        foreach (string shapeCoExtension in shapeCoExtensions)
                        {
                            string sidFilePath = Path.Combine(folderPath, name + shapeCoExtension);

                            if (File.Exists(sidFilePath))
                            {
                                File.Delete(sidFilePath);
                            }
                        }

                        string[] associatedDataFilePaths = Directory.GetFiles(folderPath, name + "*.mnu");
                        foreach (string associatedFilePath in associatedDataFilePaths)
                        {
                            if (File.Exists(associatedFilePath))
                            {
                                File.Delete(associatedFilePath);
                            }
                        }
                        
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception.Message);
                    }
                    // The loop stops after the first match, because the map's layer list has just
                    // changed under the enumeration.
                    break;
                }
            }
        }

        /// <summary>
        /// Writes one 3D line per vector, from the base to the rover position in local coordinates.
        /// If the layer cannot be created, the error is reported against the first vector's rover
        /// file, and the null or non-shape layer is still returned.
        /// </summary>
        private MapLayer CreatePostProcessingVectorLayer(VectorCollection vectors, VectorCollection usedVectors)
        {
            if (vectors.Count > 0)
            {
                MapLayer mapLayer = CreateNewVectorLayer(Properties.Resources.Vectors, VectorLayer.LayerColorType.LightGray);
                if (mapLayer != null && mapLayer is ShapeLayer)
                {
                    ShapeLayer newShapeLayer = mapLayer as ShapeLayer;

                    int count = vectors.Count;
                    int i = 1;
                    double baseX = 0.0, baseY = 0.0, baseZ = 0.0;
                    double roverX = 0.0, roverY = 0.0, roverZ = 0.0;
                    double roverCorrX = 0.0, roverCorrY = 0.0, roverCorrZ = 0.0;
                    foreach (Vector vector in vectors)
                    {
                        // Progress starts at 100/count and ends at 100; 4 vectors report 25, 50,
                        // 75 and 100.
                        vector.RoverFile.OnUpdateShapeFile(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.CreatingVectors, newShapeLayer.GetName(), vector.RoverFile.FileName, (100 * (i++) / count)));
                        coordSystem.WgsToLocal(vector.RoverPosition.x, vector.RoverPosition.y, vector.RoverPosition.z, ref roverX, ref roverY, ref roverZ);
                        coordSystem.WgsToLocal(vector.BasePosition.x, vector.BasePosition.y, vector.BasePosition.z, ref baseX, ref baseY, ref baseZ);

                        MapData.Line line = newShapeLayer.NewLine();
                        line.AddPoint(baseX, baseY, baseZ);
                        line.AddPoint(roverX, roverY, roverZ);

                        // With an offset, a third point marks the offset position, and the rover
                        // easting, northing and height attributes then hold that position rather
                        // than the measured one.
                        if (vector.HasOffset)
                        {
                            roverCorrX = roverX;
                            roverCorrY = roverY;
                            roverCorrZ = roverZ;
                            MapLayer.ApplyOffset(ref roverCorrX, ref roverCorrY, ref roverCorrZ, vector.RealTimeHorizontalOffset, vector.RealTimeOffsetBearing, vector.RealTimeVerticalOffset);
                            line.AddPoint(roverCorrX, roverCorrY, roverCorrZ);
                            roverX = roverCorrX;
                            roverY = roverCorrY;
                            roverZ = roverCorrZ;
                        }

                        AttributeCollection values = new AttributeCollection();
                        // Attribute indices 0 to 14 follow the order of the definitions in
                        // CreateNewVectorLayer. Length, HRMS and VRMS are written in the map's
                        // short distance units, coordinates in the map's own units, and time as
                        // local clock time.
                        values.SetNumber(0, Map.MetersToShortDistUnits(vector.Length));
                        values.SetNumber(1, Map.MetersToShortDistUnits(vector.HRMS)); //HRMS
                        values.SetNumber(2, Map.MetersToShortDistUnits(vector.VRMS)); //VRMS
                        values.SetNumber(3, vector.PDOP); //PDOP
                        values.SetNumber(4, baseX); //Easting1
                        values.SetNumber(5, baseY); //Northing1
                        values.SetNumber(6, baseZ); //Height1
                        values.SetNumber(7, roverX); //Easting2
                        values.SetNumber(8, roverY); //Northing2
                        values.SetNumber(9, roverZ); //Height2
                        values.SetText(10, vector.Time.ToLocalTime().ToString("HH:mm:ss"));
                        values.SetNumber(11, vector.Span);
                        values.SetNumber(12, vector.Epochs);
                        values.SetNumber(13, vector.SVs);
                        // Index 14 records whether the vector was matched to a mapped point;
                        // CheckPostProcessingVectorQuality reads only vectors with this set.
                        values.SetTrue(14, usedVectors.Contains(vector));

                        newShapeLayer.GetStorage().AddLine(line, values);
                    }
                }
                else
                {
                    vectors[0].RoverFile.OnUpdateShapeFileError(new RawDataUpdateShapeFileStatus(RawDataUpdateShapeFileStatus.OperationStep.CreatingVectors, Properties.Resources.Vectors, vectors[0].RoverFile.FileName, RawDataUpdateShapeFileStatus.StatusCode.CannotCreateVectors));
                }

                return mapLayer;
            }
            return null;
        }

        /// <summary>
        /// Creates a 3D line shapefile '&lt;layerName&gt;.shp' in the map folder, drawn thin in the
        /// given color, with fifteen attribute definitions. Their order sets the indices used by
        /// CreatePostProcessingVectorLayer and CheckPostProcessingVectorQuality, so it must not
        /// change alone.
        /// </summary>
        private MapLayer CreateNewVectorLayer(string layerName, VectorLayer.LayerColorType color)
        {
            MapLayer mapLayer = map.AddNewLayer(Path.Combine(MapFolderPath, layerName + ".shp"), GeometryType.Line, Dimension.Three);
            if (mapLayer != null && mapLayer is ShapeLayer)
            {
                ShapeLayer newShapeLayer = mapLayer as ShapeLayer;

                newShapeLayer.LayerColor = color;
                newShapeLayer.LayerStyle = VectorLayer.LayerStyleType.Thin;

                VectorLayer.MapLayerAttributeDefinition definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Length";
                definition.type = AttributeType.Number;
                definition.precision = 3;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "HRMS";
                definition.type = AttributeType.Number;
                definition.precision = 3;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "VRMS";
                definition.type = AttributeType.Number;
                definition.precision = 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "PDOP";
                definition.type = AttributeType.Number;
                definition.precision = 1;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Easting 1";
                definition.type = AttributeType.Number;
                // Coordinates keep 8 decimals in a geographic system, where units are degrees, and
                // 3 otherwise.
                definition.precision = MapLayer.isLatLon ? 8 : 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Northing 1";
                definition.type = AttributeType.Number;
                definition.precision = MapLayer.isLatLon ? 8 : 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Height 1";
                definition.type = AttributeType.Number;
                definition.precision = 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Easting 2";
                definition.type = AttributeType.Number;
                definition.precision = MapLayer.isLatLon ? 8 : 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Northing 2";
                definition.type = AttributeType.Number;
                definition.precision = MapLayer.isLatLon ? 8 : 3;
                newShapeLayer.LayerAttributes.Add(definition);
                
                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Height 2";
                definition.type = AttributeType.Number;
                definition.precision = 3;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Time";
                definition.type = AttributeType.Text;
                // The time text is 8 characters wide, the length of the HH:mm:ss value written for
                // each vector.
                definition.width = 8;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Span";
                definition.type = AttributeType.Number;
                definition.precision = 1;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Epochs";
                definition.type = AttributeType.Number;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "SVs";
                definition.type = AttributeType.Number;
                newShapeLayer.LayerAttributes.Add(definition);

                definition = new VectorLayer.MapLayerAttributeDefinition();
                definition.name = "Used";
                definition.type = AttributeType.Boolean;
                newShapeLayer.LayerAttributes.Add(definition);


                newShapeLayer.LayerAttributes.Save();
            }
            return mapLayer;
        }

        /// <summary>
        /// Rebuilds the good and bad vector layers from the Vectors shapefile on disk, which need
        /// not be on the map. The earlier good and bad layers are removed, and the Vectors file is
        /// opened as a temporary layer that is taken off the map again at the end. Returns true
        /// whenever the Vectors file exists and false otherwise; callers save the map on true.
        /// </summary>
        private bool CheckPostProcessingVectorQuality()
        {
            if (PostProcessingDone())
            {
                RemovePostProcessingLayer(Properties.Resources.GoodVectors);
                RemovePostProcessingLayer(Properties.Resources.BadVectors);

                MapLayer mapLayer = CreateNewVectorLayer(Properties.Resources.GoodVectors, VectorLayer.LayerColorType.BrightGreen);
                if (mapLayer != null && mapLayer is ShapeLayer)
                {
                    ShapeLayer goodLayer = mapLayer as ShapeLayer;
                    mapLayer = CreateNewVectorLayer(Properties.Resources.BadVectors, VectorLayer.LayerColorType.Red);
                    if (mapLayer != null && mapLayer is ShapeLayer)
                    {
                        ShapeLayer badLayer = mapLayer as ShapeLayer;

                        // reopen newly created vector layer to insure proper ShapeLayer structure
                        string filePath = Path.Combine(MapFolderPath, Properties.Resources.Vectors + ".shp");
                        mapLayer = map.AddLayer(filePath);
                        if (mapLayer != null && mapLayer is ShapeLayer)
                        {
                            ShapeLayer vectorLayer = mapLayer as ShapeLayer;
                            int count = vectorLayer.GetStorage().GetFeatureCount();

                            AttributeCollection attributes = new AttributeCollection();
                            MapData.Line line = vectorLayer.NewLine();

                            // Reuses the processing window when startProcessButton_Click has one
                            // open; otherwise this method opens and closes its own.
                            bool isProgressFormCreatedHere = progressForm == null;
                            if (isProgressFormCreatedHere)
                            {
                                progressForm = new RunningForm();
                                progressForm.Show(this);
                            }

                            progressForm.Text = Properties.Resources.QualityControl;
                            progressForm.StatusText = Properties.Resources.CheckingVectors;
                            progressForm.Refresh();

                            for (int i = 0; i < count; i++)
                            {
                                // With no features the loop never runs, so the division never sees
                                // a zero count.
                                progressForm.ProgressPercentage = (i + 1) * 100 / count;

                                // Each used vector goes to the good layer when qc.Check accepts
                                // its HRMS, VRMS and PDOP, and to the bad layer otherwise. Unused
                                // vectors, with index 14 false, go to neither.
                                if (vectorLayer.GetStorage().GetAttributes(i, ref attributes) && 
                                    vectorLayer.GetStorage().GetLine(i, line) &&
                                    attributes.IsTrue(14))
                                {
                                    double hrms = attributes.GetNumber(1);
                                    double vrms = attributes.GetNumber(2);
                                    double pdop = attributes.GetNumber(3);

                                    if (qc.Check(hrms, vrms, pdop))
                                    {
                                        goodLayer.GetStorage().AddLine(line, attributes);
                                    }
                                    else
                                    { 
                                        badLayer.GetStorage().AddLine(line, attributes);
                                    }
                                }
                            }

                            if (isProgressFormCreatedHere)
                            {
                                progressForm.Close();
                                progressForm = null;
                            }

                            map.RemoveLayer(vectorLayer);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes length, perimeter and area attributes of line and polygon layers after their
        /// vertices have moved. A layer qualifies when it is a vector layer other than the three
        /// vector result layers, has features, and has numeric attributes named by the Length
        /// resource (lines) or by the Perimeter and Area resources (polygons). Results are written
        /// as absolute values in the map's long distance and area units.
        /// </summary>
        private void UpdateAreasAndLengths()
        {
            List<ImpactedLayer> impactedLayerList = new List<ImpactedLayer>();
            int totalFeatureCount = 0;

            for (int i = 0; i < map.GetLayerCount(); i++)
            {
                if (map.GetLayer(i) is VectorLayer)
                {
                    VectorLayer layer = map.GetLayer(i) as VectorLayer;
                    if (layer.LayerName != Properties.Resources.Vectors &&
                        layer.LayerName != Properties.Resources.GoodVectors &&
                        layer.LayerName != Properties.Resources.BadVectors &&
                        layer.GetStorage().GetFeatureCount() > 0)
                    {
                        if (layer.GetStorage().GetGeometryType() == GeometryType.Line || layer.GetStorage().GetGeometryType() == GeometryType.Polygon)
                        {
                            ImpactedLayer impactedLayer = null;

                            for (int j = 0; j < layer.LayerAttributes.Count; j++)
                            {
                                VectorLayer.MapLayerAttributeDefinition definition = layer.LayerAttributes[j];
                                if (definition.LayerAttributeType == VectorLayer.MapLayerAttributeType.Numeric)
                                {
                                    if (layer.GetStorage().GetGeometryType() == GeometryType.Line)
                                    {
                                        if (definition.LayerAttributeName == Properties.Resources.Length)
                                        {
                                            // ImpactedLayer is created on the first matching
                                            // column, so a layer without one is skipped. Several
                                            // columns with the same name all receive the value.
                                            if (impactedLayer == null) impactedLayer = new ImpactedLayer(layer, false);
                                            impactedLayer.AddLengthFieldIndex(j);
                                        }
                                    }
                                    else
                                    {
                                        if (definition.LayerAttributeName == Properties.Resources.Perimeter)
                                        {
                                            if (impactedLayer == null) impactedLayer = new ImpactedLayer(layer, true);
                                            impactedLayer.AddPerimeterFieldIndex(j);
                                        }
                                        else if (definition.LayerAttributeName == Properties.Resources.Area)
                                        {
                                            if (impactedLayer == null) impactedLayer = new ImpactedLayer(layer, true);
                                            impactedLayer.AddAreaFieldIndex(j);
                                        }
                                    }
                                }
                            }

                            if (impactedLayer != null)
                            { 
                                totalFeatureCount += impactedLayer.Layer.GetStorage().GetFeatureCount();
                                impactedLayerList.Add(impactedLayer);
                            }
                        }
                    }
                }
            }
            
            if (impactedLayerList.Count > 0)
            {
                int currentFeatureIndex = 0;
                GNSS.Areameter area = new GNSS.Areameter();
                foreach (ImpactedLayer impactedLayer in impactedLayerList)
                {
                    VectorStorage storage = impactedLayer.Layer.GetStorage();
                    AttributeCollection attributes = new AttributeCollection();
                    MapData.Line line = impactedLayer.Layer.NewLine();
                    MapPoint lonLat = new MapPoint();
                    for (int i = 0; i < storage.GetFeatureCount(); i++)
                    {
                        if (storage.GetLine(i, line))
                        {
                            currentFeatureIndex++;

                            area.Reset();
                            // Vertex coordinates are scaled by the coordinate system's
                            // default-units factor before stepping.
                            double convFactor = coordSystem.GetDefaultUnitsPerUnit();
                            bool isLatLon = coordSystem.IsLatLon();
                            for (int j = 0; j < line.GetPointCount(); j++)
                            {
                                if (line.GetPoint(j, ref lonLat))
                                {
                                    // The y value goes to the area meter first and the x value
                                    // second; the last argument passes whether the system is
                                    // geographic.
                                    area.Step(lonLat.y * convFactor, lonLat.x * convFactor, isLatLon);
                                }
                            }
                            
                            storage.GetAttributes(i, ref attributes);

                            if (impactedLayer.IsArea)
                            {
                                foreach (int index in impactedLayer.PerimeterFieldIndexList)
                                {
                                    attributes.SetNumber(index, Math.Abs(Map.MetersToLongDistUnits(area.GetPerimeter())));
                                }
                                foreach (int index in impactedLayer.AreaFieldIndexList)
                                {
                                    attributes.SetNumber(index, Math.Abs(Map.SqMetersToAreaUnits(area.GetArea())));
                                }
                            }
                            else
                            {
                                foreach (int index in impactedLayer.LengthFieldIndexList)
                                {
                                    attributes.SetNumber(index, Math.Abs(Map.MetersToLongDistUnits(area.GetLength())));
                                }
                            }

                            storage.SetAttributes(i, attributes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports every visible vector layer, after sorting, and does nothing when there is none.
        /// The export folder is created if needed and the map's name is proposed as the file name.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            VectorLayerCollection exportLayers = new VectorLayerCollection();
            for (int i = 0; i < map.GetLayerCount(); i++)
            {
                MapLayer layer = map.GetLayer(i);
                if (layer.isVisible && layer is VectorLayer)
                {
                    exportLayers.Add(layer as VectorLayer);
                }
            }
            if (exportLayers.Count == 0) return;

            exportLayers.Sort();

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = Properties.Resources.ExportAs;
            saveFileDialog.Filter = Properties.Resources.ExportAsFileFilter.TrimEnd(new char[] { '|' });

            if (!Directory.Exists(ExportFolderPath))
                Directory.CreateDirectory(ExportFolderPath);
            saveFileDialog.InitialDirectory = ExportFolderPath;
            saveFileDialog.FileName = MapFileNameWithoutExtension;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                VectorLayerExportForm vectorLayerExportForm = new VectorLayerExportForm(exportLayers, saveFileDialog.FileName);

                // The chosen filter entry picks the format: 1 KML, 2 GPX, 3 ASCII.
                switch (saveFileDialog.FilterIndex)
                {
                    case 1:
                        vectorLayerExportForm.ExportFormat = VectorLayerExportForm.ExportType.KML;
                        break;
                    case 2:
                        vectorLayerExportForm.ExportFormat = VectorLayerExportForm.ExportType.GPX;
                        break;
                    case 3:
                        vectorLayerExportForm.ExportFormat = VectorLayerExportForm.ExportType.ASCII;
                        break;
                }

                if (vectorLayerExportForm.ShowDialog() == DialogResult.OK)
                {
                    foreach (string filePath in vectorLayerExportForm.ExportFileNames)
                    {
                        try
                        {
                            // Each exported file is opened with the program the system associates
                            // with it; failures to open are ignored.
                            Process.Start(filePath);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the KeepAllVectors value from the application's registry key. Any value starting
        /// with y or Y turns the switch on, for example Yes or y; a missing or other value leaves
        /// it off.
        /// </summary>
        private bool SystemTestWantsAllResults()
        {
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Fentera\\MMO");
            if (registryKey != null)
            {
                try
                {
                    string flag = registryKey.GetValue("KeepAllVectors", "").ToString().ToLower();
                    if (!string.IsNullOrEmpty(flag))
                    {
                        return flag[0] == 'y';
                    }
                }
                finally
                {
                    registryKey.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Applies saved settings from the application's key in the current user's registry. Each
        /// value is used only if present and valid, so a missing key keeps the designer defaults.
        /// Color scheme and units are matched against enum names, and the thresholds parse with the
        /// current culture, matching how SaveDefaults writes them.
        /// </summary>
        private void LoadDefaults()
        {
            // New and Open are offered as frequent commands for the quick access toolbar.
            ribbonControl.QatFrequentCommands.Add(newButton);
            ribbonControl.QatFrequentCommands.Add(openButton);

            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Fentera\\MMO");
            if (registryKey != null)
            {
                try
                {
                    string scheme = registryKey.GetValue("ColorScheme", "").ToString();
                    if (scheme == eOffice2007ColorScheme.Blue.ToString())
                    {
                        ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Blue;
                        buttonStyleOffice2007Blue.Checked = true;
                    }
                    else if (scheme == eOffice2007ColorScheme.Black.ToString())
                    {
                        ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Black;
                        buttonStyleOffice2007Black.Checked = true;
                    }
                    else if (scheme == eOffice2007ColorScheme.Silver.ToString())
                    {
                        ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Silver;
                        buttonStyleOffice2007Silver.Checked = true;
                    }
                    
                    // A saved toolbar layout restores the user's quick access toolbar
                    // customization.
                    string qatLayout = registryKey.GetValue("QatLayout", "").ToString();
                    if (qatLayout != "" && qatLayout != null)
                        ribbonControl.QatLayout = qatLayout;

                    string distanceUnit = registryKey.GetValue("MapDistanceUnits", "").ToString();
                    foreach (Map.LinearUnits itemDistanceUnit in Enum.GetValues(typeof(Map.LinearUnits)))
                    {
                        if (distanceUnit == itemDistanceUnit.ToString())
                        {
                            map.MapDistanceUnits = itemDistanceUnit;
                            break;
                        }
                    }

                    string areaUnit = registryKey.GetValue("MapAreaUnits", "").ToString();
                    foreach (Map.SquareUnits itemAreaUnit in Enum.GetValues(typeof(Map.SquareUnits)))
                    {
                        if (areaUnit == itemAreaUnit.ToString())
                        {
                            map.MapAreaUnits = itemAreaUnit;
                            break;
                        }
                    }

                    string text = registryKey.GetValue("MaxHRMS", "").ToString();
                    double value;
                    if (double.TryParse(text, out value))
                    {
                        qc.MaxHRMS = value;
                    }
                    
                    text = registryKey.GetValue("MaxVRMS", "").ToString();
                    if (double.TryParse(text, out value))
                    {
                        qc.MaxVRMS = value;
                    }
                    
                    text = registryKey.GetValue("MaxPDOP", "").ToString();
                    if (double.TryParse(text, out value))
                    {
                        qc.MaxPDOP = value;
                    }

                    postProcessingPasscode = registryKey.GetValue("PostProcessingPasscode", "").ToString();
                }
                finally
                {
                    registryKey.Close();
                }
            }
        }

        /// <summary>
        /// Creates the key if needed and writes every setting that LoadDefaults reads, with numbers
        /// as current-culture text.
        /// </summary>
        private void SaveDefaults()
        {
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Fentera\\MMO");
            try
            {
                registryKey.SetValue("ColorScheme", ribbonControl.Office2007ColorTable.ToString());
                registryKey.SetValue("QatLayout", ribbonControl.QatLayout);
                registryKey.SetValue("MapDistanceUnits", map.MapDistanceUnits.ToString());
                registryKey.SetValue("MapAreaUnits", map.MapAreaUnits.ToString());
                registryKey.SetValue("MaxHRMS", qc.MaxHRMS.ToString());
                registryKey.SetValue("MaxVRMS", qc.MaxVRMS.ToString());
                registryKey.SetValue("MaxPDOP", qc.MaxPDOP.ToString());
                registryKey.SetValue("PostProcessingPasscode", postProcessingPasscode);
            }
            finally
            {
                registryKey.Close();
            }
        }

        /// <summary>
        /// Switches the ribbon color table to match the clicked style button, then repaints the
        /// form.
        /// </summary>
        private void StyleChange(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;
            if (button == buttonStyleOffice2007Blue)
                ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Blue;
            else if (button == buttonStyleOffice2007Black)
                ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Black;
            else if (button == buttonStyleOffice2007Silver)
                ribbonControl.Office2007ColorTable = eOffice2007ColorScheme.Silver;
            Refresh();
        }

        /* Required by IManMachineInterface */
        public string GetLocalizedString(string value)
        {
            try
            {
                // Looks up a resource string by name for the GNSS library; any exception during
                // the lookup returns null.
                return Properties.Resources.ResourceManager.GetString(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Image GetImage(string value)
        {
            return null;
        }

        /* Required by IUnitSettings */
        public SystemType SystemType
        {
            get
            {
                if (coordSystem.IsLatLon())
                    return SystemType.Geographic;
                else
                    return SystemType.Projected;
            }
        }

        /// <summary>
        /// Infers the unit from how many units make a meter. More than 3 units per meter reports
        /// survey feet, so both foot variants (about 3.28 per meter) report survey feet, and meters
        /// report meters.
        /// </summary>
        public LinearUnit LinearUnit
        {
            get
            {
                if (coordSystem.MetersToUnits(1.0) > 3)
                    return LinearUnit.SurveyFeet;
                else
                    return LinearUnit.Meters;
            }
        }

        public AngularUnit AngularUnit
        {
            get { return AngularUnit.DMS; }
        }

        public ConfidenceLevel ConfidenceLevel
        {
            get { return ConfidenceLevel.Seperate; }
        }

        /// <summary>
        /// Accepts any drop that carries files; MainForm_DragDrop decides what to do with them.
        /// </summary>
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Handles dropped files in strict priority. The first existing .map file is opened and
        /// nothing else is handled. Otherwise any recognized layer files are added together and raw
        /// data in the same drop are ignored. Only a drop without map or layer files is sorted into
        /// rover and reference raw data, and both kinds may be imported from one drop.
        /// </summary>
        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            // MAP
            foreach (string fileName in fileNames)
            {
                if (File.Exists(fileName) && Path.GetExtension(fileName).ToLower() == ".map")
                {
                    OpenFile(fileName);
                    return;
                }
            }

            // Layers
            List<string> layerFileNames = new List<string>();
            foreach (string fileName in fileNames)
            {
                // Extensions are compared in lower case, so Roads.SHP counts as a shapefile.
                string[] validExtensions = new string[] { ".shp", ".bmp", ".gif", ".tif", ".jpg", ".jp2", ".ecw" };
                if (File.Exists(fileName))
                {
                    foreach (string validExtension in validExtensions)
                    {
                        if (Path.GetExtension(fileName).ToLower() == validExtension)
                            layerFileNames.Add(fileName);
                    }
                }

            }
            if (layerFileNames.Count > 0)
            {
                AddLayers(layerFileNames.ToArray());
                return;
            }

            // Raw files
            List<string> roverFileNames = new List<string>();
            List<string> baseFileNames = new List<string>();
            foreach (string fileName in fileNames)
            {
                if (File.Exists(fileName))
                {
                    // FENTERA and RINEX files are treated as reference data, and SIRF and ATOM
                    // files as rover data. Other files are skipped.
                    switch (RawDataFile.GetRawDataFileFormat(fileName))
                    {
                        case RawDataFile.FileFormatType.FENTERA:
                            baseFileNames.Add(fileName);
                            break;

                        case RawDataFile.FileFormatType.RINEX:
                            baseFileNames.Add(fileName);
                            break;

                        case RawDataFile.FileFormatType.SIRF:
                            roverFileNames.Add(fileName);
                            break;

                        case RawDataFile.FileFormatType.ATOM:
                            roverFileNames.Add(fileName);
                            break;
                    }                    
                }
            }
            if (roverFileNames.Count > 0)
                AddRoverFiles(roverFileNames.ToArray());
            if (baseFileNames.Count > 0)
                AddBaseFiles(baseFileNames.ToArray());
        }

        /// <summary>
        /// Maps the column index of each layer attribute whose name and type match a predefined
        /// definition to the kind of value that column holds, so solution values can be written
        /// into those columns.
        /// </summary>
        private class PredefinedAttributesManager
        {
            private Dictionary<int, PredefinedData> dictionary = new Dictionary<int, PredefinedData>();

            public PredefinedAttributesManager(ShapeLayer layer)
            {
                VectorLayer.MapLayerAttributeCollection layerAttributes = layer.LayerAttributes;
                for (int i = 0; i < layerAttributes.Count; i++)
                {
                    VectorLayer.MapLayerAttributeDefinition definition = layerAttributes[i];
                    PredefinedAttributeDefinition predefinedDefinition = PredefinedAttributes.IsPredefinedNameAndType(definition.name, definition.type);
                    if (predefinedDefinition != null)
                    {
                        dictionary.Add(i, predefinedDefinition.FieldData);
                    }
                }
            }

            public bool GotPredefinedAttributes
            {
                // True when at least one predefined column exists; the update methods skip
                // attribute work otherwise.
                get { return dictionary.Count > 0; }
            }

            /// <summary>
            /// Writes text into each predefined column: the satellite count, PDOP with one decimal
            /// (2.34 gives 2.3), a fixed DGPS status, and HRMS and VRMS in short distance units.
            /// Columns of other kinds keep their values.
            /// </summary>
            public void UpdateValues(ref AttributeCollection attributes, Vector vector)
            {
                foreach (KeyValuePair<int, PredefinedData> entry in dictionary)
                {
                    string text = null;
                    DistanceConverter distanceConverter = new DistanceConverter();
                    switch (entry.Value)
                    {
                        case PredefinedData.Satellites:
                            text = vector.SVs.ToString();
                            break;
                        case PredefinedData.PDOP:
                            text = vector.PDOP.ToString("0.0");
                            break;
                        case PredefinedData.Status:
                            text = "DGPS";
                            break;
                        case PredefinedData.HRMS:
                            text = distanceConverter.ConvertToString(Map.MetersToShortDistUnits(vector.HRMS));
                            break;
                        case PredefinedData.VRMS:
                            text = distanceConverter.ConvertToString(Map.MetersToShortDistUnits(vector.VRMS));
                            break;
                    }
                    if (text != null)
                    {
                        attributes.SetText(entry.Key, text);
                    }
                }
            }
        }

        /// <summary>
        /// Records a layer whose length columns, or perimeter and area columns,
        /// UpdateAreasAndLengths must rewrite, together with the column indices found for each.
        /// IsArea picks which lists apply.
        /// </summary>
        private class ImpactedLayer
        {
            private VectorLayer layer;
            private bool isArea;
            private List<int> lengthFieldIndexList = new List<int>();
            private List<int> perimeterFieldIndexList = new List<int>();
            private List<int> areaFieldIndexList = new List<int>();

            public ImpactedLayer(VectorLayer layer, bool isArea)
            {
                this.layer = layer;
                this.isArea = isArea;
            }

            public VectorLayer Layer { get { return layer; } }

            public bool IsArea { get { return isArea; } }

            public List<int> LengthFieldIndexList { get { return lengthFieldIndexList; } }

            public void AddLengthFieldIndex(int index)
            {
                lengthFieldIndexList.Add(index);
            }

            public List<int> PerimeterFieldIndexList { get { return perimeterFieldIndexList; } }

            public void AddPerimeterFieldIndex(int index)
            {
                perimeterFieldIndexList.Add(index);
            }

            public List<int> AreaFieldIndexList { get { return areaFieldIndexList; } }

            public void AddAreaFieldIndex(int index)
            {
                areaFieldIndexList.Add(index);
            }
        }
    }
}
