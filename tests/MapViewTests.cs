/*
 * Checks MainForm's feature panel and map view: selecting a feature, editing its attributes
 * through property descriptors, changing a layer's color, and picking features with mouse events.
 * Each test starts a new map with Ui.NewMap and adds small shapefiles with the Layer helper, which
 * writes their attribute files beside the .shp before the layer joins MainForm.map. Edits go
 * through the same PropertyDescriptor path a PropertyGrid uses. Results are read back from fresh
 * ShapeStorage objects on the saved files. Screen tests convert between map and screen coordinates
 * with the static MapLayer transforms, whose scale depends on the static isLatLon flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MapData;
using MMO.Properties;
using Xunit;
using AttributeCollection = MapData.AttributeCollection;

namespace MMO.Tests
{
    public class MapViewTests
    {
        // A layer of the map with one feature (x, y pairs), a menu field Kind (A, B) and a number field Depth of 5 digits.
        static VectorLayer Layer(string name, GeometryType type, params double[] xy)
        {
            // The shapefile goes in the current map's folder, so MainForm.map must already have a
            // map file path.
            string path = Path.Combine(Path.GetDirectoryName(MainForm.map.MapFilePath), name + ".shp");
            Assert.True(ShapeStorage.Create(path, type, Dimension.Two, ""));
            ShapeStorage storage = new ShapeStorage(path);
            storage.SetFields(new List<AttributeField> { new AttributeField("Kind", AttributeType.Text, 10, 0), new AttributeField("Depth", AttributeType.Number, 5, 0) });
            // The .mnd file lists Kind as a menu field, and <name>Kind.mnu holds its choices,
            // which later show up as the property's standard values.
            File.WriteAllLines(Path.ChangeExtension(path, ".mnd"), new[] { "Kind" });
            File.WriteAllLines(Path.ChangeExtension(path, null) + "Kind.mnu", new[] { "A", "B" });
            Line line = new Line();
            // A point uses only the first pair, while lines and polygons take every pair as a
            // vertex.
            for (int i = 0; i < xy.Length; i += 2) line.AddPoint(xy[i], xy[i + 1], 0);
            Assert.True(type == GeometryType.Point ? storage.AddPoint(xy[0], xy[1], 0, new AttributeCollection()) : storage.AddLine(line, new AttributeCollection()));
            return (VectorLayer)MainForm.map.AddLayer(path);
        }

        static PropertyDescriptor Property(object value, string name)
        {
            // Looks the property up as a PropertyGrid would, through the object's type converter,
            // so the names and converters are the ones the panel shows.
            return TypeDescriptor.GetConverter(value).GetProperties(value).Find(name, false);
        }

        [Fact]
        public void SelectedFeatureShowsEditsAndDeletes()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            // Three vertices give a slider range of 0 to 2, one step per vertex, and moving to 2
            // makes (10, 10) the current point.
            VectorLayer roads = Layer("Roads", GeometryType.Line, 0, 0, 10, 0, 10, 10);
            mainForm.SelectFeature(roads, 0);
            Assert.Same(mainForm.selectedFeature, ((PropertyGrid)Ui.Field(mainForm, "propertyGrid")).SelectedObject);
            SliderItem slider = (SliderItem)Ui.Field(mainForm, "statusSlider");
            Assert.True(slider.Visible);
            Assert.Equal(2, slider.Maximum);
            LabelItem status = (LabelItem)Ui.Field(mainForm, "statusLabel");
            Assert.Contains(Resources.Height, status.Text);
            slider.Value = 2;
            double x = 0, y = 0, z = 0;
            Assert.True(mainForm.selectedFeature.GetCurrentPoint(ref x, ref y, ref z));
            Assert.Equal(new[] { 10.0, 10 }, new[] { x, y });
            Assert.Contains(Resources.Height, status.Text);

            PropertyDescriptor kind = Property(mainForm.selectedFeature, "Kind");
            Assert.Equal(new[] { "A", "B" }, kind.Converter.GetStandardValues());
            // Setting a menu value writes the attribute file straight away, as the read through a
            // fresh ShapeStorage shows.
            kind.SetValue(mainForm.selectedFeature, "B");
            AttributeCollection values = new AttributeCollection();
            new ShapeStorage(roads.GetFilePath()).GetAttributes(0, ref values);
            Assert.Equal("B", values.GetText(0));

            // A number too wide for Depth is refused: the files and the panel keep the old values, and the next edit is saved.
            PropertyDescriptor depth = Property(mainForm.selectedFeature, "Depth");
            depth.SetValue(mainForm.selectedFeature, 12.0);
            depth.SetValue(mainForm.selectedFeature, 123456789.0);
            Assert.Equal(12.0, depth.GetValue(mainForm.selectedFeature));
            ShapeStorage onDisk = new ShapeStorage(roads.GetFilePath());
            onDisk.GetAttributes(0, ref values);
            // 12 fits the five digits of Depth, but 123456789 has nine, so that write is refused.
            // The panel and the file both keep 12, and the file still holds one feature.
            Assert.Equal(new object[] { 1, "B", 12.0 }, new object[] { onDisk.GetFeatureCount(), values.GetText(0), values.GetNumber(1) });
            kind.SetValue(mainForm.selectedFeature, "A");
            new ShapeStorage(roads.GetFilePath()).GetAttributes(0, ref values);
            Assert.Equal("A", values.GetText(0));

            // Deletion is confirmed with Yes; the feature leaves the file and the selection
            // becomes invalid.
            Ui.Answer(() => Ui.Call(mainForm, "deleteButton_Click", null, EventArgs.Empty), Ui.Message(DialogResult.Yes));
            Assert.Equal(0, new ShapeStorage(roads.GetFilePath()).GetFeatureCount());
            Assert.False(mainForm.selectedFeature.IsValid);

            // A point shows its coordinates although the slider was left at the line's last vertex.
            mainForm.SelectFeature(Layer("Wells", GeometryType.Point, 5, 7), 0);
            // The status line must contain the point's y value, 7, in the distance converter's
            // format.
            Assert.Contains(new GNSS.DistanceConverter().ConvertToString(7.0), status.Text);
        }

        [Fact]
        public void SymbologyChangeRedrawsTheTreeIcon()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            VectorLayer trees = Layer("Trees", GeometryType.Point, 5, 5);
            // Builds the tree and its image list, so the layer's icon exists before the color
            // changes.
            Ui.Call(mainForm, "PopulateMapLayerTreeView");
            PropertyDescriptor color = Property(trees, "LayerColor");
            Assert.Equal(Resources.LayerColor, color.DisplayName);
            Assert.Equal(Resources.BrightGreen, color.Converter.ConvertToString(VectorLayer.LayerColorType.BrightGreen));
            // Goes through the converter's localized name for Red, as the grid does when a user
            // picks from its list.
            color.SetValue(trees, color.Converter.ConvertFromString(Resources.Red));
            // Image 1 of the list is read as the Trees icon; a strongly red pixel at (8, 8) shows
            // it was redrawn after the change.
            Color pixel = ((Bitmap)((ImageList)Ui.Field(mainForm, "mapImageList")).Images[1]).GetPixel(8, 8);
            Assert.True(pixel.R > 200 && pixel.G < 60 && pixel.B < 60, pixel.ToString());
        }

        [Fact]
        public void ViewFitsAndClicksPickTheNearestFeature()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            // The data spans x 0 to 200 and y 0 to 100: a square park, a vertical road at x=200,
            // and a tree inside the park.
            VectorLayer parks = Layer("Parks", GeometryType.Polygon, 0, 0, 0, 100, 100, 100, 100, 0);
            VectorLayer roads = Layer("Roads", GeometryType.Line, 200, 0, 200, 100);
            VectorLayer trees = Layer("Trees", GeometryType.Point, 50, 50);
            MapView view = (MapView)Ui.Field(mainForm, "mapView");
            // isLatLon is static and shared by every layer; false gives the same scale on both
            // axes.
            MapLayer.isLatLon = false;
            view.ZoomToFit();
            MapPoint point = new MapPoint();
            // A round trip through the screen must land within one map unit of where it started.
            MapLayer.ScreenToLayer(Point.Round(MapLayer.LayerToScreen(200, 0)), ref point);
            Assert.True(Math.Abs(point.x - 200) < 1 && Math.Abs(point.y) < 1);
            PointF topLeft = MapLayer.LayerToScreen(0, 100), bottomRight = MapLayer.LayerToScreen(200, 0);
            Assert.True(view.ClientRectangle.Contains(Point.Round(topLeft)) && view.ClientRectangle.Contains(Point.Round(bottomRight)));
            // The fitted extent is 200 wide and 100 tall, so equal axis scales make its screen
            // width twice its height.
            Assert.Equal(2, (bottomRight.X - topLeft.X) / (bottomRight.Y - topLeft.Y), 3);

            // Simulates a click with a down and an up at the same pixel, offset from the map
            // point, then checks which layer owns the selection; null means nothing was picked.
            Action<double, double, float, VectorLayer> click = (mapX, mapY, offset, expected) =>
            {
                PointF p = MapLayer.LayerToScreen(mapX, mapY);
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, (int)(p.X + offset), (int)(p.Y + offset), 0);
                Ui.Call(view, "OnMouseDown", args);
                Ui.Call(view, "OnMouseUp", args);
                Assert.Same(expected, mainForm.selectedFeature.layer);
            };
            // Expected picks: 2 px off the tree gives the tree even though it lies in the park; a
            // bare spot inside the park gives the park; 3 px off the road gives the road; and
            // (150, 50), outside every feature, selects nothing.
            click(50, 50, 2, trees);
            click(20, 80, 0, parks);
            click(200, 50, 3, roads);
            click(150, 50, 0, null);

            // The wheel zooms about the cursor; a geographic view widens its x scale by 1/cos(latitude).
            PointF before = MapLayer.LayerToScreen(50, 50);
            // Delta 120 is one wheel notch, with the cursor over map point (50, 50).
            Ui.Call(view, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, (int)before.X, (int)before.Y, 120));
            PointF after = MapLayer.LayerToScreen(50, 50);
            Assert.True(Math.Abs(before.X - after.X) < 1 && Math.Abs(before.Y - after.Y) < 1);
            MapLayer.isLatLon = true;
            view.ZoomToFit();
            // One degree along each axis from the origin. The middle latitude of the extent is 50,
            // and cos 50° ≈ 0.6428 is the expected ratio of x pixels to y pixels per degree.
            PointF origin = MapLayer.LayerToScreen(0, 0), corner = MapLayer.LayerToScreen(1, 1);
            // Reset before asserting, so that a failing assertion still leaves the static flag as
            // the other tests expect.
            MapLayer.isLatLon = false;
            Assert.Equal(Math.Cos(50 * Math.PI / 180), (corner.X - origin.X) / (origin.Y - corner.Y), 4);
        }
    }
}
