// Stand-in for the maker's C1.Framework.XmlUtil, which no package registry serves.
// Written from the callers in src/: attribute read/write with defaults (invariant culture),
// sub-nodes, images carried as base64 in an attribute, and an empty node.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace C1.Framework
{
    /// <summary>
    /// Reads and writes XML attributes; a missing attribute reads as its default,
    /// and a value equal to its default is not written.
    /// </summary>
    internal static class XmlUtil
    {
        static XmlNode s_emptyNode;

        /// <summary>
        /// An element with no attributes and no children; reading from it gives the defaults.
        /// </summary>
        public static XmlNode EmptyNode
        {
            get
            {
                if (s_emptyNode == null)
                    s_emptyNode = new XmlDocument().CreateElement("empty");
                return s_emptyNode;
            }
        }

        static string GetAttribute(XmlNode node, string attr)
        {
            if (node == null || node.Attributes == null)
                return null;
            XmlAttribute a = node.Attributes[attr];
            return a == null ? null : a.Value;
        }

        /// <summary>Reads a string attribute, or <paramref name="def"/> when it is missing.</summary>
        public static string Read(XmlNode node, string attr, string def)
        {
            string s = GetAttribute(node, attr);
            return s ?? def;
        }

        /// <summary>Reads a double attribute (invariant culture), or <paramref name="def"/>.</summary>
        public static double Read(XmlNode node, string attr, double def)
        {
            string s = GetAttribute(node, attr);
            double d;
            if (s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return def;
        }

        /// <summary>Reads an integer attribute (invariant culture), or <paramref name="def"/>.</summary>
        public static int Read(XmlNode node, string attr, int def)
        {
            string s = GetAttribute(node, attr);
            int i;
            if (s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            return def;
        }

        /// <summary>Reads a boolean attribute, or <paramref name="def"/>.</summary>
        public static bool Read(XmlNode node, string attr, bool def)
        {
            string s = GetAttribute(node, attr);
            bool b;
            if (s != null && bool.TryParse(s.Trim(), out b))
                return b;
            return def;
        }

        /// <summary>Writes a string attribute unless it equals <paramref name="def"/>.</summary>
        public static void Write(XmlWriter writer, string attr, string value, string def)
        {
            if (value != def && value != null)
                writer.WriteAttributeString(attr, value);
        }

        /// <summary>Writes a double attribute unless it equals <paramref name="def"/> (NaN equals NaN).</summary>
        public static void Write(XmlWriter writer, string attr, double value, double def)
        {
            if (value == def || (double.IsNaN(value) && double.IsNaN(def)))
                return;
            writer.WriteAttributeString(attr, value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>Writes an integer attribute unless it equals <paramref name="def"/>.</summary>
        public static void Write(XmlWriter writer, string attr, int value, int def)
        {
            if (value != def)
                writer.WriteAttributeString(attr, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes a boolean attribute unless it equals <paramref name="def"/>.</summary>
        public static void Write(XmlWriter writer, string attr, bool value, bool def)
        {
            if (value != def)
                writer.WriteAttributeString(attr, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Returns the first child element of <paramref name="node"/> with the given name,
        /// or <see cref="EmptyNode"/> when there is none.
        /// </summary>
        public static XmlNode GetSubNode(XmlNode node, string name)
        {
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element && child.Name == name)
                        return child;
                }
            }
            return EmptyNode;
        }

        /// <summary>Reads an image stored as base64 in an attribute, or null.</summary>
        public static Image ReadImage(XmlNode node, string attr)
        {
            string s = GetAttribute(node, attr);
            if (string.IsNullOrEmpty(s))
                return null;
            byte[] bytes = Convert.FromBase64String(s);
            using (MemoryStream ms = new MemoryStream(bytes))
            using (Image img = Image.FromStream(ms))
                return new Bitmap(img);
        }

        /// <summary>Writes an image as base64 (PNG) in an attribute; a null image is not written.</summary>
        public static void WriteImage(XmlWriter writer, string attr, Image img)
        {
            if (img == null)
                return;
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, ImageFormat.Png);
                writer.WriteAttributeString(attr, Convert.ToBase64String(ms.ToArray()));
            }
        }
    }
}
