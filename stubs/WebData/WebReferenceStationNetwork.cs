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
    /// <summary>
    /// A reference station: its name, its position and the address pattern of its daily files.
    /// </summary>
    public class WebReferenceStation
    {
        public WebReferenceStation(string name, Position position, string filePattern)
        {
            Name = name;
            Position = position;
            FilePattern = filePattern;
        }

        public string Name { get; private set; }

        /// <summary>
        /// WGS 84 Earth-centred X, Y, Z in metres.
        /// </summary>
        public Position Position { get; private set; }

        /// <summary>
        /// Address of a daily RINEX 2 observation file, with the placeholders {server}, {station},
        /// {year}, {yy} and {doy} (UTC day of the year, three digits).
        /// </summary>
        public string FilePattern { get; private set; }
    }

    public class WebReferenceStationNetwork
    {
        public const string StationListFileName = "ReferenceStations.xml";

        private List<WebReferenceStation> stations = new List<WebReferenceStation>();

        public List<WebReferenceStation> Stations { get { return stations; } }

        /// <summary>
        /// The address {server} stands for in the file patterns (http or file:).
        /// </summary>
        public string ServerAddress { get; private set; }

        /// <summary>
        /// Reads the station list of the folder. Without a list the network has no stations.
        /// </summary>
        public void Load(string folderPath)
        {
            stations.Clear();
            ServerAddress = null;
            string filePath = Path.Combine(folderPath, StationListFileName);
            if (!File.Exists(filePath))
                return;

            XmlDocument document = new XmlDocument();
            document.Load(filePath);
            ServerAddress = document.DocumentElement.GetAttribute("server");
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Station"))
            {
                Position position = new Position(ReadNumber(element, "x"), ReadNumber(element, "y"), ReadNumber(element, "z"));
                stations.Add(new WebReferenceStation(element.GetAttribute("name"), position, element.GetAttribute("files")));
            }
        }

        static double ReadNumber(XmlElement element, string name)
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
            {
                addresses.Add(station.FilePattern
                    .Replace("{server}", ServerAddress.TrimEnd('/'))
                    .Replace("{station}", station.Name)
                    .Replace("{year}", day.Year.ToString("0000"))
                    .Replace("{yy}", (day.Year % 100).ToString("00"))
                    .Replace("{doy}", day.DayOfYear.ToString("000")));
            }
            return addresses;
        }
    }
}
