// Stand-in for the commercial shapefile storage library: the geometry, attribute and storage types
// the program works with. ShapeStorage.cs keeps them in ESRI shapefiles through
// NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MapData
{
    /// <summary>
    /// Points, Polylines and Polygons are second names of Point, Line and Polygon.
    /// </summary>
    public enum GeometryType { Unknown, Point, Line, Polygon, Points = Point, Polylines = Line, Polygons = Polygon }

    /// <summary>
    /// String and Double are second names of Text and Number.
    /// </summary>
    public enum AttributeType { Text, Number, Boolean, String = Text, Double = Number }

    /// <summary>
    /// Three keeps a height (Z) with every vertex.
    /// </summary>
    public enum Dimension { Two, Three }

    public struct MapPoint
    {
        public double x;
        public double y;
    }

    /// <summary>
    /// A rectangle in map coordinates, north up: top is the largest y and bottom the smallest. An
    /// empty storage gives an inverted rectangle (left greater than right, bottom greater than
    /// top), so that taking minima and maxima over several rectangles ignores it.
    /// </summary>
    public struct MapRectangle
    {
        public double left, top, right, bottom;
    }

    /// <summary>
    /// The vertices of one line or polygon feature. A polygon holds its ring without the closing
    /// vertex: the storage closes the ring when it writes it. A feature made of several parts in
    /// a file written by another program reads as all its vertices in one list, and is written
    /// back as one part.
    /// </summary>
    public class Line
    {
        private List<double[]> points = new List<double[]>();

        public void AddPoint(double x, double y, double z)
        {
            points.Add(new double[] { x, y, z });
        }

        public bool GetPoint(int index, ref double x, ref double y, ref double z)
        {
            if (index < 0 || index >= points.Count)
                return false;
            x = points[index][0];
            y = points[index][1];
            z = points[index][2];
            return true;
        }

        public bool GetPoint(int index, ref MapPoint point)
        {
            double z = 0;
            return GetPoint(index, ref point.x, ref point.y, ref z);
        }

        public bool SetPoint(int index, double x, double y, double z)
        {
            if (index < 0 || index >= points.Count)
                return false;
            points[index] = new double[] { x, y, z };
            return true;
        }

        public int GetPointCount()
        {
            return points.Count;
        }

        internal void Clear()
        {
            points.Clear();
        }
    }

    /// <summary>
    /// The attribute values of one feature, by field index. Setting a value past the end grows the
    /// collection; values never set are empty (0, false, "").
    /// </summary>
    public class AttributeCollection
    {
        private List<object> values = new List<object>();

        public int Count { get { return values.Count; } }

        public void SetNumber(int index, double value) { Set(index, value); }

        public void SetText(int index, string value) { Set(index, value); }

        public void SetTrue(int index, bool value) { Set(index, value); }

        /// <summary>
        /// A text value is read as an invariant-culture number; anything else that is no number
        /// gives 0.
        /// </summary>
        public double GetNumber(int index)
        {
            object value = Get(index);
            if (value is string)
            {
                double number;
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
            }
            if (value is double)
                return (double)value;
            if (value is bool)
                return (bool)value ? 1 : 0;
            return 0;
        }

        /// <summary>
        /// Numbers are written in the invariant culture, booleans as True/False, dates as
        /// yyyy-MM-dd.
        /// </summary>
        public string GetText(int index)
        {
            object value = Get(index);
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        /// <summary>
        /// A text value is true when it starts with T or Y (any case); a number when it is not 0.
        /// </summary>
        public bool IsTrue(int index)
        {
            object value = Get(index);
            if (value is bool)
                return (bool)value;
            string text = value as string;
            if (text != null)
                return text.Trim().ToUpperInvariant().StartsWith("T") || text.Trim().ToUpperInvariant().StartsWith("Y");
            return value is double && (double)value != 0;
        }

        /// <summary>
        /// The raw value (string, double, bool or DateTime), null when empty.
        /// </summary>
        internal object Get(int index)
        {
            return index >= 0 && index < values.Count ? values[index] : null;
        }

        internal void Set(int index, object value)
        {
            while (values.Count <= index)
                values.Add(null);
            values[index] = value;
        }

        internal void Clear()
        {
            values.Clear();
        }
    }

    /// <summary>
    /// One attribute field of a storage. Width and precision follow dBASE: a width of 0 takes the
    /// default of the type (50 characters for text, 18 digits for numbers).
    /// </summary>
    public class AttributeField
    {
        public string Name;
        public AttributeType Type;
        public int Width;
        public int Precision;

        public AttributeField(string name, AttributeType type, int width, int precision)
        {
            Name = name;
            Type = type;
            Width = width;
            Precision = precision;
        }
    }

    /// <summary>
    /// Features of one geometry type with their attributes, by feature index. Every change is
    /// written to disk before the call returns, and no file stays open between calls.
    /// </summary>
    public abstract class VectorStorage
    {
        public abstract int GetFeatureCount();
        public abstract GeometryType GetGeometryType();
        public abstract Dimension GetDimension();
        public abstract string GetFilePath();
        public abstract bool GetPoint(int index, ref double x, ref double y, ref double z);
        public abstract bool GetPoint(int index, ref MapPoint point);
        public abstract bool SetPoint(int index, double x, double y, double z);
        public abstract bool AddPoint(double x, double y, double z, AttributeCollection attributes);
        public abstract bool GetLine(int index, Line line);
        public abstract bool SetLine(int index, Line line);
        public abstract bool AddLine(Line line, AttributeCollection attributes);
        public abstract bool GetAttributes(int index, ref AttributeCollection attributes);
        public abstract bool SetAttributes(int index, AttributeCollection attributes);
        public abstract int GetFieldCount();
        public abstract AttributeField GetField(int index);

        /// <summary>
        /// Replaces the field definitions; each feature keeps the value of a field whose name is
        /// still there (case-insensitive), converted to the field's new type.
        /// </summary>
        public abstract bool SetFields(IList<AttributeField> fields);

        public abstract bool Open();
        public abstract void Close();
    }
}
