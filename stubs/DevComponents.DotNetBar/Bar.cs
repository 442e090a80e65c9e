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

        public Bar()
        {
            Items = new SubItemsCollection(null) { Changed = Rebuild };
            strip.Dock = DockStyle.Fill;
            strip.AutoSize = false;
            Controls.Add(strip);
            Office2007Palette.Follow(this, () => strip.ForeColor = Office2007Palette.Current.Text);
        }

        public SubItemsCollection Items { get; }
        // Accepted, no effect here
        public eBarType BarType { get; set; }
        public eDockSide DockSide { get; set; }
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }

        /// <summary>Space in pixels at both ends of the bar.</summary>
        public int ItemSpacing
        {
            get { return strip.Padding.Left; }
            set { strip.Padding = new Padding(value, 0, value, 0); }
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

        public ExpandableSplitter()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Office2007Palette.Follow(this, Invalidate);
        }

        public Control ExpandableControl { get; set; }
        // Colours of the commercial splitter: accepted; the stand-in takes its colours from the scheme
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
