// Stand-in for the commercial DevComponents DotNetBar ribbon library: the enumerations the
// MMO main window's designer sets. Only the members the designer names (and the defaults)
// exist; most only describe the look of the commercial controls and are kept as given.

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { Office2007 }

    /// <summary>Where a button's image sits; Top makes a large ribbon button.</summary>
    public enum eImagePosition { Left, Top }

    /// <summary>ImageAndText shows the image next to the text in menus.</summary>
    public enum eButtonStyle { Default, ImageAndText }

    /// <summary>Far puts an item at the right end of its strip.</summary>
    public enum eItemAlignment { Near, Far }

    public enum eHotTrackingStyle { Default, Image }

    public enum eOrientation { Horizontal, Vertical }

    public enum eHorizontalItemsAlignment { Left, Right }

    public enum eBorderSide { None, Bottom }

    public enum eBorderType { None, Etched }

    public enum eButtonColor { Default, OrangeWithBackground }

    public enum eBarType { Toolbar, StatusBar }

    public enum eGrabHandleStyle { None, ResizeHandle }

    public enum eMenuVisibility { VisibleAlways }

    public enum eDockSide { None, Left, Right }

    /// <summary>The part of the colour table a splitter colour is taken from.</summary>
    public enum eColorSchemePart
    {
        None, ItemText, BarBackground, PanelBorder, PanelBackground, ItemPressedBackground, ItemPressedBackground2
    }

    public enum eSplitterStyle { Office2007 }
}
