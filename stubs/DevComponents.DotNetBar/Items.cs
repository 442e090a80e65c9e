// Stand-in for the commercial DevComponents DotNetBar ribbon library: the items (buttons,
// labels, containers, slider, progress bar) that ribbon bars, bars and menus show. Items are
// components, not controls: each strip that shows an item asks it for a Windows Forms
// ToolStripItem (a view) and the item keeps its views up to date when its state changes.
// Menus are built afresh from the items each time they open.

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

    /// <summary>
    /// A list of items. The owning item (if any) becomes the parent of the items added, and the
    /// changed callback lets the strip showing the list rebuild its views.
    /// </summary>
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

    /// <summary>Style settings of the commercial library; only the style class name is kept.</summary>
    public class ElementStyle
    {
        public string Class { get; set; } = "";
    }

    public class BaseItem : Component
    {
        private string text = "";
        private string tooltip = "";
        private bool visible = true;
        private bool enabled = true;
        /// <summary>The strip items currently showing this item (menu entries excluded).</summary>
        internal readonly List<ToolStripItem> views = new List<ToolStripItem>();

        public BaseItem()
        {
            SubItems = new SubItemsCollection(this);
        }

        public string Name { get; set; } = "";
        public SubItemsCollection SubItems { get; }
        /// <summary>The item whose SubItems hold this item, null at the top of a strip.</summary>
        public BaseItem Parent { get; internal set; }
        /// <summary>False keeps the item off the quick-access toolbar.</summary>
        public bool CanCustomize { get; set; } = true;
        public bool Stretch { get; set; }
        /// <summary>Far puts the item, and the items after it, at the right end of the strip.</summary>
        public eItemAlignment ItemAlignment { get; set; }

        public event EventHandler Click;

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; UpdateViews(); }
        }

        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value ?? ""; UpdateViews(); }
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

        /// <summary>What a click on one of the item's views does: raise Click.</summary>
        internal virtual void OnItemClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal void UpdateViews()
        {
            foreach (ToolStripItem view in views)
                UpdateView(view);
        }

        /// <summary>Creates a strip item showing this item; strip views are kept up to date.</summary>
        internal ToolStripItem CreateView(ViewKind kind)
        {
            ToolStripItem view = NewView(kind);
            view.Tag = this;
            if (kind != ViewKind.Menu)
                views.Add(view);
            UpdateView(view);
            return view;
        }

        /// <summary>Removes and disposes the strip's views before the strip is rebuilt.</summary>
        internal static void ReleaseViews(ToolStripItemCollection strip)
        {
            List<ToolStripItem> old = new List<ToolStripItem>(strip.Cast<ToolStripItem>());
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

        /// <summary>The text a view shows.</summary>
        internal virtual string ViewText(ToolStripItem view)
        {
            return text;
        }

        internal virtual void UpdateView(ToolStripItem view)
        {
            view.Text = ViewText(view);
            // Only an item with a tooltip shows one
            view.AutoToolTip = false;
            view.ToolTipText = tooltip;
            view.Enabled = enabled;
            view.Visible = visible;
        }

        /// <summary>
        /// Adds menu entries for the visible items; an ItemContainer adds its own items, set
        /// apart from the entries before and after it by separators.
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
                {
                    menu.Add(item.CreateView(ViewKind.Menu));
                }
            }
            // No separator ends a menu
            if (menu.Count > 0 && menu[menu.Count - 1] is ToolStripSeparator)
                menu.RemoveAt(menu.Count - 1);
        }

        /// <summary>Menus use the scheme's renderer and show the items' tooltips.</summary>
        internal static void PrepareMenu(ToolStripDropDown menu)
        {
            menu.Renderer = Office2007Palette.Renderer;
            menu.ShowItemToolTips = true;
        }

        private static void AddSeparator(ToolStripItemCollection menu)
        {
            if (menu.Count > 0 && !(menu[menu.Count - 1] is ToolStripSeparator))
                menu.Add(new ToolStripSeparator());
        }
    }

    public class ButtonItem : BaseItem
    {
        private Image image;
        private bool isChecked;

        public eImagePosition ImagePosition { get; set; }
        public eButtonStyle ButtonStyle { get; set; }
        public eButtonColor ColorTable { get; set; }
        public eHotTrackingStyle HotTrackingStyle { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public int SubItemsExpandWidth { get; set; }
        /// <summary>Buttons of one option group are checked one at a time, by a click.</summary>
        public string OptionGroup { get; set; } = "";

        public Image Image
        {
            get { return image; }
            set { image = value; UpdateViews(); }
        }

        /// <summary>Checking a button of an option group unchecks the other buttons of the group.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value && OptionGroup != "" && Parent != null)
                {
                    foreach (BaseItem sibling in Parent.SubItems)
                    {
                        if (sibling is ButtonItem button && button != this && button.OptionGroup == OptionGroup)
                            button.Checked = false;
                    }
                }
                OnCheckedChanged();
                UpdateViews();
            }
        }

        internal virtual void OnCheckedChanged()
        {
        }

        internal override void OnItemClick()
        {
            if (OptionGroup != "")
                Checked = true;
            base.OnItemClick();
        }

        internal override ToolStripItem NewView(ViewKind kind)
        {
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
            ToolStripItem view;
            if (SubItems.Count > 0)
            {
                ToolStripDropDownButton dropDownButton = new ToolStripDropDownButton();
                dropDownButton.ShowDropDownArrow = ShowSubItems;
                PrepareMenu(dropDownButton.DropDown);
                // The menu is built when it opens, so it shows the items' current state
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
            // Room for the text after the image in small buttons
            if (kind == ViewKind.Small)
                view.Padding = new Padding(0, 0, 4, 0);
            if (kind == ViewKind.Large && ImagePosition == eImagePosition.Top)
            {
                view.TextImageRelation = TextImageRelation.ImageAboveText;
                view.ImageScaling = ToolStripItemImageScaling.None;
            }
            return view;
        }

        /// <summary>Called before the item's menu opens.</summary>
        internal virtual void OnExpanding()
        {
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

    /// <summary>A ribbon tab; checking it shows its panel and unchecks the other tabs.</summary>
    public class RibbonTabItem : ButtonItem
    {
        private RibbonPanel panel;

        public RibbonPanel Panel
        {
            get { return panel; }
            set { panel = value; OnCheckedChanged(); }
        }

        internal override void OnCheckedChanged()
        {
            if (panel != null)
                panel.Visible = Checked;
        }

        internal override void OnItemClick()
        {
            RibbonControl ribbon = panel?.Parent as RibbonControl;
            if (ribbon != null)
            {
                foreach (BaseItem item in ribbon.Items)
                {
                    if (item is RibbonTabItem tab && tab != this)
                        tab.Checked = false;
                }
            }
            Checked = true;
            base.OnItemClick();
        }
    }

    /// <summary>Groups items; in a menu its items follow one another between separators.</summary>
    public class ItemContainer : BaseItem
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eOrientation LayoutOrientation { get; set; }
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public Size MinimumSize { get; set; }
        public int ItemSpacing { get; set; }
    }

    public class LabelItem : BaseItem
    {
        private Font font;

        public eBorderSide BorderSide { get; set; }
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
            // A label heading a menu part (the one with a bottom border) is bold
            if (kind == ViewKind.Menu && BorderSide == eBorderSide.Bottom)
                label.Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
            return label;
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            view.Padding = new Padding(0, PaddingTop, 0, PaddingBottom);
            if (font != null)
                view.Font = font;
        }
    }

    /// <summary>The quick-access toolbar's menu: unchecking a command removes it from the toolbar.</summary>
    public class QatCustomizeItem : BaseItem
    {
        internal override ToolStripItem NewView(ViewKind kind)
        {
            ToolStripDropDownButton button = new ToolStripDropDownButton();
            PrepareMenu(button.DropDown);
            button.DropDownOpening += delegate
            {
                button.DropDownItems.Clear();
                RibbonControl ribbon = RibbonControl.Find(button.Owner);
                if (ribbon == null)
                    return;
                button.DropDownItems.Add(new ToolStripLabel(ribbon.SystemText.QatCustomizeMenuLabel) { Font = new Font(SystemFonts.MenuFont, FontStyle.Bold) });
                foreach (BaseItem item in ribbon.QatFrequentCommands)
                {
                    BaseItem command = item;
                    ToolStripMenuItem entry = new ToolStripMenuItem(command.Text) { Checked = true };
                    entry.Click += delegate { ribbon.QatFrequentCommands.Remove(command); };
                    button.DropDownItems.Add(entry);
                }
            };
            return button;
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            view.DisplayStyle = ToolStripItemDisplayStyle.None;
            view.AutoSize = false;
            view.Width = 14;
            view.Margin = new Padding(4, 1, 0, 2);
        }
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
                if (this.value == value)
                    return;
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
        public float ChunkGradientAngle { get; set; }
        public eMenuVisibility MenuVisibility { get; set; }
        public bool RecentlyUsed { get; set; }

        internal override ToolStripItem NewView(ViewKind kind)
        {
            return new ToolStripProgressBar();
        }
    }
}
