/*
 * Checks the shared appearance elements: fillings, borders, shadows, gradients, value colours and
 * images, custom images, hot spots and clippings. Some tests render shapes placed by Rect into a
 * 200 by 200 bitmap and probe pixels; others call GetBrush, GetPen or the lookup methods directly
 * and inspect the returned GDI+ objects. Named common items are looked up in the gauge's
 * collections before the container's, and items added after an element is configured change what
 * it returns at once. The XML tests save through TestHost and read back, checking that defaults
 * are neither written nor lost.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    public class ElementTests
    {
        static CynoLioRectangle Rect(ShapeCollection shapes, string name, double w, double h, double cx, double cy, Color fill)
        {
            // CenterPointX and CenterPointY are fractions of the owner's area while Width and
            // Height are pixels: in a 200-pixel container, 0.5 puts a 100×60 rectangle at x
            // 50..150, y 70..130. The border is turned off so edges test as the fill colour.
            var r = new CynoLioRectangle { Name = name, Width = w, Height = h, CenterPointX = cx, CenterPointY = cy };
            r.Filling.Color = fill;
            r.Border.LineStyle = CynoLioBorderStyle.None;
            shapes.Add(r);
            return r;
        }

        static void Argb(Color expected, Color actual)
        {
            // Compares by ARGB value, because a named colour and an equal unnamed one are not
            // equal as Color structs.
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        [Fact]
        public void GradientFillingAndBorderAreDrawnOnTheShape()
        {
            var c = NewContainer();
            var r = Rect(c.FaceShapes, "R", 100, 60, 0.5, 0.5, Color.Red);
            r.Filling.BrushType = CynoLioBrushType.Gradient;
            r.Filling.Color2 = Color.Blue;
            r.Gradient.Direction = CynoLioGradientDirection.Horizontal;
            r.Border.LineStyle = CynoLioBorderStyle.Solid;
            r.Border.Color = Color.Black;
            // A negative Thickness is taken as pixels, so a 6-pixel black border is drawn; x 50
            // and y 71 lie on it, while x 58 already shows the red gradient start.
            r.Border.Thickness = -6;
            Bitmap b = Render(c);
            // A horizontal gradient runs from Color at the left to Color2 at the right.
            Assert.True(Near(b.GetPixel(58, 100), Color.Red));
            Assert.True(Near(b.GetPixel(142, 100), Color.Blue));
            Assert.True(Near(b.GetPixel(50, 100), Color.Black));
            Assert.True(Near(b.GetPixel(100, 71), Color.Black));
            Assert.True(Near(b.GetPixel(30, 100), Color.White));
        }

        [Fact]
        public void BrushesAndPensFollowTheirTypesAndFallBacks()
        {
            var c = NewContainer();
            var f = Rect(c.FaceShapes, "R", 50, 50, 0.5, 0.5, Color.Red).Filling;
            var bounds = new ElementBounds(0, 0, 50, 50);
            f.BrushType = CynoLioBrushType.Hatch;
            f.HatchStyle = CynoLioHatchStyle.Cross;
            var hb = (HatchBrush)f.GetBrush(bounds);
            Assert.Equal(HatchStyle.Cross, hb.HatchStyle);
            Argb(Color.Red, hb.ForegroundColor);
            Argb(c.BackColor, hb.BackgroundColor);   // empty Color2 -> ambient back colour
            f.SwapColors = true;
            // SwapColors exchanges the two roles, and Opacity 0.5 lowers Color's alpha to 128
            // while the ambient back colour stays as it is.
            f.Opacity = 0.5;
            hb = (HatchBrush)f.GetBrush(bounds);
            Argb(c.BackColor, hb.ForegroundColor);
            Argb(Color.FromArgb(128, Color.Red), hb.BackgroundColor);

            f.BrushType = CynoLioBrushType.Gradient;
            Assert.IsType<LinearGradientBrush>(f.GetBrush(bounds));
            // An area 1 pixel wide gives a SolidBrush instead of the gradient.
            Assert.IsType<SolidBrush>(f.GetBrush(new ElementBounds(0, 0, 1, 50)));   // too thin for a gradient
            f.BrushType = CynoLioBrushType.Texture;
            // Texture without an image yields no brush at all, so callers must allow for null.
            Assert.Null(f.GetBrush(bounds));
            f.TextureImage = new Bitmap(4, 4);
            f.WrapMode = WrapMode.TileFlipX;
            Assert.Equal(WrapMode.TileFlipX, ((TextureBrush)f.GetBrush(bounds)).WrapMode);

            var bd = ((CynoLioRectangle)c.FaceShapes[0]).Border;
            Assert.Null(bd.GetPen(4));   // LineStyle None
            bd.LineStyle = CynoLioBorderStyle.Dash;
            // A positive Thickness scales the argument given to GetPen, 0.5 × 4 = 2; a negative
            // one is an absolute width, -3 giving 3 whatever the argument.
            bd.Thickness = 0.5;
            var pen = bd.GetPen(4);
            Assert.Equal(2f, pen.Width);
            Assert.Equal(DashStyle.Dash, pen.DashStyle);
            Argb(c.ForeColor, pen.Color);   // empty colour -> ambient fore colour
            bd.Thickness = -3;
            Assert.Equal(3f, bd.GetPen(4).Width);
            // A transparent border colour also produces no pen.
            bd.Color = Color.Transparent;
            Assert.Null(bd.GetPen(4));
        }

        [Fact]
        public void DefaultAppearanceWritesNothingAndReadsBackTheDefaults()
        {
            var c = NewContainer();
            var r = new CynoLioRectangle { Name = "R" };
            c.FaceShapes.Add(r);
            // An untouched filling, border and shadow are left out of the XML entirely.
            string xml = SaveXml(c);
            Assert.DoesNotContain("<filling", xml);
            Assert.DoesNotContain("<border", xml);
            Assert.DoesNotContain("<shadow", xml);

            r.Filling.Color = Color.Red;
            r.Border.Thickness = -2;
            r.Shadow.Visible = true;
            r.Shadow.OffsetX = 3;
            var r2 = (CynoLioRectangle)LoadXml(SaveXml(c)).FaceShapes["R"];
            Argb(Color.Red, r2.Filling.Color);
            Assert.Equal(-2, r2.Border.Thickness);
            Assert.True(r2.Shadow.Visible);
            Assert.Equal(3, r2.Shadow.OffsetX);
            Assert.True(double.IsNaN(r2.Shadow.OffsetY));   // unset shadow values stay "inherit"

            // a node without attributes read into used objects restores the defaults
            XmlNode empty = new XmlDocument().CreateElement("x");
            r2.Filling.Read(empty);
            r2.Border.Read(empty);
            r2.Shadow.Read(empty);
            Assert.True(r2.Filling.Color.IsEmpty);
            // 0.1 is the default thickness, i.e. a tenth of the size passed to GetPen.
            Assert.Equal(0.1, r2.Border.Thickness);
            Assert.False(r2.Shadow.Visible);
            Assert.True(double.IsNaN(r2.Shadow.OffsetX));
        }

        [Fact]
        public void ElementUsesTheGaugesCommonFillingBeforeTheContainers()
        {
            var c = NewContainer();
            // Container and gauge both define Chrome. A sits on the container and gets lime; B
            // sits on the gauge and gets the gauge's blue, the name overriding its own red
            // filling.
            c.CommonFillings.Add(new CommonFilling { Name = "Chrome", Color = Color.Lime });
            var g = new C1RadialGauge();
            // Viewport X and Y move the gauge's area away from the container's corner, keeping the
            // two rectangles apart.
            g.Viewport.X = 100;
            g.Viewport.Y = 100;
            c.Gauges.Add(g);
            g.CommonFillings.Add(new CommonFilling { Name = "Chrome", Color = Color.Blue });
            Rect(c.FaceShapes, "A", 40, 40, 0.25, 0.25, Color.Red).Filling.CommonFillingName = "Chrome";
            Rect(g.FaceShapes, "B", 100, 100, 0.5, 0.5, Color.Red).Filling.CommonFillingName = "Chrome";
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(50, 50), Color.Lime));
            Assert.True(Near(b.GetPixel(170, 140), Color.Blue));
            Assert.True(Near(b.GetPixel(100, 100), Color.White));
        }

        [Fact]
        public void CommonItemsAreLookedUpInTheGaugeFirstThenInTheContainer()
        {
            var c = NewContainer();
            var g = new C1RadialGauge();
            c.Gauges.Add(g);
            var r = Rect(g.FaceShapes, "R", 40, 40, 0.5, 0.5, Color.Red);
            r.Border.LineStyle = CynoLioBorderStyle.Solid;
            r.Border.Color = Color.Red;
            r.Border.CommonBorderName = "X";
            r.Shadow.CommonShadowName = "X";
            r.Filling.BrushType = CynoLioBrushType.Gradient;
            r.Gradient.CommonGradientName = "X";
            var bounds = new ElementBounds(0, 0, 40, 40);

            // only the element's own settings while no item has the name
            Argb(Color.Red, r.Border.GetPen(1).Color);

            c.CommonBorders.Add(new CommonBorder { Name = "X", Color = Color.Blue });
            c.CommonShadows.Add(new CommonShadow { Name = "X", Color = Color.Blue, Visible = true });
            c.CommonGradients.Add(new CommonGradient { Name = "X", Direction = CynoLioGradientDirection.RadialInner });
            // Once the container has items named X, border colour, shadow and gradient come from
            // them: a blue pen, a visible blue shadow, and RadialInner giving a PathGradientBrush.
            Argb(Color.Blue, r.Border.GetPen(1).Color);
            Assert.True(r.Shadow.UpdateValues());
            // ColorInternal is compared at full alpha, so only its RGB part is checked.
            Argb(Color.Blue, Color.FromArgb(255, r.Shadow.ColorInternal));
            Assert.IsType<PathGradientBrush>(r.Filling.GetBrush(bounds));

            var gb = new CommonBorder { Name = "X", Color = Color.Lime };
            g.CommonBorders.Add(gb);
            g.CommonShadows.Add(new CommonShadow { Name = "X", Color = Color.Lime, Visible = false });
            g.CommonGradients.Add(new CommonGradient { Name = "X", Direction = CynoLioGradientDirection.Vertical });
            // Items of the same name in the gauge take precedence: a lime pen, a hidden shadow so
            // UpdateValues returns false, and Vertical giving a LinearGradientBrush.
            Argb(Color.Lime, r.Border.GetPen(1).Color);
            Assert.False(r.Shadow.UpdateValues());
            Assert.IsType<LinearGradientBrush>(r.Filling.GetBrush(bounds));

            // an item belongs to one collection only
            Assert.Throws<InvalidOperationException>(() => c.CommonBorders.Add(gb));
        }

        [Fact]
        public void MarksTakeTheColourOfTheValueBelowThemWithoutFalloff()
        {
            var c = NewContainer();
            var g = new C1LinearGauge();
            c.Gauges.Add(g);
            g.Value = 50;
            // Falloff None gives each mark the colour of the value colour at or below it, with no
            // blending.
            var m = new CynoLioMarks { Interval = 20, Width = 4, Length = 20, ValueColorFalloff = CynoLioValueColorFalloff.None };
            m.ValueColors.Add(new CynoLioValueColor(0, Color.Blue, 1));
            m.ValueColors.Add(new CynoLioValueColor(double.NaN, 0, Color.Red, 1));   // at the pointer's value
            g.Decorators.Add(m);
            // At 400 pixels wide, value v sits at x = 20 + 3.6 v: marks at 40 and 60 land on x 164
            // and 236, and x 200 is value 50, between marks. 40 is below the pointer's 50 and
            // stays blue; 60 and 100 are at or above it and turn red.
            Bitmap b = Render(c, 400, 100);
            Assert.True(Near(b.GetPixel(164, 80), Color.Blue));   // 40
            Assert.True(Near(b.GetPixel(236, 80), Color.Red));    // 60
            Assert.True(Near(b.GetPixel(380, 80), Color.Red));    // 100
            Assert.True(Near(b.GetPixel(200, 80), Color.White));
        }

        [Fact]
        public void ValueColourAndImageArePickedByValue()
        {
            var c = NewContainer();
            var g = new C1LinearGauge();
            c.Gauges.Add(g);
            var m = new CynoLioMarks();
            g.Decorators.Add(m);
            g.Value = 30;
            // Rendered once after setting the value and before the colours are added; the
            // pointer-bound colour then resolves to 30.
            Render(c);
            var atPointer = new CynoLioValueColor(double.NaN, 0, Color.Lime, 1);
            m.ValueColors.Add(new CynoLioValueColor(80, Color.Red, 1));
            m.ValueColors.Add(new CynoLioValueColor(double.NaN, Color.Black, 1));   // neither value nor pointer
            m.ValueColors.Add(atPointer);
            m.ValueColors.Add(new CynoLioValueColor(10, Color.Blue, 1));
            ValueColorCollection vcs;
            Assert.Equal(CynoLioValueColorFalloff.Linear, m.GetValueColors(out vcs));
            var sorted = vcs.GetSortedList(m);
            // The sorted list drops the entry with neither value nor pointer and orders the rest
            // by resolved value, with the pointer-bound one at 30.
            Assert.Equal(new[] { 10.0, 30.0, 80.0 }, sorted.ConvertAll(v => v.InnerValue));
            Assert.Same(atPointer, sorted[1]);

            // a named colour map wins over the decorator's own colours and falloff
            var map = new CommonColorMap { Name = "M", ValueColorFalloff = CynoLioValueColorFalloff.None };
            g.ColorMaps.Add(map);
            m.ColorMapName = "M";
            // GetValueColors returns the falloff to use and hands out the collection that applies;
            // with the map named, both come from the map.
            Assert.Equal(CynoLioValueColorFalloff.None, m.GetValueColors(out vcs));
            Assert.Same(map.ValueColors, vcs);

            // value images: sorted by value, a common image name gives the shared image
            var shared = new CommonImage { Name = "S" };
            g.CommonImages.Add(shared);
            var vi1 = new CynoLioValueImage { Value = 50 };
            vi1.CustomImage.CommonImageName = "S";
            var vi0 = new CynoLioValueImage { Value = 5 };
            m.ValueImages.Add(vi1);
            m.ValueImages.Add(vi0);
            // Sorted by Value, so the image at 5 comes first although it was added second; the
            // image at 50 resolves through its common image name to the shared CynoLioCustomImage.
            var images = m.ValueImages.GetSortedItems(m);
            Assert.Same(vi0, images[0]);
            Assert.Same(shared.CynoLioCustomImage, images[1].InnerCustomImage);
        }

        [Fact]
        public void CustomImageDisposesTheRenderingThatItRebuilds()
        {
            var c = NewContainer();
            var g = new C1RadialGauge();
            c.Gauges.Add(g);
            CynoLioCustomImage image = g.Pointer.CustomImage;
            image.Image = new Bitmap(4, 4);
            Image first = image.RenderedImage_;
            // Changing Opacity rebuilds RenderedImage_ and disposes the previous bitmap; reading
            // Width from a disposed GDI+ image throws ArgumentException.
            image.Opacity = 0.5;
            Assert.NotSame(first, image.RenderedImage_);
            Assert.Throws<ArgumentException>(() => first.Width);
        }

        [Fact]
        public void HotAreaOfCustomShapedMarksCoversEveryMark()
        {
            var c = NewContainer();
            var g = new C1LinearGauge();
            c.Gauges.Add(g);
            var m = new CynoLioMarks { Interval = 20, Width = 4, Length = 20, Shape = CynoLioMarkShape.Custom };
            m.Filling.Color = Color.Red;
            g.Decorators.Add(m);
            // Custom-shaped marks at 400 wide: value 0 is at x 20, value 20 at x 92, and x 58
            // (about 10.6) lies between them.
            Assert.True(Near(Render(c, 400, 100).GetPixel(20, 80), Color.Red));
            // the united outlines (painted as the hot highlight) must hold the marks too
            Region hot = c.HotSpotList.ItemAt(m).HotSpotRegion;
            Assert.True(hot.IsVisible(20, 80));
            Assert.True(hot.IsVisible(92, 80));
            // The gap between marks must stay out of the region, so the region is a union of
            // outlines, not a bounding box.
            Assert.False(hot.IsVisible(58, 80));
        }

        [Fact]
        public void ClippingScalesTheNamedShapeAndCombinesInTurn()
        {
            var c = NewContainer();
            Rect(c.FaceShapes, "Frame", 50, 40, 0.25, 0.25, Color.Red);          // x 25..75, y 30..70
            // Fully transparent, so the bar only serves as a clipping source and never shows.
            Rect(c.FaceShapes, "Bar", 10, 100, 0.25, 0.25, Color.FromArgb(0, 0, 0, 0));   // x 45..55
            var seg = new CynoLioSegment { CenterPointX = 0.25, CenterPointY = 0.25, OuterRadius = 30 };
            seg.Filling.Color = Color.Lime;
            seg.Border.LineStyle = CynoLioBorderStyle.None;
            c.FaceShapes.Add(seg);
            // ScaleFactor 0.5 shrinks Frame about its centre to x 37.5..62.5, y 40..60 before
            // intersecting. x 60 lies inside that, while x 66 lies outside it but still on the red
            // frame.
            seg.Clippings.Add(new CynoLioClipping("Frame", CynoLioClipOperation.Intersect, 0.5));
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(60, 50), Color.Lime));   // inside the half-size frame
            Assert.True(Near(b.GetPixel(66, 50), Color.Red));    // inside the frame, outside its half

            Func<CynoLioClipOperation, Bitmap> render = op =>
            {
                // Each call rebuilds the list: first the segment is intersected with Bar (x
                // 45..55), then combined with Frame by the given operation.
                seg.Clippings.Clear();
                seg.Clippings.Add(new CynoLioClipping("Bar", CynoLioClipOperation.Intersect, 1.0));
                seg.Clippings.Add(new CynoLioClipping("Frame", op, 1.0));
                return Render(c);
            };
            // Union: (50,25) is in Bar above the frame and (30,50) is in Frame outside Bar, so
            // both are lime; (35,28) is in neither.
            b = render(CynoLioClipOperation.Union);
            Assert.True(Near(b.GetPixel(50, 25), Color.Lime));
            Assert.True(Near(b.GetPixel(30, 50), Color.Lime));
            Assert.True(Near(b.GetPixel(35, 28), Color.White));
            // Xor drops the overlap, so at (50,50) the red frame shows through, while Bar alone
            // still clips in lime.
            b = render(CynoLioClipOperation.Xor);
            Assert.True(Near(b.GetPixel(50, 25), Color.Lime));
            Assert.True(Near(b.GetPixel(50, 50), Color.Red));
            // Replace discards the Bar result and uses Frame alone.
            b = render(CynoLioClipOperation.Replace);
            Assert.True(Near(b.GetPixel(50, 25), Color.White));
            Assert.True(Near(b.GetPixel(30, 50), Color.Lime));
        }
    }
}
