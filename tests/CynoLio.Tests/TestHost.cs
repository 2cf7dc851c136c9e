using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

// GDI+ and TypeDescriptor under Mono are not safe to drive from parallel test classes.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.CynoLio.Tests
{
    /// <summary>
    /// The host that the tests put a GaugeContainer on, in place of the CynoLio control
    /// (whose constructor stops at the licence check).
    /// </summary>
    class TestHost : Control, GaugeHost
    {
        public int Redraws;

        public void RequestRedraw()
        {
            Redraws++;
        }

        /// <summary>A container on a new host, set up as the CynoLio control sets up its own.</summary>
        public static GaugeContainer NewContainer()
        {
            GaugeContainer c = new GaugeContainer(new TestHost());
            c.IsInitializing = false;
            return c;
        }

        /// <summary>Renders the container on a white bitmap.</summary>
        public static Bitmap Render(GaugeContainer c, int w = 200, int h = 200)
        {
            Bitmap bmp = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                c.Paint(g, w, h, true);
            }
            return bmp;
        }

        /// <summary>Whether two colours are the same within a small tolerance.</summary>
        public static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
        }

        /// <summary>Saves the container's definition and returns the XML text.</summary>
        public static string SaveXml(GaugeContainer c)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                c.Save(ms, Encoding.UTF8);
                return Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF');
            }
        }

        /// <summary>Loads a definition given as XML text into a new container.</summary>
        public static GaugeContainer LoadXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            GaugeContainer c = NewContainer();
            c.Load(doc);
            return c;
        }
    }
}
