// Stand-in for the reference-station download service: the network of stations whose daily RINEX
// files are offered, read from the station list that ships beside MMO.exe. The server is any
// folder of RINEX files reached by an http or file: address set in that list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GNSS;

namespace WebData
{
    public class WebReferenceStation
    {
        private string name;
        private Position position;
        private string filePattern;

        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// WGS 84 Earth-centred X, Y, Z in metres.
        /// </summary>
        public Position Position { get { return position; } set { position = value; } }

        /// <summary>
        /// Address of a daily RINEX 2 observation file, with the placeholders {server}, {station},
        /// {year}, {yy} and {doy} (UTC day of the year, three digits).
        /// </summary>
        public string FilePattern { get { return filePattern; } set { filePattern = value; } }
    }

    public class WebReferenceStationNetwork
    {
        public const string StationListFileName = "ReferenceStations.xml";

        private List<WebReferenceStation> stations = new List<WebReferenceStation>();

        public List<WebReferenceStation> Stations { get { return stations; } }

        // The address {server} stands for in the file patterns.
        private string serverAddress;

        /// <summary>
        /// Reads the station list of the folder. Without a list the network has no stations.
        /// </summary>
        public void Load(string folderPath)
        {
            Stations.Clear();
            string filePath = Path.Combine(folderPath, StationListFileName);
            if (!File.Exists(filePath))
                return;
            XmlDocument document = new XmlDocument();
            document.Load(filePath);
            serverAddress = document.DocumentElement.GetAttribute("server").TrimEnd('/');
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Station"))
            {
                WebReferenceStation station = new WebReferenceStation();
                station.Name = element.GetAttribute("name");
                station.Position = new Position(Number(element, "x"), Number(element, "y"), Number(element, "z"));
                station.FilePattern = element.GetAttribute("files");
                Stations.Add(station);
            }
        }

        private static double Number(XmlElement element, string name)
        {
            return double.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The addresses of the station's daily files covering the UTC span: one per day touched,
        /// so a span across midnight needs two.
        /// </summary>
        public List<string> GetFileAddresses(WebReferenceStation station, DateTime startTime, DateTime endTime)
        {
            List<string> addresses = new List<string>();
            // A span ending exactly at midnight does not touch the next day.
            for (DateTime day = startTime.Date; day == startTime.Date || day < endTime; day = day.AddDays(1))
                addresses.Add(station.FilePattern.Replace("{server}", serverAddress).Replace("{station}", station.Name)
                    .Replace("{year}", day.Year.ToString()).Replace("{yy}", (day.Year % 100).ToString("00")).Replace("{doy}", day.DayOfYear.ToString("000")));
            return addresses;
        }
    }
}
