// Stand-in for the commercial shapefile storage library: the geometry, attribute and storage types
// the program works with (ShapeStorage.cs keeps them in shapefiles).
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

    public enum Dimension { Two, Three }

    public struct MapPoint
    {
        public double x, y;
    }

    /// <summary>
    /// North up: top is the largest y. An empty storage gives left greater than right.
    /// </summary>
    public struct MapRectangle
    {
        public double left, top, right, bottom;
    }

    /// <summary>
    /// The vertices (x, y, z) of a line or polygon feature; a polygon ring comes without its
    /// closing vertex.
    /// </summary>
    public class Line
    {
        internal List<double[]> points = new List<double[]>();

        public void AddPoint(double x, double y, double z) { points.Add(new[] { x, y, z }); }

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
            points[index] = new[] { x, y, z };
            return true;
        }

        public int GetPointCount() { return points.Count; }
    }

    /// <summary>
    /// The values of one feature by field index: string, double, bool or DateTime, null when
    /// empty. Setting a value past the end grows the collection.
    /// </summary>
    public class AttributeCollection
    {
        internal List<object> values = new List<object>();

        public void SetNumber(int index, double value) { Set(index, value); }

        public void SetText(int index, string value) { Set(index, value); }

        public void SetTrue(int index, bool value) { Set(index, value); }

        /// <summary>
        /// Text is read as an invariant-culture number; true is 1; anything else 0.
        /// </summary>
        public double GetNumber(int index)
        {
            object value = Get(index);
            double number;
            if (value is double || value is bool)
                return Convert.ToDouble(value);
            return double.TryParse(value as string, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// Numbers in the invariant culture, booleans as True/False, dates as yyyy-MM-dd.
        /// </summary>
        public string GetText(int index)
        {
            object value = Get(index);
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text is true when it starts with T or Y (any case), a number when it is not 0.
        /// </summary>
        public bool IsTrue(int index)
        {
            object value = Get(index);
            string text = value as string;
            if (text == null)
                text = "";
            text = text.Trim().ToUpperInvariant();
            return value is bool ? (bool)value : value is double ? (double)value != 0 : text.StartsWith("T") || text.StartsWith("Y");
        }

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
    }

    /// <summary>
    /// One attribute field; a width of 0 takes the default of the type.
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
    /// Features of one geometry type with their attributes, by feature index. Every change is on
    /// disk when the call returns, and no file stays open between calls.
    /// </summary>
    public abstract class VectorStorage
    {
        public abstract int GetFeatureCount();
        public abstract GeometryType GetGeometryType();
        public abstract Dimension GetDimension();
        public abstract string GetFilePath();
        public abstract bool GetPoint(int index, ref double x, ref double y, ref double z);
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
        /// Replaces the fields; a feature keeps the value of a field whose name stays
        /// (case-insensitive), converted to the new type.
        /// </summary>
        public abstract bool SetFields(IList<AttributeField> fields);

        public abstract bool Open();

        public bool GetPoint(int index, ref MapPoint point)
        {
            double z = 0;
            return GetPoint(index, ref point.x, ref point.y, ref z);
        }
    }
}
