namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using MapData;
    using MMO.Properties;
    using TransfoProxy;

    /// <summary>
    /// Shows the layers about to be exported and the files they go to, and writes them on OK.
    /// KML and GPX take WGS 84 longitude, latitude and ellipsoidal height and hold all layers in
    /// one file, in the given order (GPX wants waypoints before tracks); ASCII keeps the map's own
    /// coordinates and writes one tab-separated file per layer, with the attribute values.
    /// </summary>
    public partial class VectorLayerExportForm : Form
    {
        public enum ExportType { KML, GPX, ASCII }

        private VectorLayerCollection layers;
        private string fileName;
        private ExportType exportFormat = ExportType.KML;
        private List<string> exportFileNames = new List<string>();
        // Earth-centred WGS 84 to WGS 84 longitude, latitude and height.
        private MCoordSystemEx wgs84 = new MCoordSystemEx();

        public VectorLayerExportForm(VectorLayerCollection layers, string fileName)
        {
            InitializeComponent();
            this.layers = layers;
            this.fileName = fileName;
            wgs84.SetFromWKT(MCoordSystemEx.GeographicWkt);
        }

        public ExportType ExportFormat
        {
            get { return exportFormat; }
            set { exportFormat = value; }
        }

        /// <summary>
        /// The files written, once OK wrote them.
        /// </summary>
        public List<string> ExportFileNames { get { return exportFileNames; } }

        private void VectorLayerExportForm_Load(object sender, EventArgs e)
        {
            formatLabel.Text = string.Format(Resources.ExportFormatFormat, exportFormat);
            for (int i = 0; i < layers.Count; i++)
            {
                layersListView.Items.Add(new ListViewItem(new string[] { layers[i].GetName(), layers[i].GetStorage().GetFeatureCount().ToString(), GetFilePath(layers[i]) }));
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            exportFileNames.Clear();
            try
            {
                if (exportFormat == ExportType.ASCII)
                {
                    for (int i = 0; i < layers.Count; i++)
                    {
                        WriteAscii(layers[i], GetFilePath(layers[i]));
                        exportFileNames.Add(GetFilePath(layers[i]));
                    }
                }
                else
                {
                    using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                    {
                        if (exportFormat == ExportType.KML)
                            WriteKml(writer);
                        else
                            WriteGpx(writer);
                    }
                    exportFileNames.Add(fileName);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, string.Format(Resources.FailedToExportFormat, fileName, exception.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The chosen file for KML and GPX; for ASCII the chosen name followed by _ and the
        /// layer name.
        /// </summary>
        private string GetFilePath(VectorLayer layer)
        {
            if (exportFormat != ExportType.ASCII)
                return fileName;
            return Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_" + layer.GetName() + Path.GetExtension(fileName));
        }

        private void WriteKml(XmlWriter writer)
        {
            const string ns = "http://www.opengis.net/kml/2.2";
            writer.WriteStartElement("kml", ns);
            writer.WriteStartElement("Document");
            writer.WriteElementString("name", Path.GetFileNameWithoutExtension(fileName));
            for (int i = 0; i < layers.Count; i++)
            {
                VectorLayer layer = layers[i];
                VectorStorage storage = layer.GetStorage();
                writer.WriteStartElement("Folder");
                writer.WriteElementString("name", layer.GetName());
                for (int j = 0; j < storage.GetFeatureCount(); j++)
                {
                    List<double[]> points = GetWgs84Points(layer, j);
                    if (points.Count == 0)
                        continue;

                    writer.WriteStartElement("Placemark");
                    writer.WriteElementString("name", layer.GetName() + " " + (j + 1));
                    writer.WriteStartElement("ExtendedData");
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("name", attribute.Key);
                        writer.WriteElementString("value", attribute.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    StringBuilder coordinates = new StringBuilder();
                    foreach (double[] point in points)
                    {
                        coordinates.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000000000},{1:0.000000000},{2:0.000} ", point[0], point[1], point[2]);
                    }
                    string text = coordinates.ToString().TrimEnd();
                    switch (storage.GetGeometryType())
                    {
                        case GeometryType.Point:
                            writer.WriteStartElement("Point");
                            writer.WriteElementString("coordinates", text);
                            writer.WriteEndElement();
                            break;
                        case GeometryType.Line:
                            writer.WriteStartElement("LineString");
                            writer.WriteElementString("coordinates", text);
                            writer.WriteEndElement();
                            break;
                        case GeometryType.Polygon:
                            writer.WriteStartElement("Polygon");
                            writer.WriteStartElement("outerBoundaryIs");
                            writer.WriteStartElement("LinearRing");
                            writer.WriteElementString("coordinates", text);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                            break;
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Points become waypoints, lines and polygons tracks of one segment (a polygon's track
        /// is closed); the attributes go into the description.
        /// </summary>
        private void WriteGpx(XmlWriter writer)
        {
            const string ns = "http://www.topografix.com/GPX/1/1";
            writer.WriteStartElement("gpx", ns);
            writer.WriteAttributeString("version", "1.1");
            writer.WriteAttributeString("creator", "MMO");
            for (int i = 0; i < layers.Count; i++)
            {
                VectorLayer layer = layers[i];
                VectorStorage storage = layer.GetStorage();
                bool isPoint = storage.GetGeometryType() == GeometryType.Point;
                for (int j = 0; j < storage.GetFeatureCount(); j++)
                {
                    List<double[]> points = GetWgs84Points(layer, j);
                    if (points.Count == 0)
                        continue;

                    List<string> description = new List<string>();
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        description.Add(attribute.Key + "=" + attribute.Value);
                    }

                    if (isPoint)
                    {
                        WriteGpxPoint(writer, "wpt", points[0]);
                    }
                    else
                    {
                        writer.WriteStartElement("trk");
                    }
                    writer.WriteElementString("name", layer.GetName() + " " + (j + 1));
                    writer.WriteElementString("desc", string.Join("; ", description));
                    if (!isPoint)
                    {
                        writer.WriteStartElement("trkseg");
                        foreach (double[] point in points)
                        {
                            WriteGpxPoint(writer, "trkpt", point);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens a GPX point element with its position and height; the caller closes it.
        /// </summary>
        private static void WriteGpxPoint(XmlWriter writer, string element, double[] point)
        {
            writer.WriteStartElement(element);
            writer.WriteAttributeString("lat", point[1].ToString("0.000000000", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("lon", point[0].ToString("0.000000000", CultureInfo.InvariantCulture));
            writer.WriteElementString("ele", point[2].ToString("0.000", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// One row per vertex: feature and vertex numbers, the map coordinates, then the
        /// feature's attribute values.
        /// </summary>
        private void WriteAscii(VectorLayer layer, string filePath)
        {
            VectorStorage storage = layer.GetStorage();
            bool isLatLon = MainForm.coordSystem.IsLatLon();
            string format = isLatLon ? "0.000000000" : "0.000";
            using (StreamWriter writer = new StreamWriter(filePath, false, new UTF8Encoding(false)))
            {
                List<string> header = new List<string> { Resources.Feature, Resources.Vertex,
                    isLatLon ? Resources.Longitude : Resources.Easting, isLatLon ? Resources.Latitude : Resources.Northing, Resources.Height };
                foreach (VectorLayer.MapLayerAttributeDefinition definition in layer.LayerAttributes)
                {
                    header.Add(definition.LayerAttributeName);
                }
                writer.WriteLine(string.Join("\t", header));

                for (int j = 0; j < storage.GetFeatureCount(); j++)
                {
                    List<string> values = new List<string>();
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        values.Add(attribute.Value.Replace('\t', ' '));
                    }
                    List<double[]> points = GetPoints(layer, j);
                    for (int k = 0; k < points.Count; k++)
                    {
                        writer.WriteLine(string.Join("\t", (j + 1).ToString(), (k + 1).ToString(),
                            points[k][0].ToString(format, CultureInfo.InvariantCulture), points[k][1].ToString(format, CultureInfo.InvariantCulture),
                            points[k][2].ToString("0.000", CultureInfo.InvariantCulture)) + (values.Count > 0 ? "\t" + string.Join("\t", values) : ""));
                    }
                }
            }
        }

        /// <summary>
        /// The feature's vertices in map coordinates (x, y, z); a polygon's ring is closed.
        /// </summary>
        private static List<double[]> GetPoints(VectorLayer layer, int index)
        {
            VectorStorage storage = layer.GetStorage();
            List<double[]> points = new List<double[]>();
            double x = 0, y = 0, z = 0;
            if (storage.GetGeometryType() == GeometryType.Point)
            {
                if (storage.GetPoint(index, ref x, ref y, ref z))
                    points.Add(new double[] { x, y, z });
                return points;
            }

            Line line = layer.NewLine();
            if (storage.GetLine(index, line))
            {
                for (int k = 0; k < line.GetPointCount(); k++)
                {
                    if (line.GetPoint(k, ref x, ref y, ref z))
                        points.Add(new double[] { x, y, z });
                }
            }
            if (storage.GetGeometryType() == GeometryType.Polygon && points.Count > 0 &&
                (points[0][0] != points[points.Count - 1][0] || points[0][1] != points[points.Count - 1][1]))
            {
                points.Add(points[0]);
            }
            return points;
        }

        /// <summary>
        /// The feature's vertices as WGS 84 longitude, latitude (degrees) and ellipsoidal height
        /// (metres); vertices the map's system cannot convert are left out.
        /// </summary>
        private List<double[]> GetWgs84Points(VectorLayer layer, int index)
        {
            List<double[]> points = new List<double[]>();
            foreach (double[] point in GetPoints(layer, index))
            {
                double wgsX = 0, wgsY = 0, wgsZ = 0, lon = 0, lat = 0, height = 0;
                if (MainForm.coordSystem.LocalToWgs(point[0], point[1], point[2], ref wgsX, ref wgsY, ref wgsZ) &&
                    wgs84.WgsToLocal(wgsX, wgsY, wgsZ, ref lon, ref lat, ref height))
                {
                    points.Add(new double[] { lon, lat, height });
                }
            }
            return points;
        }

        /// <summary>
        /// The feature's attribute names and values as text.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetAttributes(VectorLayer layer, int index)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            AttributeCollection attributes = new AttributeCollection();
            if (layer.GetStorage().GetAttributes(index, ref attributes))
            {
                for (int k = 0; k < layer.LayerAttributes.Count; k++)
                {
                    list.Add(new KeyValuePair<string, string>(layer.LayerAttributes[k].LayerAttributeName, attributes.GetText(k)));
                }
            }
            return list;
        }
    }
}
