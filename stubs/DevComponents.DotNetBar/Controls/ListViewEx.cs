// Stand-in for the commercial DevComponents DotNetBar ribbon library: its list view, a Windows
// Forms ListView drawing its rows itself; each cell is drawn, then DrawSubItem lets the owner draw over it.

using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class ListViewEx : ListView
    {
        private readonly ElementStyle border = new ElementStyle();

        public ListViewEx()
        {
            OwnerDraw = true;
        }

        public ElementStyle Border { get { return border; } }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            Rectangle bounds = e.Bounds;
            // The first cell's bounds span the whole row
            if (e.ColumnIndex == 0)
                bounds.Width = Columns[0].Width;
            bool selected = e.Item.Selected && (FullRowSelect || e.ColumnIndex == 0) && (Focused || !HideSelection);
            using (SolidBrush brush = new SolidBrush(selected ? (Focused ? SystemColors.Highlight : SystemColors.Control) : BackColor))
                e.Graphics.FillRectangle(brush, bounds);
            if (e.ColumnIndex == 0 && SmallImageList != null && e.Item.ImageIndex >= 0)
            {
                Size size = SmallImageList.ImageSize;
                e.Graphics.DrawImage(SmallImageList.Images[e.Item.ImageIndex], bounds.Left + 2, bounds.Top + (bounds.Height - size.Height) / 2, size.Width, size.Height);
                bounds.X += size.Width + 4;
                bounds.Width -= size.Width + 4;
            }
            TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, bounds, selected && Focused ? SystemColors.HighlightText : ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            base.OnDrawSubItem(e);
        }
    }
}
