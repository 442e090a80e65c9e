using TransfoProxy;
using MapData;
using GNSS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using GppProxy;
using MMO.Properties;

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

	/// <summary>
	/// A rover or reference raw-data file of the map, stored as XML in the `.raw` list. Import
	/// copies it into the raw data folder and converts it into its post-processing file; every
	/// status goes to the manager set by SetRawDataManager. The property grid shows it read-only,
	/// with local times and the position as latitude, longitude and height.
	/// </summary>
	[TypeConverter(typeof(MapPropertiesConverter))]
	public class RawDataFile : IRawDataManager
	{
		public enum DataType {Rover, Reference}

		public enum FileFormatType {Unknown, SIRF, ATOM, RINEX, FENTERA}

		/// <summary>
		/// Reference positions by station name, used for reference files without a given position.
		/// </summary>
		public static KnownStationList knownStationList = new KnownStationList();

		// The first letters a FENTERA file's companions put in place of its own first letter.
		const string fenteraPrefixes = "PEDMSW";

		static MCoordSystemEx wgs84;
		private IRawDataManager rawDataManager;
		private BaseReferenceStation baseStation;
		private string fileName;
		private string postProcessingFileName;
		private string stationName;
		private double x;
		private double y;
		private double z;
		private DateTime startTime;
		private DateTime endTime;
		private string measurements;
		private DataType fileType;
		private FileFormatType sourceFileFormat;

		public RawDataFile()
		{
		}

		public RawDataFile(string filePath)
		{
			FileName = filePath;
			SourceFileFormat = GetRawDataFileFormat(filePath);
		}

		public RawDataFile(BaseReferenceStation baseStation)
			: this(baseStation.FileName)
		{
			this.baseStation = baseStation;
			FileType = DataType.Reference;
		}

		/// <summary>
		/// A full path until RemoveAbsolutePath, then the name in the raw data folder.
		/// </summary>
		[ReadOnly(true)]
		public string FileName { get { return fileName; } set { fileName = value; } }

		[Browsable(false)]
		public string PostProcessingFileName { get { return postProcessingFileName; } set { postProcessingFileName = value; } }

		[ReadOnly(true)]
		public string StationName { get { return stationName; } set { stationName = value; } }

		/// <summary>
		/// Earth-centred WGS 84 position in metres: the mean of a rover's fixes, a reference's
		/// station position.
		/// </summary>
		[Browsable(false)]
		public double X { get { return x; } set { x = value; } }

		[Browsable(false)]
		public double Y { get { return y; } set { y = value; } }

		[Browsable(false)]
		public double Z { get { return z; } set { z = value; } }

		/// <summary>
		/// UTC; a local time given is converted and any other kind is taken as UTC.
		/// </summary>
		[ReadOnly(true), TypeConverter(typeof(LocalTimeConverter))]
		public DateTime StartTime
		{
			get { return startTime; }
			set { startTime = ToUtc(value); }
		}

		[ReadOnly(true), TypeConverter(typeof(LocalTimeConverter))]
		public DateTime EndTime
		{
			get { return endTime; }
			set { endTime = ToUtc(value); }
		}

		[ReadOnly(true)]
		public string Measurements { get { return measurements; } set { measurements = value; } }

		[ReadOnly(true), TypeConverter(typeof(GlobalizedEnumConverter<DataType>))]
		public DataType FileType { get { return fileType; } set { fileType = value; } }

		[ReadOnly(true), TypeConverter(typeof(GlobalizedEnumConverter<FileFormatType>))]
		public FileFormatType SourceFileFormat { get { return sourceFileFormat; } set { sourceFileFormat = value; } }

		[TypeConverter(typeof(LatitudeConverter))]
		public double Latitude
		{
			get { return Geodetic()[0]; }
		}

		[TypeConverter(typeof(LongitudeConverter))]
		public double Longitude
		{
			get { return Geodetic()[1]; }
		}

		/// <summary>
		/// Height above the WGS 84 ellipsoid in the map's linear unit, which DistanceConverter names.
		/// </summary>
		[TypeConverter(typeof(DistanceConverter))]
		public double Height
		{
			get { return MainForm.coordSystem.MetersToUnits(Geodetic()[2]); }
		}

		static DateTime ToUtc(DateTime time)
		{
			return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
		}

		/// <summary>
		/// Latitude, longitude (degrees) and ellipsoidal height (metres) of X, Y, Z.
		/// </summary>
		double[] Geodetic()
		{
			if (wgs84 == null)
			{
				wgs84 = new MCoordSystemEx();
				wgs84.SetFromWKT(MCoordSystemEx.GeographicWkt);
			}
			double[] geodetic = new double[3];
			wgs84.WgsToLocal(X, Y, Z, ref geodetic[1], ref geodetic[0], ref geodetic[2]);
			return geodetic;
		}

		/// <summary>
		/// The span both files cover; the end is before the start when they do not overlap.
		/// </summary>
		public static void GetCommonTimeSpan(RawDataFile file1, RawDataFile file2, out DateTime startTime, out DateTime endTime)
		{
			startTime = file1.StartTime > file2.StartTime ? file1.StartTime : file2.StartTime;
			endTime = file1.EndTime < file2.EndTime ? file1.EndTime : file2.EndTime;
		}

		public static TimeSpan GetCommonTimeSpan(RawDataFile file1, RawDataFile file2)
		{
			DateTime startTime, endTime;
			GetCommonTimeSpan(file1, file2, out startTime, out endTime);
			return endTime - startTime;
		}

		/// <summary>
		/// SIRF and RINEX are recognised by content. ATOM and FENTERA are proprietary and
		/// recognised by their companions: an ATOM file has an event file "a" + its name without
		/// the first letter beside it; a FENTERA file has a companion with P, E, D, M, S or W in
		/// place of its first letter (files starting with those letters are companions).
		/// </summary>
		public static FileFormatType GetRawDataFileFormat(string filePath)
		{
			RawDataReader.Format format = RawDataReader.GetFormat(filePath);
			if (format != RawDataReader.Format.Unknown)
				return format == RawDataReader.Format.SIRF ? FileFormatType.SIRF : FileFormatType.RINEX;
			string folder = Path.GetDirectoryName(filePath), name = Path.GetFileName(filePath);
			if (name.Length < 2 || !File.Exists(filePath))
				return FileFormatType.Unknown;
			if (char.ToLower(name[0]) != 'a' && File.Exists(Path.Combine(folder, "a" + name.Substring(1))))
				return FileFormatType.ATOM;
			if (fenteraPrefixes.IndexOf(char.ToUpper(name[0])) < 0)
			{
				foreach (char prefix in fenteraPrefixes)
				{
					if (File.Exists(Path.Combine(folder, prefix + name.Substring(1))))
						return FileFormatType.FENTERA;
				}
			}
			return FileFormatType.Unknown;
		}

		/// <summary>
		/// Copies the file and its companions (SIRF: the .crw event file; RINEX: the same name
		/// with n, m, g, l, p, h, b, c or s in place of the extension's o) into the raw data
		/// folder, replacing files of the same name, then imports the copy.
		/// </summary>
		public bool Import(string rawDataFolderPath)
		{
			if (!CheckFormat())
				return false;
			string name = Path.GetFileName(FileName), stem = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(name));
			List<string> filePaths = new List<string> { FileName };
			if (SourceFileFormat == FileFormatType.SIRF)
				filePaths.Add(stem + ".crw");
			else
				foreach (char suffix in "nmglphbcs")
					filePaths.Add(stem + Path.GetExtension(name).ToLower().Replace('d', 'o').Replace('o', suffix));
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
			FileName = Path.Combine(rawDataFolderPath, name);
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
		/// Only SIRF rovers and RINEX references can be read here.
		/// </summary>
		bool CheckFormat()
		{
			string name = Path.GetFileName(FileName);
			if (SourceFileFormat == FileFormatType.Unknown)
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.UnknownFormat, null));
			else if (SourceFileFormat != (FileType == DataType.Rover ? FileFormatType.SIRF : FileFormatType.RINEX))
				OnImportFileError(new RawDataImportFileStatus(name, RawDataImportFileStatus.StatusCode.UnsupportedFormat, Resources.ResourceManager.GetString(FileType.ToString())));
			else
				return true;
			return false;
		}

		/// <summary>
		/// Writes the post-processing file beside the raw file, named after it with ".pp" made
		/// unique in the list, and takes over times, epochs, station name and position. A
		/// reference without a station name is named by the first 4 letters of the file name; its
		/// position is the given one (then remembered for its station), else the known one of its
		/// station, else the header's.
		/// </summary>
		bool Convert()
		{
			string name = Path.GetFileName(FileName);
			string postProcessingFilePath = MainForm.rawDataFiles.GetUniqueQuarkFilePath(FileName + ".pp");
			RawDataSummary summary;
			try
			{
				summary = RawDataReader.Convert(FileName, postProcessingFilePath, OnConvertProgress);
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
			Position position = summary.Position, known;
			if (FileType == DataType.Reference)
			{
				if (StationName.Length == 0)
					StationName = name.Substring(0, Math.Min(4, name.Length));
				if (!baseStation.Position.Equals(Position.UnknownPosition))
					knownStationList[StationName] = position = baseStation.Position;
				else if (knownStationList.TryGetValue(StationName, out known))
					position = known;
			}
			X = position.x;
			Y = position.y;
			Z = position.z;
			return true;
		}

		void OnConvertProgress(int percentage)
		{
			OnImportFile(new RawDataImportFileStatus(Path.GetFileName(FileName), percentage));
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

		public class KnownStation
		{
			public string Name;
			public double X, Y, Z;
		}

		/// <summary>
		/// Reference station positions (Earth-centred X, Y, Z) by station name, any case; stored
		/// as an XML file.
		/// </summary>
		public class KnownStationList : Dictionary<string, Position>
		{
			static readonly XmlSerializer serializer = new XmlSerializer(typeof(KnownStation[]));

			public KnownStationList()
				: base(StringComparer.OrdinalIgnoreCase)
			{
			}

			/// <summary>
			/// Replaces the list by the file's; a missing or unreadable file leaves it empty.
			/// </summary>
			public bool Load(string filePath)
			{
				Clear();
				try
				{
					using (StreamReader reader = new StreamReader(filePath))
						foreach (KnownStation station in (KnownStation[])serializer.Deserialize(reader))
							this[station.Name] = new Position(station.X, station.Y, station.Z);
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
				foreach (KeyValuePair<string, Position> pair in this)
				{
					KnownStation station = new KnownStation();
					station.Name = pair.Key;
					station.X = pair.Value.x;
					station.Y = pair.Value.y;
					station.Z = pair.Value.z;
					stations.Add(station);
				}
				try
				{
					using (StreamWriter writer = new StreamWriter(filePath))
						serializer.Serialize(writer, stations.ToArray());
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

	}
}
