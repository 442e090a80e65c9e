/*
 * Runs a base–rover baseline solution through a GppProxy solver and turns each solution it returns
 * into a Vector. ProcessBaseline configures the solver with the files' paths, observation records,
 * base coordinates and their common time window. It then polls the solver to completion and reads
 * the solutions. Status and failures go back through the rover file's process callbacks. On
 * success, the rover's event file is parsed into Events. Both collections extend CollectionBase,
 * but only VectorCollection.Add rejects duplicates.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using GNSS;
using MapData;
using DevComponents.DotNetBar;

namespace MMO
{
	public static class PostProcessing
	{
		/// <summary>
		/// Returns true only when the solver ends with completion code 0 and yields at least one
		/// vector. Any failure is also reported through roverFile.OnProcessFileError. The event
		/// load's own result is not checked, so a missing event file still returns true with no
		/// events.
		/// </summary>
		public static bool ProcessBaseline(RawDataFile baseFile, RawDataFile roverFile, ProcessOptions options, out VectorCollection result, out EventCollection correspondingEvents)
		{
			// Both out collections are created before any early return, so a failed call still
			// hands back empty collections rather than nulls.
			result = new VectorCollection();
			correspondingEvents = new EventCollection();
			
			// This sets the process-wide current directory, so any relative path resolved
			// afterwards in this process points into the raw data folder.
			Directory.SetCurrentDirectory(options.RawDataFolder);
			
			DateTime startTime, endTime;
			// The window runs from the later start to the earlier end. For example, a base file
			// spanning 10:00–12:00 and a rover file spanning 11:00–13:00 give 11:00–12:00. Files
			// that do not overlap give an end before the start.
			RawDataFile.GetCommonTimeSpan(baseFile, roverFile, out startTime, out endTime);

			// Because this is a struct filled field by field, every field is set again before each
			// SetObsInfo, so no value from an earlier record carries over unnoticed.
			GppProxy.MDGPSObsInfo obsInfo;
			
			GppProxy.MDGPSProcess mgp = new GppProxy.MDGPSProcess();

			// The solver's settings folder depends on the rover's format: SIRF rovers use
			// ini.sirf, every other format uses ini.fentera.
			if (roverFile.SourceFileFormat == RawDataFile.FileFormatType.SIRF)
			{
				// The trailing backslash keeps the combined value in folder form when it is passed
				// to SetProgramPath.
				string dir = Path.Combine(System.Windows.Forms.Application.StartupPath, @"ini.sirf\");
				mgp.SetProgramPath(dir);
			}
			else
			{
				string dir = Path.Combine(System.Windows.Forms.Application.StartupPath, @"ini.fentera\");
				mgp.SetProgramPath(dir);
			}

			//Base File Settings
			mgp.SetRawFilePath(GppProxy.MDGpsRcvr.MDGR_Reference, Path.Combine(options.RawDataFolder, Path.GetFileName(baseFile.PostProcessingFileName)));

			// GpsTime splits the base start time into the Week and Time (seconds of week) values
			// the solver records take.
			GpsTime gpsTime = new GpsTime(baseFile.StartTime);

			// The reference receiver's first record marks site 0 as static at the base file's
			// start. Site 0 is the site that SetKnownSiteCoord gives coordinates below.
			obsInfo.SiteId = 0;
			obsInfo.IsMoving = false;
			obsInfo.Week = gpsTime.Week;
			obsInfo.SecOfWeek = gpsTime.Time;
			obsInfo.AntHeight = 0.0;
			mgp.SetObsInfo(GppProxy.MDGpsRcvr.MDGR_Reference, ref obsInfo); 

			gpsTime = new GpsTime(baseFile.EndTime);

			// A second record for the reference receiver, at the base file's end time, names site
			// 1 as moving. These are the same site id and flag the rover's record uses below.
			obsInfo.SiteId = 1;
			obsInfo.IsMoving = true;
			obsInfo.Week = gpsTime.Week;
			obsInfo.SecOfWeek = gpsTime.Time;
			obsInfo.AntHeight = 0.0;
			mgp.SetObsInfo(GppProxy.MDGpsRcvr.MDGR_Reference, ref obsInfo);
			
			// The base file's X, Y, Z are given both as the base site and as known site 0.
			mgp.SetBaseSiteCoord(baseFile.X, baseFile.Y, baseFile.Z);
			mgp.SetKnownSiteCoord(0, baseFile.X, baseFile.Y, baseFile.Z);
			//Rover File Settings
			mgp.SetRawFilePath(GppProxy.MDGpsRcvr.MDGR_Rover, Path.Combine(options.RawDataFolder, Path.GetFileName(roverFile.PostProcessingFileName)));

			gpsTime = new GpsTime(roverFile.StartTime);

			// The rover record is stamped with the rover file's own start time, not the common
			// window's.
			obsInfo.SiteId = 1;
			obsInfo.IsMoving = true;
			obsInfo.Week = gpsTime.Week;
			obsInfo.SecOfWeek = gpsTime.Time;
			obsInfo.AntHeight = 0.0;
			mgp.SetObsInfo(GppProxy.MDGpsRcvr.MDGR_Rover, ref obsInfo);

			GpsTime startGpsTime = new GpsTime(startTime);
			GpsTime endGpsTime = new GpsTime(endTime);

			// The solver's start and stop come from the common window, so epochs outside the
			// overlap of the two files are not requested.
			mgp.SetStartTime(startGpsTime.Week, startGpsTime.Time);
			mgp.SetStopTime(endGpsTime.Week, endGpsTime.Time);
			mgp.StartAsync(); 
			// A negative completion code means the solver is still running. There is no wait
			// between polls, so the calling thread stays blocked here. Each pass sends the
			// solver's current status to the rover file's manager.
			while (mgp.GetCompletCode() < 0)
			{
				roverFile.OnProcessFile(new RawDataProcessFileStatus(roverFile.FileName, baseFile.FileName, mgp.GetStatus()));
			}

			int completionCode = mgp.GetCompletCode();
			// Any nonzero code is reported as Failed, and the solver is disposed before returning.
			if (completionCode != 0)
			{
				roverFile.OnProcessFileError(new RawDataProcessFileStatus(roverFile.FileName, baseFile.FileName, RawDataProcessFileStatus.StatusCode.Failed));
				mgp.Dispose();
				return false;
			}
			 
 			GppProxy.MDGPSSolution solution;
			// Solutions are pulled one at a time until GetSolution returns false.
			while (mgp.GetSolution(out solution))
			{
				WGS84Position wgs84Position = new WGS84Position();
				// WGS84Position derives the east, north and height standard deviations (dSdE,
				// dSdN, dSdH) from the Cartesian errors and correlations at the solution's
				// position.
				wgs84Position.SetXYZ(solution.X, solution.Y, solution.Z);
				wgs84Position.SetXYZCorrel(solution.ErrorX, solution.ErrorY, solution.ErrorZ, solution.CorrelXY, solution.CorrelXZ, solution.CorrelYZ);
				// The span is doubled and the epoch count is raised to at least 1. For example, a
				// solution with Span 15 and Epoch 0 becomes a vector with span 30 and 1 epoch. The
				// GpsTime is passed where the constructor expects a DateTime.
				Vector vector = new Vector(baseFile, roverFile, solution.X, solution.Y, solution.Z,solution.DeltaX, solution.DeltaY, solution.DeltaZ, wgs84Position.dSdE, wgs84Position.dSdN, wgs84Position.dSdH, solution.PDOP, new GpsTime((ushort)solution.Week, solution.SecOfWeek), solution.Span * 2.0, Math.Max(1,solution.Epoch), solution.Sats);
				// Add drops a solution whose time, base file and rover file match a vector already
				// collected.
				result.Add(vector);
			}
			
			// The solver is disposed before the count check, so it is released on the no-vectors
			// path too.
			mgp.Dispose();
			
			if (result.Count == 0)
			{
				roverFile.OnProcessFileError(new RawDataProcessFileStatus(roverFile.FileName, baseFile.FileName, RawDataProcessFileStatus.StatusCode.NoVectors));
				return false;
			}
			
			// Events are read only after vectors were found. Events added before a read error stay
			// in the collection.
			correspondingEvents.Load(roverFile, options.RawDataFolder);
			
			return true;
		}

		#region Public Class ProcessOptions
		public class ProcessOptions
		{
			/// <summary>
			/// Used both as the current directory and as the folder that base, rover and event file
			/// names are combined with.
			/// </summary>
			private string rawDataFolder = "";
			public string RawDataFolder
			{
				get { return rawDataFolder; }
				set { rawDataFolder = value; }
			}
		}
		#endregion

		#region Public Class Vector
		/// <summary>
		/// One baseline solution between a base and a rover file. The rover position is stored as
		/// solved, and the base position is derived from it by subtracting the delta.
		/// </summary>
		public class Vector
		{
			private RawDataFile baseFile;
			private RawDataFile roverFile;
			private Position basePosition = Position.UnknownPosition;
			private Position roverPosition = Position.UnknownPosition;
			private double dSdE;
			private double dSdN;
			private double dSdH;
			private double dPDOP;
			/// <summary>
			/// The DateTime.Now default is always overwritten, since both constructors assign time.
			/// </summary>
			private DateTime time = DateTime.Now;
			private double dSpan;
			private double epochs;
			private double svs;
			
			/// <summary>
			/// These stay zero until SetRealTimeOffset is called. The copy constructor carries them
			/// over; the solution constructor leaves them at zero.
			/// </summary>
			private double realTimeHorizontalOffset;
			private double realTimeOffsetBearing;
			private double realTimeVerticalOffset;

			public Vector(RawDataFile baseFile, RawDataFile roverFile, double roverX, double roverY, double roverZ, double deltaX, double deltaY, double deltaZ, double SdE, double SdN, double SdH, double PDOP, DateTime time, double span, int epochs, int svs)
			{
				this.baseFile = baseFile;
				this.roverFile = roverFile;
				roverPosition.x = roverX;
				roverPosition.y = roverY;
				roverPosition.z = roverZ;
				// For example, a rover X of 1000.0 with a deltaX of 10.0 gives a base X of 990.0.
				basePosition.x = roverX - deltaX;
				basePosition.y = roverY - deltaY;
				basePosition.z = roverZ - deltaZ;
				this.dSdE = SdE;
				this.dSdN = SdN;
				this.dSdH = SdH;
				this.dPDOP = PDOP;
				this.time = time;
				this.dSpan = span;
				this.epochs = epochs;
				this.svs = svs;
			}
			
			/// <summary>
			/// Copies every field, including the real-time offsets, so the copy matches the source
			/// until one of them is changed.
			/// </summary>
			public Vector(Vector vector)
			{
				this.baseFile = vector.baseFile;
				this.roverFile = vector.roverFile;
				this.roverPosition = vector.roverPosition;
				this.basePosition = vector.basePosition;
				this.dSdE = vector.dSdE;
				this.dSdN = vector.dSdN;
				this.dSdH = vector.dSdH;
				this.dPDOP = vector.dPDOP;
				this.time = vector.time;
				this.dSpan = vector.dSpan;
				this.epochs = vector.epochs;
				this.svs = vector.svs;
				
				this.realTimeHorizontalOffset = vector.realTimeHorizontalOffset;
				this.realTimeOffsetBearing = vector.realTimeOffsetBearing;
				this.realTimeVerticalOffset = vector.realTimeVerticalOffset;
			}

			public RawDataFile BaseFile { get { return baseFile; } }
			
			public RawDataFile RoverFile { get { return roverFile; } }
			
			public Position BasePosition { get { return basePosition; } }
			
			public Position RoverPosition { get { return roverPosition; } }
			
			/// <summary>
			/// Measured from the rover to the base position derived in the constructor.
			/// </summary>
			public double Length { get { return roverPosition.GetDistance(basePosition); } }
			
			public double SdE { get { return dSdE; } }
			
			public double SdN { get { return dSdN; } }
			
			public double SdH { get { return dSdH; } }
			
			/// <summary>
			/// This combines the east and north deviations. For example, SdE 0.03 and SdN 0.04 give
			/// an HRMS of 0.05. VRMS is simply SdH.
			/// </summary>
			public double HRMS { get { return Math.Sqrt(dSdE * dSdE + dSdN * dSdN); } }
			
			public double VRMS { get { return dSdH; } }
			
			public double PDOP { get { return dPDOP; } }
			
			/// <summary>
			/// Hidden from the property grid.
			/// </summary>
			[System.ComponentModel.Browsable(false)]
			public DateTime Time { get { return time; } }
			
			/// <summary>
			/// Span and Epochs can be changed after construction; the other solution values cannot.
			/// </summary>
			public double Span { get { return dSpan; } set { dSpan = value; } }
			
			public double Epochs { get { return epochs; } set { epochs = value; } }
			
			public double SVs { get { return svs; } }
			
			public double RealTimeHorizontalOffset { get { return realTimeHorizontalOffset; } }
			
			public double RealTimeOffsetBearing { get { return realTimeOffsetBearing; } }
			
			public double RealTimeVerticalOffset { get { return realTimeVerticalOffset; } }
			
			/// <summary>
			/// A horizontal offset counts only when positive, and a vertical one when nonzero in
			/// either direction. For example, a horizontal offset of -1 with a vertical offset of 0
			/// gives HasOffset false, while a vertical offset of -0.5 alone gives true.
			/// </summary>
			public bool HasHorizontalOffset { get { return realTimeHorizontalOffset > 0; } }
			
			public bool HasVerticalOffset { get { return realTimeVerticalOffset != 0; } }
			
			public bool HasOffset { get { return HasHorizontalOffset || HasVerticalOffset; } }
			
			public void SetRealTimeOffset(double horizontalOffset, double offsetBearing, double verticalOffset)
			{
				this.realTimeHorizontalOffset = horizontalOffset;
				this.realTimeOffsetBearing = offsetBearing;
				this.realTimeVerticalOffset = verticalOffset;
			}
		}
		#endregion

		#region Public Class VectorCollection
		public class VectorCollection : System.Collections.CollectionBase
		{
			/// <summary>
			/// Contains scans the whole list, so each Add costs a linear pass.
			/// </summary>
			public void Add(Vector vector) { if (!Contains(vector)) List.Add(vector); }

			/// <summary>
			/// Writing to InnerList bypasses Add, so ranges are appended without the duplicate
			/// check.
			/// </summary>
			public void AddRange(VectorCollection vectors) { InnerList.AddRange(vectors); }
			
			public void Remove(Vector vector) { List.Remove(vector); }

			public Vector this[int index] { get { return (Vector)List[index]; } }
			
			public bool Contains(Vector vector)
			{
				// RawDataFile has no equality operator of its own, so files match only when they
				// are the same instance.
				foreach (Vector v in this)
					if (v.Time == vector.Time && v.BaseFile == vector.BaseFile && v.RoverFile == vector.RoverFile)
						return true;
				return false;
			}
		}
		#endregion

		#region Public Class Event
		/// <summary>
		/// One event record read from a rover's event file, holding its time, real-time
		/// coordinates, averaging value and offsets.
		/// </summary>
		public class Event
		{
			private DateTime time = DateTime.Now;
			private double realTimeX;
			private double realTimeY;
			private double realTimeZ;
			private double averaging;
			private double realTimeHorizontalOffset;
			private double realTimeOffsetBearing;
			private double realTimeVerticalOffset;

			private RawDataFile roverFile;
			
			public Event(DateTime time, double localX, double localY, double localZ, double averaging, double horizontalOffset, double offsetBearing, double verticalOffset, RawDataFile roverFile)
			{
				this.time = time;
				this.realTimeX = localX;
				this.realTimeY = localY;
				this.realTimeZ = localZ;
				this.averaging = averaging;
				this.realTimeHorizontalOffset = horizontalOffset;
				this.realTimeOffsetBearing = offsetBearing;
				this.realTimeVerticalOffset = verticalOffset;
				this.roverFile = roverFile;
			}
			
			public DateTime Time { get { return time; } }

			public double RealTimeX { get { return realTimeX; } }
			
			public double RealTimeY { get { return realTimeY; } }
			
			public double RealTimeZ { get { return realTimeZ; } }

			public double Averaging { get { return averaging; } set { averaging = value; } }
			
			public double RealTimeHorizontalOffset { get { return realTimeHorizontalOffset; } }
			
			public double RealTimeOffsetBearing { get { return realTimeOffsetBearing; } }
			
			public double RealTimeVerticalOffset { get { return realTimeVerticalOffset; } }
			
			/// <summary>
			/// These follow the same rules as Vector: a horizontal offset counts only when
			/// positive, a vertical one when nonzero.
			/// </summary>
			public bool HasHorizontalOffset { get { return realTimeHorizontalOffset > 0; } }
			
			public bool HasVerticalOffset { get { return realTimeVerticalOffset != 0; } }
			
			public bool HasOffset { get { return HasHorizontalOffset || HasVerticalOffset; } }
			
			public RawDataFile RoverFile { get { return roverFile; } }
		}
		#endregion

		#region Public Class EventCollection
		public class EventCollection : System.Collections.CollectionBase
		{
			/// <summary>
			/// Unlike VectorCollection, this adds duplicates.
			/// </summary>
			public void Add(Event evt) { List.Add(evt); }
			
			public void AddRange(EventCollection events) { InnerList.AddRange(events); }
			
			public void Remove(Event evt) { List.Remove(evt); }

			public Event this[int index] { get { return (Event)List[index]; } }
			
			/// <summary>
			/// The event file is found by the rover's format. For ATOM, "a" replaces the name's
			/// first letter, so r1234.dat gives a1234.dat. For SIRF, the extension becomes .crw.
			/// Any other format returns false with nothing added.
			/// </summary>
			public bool Load(RawDataFile roverFile, string rawDataFolder)
			{
				string eventFile = null;
				switch (roverFile.SourceFileFormat)
				{
					case RawDataFile.FileFormatType.ATOM:
						eventFile = Path.Combine(rawDataFolder, "a" + Path.GetFileName(roverFile.FileName).Substring(1));
						break;
					case RawDataFile.FileFormatType.SIRF:
						eventFile = Path.Combine(rawDataFolder, Path.GetFileNameWithoutExtension(roverFile.FileName) + ".crw");
						break;
				}
				if (string.IsNullOrEmpty(eventFile))
					return false;
				
				// Any exception while opening or reading the file makes Load return false.
				try
				{
					using (StreamReader sr = new StreamReader(eventFile))
					{
						char[] separators = { ',' };
						// A non-negative Peek means characters remain, so the loop reads until the
						// end of the file.
						while (sr.Peek() >= 0)
						{
							string str = sr.ReadLine();
							string[] parts = str.Split(separators);
							
							// Lines with fewer than five fields are skipped without any report.
							if (parts.Length >= 5)
							{
								ushort week;
								double seconds, x, y, z;
								double horizontalOffset = 0, offsetBearing = 0, verticalOffset = 0, averaging = 0;
								// Fields are week, seconds, X, Y, Z, then an optional averaging
								// value, vertical offset, horizontal offset and bearing. This
								// differs from the Event constructor's argument order. Absent
								// fields stay 0, and one failed parse drops the whole line. For
								// example, "2100,345600.5,1,2,3,10" gives an averaging value of 10
								// and zero offsets.
								if (ushort.TryParse(parts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out week)
									&& double.TryParse(parts[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out seconds)
									&& double.TryParse(parts[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x)
									&& double.TryParse(parts[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out y)
									&& double.TryParse(parts[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out z)
									&& (parts.Length <= 5 || double.TryParse(parts[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out averaging))
									&& (parts.Length <= 6 || double.TryParse(parts[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out verticalOffset))
									&& (parts.Length <= 7 || double.TryParse(parts[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out horizontalOffset))
									&& (parts.Length <= 8 || double.TryParse(parts[8], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out offsetBearing)))
									{
										Add(new Event(new GpsTime(week, seconds), x, y, z, averaging, horizontalOffset, offsetBearing, verticalOffset, roverFile));
									}
							}
						}
					}
				}
				catch
				{
					return false;
				}
				
				return true;
			}
		}
		#endregion
	}
}
