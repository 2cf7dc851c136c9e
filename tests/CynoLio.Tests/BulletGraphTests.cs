using System;
using System.Drawing;
using System.Drawing.Imaging;
using C1.Win.CynoLio.BulletGraph;
using Xunit;

namespace C1.Win.CynoLio.Tests
{
    public class BulletGraphTests
    {
        static BulletGraphRenderer NewGraph(int w = 400, int h = 60)
        {
            var host = new TestHost { Size = new Size(w, h), BackColor = Color.White };
            var c = new GaugeContainer(host);
            var r = new BulletGraphRenderer(c);
            c.IsInitializing = false;
            return r;
        }

        static Bitmap Image(BulletGraphRenderer r, int w = 400, int h = 60)
        {
            return (Bitmap)r.GetImage(w, h, PixelFormat.Format32bppArgb);
        }

        [Fact]
        public void Dump()
        {
            var r = NewGraph();
            Image(r).Save("/tmp/bt/plain.png");
            foreach (var pos in new[] { BulletGraphCaptionPosition.Top, BulletGraphCaptionPosition.Bottom, BulletGraphCaptionPosition.Left, BulletGraphCaptionPosition.Right })
            {
                r = NewGraph();
                r.Caption.Text = "Revenue";
                r.Caption.Position = pos;
                Image(r).Save("/tmp/bt/h-" + pos + ".png");
                r = NewGraph(60, 400);
                r.Orientation = CynoLioOrientation.Vertical;
                r.Caption.Text = "Revenue";
                r.Caption.Position = pos;
                Image(r, 60, 400).Save("/tmp/bt/v-" + pos + ".png");
            }
            foreach (var pos in new[] { BulletGraphCaptionPosition.Top, BulletGraphCaptionPosition.Bottom, BulletGraphCaptionPosition.Left, BulletGraphCaptionPosition.Right })
            {
                bool h = pos == BulletGraphCaptionPosition.Top || pos == BulletGraphCaptionPosition.Bottom;
                r = h ? NewGraph() : NewGraph(60, 400);
                if (!h) r.Orientation = CynoLioOrientation.Vertical;
                Bitmap a = h ? Image(r) : Image(r, 60, 400);
                r.Caption.Text = "Revenue";
                r.Caption.Position = pos;
                Bitmap b = h ? Image(r) : Image(r, 60, 400);
                var sb = new System.Text.StringBuilder(pos + ": ");
                int n = h ? 60 : 60;
                for (int i = 0; i < n; i++) { int cnt = 0; for (int j = 0; j < (h ? 400 : 400); j++) { Color pa = h ? a.GetPixel(j, i) : a.GetPixel(i, j); Color pb = h ? b.GetPixel(j, i) : b.GetPixel(i, j); if (pa.ToArgb() != pb.ToArgb()) cnt++; } sb.Append(i + ":" + cnt + " "); }
                System.IO.File.AppendAllText("/tmp/bt/rows.txt", sb + "\n");
            }
        }
    }
}
