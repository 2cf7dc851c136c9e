/*
 * Tests linear and radial gauges in a GaugeContainer from TestHost, mostly by rendering them to a
 * 200 x 200 bitmap and checking colours at points found from the geometry in the first comment
 * below. Bar and Dial add a gauge to the container and make its pointer a borderless rectangle
 * with a plain fill, so a sampled pixel is either that fill or background. The value tests use
 * Value, UpdateValue, IncValue and GetValueAt, which turns a point back into a value. Further
 * tests cover timed sweeps driven by SetSweeping, logarithmic, reversed and off-position scales,
 * which container or gauge owns a gauge, pointer or decorator, and round trips of gauges, pointers
 * and caps through XML.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;
using static C1.Win.CynoLio.Tests.TestHost;

namespace C1.Win.CynoLio.Tests
{
    public class GaugeTests
    {
        // 200x200: a horizontal linear gauge (0..100) puts v at x = 10 + 1.8v, its pointer at y = 36..100; a radial
        // gauge is centred at (100, 100), its pointer from 20 px behind the centre to 60 px out.
        static void Style(CynoLioPointer p, Color color, double length = 40)
        {
            // No border is drawn, so every pixel inside the pointer is exactly the fill colour.
            p.Shape = CynoLioPointerShape.Rectangle;
            p.Length = length;
            p.Width = 10;
            p.Border.LineStyle = CynoLioBorderStyle.None;
            p.Filling.Color = color;
        }

        static C1LinearGauge Bar(GaugeContainer c, Color color)
        {
            var g = new C1LinearGauge();
            c.Gauges.Add(g);
            Style(g.Pointer, color);
            return g;
        }

        /// <summary>
        /// The radial pointer is 80 px long, and its blue borderless cap has a radius of 15 px
        /// around the centre.
        /// </summary>
        static C1RadialGauge Dial(GaugeContainer c)
        {
            var g = new C1RadialGauge();
            c.Gauges.Add(g);
            Style(g.Pointer, Color.Red, 80);
            g.Cap.Radius = 15;
            g.Cap.Border.LineStyle = CynoLioBorderStyle.None;
            g.Cap.Filling.Color = Color.Blue;
            return g;
        }

        /// <summary>
        /// The comparison goes through TestHost.Near rather than exact equality.
        /// </summary>
        static bool Is(Bitmap b, int x, int y, Color c) { return Near(b.GetPixel(x, y), c); }
        /// <summary>
        /// The default y = 60 lies inside a linear pointer, which spans y = 36 to 100.
        /// </summary>
        static bool Red(Bitmap b, int x, int y = 60) { return Is(b, x, y, Color.Red); }
        /// <summary>
        /// Gives the current time in seconds (ticks divided by ten million), the unit that
        /// SetSweeping takes in these tests.
        /// </summary>
        static double Now() { return DateTime.UtcNow.Ticks / 1e7; }

        // The pointer alone, drawn at the value its last tick gave it.
        static Bitmap PaintPointer(CynoLioPointer p)
        {
            // Paints only the pointer onto a white canvas, without rendering the container, so the
            // picture shows the pointer at its current sweep position.
            var b = new Bitmap(200, 200);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                ((IPainter)p).Paint(g, false);
            }
            return b;
        }

        static string Xml(Action<XmlWriter> save)
        {
            var sb = new StringBuilder();
            // Leaving out the XML declaration lets two saves be compared as plain strings. The
            // writer is disposed before sb is read, so all output has been flushed.
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                save(w);
            return sb.ToString();
        }

        /// <summary>
        /// Pointer and cap Load take an XmlDocument, not a stream.
        /// </summary>
        static XmlDocument Doc(string xml) { var d = new XmlDocument(); d.LoadXml(xml); return d; }

        [Fact]
        public void LinearGaugeDrawsThePointerWhereTheValuePutsIt()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            g.Value = 50;
            Bitmap b = Render(c);
            // A value of 50 places the pointer at x = 10 + 1.8 * 50 = 100.
            Assert.True(Red(b, 100) && !Red(b, 40));
            var image = new Bitmap(10, 40);
            using (Graphics gr = Graphics.FromImage(image))
                gr.Clear(Color.Red);
            g.Pointer.CustomImage.Image = image;    // drawn upright along the pointer, as the shape is
            b = Render(c);
            // The 10 x 40 image fills the same area as the rectangle shape: red at y = 40 and y =
            // 95 on the value line, but not at x = 80.
            Assert.True(Red(b, 100, 40) && Red(b, 100, 95) && !Red(b, 80));
            g.Pointer.CustomImage.Image = null;
            g.Orientation = CynoLioOrientation.Vertical;
            b = Render(c);
            // When vertical, the axes swap: value 50 is at y = 100, and the pointer lies across x
            // = 36 to 100.
            Assert.True(Red(b, 60, 100) && !Red(b, 100, 60));
        }

        [Fact]
        public void RadialGaugeDrawsItsCapInFrontOfOrBehindThePointers()
        {
            var c = NewContainer();
            var g = Dial(c);
            var circle = new CynoLioCapCircle { Radius = 5 };
            g.Cap.MoreCircles.Add(circle);
            circle.Filling.Color = Color.Lime;
            g.Value = 50;   // straight up
            Bitmap b = Render(c);
            // At value 50 the pointer points up, so (100, 50) is red. (100, 150) is past the 20 px
            // tail below the centre and stays white.
            Assert.True(Red(b, 100, 50) && Is(b, 100, 150, Color.White));
            // By default the cap is drawn over the pointer, with the extra lime circle of radius 5
            // drawn in the middle of the cap.
            Assert.True(Is(b, 100, 94, Color.Blue) && Is(b, 100, 100, Color.Lime));

            g.Cap.BehindPointers = true;
            b = Render(c);
            // With BehindPointers set, the pointer covers the cap along its 10 px width, and the
            // cap only shows beside it, at x = 110.
            Assert.True(Red(b, 100, 94) && Red(b, 100, 100) && Is(b, 110, 100, Color.Blue));
        }

        [Fact]
        public void GaugesShareAContainerButBelongToOnlyOne()
        {
            var c = NewContainer();
            var top = Bar(c, Color.Red);
            var bottom = Bar(c, Color.Blue);
            top.Viewport.Height = 100;
            bottom.Viewport.Y = 100;
            top.Value = 20;
            bottom.Value = 80;
            Bitmap b = Render(c);
            // The top gauge fills only the upper 100 px. Its value 20 is at x = 10 + 36 = 46, and
            // value 80 in the lower gauge is at x = 154.
            Assert.True(Red(b, 46, 30) && !Red(b, 154, 30));
            Assert.True(Is(b, 154, 135, Color.Blue) && Is(b, 46, 135, Color.White));

            var other = NewContainer();
            // A gauge already in one container cannot be added to another. The failed add leaves
            // the second container empty, and the gauge keeps its first container.
            Assert.Throws<ApplicationException>(() => other.Gauges.Add(top));
            Assert.Equal(0, other.Gauges.Count);
            Assert.Same(c, top.GaugeContainer);
        }

        [Fact]
        public void MainPointerAndMorePointersAreDrawn()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            var more = new CynoLioPointer();
            g.MorePointers.Add(more);
            Style(more, Color.Blue);
            g.Value = 20;
            more.Value = 80;
            Bitmap b = Render(c);
            // The main pointer at 20 and the extra pointer at 80 are both drawn, and the midpoint
            // between them stays white.
            Assert.True(Red(b, 46) && Is(b, 154, 60, Color.Blue) && Is(b, 100, 60, Color.White));
        }

        [Fact]
        public void ValueChangeSweepsThePointerOverTheTicks()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            CynoLioPointer p = g.Pointer;
            // With a 100 s sweep over the 0 to 100 scale, the pointer moves one unit per second.
            p.SweepTime = 100;  // 100 s from Minimum to Maximum
            int main = 0, any = 0;
            g.ValueChanged += (s, e) => main++;
            g.PointerValueChanged += (s, e) => any++;
            Render(c);
            double start = Now();
            g.Value = 80;
            g.Value = 80;
            // Setting the same value a second time raises neither event again.
            Assert.True(main == 1 && any == 1);
            Bitmap b = Render(c);                      // the paint right after: barely moved
            // The pointer has barely left 0, so it is still at x = 10.
            Assert.True(Red(b, 10) && !Red(b, 154));
            Assert.True(c.TryInvalidate());            // still sweeping: the next timer tick repaints

            // After 25 s the pointer is at 25, which is x = 10 + 45 = 55. SetSweeping returns true
            // because it has not yet reached 80.
            Assert.True(p.SetSweeping(start + 25));    // a tick 25 s on: a quarter of the scale
            Assert.InRange(p.SweepTickValue, 24, 26);
            b = PaintPointer(p);
            Assert.True(Red(b, 55) && !Red(b, 10) && !Red(b, 154));

            // Once the sweep time has passed, SetSweeping returns false and the tick value equals
            // the target of 80.
            Assert.False(p.SetSweeping(start + 100));  // swept: at the value
            Assert.Equal(80, p.SweepTickValue);
            Assert.True(Red(PaintPointer(p), 154));
        }

        [Fact]
        public void ValuesSnapStepAndMapFromAPoint()
        {
            var c = NewContainer();
            CynoLioPointer p = Bar(c, Color.Red).Pointer;
            p.UpdateValue(47, 5);              // 45, then two steps on
            p.IncValue(2, 5);
            Assert.Equal(55, p.Value);
            Render(c);
            // GetValueAt inverts the mapping: (154 - 10) / 1.8 = 80.
            Assert.Equal(80, p.GetValueAt(154, 60), 6);

            var d = NewContainer();
            var r = Dial(d);
            r.Value = 50;
            Render(d);
            Assert.Equal(50, r.Pointer.GetValueAt(100, 20), 6);       // straight up
            // A quarter turn (90 degrees) gives 100/3 units, so the 100-unit scale spans 270
            // degrees and a point on the right reads 50 + 100/3.
            Assert.Equal(250 / 3.0, r.Pointer.GetValueAt(180, 100), 6); // a quarter turn on
            Assert.Equal(50, r.Pointer.GetValueAt(100, 115, true), 6); // below, dragged: grips the tail
        }

        [Fact]
        public void DraggedPointerIsGrippedOnlyWhereItIsDrawn()
        {
            var c = NewContainer();
            CynoLioPointer p = Dial(c).Pointer;
            // 20 units below 50 at 2.7 degrees per unit is 54 degrees.
            p.Value = 30;   // 54 degrees left of straight up
            p.Offset = 0;
            p.Length = 90;
            Render(c);
            p.Alignment = CynoLioAlignment.In;  // drawn through the centre to the opposite side
            // (132, 124) lies exactly opposite the pointer direction. With In alignment the
            // pointer is drawn through the centre, so this point grips its far end and reads 30.
            Assert.Equal(30, p.GetValueAt(132, 124, true), 1.0);
            p.Alignment = CynoLioAlignment.Out; // nothing opposite: the point's own value
            // With Out alignment the point reads its own angle, which is 180 degrees, or 200/3
            // units, past 30.
            Assert.Equal(30 + 200 / 3.0, p.GetValueAt(132, 124, true), 1.0);
        }

        [Fact]
        public void PointerTipWithAPositiveEndAngleIsPointed()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            g.Pointer.Shape = CynoLioPointerShape.Custom;
            g.Pointer.Width = 30;
            g.Pointer.CustomShape.EndAngle = 45;
            g.Value = 50;
            Bitmap b = Render(c);
            // A positive EndAngle narrows the tip: 20 px off the centre line is filled at y = 70
            // but not near the tip at y = 95.
            Assert.True(Red(b, 100, 95) && !Red(b, 80, 95) && Red(b, 80, 70));
        }

        [Fact]
        public void RefusedAddRangeLeavesTheCollectionAsItWas()
        {
            var c = NewContainer();
            var a = Bar(c, Color.Red);
            var other = NewContainer();
            // Every refused AddRange throws before adding anything: a gauge from another
            // container, a pointer from another gauge, or a decorator already on another gauge.
            Assert.Throws<ApplicationException>(() => other.Gauges.AddRange(new CynoLioBase[] { a }));
            Assert.Empty(other.Gauges);
            var b = Bar(other, Color.Blue);
            Assert.Throws<ApplicationException>(() => b.MorePointers.AddRange(new[] { a.Pointer }));
            Assert.Empty(b.MorePointers);
            var marks = new CynoLioMarks();
            a.Decorators.Add(marks);
            Assert.Throws<InvalidOperationException>(() => b.Decorators.AddRange(new CynoLioDecorator[] { marks }));
            Assert.Empty(b.Decorators);
        }

        [Fact]
        public void GaugePointerAndCapSaveAndLoadAsXml()
        {
            var c = NewContainer();
            var g = Dial(c);
            g.StartAngle = -90;
            g.Value = 30;
            g.Cap.BehindPointers = true;
            g.MorePointers.Add(new CynoLioPointer { Value = 70 });
            var ms = new MemoryStream();
            g.Save(ms);
            var loaded = new C1RadialGauge();
            loaded.Load(new MemoryStream(ms.ToArray()));
            // A fresh gauge loaded from the stream must save the same XML as the source.
            Assert.Equal(Xml(g.Save), Xml(loaded.Save));

            string pointer = Xml(g.Pointer.Save);
            var p = new C1RadialGauge().Pointer;
            p.Load(Doc(pointer));
            Assert.Equal(pointer, Xml(p.Save));
            string cap = Xml(g.Cap.Save);
            var cap2 = new C1RadialGauge().Cap;
            cap2.Load(Doc(cap));
            Assert.Equal(cap, Xml(cap2.Save));

            // a built-in template
            var t = new C1LinearGauge();
            c.Gauges.Add(t);
            // A template built into the library's assembly loads into a gauge that is already in a
            // container, giving value 25 and two decorators.
            t.Load(typeof(CynoLioBase).Assembly.GetManifestResourceStream("C1.Win.CynoLio.Gauges.Basic.Linear.xml"));
            Assert.True(t.Value == 25 && t.Decorators.Count == 2);
        }

        [Fact]
        public void CopyOfAGaugeTakesTheSourceSettings()
        {
            // S1: the copy flow fills a fresh gauge from the source and leaves the source as it was.
            var g = new C1LinearGauge { Orientation = CynoLioOrientation.Vertical, AxisStart = 0.2, OffPosition = 0.1, Maximum = 50 };
            // The copy is created first and then filled by CopyCommonPropertiesTo.
            var copy = (C1LinearGauge)g.CreateNonSessionCopy();
            g.CopyCommonPropertiesTo(copy);
            Assert.True(copy.AxisStart == 0.2 && copy.OffPosition == 0.1 && copy.Maximum == 50);
            Assert.True(copy.Orientation == CynoLioOrientation.Vertical && g.Orientation == CynoLioOrientation.Vertical);
        }

        [Fact]
        public void ValuesAreClampedToTheScaleThroughFactorAndOffset()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            CynoLioPointer p = g.Pointer;
            // The stored value is the raw value. With factor 2, raw 80 would scale to 160, so it
            // is clamped to raw 50, which scales to the Maximum of 100.
            p.ValueFactor = 2;                 // raw 50 is the Maximum
            p.UpdateValue(80, 1);
            Assert.Equal(50, p.Value);

            p.ValueFactor = -1;                // limits swap: raw 0..100
            p.ValueOffset = 100;
            // With factor -1 and offset 100, raw values run from 100 down to 0 as the scale goes 0
            // to 100. Raw 130 is clamped to 100, which scales to 0 and is drawn at x = 10.
            p.UpdateValue(130, 1);
            Assert.Equal(100, p.Value);        // scaled 0: the start
            Assert.True(Red(Render(c), 10));

            p.ValueFactor = 1;
            p.ValueOffset = 0;
            // Setting Value directly is not clamped, but the pointer is drawn at the axis end (x =
            // 190), and GetValueAt caps the point at 100.
            g.Value = 150;                     // set directly: drawn at the end
            Bitmap b = Render(c);
            Assert.True(Red(b, 188) && !Red(b, 100));
            Assert.Equal(100, p.GetValueAt(199, 60), 6);
        }

        [Fact]
        public void SnappingRoundsHalfAwayAndCountsTheRoundingStep()
        {
            var g = Bar(NewContainer(), Color.Red);
            g.Minimum = -100;
            CynoLioPointer p = g.Pointer;
            // The third argument shifts the grid of 5s to 1, 6, 11 and so on, so 7 snaps to 6.
            p.UpdateValue(7, 5, 1);
            Assert.Equal(6, p.Value);
            // -7.5 is halfway between -5 and -10 and rounds away from zero, to -10.
            p.UpdateValue(-7.5, 5);
            Assert.Equal(-10, p.Value);
            p.Value = 5.7;
            p.IncValue(1, 1);                  // rounding up is the step
            // From 5.7, rounding to 6 uses up the single step, so the result is 6, not 7.
            Assert.Equal(6, p.Value);
            p.Value = 5.7;
            p.IncValue(-1, 1);                 // rounding up counts against a step down
            // A step down from 5.7 rounds up to 6 first and then steps back, giving 5.
            Assert.Equal(5, p.Value);
            p.Value = double.NaN;
            p.IncValue(1, 1);                  // no start: ignored
            Assert.True(double.IsNaN(p.Value));

            // A pointer that belongs to no gauge has no scale to snap to.
            Assert.Throws<ArgumentException>(() => new CynoLioPointer().UpdateValue(5, 1));   // no gauge
        }

        [Fact]
        public void LogarithmicScalePlacesAndStepsByRatios()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            g.Minimum = 1;
            g.Maximum = 1000;
            g.IsLogarithmic = true;
            CynoLioPointer p = g.Pointer;
            p.Value = 10;                      // a third of the way
            Bitmap b = Render(c);
            // On the base-10 scale from 1 to 1000, value 10 is a third of the axis: x = 10 + 60 =
            // 70.
            Assert.True(Red(b, 70) && !Red(b, 20));
            Assert.Equal(10, p.GetValueAt(70, 60), 6);

            // A step of 1 is one power of the base, so 90 snaps to 100.
            p.UpdateValue(90, 1);
            Assert.Equal(100, p.Value, 6);
            // Two steps from 100 would reach 10000, which is clamped to the Maximum of 1000.
            p.IncValue(2, 1);                  // past the Maximum
            Assert.Equal(1000, p.Value, 6);
            g.LogarithmicBase = 2;
            // In base 2, 1000 rounds up to 1024, which counts against the step down and lands on
            // 2^9 = 512.
            p.IncValue(-1, 1);
            Assert.Equal(512, p.Value, 6);
        }

        [Fact]
        public void ReversedAxisRunsFromMaximumToMinimum()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            g.Value = 20;
            g.IsReversed = true;
            Bitmap b = Render(c);
            // Reversed, value 20 is mirrored from x = 46 to x = 154, and GetValueAt reads it back
            // as 20.
            Assert.True(Red(b, 154) && !Red(b, 46));
            Assert.Equal(20, g.Pointer.GetValueAt(154, 60), 6);

            var d = NewContainer();
            var r = Dial(d);
            r.Value = 25;                      // up-left, or up-right when reversed
            r.IsReversed = true;
            b = Render(d);
            Assert.True(Red(b, 137, 85) && !Red(b, 63, 85));
        }

        [Fact]
        public void NaNValueIsDrawnAtTheOffPosition()
        {
            var c = NewContainer();
            var g = Bar(c, Color.Red);
            g.AxisStart = 0.1;
            // The axis starts at 0.1 * 200 = 20 and runs 0.8 * 200 = 160 px, ending at 180.
            g.AxisLength = 0.8;                // axis at x = 20..180
            g.Value = double.NaN;
            Bitmap b = Render(c);              // no off position: not drawn
            Assert.True(!Red(b, 20) && !Red(b, 6));

            g.OffPosition = 0.03;              // x = 6
            b = Render(c);
            Assert.True(Red(b, 6) && !Red(b, 20));
            // The off position reads back as NaN, and a point just before the axis start is
            // clamped to the Minimum of 0.
            Assert.True(double.IsNaN(g.Pointer.GetValueAt(8, 60)));
            Assert.Equal(0, g.Pointer.GetValueAt(17, 60), 6);

            g.Pointer.SweepTime = 10;          // a sweep ends at the off position too
            g.Value = 50;
            g.Value = double.NaN;
            // A sweep toward NaN finishes at the off position rather than at a scale value.
            Assert.False(g.Pointer.SetSweeping(Now() + 20));
            Assert.True(Red(PaintPointer(g.Pointer), 6));

            var d = NewContainer();
            var r = Dial(d);
            r.OffAngle = 180;                  // straight down
            r.Value = double.NaN;
            b = Render(d);
            Assert.True(Red(b, 100, 150) && !Red(b, 100, 50));
            // On the dial, NaN is drawn at the 180 degree off angle, and a point in that direction
            // reads back as NaN.
            Assert.True(double.IsNaN(r.Pointer.GetValueAt(100, 180)));
        }

        [Fact]
        public void EachGaugeKindRoundTripsThroughXml()
        {
            var c = NewContainer();
            var r = Dial(c);
            r.SweepAngle = 180;
            r.OffAngle = 200;
            r.IsReversed = true;
            r.Cap.BehindPointers = true;
            r.Cap.MoreCircles.Add(new CynoLioCapCircle { Radius = 5 });
            r.MorePointers.Add(new CynoLioPointer { Value = 10, SweepTime = 2 });
            var l = Bar(c, Color.Blue);
            l.Orientation = CynoLioOrientation.Vertical;
            // A negative axis length, a logarithmic scale and a scaled value must survive a save
            // and load of the whole container.
            l.AxisLength = -0.8;
            l.OffPosition = 0.97;
            l.IsLogarithmic = true;
            l.Minimum = 1;
            l.Pointer.ValueFactor = 3;

            string xml = SaveXml(c);
            Assert.Contains("orientation=\"Vertical\"", xml);
            // Saving, loading and saving again must give the same text, and the vertical
            // orientation must appear in it.
            Assert.Equal(xml, SaveXml(LoadXml(xml)));
        }
    }
}
