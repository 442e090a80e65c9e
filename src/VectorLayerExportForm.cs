/*
 * Exports the map's vector layers to KML, GPX or tab-separated text from a dialog. The caller
 * passes the layers and the chosen file and sets ExportFormat before showing the form, because
 * both Load and GetFilePath read it. Load lists each layer with its feature count and target file.
 * OK then sends KML and GPX through a single XmlWriter, or writes one text file per layer. All
 * formats read features through GetPoints and GetAttributes; KML and GPX also convert through
 * GetWgs84Points. Paths land in ExportFileNames only after their writer has closed.
 */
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

        /// <summary>
        /// Written in the order it is enumerated; no reordering happens in this form.
        /// </summary>
        private VectorLayerCollection layers;
        private string fileName;
        private ExportType exportFormat;
        /// <summary>
        /// Filled only by okButton_Click, which clears it first.
        /// </summary>
        private List<string> exportFileNames = new List<string>();
        // Earth-centred WGS 84 to WGS 84 longitude, latitude and height.
        private MCoordSystemEx wgs84 = new MCoordSystemEx();

        public VectorLayerExportForm(VectorLayerCollection layers, string fileName)
        {
            InitializeComponent();
            this.layers = layers;
            this.fileName = fileName;
            // Must be set up before okButton_Click, since GetWgs84Points uses it to turn
            // earth-centred coordinates into degrees and metres.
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
            // The label shows the enum name itself, e.g. "GPX".
            formatLabel.Text = string.Format(Resources.ExportFormatFormat, ExportFormat);
            foreach (VectorLayer layer in layers)
            {
                // One row per layer: name, feature count, and the path GetFilePath will write to.
                layersListView.Items.Add(new ListViewItem(new[] { layer.GetName(), layer.GetStorage().GetFeatureCount().ToString(), GetFilePath(layer) }));
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Clearing first stops a second OK click, after a failed attempt, from repeating names
            // already listed.
            ExportFileNames.Clear();
            try
            {
                if (ExportFormat == ExportType.ASCII)
                {
                    foreach (VectorLayer layer in layers)
                    {
                        WriteAscii(layer);
                    }
                }
                else
                {
                    // UTF8Encoding(false) writes UTF-8 without a byte order mark; the using block
                    // closes the file before its name is recorded.
                    using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                    {
                        if (ExportFormat == ExportType.KML)
                            WriteKml(writer);
                        else
                            WriteGpx(writer);
                    }
                    ExportFileNames.Add(fileName);
                }
            }
            catch (Exception exception)
            {
                // Any exception lands here, including one midway through ASCII export. The dialog
                // stays open, so the user can retry or cancel.
                MessageBox.Show(this, string.Format(Resources.FailedToExportFormat, fileName, exception.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Setting DialogResult closes the modal dialog and reports success to the caller.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The chosen file; for ASCII its name followed by _ and the layer name.
        /// </summary>
        private string GetFilePath(VectorLayer layer)
        {
            // With fileName "out\data.txt" and a layer "Rivers", ASCII gives
            // "out\data_Rivers.txt". For a bare "data.txt" the directory part is empty, and
            // Path.Combine returns just "data_Rivers.txt".
            if (ExportFormat != ExportType.ASCII)
                return fileName;
            return Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_" + layer.GetName() + Path.GetExtension(fileName));
        }

        private void WriteKml(XmlWriter writer)
        {
            // WriteEndDocument at the end closes this element and Document, so only Folder and
            // Placemark are closed by hand.
            writer.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
            writer.WriteStartElement("Document");
            writer.WriteElementString("name", Path.GetFileNameWithoutExtension(fileName));
            foreach (VectorLayer layer in layers)
            {
                GeometryType type = layer.GetStorage().GetGeometryType();
                // The geometry's elements, outermost first.
                string[] geometry = type == GeometryType.Point ? new[] { "Point" } : type == GeometryType.Line ? new[] { "LineString" } : new[] { "Polygon", "outerBoundaryIs", "LinearRing" };
                writer.WriteStartElement("Folder");
                writer.WriteElementString("name", layer.GetName());
                for (int j = 0; j < layer.GetStorage().GetFeatureCount(); j++)
                {
                    // A feature with no convertible vertex is skipped, since a Placemark needs
                    // coordinates.
                    List<double[]> points = GetWgs84Points(layer, j);
                    if (points.Count == 0)
                        continue;
                    writer.WriteStartElement("Placemark");
                    // Numbers follow the storage index, so a skipped feature leaves a gap, e.g.
                    // "Roads 1", "Roads 3".
                    writer.WriteElementString("name", layer.GetName() + " " + (j + 1));
                    writer.WriteStartElement("ExtendedData");
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("name", attribute.Key);
                        writer.WriteElementString("value", attribute.Value);
                        writer.WriteEndElement();
                    }
                    // Closes ExtendedData, which is written even when the feature has no
                    // attributes.
                    writer.WriteEndElement();
                    foreach (string element in geometry)
                    {
                        writer.WriteStartElement(element);
                    }
                    List<string> coordinates = new List<string>();
                    foreach (double[] point in points)
                    {
                        // Each tuple is "lon,lat,height" with invariant culture, so the decimal
                        // separator is always a dot and never clashes with the commas. Nine
                        // decimals of a degree is well under a millimetre; height keeps
                        // millimetres.
                        coordinates.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000000000},{1:0.000000000},{2:0.000}", point[0], point[1], point[2]));
                    }
                    writer.WriteElementString("coordinates", string.Join(" ", coordinates.ToArray()));
                    // The loop runs geometry.Length + 1 times: once for each geometry element
                    // opened above, plus once for Placemark. A polygon therefore closes
                    // LinearRing, outerBoundaryIs, Polygon, Placemark.
                    for (int k = 0; k <= geometry.Length; k++)
                    {
                        writer.WriteEndElement();
                    }
                }
                // Closes the layer's Folder.
                writer.WriteEndElement();
            }
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Points become waypoints, lines and polygons tracks of one segment (a polygon's track
        /// is closed); the attributes go into the description.
        /// </summary>
        private void WriteGpx(XmlWriter writer)
        {
            writer.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/1");
            writer.WriteAttributeString("version", "1.1");
            writer.WriteAttributeString("creator", "MMO");
            foreach (VectorLayer layer in layers)
            {
                bool isPoint = layer.GetStorage().GetGeometryType() == GeometryType.Point;
                for (int j = 0; j < layer.GetStorage().GetFeatureCount(); j++)
                {
                    List<double[]> points = GetWgs84Points(layer, j);
                    if (points.Count == 0)
                        continue;
                    // XmlWriter cannot add attributes once child content is written, so a
                    // waypoint's lat and lon attributes must come before name.
                    writer.WriteStartElement(isPoint ? "wpt" : "trk");
                    if (isPoint)
                        WritePosition(writer, points[0]);
                    writer.WriteElementString("name", layer.GetName() + " " + (j + 1));
                    List<string> description = new List<string>();
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        description.Add(attribute.Key + "=" + attribute.Value);
                    }
                    // Attributes become "name=value" pairs joined by "; ", e.g. "Type=Bridge;
                    // Length=12".
                    writer.WriteElementString("desc", string.Join("; ", description.ToArray()));
                    if (!isPoint)
                    {
                        writer.WriteStartElement("trkseg");
                        foreach (double[] point in points)
                        {
                            writer.WriteStartElement("trkpt");
                            WritePosition(writer, point);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndDocument();
        }

        private static void WritePosition(XmlWriter writer, double[] point)
        {
            // The point array is (lon, lat, height), so lat comes from index 1 and lon from index
            // 0.
            writer.WriteAttributeString("lat", point[1].ToString("0.000000000", CultureInfo.InvariantCulture));
            writer.WriteAttributeString("lon", point[0].ToString("0.000000000", CultureInfo.InvariantCulture));
            // For a trkpt this ele is its only child; for a wpt it comes before name.
            writer.WriteElementString("ele", point[2].ToString("0.000", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// One row per vertex: feature and vertex numbers, the map coordinates, then the
        /// feature's attribute values.
        /// </summary>
        private void WriteAscii(VectorLayer layer)
        {
            string filePath = GetFilePath(layer);
            // Geographic maps keep nine decimals of a degree and take longitude/latitude headers;
            // projected maps keep three decimals, e.g. millimetres when units are metres.
            bool isLatLon = MainForm.coordSystem.IsLatLon();
            string row = isLatLon ? "{0}\t{1}\t{2:0.000000000}\t{3:0.000000000}\t{4:0.000}{5}" : "{0}\t{1}\t{2:0.000}\t{3:0.000}\t{4:0.000}{5}";
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                List<string> header = new List<string>(new string[] { Resources.Feature, Resources.Vertex, isLatLon ? Resources.Longitude : Resources.Easting,
                    isLatLon ? Resources.Latitude : Resources.Northing, Resources.Height });
                foreach (VectorLayer.MapLayerAttributeDefinition definition in layer.LayerAttributes)
                {
                    header.Add(definition.LayerAttributeName);
                }
                writer.WriteLine(string.Join("\t", header.ToArray()));
                for (int j = 0; j < layer.GetStorage().GetFeatureCount(); j++)
                {
                    // Built once per feature and appended to every vertex row. Each value starts
                    // with a tab, so the {5} slot needs no separator of its own.
                    string values = "";
                    foreach (KeyValuePair<string, string> attribute in GetAttributes(layer, j))
                    {
                        // Tabs inside a value become spaces so they cannot shift the columns.
                        values += "\t" + attribute.Value.Replace('\t', ' ');
                    }
                    List<double[]> points = GetPoints(layer, j);
                    for (int k = 0; k < points.Count; k++)
                    {
                        // Feature and vertex numbers start at 1; a polygon's closing vertex
                        // becomes one more row, repeating the first.
                        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, row, j + 1, k + 1, points[k][0], points[k][1], points[k][2], values));
                    }
                }
            }
            // Recorded only after the StreamWriter has closed the file.
            ExportFileNames.Add(filePath);
        }

        /// <summary>
        /// The feature's vertices in map coordinates (x, y, z); a polygon's ring is closed.
        /// </summary>
        private static List<double[]> GetPoints(VectorLayer layer, int index)
        {
            VectorStorage storage = layer.GetStorage();
            List<double[]> points = new List<double[]>();
            // Reused for every vertex; each GetPoint overwrites them.
            double x = 0, y = 0, z = 0;
            if (storage.GetGeometryType() == GeometryType.Point)
            {
                if (storage.GetPoint(index, ref x, ref y, ref z))
                    points.Add(new double[] { x, y, z });
                // Points never go through the Line path, so the polygon closing below cannot touch
                // them.
                return points;
            }
            Line line = layer.NewLine();
            if (storage.GetLine(index, line))
            {
                for (int k = 0; k < line.GetPointCount(); k++)
                {
                    // A vertex the line cannot give is dropped, so later vertices shift down one
                    // place.
                    if (line.GetPoint(k, ref x, ref y, ref z))
                        points.Add(new double[] { x, y, z });
                }
            }
            // The storage gives a ring without its closing vertex.
            if (storage.GetGeometryType() == GeometryType.Polygon && points.Count > 0)
                points.Add(points[0]);
            // A square with four stored vertices comes out with five, the last being the same
            // array as the first.
            return points;
        }

        /// <summary>
        /// The feature's vertices as WGS 84 longitude, latitude (degrees) and ellipsoidal height
        /// (metres); vertices the map's system cannot convert are left out.
        /// </summary>
        private List<double[]> GetWgs84Points(VectorLayer layer, int index)
        {
            List<double[]> points = new List<double[]>();
            // Both conversions must succeed for a vertex to count, so a point feature whose only
            // vertex fails gives an empty list and its writer skips it.
            foreach (double[] point in GetPoints(layer, index))
            {
                double wgsX = 0, wgsY = 0, wgsZ = 0, lon = 0, lat = 0, height = 0;
                if (MainForm.coordSystem.LocalToWgs(point[0], point[1], point[2], ref wgsX, ref wgsY, ref wgsZ) &&
                    wgs84.WgsToLocal(wgsX, wgsY, wgsZ, ref lon, ref lat, ref height))
                    points.Add(new double[] { lon, lat, height });
            }
            return points;
        }

        /// <summary>
        /// The feature's attribute names and values as text.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetAttributes(VectorLayer layer, int index)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            AttributeCollection attributes = new AttributeCollection();
            // When the storage cannot read the record, the result is empty: KML writes an empty
            // ExtendedData, GPX an empty desc, and ASCII rows with no attribute columns.
            if (!layer.GetStorage().GetAttributes(index, ref attributes))
                return values;
            // k pairs each definition with the attribute at the same position, so this relies on
            // LayerAttributes being in the storage's field order.
            int k = 0;
            foreach (VectorLayer.MapLayerAttributeDefinition definition in layer.LayerAttributes)
            {
                values.Add(new KeyValuePair<string, string>(definition.LayerAttributeName, attributes.GetText(k)));
                k++;
            }
            return values;
        }
    }
}
