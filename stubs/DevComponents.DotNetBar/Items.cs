// Stand-in for the commercial DevComponents DotNetBar ribbon library: the items strips and menus
// show. An item is a component; each strip showing it gets a ToolStripItem view the item keeps up to date.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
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
            if (Changed != null)
                Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (Changed != null)
                Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (Changed != null)
                Changed();
        }
    }

    public class ElementStyle
    {
        private string className;

        public string Class { get { return className; } set { className = value; } }
    }

    public class BaseItem : Component
    {
        private string text = "";
        private string tooltip;
        private bool visible = true;
        private bool enabled = true;
        private string name;
        private readonly SubItemsCollection subItems;
        private bool canCustomize = true;
        private eItemAlignment itemAlignment;
        private bool stretch;
        /// <summary>The strip items showing this item (menu entries are built afresh each time).</summary>
        internal readonly List<ToolStripItem> views = new List<ToolStripItem>();
        internal BaseItem Parent;

        public BaseItem()
        {
            subItems = new SubItemsCollection(this);
        }

        public event EventHandler Click;
        public string Name { get { return name; } set { name = value; } }
        public SubItemsCollection SubItems { get { return subItems; } }
        /// <summary>False keeps the item off the quick-access toolbar.</summary>
        public bool CanCustomize { get { return canCustomize; } set { canCustomize = value; } }
        /// <summary>Far puts the item, and the items after it, at the right end of the strip.</summary>
        public eItemAlignment ItemAlignment { get { return itemAlignment; } set { itemAlignment = value; } }
        public bool Stretch { get { return stretch; } set { stretch = value; } }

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
            if (Click != null)
                Click(this, EventArgs.Empty);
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
            List<ToolStripItem> old = new List<ToolStripItem>();
            foreach (ToolStripItem view in strip)
                old.Add(view);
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
            foreach (BaseItem item in items)
            {
                if (!item.Visible)
                    continue;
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
        private eImagePosition imagePosition;
        private bool showSubItems = true;
        private string optionGroup = "";
        private eButtonStyle buttonStyle;
        private eButtonColor colorTable;
        private eHotTrackingStyle hotTrackingStyle;
        private bool autoExpandOnClick;
        private int imagePaddingHorizontal;
        private int imagePaddingVertical;
        private int subItemsExpandWidth;

        /// <summary>Top makes a large ribbon button show its image above its text.</summary>
        public eImagePosition ImagePosition { get { return imagePosition; } set { imagePosition = value; } }
        /// <summary>False hides the drop-down arrow of a button with sub-items.</summary>
        public bool ShowSubItems { get { return showSubItems; } set { showSubItems = value; } }
        /// <summary>Buttons of one option group are checked one at a time, by a click.</summary>
        public string OptionGroup { get { return optionGroup; } set { optionGroup = value; } }
        // Looks of the commercial library: accepted, no effect here
        public eButtonStyle ButtonStyle { get { return buttonStyle; } set { buttonStyle = value; } }
        public eButtonColor ColorTable { get { return colorTable; } set { colorTable = value; } }
        public eHotTrackingStyle HotTrackingStyle { get { return hotTrackingStyle; } set { hotTrackingStyle = value; } }
        public bool AutoExpandOnClick { get { return autoExpandOnClick; } set { autoExpandOnClick = value; } }
        public int ImagePaddingHorizontal { get { return imagePaddingHorizontal; } set { imagePaddingHorizontal = value; } }
        public int ImagePaddingVertical { get { return imagePaddingVertical; } set { imagePaddingVertical = value; } }
        public int SubItemsExpandWidth { get { return subItemsExpandWidth; } set { subItemsExpandWidth = value; } }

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
                    foreach (BaseItem item in Parent.SubItems)
                    {
                        ButtonItem button = item as ButtonItem;
                        if (button != null && button != this && button.OptionGroup == OptionGroup)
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
                    menuItem.Click += view_Click;
                return menuItem;
            }
            if (SubItems.Count > 0)
            {
                ToolStripDropDownButton dropDownButton = new ToolStripDropDownButton { ShowDropDownArrow = ShowSubItems };
                PrepareMenu(dropDownButton.DropDown);
                // Built when it opens, so it shows the items' current state
                dropDownButton.DropDownOpening += dropDownButton_DropDownOpening;
                view = dropDownButton;
            }
            else
            {
                view = new ToolStripButton();
                view.Click += view_Click;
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

        private void view_Click(object sender, EventArgs e)
        {
            OnItemClick();
        }

        private void dropDownButton_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripDropDownButton dropDownButton = (ToolStripDropDownButton)sender;
            OnExpanding();
            dropDownButton.DropDownItems.Clear();
            FillMenu(dropDownButton.DropDownItems, SubItems);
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
            ToolStripButton button = view as ToolStripButton;
            ToolStripMenuItem menuItem = view as ToolStripMenuItem;
            if (button != null)
                button.Checked = isChecked;
            else if (menuItem != null)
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
            if (ExpandChange != null)
                ExpandChange(this, EventArgs.Empty);
        }
    }

    /// <summary>A ribbon tab; the ribbon has one, so its panel always shows.</summary>
    public class RibbonTabItem : ButtonItem
    {
        private RibbonPanel panel;

        public RibbonPanel Panel { get { return panel; } set { panel = value; } }
    }

    /// <summary>Groups items; in a menu its items follow one another between separators.</summary>
    public class ItemContainer : BaseItem
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private eOrientation layoutOrientation;
        private eHorizontalItemsAlignment horizontalItemAlignment;
        private Size minimumSize;
        private int itemSpacing;

        // Layout of the commercial library: accepted, no effect here
        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public eOrientation LayoutOrientation { get { return layoutOrientation; } set { layoutOrientation = value; } }
        public eHorizontalItemsAlignment HorizontalItemAlignment { get { return horizontalItemAlignment; } set { horizontalItemAlignment = value; } }
        public Size MinimumSize { get { return minimumSize; } set { minimumSize = value; } }
        public int ItemSpacing { get { return itemSpacing; } set { itemSpacing = value; } }
    }

    public class LabelItem : BaseItem
    {
        private Font font;
        private eBorderSide borderSide;
        private eBorderType borderType;
        private int paddingTop;
        private int paddingBottom;

        /// <summary>Bottom makes the label a bold heading in a menu.</summary>
        public eBorderSide BorderSide { get { return borderSide; } set { borderSide = value; } }
        // Accepted, no effect here
        public eBorderType BorderType { get { return borderType; } set { borderType = value; } }
        public int PaddingTop { get { return paddingTop; } set { paddingTop = value; } }
        public int PaddingBottom { get { return paddingBottom; } set { paddingBottom = value; } }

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
        private int labelWidth;
        private bool trackMarker;

        public event EventHandler ValueChanged;

        public int LabelWidth { get { return labelWidth; } set { labelWidth = value; } }
        public bool TrackMarker { get { return trackMarker; } set { trackMarker = value; } }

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
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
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
            trackBar.ValueChanged += trackBar_ValueChanged;
            return new ToolStripControlHost(trackBar) { AutoSize = false };
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
                Value = ((TrackBar)sender).Value;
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
        private float chunkGradientAngle;
        private eMenuVisibility menuVisibility;
        private bool recentlyUsed;

        // Accepted, no effect here
        public float ChunkGradientAngle { get { return chunkGradientAngle; } set { chunkGradientAngle = value; } }
        public eMenuVisibility MenuVisibility { get { return menuVisibility; } set { menuVisibility = value; } }
        public bool RecentlyUsed { get { return recentlyUsed; } set { recentlyUsed = value; } }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            return new ToolStripProgressBar();
        }
    }
}
