using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Helper methods shared by the gauges, their elements and the container: view tags, colors in
	/// XML, serialization tests, angles, shape and gauge loading, and pixel buffers.
	/// </summary>
	internal static class GaugeHelper
	{
		#region View tags

		// The name of the attribute that holds an element's view tag.
		private const string ViewTagAttribute = "viewTag";

		// The last view tag handed out. It starts at the current time in ticks, so that tags made in
		// a later session do not repeat the tags saved in files from an earlier one.
		private static long _lastViewTag = DateTime.UtcNow.Ticks;

		/// <summary>
		/// Returns a new view tag: a positive number that identifies an element (container, gauge,
		/// decorator, pointer, value color...) in view files.
		/// </summary>
		/// <remarks>
		/// Each call returns a larger number than the one before, so two elements never get the
		/// same tag within a session.
		/// </remarks>
		internal static long NewViewTag()
		{
			return Interlocked.Increment(ref _lastViewTag);
		}

		/// <summary>
		/// Reads the view tag of an element from the "viewTag" attribute of its XML node.
		/// </summary>
		/// <param name="node">The element's node.</param>
		/// <returns>
		/// The saved tag. If the node has no tag (or an invalid one), a new tag is returned, so that
		/// the element gets an identity of its own that no view can match by accident.
		/// </returns>
		internal static long ReadViewTag(XmlNode node)
		{
			XmlAttributeCollection attributes = node != null ? node.Attributes : null;
			XmlAttribute attribute = attributes != null ? attributes[ViewTagAttribute] : null;
			long tag;
			if (attribute != null && long.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out tag))
				return tag;
			return NewViewTag();
		}

		/// <summary>
		/// Writes the view tag of an element as the "viewTag" attribute of the current XML element.
		/// It must be called before the element's sub-elements are written.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		/// <param name="viewTag">The view tag.</param>
		internal static void WriteViewTag(XmlWriter writer, long viewTag)
		{
			writer.WriteAttributeString(ViewTagAttribute, viewTag.ToString(CultureInfo.InvariantCulture));
		}

		#endregion

		#region Colors

		/// <summary>
		/// Converts a color to the culture-independent string used in XML files.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <returns>
		/// The name of a known or named color (for example "Red", "Transparent" or "WindowText"),
		/// "R, G, B" for another opaque color (for example "255, 128, 0"), "A, R, G, B" for another
		/// color with transparency (for example "128, 255, 128, 0"), or an empty string for
		/// <see cref="Color.Empty"/>. <see cref="ParseColor"/> converts it back.
		/// </returns>
		internal static string ColorToString(Color color)
		{
			if (color.IsEmpty)
				return string.Empty;
			if (color.IsKnownColor || color.IsNamedColor)
				return color.Name;
			if (color.A == 255)
				return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", color.R, color.G, color.B);
			return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// Converts a string written by <see cref="ColorToString"/> back to a color.
		/// </summary>
		/// <param name="s">
		/// A color name (in any case), "R, G, B" or "A, R, G, B" (the components may also be separated
		/// by semicolons), "#RRGGBB" or "#AARRGGBB", or a 32-bit ARGB number.
		/// </param>
		/// <returns>The color; <see cref="Color.Empty"/> for a null or blank string.</returns>
		/// <exception cref="FormatException">The string is not a color.</exception>
		internal static Color ParseColor(string s)
		{
			if (s == null)
				return Color.Empty;
			s = s.Trim();
			if (s.Length == 0)
				return Color.Empty;

			if (s[0] == '#')
			{
				uint argb;
				string hex = s.Substring(1);
				if ((hex.Length == 6 || hex.Length == 8) &&
					uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
				{
					if (hex.Length == 6)
						argb |= 0xFF000000;
					return Color.FromArgb(unchecked((int)argb));
				}
				throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid color.", s));
			}

			if (s.IndexOf(',') >= 0 || s.IndexOf(';') >= 0)
			{
				string[] parts = s.Split(',', ';');
				if (parts.Length == 3 || parts.Length == 4)
				{
					int[] values = new int[parts.Length];
					bool valid = true;
					for (int i = 0; i < parts.Length && valid; i++)
						valid = int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i])
							&& values[i] >= 0 && values[i] <= 255;
					if (valid)
					{
						if (values.Length == 3)
							return Color.FromArgb(values[0], values[1], values[2]);
						return Color.FromArgb(values[0], values[1], values[2], values[3]);
					}
				}
				throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid color.", s));
			}

			int number;
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return Color.FromArgb(number);

			KnownColor known;
			if (Enum.TryParse<KnownColor>(s, true, out known) && Enum.IsDefined(typeof(KnownColor), known))
				return Color.FromKnownColor(known);

			throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid color.", s));
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Returns whether a sub-object (shadow, viewport, hot brush, border, filling, gradient,
		/// custom shape, custom image...) has a property that is not at its default value, so that
		/// the sub-object must be saved.
		/// </summary>
		/// <param name="subObject">The sub-object; null gives false.</param>
		/// <remarks>
		/// The properties are those the designer serializes: each is tested as
		/// <see cref="PropertyDescriptor.ShouldSerializeValue"/> does, through its
		/// <see cref="DefaultValueAttribute"/> or its ShouldSerialize method. Hidden properties and
		/// read-only properties that are not serialized as content are ignored.
		/// </remarks>
		internal static bool ShouldSerialize(object subObject)
		{
			if (subObject == null)
				return false;
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(subObject))
			{
				DesignerSerializationVisibility visibility = pd.SerializationVisibility;
				if (visibility == DesignerSerializationVisibility.Hidden)
					continue;
				if (pd.IsReadOnly && visibility != DesignerSerializationVisibility.Content)
					continue;
				if (pd.ShouldSerializeValue(subObject))
					return true;
			}
			return false;
		}

		#endregion

		#region Math

		/// <summary>
		/// Exchanges two values.
		/// </summary>
		internal static void Swap(ref double a, ref double b)
		{
			double t = a;
			a = b;
			b = t;
		}

		/// <summary>
		/// Brings an angle in degrees into the range [0, 360).
		/// </summary>
		/// <param name="angle">The angle in degrees.</param>
		/// <returns>The equivalent angle from 0 up to, but not including, 360; for example, -90 gives 270 and 720 gives 0.</returns>
		internal static double NormalizeAngle(double angle)
		{
			double result = angle % 360.0;
			if (result < 0)
				result += 360.0;
			// A tiny negative remainder can round up to exactly 360.
			if (result >= 360.0)
				result = 0;
			return result;
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the shadow of an image: its silhouette in black, with the image's alpha multiplied by
		/// <paramref name="opacity"/>. The caller moves the graphics (or the bounds) by the shadow offset.
		/// </summary>
		/// <param name="g">The graphics to draw on.</param>
		/// <param name="image">The custom image; nothing is drawn if it has no rendered image.</param>
		/// <param name="bounds">Where the image is drawn.</param>
		/// <param name="opacity">The opacity of the shadow, from 0 (invisible) to 1.</param>
		internal static void DrawImageShadow(Graphics g, CynoLioCustomImage image, ElementBounds bounds, double opacity)
		{
			Image img = image.RenderedImage_;
			if (img == null)
				return;
			if (double.IsNaN(opacity) || opacity <= 0)
				return;
			if (opacity > 1)
				opacity = 1;

			// Every color component becomes 0 (black) and alpha is scaled by the opacity.
			ColorMatrix cm = new ColorMatrix(new float[][]
			{
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, (float)opacity, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			});
			using (ImageAttributes ia = new ImageAttributes())
			{
				ia.SetColorMatrix(cm);
				RectangleF r = bounds.GetRect();
				PointF[] dest = new PointF[]
				{
					new PointF(r.Left, r.Top),
					new PointF(r.Right, r.Top),
					new PointF(r.Left, r.Bottom)
				};
				g.DrawImage(img, dest, new RectangleF(0, 0, img.Width, img.Height), GraphicsUnit.Pixel, ia);
			}
		}

		/// <summary>
		/// Draws a buffer of pixels at their size.
		/// </summary>
		/// <param name="g">The graphics to draw on.</param>
		/// <param name="pixels">The pixels as 32-bit ARGB values, row by row; 0 is transparent.</param>
		/// <param name="x">The x-coordinate of the upper-left pixel.</param>
		/// <param name="y">The y-coordinate of the upper-left pixel.</param>
		/// <param name="width">The number of pixels in a row.</param>
		/// <param name="height">The number of rows.</param>
		internal static void FillRectangle(Graphics g, int[] pixels, int x, int y, int width, int height)
		{
			using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
			{
				BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				try
				{
					// Rows are copied one by one, because the stride may be larger than a row.
					for (int row = 0; row < height; row++)
						Marshal.Copy(pixels, row * width, new IntPtr(data.Scan0.ToInt64() + (long)row * data.Stride), width);
				}
				finally
				{
					bmp.UnlockBits(data);
				}
				g.DrawImage(bmp, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
			}
		}

		#endregion

		#region Shapes and gauges

		/// <summary>
		/// Finds a filled shape by name, first among the face shapes, then among the cover shapes.
		/// </summary>
		/// <param name="name">The name of the shape.</param>
		/// <param name="faceShapes">The face shapes.</param>
		/// <param name="coverShapes">The cover shapes.</param>
		/// <returns>The shape, or null if no filled shape has that name.</returns>
		internal static CynoLioFilledShape FindShape(string name, ShapeCollection faceShapes, ShapeCollection coverShapes)
		{
			CynoLioFilledShape shape = FindShape(name, faceShapes);
			if (shape == null)
				shape = FindShape(name, coverShapes);
			return shape;
		}

		private static CynoLioFilledShape FindShape(string name, ShapeCollection shapes)
		{
			foreach (CynoLioBaseShape shape in shapes)
			{
				CynoLioFilledShape filled = shape as CynoLioFilledShape;
				if (filled != null && filled.Name == name)
					return filled;
			}
			return null;
		}

		/// <summary>
		/// Adds the names of the named filled shapes (the shapes a clipping can use) to a list,
		/// first the face shapes, then the cover shapes. A name already in the list is not added again.
		/// </summary>
		/// <param name="list">The list to add to.</param>
		/// <param name="faceShapes">The face shapes.</param>
		/// <param name="coverShapes">The cover shapes.</param>
		internal static void GetShapeNames(IList list, ShapeCollection faceShapes, ShapeCollection coverShapes)
		{
			AddShapeNames(list, faceShapes);
			AddShapeNames(list, coverShapes);
		}

		private static void AddShapeNames(IList list, ShapeCollection shapes)
		{
			foreach (CynoLioBaseShape shape in shapes)
			{
				if (!(shape is CynoLioFilledShape))
					continue;
				string name = shape.Name;
				if (!string.IsNullOrEmpty(name) && !list.Contains(name))
					list.Add(name);
			}
		}

		/// <summary>
		/// Loads the shapes saved in a sub-element of a node (for example "faceShapes") and adds them
		/// to a collection. Each child element is one shape, named by its kind ("rectangle",
		/// "sector", "segment" or "caption"); elements of another name are skipped.
		/// </summary>
		/// <param name="node">The node that holds the sub-element.</param>
		/// <param name="shapes">The collection to add the shapes to. It is not cleared.</param>
		/// <param name="elementName">The name of the sub-element.</param>
		internal static void LoadCustomShapes(XmlNode node, ShapeCollection shapes, string elementName)
		{
			XmlNode parent = node.SelectSingleNode(elementName);
			if (parent == null)
				return;
			foreach (XmlNode child in parent.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				CynoLioBaseShape shape = CynoLioBaseShape.CreateByTagName(child.Name);
				if (shape == null)
					continue;
				// The shape is added first, so that it has its owner while it is read.
				shapes.Add(shape);
				shape.ReadXml(child);
			}
		}

		/// <summary>
		/// Loads the gauges saved in a sub-element of a node (for example "gauges") and adds them to
		/// a collection. Each child element is one gauge ("radialGauge" or "linearGauge"); elements of
		/// another name are skipped.
		/// </summary>
		/// <param name="node">The node that holds the sub-element.</param>
		/// <param name="gauges">The collection to add the gauges to. It is not cleared.</param>
		/// <param name="elementName">The name of the sub-element.</param>
		internal static void LoadGauges(XmlNode node, GaugeCollection gauges, string elementName)
		{
			XmlNode parent = node.SelectSingleNode(elementName);
			if (parent == null)
				return;
			foreach (XmlNode child in parent.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				CynoLioBase gauge;
				switch (child.Name)
				{
					case "radialGauge":
						gauge = new C1RadialGauge();
						break;
					case "linearGauge":
						gauge = new C1LinearGauge();
						break;
					default:
						continue;
				}
				// The gauge is added first, so that it finds the container's common items while it
				// is read.
				gauges.Add(gauge);
				gauge.Load(child);
			}
		}

		/// <summary>
		/// Returns a component name that is not used yet in a container: the base name followed by
		/// the smallest number from 1 that gives a free name (for example "C1RadialGauge1").
		/// </summary>
		/// <param name="container">The container of components.</param>
		/// <param name="baseName">The base name.</param>
		internal static string GetName(IContainer container, string baseName)
		{
			ComponentCollection components = container.Components;
			for (int i = 1; ; i++)
			{
				string name = baseName + i.ToString(CultureInfo.InvariantCulture);
				if (components[name] == null)
					return name;
			}
		}

		#endregion
	}

	/// <summary>
	/// Throws the exceptions of the collections.
	/// </summary>
	internal static class ThrowHelper
	{
		/// <summary>
		/// Throws an <see cref="ArgumentException"/>: an item added to a collection is not of the
		/// collection's item type.
		/// </summary>
		/// <param name="typeName">The name of the item type, for example "CynoLioClipping".</param>
		internal static void ThrowInvalidItemType(string typeName)
		{
			throw new ArgumentException(string.Format(Strings.Common.NotDerivedFromX, typeName));
		}

		/// <summary>
		/// Throws an <see cref="InvalidOperationException"/>: an item added to a collection already
		/// belongs to another one.
		/// </summary>
		/// <param name="typeName">The name of the item type, for example "CynoLioClipping".</param>
		internal static void ThrowItemIsAlreadyUsed(string typeName)
		{
			throw new InvalidOperationException(string.Format(Strings.Common.ItemAlreadyAdded, typeName));
		}
	}
}
