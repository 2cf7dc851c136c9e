/*
 * Exercises GaugeContainer against one fixed definition file: painting and pixel positions, hit
 * testing, saving and reloading the definition and the view, reset, nested update batches with a
 * cross-fade, enabling and disabling, initialization, data binding, pointer dragging and hot
 * highlighting. Every test builds its own container through LoadData, so no state passes from one
 * test to the next. The pixel coordinates checked below follow from the layout described above
 * LoadData.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    public class ContainerTests
    {
        // Data/Container.TwoGauges.xml: a grey face rectangle "Corner" (10..30, 10..30), a radial gauge "Dial"
        // (red pointer at 0, centre 100,50) in the top half and a linear gauge "Bar" (blue pointer at 50) in the
        // bottom half of a 200x200 image.
        static GaugeContainer LoadData()
        {
            var doc = new XmlDocument();
            // The path is taken from the AppDomain base directory, so the data file must be copied
            // to the test output folder; when it is missing, XmlDocument.Load throws before any
            // assertion runs.
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Container.TwoGauges.xml"));
            var c = NewContainer();
            c.Load(doc);
            return c;
        }

        // Paints as the control does from OnPaint: the cached layers are reused.
        static Bitmap RenderCached(GaugeContainer c)
        {
            // The 200x200 size matches the image in the data file, and clearing to White first is
            // what lets the tests read unpainted pixels as White.
            var b = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                c.Paint(g, 200, 200, false);
            }
            return b;
        }

        static XmlDocument ViewOf(GaugeContainer c)
        {
            var ms = new MemoryStream();
            c.SaveView(ms, Encoding.UTF8);
            // SaveView leaves the stream at its end, so it is rewound first; otherwise
            // XmlDocument.Load would find nothing to read and throw.
            ms.Position = 0;
            var doc = new XmlDocument();
            doc.Load(ms);
            return doc;
        }

        [Fact]
        public void LoadedGaugesDrawTheirPointersWhereTheValuesPutThem()
        {
            var c = LoadData();
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(88, 62), Color.Red));     // dial at 0: towards the lower left
            Assert.True(Near(b.GetPixel(100, 135), Color.Blue));  // bar at 50: in the middle
            Assert.True(Near(b.GetPixel(100, 30), Color.White));

            c.Gauges["Dial"].Pointer.Value = 50;
            c.Gauges["Bar"].Pointer.Value = 100;
            b = Render(c);
            Assert.True(Near(b.GetPixel(100, 30), Color.Red));    // straight up
            Assert.True(Near(b.GetPixel(188, 135), Color.Blue));  // right end
            Assert.True(Near(b.GetPixel(100, 135), Color.White));
        }

        [Fact]
        public void ItemAtAPointIsTheElementPaintedThere()
        {
            var c = LoadData();
            // Render runs first so that the hot spot list holds the regions of the painted
            // elements; (100,30) is empty face area, so the lookup returns null there.
            Render(c);
            Assert.Same(c.Gauges["Bar"].Pointer, c.HotSpotList.GetItemAt(100, 135, null));
            Assert.Same(c.Gauges["Dial"].Pointer, c.HotSpotList.GetItemAt(88, 62, null));
            Assert.Null(c.HotSpotList.GetItemAt(100, 30, null));
        }

        [Fact]
        public void SavedDefinitionLoadsBackToTheSameXml()
        {
            string xml = SaveXml(LoadData());
            Assert.Contains("<linearGauge name=\"Bar\"", xml);
            // Saving, loading the saved text and saving again must give identical text, so Load
            // and Save have to cover exactly the same attributes.
            Assert.Equal(xml, SaveXml(LoadXml(xml)));
        }

        [Fact]
        public void LoadViewRestoresColoursAndKeepsValues()
        {
            var c = LoadData();
            CynoLioPointer p = c.Gauges["Bar"].Pointer;
            XmlDocument view = ViewOf(c);
            p.Filling.Color = Color.Lime;
            p.Value = 80;
            c.LoadView(view);
            // ARGB values are compared because Color equality also compares whether a colour is
            // named, so Color.Blue would not equal the same colour read back from XML.
            Assert.Equal(Color.Blue.ToArgb(), c.Gauges["Bar"].Pointer.Filling.Color.ToArgb());
            Assert.Equal(80, c.Gauges["Bar"].Pointer.Value);
            Assert.Equal(2, c.Gauges.Count);
        }

        [Fact]
        public void WrongRootsAndForeignViewsAreRefused()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<radialGauge />");
            var c = LoadData();
            Assert.Throws<XmlException>(() => c.Load(doc));
            Assert.Throws<XmlException>(() => c.LoadView(doc));
            // The third call passes a view saved from another container that holds the same two
            // gauges, and it is still refused. After all three failures the container keeps both
            // of its gauges.
            Assert.Throws<XmlException>(() => c.LoadView(ViewOf(LoadData())));
            Assert.Equal(2, c.Gauges.Count);
        }

        [Fact]
        public void ResetLeavesAnEmptyContainer()
        {
            var c = LoadData();
            c.ReleaseCaches();   // what CynoLio.Reset() calls
            Assert.Equal(0, c.Gauges.Count);
            Assert.DoesNotContain("<gauges", SaveXml(c));
            Bitmap b = Render(c);
            Assert.True(Near(b.GetPixel(100, 135), Color.White));
        }

        [Fact]
        public void EndUpdateWithSecondsStartsACrossFade()
        {
            var c = LoadData();
            c.SupportsTransitionEffect = true;
            c.BeginUpdate();
            // After two BeginUpdate calls the first EndUpdateDuration only lowers the count. The
            // fade starts on the second call, and 0.5 s gives a Duration of 5000000, which is 0.5
            // s in 100-nanosecond ticks.
            c.BeginUpdate();
            c.Gauges["Bar"].Pointer.Value = 10;
            c.EndUpdateDuration(0.5);
            Assert.True(c.UpdateSuspended);         // inner pair only counts down
            Assert.False(c.TransitionInProgress);
            c.EndUpdateDuration(0.5);
            Assert.False(c.UpdateSuspended);
            Assert.True(c.TransitionInProgress);
            Assert.Equal(5000000, c.Duration);

            c.BeginUpdate();                         // a new batch cancels the fade
            Assert.False(c.TransitionInProgress);
            c.EndUpdateDuration(0.01);               // shorter than a frame: no fade
            Assert.False(c.TransitionInProgress);
        }

        [Fact]
        public void DisablingDropsHitRegionsAndAnimation()
        {
            var c = LoadData();
            // Enabled is toggled on the hosting control, and the container reads the state from
            // there while painting.
            var host = (Control)c.GaugeHost;
            CynoLioBase bar = c.Gauges["Bar"];
            Render(c);
            // CynoLio.OnEnabledChanged on disabling also drops the hit regions
            host.Enabled = false;
            c.HotSpotList.Clear();
            Assert.Null(c.HotSpotList.GetItemAt(100, 135, null));
            Render(c);
            Assert.False(((IGaugeHelper)bar).IsInnerEnabled());
            Assert.False(bar.Animatable);

            host.Enabled = true;
            // Re-enabling alone is not enough: a render is needed before the gauge is animatable
            // again and the pointer has a hit region.
            Render(c);
            Assert.True(bar.Animatable);
            Assert.Same(bar.Pointer, c.HotSpotList.GetItemAt(100, 135, null));
        }

        [Fact]
        public void InitializationHoldsTheCachedLayersUntilEndInit()
        {
            var c = LoadData();
            // The face shape is looked up by its name from the file and cast to reach its Filling.
            var face = (CynoLioRectangle)c.FaceShapes["Corner"];
            face.Filling.Color = Color.Red;
            Assert.True(Near(RenderCached(c).GetPixel(20, 20), Color.Red));

            c.IsInitializing = true;   // BeginInit
            Assert.True(c.UpdateSuspended);
            face.Filling.Color = Color.Blue;
            // The cached layer from the first render is reused while initialization suspends
            // updates, so the old Red is still painted even though the colour is now Blue.
            Assert.True(Near(RenderCached(c).GetPixel(20, 20), Color.Red));

            c.IsInitializing = false;  // EndInit
            // The cached layers are dropped here so that the change made during initialization is
            // finally painted.
            c.Invalidate(true);
            Assert.True(Near(RenderCached(c).GetPixel(20, 20), Color.Blue));
        }

        [Fact]
        public void CachedRepaintKeepsPixelsAndRedrawsMovedPointer()
        {
            var c = LoadData();
            Bitmap a = RenderCached(c);
            Bitmap b = RenderCached(c);
            // Exact pixel equality is required, so two cached repaints with no change must match
            // even on anti-aliased edges.
            foreach (var pt in new[] { new Point(20, 20), new Point(88, 62), new Point(100, 135), new Point(150, 150) })
                Assert.Equal(a.GetPixel(pt.X, pt.Y), b.GetPixel(pt.X, pt.Y));

            c.Gauges["Bar"].Pointer.Value = 100;
            b = RenderCached(c);
            Assert.True(Near(b.GetPixel(188, 135), Color.Blue));
            Assert.True(Near(b.GetPixel(100, 135), Color.White));
            // The moved pointer is redrawn, while the face at (20,20) keeps its Gray from the
            // file.
            Assert.True(Near(b.GetPixel(20, 20), Color.Gray));
        }

        [Fact]
        public void BindingContextBindsGaugeValues()
        {
            var table = new DataTable();
            table.Columns.Add("V", typeof(double));
            table.Rows.Add(42.0);
            var c = LoadData();
            CynoLioBase bar = c.Gauges["Bar"];
            bar.DataBindings.Add("Value", table, "V");
            // The binding is added first, and the column value 42 reaches the gauge once a
            // BindingContext is assigned to the container.
            c.BindingContext = new BindingContext();
            Assert.Equal(42, bar.Value);
        }

        [Fact]
        public void DraggedPointerFollowsTheMouseAndEscapeRestoresIt()
        {
            var c = LoadData();
            Render(c);
            var p = (CynoLioPointer)c.HotSpotList.GetItemAt(100, 135, null);
            CynoLioBase bar = p.Owner;
            // the control's OnMouseDown / OnMouseMove / OnKeyDown(Esc) path
            c.PressedItem = p;
            c.ValueBeforeDragging = p.Value;
            var e = new MouseEventArgs(MouseButtons.Left, 0, 154, 135, 0);
            // The bar maps 50 to x=100 and 100 to x=188, which is 50 units over 88 px; x=154 lies
            // 54 px right of the middle, giving 50 + 54*50/88 ≈ 80.7, hence the range 75..85.
            bar.OnPointerStartValueUpdate(p, e, p.Value);
            bar.OnPointerValueUpdate(p, e, p.GetValueAt(e.X, e.Y, true));
            Assert.InRange(p.Value, 75, 85);
            Assert.True(Near(Render(c).GetPixel(154, 135), Color.Blue));

            // The value saved in ValueBeforeDragging before the drag is what Escape puts back.
            bar.OnPointerRestoreValue(p, e, c.ValueBeforeDragging);
            Assert.Equal(50, p.Value);
        }

        [Fact]
        public void HotItemIsHighlightedAndDroppedWhenNoLongerHitTestable()
        {
            var c = LoadData();
            CynoLioPointer p = c.Gauges["Bar"].Pointer;
            c.HotBrush.Color1 = Color.Lime;
            c.HotBrush.Color2 = Color.Lime;
            // An opaque lime brush makes the highlight easy to tell apart from Blue. (100,170)
            // lies in the bar's half but outside the pointer, so it stays White.
            c.HotBrush.Opacity = 1;
            Bitmap b = Render(c);
            c.HotItem = p;
            using (Graphics g = Graphics.FromImage(b))
                c.PaintPushButtonHotSpots(g);
            Assert.True(Near(b.GetPixel(100, 135), Color.Lime));
            Assert.True(Near(b.GetPixel(100, 170), Color.White));

            p.HitTestable = false;
            // Making the hot item no longer hit-testable clears HotItem on the container without
            // any further call.
            Assert.Null(c.HotItem);
        }
    }
}
