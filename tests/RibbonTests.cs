using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace MMO.Tests
{
    /// <summary>The ribbon stand-in's parts MainForm relies on, driven through the strips showing the items.</summary>
    public class RibbonTests
    {
        static T View<T>(Control host, BaseItem item) where T : ToolStripItem
        {
            return host.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).OfType<T>().Single(v => v.Tag == item);
        }

        static string[] Texts(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void SubItemOfNestedMenuRaisesItsClick()
        {
            var point = new ButtonItem { Text = "Point Layer" };
            var create = new ButtonItem { Text = "Create Layer" };
            create.SubItems.Add(point);
            var add = new ButtonItem { Text = "Add Layers" };
            add.SubItems.AddRange(new BaseItem[] { create, new ButtonItem { Text = "Import Layers" } });
            var bar = new RibbonBar();
            bar.Items.Add(add);
            int clicks = 0;
            point.Click += (s, e) => clicks++;

            var button = View<ToolStripDropDownButton>(bar, add);
            button.ShowDropDown();
            Assert.Equal(new[] { "Create Layer", "Import Layers" }, Texts(button.DropDownItems));
            var pointEntry = ((ToolStripMenuItem)button.DropDownItems[0]).DropDownItems[0];
            Assert.Equal("Point Layer", pointEntry.Text);
            pointEntry.PerformClick();
            button.HideDropDown();
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void StartButtonRaisesExpandChangeBeforeTheMenuIsBuilt()
        {
            var mru = new ButtonItem { Text = "old" };
            var unused = new ButtonItem { Text = "unused" };
            var column = new ItemContainer();
            column.SubItems.AddRange(new BaseItem[] { new LabelItem { Text = "Recent Maps" }, mru, unused });
            var start = new Office2007StartButton();
            start.SubItems.Add(column);
            start.ExpandChange += (s, e) =>
            {
                mru.Text = "&1. a.map";
                mru.Tooltip = "/maps/a.map";
                unused.Visible = false;
            };
            var ribbon = new RibbonControl { Dock = DockStyle.Top };
            ribbon.QuickToolbarItems.Add(start);
            using (var form = new Form { Controls = { ribbon } })
            {
                form.Show();
                var button = View<ToolStripDropDownButton>(ribbon, start);
                button.ShowDropDown();
                // Invisible items are left out of the application menu
                Assert.Equal(new[] { "Recent Maps", "&1. a.map" }, Texts(button.DropDownItems));
                Assert.Equal("/maps/a.map", button.DropDownItems[1].ToolTipText);
                button.HideDropDown();
            }
        }

        /// <summary>A ribbon as MainForm's: a tab of one ribbon bar, a start button with a menu, the customize item.</summary>
        static RibbonControl NewRibbon()
        {
            var ribbon = new RibbonControl();
            var panel = new RibbonPanel();
            var bar = new RibbonBar();
            bar.Items.Add(new ButtonItem { Name = "exportButton" });
            panel.Controls.Add(bar);
            ribbon.Controls.Add(panel);
            ribbon.Items.Add(new RibbonTabItem { Name = "homeRibbonTab", Panel = panel });
            var start = new Office2007StartButton { CanCustomize = false };
            start.SubItems.AddRange(new BaseItem[] { new ButtonItem { Name = "newButton" }, new ButtonItem { Name = "mruButton1", CanCustomize = false } });
            ribbon.QuickToolbarItems.AddRange(new BaseItem[] { start, new QatCustomizeItem() });
            return ribbon;
        }

        [Fact]
        public void QatLayoutRestoresTheQuickAccessCommands()
        {
            RibbonControl first = NewRibbon();
            first.QatLayout = "exportButton,newButton";
            Assert.Equal("exportButton,newButton", first.QatLayout);

            RibbonControl second = NewRibbon();
            // Unknown names and items that cannot be customized are skipped
            second.QatLayout = first.QatLayout + ",gone,mruButton1";
            Assert.Equal(first.QatLayout, second.QatLayout);
            Assert.NotNull(View<ToolStripButton>(second, second.QatFrequentCommands[0]));
        }

        [Fact]
        public void SliderRaisesValueChangedForCodeAndTrackBar()
        {
            var slider = new SliderItem();
            var bar = new Bar();
            bar.Items.Add(slider);
            int changes = 0;
            slider.ValueChanged += (s, e) => changes++;

            slider.Maximum = 9;
            slider.Value = 4;
            slider.Value = 4;
            Assert.Equal(2, changes);
            var trackBar = (TrackBar)View<ToolStripControlHost>(bar, slider).Control;
            Assert.Equal(new[] { 0, 9, 4 }, new[] { trackBar.Minimum, trackBar.Maximum, trackBar.Value });
            trackBar.Value = 7;
            Assert.Equal(7, slider.Value);
            Assert.Equal(3, changes);
        }

        [Fact]
        public void CheckingAnOptionUnchecksTheOthersOfItsGroup()
        {
            var style = new ButtonItem();
            var blue = new ButtonItem { OptionGroup = "style", Checked = true };
            var black = new ButtonItem { OptionGroup = "style" };
            style.SubItems.AddRange(new BaseItem[] { blue, black });
            black.Checked = true;
            Assert.False(blue.Checked);
        }
    }
}
