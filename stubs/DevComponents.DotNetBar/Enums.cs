// Stand-in for the commercial DevComponents DotNetBar ribbon library: the enumerations the MMO
// main window's designer sets, with the members it names.

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { Office2007 }

    public enum eImagePosition { Left, Top }

    public enum eButtonStyle { Default, ImageAndText }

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

    public enum eColorSchemePart { None, ItemText, BarBackground, PanelBorder, PanelBackground, ItemPressedBackground, ItemPressedBackground2 }

    public enum eSplitterStyle { Office2007 }
}
