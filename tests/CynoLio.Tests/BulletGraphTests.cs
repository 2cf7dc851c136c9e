/*
 * Tests the bullet graph by building a BulletGraphRenderer on a GaugeContainer, rendering it to
 * bitmaps and sampling single pixels or counting dark pixels where the value bar, target mark,
 * range bands and caption are expected. Most checks read only the red channel, so the default
 * range greys (128, 179 and 231 from left to right), white margins and near-black marks can each
 * be told apart. Each test builds its own graph through NewGraph, then changes properties, styles
 * or themes and renders again to see the effect. The later tests cover theme cloning,
 * serialization and reset, rendering into a caller's Graphics at an offset, and applying a theme
 * object that ThemeApplier reads through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using C1.Win.CynoLio.BulletGraph;
using Xunit;

namespace C1.Win.CynoLio.Tests
{
    public class BulletGraphTests
    {
        // The bullet graph as C1BulletGraph builds it (its constructor stops at the licence check).
        static BulletGraphRenderer NewGraph(int w = 400, int h = 60)
        {
            // The host is sized to the image and painted white, so unpainted pixels read 255 in
            // every channel.
            var c = new GaugeContainer(new TestHost { Size = new Size(w, h), BackColor = Color.White });
            var r = new BulletGraphRenderer(c);
            // The renderer is built while the container is still initializing, and the flag is
            // cleared only after that.
            c.IsInitializing = false;
            return r;
        }

        static Bitmap Img(BulletGraphRenderer r, int w = 400, int h = 60)
        {
            // A 32bpp ARGB image lets GetPixel return the drawn colours exactly, so exact values
            // such as 128 can be asserted.
            return (Bitmap)r.GetImage(w, h, PixelFormat.Format32bppArgb);
        }

        static int R(Bitmap b, int x, int y)
        {
            return b.GetPixel(x, y).R;
        }

        // Dark (text) pixels in the rectangle x0..x1, y0..y1.
        static int Ink(Bitmap b, int x0, int y0, int x1, int y1)
        {
            // A red value below 110 counts caption text and the near-black bar and target, but not
            // the range greys or white. Callers therefore choose rectangles that the bar and
            // target do not reach.
            int n = 0;
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (b.GetPixel(x, y).R < 110) n++;
            return n;
        }

        static void ResetProp(object o, string name)
        {
            // PropertyDescriptor.ResetValue follows the same path as a designer's Reset command,
            // using the property's default value or its Reset method.
            TypeDescriptor.GetProperties(o)[name].ResetValue(o);
        }

        [Fact]
        public void ValueBarTargetAndRangesAreDrawnWhereTheirValuesPutThem()
        {
            var r = NewGraph();
            Bitmap b = Img(r);
            // With the default values, y = 20 crosses the left, middle and right bands. The target
            // lies near x = 290, and y = 2 is margin above the bands.
            Assert.Equal(128, R(b, 50, 20));
            Assert.Equal(179, R(b, 200, 20));
            Assert.Equal(231, R(b, 350, 20));
            Assert.True(R(b, 290, 25) < 10);
            Assert.Equal(255, R(b, 200, 2));

            // Raising the value to 60 makes the bar, drawn along y = 28, cover x = 200. The band
            // at x = 350 stays grey, so the bar ends between those two points.
            r.Value = 60;
            b = Img(r);
            Assert.True(R(b, 200, 28) < 10);
            Assert.Equal(231, R(b, 350, 28));
        }

        [Fact]
        public void ReversedAndVerticalGraphsTurnTheBands()
        {
            var r = NewGraph();
            r.IsReversed = true;
            Bitmap b = Img(r);
            // Reversing swaps the darkest and lightest bands from left to right.
            Assert.Equal(128, R(b, 350, 20));
            Assert.Equal(231, R(b, 50, 20));

            r = NewGraph(60, 400);
            r.Orientation = CynoLioOrientation.Vertical;
            b = Img(r, 60, 400);
            // In the 60 x 400 vertical graph the bands run down the image, and the first band in
            // the horizontal graph now appears at the top.
            Assert.Equal(128, R(b, 25, 50));
            Assert.Equal(231, R(b, 25, 350));
            Assert.Equal(255, R(b, 2, 200));
        }

        [Fact]
        public void BarThatCannotStartAtOriginIsReplacedByLineMarks()
        {
            var r = NewGraph();
            r.Minimum = -50;
            r.Value = 60;
            Bitmap b = Img(r);
            // With Minimum at -50 there is a dark mark at the value, but the band at x = 100 keeps
            // its grey, so no filled bar reaches that point.
            Assert.True(R(b, 200, 28) < 10);
            Assert.Equal(128, R(b, 100, 28));

            r.Minimum = 10;
            b = Img(r);
            // With Minimum at 10, the middle band shows at x = 150 and a dark mark appears at x =
            // 220.
            Assert.Equal(179, R(b, 150, 28));
            Assert.True(R(b, 220, 28) < 10);
        }

        [Fact]
        public void CaptionIsDrawnOnEachSide()
        {
            var r = NewGraph();
            r.Caption.Text = "Revenue";
            Bitmap b = Img(r);
            // Each caption position is checked for ink in its own strip and for no ink in the
            // strip it left.
            Assert.True(Ink(b, 0, 7, 50, 10) > 0, "top");
            Assert.Equal(0, Ink(b, 26, 54, 45, 57));

            r.Caption.Position = BulletGraphCaptionPosition.Bottom;
            b = Img(r);
            Assert.True(Ink(b, 26, 54, 45, 57) > 0, "bottom");
            Assert.Equal(0, Ink(b, 60, 0, 200, 10));

            r.Caption.Position = BulletGraphCaptionPosition.Left;
            b = Img(r);
            Assert.True(Ink(b, 0, 20, 49, 40) > 0, "left");
            // A left caption takes a strip on the left, which moves the bands right: x = 40 is
            // blank and x = 80 shows the first band.
            Assert.Equal(255, R(b, 40, 20));
            Assert.Equal(128, R(b, 80, 20));
        }

        [Fact]
        public void FarCaptionInTheLeftStripLiesWhollyInsideIt()
        {
            var r = NewGraph(400, 80);
            r.Caption.Text = "Revenue";
            r.Caption.Position = BulletGraphCaptionPosition.Left;
            r.Caption.Alignment = StringAlignment.Far;
            Bitmap b = Img(r, 400, 80);
            // Far alignment pushes the text against the inner edge of the strip near x = 49, and
            // the first two columns stay empty, so the text is not clipped at the control's left
            // edge.
            Assert.Equal(0, Ink(b, 0, 0, 1, 79));
            Assert.True(Ink(b, 44, 20, 49, 60) > 0);
        }

        [Fact]
        public void VerticalGraphSwapsCaptionSidesAndEmptyTextHidesIt()
        {
            var r = NewGraph(60, 400);
            r.Orientation = CynoLioOrientation.Vertical;
            r.Caption.Text = "Revenue";
            r.Caption.Position = BulletGraphCaptionPosition.Left;
            // In a vertical graph the side positions become narrow strips at the left and right of
            // the image.
            Assert.True(Ink(Img(r, 60, 400), 6, 150, 9, 200) > 0, "vleft");
            r.Caption.Position = BulletGraphCaptionPosition.Right;
            Assert.True(Ink(Img(r, 60, 400), 50, 172, 53, 192) > 0, "vright");
            r.Caption.Position = BulletGraphCaptionPosition.Bottom;
            Bitmap b = Img(r, 60, 400);
            Assert.True(Ink(b, 0, 362, 40, 378) > 0, "vbottom");
            // A bottom caption shortens the bands, so y = 350 is no longer covered.
            Assert.Equal(255, R(b, 25, 350));

            r.Caption.Text = "";
            b = Img(r, 60, 400);
            Assert.Equal(0, Ink(b, 0, 362, 40, 378));
            // Empty text removes the caption strip, and the bands reach y = 350 again.
            Assert.Equal(231, R(b, 25, 350));
        }

        [Fact]
        public void StyleChangeIsSeenInPixelsAndDefaultsAreNotSerialized()
        {
            var r = NewGraph();
            BulletGraphTheme t = r.CurrentTheme;
            // The theme given by CurrentTheme starts as the default.
            Assert.True(t.IsDefault);
            var copy = (BulletGraphTheme)t.Clone();
            copy.Ranges.Good.Color = Color.Blue;   // a clone is a copy of its own
            copy.Ranges.Good.Border.Thickness = 3;
            Assert.True(t.IsDefault);
            t.Ranges.Good.Color = Color.Red;
            Assert.Equal(Color.Blue, copy.Ranges.Good.Color);
            // A change to a style on the live theme shows up in the next render: the middle band
            // turns pure red.
            Assert.Equal(Color.Red.ToArgb(), Img(r).GetPixel(200, 20).ToArgb());
            Assert.False(t.IsDefault);
            // Only the changed Color reports that it should be serialized; the untouched Bad
            // colour does not.
            Assert.True(TypeDescriptor.GetProperties(t.Ranges.Good)["Color"].ShouldSerializeValue(t.Ranges.Good));
            Assert.False(TypeDescriptor.GetProperties(t.Ranges.Bad)["Color"].ShouldSerializeValue(t.Ranges.Bad));

            // Reset returns the theme to its default state, and the middle band is grey (179)
            // again.
            t.Reset();
            Assert.True(t.IsDefault);
            Assert.Equal(179, R(Img(r), 200, 20));
        }

        [Fact]
        public void StyleResetsReachTheGraphAndStandaloneStyles()
        {
            var r = NewGraph();
            // The gauge that draws the graph is reached through the owner of its scale marks, and
            // its range decorators are looked up by name.
            var good = (CynoLioRange)((IGaugeElementOwner)r.Scale.Marks).Gauge.Decorators["Good"];
            BulletGraphBorder border = r.CurrentTheme.Ranges.Good.Border;
            border.LineStyle = CynoLioBorderStyle.Solid;
            border.Thickness = 3;
            // A border change on the theme style is copied to the gauge's "Good" range at once.
            Assert.Equal(CynoLioBorderStyle.Solid, good.Border.LineStyle);
            ResetProp(border, "LineStyle");
            ResetProp(border, "Thickness");
            // Resetting each property also reaches the decorator, which returns to no border line
            // and a thickness of 0.1.
            Assert.Equal(CynoLioBorderStyle.None, good.Border.LineStyle);
            Assert.Equal(0.1, good.Border.Thickness);

            // A style created on its own, outside any theme, resets to its own defaults: bar width
            // 40, target width 6 and target thickness 1.
            var bar = new BulletGraphBarRangeStyle { Width = 10 };
            ResetProp(bar, "Width");
            Assert.Equal(40d, bar.Width);
            var target = new BulletGraphTargetMarkStyle { Width = 1, Thickness = 5 };
            ResetProp(target, "Width");
            ResetProp(target, "Thickness");
            Assert.Equal(6d, target.Width);
            Assert.Equal(1d, target.Thickness);
            var caption = new BulletGraphCaptionStyle { Color = Color.Red };
            caption.Reset();   // no default style to copy: left as it is
            Assert.Equal(Color.Red, caption.Color);
        }

        [Fact]
        public void ImageAndDrawRenderTheGraphWhereAsked()
        {
            var r = NewGraph();
            // The pixel format asked for is the format of the returned image, and the drawing in
            // it is the same.
            Bitmap b = (Bitmap)r.GetImage(400, 60, PixelFormat.Format24bppRgb);
            Assert.Equal(PixelFormat.Format24bppRgb, b.PixelFormat);
            Assert.Equal(128, R(b, 50, 20));

            using (var red = new Bitmap(400, 60))
            {
                using (Graphics rg = Graphics.FromImage(red))
                    rg.Clear(Color.Red);
                // A background image stretched over the area shows through wherever the graph
                // paints nothing, such as the top margin.
                b = (Bitmap)r.GetImage(400, 60, PixelFormat.Format32bppArgb, red, ImageLayout.Stretch);
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(200, 2).ToArgb());
            }
        }

        [Fact]
        public void GraphsDrawnAtAnOffsetStayWholeInTheirRectangles()
        {
            var b = new Bitmap(600, 300);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Red);
                // Two graphs are drawn on one shared red canvas at x = 100 and at tops of 50 and
                // 180. In each pass, a call to Draw with a null Graphics must throw
                // ArgumentNullException.
                foreach (int top in new[] { 50, 180 })
                {
                    var r = NewGraph();
                    r.Value = 60;
                    r.Draw(g, 100, top, 400, 60);
                    Assert.Throws<ArgumentNullException>(() => r.Draw(null, 400, 60));
                }
            }
            foreach (int top in new[] { 50, 180 })
            {
                // Each expected pixel is the default-graph position moved by (100, top).
                Assert.Equal(128, R(b, 150, top + 20));
                Assert.True(R(b, 300, top + 28) < 10, "bar");
                Assert.True(R(b, 390, top + 25) < 10, "target");
                Assert.Equal(231, R(b, 450, top + 28));
            }
            // These points are where the bar and target would fall without the offset, or areas
            // left of, between and right of the two rectangles; they must all stay red.
            foreach (Point p in new[] { new Point(200, 28), new Point(290, 25), new Point(50, 70), new Point(300, 150), new Point(550, 200) })
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(p.X, p.Y).ToArgb());
        }

        // A theme object as a theme controller hands it to C1BulletGraph.ThemeChanged: ThemeApplier
        // finds these methods by reflection.
        class Theme
        {
            /// <summary>
            /// Values are stored under full theme paths, and every getter indexes directly, so
            /// reading a path that was never set throws instead of returning a default.
            /// </summary>
            readonly Dictionary<string, object> _v = new Dictionary<string, object>();
            /// <summary>
            /// Set takes a short key and adds the bullet graph prefix, so tests can write keys such
            /// as "Ranges\Good\Color".
            /// </summary>
            public Theme Set(string key, object value) { _v[@"CynoLio\BulletGraph\" + key] = value; return this; }
            public bool HasValue(string p) { return _v.ContainsKey(p); }
            public Color GetColor(string p) { return (Color)_v[p]; }
            /// <summary>
            /// Convert lets a boxed double such as 2.0 or an int be read back as either type.
            /// </summary>
            public double GetDouble(string p) { return Convert.ToDouble(_v[p]); }
            public int GetInt(string p) { return Convert.ToInt32(_v[p]); }
            public bool GetBool(string p) { return (bool)_v[p]; }
            public string GetEnumStr(string p) { return _v[p].ToString(); }
            public string GetString(string p) { return _v[p].ToString(); }
            public Font GetFont(string p) { return (Font)_v[p]; }
            /// <summary>
            /// The given font is used when the theme has no font for the path.
            /// </summary>
            public Font GetMergedFont(string p, Font f) { return HasValue(p) ? (Font)_v[p] : f; }
        }

        [Fact]
        public void ThemeKeysSetBackColourAndStylesAndNullRestoresThem()
        {
            // The theme sets the back colour, both range colours and a solid blue border of
            // thickness 2 for the bar. The border style is stored as the string "Solid".
            var theme = new Theme().Set(@"Common\BackColor", Color.Blue).Set(@"Ranges\Good\Color", Color.Red)
                .Set(@"Ranges\Bad\Color", Color.Lime).Set(@"Ranges\Bar\Border\LineStyle", "Solid")
                .Set(@"Ranges\Bar\Border\Color", Color.Blue).Set(@"Ranges\Bar\Border\Thickness", 2.0);
            // What C1BulletGraph.ThemeChanged reads for the back colour.
            var applier = new ThemeApplier(theme);
            Assert.True(applier.HasValue(@"CynoLio\BulletGraph\Common\BackColor"));
            Assert.Equal(Color.Blue, applier.GetColor(@"CynoLio\BulletGraph\Common\BackColor"));

            var r = NewGraph();
            // The Bad colour is changed by hand before the theme is applied.
            r.CurrentTheme.Ranges.Bad.Color = Color.Green;
            r.ApplyTheme(theme);
            Bitmap b = Img(r);
            // The theme's red reaches the Good range. The Bad range keeps the hand-set green even
            // though the theme gives Lime.
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(200, 20).ToArgb());
            Assert.Equal(Color.Green.ToArgb(), b.GetPixel(50, 20).ToArgb());
            // The Ranges\Bar\Border keys are applied to the decorator named "Background".
            var bg = (CynoLioRange)((IGaugeElementOwner)r.Scale.Marks).Gauge.Decorators["Background"];
            Assert.Equal(CynoLioBorderStyle.Solid, bg.Border.LineStyle);
            Assert.Equal(2.0, bg.Border.Thickness);
            Assert.Equal(Color.Blue.ToArgb(), bg.Border.Color.ToArgb());

            // Applying a null theme puts back the default colours and the default border.
            r.ApplyTheme(null);
            Assert.Equal(179, R(Img(r), 200, 20));
            Assert.Equal(CynoLioBorderStyle.None, bg.Border.LineStyle);
        }
    }
}
