// Stand-in for the commercial DevComponents DotNetBar ribbon library: the items strips and menus
// show. An item is a component; each strip showing it gets a ToolStripItem view the item keeps up to date.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>How a view is shown: a large ribbon button, a small strip item or a menu entry.</summary>
    internal enum ViewKind { Large, Small, Menu }

    /// <summary>A list of items; the owner becomes their Parent, Changed lets the showing strip rebuild.</summary>
    public class SubItemsCollection : Collection<BaseItem>
    {
        private readonly BaseItem owner;
        internal Action Changed;

        internal SubItemsCollection(BaseItem owner)
        {
            this.owner = owner;
        }

        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BaseItem item)
        {
            base.InsertItem(index, item);
            if (owner != null)
                item.Parent = owner;
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke();
        }
    }

    public class ElementStyle
    {
        public string Class { get; set; }
    }

    public class BaseItem : Component
    {
        private string text = "";
        private string tooltip;
        private bool visible = true;
        private bool enabled = true;
        /// <summary>The strip items showing this item (menu entries are built afresh each time).</summary>
        internal readonly List<ToolStripItem> views = new List<ToolStripItem>();
        internal BaseItem Parent;

        public BaseItem()
        {
            SubItems = new SubItemsCollection(this);
        }

        public event EventHandler Click;
        public string Name { get; set; }
        public SubItemsCollection SubItems { get; }
        /// <summary>False keeps the item off the quick-access toolbar.</summary>
        public bool CanCustomize { get; set; } = true;
        /// <summary>Far puts the item, and the items after it, at the right end of the strip.</summary>
        public eItemAlignment ItemAlignment { get; set; }
        public bool Stretch { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; UpdateViews(); }
        }

        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; UpdateViews(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; UpdateViews(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; UpdateViews(); }
        }

        internal virtual void OnItemClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal void UpdateViews()
        {
            foreach (ToolStripItem view in views)
                UpdateView(view);
        }

        internal ToolStripItem CreateView(ViewKind kind)
        {
            ToolStripItem view = NewView(kind);
            view.Tag = this;
            if (kind != ViewKind.Menu)
                views.Add(view);
            UpdateView(view);
            return view;
        }

        /// <summary>Removes and disposes a strip's views before the strip is rebuilt.</summary>
        internal static void ReleaseViews(ToolStripItemCollection strip)
        {
            List<ToolStripItem> old = strip.Cast<ToolStripItem>().ToList();
            strip.Clear();
            foreach (ToolStripItem view in old)
            {
                ((BaseItem)view.Tag).views.Remove(view);
                view.Dispose();
            }
        }

        internal virtual ToolStripItem NewView(ViewKind kind)
        {
            return new ToolStripLabel();
        }

        internal virtual string ViewText(ToolStripItem view)
        {
            return text;
        }

        internal virtual void UpdateView(ToolStripItem view)
        {
            // Mono ToolStrip workaround: the text is set in one step, in its final form
            view.Text = ViewText(view);
            view.AutoToolTip = false;
            view.ToolTipText = tooltip;
            view.Enabled = enabled;
            view.Visible = visible;
        }

        /// <summary>
        /// Adds menu entries for the visible items; an ItemContainer adds its own items between
        /// separators.
        /// </summary>
        internal static void FillMenu(ToolStripItemCollection menu, IEnumerable<BaseItem> items)
        {
            foreach (BaseItem item in items.Where(i => i.Visible))
            {
                if (item is ItemContainer)
                {
                    AddSeparator(menu);
                    FillMenu(menu, item.SubItems);
                    AddSeparator(menu);
                }
                else
                    menu.Add(item.CreateView(ViewKind.Menu));
            }
            if (menu.Count > 0 && menu[menu.Count - 1] is ToolStripSeparator)
                menu.RemoveAt(menu.Count - 1);
        }

        private static void AddSeparator(ToolStripItemCollection menu)
        {
            if (menu.Count > 0 && !(menu[menu.Count - 1] is ToolStripSeparator))
                menu.Add(new ToolStripSeparator());
        }

        internal static void PrepareMenu(ToolStripDropDown menu)
        {
            menu.Renderer = Office2007Palette.Renderer;
            menu.ShowItemToolTips = true;
        }
    }

    public class ButtonItem : BaseItem
    {
        private Image image;
        private bool isChecked;

        /// <summary>Top makes a large ribbon button show its image above its text.</summary>
        public eImagePosition ImagePosition { get; set; }
        /// <summary>False hides the drop-down arrow of a button with sub-items.</summary>
        public bool ShowSubItems { get; set; } = true;
        /// <summary>Buttons of one option group are checked one at a time, by a click.</summary>
        public string OptionGroup { get; set; } = "";
        // Looks of the commercial library: accepted, no effect here
        public eButtonStyle ButtonStyle { get; set; }
        public eButtonColor ColorTable { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public int SubItemsExpandWidth { get; set; }

        public Image Image
        {
            get { return image; }
            set { image = value; UpdateViews(); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value && OptionGroup != "" && Parent != null)
                {
                    foreach (ButtonItem button in Parent.SubItems.OfType<ButtonItem>())
                    {
                        if (button != this && button.OptionGroup == OptionGroup)
                            button.Checked = false;
                    }
                }
                UpdateViews();
            }
        }

        internal override void OnItemClick()
        {
            if (OptionGroup != "")
                Checked = true;
            base.OnItemClick();
        }

        /// <summary>Called before the item's menu opens.</summary>
        internal virtual void OnExpanding()
        {
        }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            ToolStripItem view;
            if (kind == ViewKind.Menu)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem();
                // An entry with sub-items opens a sub-menu, the others are commands
                if (SubItems.Count > 0)
                {
                    PrepareMenu(menuItem.DropDown);
                    FillMenu(menuItem.DropDownItems, SubItems);
                }
                else
                    menuItem.Click += delegate { OnItemClick(); };
                return menuItem;
            }
            if (SubItems.Count > 0)
            {
                ToolStripDropDownButton dropDownButton = new ToolStripDropDownButton { ShowDropDownArrow = ShowSubItems };
                PrepareMenu(dropDownButton.DropDown);
                // Built when it opens, so it shows the items' current state
                dropDownButton.DropDownOpening += delegate
                {
                    OnExpanding();
                    dropDownButton.DropDownItems.Clear();
                    FillMenu(dropDownButton.DropDownItems, SubItems);
                };
                view = dropDownButton;
            }
            else
            {
                view = new ToolStripButton();
                view.Click += delegate { OnItemClick(); };
            }
            if (kind == ViewKind.Small)
                view.Padding = new Padding(0, 0, 4, 0);
            else if (ImagePosition == eImagePosition.Top)
            {
                view.TextImageRelation = TextImageRelation.ImageAboveText;
                view.ImageScaling = ToolStripItemImageScaling.None;
            }
            return view;
        }

        /// <summary>A large ribbon button shows its text on two lines, broken at the middle space.</summary>
        internal override string ViewText(ToolStripItem view)
        {
            int middle = Text.Length / 2, space = Text.IndexOf(' ');
            for (int i = space; i >= 0; i = Text.IndexOf(' ', i + 1))
            {
                if (Math.Abs(i - middle) < Math.Abs(space - middle))
                    space = i;
            }
            if (space > 0 && view.TextImageRelation == TextImageRelation.ImageAboveText)
                return Text.Substring(0, space) + "\n" + Text.Substring(space + 1);
            return Text;
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            view.Image = image;
            if (view is ToolStripButton button)
                button.Checked = isChecked;
            else if (view is ToolStripMenuItem menuItem)
                menuItem.Checked = isChecked;
        }
    }

    /// <summary>The application button: its sub-items (item containers) make the application menu.</summary>
    public class Office2007StartButton : ButtonItem
    {
        /// <summary>Raised before the application menu opens, so its items can be updated.</summary>
        public event EventHandler ExpandChange;

        internal override void OnExpanding()
        {
            ExpandChange?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A ribbon tab; the ribbon has one, so its panel always shows.</summary>
    public class RibbonTabItem : ButtonItem
    {
        public RibbonPanel Panel { get; set; }
    }

    /// <summary>Groups items; in a menu its items follow one another between separators.</summary>
    public class ItemContainer : BaseItem
    {
        // Layout of the commercial library: accepted, no effect here
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eOrientation LayoutOrientation { get; set; }
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public Size MinimumSize { get; set; }
        public int ItemSpacing { get; set; }
    }

    public class LabelItem : BaseItem
    {
        private Font font;

        /// <summary>Bottom makes the label a bold heading in a menu.</summary>
        public eBorderSide BorderSide { get; set; }
        // Accepted, no effect here
        public eBorderType BorderType { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }

        public Font Font
        {
            get { return font; }
            set { font = value; UpdateViews(); }
        }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            ToolStripLabel label = new ToolStripLabel();
            if (kind == ViewKind.Menu && BorderSide == eBorderSide.Bottom)
                label.Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
            return label;
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            if (font != null)
                view.Font = font;
        }
    }

    /// <summary>Marks where the quick-access commands show: just before it.</summary>
    public class QatCustomizeItem : BaseItem
    {
    }

    /// <summary>A track bar; ValueChanged is raised whether the user or the code changes Value.</summary>
    public class SliderItem : BaseItem
    {
        private int minimum;
        private int maximum = 100;
        private int value;
        private int width = 136;
        private bool updating;

        public event EventHandler ValueChanged;

        public int LabelWidth { get; set; }
        public bool TrackMarker { get; set; }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; UpdateViews(); }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; UpdateViews(); }
        }

        public int Value
        {
            get { return value; }
            set
            {
                // Every set is reported, the same value included: MainForm sets 0 to show the
                // first vertex of a newly selected feature.
                this.value = value;
                UpdateViews();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int Width
        {
            get { return width; }
            set { width = value; UpdateViews(); }
        }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            TrackBar trackBar = new TrackBar { AutoSize = false, TickStyle = TickStyle.None, Height = 20 };
            trackBar.ValueChanged += delegate
            {
                if (!updating)
                    Value = trackBar.Value;
            };
            return new ToolStripControlHost(trackBar) { AutoSize = false };
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            view.Width = width;
            TrackBar trackBar = (TrackBar)((ToolStripControlHost)view).Control;
            updating = true;
            trackBar.Minimum = minimum;
            trackBar.Maximum = Math.Max(minimum, maximum);
            trackBar.Value = Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, value));
            updating = false;
        }
    }

    public class ProgressBarItem : BaseItem
    {
        // Accepted, no effect here
        public float ChunkGradientAngle { get; set; }
        public eMenuVisibility MenuVisibility { get; set; }
        public bool RecentlyUsed { get; set; }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            return new ToolStripProgressBar();
        }
    }
}
