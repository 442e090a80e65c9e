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
        private string fileName;
        private Position position;
        private DateTime startTime;
        private DateTime endTime;
        private bool selected;

        public WebRawDataObservation(string fileName, string stationName, Position position, DateTime startTime, DateTime endTime)
        {
            this.fileName = fileName;
            this.position = position;
            // Times read back from XML may come as local times; the daily files go by UTC days.
            this.startTime = startTime.Kind == DateTimeKind.Local ? startTime.ToUniversalTime() : startTime;
            this.endTime = endTime.Kind == DateTimeKind.Local ? endTime.ToUniversalTime() : endTime;
        }

        public string FileName { get { return fileName; } }
        public Position Position { get { return position; } }
        public DateTime StartTime { get { return startTime; } }
        public DateTime EndTime { get { return endTime; } }

        /// <summary>
        /// The observation the download dialog starts with.
        /// </summary>
        public bool Selected { get { return selected; } set { selected = value; } }
    }

    /// <summary>
    /// A downloaded file in the raw-data folder and the position of the station that logged it.
    /// </summary>
    public class WebRawDataOutputFile
    {
        private string fileName;
        private Position position;

        public string FileName { get { return fileName; } set { fileName = value; } }
        public Position Position { get { return position; } set { position = value; } }
    }

    public class WebRawDataManager
    {
        private WebReferenceStationNetwork network;
        private string rawDataFolderPath;
        private List<WebRawDataObservation> submittedObservations = new List<WebRawDataObservation>();
        private List<WebRawDataOutputFile> outputFiles = new List<WebRawDataOutputFile>();

        /// <summary>
        /// Positions and distances are Earth-centred, so the map's coordinate system is not needed.
        /// </summary>
        public WebRawDataManager(WebReferenceStationNetwork network, MCoordSystemEx coordSystem, string rawDataFolderPath)
        {
            this.network = network;
            this.rawDataFolderPath = rawDataFolderPath;
        }

        public void AddSubmittedObservation(WebRawDataObservation observation)
        {
            SubmittedObservations.Add(observation);
        }

        public List<WebRawDataObservation> SubmittedObservations { get { return submittedObservations; } }

        public List<WebRawDataOutputFile> OutputFiles { get { return outputFiles; } }

        public List<WebReferenceStation> GetNearestStations(WebRawDataObservation observation)
        {
            List<WebReferenceStation> stations = new List<WebReferenceStation>();
            foreach (WebReferenceStation station in network.Stations)
            {
                // After the stations as near or nearer, so equal distances keep the list's order.
                double distance = station.Position.GetDistance(observation.Position);
                int index = stations.Count;
                while (index > 0 && stations[index - 1].Position.GetDistance(observation.Position) > distance)
                    index--;
                stations.Insert(index, station);
            }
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
            for (int i = 0; i < addresses.Count; i++)
            {
                string filePath = Path.Combine(rawDataFolderPath, Path.GetFileName(new Uri(addresses[i]).LocalPath));
                File.WriteAllBytes(filePath, contents[i]);
                OutputFiles.Add(new WebRawDataOutputFile { FileName = filePath, Position = station.Position });
            }
            message = null;
            return true;
        }
    }
}
