// Stand-in for the commercial shapefile storage library: one ESRI shapefile (.shp, .shx, .dbf,
// .prj), read and written through NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace MapData
{
    /// <summary>
    /// A shapefile of points, lines or polygons (2D, or 3D with Z) and its attribute table. The
    /// features are read into memory and every change rewrites the whole shapefile before the call
    /// returns; after Close the next call reads the files again. New vertices get no measure, a
    /// moved vertex keeps its own. Polygon rings are written clockwise, as the format wants.
    /// </summary>
    public class ShapeStorage : VectorStorage
    {
        private string filePath;
        private ShapeType shapeType;
        private Encoding encoding;
        private List<DbfField> fields = new List<DbfField>();
        private List<Geometry> geometries = new List<Geometry>();
        private List<object[]> records = new List<object[]>();

        /// <summary>
        /// Throws when the shapefile cannot be read or holds multipoints or multipatches.
        /// </summary>
        public ShapeStorage(string fileName)
        {
            filePath = Path.GetFullPath(fileName);
            Load();
        }

        private ShapeStorage() { }

        /// <summary>
        /// Creates an empty shapefile without fields, replacing any of that name, with a .prj
        /// holding wkt (none when wkt is empty).
        /// </summary>
        public static bool Create(string fileName, GeometryType geometryType, Dimension dimension, string wkt)
        {
            ShapeType[] types = dimension == Dimension.Three ? new[] { ShapeType.PointZM, ShapeType.PolyLineZM, ShapeType.PolygonZM } : new[] { ShapeType.Point, ShapeType.PolyLine, ShapeType.Polygon };
            try
            {
                if (!new ShapeStorage { filePath = fileName, shapeType = types[(int)geometryType - 1] }.Save())
                    return false;
                string prjPath = Path.ChangeExtension(fileName, ".prj");
                if (string.IsNullOrEmpty(wkt))
                    File.Delete(prjPath);
                else
                    File.WriteAllText(prjPath, wkt);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetFileName() { return Path.GetFileNameWithoutExtension(filePath); }

        public override string GetFilePath() { return filePath; }

        /// <summary>
        /// The text of the .prj, empty when there is none.
        /// </summary>
        public string GetWkt()
        {
            string prjPath = Path.ChangeExtension(filePath, ".prj");
            return File.Exists(prjPath) ? File.ReadAllText(prjPath).Trim() : "";
        }

        /// <summary>
        /// True for an M shapefile, and for a Z one when a record holds a measure part with a
        /// measure above -10^38 (lower ones mean no data).
        /// </summary>
        public bool GotMeasurments()
        {
            if (!Loaded() || !shapeType.HasM())
                return false;
            if (!shapeType.HasZ())
                return true;
            // The library makes up measures for a Z record without its optional measure part, so
            // the records are read here: their content length tells whether that part is there.
            byte[] shp = File.ReadAllBytes(filePath);
            int offset = 100;
            while (offset + 12 <= shp.Length)
            {
                int start = offset + 8;
                int end = start + 2 * (shp[offset + 4] << 24 | shp[offset + 5] << 16 | shp[offset + 6] << 8 | shp[offset + 7]);
                int count = 0;
                int measures = end;
                if (BitConverter.ToInt32(shp, start) == (int)ShapeType.PointZM)
                {
                    count = 1;
                    measures = start + 28;
                }
                else if (end >= start + 44)
                {
                    // Type, box, part and point counts, parts, X and Y, Z range and Z, M range.
                    count = BitConverter.ToInt32(shp, start + 40);
                    measures = start + 44 + 4 * BitConverter.ToInt32(shp, start + 36) + 24 * count + 32;
                }
                for (int k = 0; k < count && measures + 8 * k + 8 <= end; k++)
                {
                    double measure = BitConverter.ToDouble(shp, measures + 8 * k);
                    if (!double.IsNaN(measure) && measure > -1e38)
                        return true;
                }
                offset = end;
            }
            return false;
        }

        public Line NewLine() { return new Line(); }

        public override int GetFeatureCount() { return Loaded() ? geometries.Count : 0; }

        public override GeometryType GetGeometryType()
        {
            return shapeType.IsPoint() ? GeometryType.Point : shapeType.IsPolyLine() ? GeometryType.Line : GeometryType.Polygon;
        }

        public override Dimension GetDimension() { return shapeType.HasZ() ? Dimension.Three : Dimension.Two; }

        public void GetBounds(ref MapRectangle bounds)
        {
            // An empty envelope is inverted: MinX 0, MaxX -1.
            Envelope envelope = new Envelope();
            if (Loaded())
            {
                foreach (Geometry geometry in geometries)
                    envelope.ExpandToInclude(geometry.EnvelopeInternal);
            }
            bounds.left = envelope.MinX;
            bounds.right = envelope.MaxX;
            bounds.bottom = envelope.MinY;
            bounds.top = envelope.MaxY;
        }

        /// <summary>
        /// A 2D shapefile gives z = 0.
        /// </summary>
        public override bool GetPoint(int index, ref double x, ref double y, ref double z)
        {
            Line line = new Line();
            return GetLine(index, line) && line.GetPoint(0, ref x, ref y, ref z);
        }

        public override bool SetPoint(int index, double x, double y, double z) { return SetLine(index, OnePoint(x, y, z)); }

        public override bool AddPoint(double x, double y, double z, AttributeCollection attributes) { return AddLine(OnePoint(x, y, z), attributes); }

        public override bool GetLine(int index, Line line)
        {
            if (!Has(index))
                return false;
            List<double[]> points = new List<double[]>();
            foreach (Coordinate c in GetVertices(geometries[index]))
                points.Add(new double[] { c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z });
            line.points = points;
            return true;
        }

        /// <summary>
        /// Fails for a line of one vertex and a ring of fewer than three, which the format cannot
        /// hold.
        /// </summary>
        public override bool SetLine(int index, Line line)
        {
            Geometry geometry = Has(index) ? ToGeometry(line, GetVertices(geometries[index])) : null;
            if (geometry == null)
                return false;
            geometries[index] = geometry;
            return Save();
        }

        public override bool AddLine(Line line, AttributeCollection attributes)
        {
            Geometry geometry = Loaded() ? ToGeometry(line, new List<Coordinate>()) : null;
            if (geometry == null)
                return false;
            geometries.Add(geometry);
            records.Add(ToRecord(attributes));
            return Save();
        }

        /// <summary>
        /// Fills attributes (a new collection when null) with the feature's values.
        /// </summary>
        public override bool GetAttributes(int index, ref AttributeCollection attributes)
        {
            if (!Has(index))
                return false;
            if (attributes == null)
                attributes = new AttributeCollection();
            attributes.values = new List<object>(records[index]);
            return true;
        }

        public override bool SetAttributes(int index, AttributeCollection attributes)
        {
            if (!Has(index))
                return false;
            records[index] = ToRecord(attributes);
            return Save();
        }

        public bool DeleteFeature(int index)
        {
            if (!Has(index))
                return false;
            geometries.RemoveAt(index);
            records.RemoveAt(index);
            return Save();
        }

        public override int GetFieldCount() { return fields.Count; }

        /// <summary>
        /// A date field reads as text.
        /// </summary>
        public override AttributeField GetField(int index)
        {
            DbfField field = fields[index];
            AttributeType type = IsNumber(field) ? AttributeType.Number : field.FieldType == DbfType.Logical ? AttributeType.Boolean : AttributeType.Text;
            return new AttributeField(field.Name, type, field.Length, field.NumericScale);
        }

        public override bool SetFields(IList<AttributeField> newFields)
        {
            if (!Loaded())
                return false;
            List<DbfField> oldFields = fields;
            List<DbfField> dbfFields = new List<DbfField>();
            try
            {
                // The library refuses a name longer than 10 characters. Default widths: 18 digits, 50 characters.
                foreach (AttributeField field in newFields)
                {
                    DbfType type = field.Type == AttributeType.Number ? DbfType.Numeric : field.Type == AttributeType.Boolean ? DbfType.Logical : DbfType.Character;
                    int width = field.Type == AttributeType.Boolean ? 1 : field.Width > 0 ? field.Width : field.Type == AttributeType.Number ? 18 : 50;
                    dbfFields.Add(NewField(field.Name, type, width, field.Precision));
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            fields = dbfFields;
            // The index of each new field among the old ones, -1 for a new name.
            int[] oldIndex = new int[fields.Count];
            for (int i = 0; i < fields.Count; i++)
            {
                oldIndex[i] = -1;
                for (int k = 0; k < oldFields.Count && oldIndex[i] < 0; k++)
                {
                    if (string.Equals(oldFields[k].Name, fields[i].Name, StringComparison.OrdinalIgnoreCase))
                        oldIndex[i] = k;
                }
            }
            List<object[]> newRecords = new List<object[]>();
            foreach (object[] record in records)
            {
                object[] values = new object[fields.Count];
                for (int i = 0; i < fields.Count; i++)
                    values[i] = oldIndex[i] < 0 ? null : ToFieldValue(fields[i], record[oldIndex[i]]);
                newRecords.Add(values);
            }
            records = newRecords;
            return Save();
        }

        /// <summary>
        /// Reads the files again, dropping what was in memory.
        /// </summary>
        public override bool Open()
        {
            try
            {
                Load();
                return true;
            }
            catch (Exception)
            {
                geometries = null;
                return false;
            }
        }

        public void Close() { geometries = null; }

        private bool Loaded() { return geometries != null || Open(); }

        private bool Has(int index) { return Loaded() && index >= 0 && index < geometries.Count; }

        private void Load()
        {
            geometries = new List<Geometry>();
            records = new List<object[]>();
            using (ShapefileReader reader = Shapefile.OpenRead(filePath))
            {
                shapeType = reader.ShapeType;
                if (!shapeType.IsPoint() && !shapeType.IsPolyLine() && !shapeType.IsPolygon())
                    throw new ShapefileException("Unsupported shape type " + shapeType + ": " + filePath);
                encoding = reader.Encoding;
                fields = new List<DbfField>(reader.Fields);
                bool deleted;
                while (reader.Read(out deleted))
                {
                    if (deleted)
                        continue;
                    Geometry geometry = reader.Geometry;
                    if (geometry == null)
                        geometry = EmptyGeometry();
                    geometries.Add(geometry);
                    List<object> values = new List<object>();
                    foreach (DbfField field in reader.Fields)
                        values.Add(field.Value != null && IsNumber(field) ? Convert.ToDouble(field.Value) : field.Value);
                    records.Add(values.ToArray());
                }
            }
            // The library gives a table without fields an "Id" field, empty or numbering the
            // records: leave it out.
            if (fields.Count == 1 && fields[0].Name == "Id")
            {
                bool numbering = true;
                for (int i = 0; i < records.Count; i++)
                {
                    if (records[i][0] != null && !records[i][0].Equals(i + 1.0))
                        numbering = false;
                }
                if (numbering)
                {
                    fields.Clear();
                    for (int i = 0; i < records.Count; i++)
                        records[i] = new object[0];
                }
            }
        }

        /// <summary>
        /// Writes into memory first, so a write that fails (a value too wide for its field) leaves
        /// the files as they were; the storage then drops what it holds, reads the files again at
        /// the next call and returns false. Through streams no .cpg is written (MainForm copies
        /// none): reading then takes the encoding from the .dbf header, UTF-8 by default, as written.
        /// </summary>
        private bool Save()
        {
            try
            {
                List<DbfField> writerFields = new List<DbfField>();
                foreach (DbfField field in fields)
                    writerFields.Add(NewField(field.Name, field.FieldType, field.Length, field.NumericScale));
                ShapefileWriterOptions options = new ShapefileWriterOptions(shapeType, writerFields.ToArray());
                if (encoding != null)
                    options.Encoding = encoding;
                MemoryStream shp = new MemoryStream(), shx = new MemoryStream(), dbf = new MemoryStream();
                using (ShapefileWriter writer = Shapefile.OpenWrite(shp, shx, dbf, null, options))
                {
                    for (int i = 0; i < geometries.Count; i++)
                    {
                        writer.Geometry = geometries[i];
                        for (int j = 0; j < fields.Count; j++)
                            writer.Fields[j].Value = records[i][j];
                        writer.Write();
                    }
                }
                File.WriteAllBytes(filePath, shp.ToArray());
                File.WriteAllBytes(Path.ChangeExtension(filePath, ".shx"), shx.ToArray());
                File.WriteAllBytes(Path.ChangeExtension(filePath, ".dbf"), dbf.ToArray());
                return true;
            }
            catch (Exception)
            {
                Close();
                return false;
            }
        }

        private Geometry EmptyGeometry()
        {
            return shapeType.IsPoint() ? Point.Empty : shapeType.IsPolyLine() ? (Geometry)MultiLineString.Empty : MultiPolygon.Empty;
        }

        private Coordinate NewCoordinate(double x, double y, double z, double m)
        {
            return shapeType.HasZ() ? new CoordinateZM(x, y, z, m) : shapeType.HasM() ? new CoordinateM(x, y, m) : new Coordinate(x, y);
        }

        private static Line OnePoint(double x, double y, double z)
        {
            Line line = new Line();
            line.AddPoint(x, y, z);
            return line;
        }

        /// <summary>
        /// The vertices of a feature, part after part, each polygon ring without its closing vertex.
        /// </summary>
        private static List<Coordinate> GetVertices(Geometry geometry)
        {
            List<Coordinate> vertices = new List<Coordinate>();
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                Polygon polygon = geometry.GetGeometryN(i) as Polygon;
                if (polygon == null)
                    vertices.AddRange(geometry.GetGeometryN(i).Coordinates);
                else
                {
                    List<LineString> rings = new List<LineString>();
                    rings.Add(polygon.ExteriorRing);
                    rings.AddRange(polygon.InteriorRings);
                    foreach (LineString ring in rings)
                    {
                        Coordinate[] coordinates = ring.Coordinates;
                        for (int k = 0; k < ring.NumPoints - 1; k++)
                            vertices.Add(coordinates[k]);
                    }
                }
            }
            return vertices;
        }

        /// <summary>
        /// The geometry of line (several parts become one), vertex k keeping the measure of old
        /// vertex k; null when the format cannot hold it.
        /// </summary>
        private Geometry ToGeometry(Line line, List<Coordinate> old)
        {
            Coordinate[] c = new Coordinate[line.points.Count];
            for (int k = 0; k < c.Length; k++)
            {
                double[] p = line.points[k];
                c[k] = NewCoordinate(p[0], p[1], p[2], k < old.Count ? old[k].M : double.NaN);
            }
            try
            {
                if (c.Length == 0)
                    return EmptyGeometry();
                if (shapeType.IsPoint())
                    return new Point(c[0]);
                if (shapeType.IsPolyLine())
                    return new MultiLineString(new[] { new LineString(c) });
                Coordinate[] ring = new Coordinate[c.Length + 1];
                c.CopyTo(ring, 0);
                ring[c.Length] = c[0].Copy();
                return new MultiPolygon(new[] { new Polygon(new LinearRing(ring)) });
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private object[] ToRecord(AttributeCollection attributes)
        {
            object[] record = new object[fields.Count];
            for (int i = 0; i < fields.Count; i++)
                record[i] = ToFieldValue(fields[i], attributes.Get(i));
            return record;
        }

        private static bool IsNumber(DbfField field)
        {
            return field.FieldType == DbfType.Numeric || field.FieldType == DbfType.Float;
        }

        /// <summary>
        /// Converts a value to the type the field holds: double, bool, DateTime or string.
        /// </summary>
        private static object ToFieldValue(DbfField field, object value)
        {
            if (value == null || value.Equals(double.NaN))
                return null;
            AttributeCollection converter = new AttributeCollection();
            converter.Set(0, value);
            DateTime date;
            if (IsNumber(field))
                return converter.GetNumber(0);
            if (field.FieldType == DbfType.Logical)
                return converter.IsTrue(0);
            // Text is cut to the field's width here, so what is kept matches what is written.
            if (field.FieldType != DbfType.Date)
            {
                string text = converter.GetText(0);
                return text.Length > field.Length ? text.Substring(0, field.Length) : text;
            }
            return value is DateTime ? value : DateTime.TryParse(converter.GetText(0), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
        }

        private static DbfField NewField(string name, DbfType type, int length, int scale)
        {
            switch (type)
            {
                case DbfType.Numeric: return new DbfNumericDoubleField(name, length, scale);
                case DbfType.Float: return new DbfFloatField(name, length, scale);
                case DbfType.Logical: return new DbfLogicalField(name, length);
                case DbfType.Date: return new DbfDateField(name, length);
                default: return new DbfCharacterField(name, length);
            }
        }
    }
}
