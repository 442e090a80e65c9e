// Stand-in for the reference-station download service: the rover observations submitted for a
// download, the stations nearest to them, and the download of a station's daily RINEX files into
// the raw-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using GNSS;
using TransfoProxy;

namespace WebData
{
    /// <summary>
    /// A rover observation the reference data is wanted for: its position (Earth-centred) and its
    /// UTC span.
    /// </summary>
    public class WebRawDataObservation
    {
        public WebRawDataObservation(string fileName, string stationName, Position position, DateTime startTime, DateTime endTime)
        {
            FileName = fileName;
            StationName = stationName;
            Position = position;
            // Times read back from XML may come as local times; the daily files go by UTC days.
            StartTime = startTime.Kind == DateTimeKind.Local ? startTime.ToUniversalTime() : startTime;
            EndTime = endTime.Kind == DateTimeKind.Local ? endTime.ToUniversalTime() : endTime;
        }

        public string FileName { get; private set; }
        public string StationName { get; private set; }
        public Position Position { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// The observation the download dialog starts with.
        /// </summary>
        public bool Selected { get; set; }
    }

    /// <summary>
    /// A downloaded file in the raw-data folder and the position of the station that logged it.
    /// </summary>
    public class WebRawDataOutputFile
    {
        public WebRawDataOutputFile(string fileName, Position position)
        {
            FileName = fileName;
            Position = position;
        }

        public string FileName { get; private set; }
        public Position Position { get; private set; }
    }

    public class WebRawDataManager
    {
        private WebReferenceStationNetwork network;
        private string rawDataFolderPath;
        private List<WebRawDataObservation> submittedObservations = new List<WebRawDataObservation>();
        private List<WebRawDataOutputFile> outputFiles = new List<WebRawDataOutputFile>();

        /// <summary>
        /// Positions and distances are Earth-centred, so the map's coordinate system is not needed
        /// here.
        /// </summary>
        public WebRawDataManager(WebReferenceStationNetwork network, MCoordSystemEx coordSystem, string rawDataFolderPath)
        {
            this.network = network;
            this.rawDataFolderPath = rawDataFolderPath;
        }

        public void AddSubmittedObservation(WebRawDataObservation observation)
        {
            submittedObservations.Add(observation);
        }

        public List<WebRawDataObservation> SubmittedObservations { get { return submittedObservations; } }

        public List<WebRawDataOutputFile> OutputFiles { get { return outputFiles; } }

        /// <summary>
        /// The stations of the network, nearest to the observation first.
        /// </summary>
        public List<WebReferenceStation> GetNearestStations(WebRawDataObservation observation)
        {
            List<WebReferenceStation> stations = new List<WebReferenceStation>(network.Stations);
            stations.Sort((a, b) => a.Position.GetDistance(observation.Position).CompareTo(b.Position.GetDistance(observation.Position)));
            return stations;
        }

        /// <summary>
        /// Downloads the station's daily files covering the observation into the raw-data folder
        /// and adds them to the output files. All or nothing: when a file cannot be had, nothing is
        /// written or added and message says which file and why.
        /// </summary>
        public bool Download(WebRawDataObservation observation, WebReferenceStation station, out string message)
        {
            List<string> addresses = network.GetFileAddresses(station, observation.StartTime, observation.EndTime);
            List<byte[]> contents = new List<byte[]>();
            using (WebClient client = new WebClient())
            {
                foreach (string address in addresses)
                {
                    try
                    {
                        contents.Add(client.DownloadData(address));
                    }
                    catch (WebException exception)
                    {
                        message = string.Format("Could not download {0} of station {1}: {2}", address, station.Name, exception.Message);
                        return false;
                    }
                }
            }

            for (int i = 0; i < addresses.Count; i++)
            {
                string filePath = Path.Combine(rawDataFolderPath, Path.GetFileName(Uri.UnescapeDataString(new Uri(addresses[i]).AbsolutePath)));
                File.WriteAllBytes(filePath, contents[i]);
                outputFiles.Add(new WebRawDataOutputFile(filePath, station.Position));
            }
            message = null;
            return true;
        }
    }
}
