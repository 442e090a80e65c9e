using TransfoProxy;
using MapData;
using GNSS;

namespace MMO
{
	public enum PredefinedData {None, Satellites, PDOP, Status, HRMS, VRMS, Length, Perimeter, Area}

	public enum RawDataImageIndex {Reference, Rover}

	public enum LayerImageIndex {Map, Layers}

	/// <summary>
	/// Callbacks a raw data manager receives for import, processing and shape file updates, each
	/// with a paired error callback.
	/// </summary>
	public interface IRawDataManager
	{
		void SetRawDataManager(IRawDataManager manager);
		void OnImportFile(RawDataImportFileStatus status);
		void OnImportFileError(RawDataImportFileStatus status);
		void OnProcessFile(RawDataProcessFileStatus status);
		void OnProcessFileError(RawDataProcessFileStatus status);
		void OnUpdateShapeFile(RawDataUpdateShapeFileStatus status);
		void OnUpdateShapeFileError(RawDataUpdateShapeFileStatus status);
	}
}

namespace MMO
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Xml.Serialization;
	using GppProxy;
	using MMO.Properties;

	/// <summary>
	/// A rover or reference raw-data file of the map. Import copies it into the raw data folder and
	/// converts it into its post-processing file; the `.raw` list stores it as XML, so everything
	/// kept is a public read/write property. Every status goes to the manager set by
	/// SetRawDataManager. In the property grid it is read-only and shows local times and the
	/// position as latitude, longitude and height.
	/// </summary>
	public class RawDataFile : IRawDataManager
	{
		public enum DataType {Rover, Reference}

		public enum FileFormatType {Unknown, SIRF, ATOM, RINEX, FENTERA}

		/// <summary>
		/// Reference positions by station name, remembered from downloads and used for reference
		/// files without a given position.
		/// </summary>
		public static KnownStationList knownStationList = new KnownStationList();

		// The first letters a FENTERA file's companions put in place of its own first letter.
		const string fenteraPrefixes = "PEDMSW";

		private IRawDataManager rawDataManager;
		private BaseReferenceStation baseStation;
		private DateTime startTime;
		private DateTime endTime;

		public RawDataFile()
		{
		}

		/// <summary>
		/// A rover file; the format is found from the file itself.
		/// </summary>
		public RawDataFile(string filePath)
		{
			FileName = filePath;
			FileType = DataType.Rover;
			SourceFileFormat = GetRawDataFileFormat(filePath);
		}

		/// <summary>
		/// A reference file; the station's position, when it has one, becomes the file's position
		/// at import.
		/// </summary>
		public RawDataFile(BaseReferenceStation baseStation)
			: this(baseStation.FileName)
		{
			this.baseStation = baseStation;
			FileType = DataType.Reference;
		}

		/// <summary>
		/// The raw file: a full path until RemoveAbsolutePath, then the name in the raw data folder.
		/// </summary>
		[ResourceDisplayName("FileName"), ResourceCategory("RawDataFile"), ReadOnly(true)]
		public string FileName { get; set; }

		[Browsable(false)]
		public string PostProcessingFileName { get; set; }

		[ResourceDisplayName("StationName"), ResourceCategory("RawDataFile"), ReadOnly(true)]
		public string StationName { get; set; }

		/// <summary>
		/// Earth-centred WGS 84 position in metres: the mean of a rover's fixes, a reference's
		/// station position.
		/// </summary>
		[Browsable(false)]
		public double X { get; set; }

		[Browsable(false)]
		public double Y { get; set; }

		[Browsable(false)]
		public double Z { get; set; }

		/// <summary>
		/// UTC; a local time given is converted and any other kind is taken as UTC.
		/// </summary>
		[ResourceDisplayName("StartTime"), ResourceCategory("RawDataFile"), ReadOnly(true), TypeConverter(typeof(LocalTimeConverter))]
		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = ToUtc(value); }
		}

		[ResourceDisplayName("EndTime"), ResourceCategory("RawDataFile"), ReadOnly(true), TypeConverter(typeof(LocalTimeConverter))]
		public DateTime EndTime
		{
			get { return endTime; }
			set { endTime = ToUtc(value); }
		}

		[ResourceDisplayName("Measurements"), ResourceCategory("RawDataFile"), ReadOnly(true)]
		public string Measurements { get; set; }

		[ResourceDisplayName("FileType"), ResourceCategory("RawDataFile"), ReadOnly(true), TypeConverter(typeof(GlobalizedEnumConverter<DataType>))]
		public DataType FileType { get; set; }

		[ResourceDisplayName("SourceFileFormat"), ResourceCategory("RawDataFile"), ReadOnly(true), TypeConverter(typeof(GlobalizedEnumConverter<FileFormatType>))]
		public FileFormatType SourceFileFormat { get; set; }

		[XmlIgnore, ResourceDisplayName("Latitude"), ResourceCategory("RawDataFile"), TypeConverter(typeof(LatitudeConverter))]
		public double Latitude
		{
			get { return Geodetic()[0]; }
		}

		[XmlIgnore, ResourceDisplayName("Longitude"), ResourceCategory("RawDataFile"), TypeConverter(typeof(LongitudeConverter))]
		public double Longitude
		{
			get { return Geodetic()[1]; }
		}

		[XmlIgnore, ResourceDisplayName("Height"), ResourceCategory("RawDataFile"), TypeConverter(typeof(DistanceConverter))]
		public double Height
		{
			get { return Geodetic()[2]; }
		}

		static DateTime ToUtc(DateTime time)
		{
			return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
		}

		/// <summary>
		/// Latitude and longitude in degrees and the height above the WGS 84 ellipsoid in metres
		/// of X, Y, Z.
		/// </summary>
		double[] Geodetic()
		{
			const double a = 6378137.0, f = 1 / 298.257223563, e2 = f * (2 - f);
			double p = Math.Sqrt(X * X + Y * Y);
			double latitude = Math.Atan2(Z, p * (1 - e2)), n = a;
			for (int i = 0; i < 5; i++)
			{
				double sin = Math.Sin(latitude);
				n = a / Math.Sqrt(1 - e2 * sin * sin);
				latitude = Math.Atan2(Z + e2 * n * sin, p);
			}
			double height = Math.Abs(latitude) < Math.PI / 4 ? p / Math.Cos(latitude) - n : Z / Math.Sin(latitude) - n * (1 - e2);
			return new double[] { latitude * 180 / Math.PI, Math.Atan2(Y, X) * 180 / Math.PI, height };
		}

		/// <summary>
		/// The span both files cover: the later start and the earlier end. The end is before the
		/// start when they do not overlap.
		/// </summary>
		public static void GetCommonTimeSpan(RawDataFile file1, RawDataFile file2, out DateTime startTime, out DateTime endTime)
		{
			startTime = file1.StartTime > file2.StartTime ? file1.StartTime : file2.StartTime;
			endTime = file1.EndTime < file2.EndTime ? file1.EndTime : file2.EndTime;
		}

		/// <summary>
		/// The length of the common span; zero or negative when the files do not overlap.
		/// </summary>
		public static TimeSpan GetCommonTimeSpan(RawDataFile file1, RawDataFile file2)
		{
			DateTime startTime, endTime;
			GetCommonTimeSpan(file1, file2, out startTime, out endTime);
			return endTime - startTime;
		}

		/// <summary>
		/// SIRF and RINEX are recognised by content (see RawDataReader.GetFormat). ATOM and FENTERA
		/// are proprietary and recognised by name, from the companion files that name them: an
		/// ATOM file has an event file "a" + its name without the first letter beside it; a
		/// FENTERA file has a companion with P, E, D, M, S or W in place of its first letter.
		/// Files starting with those letters are companions themselves, not raw files.
		/// </summary>
		public static FileFormatType GetRawDataFileFormat(string filePath)
		{
			switch (RawDataReader.GetFormat(filePath))
			{
				case RawDataReader.Format.SIRF:
					return FileFormatType.SIRF;
				case RawDataReader.Format.RINEX:
					return FileFormatType.RINEX;
			}
			string folder = Path.GetDirectoryName(filePath);
			string name = Path.GetFileName(filePath);
			if (name.Length < 2 || !File.Exists(filePath))
				return FileFormatType.Unknown;
			if (char.ToLower(name[0]) != 'a' && File.Exists(Path.Combine(folder, "a" + name.Substring(1))))
				return FileFormatType.ATOM;
			if (fenteraPrefixes.IndexOf(char.ToUpper(name[0])) < 0)
				foreach (char prefix in fenteraPrefixes)
					if (File.Exists(Path.Combine(folder, prefix + name.Substring(1))))
						return FileFormatType.FENTERA;
			return FileFormatType.Unknown;
		}

		/// <summary>
		/// Copies the file and its companions (SIRF: the .crw event file; RINEX: the files whose
		/// extension ends in n, m, g, l, p, h, b, c or s instead of o) into the raw data folder,
		/// replacing files of the same name, then imports the copy.
		/// </summary>
		public bool Import(string rawDataFolderPath)
		{
			if (!CheckFormat())
				return false;

			List<string> filePaths = new List<string>();
			filePaths.Add(FileName);
			string folder = Path.GetDirectoryName(FileName);
			string name = Path.GetFileName(FileName);
			if (SourceFileFormat == FileFormatType.SIRF)
				filePaths.Add(Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + ".crw"));
			else
				foreach (char suffix in "nmglphbcs")
					filePaths.Add(Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + Path.GetExtension(name).ToLower().Replace('d', 'o').Replace('o', suffix)));

			string copyPath = Path.Combine(rawDataFolderPath, name);
			try
			{
				foreach (string filePath in filePaths)
				{
					string targetPath = Path.Combine(rawDataFolderPath, Path.GetFileName(filePath));
					// A file picked inside the raw data folder is already in place.
					if (File.Exists(filePath) && !string.Equals(Path.GetFullPath(filePath), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase))
						File.Copy(filePath, targetPath, true);
				}
			}
			catch (Exception exception)
			{
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.CannotCopy, exception.Message));
				return false;
			}
			FileName = copyPath;
			return Convert();
		}

		/// <summary>
		/// Imports a file already in the raw data folder (a download).
		/// </summary>
		public bool Import()
		{
			return CheckFormat() && Convert();
		}

		/// <summary>
		/// A file can be imported when its format is readable here (SIRF, RINEX) and of its data
		/// type (rover: SIRF, ATOM; reference: RINEX, FENTERA).
		/// </summary>
		bool CheckFormat()
		{
			string name = Path.GetFileName(FileName);
			if (SourceFileFormat == FileFormatType.Unknown)
			{
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.UnknownFormat, null));
				return false;
			}
			DataType formatType = SourceFileFormat == FileFormatType.SIRF || SourceFileFormat == FileFormatType.ATOM ? DataType.Rover : DataType.Reference;
			if (SourceFileFormat == FileFormatType.ATOM || SourceFileFormat == FileFormatType.FENTERA || formatType != FileType)
			{
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.UnsupportedFormat, Resources.ResourceManager.GetString(FileType.ToString())));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the post-processing file beside the raw file, named after it with ".pp" made
		/// unique in the list, and takes over times, epochs, station name and position. A
		/// reference without a station name in its header is named by the first 4 letters of the
		/// file name; its position is the given one (then remembered for its station), else the
		/// known one of its station, else the header's.
		/// </summary>
		bool Convert()
		{
			string name = Path.GetFileName(FileName);
			string postProcessingFilePath = MainForm.rawDataFiles.GetUniqueQuarkFilePath(FileName + ".pp");
			RawDataSummary summary;
			try
			{
				summary = RawDataReader.Convert(FileName, postProcessingFilePath, percentage => OnImportFile(new RawDataImportFileStatus(name, percentage)));
			}
			catch (Exception exception)
			{
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.CannotConvert, exception.Message));
				return false;
			}

			PostProcessingFileName = postProcessingFilePath;
			StartTime = summary.FirstEpoch;
			EndTime = summary.LastEpoch;
			Measurements = string.Format(Resources.EpochsFormat, summary.Epochs);
			StationName = summary.StationName;
			Position position = summary.Position;
			if (FileType == DataType.Reference)
			{
				if (StationName.Length == 0)
					StationName = name.Substring(0, Math.Min(4, name.Length));
				if (baseStation != null && baseStation.HasPosition)
				{
					position = baseStation.Position;
					knownStationList.SetPosition(StationName, position);
				}
				else
					knownStationList.TryGetPosition(StationName, ref position);
			}
			X = position.x;
			Y = position.y;
			Z = position.z;
			return true;
		}

		/// <summary>
		/// Keeps only the file names, so the list stays valid when the map folder moves.
		/// </summary>
		public void RemoveAbsolutePath()
		{
			FileName = Path.GetFileName(FileName);
			PostProcessingFileName = Path.GetFileName(PostProcessingFileName);
		}

		public void SetRawDataManager(IRawDataManager manager)
		{
			rawDataManager = manager;
		}

		public void OnImportFile(RawDataImportFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnImportFile(status);
		}

		public void OnImportFileError(RawDataImportFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnImportFileError(status);
		}

		public void OnProcessFile(RawDataProcessFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnProcessFile(status);
		}

		public void OnProcessFileError(RawDataProcessFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnProcessFileError(status);
		}

		public void OnUpdateShapeFile(RawDataUpdateShapeFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnUpdateShapeFile(status);
		}

		public void OnUpdateShapeFileError(RawDataUpdateShapeFileStatus status)
		{
			if (rawDataManager != null)
				rawDataManager.OnUpdateShapeFileError(status);
		}

		/// <summary>
		/// Reference station positions (Earth-centred X, Y, Z) by station name, any case; stored
		/// as an XML file.
		/// </summary>
		public class KnownStationList
		{
			private Dictionary<string, Position> positions = new Dictionary<string, Position>(StringComparer.OrdinalIgnoreCase);

			public class KnownStation
			{
				public string Name;
				public double X, Y, Z;
			}

			/// <summary>
			/// Leaves position unchanged for an unknown station.
			/// </summary>
			public bool TryGetPosition(string stationName, ref Position position)
			{
				Position known;
				if (!positions.TryGetValue(stationName, out known))
					return false;
				position = known;
				return true;
			}

			public void SetPosition(string stationName, Position position)
			{
				positions[stationName] = position;
			}

			/// <summary>
			/// Replaces the list by the file's; a missing or unreadable file leaves it empty.
			/// </summary>
			public bool Load(string filePath)
			{
				positions.Clear();
				try
				{
					using (StreamReader reader = new StreamReader(filePath))
						foreach (KnownStation station in (KnownStation[])new XmlSerializer(typeof(KnownStation[])).Deserialize(reader))
							positions[station.Name] = new Position(station.X, station.Y, station.Z);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}

			public bool Save(string filePath)
			{
				List<KnownStation> stations = new List<KnownStation>();
				foreach (KeyValuePair<string, Position> pair in positions)
					stations.Add(new KnownStation { Name = pair.Key, X = pair.Value.x, Y = pair.Value.y, Z = pair.Value.z });
				try
				{
					using (StreamWriter writer = new StreamWriter(filePath))
						new XmlSerializer(typeof(KnownStation[])).Serialize(writer, stations.ToArray());
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Shows a UTC time as local time, as the raw data list does.
		/// </summary>
		class LocalTimeConverter : DateTimeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (value is DateTime && destinationType == typeof(string))
					return ((DateTime)value).ToLocalTime().ToString(culture);
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		/// <summary>
		/// A property grid name read from the resources.
		/// </summary>
		class ResourceDisplayNameAttribute : DisplayNameAttribute
		{
			public ResourceDisplayNameAttribute(string resourceName)
				: base(Resources.ResourceManager.GetString(resourceName))
			{
			}
		}

		/// <summary>
		/// A property grid category read from the resources.
		/// </summary>
		class ResourceCategoryAttribute : CategoryAttribute
		{
			public ResourceCategoryAttribute(string resourceName)
				: base(resourceName)
			{
			}

			protected override string GetLocalizedString(string value)
			{
				return Resources.ResourceManager.GetString(value);
			}
		}
	}
}
