// Stand-in for the commercial DevComponents DotNetBar ribbon library: the Office 2007 colour
// schemes. One scheme is current for the whole program, as with the library's global renderer.

using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Rendering;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Every control of the ribbon takes its colours from one process-wide scheme kept here: a
    /// fixed set of seven colours per scheme plus shared hot and pressed colours, fed to the
    /// Windows Forms professional strip renderer through its colour table, whereas the library
    /// paints with its own Office 2007 renderer and much fuller colour tables. Follow applies a
    /// control's colours at once and again on every change of Scheme, which also repaints the
    /// control, until that control is disposed.
    /// </summary>
    internal sealed class Office2007Palette
    {
        /// <summary>Back: ribbon and panels; Light, Dark: strip gradient; Caption: behind a ribbon bar's text; Checked: a checked button.</summary>
        public Color Back, Light, Dark, Border, Text, Caption, Checked;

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

        private static eOffice2007ColorScheme scheme;
        private static event EventHandler Changed;

        /// <summary>Renders strips and menus in the current scheme.</summary>
        public static readonly ToolStripRenderer Renderer = new ToolStripProfessionalRenderer(new PaletteColorTable()) { RoundedEdges = false };

        public static Office2007Palette Current
        {
            get
            {
                if (scheme == eOffice2007ColorScheme.Black)
                    return black;
                if (scheme == eOffice2007ColorScheme.Silver)
                    return silver;
                return blue;
            }
        }

        public static eOffice2007ColorScheme Scheme
        {
            get { return scheme; }
            set
            {
                scheme = value;
                if (Changed != null)
                    Changed(null, EventArgs.Empty);
            }
        }

        /// <summary>Runs apply and repaints the control now and whenever the scheme changes, until the control is disposed.</summary>
        public static void Follow(Control control, Action apply)
        {
            Follower follower = new Follower(control, apply);
            Changed += follower.Scheme_Changed;
            control.Disposed += follower.Control_Disposed;
            apply();
        }

        /// <summary>A control following the scheme, with what it runs when the scheme changes.</summary>
        private sealed class Follower
        {
            private readonly Control control;
            private readonly Action apply;

            public Follower(Control control, Action apply)
            {
                this.control = control;
                this.apply = apply;
            }

            public void Scheme_Changed(object sender, EventArgs e)
            {
                apply();
                control.Invalidate(true);
            }

            public void Control_Disposed(object sender, EventArgs e)
            {
                Changed -= Scheme_Changed;
            }
        }

        /// <summary>The Windows Forms colour table read by the strip renderer.</summary>
        private sealed class PaletteColorTable : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin { get { return Current.Light; } }
            public override Color ToolStripGradientMiddle { get { return Current.Light; } }
            public override Color ToolStripGradientEnd { get { return Current.Dark; } }
            public override Color ToolStripBorder { get { return Current.Border; } }
            public override Color SeparatorDark { get { return Current.Border; } }
            public override Color SeparatorLight { get { return Current.Light; } }
            public override Color MenuBorder { get { return Current.Border; } }
            public override Color MenuItemBorder { get { return Pressed; } }
            public override Color MenuItemSelected { get { return Hot; } }
            public override Color MenuItemSelectedGradientBegin { get { return Hot; } }
            public override Color MenuItemSelectedGradientEnd { get { return Hot; } }
            public override Color MenuItemPressedGradientBegin { get { return Pressed2; } }
            public override Color MenuItemPressedGradientMiddle { get { return Pressed2; } }
            public override Color MenuItemPressedGradientEnd { get { return Pressed2; } }
            public override Color ButtonSelectedBorder { get { return Pressed; } }
            public override Color ButtonSelectedGradientBegin { get { return Hot; } }
            public override Color ButtonSelectedGradientMiddle { get { return Hot; } }
            public override Color ButtonSelectedGradientEnd { get { return Hot; } }
            public override Color ButtonPressedGradientBegin { get { return Pressed2; } }
            public override Color ButtonPressedGradientMiddle { get { return Pressed; } }
            public override Color ButtonPressedGradientEnd { get { return Pressed2; } }
            public override Color ButtonCheckedGradientBegin { get { return Current.Checked; } }
            public override Color ButtonCheckedGradientMiddle { get { return Current.Checked; } }
            public override Color ButtonCheckedGradientEnd { get { return Current.Checked; } }
            public override Color CheckBackground { get { return Pressed2; } }
        }
    }
}
