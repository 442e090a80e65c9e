// Stand-in for the commercial DevComponents DotNetBar ribbon library: the ribbon (caption row with
// the application button and quick-access toolbar, tab row, tab panel of ribbon bars) on tool strips.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Rendering;

namespace DevComponents.DotNetBar
{
    public class Office2007RibbonForm : Form
    {
    }

    /// <summary>The texts of the ribbon's own menus; the stand-in shows the quick-access add and remove ones.</summary>
    public class RibbonLocalization
    {
        public string QatAddItemText { get; set; } = "Add to Quick Access Toolbar";
        public string QatRemoveItemText { get; set; } = "Remove from Quick Access Toolbar";
        // Texts of parts the stand-in does not have: accepted, not shown
        public string MaximizeRibbonText { get; set; }
        public string MinimizeRibbonText { get; set; }
        public string QatCustomizeMenuLabel { get; set; }
        public string QatCustomizeText { get; set; }
        public string QatDialogAddButton { get; set; }
        public string QatDialogRemoveButton { get; set; }
        public string QatDialogOkButton { get; set; }
        public string QatDialogCancelButton { get; set; }
        public string QatDialogCaption { get; set; }
        public string QatDialogCategoriesLabel { get; set; }
        public string QatDialogPlacementCheckbox { get; set; }
        public string QatPlaceAboveRibbonText { get; set; }
        public string QatPlaceBelowRibbonText { get; set; }
    }

    public class RibbonControl : Control
    {
        private readonly ToolStrip captionStrip = NewStrip();
        private readonly ToolStrip tabStrip = NewStrip();

        public RibbonControl()
        {
            Items = new SubItemsCollection(null) { Changed = RebuildTabs };
            QuickToolbarItems = new SubItemsCollection(null) { Changed = RebuildCaption };
            QatFrequentCommands = new SubItemsCollection(null) { Changed = RebuildCaption };
            // Docked top in reverse order: the caption row above the tab row
            Controls.Add(tabStrip);
            Controls.Add(captionStrip);
            tabStrip.Padding = new Padding(0, 0, 8, 0);
            captionStrip.Paint += CaptionStrip_Paint;
            AttachQatMenu(captionStrip);
            AttachQatMenu(tabStrip);
            Office2007Palette.Follow(this, () =>
            {
                BackColor = Office2007Palette.Current.Back;
                captionStrip.ForeColor = tabStrip.ForeColor = Office2007Palette.Current.Text;
            });
        }

        /// <summary>The tab row: tabs, then the other items (Far ones at the right).</summary>
        public SubItemsCollection Items { get; }
        /// <summary>The caption row: application button, then the quick-access toolbar.</summary>
        public SubItemsCollection QuickToolbarItems { get; }
        public SubItemsCollection QatFrequentCommands { get; }
        public RibbonLocalization SystemText { get; } = new RibbonLocalization();
        /// <summary>True shows the form's title in the caption row.</summary>
        public bool CaptionVisible { get; set; }
        // Accepted, no effect here
        public bool EnableQatPlacement { get; set; }
        public Font KeyTipsFont { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public int TabGroupHeight { get; set; }

        /// <summary>The colour scheme of the ribbon, bars and splitters.</summary>
        public eOffice2007ColorScheme Office2007ColorTable
        {
            get { return Office2007Palette.Scheme; }
            set { Office2007Palette.Scheme = value; }
        }

        /// <summary>The names of the quick-access toolbar's commands; setting it replaces them.</summary>
        public string QatLayout
        {
            get { return string.Join(",", QatFrequentCommands.Select(item => item.Name)); }
            set
            {
                QatFrequentCommands.Clear();
                foreach (string name in value.Split(','))
                {
                    BaseItem item = AllItems().FirstOrDefault(i => i.Name == name && i.CanCustomize);
                    if (item != null && !QatFrequentCommands.Contains(item))
                        QatFrequentCommands.Add(item);
                }
            }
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
            strip.MouseUp += (sender, e) =>
            {
                Control control = strip;
                while (control != null && !(control is RibbonControl))
                    control = control.Parent;
                RibbonControl ribbon = (RibbonControl)control;
                BaseItem item = strip.GetItemAt(e.Location)?.Tag as BaseItem;
                if (e.Button != MouseButtons.Right || ribbon == null || item == null || !item.CanCustomize || item is RibbonTabItem || item is QatCustomizeItem)
                    return;
                ContextMenuStrip menu = new ContextMenuStrip();
                BaseItem.PrepareMenu(menu);
                if (strip == ribbon.captionStrip)
                    menu.Items.Add(ribbon.SystemText.QatRemoveItemText, null, delegate { ribbon.QatFrequentCommands.Remove(item); });
                else
                    menu.Items.Add(ribbon.SystemText.QatAddItemText, null, delegate { ribbon.QatFrequentCommands.Add(item); }).Enabled = !ribbon.QatFrequentCommands.Contains(item);
                menu.Show(strip, e.Location);
            };
        }

        /// <summary>Every item of the ribbon: rows, menus and the tab panels' ribbon bars.</summary>
        private IEnumerable<BaseItem> AllItems()
        {
            Stack<BaseItem> stack = new Stack<BaseItem>(Items.Concat(QuickToolbarItems));
            while (stack.Count > 0)
            {
                BaseItem item = stack.Pop();
                yield return item;
                foreach (BaseItem subItem in item.SubItems)
                    stack.Push(subItem);
                if (item is RibbonTabItem tab && tab.Panel != null)
                {
                    foreach (RibbonBar bar in tab.Panel.Controls.OfType<RibbonBar>())
                        foreach (BaseItem barItem in bar.Items)
                            stack.Push(barItem);
                }
            }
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
            FindForm().TextChanged += delegate { captionStrip.Invalidate(); };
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
        public RibbonPanel()
        {
            Office2007Palette.Follow(this, () => BackColor = Office2007Palette.Current.Back);
        }

        public eDotNetBarStyle ColorSchemeStyle { get; set; }
    }

    /// <summary>A group of large ribbon buttons with its caption (Text) below them.</summary>
    public class RibbonBar : Control
    {
        private const int CaptionHeight = 17;
        private readonly ToolStrip strip = RibbonControl.NewStrip();

        public RibbonBar()
        {
            Items = new SubItemsCollection(null) { Changed = Rebuild };
            strip.Dock = DockStyle.Fill;
            strip.AutoSize = false;
            Controls.Add(strip);
            RibbonControl.AttachQatMenu(strip);
            Office2007Palette.Follow(this, () =>
            {
                BackColor = Office2007Palette.Current.Light;
                strip.ForeColor = Office2007Palette.Current.Text;
            });
        }

        public SubItemsCollection Items { get; }
        // Accepted, no effect here
        public bool AutoOverflowEnabled { get; set; }
        public string LicenseKey { get; set; }
        public eDotNetBarStyle Style { get; set; }

        /// <summary>The buttons use the space above the caption, inside the border.</summary>
        public override Rectangle DisplayRectangle => new Rectangle(1, 1, Width - 2, Height - CaptionHeight - 1);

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
