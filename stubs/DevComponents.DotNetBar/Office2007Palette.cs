// Stand-in for the commercial DevComponents DotNetBar ribbon library: the Office 2007 colour
// schemes. One scheme is current for the whole program (as the commercial library's global
// renderer is); the ribbon, bars and splitters take their colours from it and repaint when
// it changes.

using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Rendering;

namespace DevComponents.DotNetBar
{
    internal sealed class Office2007Palette
    {
        /// <summary>Background of the ribbon and its panels.</summary>
        public Color Back;
        /// <summary>Top and bottom of the strip gradient.</summary>
        public Color Light, Dark;
        public Color Border;
        public Color Text;
        /// <summary>Band behind a ribbon bar's caption.</summary>
        public Color Caption;
        /// <summary>Background of a checked button (the selected tab).</summary>
        public Color Checked;

        private static readonly Office2007Palette blue = new Office2007Palette
        {
            Back = Color.FromArgb(191, 219, 255), Light = Color.FromArgb(227, 239, 255), Dark = Color.FromArgb(175, 210, 255),
            Border = Color.FromArgb(101, 147, 207), Text = Color.FromArgb(21, 66, 139), Caption = Color.FromArgb(194, 217, 240),
            Checked = Color.FromArgb(255, 226, 160),
        };
        private static readonly Office2007Palette black = new Office2007Palette
        {
            Back = Color.FromArgb(83, 83, 83), Light = Color.FromArgb(120, 120, 120), Dark = Color.FromArgb(60, 60, 60),
            Border = Color.FromArgb(30, 30, 30), Text = Color.White, Caption = Color.FromArgb(50, 50, 50),
            Checked = Color.FromArgb(140, 140, 140),
        };
        private static readonly Office2007Palette silver = new Office2007Palette
        {
            Back = Color.FromArgb(208, 212, 221), Light = Color.FromArgb(243, 244, 246), Dark = Color.FromArgb(200, 204, 213),
            Border = Color.FromArgb(140, 148, 162), Text = Color.FromArgb(76, 83, 92), Caption = Color.FromArgb(188, 193, 203),
            Checked = Color.FromArgb(255, 226, 160),
        };

        /// <summary>Hot (mouse over) and pressed colours, the same in every scheme.</summary>
        public static readonly Color Hot = Color.FromArgb(255, 215, 100), Pressed = Color.FromArgb(252, 151, 61), Pressed2 = Color.FromArgb(255, 184, 94);

        private static eOffice2007ColorScheme scheme = eOffice2007ColorScheme.Blue;

        public static Office2007Palette Current { get; private set; } = blue;

        /// <summary>Renders strips and menus in the current scheme.</summary>
        public static readonly ToolStripRenderer Renderer = new ToolStripProfessionalRenderer(new PaletteColorTable()) { RoundedEdges = false };

        /// <summary>Raised after the current scheme changed.</summary>
        public static event EventHandler Changed;

        public static eOffice2007ColorScheme Scheme
        {
            get { return scheme; }
            set
            {
                scheme = value;
                Current = value == eOffice2007ColorScheme.Black ? black : value == eOffice2007ColorScheme.Silver ? silver : blue;
                Changed?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>The colour a scheme part stands for, or the given colour without a part.</summary>
        public Color Resolve(Color color, eColorSchemePart part)
        {
            switch (part)
            {
                case eColorSchemePart.ItemText: return Text;
                case eColorSchemePart.BarBackground: return Light;
                case eColorSchemePart.PanelBorder: return Border;
                case eColorSchemePart.PanelBackground: return Back;
                case eColorSchemePart.ItemPressedBackground: return Pressed;
                case eColorSchemePart.ItemPressedBackground2: return Pressed2;
                default: return color;
            }
        }

        /// <summary>The Windows Forms colour table read by the strip renderer.</summary>
        private sealed class PaletteColorTable : ProfessionalColorTable
        {
            private static readonly Color menuBack = Color.FromArgb(250, 250, 250), menuMargin = Color.FromArgb(233, 238, 238);

            public override Color ToolStripGradientBegin => Current.Light;
            public override Color ToolStripGradientMiddle => Current.Light;
            public override Color ToolStripGradientEnd => Current.Dark;
            public override Color ToolStripBorder => Current.Border;
            public override Color StatusStripGradientBegin => Current.Light;
            public override Color StatusStripGradientEnd => Current.Dark;
            public override Color GripDark => Current.Border;
            public override Color GripLight => Current.Light;
            public override Color SeparatorDark => Current.Border;
            public override Color SeparatorLight => Current.Light;
            public override Color ToolStripDropDownBackground => menuBack;
            public override Color MenuBorder => Current.Border;
            public override Color ImageMarginGradientBegin => menuMargin;
            public override Color ImageMarginGradientMiddle => menuMargin;
            public override Color ImageMarginGradientEnd => menuMargin;
            public override Color MenuItemBorder => Pressed;
            public override Color MenuItemSelected => Hot;
            public override Color MenuItemSelectedGradientBegin => Hot;
            public override Color MenuItemSelectedGradientEnd => Hot;
            public override Color MenuItemPressedGradientBegin => Pressed2;
            public override Color MenuItemPressedGradientMiddle => Pressed2;
            public override Color MenuItemPressedGradientEnd => Pressed2;
            public override Color ButtonSelectedBorder => Pressed;
            public override Color ButtonSelectedHighlight => Hot;
            public override Color ButtonSelectedGradientBegin => Color.FromArgb(255, 244, 204);
            public override Color ButtonSelectedGradientMiddle => Hot;
            public override Color ButtonSelectedGradientEnd => Hot;
            public override Color ButtonPressedHighlight => Pressed;
            public override Color ButtonPressedGradientBegin => Pressed2;
            public override Color ButtonPressedGradientMiddle => Pressed;
            public override Color ButtonPressedGradientEnd => Pressed2;
            public override Color ButtonCheckedHighlight => Pressed2;
            public override Color ButtonCheckedGradientBegin => Current.Checked;
            public override Color ButtonCheckedGradientMiddle => Current.Checked;
            public override Color ButtonCheckedGradientEnd => Current.Checked;
            public override Color CheckBackground => Pressed2;
            public override Color CheckSelectedBackground => Pressed;
            public override Color CheckPressedBackground => Pressed;
        }
    }
}
