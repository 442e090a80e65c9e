// Stand-in for the commercial DevComponents DotNetBar ribbon library: its styled message box,
// here the plain Windows Forms one.

using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
