// Stand-in for the commercial DevComponents DotNetBar ribbon library: the enumerations the MMO
// main window's designer sets, with the members it names.

namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle { Office2007 }

    public enum eImagePosition { Left, Top }

    public enum eButtonStyle { ImageAndText }

    public enum eItemAlignment { Near, Far }

    public enum eHotTrackingStyle { Image }

    public enum eOrientation { Vertical }

    public enum eHorizontalItemsAlignment { Right }

    public enum eBorderSide { None, Bottom }

    public enum eBorderType { Etched }

    public enum eButtonColor { OrangeWithBackground }

    public enum eBarType { StatusBar }

    public enum eGrabHandleStyle { ResizeHandle }

    public enum eMenuVisibility { VisibleAlways }

    public enum eDockSide { Left, Right }

    public enum eColorSchemePart { ItemText, BarBackground, PanelBorder, PanelBackground, ItemPressedBackground, ItemPressedBackground2 }

    public enum eSplitterStyle { Office2007 }
}
