// Stand-in for the reference-station download service: the rover observations submitted for a
// download, the stations nearest to them, and the download of a station's daily RINEX files into
// the raw-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            Position = position;
            // Times read back from XML may come as local times; the daily files go by UTC days.
            StartTime = startTime.Kind == DateTimeKind.Local ? startTime.ToUniversalTime() : startTime;
            EndTime = endTime.Kind == DateTimeKind.Local ? endTime.ToUniversalTime() : endTime;
        }

        public string FileName { get; }
        public Position Position { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }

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
        public string FileName { get; set; }
        public Position Position { get; set; }
    }

    public class WebRawDataManager
    {
        private WebReferenceStationNetwork network;
        private string rawDataFolderPath;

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

        public List<WebRawDataObservation> SubmittedObservations { get; } = new List<WebRawDataObservation>();

        public List<WebRawDataOutputFile> OutputFiles { get; } = new List<WebRawDataOutputFile>();

        public List<WebReferenceStation> GetNearestStations(WebRawDataObservation observation)
        {
            return network.Stations.OrderBy(station => station.Position.GetDistance(observation.Position)).ToList();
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
