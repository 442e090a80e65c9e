// Stand-in for the commercial DevComponents DotNetBar ribbon library: its list view, a Windows
// Forms ListView that draws its rows itself. Each cell's own content (background, selection,
// the first column's icon, text) is drawn first, then DrawSubItem is raised so the owner can
// draw over it.

using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class ListViewEx : ListView
    {
        public ListViewEx()
        {
            OwnerDraw = true;
        }

        public ElementStyle Border { get; } = new ElementStyle();

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // In the details view the cells are drawn one by one in OnDrawSubItem
            e.DrawDefault = View != View.Details;
            base.OnDrawItem(e);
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
            Rectangle textBounds = bounds;
            if (e.ColumnIndex == 0 && SmallImageList != null && e.Item.ImageIndex >= 0 && e.Item.ImageIndex < SmallImageList.Images.Count)
            {
                Size imageSize = SmallImageList.ImageSize;
                e.Graphics.DrawImage(SmallImageList.Images[e.Item.ImageIndex], bounds.Left + 2, bounds.Top + (bounds.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                textBounds.X += imageSize.Width + 4;
                textBounds.Width -= imageSize.Width + 4;
            }
            Color textColor = selected && Focused ? SystemColors.HighlightText : ForeColor;
            TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, textBounds, textColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            base.OnDrawSubItem(e);
        }
    }
}
