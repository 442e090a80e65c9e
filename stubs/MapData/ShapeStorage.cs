// Stand-in for the commercial shapefile storage library: one ESRI shapefile (.shp, .shx, .dbf,
// .prj), read and written through NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// A shapefile of points, lines or polygons (2D, or 3D with Z), with its attribute table. The
    /// features are read into memory when the storage opens and every change rewrites the whole
    /// shapefile before the call returns, so the files on disk are always complete and closed
    /// between calls. After Close the next call reads the files again.
    /// New vertices of a 3D shapefile get Z and no measure; a moved vertex keeps its measure.
    /// Polygon rings are written clockwise, as the format wants its outer rings, so a
    /// counter-clockwise ring reads back reversed.
    /// </summary>
    public class ShapeStorage : VectorStorage
    {
        // A dBASE table needs one field: the library adds this one to a table without fields, and
        // reading leaves it out again while it holds no value.
        private const string PlaceholderFieldName = "Id";

        private string filePath;
        private ShapeType shapeType;
        private Encoding encoding;
        private List<DbfField> fields;
        private List<Geometry> geometries;
        private List<object[]> records;

        /// <summary>
        /// Opens the shapefile; throws when it cannot be read or holds multipoints or multipatches.
        /// </summary>
        public ShapeStorage(string fileName)
        {
            filePath = Path.GetFullPath(fileName);
            Load();
        }

        /// <summary>
        /// Creates an empty shapefile without fields, replacing any shapefile of that name, with a
        /// .prj holding wkt (no .prj when wkt is empty).
        /// </summary>
        public static bool Create(string fileName, GeometryType geometryType, Dimension dimension, string wkt)
        {
            try
            {
                bool is3D = dimension == Dimension.Three;
                ShapeType type;
                switch (geometryType)
                {
                    case GeometryType.Point: type = is3D ? ShapeType.PointZM : ShapeType.Point; break;
                    case GeometryType.Line: type = is3D ? ShapeType.PolyLineZM : ShapeType.PolyLine; break;
                    case GeometryType.Polygon: type = is3D ? ShapeType.PolygonZM : ShapeType.Polygon; break;
                    default: return false;
                }
                using (Shapefile.OpenWrite(fileName, new ShapefileWriterOptions(type, new DbfField[0])))
                {
                }
                string prjPath = Path.ChangeExtension(fileName, ".prj");
                if (!string.IsNullOrEmpty(wkt))
                    File.WriteAllText(prjPath, wkt);
                else if (File.Exists(prjPath))
                    File.Delete(prjPath);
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
        /// True for a measured shapefile (PointM, PolyLineM, PolygonM), and for a Z shapefile when a
        /// vertex carries a measure.
        /// </summary>
        public bool GotMeasurments()
        {
            if (!Loaded() || !shapeType.HasM())
                return false;
            if (!shapeType.HasZ())
                return true;
            return geometries.Any(geometry => geometry.Coordinates.Any(c => !double.IsNaN(c.M)));
        }

        public Line NewLine() { return new Line(); }

        public override int GetFeatureCount() { return Loaded() ? geometries.Count : 0; }

        public override GeometryType GetGeometryType()
        {
            if (!Loaded())
                return GeometryType.Unknown;
            if (shapeType.IsPoint())
                return GeometryType.Point;
            return shapeType.IsPolyLine() ? GeometryType.Line : GeometryType.Polygon;
        }

        public override Dimension GetDimension() { return Loaded() && shapeType.HasZ() ? Dimension.Three : Dimension.Two; }

        public void GetBounds(ref MapRectangle bounds)
        {
            Envelope envelope = new Envelope();
            if (Loaded())
                foreach (Geometry geometry in geometries)
                    envelope.ExpandToInclude(geometry.EnvelopeInternal);
            if (envelope.IsNull)
            {
                bounds.left = bounds.bottom = double.MaxValue;
                bounds.right = bounds.top = double.MinValue;
                return;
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
            if (GetGeometryType() != GeometryType.Point || index < 0 || index >= geometries.Count || geometries[index].IsEmpty)
                return false;
            Coordinate c = geometries[index].Coordinate;
            x = c.X;
            y = c.Y;
            z = double.IsNaN(c.Z) ? 0 : c.Z;
            return true;
        }

        public override bool GetPoint(int index, ref MapPoint point)
        {
            double z = 0;
            return GetPoint(index, ref point.x, ref point.y, ref z);
        }

        public override bool SetPoint(int index, double x, double y, double z)
        {
            if (GetGeometryType() != GeometryType.Point || index < 0 || index >= geometries.Count)
                return false;
            Geometry old = geometries[index];
            geometries[index] = new Point(NewCoordinate(x, y, z, old.IsEmpty ? double.NaN : old.Coordinate.M));
            return Save();
        }

        public override bool AddPoint(double x, double y, double z, AttributeCollection attributes)
        {
            if (GetGeometryType() != GeometryType.Point)
                return false;
            geometries.Add(new Point(NewCoordinate(x, y, z, double.NaN)));
            records.Add(ToRecord(attributes));
            return Save();
        }

        /// <summary>
        /// Fills line with the feature's vertices; a polygon ring comes without its closing vertex.
        /// </summary>
        public override bool GetLine(int index, Line line)
        {
            if (GetGeometryType() == GeometryType.Point || !Loaded() || index < 0 || index >= geometries.Count)
                return false;
            line.Clear();
            foreach (Coordinate c in GetVertices(geometries[index]))
                line.AddPoint(c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z);
            return true;
        }

        /// <summary>
        /// Replaces the feature's vertices. Fails for a line of one vertex and a ring of fewer than
        /// three, which the format cannot hold.
        /// </summary>
        public override bool SetLine(int index, Line line)
        {
            if (GetGeometryType() == GeometryType.Point || !Loaded() || index < 0 || index >= geometries.Count)
                return false;
            Geometry geometry = ToGeometry(line, GetVertices(geometries[index]));
            if (geometry == null)
                return false;
            geometries[index] = geometry;
            return Save();
        }

        public override bool AddLine(Line line, AttributeCollection attributes)
        {
            if (GetGeometryType() == GeometryType.Point || !Loaded())
                return false;
            Geometry geometry = ToGeometry(line, new List<Coordinate>());
            if (geometry == null)
                return false;
            geometries.Add(geometry);
            records.Add(ToRecord(attributes));
            return Save();
        }

        /// <summary>
        /// Fills attributes (a new collection when null) with the feature's values: text as string,
        /// numbers as double, logical as bool, dates as DateTime; empty values stay empty.
        /// </summary>
        public override bool GetAttributes(int index, ref AttributeCollection attributes)
        {
            if (!Loaded() || index < 0 || index >= records.Count)
                return false;
            if (attributes == null)
                attributes = new AttributeCollection();
            attributes.Clear();
            for (int i = 0; i < fields.Count; i++)
                attributes.Set(i, records[index][i]);
            return true;
        }

        public override bool SetAttributes(int index, AttributeCollection attributes)
        {
            if (!Loaded() || index < 0 || index >= records.Count)
                return false;
            records[index] = ToRecord(attributes);
            return Save();
        }

        public bool DeleteFeature(int index)
        {
            if (!Loaded() || index < 0 || index >= geometries.Count)
                return false;
            geometries.RemoveAt(index);
            records.RemoveAt(index);
            return Save();
        }

        public override int GetFieldCount() { return Loaded() ? fields.Count : 0; }

        /// <summary>
        /// A date field reads as a text field of width 8.
        /// </summary>
        public override AttributeField GetField(int index)
        {
            DbfField field = fields[index];
            switch (field.FieldType)
            {
                case DbfType.Numeric:
                case DbfType.Float:
                    return new AttributeField(field.Name, AttributeType.Number, field.Length, field.NumericScale);
                case DbfType.Logical:
                    return new AttributeField(field.Name, AttributeType.Boolean, field.Length, 0);
                default:
                    return new AttributeField(field.Name, AttributeType.Text, field.Length, 0);
            }
        }

        public override bool SetFields(IList<AttributeField> newFields)
        {
            if (!Loaded())
                return false;
            List<DbfField> oldFields = fields;
            try
            {
                // The library refuses a field name longer than 10 characters.
                fields = newFields.Select(ToDbfField).ToList();
            }
            catch (ArgumentException)
            {
                return false;
            }
            for (int i = 0; i < records.Count; i++)
            {
                object[] oldRecord = records[i];
                records[i] = new object[fields.Count];
                for (int j = 0; j < fields.Count; j++)
                {
                    int k = oldFields.FindIndex(field => string.Equals(field.Name, fields[j].Name, StringComparison.OrdinalIgnoreCase));
                    if (k >= 0)
                        records[i][j] = ToFieldValue(fields[j], oldRecord[k]);
                }
            }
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

        /// <summary>
        /// Drops the features from memory (no file is open between calls anyway).
        /// </summary>
        public override void Close()
        {
            geometries = null;
            records = null;
        }

        private bool Loaded()
        {
            return geometries != null || Open();
        }

        private void Load()
        {
            List<Geometry> newGeometries = new List<Geometry>();
            List<object[]> newRecords = new List<object[]>();
            using (ShapefileReader reader = Shapefile.OpenRead(filePath))
            {
                if (!reader.ShapeType.IsPoint() && !reader.ShapeType.IsPolyLine() && !reader.ShapeType.IsPolygon())
                    throw new ShapefileException("Unsupported shape type " + reader.ShapeType + ": " + filePath);
                shapeType = reader.ShapeType;
                encoding = reader.Encoding;
                fields = reader.Fields.ToList();
                bool deleted;
                while (reader.Read(out deleted))
                {
                    if (deleted)
                        continue;
                    newGeometries.Add(reader.Geometry ?? EmptyGeometry());
                    newRecords.Add(reader.Fields.Select(field => ReadValue(field.Value)).ToArray());
                }
            }
            if (fields.Count == 1 && fields[0].Name == PlaceholderFieldName && fields[0].FieldType == DbfType.Numeric && newRecords.All(record => record[0] == null))
            {
                fields.Clear();
                newRecords = newRecords.Select(record => new object[0]).ToList();
            }
            geometries = newGeometries;
            records = newRecords;
        }

        /// <summary>
        /// Writes the shapefile into memory first and then over the files, so a write that fails
        /// (a value too wide for its field) leaves the files as they were; the storage then reads
        /// them again and returns false.
        /// </summary>
        private bool Save()
        {
            MemoryStream shp = new MemoryStream(), shx = new MemoryStream(), dbf = new MemoryStream();
            try
            {
                ShapefileWriterOptions options = new ShapefileWriterOptions(shapeType, fields.Select(Copy).ToArray());
                if (encoding != null)
                    options.Encoding = encoding;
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
                Open();
                return false;
            }
        }

        private Geometry EmptyGeometry()
        {
            if (shapeType.IsPoint())
                return Point.Empty;
            return shapeType.IsPolyLine() ? (Geometry)MultiLineString.Empty : MultiPolygon.Empty;
        }

        private Coordinate NewCoordinate(double x, double y, double z, double m)
        {
            if (shapeType.HasZ())
                return new CoordinateZM(x, y, z, m);
            if (shapeType.HasM())
                return new CoordinateM(x, y, m);
            return new Coordinate(x, y);
        }

        /// <summary>
        /// The vertices of a line or polygon feature, part after part; each polygon ring without
        /// its closing vertex.
        /// </summary>
        private List<Coordinate> GetVertices(Geometry geometry)
        {
            List<Coordinate> vertices = new List<Coordinate>();
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                Polygon polygon = geometry.GetGeometryN(i) as Polygon;
                if (polygon == null)
                {
                    vertices.AddRange(geometry.GetGeometryN(i).Coordinates);
                    continue;
                }
                foreach (LineString ring in new[] { polygon.ExteriorRing }.Concat(polygon.InteriorRings))
                    vertices.AddRange(ring.Coordinates.Take(ring.NumPoints - 1));
            }
            return vertices;
        }

        /// <summary>
        /// The geometry of line, vertex k keeping the measure of old vertex k; null when the format
        /// cannot hold it.
        /// </summary>
        private Geometry ToGeometry(Line line, List<Coordinate> old)
        {
            int count = line.GetPointCount();
            if (count == 0)
                return EmptyGeometry();
            List<Coordinate> coordinates = new List<Coordinate>();
            double x = 0, y = 0, z = 0;
            for (int k = 0; k < count; k++)
            {
                line.GetPoint(k, ref x, ref y, ref z);
                coordinates.Add(NewCoordinate(x, y, z, k < old.Count ? old[k].M : double.NaN));
            }
            try
            {
                if (shapeType.IsPolyLine())
                    return new MultiLineString(new[] { new LineString(coordinates.ToArray()) });
                coordinates.Add(coordinates[0].Copy());
                return new MultiPolygon(new[] { new Polygon(new LinearRing(coordinates.ToArray())) });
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
                record[i] = attributes == null ? null : ToFieldValue(fields[i], attributes.Get(i));
            return record;
        }

        private static object ReadValue(object value)
        {
            if (value is int || value is long || value is decimal || value is float)
                return Convert.ToDouble(value);
            return value;
        }

        /// <summary>
        /// Converts a value to the type a field holds: string, double, bool or DateTime.
        /// </summary>
        private static object ToFieldValue(DbfField field, object value)
        {
            if (value == null || (value is double && double.IsNaN((double)value)))
                return null;
            AttributeCollection converter = new AttributeCollection();
            converter.Set(0, value);
            switch (field.FieldType)
            {
                case DbfType.Numeric:
                case DbfType.Float:
                    return converter.GetNumber(0);
                case DbfType.Logical:
                    return converter.IsTrue(0);
                case DbfType.Date:
                    DateTime date;
                    if (value is DateTime)
                        return value;
                    return DateTime.TryParse(converter.GetText(0), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date) ? (object)date : null;
                default:
                    return converter.GetText(0);
            }
        }

        private static DbfField ToDbfField(AttributeField field)
        {
            switch (field.Type)
            {
                case AttributeType.Number:
                    return new DbfNumericDoubleField(field.Name, field.Width > 0 ? field.Width : 18, field.Precision);
                case AttributeType.Boolean:
                    return new DbfLogicalField(field.Name, 1);
                default:
                    return new DbfCharacterField(field.Name, field.Width > 0 ? Math.Min(field.Width, 254) : 50);
            }
        }

        /// <summary>
        /// A new field of the same definition, for a writer.
        /// </summary>
        private static DbfField Copy(DbfField field)
        {
            switch (field.FieldType)
            {
                case DbfType.Numeric:
                    return new DbfNumericDoubleField(field.Name, field.Length, field.NumericScale);
                case DbfType.Float:
                    return new DbfFloatField(field.Name, field.Length, field.NumericScale);
                case DbfType.Logical:
                    return new DbfLogicalField(field.Name, field.Length);
                case DbfType.Date:
                    return new DbfDateField(field.Name, field.Length);
                default:
                    return new DbfCharacterField(field.Name, field.Length);
            }
        }
    }
}
