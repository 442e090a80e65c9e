// Stand-in for the commercial DevComponents DotNetBar ribbon library: the docked bar (status
// bar, panel title strips) and the splitter, on Windows Forms controls, coloured by the
// current Office 2007 scheme.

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

        public Bar()
        {
            Items = new SubItemsCollection(null) { Changed = Rebuild };
            strip.Dock = DockStyle.Fill;
            strip.AutoSize = false;
            Controls.Add(strip);
            Office2007Palette.Changed += Palette_Changed;
            Palette_Changed(null, EventArgs.Empty);
        }

        public SubItemsCollection Items { get; }
        public eBarType BarType { get; set; }
        public eDockSide DockSide { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }

        /// <summary>Space in pixels between items.</summary>
        public int ItemSpacing
        {
            get { return strip.Padding.Left; }
            set { strip.Padding = new Padding(value, 0, value, 0); }
        }

        private void Rebuild()
        {
            BaseItem.ReleaseViews(strip.Items);
            foreach (BaseItem item in Items)
            {
                ToolStripItem view = item.CreateView(ViewKind.Small);
                view.Margin = new Padding(ItemSpacing, 1, ItemSpacing, 1);
                strip.Items.Add(view);
            }
        }

        public void BeginInit()
        {
            strip.SuspendLayout();
        }

        public void EndInit()
        {
            strip.ResumeLayout();
        }

        private void Palette_Changed(object sender, EventArgs e)
        {
            strip.ForeColor = Office2007Palette.Current.Text;
            Invalidate(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Office2007Palette.Changed -= Palette_Changed;
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A splitter that resizes its ExpandableControl (docked on the same side) when dragged.
    /// Colours with a scheme part come from the current scheme; the hot colours show while the
    /// mouse is over it.
    /// </summary>
    public class ExpandableSplitter : Control
    {
        private bool hot;
        private Point dragStart;
        private Size startSize;
        private bool dragging;

        public ExpandableSplitter()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Office2007Palette.Changed += Palette_Changed;
        }

        public Control ExpandableControl { get; set; }
        public eSplitterStyle Style { get; set; }
        public Color BackColor2 { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public Color GripDarkColor { get; set; }
        public eColorSchemePart GripDarkColorSchemePart { get; set; }
        public Color GripLightColor { get; set; }
        public eColorSchemePart GripLightColorSchemePart { get; set; }
        public Color HotBackColor { get; set; }
        public eColorSchemePart HotBackColorSchemePart { get; set; }
        public Color HotBackColor2 { get; set; }
        public eColorSchemePart HotBackColor2SchemePart { get; set; }
        public Color HotGripDarkColor { get; set; }
        public eColorSchemePart HotGripDarkColorSchemePart { get; set; }
        public Color HotGripLightColor { get; set; }
        public eColorSchemePart HotGripLightColorSchemePart { get; set; }
        public Color ExpandFillColor { get; set; }
        public eColorSchemePart ExpandFillColorSchemePart { get; set; }
        public Color ExpandLineColor { get; set; }
        public eColorSchemePart ExpandLineColorSchemePart { get; set; }
        public Color HotExpandFillColor { get; set; }
        public eColorSchemePart HotExpandFillColorSchemePart { get; set; }
        public Color HotExpandLineColor { get; set; }
        public eColorSchemePart HotExpandLineColorSchemePart { get; set; }

        private bool Vertical => Dock == DockStyle.Left || Dock == DockStyle.Right;

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            Cursor = Vertical ? Cursors.VSplit : Cursors.HSplit;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ExpandableControl != null)
            {
                dragging = true;
                dragStart = Control.MousePosition;
                startSize = ExpandableControl.Size;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging)
                return;
            Point position = Control.MousePosition;
            int dx = position.X - dragStart.X, dy = position.Y - dragStart.Y;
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

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            hot = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hot = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Office2007Palette palette = Office2007Palette.Current;
            Color back = hot ? palette.Resolve(HotBackColor, HotBackColorSchemePart) : palette.Resolve(BackColor, BackColorSchemePart);
            Color back2 = hot ? palette.Resolve(HotBackColor2, HotBackColor2SchemePart) : palette.Resolve(BackColor2, BackColor2SchemePart);
            Color gripDark = hot ? palette.Resolve(HotGripDarkColor, HotGripDarkColorSchemePart) : palette.Resolve(GripDarkColor, GripDarkColorSchemePart);
            Color gripLight = hot ? palette.Resolve(HotGripLightColor, HotGripLightColorSchemePart) : palette.Resolve(GripLightColor, GripLightColorSchemePart);
            if (Width <= 0 || Height <= 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, back, back2, Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            // A grip of nine dots in the middle
            using (SolidBrush dark = new SolidBrush(gripDark))
            using (SolidBrush light = new SolidBrush(gripLight))
            {
                for (int i = -4; i <= 4; i++)
                {
                    int x = Vertical ? Width / 2 - 1 : Width / 2 + i * 4;
                    int y = Vertical ? Height / 2 + i * 4 : Height / 2 - 1;
                    e.Graphics.FillRectangle(light, x + 1, y + 1, 2, 2);
                    e.Graphics.FillRectangle(dark, x, y, 2, 2);
                }
            }
        }

        private void Palette_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Office2007Palette.Changed -= Palette_Changed;
            base.Dispose(disposing);
        }
    }
}
