using System;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// A rectangle with double-precision coordinates: the bounds of an element, used to build its
	/// brushes and to place its image.
	/// </summary>
	/// <remarks>
	/// It is a class because some methods (such as <see cref="CynoLioCustomShape.CreatePath"/>) fill
	/// in the bounds of the path they build, and the caller reads them afterwards.
	/// </remarks>
	internal class ElementBounds
	{
		private double _x;
		private double _y;
		private double _width;
		private double _height;

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementBounds"/> class with zero location and size.
		/// </summary>
		internal ElementBounds()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementBounds"/> class.
		/// </summary>
		/// <param name="x">The x-coordinate of the upper-left corner.</param>
		/// <param name="y">The y-coordinate of the upper-left corner.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		internal ElementBounds(double x, double y, double width, double height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the upper-left corner.
		/// </summary>
		internal double X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the upper-left corner.
		/// </summary>
		internal double Y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		internal double Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		internal double Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Returns the bounds as a <see cref="RectangleF"/>.
		/// </summary>
		internal RectangleF GetRect()
		{
			return new RectangleF((float)_x, (float)_y, (float)_width, (float)_height);
		}

		/// <summary>
		/// Returns the bounds as a <see cref="RectangleF"/>, enlarged on every side.
		/// </summary>
		/// <param name="inflate">
		/// The number of pixels added on each side. A gradient brush built on the enlarged
		/// rectangle does not show the seam where its colors wrap around at the edge of the element.
		/// </param>
		/// <remarks>
		/// For example, bounds (10, 20, 100, 50) with <paramref name="inflate"/> 1 give (9, 19, 102, 52).
		/// </remarks>
		internal RectangleF GetRectangleF(int inflate)
		{
			RectangleF r = GetRect();
			r.Inflate(inflate, inflate);
			return r;
		}
	}
}
