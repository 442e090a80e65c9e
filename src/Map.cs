namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Xml.Linq;
    using MapData;
    using MMO.Properties;

    /// <summary>
    /// The map: an ordered list of layers kept in a .map file in the map's own folder, with the
    /// coordinate system of the map. The .map file is XML:
    /// <code>
    /// &lt;Map&gt;
    ///   &lt;CoordinateSystem Name="WGS 84 / UTM zone 32N" VerticalDatum="..."&gt;WKT&lt;/CoordinateSystem&gt;
    ///   &lt;Layer Path="Points.shp" Visible="true" /&gt;
    /// &lt;/Map&gt;
    /// </code>
    /// Layer paths are relative to the map's folder (with '/') for a layer in that folder or below
    /// it, else absolute.
    /// </summary>
    [TypeConverter(typeof(MapPropertiesConverter))]
    public class Map
    {
        public enum LinearUnits { Meters, Feet, SurveyFeet }
        public enum SquareUnits { SquareMeters, Hectares, SquareKilometers, SquareFeet, Acres, SquareMiles }

        // The units are shared by every map and by the static conversions, because the program
        // replaces its map object while the units are chosen once for the session.
        private static LinearUnits distanceUnits = LinearUnits.Meters;
        private static SquareUnits areaUnits = SquareUnits.SquareMeters;

        /// <summary>
        /// Raised (with the map as sender) whenever MapDistanceUnits or MapAreaUnits is set.
        /// </summary>
        public static event EventHandler UnitsChanged;

        private string mapFilePath = "";
        private string coordSystemWkt = "";
        private string coordSystemName = "";
        private string verticalDatumName = "";
        private List<MapLayer> layers = new List<MapLayer>();
        private List<string> missingLayers = new List<string>();

        /// <summary>
        /// Empty until the map is opened or saved.
        /// </summary>
        [DisplayName("File")]
        public string MapFilePath { get { return mapFilePath; } }

        /// <summary>
        /// Full paths of the layers the last Open could not open; they are no longer in the map.
        /// </summary>
        [Browsable(false)]
        public List<string> MissingLayers { get { return missingLayers; } }

        [DisplayName("CoordinateSystem")]
        public string CoordSystemName { get { return coordSystemName; } }

        public string VerticalDatumName { get { return verticalDatumName; } }

        [TypeConverter(typeof(GlobalizedEnumConverter<LinearUnits>))]
        public LinearUnits MapDistanceUnits
        {
            get { return distanceUnits; }
            set
            {
                distanceUnits = value;
                if (UnitsChanged != null)
                    UnitsChanged(this, EventArgs.Empty);
            }
        }

        [TypeConverter(typeof(GlobalizedEnumConverter<SquareUnits>))]
        public SquareUnits MapAreaUnits
        {
            get { return areaUnits; }
            set
            {
                areaUnits = value;
                if (UnitsChanged != null)
                    UnitsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the map by the one in filePath. Layers that cannot be opened go to
        /// MissingLayers. Returns false, leaving the map empty, when the file is no map.
        /// </summary>
        public bool Open(string filePath)
        {
            Clear();
            XElement root;
            try
            {
                root = XDocument.Load(filePath).Root;
            }
            catch (Exception)
            {
                return false;
            }
            if (root.Name != "Map")
                return false;

            mapFilePath = Path.GetFullPath(filePath);
            XElement coordSystem = root.Element("CoordinateSystem");
            if (coordSystem != null)
            {
                coordSystemWkt = coordSystem.Value;
                XAttribute nameAttribute = coordSystem.Attribute("Name");
                coordSystemName = nameAttribute != null ? nameAttribute.Value : "";
                XAttribute verticalDatumAttribute = coordSystem.Attribute("VerticalDatum");
                verticalDatumName = verticalDatumAttribute != null ? verticalDatumAttribute.Value : "";
            }
            string folderPath = Path.GetDirectoryName(mapFilePath);
            foreach (XElement element in root.Elements("Layer"))
            {
                XAttribute pathAttribute = element.Attribute("Path");
                string layerPath = Path.GetFullPath(Path.Combine(folderPath, pathAttribute != null ? pathAttribute.Value : ""));
                MapLayer layer = File.Exists(layerPath) ? AddLayer(layerPath) : null;
                if (layer == null)
                    missingLayers.Add(layerPath);
                else
                    layer.isVisible = (string)element.Attribute("Visible") != "false";
            }
            return true;
        }

        /// <summary>
        /// Writes the map to filePath, which becomes the map's file.
        /// </summary>
        public bool Save(string filePath)
        {
            try
            {
                string fullPath = Path.GetFullPath(filePath);
                string folderPath = Path.GetDirectoryName(fullPath) + Path.DirectorySeparatorChar;
                XElement root = new XElement("Map",
                    new XElement("CoordinateSystem", new XAttribute("Name", coordSystemName), new XAttribute("VerticalDatum", verticalDatumName), coordSystemWkt));
                foreach (MapLayer layer in layers)
                {
                    string layerPath = layer.GetFilePath();
                    if (layerPath.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
                        layerPath = layerPath.Substring(folderPath.Length).Replace('\\', '/');
                    root.Add(new XElement("Layer", new XAttribute("Path", layerPath), new XAttribute("Visible", layer.isVisible ? "true" : "false")));
                }
                new XDocument(root).Save(fullPath);
                mapFilePath = fullPath;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes every layer and forgets the map's file and coordinate system.
        /// </summary>
        public void Clear()
        {
            foreach (MapLayer layer in layers)
                layer.Close();
            layers.Clear();
            missingLayers.Clear();
            mapFilePath = coordSystemWkt = coordSystemName = verticalDatumName = "";
        }

        public string GetCoordSystemWkt() { return coordSystemWkt; }

        public void SetCoordSystemWkt(string wkt) { coordSystemWkt = wkt != null ? wkt : ""; }

        public void SetCoordSystemName(string systemName, string verticalDatumName)
        {
            coordSystemName = systemName != null ? systemName : "";
            this.verticalDatumName = verticalDatumName != null ? verticalDatumName : "";
        }

        public int GetLayerCount() { return layers.Count; }

        public MapLayer GetLayer(int index) { return layers[index]; }

        /// <summary>
        /// Opens a shapefile or a georeferenced image and adds it at the end; null when it cannot
        /// be opened (.jp2 and .ecw images never can).
        /// </summary>
        public MapLayer AddLayer(string filePath)
        {
            return Insert(layers.Count, OpenLayer(filePath));
        }

        /// <summary>
        /// Creates an empty shapefile with the map's coordinate system and adds it at the end; an
        /// existing layer of that name is replaced, its symbology and menus included.
        /// </summary>
        public MapLayer AddNewLayer(string filePath, GeometryType geometryType, Dimension dimension)
        {
            foreach (MapLayer layer in layers)
            {
                if (string.Equals(layer.GetFilePath(), Path.GetFullPath(filePath), StringComparison.OrdinalIgnoreCase))
                {
                    RemoveLayer(layer);
                    break;
                }
            }
            return Insert(layers.Count, CreateLayer(filePath, geometryType, dimension));
        }

        /// <summary>
        /// As AddLayer, but the layer goes just before nextLayer (at the end when nextLayer is not
        /// in the map).
        /// </summary>
        public MapLayer InsertLayer(MapLayer nextLayer, string filePath)
        {
            return Insert(IndexBefore(nextLayer), OpenLayer(filePath));
        }

        /// <summary>
        /// As AddNewLayer, but the layer goes just before nextLayer.
        /// </summary>
        public MapLayer InsertNewLayer(MapLayer nextLayer, string filePath, GeometryType geometryType, Dimension dimension)
        {
            return Insert(IndexBefore(nextLayer), CreateLayer(filePath, geometryType, dimension));
        }

        /// <summary>
        /// Takes the layer out of the map and closes it; its files stay.
        /// </summary>
        public void RemoveLayer(MapLayer layer)
        {
            if (layers.Remove(layer))
                layer.Close();
        }

        public IEnumerable<ShapeLayer> ShapeLayers()
        {
            List<ShapeLayer> shapeLayers = new List<ShapeLayer>();
            foreach (MapLayer layer in layers)
            {
                ShapeLayer shapeLayer = layer as ShapeLayer;
                if (shapeLayer != null)
                    shapeLayers.Add(shapeLayer);
            }
            return shapeLayers;
        }

        /// <summary>
        /// The number of visible vector layers.
        /// </summary>
        public int GetExportableLayerCount()
        {
            int count = 0;
            foreach (MapLayer layer in layers)
            {
                if (layer.isVisible && layer is VectorLayer)
                    count++;
            }
            return count;
        }

        private int IndexBefore(MapLayer nextLayer)
        {
            int index = layers.IndexOf(nextLayer);
            return index < 0 ? layers.Count : index;
        }

        private MapLayer Insert(int index, MapLayer layer)
        {
            if (layer != null)
                layers.Insert(index, layer);
            return layer;
        }

        private static MapLayer OpenLayer(string filePath)
        {
            try
            {
                switch (Path.GetExtension(filePath).ToLowerInvariant())
                {
                    case ".shp":
                        return new ShapeLayer(filePath);
                    case ".bmp":
                    case ".gif":
                    case ".tif":
                    case ".jpg":
                        return new RasterLayer(filePath);
                    default:
                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private MapLayer CreateLayer(string filePath, GeometryType geometryType, Dimension dimension)
        {
            try
            {
                // Symbology and menus of a former layer of that name would otherwise come back.
                foreach (string extension in new string[] { ".drw", ".mnd" })
                    File.Delete(Path.ChangeExtension(filePath, extension));
            }
            catch (Exception)
            {
                return null;
            }
            if (!ShapeStorage.Create(filePath, geometryType, dimension, coordSystemWkt))
                return null;
            return OpenLayer(filePath);
        }

        private static double MetersPerShortUnit
        {
            get
            {
                switch (distanceUnits)
                {
                    case LinearUnits.Feet: return 0.3048;
                    case LinearUnits.SurveyFeet: return 1200.0 / 3937.0;
                    default: return 1.0;
                }
            }
        }

        // A kilometre, or a mile of 5280 feet of the chosen kind.
        private static double MetersPerLongUnit { get { return distanceUnits == LinearUnits.Meters ? 1000.0 : 5280.0 * MetersPerShortUnit; } }

        public static double MetersToShortDistUnits(double meters) { return meters / MetersPerShortUnit; }

        public static double ShortDistUnitsToMeters(double units) { return units * MetersPerShortUnit; }

        public static double MetersToLongDistUnits(double meters) { return meters / MetersPerLongUnit; }

        public static double LongDistUnitsToMeters(double units) { return units * MetersPerLongUnit; }

        public static double SqMetersToAreaUnits(double squareMeters)
        {
            switch (areaUnits)
            {
                case SquareUnits.Hectares: return squareMeters / 1e4;
                case SquareUnits.SquareKilometers: return squareMeters / 1e6;
                case SquareUnits.SquareFeet: return squareMeters / (0.3048 * 0.3048);
                case SquareUnits.Acres: return squareMeters / 4046.8564224;
                case SquareUnits.SquareMiles: return squareMeters / (1609.344 * 1609.344);
                default: return squareMeters;
            }
        }

        /// <summary>
        /// The symbol of the short distance unit (m, ft).
        /// </summary>
        public static string GetShortDistUnitName()
        {
            switch (distanceUnits)
            {
                case LinearUnits.Feet: return Resources.FeetSymbol;
                case LinearUnits.SurveyFeet: return Resources.SurveyFeetSymbol;
                default: return Resources.MetersSymbol;
            }
        }

        /// <summary>
        /// The symbol of the long distance unit (km, mi).
        /// </summary>
        public static string GetLongDistUnitName()
        {
            switch (distanceUnits)
            {
                case LinearUnits.Feet: return Resources.MilesSymbol;
                case LinearUnits.SurveyFeet: return Resources.SurveyMilesSymbol;
                default: return Resources.KilometersSymbol;
            }
        }
    }
}
