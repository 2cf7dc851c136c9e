/*
 * Builds the bullet graph's built-in theme. CreateEmptyTheme fills a new BulletGraphTheme with
 * fixed colors, widths, thicknesses and label settings for its range, mark and label styles, then
 * hands the theme to the base provider as EmptyTheme.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.CynoLio.BulletGraph
{
	/// <summary>
	/// Theme manager for the C1BulletGraph.
	/// </summary>
	internal class BulletGraphThemeProvider : BaseThemeProvider
	{
		public BulletGraphThemeProvider(Control owner)
			: base(owner)
		{
		}

        /// <summary>
        /// Builds the built-in theme that is used when no theme is loaded. These values become the
        /// defaults that ApplyThemeValues compares against.
        /// </summary>
        protected override void CreateEmptyTheme()
		{
            // The theme's constructor already creates every style group and sub-style, so the
            // lookups below reach existing objects and set their values in place.
            BulletGraphTheme e = new BulletGraphTheme(this);

            e.Common.GraphOffset = 0;

            BulletGraphRangeStyles r = e.Ranges;

            // Bar, Good and Bad ranges share width 60 and differ only in shade. Each gets its own
            // new BulletGraphBorder, so later edits to one range's border cannot reach another's.
            BulletGraphBarRangeStyle b = r.Bar;
            b.Color = Color.FromArgb(231, 231, 231);
            b.Width = 60;
            b.Border = new BulletGraphBorder();
                
            BulletGraphGoodRangeStyle goodRange = r.Good;
            goodRange.Color = Color.FromArgb(179, 179, 179);
            goodRange.Width = 60;
            goodRange.Border = new BulletGraphBorder();

            BulletGraphBadRangeStyle badRange = r.Bad;
            badRange.Color = Color.FromArgb(128, 128, 128);
            badRange.Width = 60;
            badRange.Border = new BulletGraphBorder();

            // The value range is set to width 20, a third of the 60 used by the other ranges.
            BulletGraphValueRangeStyle valueRange = r.Value;
            valueRange.Color = Color.FromArgb(003, 003, 003);
            valueRange.Width = 20;
            valueRange.Border = new BulletGraphBorder();

            BulletGraphMarkStyles m = e.Marks;

            // Target and scale marks set a Thickness rather than a border. They inherit that
            // property from their shared mark style base.
            BulletGraphTargetMarkStyle t = m.Target;
            t.Color = Color.FromArgb(000, 000, 000);
            t.Width = 40;
            t.Thickness = 6;

            BulletGraphScaleMarkStyle s = m.Scale;
            s.Color = Color.FromArgb(000, 000, 000);
            s.Width = 12;
            s.Thickness = 1;

            BulletGraphValueMarkStyle u = m.Value;
            u.Color = Color.FromArgb(231, 231, 231);
            u.Width = 25;
            u.Border = new BulletGraphBorder(Color.FromArgb(003,003,003), 5, CynoLioBorderStyle.Solid);

            BulletGraphLabelStyles labs = e.Labels;

            // Label colors stay Color.Empty and font sizes double.NaN, so the built-in theme holds
            // no concrete label color or size.
            BulletGraphValueLabelStyle vls = labs.Value;
            vls.Color = Color.Empty;
            vls.FontSize = double.NaN;

            BulletGraphScaleLabelStyle sls = labs.Scale;
            sls.Color = Color.Empty;
            sls.FontSize = double.NaN;

            BulletGraphCaptionStyle css = labs.Caption;
            css.Color = Color.Empty;
            css.FontSize = double.NaN;


            // Assigned last, after every value above is set.
            base.EmptyTheme = e;
		}
	}
}
