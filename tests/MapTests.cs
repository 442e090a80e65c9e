/*
 * Drives MainForm through its private handlers to check how maps are opened, how new and imported
 * layers are created, and what is written back to the .map file. Each test builds files in fresh
 * folders from Ui.NewFolder and then calls a handler through Ui.Call inside Ui.Answer. Ui.Answer
 * handles the dialogs and message boxes that the handler raises, in the order the answers are
 * listed. Results are read back from the static MainForm.map and from form controls fetched by
 * name with Ui.Field. They are also checked by opening the saved .map into a separate Map, which
 * is cleared afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MapData;
using MMO.Properties;
using TransfoProxy;
using Xunit;

namespace MMO.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Answer for the coordinate-system dialog: it picks the geographic option and confirms, so
        /// the handler goes on with a geographic system.
        /// </summary>
        static Action<Form> Geographic()
        {
            return Ui.Dialog<CoordinateSystemForm>(form =>
            {
                ((RadioButton)Ui.Field(form, "geographicRadioButton")).Checked = true;
                ((Button)Ui.Field(form, "okButton")).PerformClick();
            });
        }

        /// <summary>
        /// Layers hang under the tree's single root node, so index counts layers in tree order and
        /// does not count the root itself.
        /// </summary>
        static TreeNode LayerNode(MainForm mainForm, int index)
        {
            return ((System.Windows.Forms.TreeView)Ui.Field(mainForm, "mapLayersTreeView")).Nodes[0].Nodes[index];
        }

        [Fact]
        public void OpeningDropsMissingLayersAndRefusesNoMap()
        {
            string folder = Ui.NewFolder();
            string mapPath = Path.Combine(folder, "Old.map");
            // Here.shp exists with an empty WKT, while Gone.shp is never created, so the map lists
            // one present layer and one missing layer.
            Assert.True(ShapeStorage.Create(Path.Combine(folder, "Here.shp"), GeometryType.Point, Dimension.Two, ""));
            File.WriteAllText(mapPath, "<Map><CoordinateSystem>" + MCoordSystemEx.GeographicWkt + "</CoordinateSystem>" +
                "<Layer Path=\"Gone.shp\" Visible=\"true\" /><Layer Path=\"Here.shp\" Visible=\"false\" /></Map>");
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());

            // The open is expected to report the missing layer by its full path in a message
            // answered OK. The test then expects that layer dropped and the map file rewritten
            // without it, with Here.shp still hidden as stored.
            Ui.Answer(() => Ui.Call(mainForm, "OpenFile", mapPath), Ui.Message(DialogResult.OK, Path.Combine(folder, "Gone.shp")));
            Assert.Equal(1, MainForm.map.GetLayerCount());
            Assert.False(MainForm.map.GetLayer(0).isVisible);
            Assert.DoesNotContain("Gone.shp", File.ReadAllText(mapPath));

            string noMap = Path.Combine(folder, "NoMap.map");
            File.WriteAllText(noMap, "not a map");
            // A recent file that is no map (any longer) leaves the recent files.
            RecentFileList recentFiles = (RecentFileList)Ui.Field(mainForm, "mruList");
            // The failed open is expected to take noMap out of the list, which leaves mapPath,
            // recorded by the earlier open, first again.
            recentFiles.Add(noMap);
            Ui.Answer(() => Ui.Call(mainForm, "OpenFile", noMap), Ui.Message(DialogResult.OK, string.Format(Resources.FailedToOpenMapFormat, noMap)));
            Assert.Equal(mapPath, recentFiles.GetFilePath(0));
            // A failed open also leaves no layers loaded and disables adding layers.
            Assert.Equal(0, MainForm.map.GetLayerCount());
            Assert.False(((ButtonItem)Ui.Field(mainForm, "addLayersButton")).Enabled);
        }

        [Fact]
        public void CreatedLayersHaveTheirAttributesMenusAndSymbologyOnDisk()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            string folder = Path.GetDirectoryName(MainForm.map.MapFilePath);
            string pointPath = Path.Combine(folder, "Trees.shp");
            // Answers in order: the file dialog with pointPath, the coordinate system, then the
            // attribute editor.
            Ui.Answer(() => Ui.Call(mainForm, "createPointShapeFile_Click", null, EventArgs.Empty),
                Ui.File(pointPath, 2), Geographic(),
                Ui.Dialog<LayerAttributesForm>(form =>
                {
                    Button add = (Button)Ui.Field(form, "addButton");
                    ComboBox name = (ComboBox)Ui.Field(form, "nameComboBox");
                    // The first Add offers Satellites as a name. Choosing it locks the type box,
                    // and the saved field is later read back with width 3.
                    add.PerformClick();
                    Assert.Contains(Resources.Satellites, name.Items.Cast<string>());
                    name.Text = Resources.Satellites;
                    Assert.False(((ComboBox)Ui.Field(form, "typeComboBox")).Enabled);
                    add.PerformClick();
                    // The second field is of Menu type, and its items come one per line from the
                    // text box.
                    name.Text = "Kind";
                    ((ComboBox)Ui.Field(form, "typeComboBox")).SelectedIndex = (int)VectorLayer.MapLayerAttributeType.Menu;
                    ((TextBox)Ui.Field(form, "menuTextBox")).Text = "Oak\r\nPine";
                    ((Button)Ui.Field(form, "okButton")).PerformClick();
                }));
            ((VectorLayer)MainForm.map.GetLayer(0)).LayerColor = VectorLayer.LayerColorType.Red;

            // Roads is created with its attribute editor cancelled, so it must end up with no
            // fields. The Red color set on Trees just before must reach the map file.
            string linePath = Path.Combine(folder, "Roads.shp");
            Ui.Answer(() => Ui.Call(mainForm, "createLineShapeFileButton_Click", null, EventArgs.Empty),
                Ui.File(linePath, 1), Ui.Dialog<LayerAttributesForm>(form => { }, DialogResult.Cancel));

            // A separate Map opened from the saved file shows what went to disk rather than what
            // MainForm holds in memory. Layer order follows creation: Trees first, then Roads.
            Map map = new Map();
            Assert.True(map.Open(MainForm.map.MapFilePath));
            ShapeLayer trees = (ShapeLayer)map.GetLayer(0);
            ShapeLayer roads = (ShapeLayer)map.GetLayer(1);
            Assert.Equal(Dimension.Three, trees.GetStorage().GetDimension());
            Assert.Equal(0, roads.LayerAttributes.Count);
            Assert.True(new MCoordSystemEx().SetFromWKT(trees.GetCoordSystemWkt()));
            Assert.Equal(VectorLayer.LayerColorType.Red, trees.LayerColor);
            Assert.Equal(2, trees.LayerAttributes.Count);
            Assert.Equal(Resources.Satellites, trees.LayerAttributes[0].name);
            Assert.Equal(3, trees.LayerAttributes[0].width);
            Assert.Equal(VectorLayer.MapLayerAttributeType.Menu, trees.LayerAttributes[1].LayerAttributeType);
            Assert.Equal(new[] { "Oak", "Pine" }, trees.LayerAttributes[1].menuItems);
            // Menu items land in a file named after the layer plus the field, TreesKind.mnu, one
            // item per line.
            Assert.Equal(new[] { "Oak", "Pine" }, File.ReadAllLines(Path.Combine(folder, "TreesKind.mnu")));
            // Clears the second Map before MainForm works on the same files again.
            map.Clear();

            // Creating Trees over itself (the overwrite question answered OK) replaces the layer.
            Ui.Answer(() => Ui.Call(mainForm, "createPointShapeFile_Click", null, EventArgs.Empty),
                Ui.File(pointPath, 2), Ui.Message(DialogResult.OK), Ui.Dialog<LayerAttributesForm>(form => { }, DialogResult.Cancel));
            // The replaced Trees now comes after Roads, and the map file names Trees.shp only
            // once. The new layer has no fields because its editor was cancelled.
            TreeNodeCollection nodes = ((System.Windows.Forms.TreeView)Ui.Field(mainForm, "mapLayersTreeView")).Nodes[0].Nodes;
            Assert.Equal(new[] { "Roads", "Trees" }, nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Single(Regex.Matches(File.ReadAllText(MainForm.map.MapFilePath), "Trees.shp"));
            Assert.Equal(0, ((ShapeLayer)MainForm.map.GetLayer(1)).LayerAttributes.Count);
        }

        [Fact]
        public void ImportedLayersCanBeHiddenAndRemoved()
        {
            MainForm mainForm = Ui.NewMap(Ui.NewFolder());
            // Source files sit in a folder apart from the map's own folder.
            string folder = Ui.NewFolder();
            string shapePath = Path.Combine(folder, "Wells.shp");
            Assert.True(ShapeStorage.Create(shapePath, GeometryType.Point, Dimension.Two, MCoordSystemEx.GeographicWkt));
            new ShapeStorage(shapePath).AddPoint(9, 45, 0, new AttributeCollection());
            string imagePath = Path.Combine(folder, "Photo.bmp");
            new Bitmap(20, 10).Save(imagePath);
            // World file for the 20x10 bitmap: 0.5 units per pixel across, -0.5 down, and the
            // centre of the top-left pixel at (100.25, 200.25).
            File.WriteAllLines(Path.Combine(folder, "Photo.bpw"), new[] { "0.5", "0", "0", "-0.5", "100.25", "200.25" });
            string jp2Path = Path.Combine(folder, "Scan.jp2");
            File.WriteAllText(jp2Path, "");

            // All three files are added in one call. The answers cover the coordinate-system
            // dialog, a Yes to keep Photo without a known system, and an OK to the failure
            // reported for the empty .jp2, which is left out of the map.
            Ui.Answer(() => Ui.Call(mainForm, "AddLayers", (object)new[] { shapePath, imagePath, jp2Path }),
                Geographic(),
                Ui.Message(DialogResult.Yes, string.Format(Resources.CoordSystemUnknownAreYouSure, "Photo")),
                Ui.Message(DialogResult.OK, string.Format(Resources.FailedToOpenFileFormat, jp2Path)));
            Assert.Equal(2, MainForm.map.GetLayerCount());
            MapRectangle bounds = new MapRectangle();
            Assert.True(MainForm.map.GetLayer(1).GetBounds(ref bounds));
            // Bounds reach half a pixel past the pixel centres: left 100.25-0.25=100, top
            // 200.25+0.25=200.5, right 100+20*0.5=110, bottom 200.5-10*0.5=195.5.
            Assert.Equal(new double[] { 100, 200.5, 110, 195.5 }, new[] { bounds.left, bounds.top, bounds.right, bounds.bottom });

            // Unchecking the point layer hides it: no visible vector layer is left to export.
            LayerNode(mainForm, 0).Checked = false;
            Assert.False(MainForm.map.GetLayer(0).isVisible);
            Assert.False(((ButtonItem)Ui.Field(mainForm, "exportButton")).Enabled);

            ((System.Windows.Forms.TreeView)Ui.Field(mainForm, "mapLayersTreeView")).SelectedNode = LayerNode(mainForm, 1);
            // Removes the selected Photo node. Reopening the saved map shows only Wells, still
            // hidden, so both the removal and the unchecked state were written.
            Ui.Call(mainForm, "removeLayerButton_Click", null, EventArgs.Empty);
            Map map = new Map();
            Assert.True(map.Open(MainForm.map.MapFilePath));
            Assert.Equal(1, map.GetLayerCount());
            Assert.Equal(shapePath, map.GetLayer(0).GetFilePath());
            Assert.False(map.GetLayer(0).isVisible);
            map.Clear();
        }
    }
}
