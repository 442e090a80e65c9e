// Stand-in for the commercial DevComponents DotNetBar ribbon library: the ribbon (caption row with
// the application button and quick-access toolbar, tab row, tab panel of ribbon bars) on tool strips.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Rendering;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// The ribbon is built here from ordinary tool strips, while the library draws the ribbon
    /// itself. RibbonControl docks a caption strip and a tab strip at the top and brings each added
    /// RibbonPanel to the front. Each RibbonBar is a strip of large buttons with its caption
    /// painted below. Items become strip items again whenever a collection changes and once more
    /// when the handle is created. Office2007RibbonForm adds nothing to Form, unlike the library's
    /// form, which draws an Office-style frame joined to the ribbon.
    /// </summary>
    public class Office2007RibbonForm : Form
    {
    }

    /// <summary>The texts of the ribbon's own menus; the stand-in shows the quick-access add and remove ones.</summary>
    public class RibbonLocalization
    {
        private string qatAddItemText;
        private string qatRemoveItemText;
        private string maximizeRibbonText;
        private string minimizeRibbonText;
        private string qatCustomizeMenuLabel;
        private string qatCustomizeText;
        private string qatDialogAddButton;
        private string qatDialogRemoveButton;
        private string qatDialogOkButton;
        private string qatDialogCancelButton;
        private string qatDialogCaption;
        private string qatDialogCategoriesLabel;
        private string qatDialogPlacementCheckbox;
        private string qatPlaceAboveRibbonText;
        private string qatPlaceBelowRibbonText;

        public string QatAddItemText { get { return qatAddItemText; } set { qatAddItemText = value; } }
        public string QatRemoveItemText { get { return qatRemoveItemText; } set { qatRemoveItemText = value; } }
        // Texts of parts the stand-in does not have: accepted, not shown
        public string MaximizeRibbonText { get { return maximizeRibbonText; } set { maximizeRibbonText = value; } }
        public string MinimizeRibbonText { get { return minimizeRibbonText; } set { minimizeRibbonText = value; } }
        public string QatCustomizeMenuLabel { get { return qatCustomizeMenuLabel; } set { qatCustomizeMenuLabel = value; } }
        public string QatCustomizeText { get { return qatCustomizeText; } set { qatCustomizeText = value; } }
        public string QatDialogAddButton { get { return qatDialogAddButton; } set { qatDialogAddButton = value; } }
        public string QatDialogRemoveButton { get { return qatDialogRemoveButton; } set { qatDialogRemoveButton = value; } }
        public string QatDialogOkButton { get { return qatDialogOkButton; } set { qatDialogOkButton = value; } }
        public string QatDialogCancelButton { get { return qatDialogCancelButton; } set { qatDialogCancelButton = value; } }
        public string QatDialogCaption { get { return qatDialogCaption; } set { qatDialogCaption = value; } }
        public string QatDialogCategoriesLabel { get { return qatDialogCategoriesLabel; } set { qatDialogCategoriesLabel = value; } }
        public string QatDialogPlacementCheckbox { get { return qatDialogPlacementCheckbox; } set { qatDialogPlacementCheckbox = value; } }
        public string QatPlaceAboveRibbonText { get { return qatPlaceAboveRibbonText; } set { qatPlaceAboveRibbonText = value; } }
        public string QatPlaceBelowRibbonText { get { return qatPlaceBelowRibbonText; } set { qatPlaceBelowRibbonText = value; } }
    }

    public class RibbonControl : Control
    {
        private readonly ToolStrip captionStrip = NewStrip();
        private readonly ToolStrip tabStrip = NewStrip();
        private readonly SubItemsCollection items;
        private readonly SubItemsCollection quickToolbarItems;
        private readonly SubItemsCollection qatFrequentCommands;
        private readonly RibbonLocalization systemText = new RibbonLocalization();
        private bool captionVisible;
        private bool enableQatPlacement;
        private Font keyTipsFont;
        private eDotNetBarStyle style;
        private int tabGroupHeight;

        public RibbonControl()
        {
            items = new SubItemsCollection(null) { Changed = RebuildTabs };
            quickToolbarItems = new SubItemsCollection(null) { Changed = RebuildCaption };
            qatFrequentCommands = new SubItemsCollection(null) { Changed = RebuildCaption };
            // Docked top in reverse order: the caption row above the tab row
            Controls.Add(tabStrip);
            Controls.Add(captionStrip);
            tabStrip.Padding = new Padding(0, 0, 8, 0);
            captionStrip.Paint += CaptionStrip_Paint;
            AttachQatMenu(captionStrip);
            AttachQatMenu(tabStrip);
            Office2007Palette.Follow(this, ApplyPalette);
        }

        /// <summary>The tab row: tabs, then the other items (Far ones at the right).</summary>
        public SubItemsCollection Items { get { return items; } }
        /// <summary>The caption row: application button, then the quick-access toolbar.</summary>
        public SubItemsCollection QuickToolbarItems { get { return quickToolbarItems; } }
        public SubItemsCollection QatFrequentCommands { get { return qatFrequentCommands; } }
        public RibbonLocalization SystemText { get { return systemText; } }
        /// <summary>True shows the form's title in the caption row.</summary>
        public bool CaptionVisible { get { return captionVisible; } set { captionVisible = value; } }
        // Accepted, no effect here
        public bool EnableQatPlacement { get { return enableQatPlacement; } set { enableQatPlacement = value; } }
        /// <summary>
        /// Stored only: no key tips are shown here, while the library's ribbon draws its key tips
        /// in this font.
        /// </summary>
        public Font KeyTipsFont { get { return keyTipsFont; } set { keyTipsFont = value; } }
        /// <summary>
        /// Stored only: the library's ribbon changes its look by this style, while here the look
        /// follows Office2007ColorTable alone.
        /// </summary>
        public eDotNetBarStyle Style { get { return style; } set { style = value; } }
        public int TabGroupHeight { get { return tabGroupHeight; } set { tabGroupHeight = value; } }

        /// <summary>The colour scheme of the ribbon, bars and splitters.</summary>
        public eOffice2007ColorScheme Office2007ColorTable
        {
            get { return Office2007Palette.Scheme; }
            set { Office2007Palette.Scheme = value; }
        }

        /// <summary>The names of the quick-access toolbar's commands; setting it replaces them.</summary>
        public string QatLayout
        {
            get
            {
                List<string> names = new List<string>();
                foreach (BaseItem item in QatFrequentCommands)
                    names.Add(item.Name);
                return string.Join(",", names.ToArray());
            }
            set
            {
                QatFrequentCommands.Clear();
                List<BaseItem> allItems = AllItems();
                foreach (string name in value.Split(','))
                {
                    BaseItem item = null;
                    foreach (BaseItem candidate in allItems)
                    {
                        if (candidate.Name == name && candidate.CanCustomize)
                        {
                            item = candidate;
                            break;
                        }
                    }
                    if (item != null && !QatFrequentCommands.Contains(item))
                        QatFrequentCommands.Add(item);
                }
            }
        }

        private void ApplyPalette()
        {
            BackColor = Office2007Palette.Current.Back;
            captionStrip.ForeColor = tabStrip.ForeColor = Office2007Palette.Current.Text;
        }

        internal static ToolStrip NewStrip()
        {
            return new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Renderer = Office2007Palette.Renderer, ShowItemToolTips = true, CanOverflow = false };
        }

        /// <summary>
        /// A right-click on a ribbon command offers to add it to the quick-access toolbar, on a
        /// quick-access command to remove it.
        /// </summary>
        internal static void AttachQatMenu(ToolStrip strip)
        {
            strip.MouseUp += strip_MouseUp;
        }

        private static void strip_MouseUp(object sender, MouseEventArgs e)
        {
            ToolStrip strip = (ToolStrip)sender;
            Control control = strip;
            while (control != null && !(control is RibbonControl))
                control = control.Parent;
            RibbonControl ribbon = (RibbonControl)control;
            ToolStripItem view = strip.GetItemAt(e.Location);
            BaseItem item = null;
            if (view != null)
                item = view.Tag as BaseItem;
            if (e.Button != MouseButtons.Right || ribbon == null || item == null || !item.CanCustomize || item is RibbonTabItem || item is QatCustomizeItem)
                return;
            ContextMenuStrip menu = new ContextMenuStrip();
            BaseItem.PrepareMenu(menu);
            ToolStripItem menuItem;
            if (strip == ribbon.captionStrip)
                menuItem = menu.Items.Add(ribbon.SystemText.QatRemoveItemText, null, ribbon.qatRemoveMenuItem_Click);
            else
            {
                menuItem = menu.Items.Add(ribbon.SystemText.QatAddItemText, null, ribbon.qatAddMenuItem_Click);
                menuItem.Enabled = !ribbon.QatFrequentCommands.Contains(item);
            }
            menuItem.Tag = item;
            menu.Show(strip, e.Location);
        }

        private void qatRemoveMenuItem_Click(object sender, EventArgs e)
        {
            QatFrequentCommands.Remove((BaseItem)((ToolStripItem)sender).Tag);
        }

        private void qatAddMenuItem_Click(object sender, EventArgs e)
        {
            QatFrequentCommands.Add((BaseItem)((ToolStripItem)sender).Tag);
        }

        /// <summary>Every item of the ribbon: rows, menus and the tab panels' ribbon bars.</summary>
        private List<BaseItem> AllItems()
        {
            List<BaseItem> allItems = new List<BaseItem>();
            Stack<BaseItem> stack = new Stack<BaseItem>();
            foreach (BaseItem item in Items)
                stack.Push(item);
            foreach (BaseItem item in QuickToolbarItems)
                stack.Push(item);
            while (stack.Count > 0)
            {
                BaseItem item = stack.Pop();
                allItems.Add(item);
                foreach (BaseItem subItem in item.SubItems)
                    stack.Push(subItem);
                RibbonTabItem tab = item as RibbonTabItem;
                if (tab != null && tab.Panel != null)
                {
                    foreach (Control panelControl in tab.Panel.Controls)
                    {
                        RibbonBar bar = panelControl as RibbonBar;
                        if (bar == null)
                            continue;
                        foreach (BaseItem barItem in bar.Items)
                            stack.Push(barItem);
                    }
                }
            }
            return allItems;
        }

        private void RebuildTabs()
        {
            BaseItem.ReleaseViews(tabStrip.Items);
            List<ToolStripItem> far = new List<ToolStripItem>();
            foreach (BaseItem item in Items)
            {
                ToolStripItem view = item.CreateView(ViewKind.Small);
                if (item is RibbonTabItem)
                    view.Font = new Font(tabStrip.Font, FontStyle.Bold);
                if (far.Count > 0 || item.ItemAlignment == eItemAlignment.Far)
                    far.Add(view);
                else
                    tabStrip.Items.Add(view);
            }
            // Right-aligned items are placed from the right edge inwards
            for (int i = far.Count - 1; i >= 0; i--)
            {
                far[i].Alignment = ToolStripItemAlignment.Right;
                tabStrip.Items.Add(far[i]);
            }
        }

        private void RebuildCaption()
        {
            BaseItem.ReleaseViews(captionStrip.Items);
            foreach (BaseItem item in QuickToolbarItems)
            {
                if (item is QatCustomizeItem)
                {
                    foreach (BaseItem command in QatFrequentCommands)
                        captionStrip.Items.Add(command.CreateView(ViewKind.Small));
                }
                captionStrip.Items.Add(item.CreateView(ViewKind.Small));
            }
        }

        /// <summary>A tab panel fills the space below the two rows.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is RibbonPanel)
                e.Control.BringToFront();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Sub-items added after the items change how the items show
            RebuildTabs();
            RebuildCaption();
            FindForm().TextChanged += form_TextChanged;
        }

        private void form_TextChanged(object sender, EventArgs e)
        {
            captionStrip.Invalidate();
        }

        private void CaptionStrip_Paint(object sender, PaintEventArgs e)
        {
            if (CaptionVisible)
                TextRenderer.DrawText(e.Graphics, FindForm().Text, captionStrip.Font, captionStrip.ClientRectangle, Office2007Palette.Current.Text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>The panel of a ribbon tab; it holds the tab's ribbon bars.</summary>
    public class RibbonPanel : Panel
    {
        private eDotNetBarStyle colorSchemeStyle;

        public RibbonPanel()
        {
            Office2007Palette.Follow(this, ApplyPalette);
        }

        public eDotNetBarStyle ColorSchemeStyle { get { return colorSchemeStyle; } set { colorSchemeStyle = value; } }

        private void ApplyPalette()
        {
            BackColor = Office2007Palette.Current.Back;
        }
    }

    /// <summary>A group of large ribbon buttons with its caption (Text) below them.</summary>
    public class RibbonBar : Control
    {
        private const int CaptionHeight = 17;
        private readonly ToolStrip strip = RibbonControl.NewStrip();
        private readonly SubItemsCollection items;
        private bool autoOverflowEnabled;
        private string licenseKey;
        private eDotNetBarStyle style;

        public RibbonBar()
        {
            items = new SubItemsCollection(null) { Changed = Rebuild };
            strip.Dock = DockStyle.Fill;
            strip.AutoSize = false;
            Controls.Add(strip);
            RibbonControl.AttachQatMenu(strip);
            Office2007Palette.Follow(this, ApplyPalette);
        }

        public SubItemsCollection Items { get { return items; } }
        // Accepted, no effect here
        public bool AutoOverflowEnabled { get { return autoOverflowEnabled; } set { autoOverflowEnabled = value; } }
        public string LicenseKey { get { return licenseKey; } set { licenseKey = value; } }
        /// <summary>
        /// Stored only, as with the ribbon's Style: the bar's colours here come from the current
        /// scheme alone.
        /// </summary>
        public eDotNetBarStyle Style { get { return style; } set { style = value; } }

        /// <summary>The buttons use the space above the caption, inside the border.</summary>
        public override Rectangle DisplayRectangle
        {
            get { return new Rectangle(1, 1, Width - 2, Height - CaptionHeight - 1); }
        }

        private void ApplyPalette()
        {
            BackColor = Office2007Palette.Current.Light;
            strip.ForeColor = Office2007Palette.Current.Text;
        }

        /// <summary>Shows the items, and makes the bar as wide as they and the caption need.</summary>
        private void Rebuild()
        {
            BaseItem.ReleaseViews(strip.Items);
            foreach (BaseItem item in Items)
                strip.Items.Add(item.CreateView(ViewKind.Large));
            Width = Math.Max(strip.GetPreferredSize(Size.Empty).Width + 2, TextRenderer.MeasureText(Text, Font).Width + 12);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Rebuild();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Office2007Palette palette = Office2007Palette.Current;
            Rectangle caption = new Rectangle(0, Height - CaptionHeight, Width, CaptionHeight);
            using (SolidBrush brush = new SolidBrush(palette.Caption))
                e.Graphics.FillRectangle(brush, caption);
            TextRenderer.DrawText(e.Graphics, Text, Font, caption, palette.Text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            using (Pen pen = new Pen(palette.Border))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }
}
