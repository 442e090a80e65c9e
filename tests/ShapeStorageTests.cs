using System.Collections.Generic;
using System.IO;
using MapData;
using NetTopologySuite.Geometries;
using Dimension = MapData.Dimension;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

namespace MMO.Tests
{
    public class ShapeStorageTests
    {
        static ShapeStorage Create(string folder, string name, GeometryType type)
        {
            string path = Path.Combine(folder, name + ".shp");
            Assert.True(ShapeStorage.Create(path, type, Dimension.Three, "WKT"));
            var storage = new ShapeStorage(path);
            Assert.True(storage.SetFields(new List<AttributeField> { new AttributeField("Name", AttributeType.Text, 10, 0),
                new AttributeField("Height", AttributeType.Number, 10, 2), new AttributeField("Used", AttributeType.Boolean, 1, 0) }));
            return storage;
        }

        static AttributeCollection Values(string name, double height, bool used)
        {
            var values = new AttributeCollection();
            values.SetText(0, name);
            values.SetNumber(1, height);
            values.SetTrue(2, used);
            return values;
        }

        static Line NewLine(params double[] xyz)
        {
            var line = new Line();
            for (int i = 0; i < xyz.Length; i += 3) line.AddPoint(xyz[i], xyz[i + 1], xyz[i + 2]);
            return line;
        }

        [Fact]
        public void PointsLinesAndPolygonsKeepZAndAttributesOnDisk()
        {
            string folder = Ui.NewFolder();
            Assert.True(Create(folder, "P", GeometryType.Point).AddPoint(1, 2, 3.5, Values("Café", 12.25, true)));
            Assert.True(Create(folder, "L", GeometryType.Line).AddLine(NewLine(0, 0, 1, 5, 5, 2, 9, 1, 3), Values("Road", 0, false)));
            // A clockwise ring given without its closing vertex reads back as given.
            Assert.True(Create(folder, "A", GeometryType.Polygon).AddLine(NewLine(0, 0, 1, 0, 10, 2, 10, 10, 3, 10, 0, 4), Values("Field", 1, true)));

            var points = new ShapeStorage(Path.Combine(folder, "P.shp"));
            double x = 0, y = 0, z = 0;
            Assert.True(points.GetPoint(0, ref x, ref y, ref z));
            Assert.Equal(new[] { 1, 2, 3.5 }, new[] { x, y, z });
            Assert.Equal("WKT", points.GetWkt());
            AttributeCollection values = null;
            Assert.True(points.GetAttributes(0, ref values));
            Assert.Equal(new object[] { "Café", 12.25, true }, new object[] { values.GetText(0), values.GetNumber(1), values.IsTrue(2) });
            // No .cpg is left (MainForm does not copy one): the .dbf alone keeps the text encoding.
            Assert.Empty(Directory.GetFiles(folder, "*.cpg"));

            foreach (string name in new[] { "L", "A" })
            {
                var storage = new ShapeStorage(Path.Combine(folder, name + ".shp"));
                Line line = storage.NewLine();
                Assert.True(storage.GetLine(0, line));
                Assert.Equal(name == "L" ? 3 : 4, line.GetPointCount());
                Assert.True(line.GetPoint(2, ref x, ref y, ref z));
                Assert.Equal(name == "L" ? new double[] { 9, 1, 3 } : new double[] { 10, 10, 3 }, new[] { x, y, z });
                Assert.False(storage.GotMeasurments());
            }
            var bounds = new MapRectangle();
            new ShapeStorage(Path.Combine(folder, "A.shp")).GetBounds(ref bounds);
            Assert.Equal(new double[] { 0, 10, 10, 0 }, new[] { bounds.left, bounds.top, bounds.right, bounds.bottom });
        }

        [Fact]
        public void EveryChangeIsOnDiskWhenTheCallReturns()
        {
            string folder = Ui.NewFolder();
            string path = Path.Combine(folder, "P.shp");
            ShapeStorage storage = Create(folder, "P", GeometryType.Point);
            for (int i = 0; i < 3; i++) storage.AddPoint(i, i, i, Values("P" + i, i, false));

            Assert.True(storage.SetPoint(1, 10, 20, 30));
            Assert.True(storage.SetAttributes(2, Values("Moved", 7, true)));
            Assert.True(storage.DeleteFeature(0));
            var disk = new ShapeStorage(path);
            double x = 0, y = 0, z = 0;
            Assert.Equal(2, disk.GetFeatureCount());
            Assert.True(disk.GetPoint(0, ref x, ref y, ref z));
            Assert.Equal(new double[] { 10, 20, 30 }, new[] { x, y, z });

            // New fields keep the values of the fields whose name stays.
            Assert.True(storage.SetFields(new List<AttributeField> { new AttributeField("Kind", AttributeType.Text, 5, 0), new AttributeField("Name", AttributeType.Text, 10, 0) }));
            AttributeCollection values = null;
            new ShapeStorage(path).GetAttributes(1, ref values);
            Assert.Equal(new[] { "", "Moved" }, new[] { values.GetText(0), values.GetText(1) });
            // Text is cut to its field's width alike in the storage and on disk.
            values.SetText(0, "Longer than five");
            Assert.True(storage.SetAttributes(1, values) && storage.GetAttributes(1, ref values));
            Assert.Equal("Longe", values.GetText(0));

            // A value too wide for its field fails and leaves the file as it was.
            Assert.True(storage.SetFields(new List<AttributeField> { new AttributeField("N", AttributeType.Number, 3, 0) }));
            values.SetNumber(0, 123456);
            Assert.False(storage.SetAttributes(0, values));
            Assert.Equal(2, new ShapeStorage(path).GetFeatureCount());

            // A layer without fields shows none once it holds features.
            Assert.True(ShapeStorage.Create(Path.Combine(folder, "E.shp"), GeometryType.Point, Dimension.Two, ""));
            Assert.True(new ShapeStorage(Path.Combine(folder, "E.shp")).AddPoint(1, 1, 0, new AttributeCollection()));
            Assert.Equal(0, new ShapeStorage(Path.Combine(folder, "E.shp")).GetFieldCount());

            ShapeStorage lines = Create(folder, "L", GeometryType.Line);
            lines.AddLine(NewLine(0, 0, 0, 1, 1, 1), Values("L", 0, false));
            Assert.True(lines.SetLine(0, NewLine(5, 5, 5, 6, 6, 6, 7, 7, 7)));
            Line line = lines.NewLine();
            new ShapeStorage(Path.Combine(folder, "L.shp")).GetLine(0, line);
            Assert.Equal(3, line.GetPointCount());
        }

        [Fact]
        public void MeasuredShapefileIsRecognised()
        {
            string path = Path.Combine(Ui.NewFolder(), "M.shp");
            using (var writer = Shapefile.OpenWrite(path, new ShapefileWriterOptions(ShapeType.PolyLineM, new DbfField[] { new DbfCharacterField("Name", 10) })))
            {
                writer.Geometry = new MultiLineString(new[] { new LineString(new Coordinate[] { new CoordinateM(0, 0, 5), new CoordinateM(1, 1, 6) }) });
                writer.Write();
            }
            var storage = new ShapeStorage(path);
            Assert.True(storage.GotMeasurments());
            // Moving a vertex keeps its measure.
            Line line = storage.NewLine();
            storage.GetLine(0, line);
            line.SetPoint(0, 3, 3, 0);
            Assert.True(storage.SetLine(0, line));
            Assert.Equal(5, Shapefile.ReadAllGeometries(path)[0].Coordinates[0].M);
        }
    }
}
