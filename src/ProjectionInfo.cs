using System;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Where an element is painted on the device: its rectangle in pixels and the scale that turns
	/// logical units into pixels.
	/// </summary>
	/// <remarks>
	/// <para>The rectangle (<see cref="X"/>, <see cref="Y"/>, <see cref="Width"/>, <see cref="Height"/>)
	/// is the element's viewport, as computed by <see cref="CynoLioViewport"/>.</para>
	/// <para>The reference frame (<see cref="Scale"/>, <see cref="FullWidth"/>, <see cref="FullHeight"/>)
	/// belongs to the container or gauge the element is drawn in. A shape receives it through
	/// <see cref="Mapping"/> before its own viewport is computed, so a shape's logical sizes mean
	/// the same number of pixels whatever its viewport.</para>
	/// </remarks>
	internal class ProjectionInfo
	{
		/// <summary>
		/// The number of logical units across the smaller side of a reference frame. On a control of
		/// the default size (200 x 200 pixels), one logical unit is one pixel.
		/// </summary>
		internal const double LogicalFrameSize = 200.0;

		private double _x;
		private double _y;
		private double _width;
		private double _height;
		private double _scale = 1.0;
		private double _fullWidth;
		private double _fullHeight;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectionInfo"/> class with an empty rectangle
		/// and a scale of 1.
		/// </summary>
		internal ProjectionInfo()
		{
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the rectangle, in pixels.
		/// </summary>
		internal double X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the rectangle, in pixels.
		/// </summary>
		internal double Y
		{
			get { return _y; }
			set { _y = value; }
		}

		/// <summary>
		/// Gets or sets the width of the rectangle, in pixels.
		/// </summary>
		internal double Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets or sets the height of the rectangle, in pixels.
		/// </summary>
		internal double Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Gets the number of pixels per logical unit.
		/// </summary>
		internal double Scale
		{
			get { return _scale; }
		}

		/// <summary>
		/// Gets the width, in pixels, of the reference frame. Sizes given as negative
		/// numbers are fractions of it (-1 is the full width).
		/// </summary>
		internal double FullWidth
		{
			get { return _fullWidth; }
		}

		/// <summary>
		/// Gets the height, in pixels, of the reference frame. Sizes given as negative
		/// numbers are fractions of it (-1 is the full height).
		/// </summary>
		internal double FullHeight
		{
			get { return _fullHeight; }
		}

		/// <summary>
		/// Gets or sets the reference frame (<see cref="Scale"/>, <see cref="FullWidth"/> and
		/// <see cref="FullHeight"/>) as one value, so that it can be handed from one projection to another.
		/// </summary>
		internal FrameMapping Mapping
		{
			get { return new FrameMapping(_scale, _fullWidth, _fullHeight); }
			set
			{
				_scale = value.Scale;
				_fullWidth = value.FullWidth;
				_fullHeight = value.FullHeight;
			}
		}

		/// <summary>
		/// Returns whether the rectangle has no area, so that nothing can be painted in it.
		/// </summary>
		internal bool IsEmpty()
		{
			// Written so that NaN sizes count as empty too.
			return !(_width > 0) || !(_height > 0);
		}

		/// <summary>
		/// Makes the rectangle of this projection its own reference frame: the smaller side of the
		/// rectangle becomes <see cref="LogicalFrameSize"/> logical units.
		/// </summary>
		/// <remarks>
		/// For example, a 400 x 300 rectangle gets a scale of 1.5 and a full size of 400 x 300.
		/// </remarks>
		internal void SetOwnFrame()
		{
			_fullWidth = _width;
			_fullHeight = _height;
			double side = Math.Min(_width, _height);
			_scale = side > 0 ? side / LogicalFrameSize : 0;
		}

		/// <summary>
		/// A reference frame: the scale in pixels per logical unit and the full size in pixels.
		/// </summary>
		internal struct FrameMapping
		{
			/// <summary>The number of pixels per logical unit.</summary>
			internal readonly double Scale;
			/// <summary>The width of the frame, in pixels.</summary>
			internal readonly double FullWidth;
			/// <summary>The height of the frame, in pixels.</summary>
			internal readonly double FullHeight;

			/// <summary>
			/// Initializes a new instance of the <see cref="FrameMapping"/> structure.
			/// </summary>
			internal FrameMapping(double scale, double fullWidth, double fullHeight)
			{
				Scale = scale;
				FullWidth = fullWidth;
				FullHeight = fullHeight;
			}
		}
	}

	/// <summary>
	/// The projection of a container or a gauge: its viewport on the device, which is also the
	/// reference frame of the shapes and elements drawn in it.
	/// </summary>
	internal class ContainerProjectionInfo : ProjectionInfo
	{
		// null for the projection of a container.
		private CynoLioBase _gauge;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerProjectionInfo"/> class for a
		/// container. It is computed by <see cref="CalculateMapping"/>.
		/// </summary>
		internal ContainerProjectionInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerProjectionInfo"/> class for a gauge.
		/// It is computed by <see cref="Update"/> from the projection of the gauge's container.
		/// </summary>
		/// <param name="gauge">The gauge.</param>
		internal ContainerProjectionInfo(CynoLioBase gauge)
		{
			_gauge = gauge;
		}

		/// <summary>
		/// Computes the projection of a container on a device area of the given size.
		/// </summary>
		/// <param name="width">The width of the device area, in pixels.</param>
		/// <param name="height">The height of the device area, in pixels.</param>
		/// <param name="viewport">The viewport of the container.</param>
		internal void CalculateMapping(int width, int height, CynoLioViewport viewport)
		{
			ProjectionInfo device = new ProjectionInfo();
			device.Width = width;
			device.Height = height;
			viewport._CalcBounds(device, this, 0.5, 0.5);
			SetOwnFrame();
		}

		/// <summary>
		/// Recomputes the projection of a gauge from the projection of its container and the
		/// gauge's viewport.
		/// </summary>
		internal void Update()
		{
			_gauge.Viewport._CalcBounds(_gauge.GaugeContainer.CPI, this, 0.5, 0.5);
			SetOwnFrame();
		}

		/// <summary>
		/// Paints the visible shapes of a collection in this projection.
		/// </summary>
		/// <param name="g">The graphics to paint on.</param>
		/// <param name="shapes">The shapes to paint.</param>
		/// <param name="spi">Receives the projection of each shape.</param>
		internal void PaintShapes(Graphics g, ShapeCollection shapes, ProjectionInfo spi)
		{
			spi.Mapping = Mapping;
			foreach (CynoLioBaseShape shape in shapes)
			{
				if (!shape.Visible) continue;
				shape.Viewport._CalcBounds(this, spi, shape.CenterPointX, shape.CenterPointY);
				if (spi.IsEmpty()) continue;
				shape.Draw(g, spi);
			}
		}

		/// <summary>
		/// Returns the region of a shape in this projection, scaled by <paramref name="factor"/>,
		/// or null when the shape projects to nothing.
		/// </summary>
		/// <param name="shape">The shape.</param>
		/// <param name="factor">The scale factor.</param>
		/// <param name="spi">Receives the projection of the shape.</param>
		internal Region CreateScaledRegion(CynoLioFilledShape shape, double factor, ProjectionInfo spi)
		{
			spi.Mapping = Mapping;
			shape.Viewport._CalcBounds(this, spi, shape.CenterPointX, shape.CenterPointY);
			Region region = null;
			if (!spi.IsEmpty())
				region = shape.CreateScaledRegion(spi, factor);
			return region;
		}
	}
}
