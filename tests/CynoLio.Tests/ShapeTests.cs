/*
 * Renders gauge containers onto 200 by 200 white bitmaps through TestHost and samples pixels to
 * check where face shapes, cover shapes, shadows and clippings land. It then checks hit testing
 * and an XML save and load round trip. Most tests build on RedFrame.
 */
using System.Drawing;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    public class ShapeTests
    {
        /// <summary>
        /// Adds a borderless red 50 by 40 rectangle at centre point 0.25, which on a 200-pixel
        /// bitmap spans about x 25 to 75 and y 30 to 70; its name lets clippings refer to it.
        /// </summary>
        static CynoLioRectangle RedFrame(GaugeContainer c)
        {
            var r = new CynoLioRectangle { Name = "Frame", Width = 50, Height = 40, CenterPointX = 0.25, CenterPointY = 0.25 };
            r.Filling.Color = Color.Red;
            r.Border.LineStyle = CynoLioBorderStyle.None;
            c.FaceShapes.Add(r);
            return r;
        }

        [Fact]
        public void FaceShapeIsDrawnWhereItsViewportAndCentrePutIt()
        {
            var c = NewContainer();
            var r = RedFrame(c);
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(50, 50), Color.Red));
            // (80,50) is 30 pixels right of the centre, past the 25-pixel half width.
            Assert.True(Near(b.GetPixel(80, 50), Color.White));

            // Moving the viewport 100 pixels right is expected to carry the centre from x 50 to x
            // 150.
            r.Viewport.X = 100;
            b = Render(c);
            Assert.True(Near(b.GetPixel(150, 50), Color.Red));
            Assert.True(Near(b.GetPixel(50, 50), Color.White));
        }

        [Fact]
        public void ShadowIsDrawnAtItsOffsetBehindTheShape()
        {
            var c = NewContainer();
            var r = RedFrame(c);
            r.Shadow.Visible = true;
            r.Shadow.OffsetX = 5;
            r.Shadow.OffsetY = 5;
            r.Shadow.Opacity = 1;
            r.Shadow.Color = Color.Black;
            Bitmap b = Render(c);
            // With a 5-pixel offset the shadow spans about x 30 to 80 and y 35 to 75, so (77,72)
            // is covered by the shadow alone, while (50,50) shows the shape drawn over it.
            Assert.True(Near(b.GetPixel(77, 72), Color.Black));
            Assert.True(Near(b.GetPixel(50, 50), Color.Red));
        }

        [Fact]
        public void CoverShapeIsDrawnOverFaceShape()
        {
            var c = NewContainer();
            RedFrame(c);
            // A 359-degree sweep with radius 30 makes a near-full disc; (50,40) is 10 pixels from
            // its centre and inside the frame, so blue there means cover shapes paint after face
            // shapes.
            var s = new CynoLioSector { CenterPointX = 0.25, CenterPointY = 0.25, OuterRadius = 30, CenterRadius = 0, InnerRadius = 0, SweepAngle = 359 };
            s.Filling.Color = Color.Blue;
            s.Border.LineStyle = CynoLioBorderStyle.None;
            c.CoverShapes.Add(s);
            Assert.True(Near(Render(c).GetPixel(50, 40), Color.Blue));
        }

        [Fact]
        public void ClippingByNamedShapeExcludesOrIntersects()
        {
            var c = NewContainer();
            RedFrame(c);
            var seg = new CynoLioSegment { CenterPointX = 0.25, CenterPointY = 0.25, OuterRadius = 30 };
            seg.Filling.Color = Color.Lime;
            seg.Border.LineStyle = CynoLioBorderStyle.None;
            c.FaceShapes.Add(seg);

            // Exclude removes the frame's area from the segment: (50,50) shows the red frame
            // beneath, while (50,25) is outside the frame but within the 30-pixel radius, so it
            // stays lime.
            seg.Clippings.Add(new CynoLioClipping("Frame", CynoLioClipOperation.Exclude, 1.0));
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(50, 50), Color.Red));
            Assert.True(Near(b.GetPixel(50, 25), Color.Lime));

            // Intersect keeps only the part inside the frame, so the same two pixels flip to lime
            // and white.
            seg.Clippings.Clear();
            seg.Clippings.Add(new CynoLioClipping("Frame", CynoLioClipOperation.Intersect, 1.0));
            b = Render(c);
            Assert.True(Near(b.GetPixel(50, 50), Color.Lime));
            Assert.True(Near(b.GetPixel(50, 25), Color.White));
        }

        [Fact]
        public void HitRegionOfAShapeFollowsItsExcludeClipping()
        {
            var c = NewContainer();
            var hole = new CynoLioRectangle { Name = "Hole", Width = 40, Height = 40 };
            hole.Filling.Color = Color.FromArgb(0, 0, 0, 0);
            var big = new CynoLioRectangle { Width = 100, Height = 100, HitTestable = true };
            big.Filling.Color = Color.Red;
            big.Clippings.Add(new CynoLioClipping("Hole", CynoLioClipOperation.Exclude, 1.0));
            c.FaceShapes.Add(hole);
            c.FaceShapes.Add(big);
            Bitmap b = Render(c);
            // The assertions expect the excluded hole around (100,100) to leave white paint and no
            // hot spot, while (60,60) lies outside the hole and hits the big rectangle.
            Assert.True(Near(b.GetPixel(100, 100), Color.White));
            Assert.Same(big, c.HotSpotList.GetItemAt(60, 60, null));
            Assert.Null(c.HotSpotList.GetItemAt(100, 100, null));
        }

        [Fact]
        public void GaugeFaceShapeIsPlacedInTheGaugeViewport()
        {
            var c = NewContainer();
            var gauge = new C1RadialGauge();
            gauge.Viewport.X = 100;
            gauge.Viewport.Y = 100;
            c.Gauges.Add(gauge);
            var r = new CynoLioRectangle();
            r.Filling.Color = Color.Navy;
            r.Border.LineStyle = CynoLioBorderStyle.None;
            gauge.FaceShapes.Add(r);
            Bitmap b = Render(c);
            // The rectangle is placed relative to the gauge viewport at (100,100), so it appears
            // at the lower right and not near the origin.
            Assert.True(Near(b.GetPixel(150, 110), Color.Navy));
            Assert.True(Near(b.GetPixel(50, 50), Color.White));
        }

        [Fact]
        public void ShapesSaveAndLoadThroughXml()
        {
            var c = NewContainer();
            RedFrame(c).HitTestable = true;
            var seg = new CynoLioSegment { Name = "S" };
            seg.Viewport.Width = 50;
            seg.Clippings.Add(new CynoLioClipping("Frame", CynoLioClipOperation.Exclude, 0.5));
            c.CoverShapes.Add(seg);
            c.CoverShapes.Add(new CynoLioCaption { Text = "WWWW", Width = 150, DirectionVertical = true });

            var c2 = LoadXml(SaveXml(c));
            var r2 = (CynoLioRectangle)c2.FaceShapes["Frame"];
            Assert.Equal(50, r2.Width);
            Assert.Equal(0.25, r2.CenterPointX);
            Assert.Equal(Color.Red.ToArgb(), r2.Filling.Color.ToArgb());
            Assert.True(r2.HitTestable);
            var s2 = (CynoLioSegment)c2.CoverShapes["S"];
            Assert.Equal(50, s2.Viewport.Width);
            Assert.Equal(CynoLioClipOperation.Exclude, s2.Clippings[0].Operation);
            Assert.Equal(0.5, s2.Clippings[0].ScaleFactor);
            // The caption has no name, so it is fetched by index, which relies on the load keeping
            // the collection order.
            var cap = (CynoLioCaption)c2.CoverShapes[1];
            Assert.Equal("WWWW", cap.Text);
            Assert.True(cap.DirectionVertical);
        }
    }
}
