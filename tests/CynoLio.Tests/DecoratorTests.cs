/*
 * Renders linear gauges that carry decorators and checks pixels, or the label texts they report,
 * at scale positions worked out from the mapping noted below. Each test builds a container with
 * the TestHost helpers and adds a gauge through Linear, which hides the pointer so only decorators
 * paint. Most tests then configure decorators and call Render, often a second time after changing
 * a value, to see what follows the change. Other tests round-trip decorators through saved XML or
 * query the property descriptors a designer would show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    // A horizontal linear gauge filling 200x200 maps value v (0..100) to x = 10 + 1.8 v;
    // marks are drawn around y 157, ranges around y 92 and labels on rows 121..128.
    public class DecoratorTests
    {
        /// <summary>
        /// Adds the gauge to the container before returning it and hides the main pointer, so pixel
        /// checks see only decorators; tests that bind decorators to the pointer still read its
        /// Value.
        /// </summary>
        static C1LinearGauge Linear(GaugeContainer c)
        {
            var g = new C1LinearGauge();
            c.Gauges.Add(g);
            g.Pointer.Visible = false;
            return g;
        }

        static CynoLioMarks Marks(C1LinearGauge g, double interval, Color color)
        {
            // Width 2 keeps each mark narrow: at 1.8 pixels per unit, marks 20 apart sit 36 pixels
            // apart, so probes between them fall on background.
            var m = new CynoLioMarks { Interval = interval, Width = 2 };
            m.Filling.Color = color;
            g.Decorators.Add(m);
            return m;
        }

        static CynoLioRange Range(C1LinearGauge g)
        {
            // Red filling with no border, so the band's pixels test as pure red right up to its
            // edges. From and To are left to the tests; the value-colour test shows the band then
            // spans the whole scale, red at x 14 and blue at x 186.
            var r = new CynoLioRange { Width = 10 };
            r.Filling.Color = Color.Red;
            r.Border.LineStyle = CynoLioBorderStyle.None;
            g.Decorators.Add(r);
            return r;
        }

        /// <summary>
        /// Reports whether any pixel in the inclusive box has a red channel below 128. The default
        /// rows 121..128 are where label text lands, so this detects a drawn label or shadow
        /// without matching exact glyph colours.
        /// </summary>
        static bool Dark(Bitmap b, int x0, int x1, int y0 = 121, int y1 = 128)
        {
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (b.GetPixel(x, y).R < 128) return true;
            return false;
        }

        /// <summary>
        /// Probes the mark row y 157 by default; pass y 137 to check the upper part reached only by
        /// marks given Length 30.
        /// </summary>
        static bool Black(Bitmap b, int x, int y = 157) { return Near(b.GetPixel(x, y), Color.Black); }
        static bool White(Bitmap b, int x, int y = 157) { return Near(b.GetPixel(x, y), Color.White); }

        [Fact]
        public void MarksAreDrawnAtEachIntervalBetweenFromAndTo()
        {
            var c = NewContainer();
            var m = Marks(Linear(c), 20, Color.Black);
            m.From = 20;
            m.To = 80;
            Bitmap b = Render(c);
            // Marks fall at 20, 40, 60 and 80, i.e. x 46, 82, 118 and 154; x 10 (value 0) and x
            // 190 (value 100) lie outside From..To, and x 64 (value 30) is between marks.
            Assert.True(Black(b, 46) && Black(b, 82) && Black(b, 154));
            Assert.True(White(b, 10) && White(b, 64) && White(b, 190));
        }

        [Fact]
        public void LabelTextsFollowFormatAndTheFormatLabelEvent()
        {
            var c = NewContainer();
            var g = Linear(c);
            g.Decorators.Add(new CynoLioLabels { Interval = 50, Format = "0.0" });
            var texts = new List<string>();
            // The handler sees each default text before changing it. Blanking the text for value
            // 50 must suppress that label, so nothing dark appears around x 100 while the label
            // for 0 near x 10 still draws.
            g.FormatLabel += (s, e) => { texts.Add(e.Text); if (e.Value == 50) e.Text = ""; };
            Bitmap b = Render(c);
            Assert.Equal(new[] { "0.0", "50.0", "100.0" }, texts);
            Assert.True(Dark(b, 5, 20));
            Assert.False(Dark(b, 85, 115));
        }

        [Fact]
        public void RangeIsABandBetweenTwoValuesTaperedByWidth2()
        {
            var c = NewContainer();
            var r = Range(Linear(c));
            r.From = 20;
            r.To = 60;
            // From 20 and To 60 span x 46..118. Near From the band is Width 10 thick, so y 72 at x
            // 50 is background; by x 110 the width has grown toward Width2 30 and y 72 is filled.
            // x 140 (value about 72) lies past To.
            r.Width2 = 30;
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(60, 92), Color.Red));
            Assert.True(Near(b.GetPixel(110, 72), Color.Red));
            Assert.True(Near(b.GetPixel(50, 72), Color.White));
            Assert.True(Near(b.GetPixel(140, 92), Color.White));
        }

        [Fact]
        public void ValueColorsBlendAlongTheBandOrComeFromANamedColorMap()
        {
            var c = NewContainer();
            var g = Linear(c);
            var r = Range(g);
            r.ValueColors.Add(new CynoLioValueColor(0, Color.Red, 1));
            r.ValueColors.Add(new CynoLioValueColor(100, Color.Blue, 1));
            Bitmap b = Render(c);
            // Linear blend between the two value colours: x 14 is value about 2 (red), x 186 about
            // 98 (blue), and x 100 is value 50, halfway, giving (128, 0, 128).
            Assert.True(Near(b.GetPixel(14, 92), Color.Red));
            Assert.True(Near(b.GetPixel(186, 92), Color.Blue));
            Assert.True(Near(b.GetPixel(100, 92), Color.FromArgb(128, 0, 128)));

            // A colour map with a single Lime entry, once named by ColorMapName, replaces the
            // range's own value colours, so the midpoint turns lime instead of purple.
            var map = new CommonColorMap { Name = "Lime" };
            map.ValueColors.Add(new CynoLioValueColor(0, Color.Lime, 1));
            g.ColorMaps.Add(map);
            r.ColorMapName = "Lime";
            Assert.True(Near(Render(c).GetPixel(100, 92), Color.Lime));
        }

        [Fact]
        public void SingleMarkAndLabelStandAtAValueOrFollowThePointer()
        {
            var c = NewContainer();
            var g = Linear(c);
            var m = new CynoLioSingleMark { Value = 50 };
            m.Filling.Color = Color.Black;
            var l = new CynoLioSingleLabel { Value = 20, Text = "WW" };
            g.Decorators.Add(m);
            g.Decorators.Add(l);
            Bitmap b = Render(c);
            // The mark at value 50 draws at x 100; the label at 20 centres on x 46, so its text
            // darkens columns 40..52.
            Assert.True(Black(b, 100) && White(b, 140));
            Assert.True(Dark(b, 40, 52) && !Dark(b, 148, 160));

            // After binding, both decorators move to the pointer value 80, x 154, and leave their
            // former places.
            g.Value = 80;
            m.Value = l.Value = double.NaN; // no value of their own: bound to the pointer
            m.PointerIndex = 100; // past MorePointers: the main pointer
            l.PointerIndex = 100;
            b = Render(c);
            Assert.True(Black(b, 154) && White(b, 100));
            Assert.True(Dark(b, 148, 160) && !Dark(b, 40, 52));
        }

        [Fact]
        public void BoundMarkFollowsTheSweepUnlessImmediateUpdate()
        {
            var c = NewContainer();
            var g = Linear(c);
            var slow = new CynoLioSingleMark { Value = double.NaN, PointerIndex = 100 };
            var fast = new CynoLioSingleMark { Value = double.NaN, PointerIndex = 100, ImmediateUpdate = true, Length = 30 };
            slow.Filling.Color = Color.Black;
            fast.Filling.Color = Color.Red;
            g.Decorators.Add(fast);
            g.Decorators.Add(slow);
            // A non-zero SweepTime makes the pointer travel towards a new value over several
            // renders. The first Render settles the pointer at 0 before the value changes.
            g.Pointer.SweepTime = 100;
            Render(c);
            g.Value = 80;
            Bitmap b = Render(c);
            // ImmediateUpdate puts the red mark (Length 30, so it reaches row 137) at the target
            // 80, x 154, at once. The black mark still stands near value 0 at x 12 because the
            // swept pointer has barely moved.
            Assert.True(Near(b.GetPixel(154, 137), Color.Red));
            Assert.True(Black(b, 12) && !Black(b, 154));
        }

        [Fact]
        public void DecoratorsSaveAndLoadThroughXml()
        {
            var c = NewContainer();
            var g = Linear(c);
            var m = Marks(g, 7, Color.Lime);
            m.Name = "M";
            m.ShowIrregularTo = true;
            m.SequenceNo = 2;
            g.Decorators.Add(new CynoLioLabels { Interval = 25, Format = "0.0", ValueOffset = 3 });
            var r = Range(g);
            r.From = 10;
            r.Width2 = 20;
            r.ToPointerIndex = 0;
            g.Decorators.Add(new CynoLioSingleMark { Value = 40, PointerIndex = 1 });
            g.Decorators.Add(new CynoLioSingleLabel { Text = "T", Value = 5 });

            // The reloaded gauge must keep all five decorators in insertion order with their
            // subtypes, so each is cast by position.
            var d = ((CynoLioBase)LoadXml(SaveXml(c)).Gauges[0]).Decorators;
            Assert.Equal(5, d.Count);
            var m2 = (CynoLioMarks)d[0];
            Assert.Equal("M", m2.Name);
            Assert.Equal(7, m2.Interval);
            Assert.True(m2.ShowIrregularTo);
            Assert.Equal(2, m2.SequenceNo);
            Assert.Equal(Color.Lime.ToArgb(), m2.Filling.Color.ToArgb());
            var l2 = (CynoLioLabels)d[1];
            Assert.Equal(25, l2.Interval);
            Assert.Equal("0.0", l2.Format);
            Assert.Equal(3, l2.ValueOffset);
            var r2 = (CynoLioRange)d[2];
            Assert.Equal(10, r2.From);
            Assert.Equal(20, r2.Width2);
            Assert.Equal(0, r2.ToPointerIndex);
            // The border setting made by the Range helper must also survive the round trip.
            Assert.Equal(CynoLioBorderStyle.None, r2.Border.LineStyle);
            var sm = (CynoLioSingleMark)d[3];
            Assert.Equal(40, sm.Value);
            Assert.Equal(1, sm.PointerIndex);
            var sl = (CynoLioSingleLabel)d[4];
            Assert.Equal("T", sl.Text);
            Assert.Equal(5, sl.Value);
        }

        [Fact]
        public void IrregularEndsAddFromAndToOffTheInterval()
        {
            var c = NewContainer();
            var m = Marks(Linear(c), 20, Color.Black);
            m.From = 15;
            m.To = 95;
            m.ScaleFrom = 0; // the interval counts from ScaleFrom, else from From
            Bitmap b = Render(c);
            // Counting from ScaleFrom 0, the 20-step hits 20, 40, 60 and 80 inside 15..95 (x
            // 46..154). The ends 15 (x 37) and 95 (x 181) are off the step and stay bare until
            // ShowIrregularFrom and ShowIrregularTo add them.
            Assert.True(Black(b, 46) && Black(b, 154));
            Assert.True(White(b, 37) && White(b, 181));

            m.ShowIrregularFrom = true;
            m.ShowIrregularTo = true;
            b = Render(c);
            Assert.True(Black(b, 37) && Black(b, 46) && Black(b, 181));
        }

        [Fact]
        public void LogarithmicScaleSpacesMarksByPowers()
        {
            var c = NewContainer();
            var g = Linear(c);
            // A logarithmic scale cannot start at 0, hence Minimum 1. With the maximum 100,
            // position is 10 + 90 log10(v), so interval 1 gives marks at 1, 10 and 100 (x 10, 100,
            // 190); x 28 and x 55 are values of about 1.6 and 3.2, between powers.
            g.Minimum = 1;
            g.IsLogarithmic = true;
            Marks(g, 1, Color.Black);
            Bitmap b = Render(c);
            Assert.True(Black(b, 10) && Black(b, 100) && Black(b, 190));
            Assert.True(White(b, 28) && White(b, 55));
        }

        [Fact]
        public void RangeBoundToPointersFollowsTheirValues()
        {
            var c = NewContainer();
            var g = Linear(c);
            g.MorePointers.Add(new CynoLioPointer { Value = 20, Visible = false });
            g.Value = 60;
            var r = Range(g);
            // FromPointerIndex 0 reads MorePointers[0] at 20 (x 46). ToPointerIndex 100 is past
            // MorePointers and reads the main pointer at 60 (x 118). x 30 and x 140 fall outside
            // the band.
            r.FromPointerIndex = 0;
            r.ToPointerIndex = 100;
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(60, 92), Color.Red));
            Assert.True(Near(b.GetPixel(30, 92), Color.White));
            Assert.True(Near(b.GetPixel(140, 92), Color.White));

            // Moving the main pointer to 90 stretches the band to x 172, so x 160 (about 83) turns
            // red on the next render.
            g.Value = 90;
            Assert.True(Near(Render(c).GetPixel(160, 92), Color.Red));
        }

        [Fact]
        public void LabelTextUsesFactorOffsetDefaultFormatAndSingleLabelText()
        {
            var c = NewContainer();
            var g = Linear(c);
            g.Decorators.Add(new CynoLioLabels { Interval = 50, ValueFactor = 2, ValueOffset = 1 });
            g.Decorators.Add(new CynoLioSingleLabel { Value = 10, Text = "X", ValueFactor = 2, ValueOffset = 1 });
            var seen = new List<string>();
            g.FormatLabel += (s, e) => seen.Add(e.Value + ":" + e.DisplayValue + ":" + e.Text);
            Render(c);
            // DisplayValue is Value times ValueFactor plus ValueOffset, e.g. 50 × 2 + 1 = 101, and
            // the default text is that number. The single label keeps its own Text but still
            // reports 10 × 2 + 1 = 21. Events arrive in decorator order.
            Assert.Equal(new[] { "0:1:1", "50:101:101", "100:201:201", "10:21:X" }, seen);
        }

        [Fact]
        public void EqualSequenceNoSkipsTakenValuesAlsoWithAShadow()
        {
            var c = NewContainer();
            var g = Linear(c);
            // Both mark sets keep the same SequenceNo, so the minor set skips values the major set
            // already drew at 0, 50 and 100.
            var major = Marks(g, 50, Color.Black);
            var minor = Marks(g, 10, Color.Red);
            minor.Length = 30;
            Bitmap b = Render(c);
            // Value 40 (x 82) belongs only to the minor set, so its longer red mark reaches row
            // 137; at value 50 (x 100) only the short black major mark shows.
            Assert.True(Near(b.GetPixel(82, 137), Color.Red));
            Assert.True(White(b, 100, 137) && Black(b, 100));

            // Turning on the major marks' shadow must not change which values count as taken.
            major.Shadow.Visible = true;
            b = Render(c);
            Assert.True(White(b, 100, 137) && Black(b, 100));

            // Once the SequenceNos differ, the minor set no longer skips 50 and its red mark
            // reappears at x 100.
            minor.SequenceNo = -1;
            Assert.True(Near(Render(c).GetPixel(100, 137), Color.Red));
        }

        [Fact]
        public void LabelsAndRangeDrawTheShadowThatTheirSettingsResolveTo()
        {
            var c = NewContainer();
            var g = Linear(c);
            c.CommonShadows.Add(new CommonShadow { Name = "Drop", Color = Color.Black, Opacity = 1, OffsetX = 3, OffsetY = 3, Visible = true });
            var r = Range(g);
            r.To = 40;
            r.Filling.Color = Color.White;
            // Both decorators are filled white on a white background, so any dark pixel comes from
            // the shared shadow, offset 3 right and 3 down.
            r.Shadow.CommonShadowName = "Drop";
            var l = new CynoLioLabels { Interval = 50, Color = Color.White };
            l.Shadow.CommonShadowName = "Drop";
            g.Decorators.Add(l);
            Bitmap b = Render(c);
            // The label for 50 casts its shadow into columns 95..112. The range ends at To 40 (x
            // 82), so its shadow shows at x 83..85 around row 92. Between values 61 and 89 there
            // is neither range nor label, so nothing is dark.
            Assert.True(Dark(b, 95, 112) && Dark(b, 83, 85, 88, 96));
            Assert.False(Dark(b, 120, 170, 80, 130));
        }

        [Fact]
        public void LabelsHideColorFontAndFontSizeWhenACommonFontIsSet()
        {
            var c = NewContainer();
            var l = new CynoLioLabels();
            Linear(c).Decorators.Add(l);
            var shown = new Attribute[] { BrowsableAttribute.Yes };
            // Only properties marked Browsable(true) are returned; IsRotated is absent from this
            // set even before a common font is named.
            var p = TypeDescriptor.GetProperties(l, shown);
            Assert.NotNull(p["Color"]);
            Assert.Null(p["IsRotated"]);

            // Naming a common font hides the label's own colour and font settings from the
            // designer, while unrelated properties such as Format stay visible.
            l.CommonFontName = "F";
            p = TypeDescriptor.GetProperties(l, shown);
            Assert.Null(p["Color"]);
            Assert.Null(p["Font"]);
            Assert.Null(p["FontSize"]);
            Assert.NotNull(p["Format"]);
        }
    }
}
