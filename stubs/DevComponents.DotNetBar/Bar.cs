// Stand-in for the commercial DevComponents DotNetBar ribbon library: the docked bar (status bar,
// panel title strips) and the splitter, coloured by the current Office 2007 scheme.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A docked strip showing its items (labels, slider, progress bar).</summary>
    public class Bar : Control, ISupportInitialize
    {
        private readonly ToolStrip strip = RibbonControl.NewStrip();
        private readonly SubItemsCollection items;
        private eBarType barType;
        private eDockSide dockSide;
        private eGrabHandleStyle grabHandleStyle;
        private bool stretch;
        private eDotNetBarStyle style;

        public Bar()
        {
            items = new SubItemsCollection(null) { Changed = Rebuild };
            strip.Dock = DockStyle.Fill;
            strip.AutoSize = false;
            Controls.Add(strip);
            Office2007Palette.Follow(this, ApplyPalette);
        }

        public SubItemsCollection Items { get { return items; } }
        // Accepted, no effect here
        public eBarType BarType { get { return barType; } set { barType = value; } }
        public eDockSide DockSide { get { return dockSide; } set { dockSide = value; } }
        public eGrabHandleStyle GrabHandleStyle { get { return grabHandleStyle; } set { grabHandleStyle = value; } }
        public bool Stretch { get { return stretch; } set { stretch = value; } }
        public eDotNetBarStyle Style { get { return style; } set { style = value; } }

        /// <summary>Space in pixels at both ends of the bar.</summary>
        public int ItemSpacing
        {
            get { return strip.Padding.Left; }
            // In DotNetBar, ItemSpacing is the space between items. This stub sets only the
            // padding at the two ends of the strip.
            set { strip.Padding = new Padding(value, 0, value, 0); }
        }

        private void ApplyPalette()
        {
            strip.ForeColor = Office2007Palette.Current.Text;
        }

        private void Rebuild()
        {
            BaseItem.ReleaseViews(strip.Items);
            foreach (BaseItem item in Items)
                strip.Items.Add(item.CreateView(ViewKind.Small));
        }

        public void BeginInit()
        {
            strip.SuspendLayout();
        }

        public void EndInit()
        {
            strip.ResumeLayout();
        }
    }

    /// <summary>A splitter that resizes its ExpandableControl (docked on the same side) when dragged.</summary>
    public class ExpandableSplitter : Control
    {
        private Point dragStart;
        private Size startSize;
        private bool dragging;
        private Control expandableControl;
        private eSplitterStyle style;
        private Color backColor2;
        private eColorSchemePart backColorSchemePart;
        private eColorSchemePart backColor2SchemePart;
        private Color gripDarkColor;
        private eColorSchemePart gripDarkColorSchemePart;
        private Color gripLightColor;
        private eColorSchemePart gripLightColorSchemePart;
        private Color hotBackColor;
        private eColorSchemePart hotBackColorSchemePart;
        private Color hotBackColor2;
        private eColorSchemePart hotBackColor2SchemePart;
        private Color hotGripDarkColor;
        private eColorSchemePart hotGripDarkColorSchemePart;
        private Color hotGripLightColor;
        private eColorSchemePart hotGripLightColorSchemePart;
        private Color expandFillColor;
        private eColorSchemePart expandFillColorSchemePart;
        private Color expandLineColor;
        private eColorSchemePart expandLineColorSchemePart;
        private Color hotExpandFillColor;
        private eColorSchemePart hotExpandFillColorSchemePart;
        private Color hotExpandLineColor;
        private eColorSchemePart hotExpandLineColorSchemePart;

        public ExpandableSplitter()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Office2007Palette.Follow(this, Invalidate);
        }

        public Control ExpandableControl { get { return expandableControl; } set { expandableControl = value; } }
        // Colours of the commercial splitter: accepted; the stand-in takes its colours from the scheme
        public eSplitterStyle Style { get { return style; } set { style = value; } }
        public Color BackColor2 { get { return backColor2; } set { backColor2 = value; } }
        public eColorSchemePart BackColorSchemePart { get { return backColorSchemePart; } set { backColorSchemePart = value; } }
        public eColorSchemePart BackColor2SchemePart { get { return backColor2SchemePart; } set { backColor2SchemePart = value; } }
        public Color GripDarkColor { get { return gripDarkColor; } set { gripDarkColor = value; } }
        public eColorSchemePart GripDarkColorSchemePart { get { return gripDarkColorSchemePart; } set { gripDarkColorSchemePart = value; } }
        public Color GripLightColor { get { return gripLightColor; } set { gripLightColor = value; } }
        public eColorSchemePart GripLightColorSchemePart { get { return gripLightColorSchemePart; } set { gripLightColorSchemePart = value; } }
        public Color HotBackColor { get { return hotBackColor; } set { hotBackColor = value; } }
        public eColorSchemePart HotBackColorSchemePart { get { return hotBackColorSchemePart; } set { hotBackColorSchemePart = value; } }
        public Color HotBackColor2 { get { return hotBackColor2; } set { hotBackColor2 = value; } }
        public eColorSchemePart HotBackColor2SchemePart { get { return hotBackColor2SchemePart; } set { hotBackColor2SchemePart = value; } }
        public Color HotGripDarkColor { get { return hotGripDarkColor; } set { hotGripDarkColor = value; } }
        public eColorSchemePart HotGripDarkColorSchemePart { get { return hotGripDarkColorSchemePart; } set { hotGripDarkColorSchemePart = value; } }
        public Color HotGripLightColor { get { return hotGripLightColor; } set { hotGripLightColor = value; } }
        public eColorSchemePart HotGripLightColorSchemePart { get { return hotGripLightColorSchemePart; } set { hotGripLightColorSchemePart = value; } }
        public Color ExpandFillColor { get { return expandFillColor; } set { expandFillColor = value; } }
        public eColorSchemePart ExpandFillColorSchemePart { get { return expandFillColorSchemePart; } set { expandFillColorSchemePart = value; } }
        public Color ExpandLineColor { get { return expandLineColor; } set { expandLineColor = value; } }
        public eColorSchemePart ExpandLineColorSchemePart { get { return expandLineColorSchemePart; } set { expandLineColorSchemePart = value; } }
        public Color HotExpandFillColor { get { return hotExpandFillColor; } set { hotExpandFillColor = value; } }
        public eColorSchemePart HotExpandFillColorSchemePart { get { return hotExpandFillColorSchemePart; } set { hotExpandFillColorSchemePart = value; } }
        public Color HotExpandLineColor { get { return hotExpandLineColor; } set { hotExpandLineColor = value; } }
        public eColorSchemePart HotExpandLineColorSchemePart { get { return hotExpandLineColorSchemePart; } set { hotExpandLineColorSchemePart = value; } }

        private bool Vertical
        {
            get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            Cursor = Vertical ? Cursors.VSplit : Cursors.HSplit;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragging = e.Button == MouseButtons.Left;
            dragStart = MousePosition;
            startSize = ExpandableControl.Size;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging)
                return;
            int dx = MousePosition.X - dragStart.X, dy = MousePosition.Y - dragStart.Y;
            // The control grows away from the side it is docked to
            switch (Dock)
            {
                case DockStyle.Left: ExpandableControl.Width = Math.Max(0, startSize.Width + dx); break;
                case DockStyle.Right: ExpandableControl.Width = Math.Max(0, startSize.Width - dx); break;
                case DockStyle.Top: ExpandableControl.Height = Math.Max(0, startSize.Height + dy); break;
                case DockStyle.Bottom: ExpandableControl.Height = Math.Max(0, startSize.Height - dy); break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        /// <summary>A gradient from the scheme's background to its border, with a grip of nine dots in the middle.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Office2007Palette palette = Office2007Palette.Current;
            if (Width <= 0 || Height <= 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, palette.Back, palette.Border, Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (SolidBrush dark = new SolidBrush(palette.Text))
            {
                for (int i = -4; i <= 4; i++)
                    e.Graphics.FillRectangle(dark, Vertical ? Width / 2 - 1 : Width / 2 + i * 4, Vertical ? Height / 2 + i * 4 : Height / 2 - 1, 2, 2);
            }
        }
    }
}
