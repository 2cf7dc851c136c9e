/*
 * Holds a gauge element's viewport settings (margins, pixel offsets and sizes, relative
 * translation and scale, aspect ratio and pins) and turns them into a pixel rectangle. Each
 * property setter stores a changed, accepted value and calls Invalidate(true) on the owner passed
 * to the constructor. _Load and _Save move the settings to and from XML attributes. _CopyFrom
 * duplicates another instance field by field. _CalcBounds maps the owner's projection into r1 and
 * caches the rounded result that Bounds returns.
 */
using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;

using C1.Framework;
using C1.Win.CynoLio;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a clipping rectangle for a GaugeElement.
	/// </summary>
	public class CynoLioViewport
	{
		#region Constructor
		/// <summary>
		/// The owner is never null-checked here, but every setter dereferences it, so a null owner
		/// fails on the first changed value.
		/// </summary>
		internal CynoLioViewport(IGaugeElementOwner owner)
		{
			_owner = owner;
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Assigns through the public setters, so their range filters apply and each changed value
		/// invalidates the owner. An out-of-range value such as translateX = 2e5 is dropped, and
		/// the previous value stays.
		/// </summary>
		internal void _Load(XmlNode node)
		{
			MarginX = XmlUtil.Read(node, "marginX", 0);
			MarginY = XmlUtil.Read(node, "marginY", 0);
			X = XmlUtil.Read(node, "x", 0);
			Y = XmlUtil.Read(node, "y", 0);
			Width = XmlUtil.Read(node, "width", 0);
			Height = XmlUtil.Read(node, "height", 0);
			TranslateX = XmlUtil.Read(node, "translateX", 0.0);
			TranslateY = XmlUtil.Read(node, "translateY", 0.0);
			ScaleX = XmlUtil.Read(node, "scaleX", 1.0);
			ScaleY = XmlUtil.Read(node, "scaleY", 1.0);
			AspectRatio = XmlUtil.Read(node, "aspectRatio", double.NaN);
			AspectPinX = XmlUtil.Read(node, "aspectPinX", double.NaN);
			AspectPinY = XmlUtil.Read(node, "aspectPinY", double.NaN);
		}

		/// <summary>
		/// Uses the same attribute names and defaults that _Load reads, so a saved viewport loads
		/// back with the same settings.
		/// </summary>
		internal void _Save(XmlWriter writer, string tag)
		{
			writer.WriteStartElement(tag);
			XmlUtil.Write(writer, "marginX", MarginX, 0);
			XmlUtil.Write(writer, "marginY", MarginY, 0);
			XmlUtil.Write(writer, "x", X, 0);
			XmlUtil.Write(writer, "y", Y, 0);
			XmlUtil.Write(writer, "width", Width, 0);
			XmlUtil.Write(writer, "height", Height, 0);
			XmlUtil.Write(writer, "translateX", TranslateX, 0.0);
			XmlUtil.Write(writer, "translateY", TranslateY, 0.0);
			XmlUtil.Write(writer, "scaleX", ScaleX, 1.0);
			XmlUtil.Write(writer, "scaleY", ScaleY, 1.0);
			XmlUtil.Write(writer, "aspectRatio", AspectRatio, double.NaN);
			XmlUtil.Write(writer, "aspectPinX", AspectPinX, double.NaN);
			XmlUtil.Write(writer, "aspectPinY", AspectPinY, double.NaN);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies fields directly and skips the setters, so the owner is not invalidated. The
		/// cached _bounds from the source's last calculation is copied too.
		/// </summary>
		internal void _CopyFrom(CynoLioViewport src)
		{
            this._bounds = src._bounds;
			this._marginX = src._marginX;
			this._marginY = src._marginY;
			this._x = src._x;
			this._y = src._y;
			this._width = src._width;
			this._height = src._height;
			this._translateX = src._translateX;
			this._translateY = src._translateY;
			this._scaleX = src._scaleX;
			this._scaleY = src._scaleY;
			this._aspectRatio = src._aspectRatio;
			this._aspectPinX = src._aspectPinX;
			this._aspectPinY = src._aspectPinY;
		}

		#endregion

		private IGaugeElementOwner _owner;
        /// <summary>
        /// Written only by _CalcBounds and read by Bounds. It stays Rectangle.Empty until the first
        /// calculation.
        /// </summary>
        private Rectangle _bounds = Rectangle.Empty;
        private double _translateX = 0.0;
		private double _translateY = 0.0;
		private int _marginX = 0;
		private int _marginY = 0;
		private int _x = 0;
		private int _y = 0;
		private int _width = 0;
		private int _height = 0;
		private double _scaleX = 1.0;
		private double _scaleY = 1.0;
		private double _aspectRatio = double.NaN;
		private double _aspectPinX = double.NaN;
		private double _aspectPinY = double.NaN;

        /// <summary>
        /// Gets the actual bounds of the viewport (in pixels) as calculated by the last rendering.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle Bounds
        {
            get { return _bounds; }
        }

        /// <summary>
        /// The left and right margins (in pixels). Negative value expands the width of viewport.
        /// </summary>
        [C1Description("CynoLioViewport.MarginX", "The left and right margins (in pixels). Negative value expands the width of viewport.")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int MarginX
		{
			get { return _marginX; }
			set
			{
				if (_marginX != value)
				{
					_marginX = value;
					// Invalidates only on a real change, so assigning the current value again
					// triggers no redraw.
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// The top and bottom margins (in pixels). Negative value expands the height of viewport.
        /// </summary>
        [C1Description("CynoLioViewport.MarginY", "The top and bottom margins (in pixels). Negative value expands the height of viewport.")]
        [DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int MarginY
		{
			get { return _marginY; }
			set
			{
				if (_marginY != value)
				{
					_marginY = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// X-offset of the viewport (in pixels). Negative offset is count from the right edge of the owner element.
        /// </summary>
        [C1Description("CynoLioViewport.X", "X-offset of the viewport (in pixels). Negative offset is count from the right edge of the owner element.")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int X
		{
			get { return _x; }
			set
			{
				if (_x != value)
				{
					_x = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// Y-offset of the viewport (in pixels). Negative offset is count from the bottom edge of the owner element.
        /// </summary>
        [C1Description("CynoLioViewport.Y", "Y-offset of the viewport (in pixels). Negative offset is count from the bottom edge of the owner element.")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int Y
		{
			get { return _y; }
			set
			{
				if (_y != value)
				{
					_y = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// Width of the viewport (in pixels). Negative width extends the viewport backwards.
        /// </summary>
        [C1Description("CynoLioViewport.Width", "Width of the viewport (in pixels). Negative width extends the viewport backwards.")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int Width
		{
			get { return _width; }
			set
			{
				if (_width != value)
				{
					_width = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// Height of the viewport (in pixels). Negative height extends the viewport backwards.
        /// </summary>
        [C1Description("CynoLioViewport.Height", "Height of the viewport (in pixels). Negative height extends the viewport backwards.")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int Height
		{
			get { return _height; }
			set
			{
				if (_height != value)
				{
					_height = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// Moves the viewport by the specified relative amount along the X-axis (before scaling).
        /// </summary>
        [C1Description("CynoLioViewport.TranslateX", "Moves the viewport by the specified relative amount along the X-axis (before scaling).")]
		[DefaultValue(0.0)]
		[NotifyParentProperty(true)]
		public double TranslateX
		{
			get { return _translateX; }
			set
			{
				if (_translateX != value)
				{
					// A NaN fails this test and is ignored, even though NaN != _translateX is
					// true. Values at or beyond ±1e5 are also dropped without any error.
					if (value > -1e5 && value < 1e5)
					{
						_translateX = value;
						_owner.Invalidate(true);
					}
				}
			}
		}

        /// <summary>
        /// Moves the viewport by the specified relative amount along the Y-axis (before scaling).
        /// </summary>
        [C1Description("CynoLioViewport.TranslateY", "Moves the viewport by the specified relative amount along the Y-axis (before scaling).")]
		[DefaultValue(0.0)]
		[NotifyParentProperty(true)]
		public double TranslateY
		{
			get { return _translateY; }
			set
			{
				if (_translateY != value)
				{
					if (value > -1e5 && value < 1e5)
					{
						_translateY = value;
						_owner.Invalidate(true);
					}
				}
			}
		}

        /// <summary>
        /// Scales the width of the viewport by the specified relative amount (after translation).
        /// </summary>
        [C1Description("CynoLioViewport.ScaleX", "Scales the width of the viewport by the specified relative amount (after translation).")]
		[DefaultValue(1.0)]
		[NotifyParentProperty(true)]
		public double ScaleX
		{
			get { return _scaleX; }
			set
			{
				if (_scaleX != value)
				{
					// A negative or NaN scale is ignored. Zero is accepted and collapses the span
					// to its start before margins are applied.
					if (value >= 0.0)
					{
						_scaleX = value;
						_owner.Invalidate(true);
					}
				}
			}
		}

        /// <summary>
        /// Scales the height of the viewport by the specified relative amount (after translation).
        /// </summary>
        [C1Description("CynoLioViewport.ScaleY", "Scales the height of the viewport by the specified relative amount (after translation).")]
		[DefaultValue(1.0)]
		[NotifyParentProperty(true)]
		public double ScaleY
		{
			get { return _scaleY; }
			set
			{
				if (_scaleY != value)
				{
					if (value >= 0.0)
					{
						_scaleY = value;
						_owner.Invalidate(true);
					}
				}
			}
		}

        /// <summary>
        /// Specifies the fixed ratio of width to height of the viewport.
        /// </summary>
        [C1Description("CynoLioViewport.AspectRatio", "Specifies the fixed ratio of width to height of the viewport.")]
		[DefaultValue(double.NaN)]
		[NotifyParentProperty(true)]
		public double AspectRatio
		{
			get { return _aspectRatio; }
			set
			{
				// Equals treats NaN as equal to NaN, so setting NaN twice does not invalidate
				// again. With !=, it would invalidate every time.
				if (!_aspectRatio.Equals(value))
				{
					// Only positive ratios or NaN are accepted. NaN turns the aspect correction in
					// _CalcBounds off.
					if (value > 0.0 || double.IsNaN(value))
					{
						_aspectRatio = value;
						_owner.Invalidate(true);
					}
				}
			}
		}

        /// <summary>
        /// Specifies the relative X position that remains fixed when the viewport moves in order to maintain the aspect ratio.
        /// </summary>
        [C1Description("CynoLioViewport.AspectPinX", "Specifies the relative X position that remains fixed when the viewport moves in order to maintain the aspect ratio.")]
		[DefaultValue(double.NaN)]
		[NotifyParentProperty(true)]
		public double AspectPinX
		{
			get { return _aspectPinX; }
			set
			{
				// Any value is accepted, including NaN. NaN means _CalcBounds uses the aspectPinX
				// argument its caller passes.
				if (!_aspectPinX.Equals(value))
				{
					_aspectPinX = value;
					_owner.Invalidate(true);
				}
			}
		}

        /// <summary>
        /// Specifies the relative Y position that remains fixed when the viewport moves in order to maintain the aspect ratio.
        /// </summary>
        [C1Description("CynoLioViewport.AspectPinY", "Specifies the relative Y position that remains fixed when the viewport moves in order to maintain the aspect ratio.")]
		[DefaultValue(double.NaN)]
		[NotifyParentProperty(true)]
		public double AspectPinY
		{
			get { return _aspectPinY; }
			set
			{
				if (!_aspectPinY.Equals(value))
				{
					_aspectPinY = value;
					_owner.Invalidate(true);
				}
			}
		}

        #region Calculations

        /// <summary>
        /// Fills r1 with the viewport rectangle in r0's coordinates and stores a rounded, inset
        /// copy in _bounds. The x and y passes are independent and identical, and the aspect fix
        /// runs after both.
        /// </summary>
        internal void _CalcBounds(ProjectionInfo r0, ProjectionInfo r1, double aspectPinX, double aspectPinY)
        {
            // Translation and scale are fractions of r0's size, so they are multiplied by r0's
            // width and height.
            double deviceScaleX = r0.Width;
            double deviceScaleY = r0.Height;

            // Calculate bounds

            double x0 = deviceScaleX * this.TranslateX + r0.X;
            // Example: r0.X = 10, r0.Width = 200, TranslateX = 0, ScaleX = 1 gives span [10, 210].
            // MarginX = 5 then narrows it to [15, 205].
            double x1 = deviceScaleX * this.ScaleX + x0;
            // If no positive width results below, r1 keeps this unmargined start with width 0.
            r1.X = x0;
            r1.Width = 0;
            x0 += this.MarginX;
            x1 -= this.MarginX;
            // Margins larger than half the span (or negative scaled spans) cross the edges, so
            // both collapse to their midpoint. Later steps then work from one point.
            if (x0 > x1)
            {
                x0 = (x0 + x1) * 0.5;
                x1 = x0;
            }
            double x;
            // A non-negative X is measured from the left edge. Using the span [15, 205], X = 20
            // with Width = 50 gives x = 35 and x1 = 85, while Width = 0 keeps x1 = 205.
            if (this.X >= 0)
            {
                x = x0 + this.X;
                if (this.Width == 0)
                    x1 = x1;
                else if (this.Width > 0)
                    x1 = x + this.Width;
                else
                {
                    // A negative Width ends at the offset point and reaches backwards. Width = -50
                    // gives [-15, 35].
                    x1 = x;
                    x += this.Width;
                }
            }
            else
            {
                // A negative X is measured from the right edge. X = -20 gives x1 = 185, and Width
                // = 50 then gives x = 135.
                x1 = x1 + this.X;
                if (this.Width == 0)
                    x = x0;
                else if (this.Width > 0)
                    x = x1 - this.Width;
                else
                {
                    // A negative Width here starts at the offset point and reaches right. Width =
                    // -50 gives [185, 235].
                    x = x1;
                    x1 -= this.Width;
                }
            }
            // An empty or inverted span leaves r1.Width at 0 instead of producing a negative
            // width.
            if (x < x1)
            {
                r1.X = x;
                r1.Width = x1 - x;
            }

            // Same procedure as the x pass, using TranslateY, ScaleY, MarginY, Y and Height.
            double y0 = deviceScaleY * this.TranslateY + r0.Y;
            double y1 = deviceScaleY * this.ScaleY + y0;
            r1.Y = y0;
            r1.Height = 0;
            y0 += this.MarginY;
            y1 -= this.MarginY;
            if (y0 > y1)
            {
                y0 = (y0 + y1) * 0.5;
                y1 = y0;
            }
            double y;
            if (this.Y >= 0)
            {
                y = y0 + this.Y;
                if (this.Height == 0)
                    y1 = y1;
                else if (this.Height > 0)
                    y1 = y + this.Height;
                else
                {
                    y1 = y;
                    y += this.Height;
                }
            }
            else
            {
                y1 = y1 + this.Y;
                if (this.Height == 0)
                    y = y0;
                else if (this.Height > 0)
                    y = y1 - this.Height;
                else
                {
                    y = y1;
                    y1 -= this.Height;
                }
            }
            if (y < y1)
            {
                r1.Y = y;
                r1.Height = y1 - y;
            }

            // Fix the aspect ratio
            double aspectRatio = AspectRatio;
            if (!double.IsNaN(aspectRatio))
            {
                double width = r1.Width;
                double height = r1.Height;
                // A degenerate side would give a zero or infinite ratio, so the correction is
                // skipped.
                if (width > 1e-11 && height > 1e-11)
                {
                    double ar = width / height;
                    // The box is too tall for the ratio, so its height shrinks and the freed space
                    // is split by the pin. Example: 100×100 with ratio 2 becomes height 50, and
                    // pin 0.5 moves Y down by 25.
                    if (ar < aspectRatio)
                    {
                        height = width / aspectRatio;
                        if (!double.IsNaN(this.AspectPinY))
                            aspectPinY = this.AspectPinY;
                        r1.Y += (r1.Height - height) * aspectPinY;
                        r1.Height = height;
                    }
                    else
                    {
                        // Otherwise the width shrinks to height × ratio. When the ratios are
                        // already equal, this leaves the width unchanged.
                        width = r1.Height * aspectRatio;
                        if (!double.IsNaN(this.AspectPinX))
                            aspectPinX = this.AspectPinX;
                        r1.X += (r1.Width - width) * aspectPinX;
                        r1.Width = width;
                    }
                }
            }

            // Each component is rounded separately, so X + Width can differ by one pixel from the
            // rounded right edge.
            this._bounds.X = (int)Math.Round(r1.X);
            this._bounds.Y = (int)Math.Round(r1.Y);
            this._bounds.Width = (int)Math.Round(r1.Width);
            this._bounds.Height = (int)Math.Round(r1.Height);
            // A positive width loses one pixel on the left side only. Example: X = 35.4 and Width
            // = 50.2 round to 35 and 50, and end as 36 and 49.
            if (_bounds.Width > 0)
            {
                _bounds.X += 1;
                _bounds.Width -= 1;
            }
            if (_bounds.Height > 0)
            {
                _bounds.Y += 1;
                _bounds.Height -= 1;
            }
        }

        #endregion
    }
}
