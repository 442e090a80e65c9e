// Stand-in for the commercial DevComponents DotNetBar ribbon library: the Office 2007 colour
// schemes the ribbon offers.

namespace DevComponents.DotNetBar.Rendering
{
    public enum eOffice2007ColorScheme { Blue, Black, Silver }
}
