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
