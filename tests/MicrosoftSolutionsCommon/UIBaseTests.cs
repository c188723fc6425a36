/*
 * Checks that setting a region's VisualStyle recolours both a UIBase region and a child control it
 * already holds, using the host's normal font and colours.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.InformationBridge.Framework.Interfaces;
using Xunit;

namespace Microsoft.Solutions.Common.Tests
{
    public class UIBaseTests
    {
        /// <summary>
        /// Returns 14 points only for Fonts.Bold and DarkRed only for ControlText, with other
        /// values for every other request, so each expected value points to exactly one request.
        /// </summary>
        class Styles : IVisualStyles
        {
            public Font GetFont(Fonts font) { return new Font(FontFamily.GenericSerif, font == Fonts.Bold ? 14 : 11); }
            public Color GetColor(Colors color) { return color == Colors.ControlText ? Color.DarkRed : Color.LightYellow; }
        }

        [Fact]
        public void VisualStyleAppliesTheHostsNormalFontAndColoursToTheRegionAndItsChildren()
        {
            UIBase region = new UIBase();
            Label child = new Label { Font = new Font(FontFamily.GenericMonospace, 20), BackColor = Color.Green, ForeColor = Color.White };
            region.Controls.Add(child);

            ((IRegion)region).VisualStyle = new Styles();

            foreach (Control control in new Control[] { region, child })
            {
                // Font equality compares family, size and style, so an 11-point serif font shows
                // that the non-bold font was the one asked for.
                Assert.Equal(new Font(FontFamily.GenericSerif, 11), control.Font);
                Assert.Equal(Color.LightYellow, control.BackColor);
                Assert.Equal(Color.DarkRed, control.ForeColor);
            }
        }
    }
}
