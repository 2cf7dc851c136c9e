using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using C1.Win.CynoLio.Localization;
using C1.Framework;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{
	#region C1RadialGauge
	/// <summary>
	/// The C1RadialGauge is a round dial: its scale runs along an arc around the pointer origin,
	/// from <see cref="StartAngle"/> through <see cref="SweepAngle"/> degrees, and its pointers
	/// turn around that origin under a <see cref="Cap"/>.
	/// </summary>
	/// <remarks>
	/// Lengths and offsets of the pointers, decorators and the cap are logical units: the radius
	/// of the dial (<see cref="Radius"/>) is 100 units.
	/// </remarks>
	[Designer(typeof(RadialGaugeDesigner)), DesignTimeVisible(false), ToolboxItem(false)]
	public class C1RadialGauge : CynoLioBase
	{
		#region fields

		private double _startAngle = -135;
		private double _sweepAngle = 270;
		private double _radius = 0.5;
		private double _pointerOriginX = 0.5;
		private double _pointerOriginY = 0.5;
		private double _offAngle = double.NaN;
		private CynoLioCap _cap;

		#endregion fields

		/// <summary>
		/// Initializes a new instance of the <see cref="C1RadialGauge"/> class.
		/// </summary>
		public C1RadialGauge()
		{
			_cap = new CynoLioCap(this);
		}

		/// <summary>
		/// Releases the images the cap holds, then the rest of the gauge.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_cap.ReleaseCommonImages();
			base.Dispose(disposing);
		}

		#region serialization

		internal override string SerializationName
		{
			get { return "radialGauge"; }
		}

		internal override void ReadCustomProperties(XmlNode node)
		{
			base.ReadCustomProperties(node);

			// Defaults here match the field initializers and the Write defaults.
			ReadAngles(node);
		}

		internal override void WriteCustomProperties(XmlWriter writer)
		{
			base.WriteCustomProperties(writer);

			WriteAngles(writer);
		}

		internal override void ReadCustomPropertiesLocalized(XmlNode node)
		{
			base.ReadCustomPropertiesLocalized(node);

			ReadAngles(node);
		}

		internal override void WriteCustomPropertiesLocalized(XmlWriter writer)
		{
			base.WriteCustomPropertiesLocalized(writer);

			WriteAngles(writer);
		}

		private void ReadAngles(XmlNode node)
		{
			StartAngle = XmlUtil.Read(node, "startAngle", -135.0);
			SweepAngle = XmlUtil.Read(node, "sweepAngle", 270.0);
			Radius = XmlUtil.Read(node, "radius", 0.5);
			PointerOriginX = XmlUtil.Read(node, "pointerOriginX", 0.5);
			PointerOriginY = XmlUtil.Read(node, "pointerOriginY", 0.5);
			OffAngle = XmlUtil.Read(node, "offAngle", double.NaN);
			// The cap belongs to the appearance, so the definition and the view both carry it.
			// A missing element resets the cap to its defaults.
			_cap.Load(XmlUtil.GetSubNode(node, "cap"));
		}

		private void WriteAngles(XmlWriter writer)
		{
			XmlUtil.Write(writer, "startAngle", StartAngle, -135.0);
			XmlUtil.Write(writer, "sweepAngle", SweepAngle, 270.0);
			XmlUtil.Write(writer, "radius", Radius, 0.5);
			XmlUtil.Write(writer, "pointerOriginX", PointerOriginX, 0.5);
			XmlUtil.Write(writer, "pointerOriginY", PointerOriginY, 0.5);
			XmlUtil.Write(writer, "offAngle", OffAngle, double.NaN);
		}

		internal override void WriteCustomElements(XmlWriter writer, bool view)
		{
			base.WriteCustomElements(writer, view);

			_cap.Save(writer);
		}

		internal override CynoLioBase CreateNonSessionCopy()
		{
			// At design time the copy is created through the designer host, so it becomes a sited
			// component there. Otherwise it is a plain instance.
			if (this.Site != null)
			{
				IDesignerHost host = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					return (C1RadialGauge)host.CreateComponent(typeof(C1RadialGauge));
				}
			}

			return new C1RadialGauge();
		}

		internal override void CopyCommonPropertiesTo(CynoLioBase gauge)
		{
			base.CopyCommonPropertiesTo(gauge);

			C1RadialGauge radial = (C1RadialGauge)gauge;
			radial._startAngle = this._startAngle;
			radial._sweepAngle = this._sweepAngle;
			radial._radius = this._radius;
			radial._pointerOriginX = this._pointerOriginX;
			radial._pointerOriginY = this._pointerOriginY;
			radial._offAngle = this._offAngle;
			radial._cap.MoreCircles.Clear();
			radial._cap.Clippings.Clear();
			radial._cap.AssignProperties(this._cap);
		}

		#endregion serialization

		#region public properties

		/// <summary>
		/// Gets the pointer cap drawn at the pointer origin.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1RadialGauge.Cap", "The pointer cap drawn at the pointer origin.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public CynoLioCap Cap
		{
			get { return _cap; }
		}

		/// <summary>
		/// Gets or sets the angle (in degrees, clockwise from the top) where the scale starts.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1RadialGauge.StartAngle", "The angle (in degrees, clockwise from the top) where the scale starts.")]
		[DefaultValue(-135d)]
		public double StartAngle
		{
			get { return _startAngle; }
			set
			{
				if (_startAngle != value && !double.IsNaN(value))
				{
					_startAngle = value;
					OnLayoutChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle (in degrees) that the scale spans from Minimum to Maximum.
		/// A negative value runs the scale counter-clockwise.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1RadialGauge.SweepAngle", "The angle (in degrees) that the scale spans. A negative value runs it counter-clockwise.")]
		[DefaultValue(270d)]
		public double SweepAngle
		{
			get { return _sweepAngle; }
			set
			{
				if (_sweepAngle != value && !double.IsNaN(value))
				{
					_sweepAngle = value;
					OnLayoutChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the radius of the dial as a fraction of the smaller side of the gauge
		/// bounds. The dial radius is 100 logical units.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1RadialGauge.Radius", "The fraction-based radius of the dial (the smaller side of the gauge bounds is 1).")]
		[DefaultValue(0.5d)]
		public double Radius
		{
			get { return _radius; }
			set
			{
				if (_radius != value && value >= 0)
				{
					_radius = value;
					OnLayoutChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the fraction-based X position (0 left, 1 right) of the pointer origin, the
		/// centre of the dial.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1RadialGauge.PointerOriginX", "The fraction-based X position of the centre of the dial.")]
		[DefaultValue(0.5d)]
		public double PointerOriginX
		{
			get { return _pointerOriginX; }
			set
			{
				if (_pointerOriginX != value && !double.IsNaN(value))
				{
					_pointerOriginX = value;
					OnLayoutChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the fraction-based Y position (0 top, 1 bottom) of the pointer origin, the
		/// centre of the dial.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("C1RadialGauge.PointerOriginY", "The fraction-based Y position of the centre of the dial.")]
		[DefaultValue(0.5d)]
		public double PointerOriginY
		{
			get { return _pointerOriginY; }
			set
			{
				if (_pointerOriginY != value && !double.IsNaN(value))
				{
					_pointerOriginY = value;
					OnLayoutChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle (in degrees, clockwise from the top) of the pointers whose value is
		/// Double.NaN. If it is Double.NaN, such pointers are not drawn.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1RadialGauge.OffAngle", "The angle of the pointers whose value is NaN.")]
		[DefaultValue(double.NaN)]
		public double OffAngle
		{
			get { return _offAngle; }
			set
			{
				// NaN is accepted and means "no off angle".
				if (!_offAngle.Equals(value))
				{
					_offAngle = value;
					OnLayoutChanged();
				}
			}
		}

		#endregion public properties

		#region implementation

		private void OnLayoutChanged()
		{
			// Pointers keep their relative positions; only the cache needs rebuilding.
			Invalidate(true);
		}

		internal override CynoLioGeometry CreateGeometry()
		{
			return new CynoLioGeometryRadial(this);
		}

		/// <summary>
		/// Off means the off angle lies beyond the end of the sweep, nearer to its end than to its
		/// start. For example, with the defaults (start -135, sweep 270), OffAngle 150 is off
		/// (15 degrees past the end), while -150 is not (15 degrees before the start).
		/// </summary>
		internal override bool IsValueOff()
		{
			if (double.IsNaN(_offAngle))
				return false;
			double start = _startAngle;
			double sweep = _sweepAngle;
			if (IsReversed)
			{
				start += sweep;
				sweep = -sweep;
			}
			double span = Math.Abs(sweep);
			if (span >= 360)
				return false;
			double d = AngleFrom(start, _offAngle, sweep < 0);
			return d >= span && (d - span) <= (360 - d);
		}

		/// <summary>
		/// Returns the angle (0..360) travelled from <paramref name="from"/> to <paramref name="to"/>
		/// clockwise, or counter-clockwise when <paramref name="negative"/>.
		/// </summary>
		private static double AngleFrom(double from, double to, bool negative)
		{
			double d = negative ? from - to : to - from;
			d %= 360.0;
			if (d < 0)
				d += 360.0;
			return d;
		}

		internal override double CalcValue(int x, int y)
		{
			return CalcValue(x, y, double.NaN, false);
		}

		/// <summary>
		/// Maps a device point to the relative value (0..1) of the direction from the centre to
		/// the point. A point past either end of the sweep is clamped to the nearer end, or gives
		/// NaN when it is nearer to the off angle. When a pointer is dragged,
		/// <paramref name="deviceDistance"/> is its current relative value: a point past the ends
		/// then goes to the end nearer to that value, and with <paramref name="distInPixels"/> (the
		/// pointer reaches through the centre) a point on the far side of the centre counts as
		/// its tail.
		/// </summary>
		internal override double CalcValue(int x, int y, double deviceDistance, bool distInPixels)
		{
			CynoLioGeometryRadial geom = (CynoLioGeometryRadial)InternalState;
			double dx = x - geom.CenterX;
			double dy = y - geom.CenterY;
			if (dx == 0 && dy == 0)
				return double.NaN;
			double sweep = geom.SweepAngle;
			if (sweep == 0)
				return double.NaN;
			double angle = Math.Atan2(dy, dx) * (180.0 / Math.PI);
			bool dragging = !double.IsNaN(deviceDistance);

			if (dragging && distInPixels)
			{
				// The tail of the pointer points the other way: a point nearer to the opposite
				// direction of the pointer is taken as a grip on the tail.
				double current = sweep * deviceDistance + geom.StartAngle;
				double diff = AngleFrom(current, angle, false);
				if (diff > 90 && diff < 270)
					angle += 180.0;
			}

			bool negative = sweep < 0;
			double span = Math.Abs(sweep);
			double d = AngleFrom(geom.StartAngle, angle, negative);
			if (span >= 360)
				return (d % 360.0) / span;
			if (d <= span)
				return d / span;

			// Past the end (d - span away) or before the start (360 - d away).
			double pastEnd = d - span;
			double beforeStart = 360.0 - d;
			double value;
			if (dragging)
				value = deviceDistance >= 0.5 ? 1.0 : 0.0;
			else
				value = pastEnd <= beforeStart ? 1.0 : 0.0;

			if (!dragging && !double.IsNaN(geom.OffAngle))
			{
				double off = AngleFrom(geom.StartAngle, geom.OffAngle, negative);
				if (off > span)
				{
					// Distances, within the gap between the end and the start, to the off angle
					// and to the nearer end.
					double toOff = Math.Abs(d - off);
					double toEnd = Math.Min(pastEnd, beforeStart);
					if (toOff < toEnd)
						value = double.NaN;
				}
			}
			return value;
		}

		internal override void DrawPointer(Graphics g, CynoLioPointer pointer, bool shadow)
		{
			CynoLioGeometryRadial geom = (CynoLioGeometryRadial)InternalState;
			double zoom = geom.ScaleFactor;

			double pointerLength = pointer.Length;
			double pointer2 = pointer.Length2;
			if (double.IsNaN(pointer2))
				pointer2 = pointerLength;
			double inOffset = pointer.Offset;
			double outOffset = pointer.Offset2;
			if (double.IsNaN(outOffset))
				outOffset = inOffset;

			// The animated value: the container moves it toward Value on each tick.
			double angle;
			double value = pointer.SweepTickValue;
			if (!double.IsNaN(value))
			{
				double factor = GetRelativeValue(value);
				angle = geom.SweepAngle * factor + geom.StartAngle;
				pointerLength = (pointer2 - pointerLength) * factor + pointerLength;
				inOffset = (outOffset - inOffset) * factor + inOffset;
			}
			else
			{
				// A NaN value draws the pointer at the off angle, or not at all.
				angle = geom.OffAngle;
				if (double.IsNaN(angle))
					return;
				if (IsValueOff())
				{
					pointerLength = pointer2;
					inOffset = outOffset;
				}
			}

			CynoLioCustomImage customImage = pointer.CustomImage;
			CommonImage privateImage = GetCommonImage(customImage.CommonImageName);
			if (privateImage != null)
				customImage = privateImage.CynoLioCustomImage;
			double imageW, imageH;
			bool hasImage = customImage.GetImageSize(zoom, out imageW, out imageH);
			if (hasImage && (imageW == 0 || imageH == 0))
				return;

			GaugeContainer container = GaugeContainer;
			container.ApplyClipOperations(g, this, null, pointer.Clippings);

			double cx = geom.CenterX;
			double cy = geom.CenterY;
			if (shadow)
			{
				cx += pointer.Shadow.OffsetXInternal;
				cy += pointer.Shadow.OffsetYInternal;
			}

			// The orthogonal offset moves the pointer sideways, toward growing values; a
			// counter-clockwise scale turns that side round.
			double crossPos = pointer.OrthogonalOffset * zoom;
			if (geom.SweepAngle < 0)
				crossPos = -crossPos;

			// In the pointer's own coordinates its base is at the origin and it points along -Y,
			// away from the centre; ShapeAngle turns it about its base.
			Matrix transform = new Matrix();
			transform.Translate((float)cx, (float)cy);
			transform.Rotate((float)GaugeHelper.NormalizeAngle(angle + 90.0));
			transform.Translate((float)crossPos, (float)(-inOffset * zoom));
			transform.Rotate((float)GaugeHelper.NormalizeAngle(pointer.ShapeAngle));
			g.MultiplyTransform(transform);

			pointerLength *= zoom;
			ElementBounds overlayParam = new ElementBounds();
			CynoLioHitRegion hitRegion = null;

			if (hasImage)
			{
				if (customImage.KeepSize)
				{
					pointerLength = imageH;
					overlayParam.Height = imageW;
				}
				else if (customImage.KeepAspectRatio)
					overlayParam.Height = pointerLength * imageW / imageH;
				else
					overlayParam.Height = pointer.Width * zoom;
				overlayParam.Width = pointerLength;

				if (overlayParam.Height > 0 && overlayParam.Width > 0)
				{
					// The image stands upright along the pointer: its width across, its height along.
					ElementBounds imageBounds = new ElementBounds(-overlayParam.Height * 0.5, 0, overlayParam.Height, pointerLength);
					switch (pointer.Alignment)
					{
						case CynoLioAlignment.Out:
							imageBounds.Y = -pointerLength;
							break;
						case CynoLioAlignment.Center:
							imageBounds.Y = -pointerLength * 0.5;
							break;
						case CynoLioAlignment.In:
							imageBounds.Y = 0;
							break;
					}

					if (shadow)
						GaugeHelper.DrawImageShadow(g, customImage, imageBounds, pointer.Shadow.OpacityInternal);
					else
					{
						g.DrawImage(customImage.RenderedImage_, imageBounds.GetRect());
						if (pointer.GetHitTestable())
						{
							Region reg = new Region(imageBounds.GetRect());
							reg.Transform(transform);
							hitRegion = new CynoLioHitRegion(pointer);
							hitRegion.Add(reg);
							reg.Dispose();
						}
					}
				}
			}
			else
			{
				// The path starts at 0 for Out (it reaches outward), is centred on the base for
				// Center and ends at the base for In.
				double position = 0;
				switch (pointer.Alignment)
				{
					case CynoLioAlignment.Out:
						position = 0;
						break;
					case CynoLioAlignment.Center:
						position = -pointerLength * 0.5;
						break;
					case CynoLioAlignment.In:
						position = -pointerLength;
						break;
				}

				GraphicsPath path = pointer.CustomShape.CreatePath(overlayParam, position, pointerLength, zoom);
				if (shadow)
				{
					using (SolidBrush brush = new SolidBrush(pointer.Shadow.ColorInternal))
					{
						g.FillPath(brush, path);
					}
				}
				else
				{
					Brush brush = pointer.Filling.GetBrush(overlayParam);
					if (brush != null)
					{
						g.FillPath(brush, path);
						brush.Dispose();
					}

					Pen pen = pointer.Border.GetPen(zoom);
					if (pen != null)
					{
						g.DrawPath(pen, path);
						pen.Dispose();
					}

					if (pointer.GetHitTestable())
					{
						Region reg = new Region(path);
						reg.Transform(transform);
						hitRegion = new CynoLioHitRegion(pointer);
						hitRegion.Add(reg);
						reg.Dispose();
					}
				}
				path.Dispose();
			}
			transform.Dispose();

			// The hit region is in device coordinates, so it is clipped without the pointer's
			// rotation.
			g.ResetTransform();
			if (hitRegion != null)
			{
				hitRegion.IntersectMask(g.Clip);
				container.HotSpotList.Add(hitRegion);
			}
			container.CompleteClipping(g);
		}

		/// <summary>
		/// Draws the cap (its shadow when <paramref name="shadow"/> is true): a circle of
		/// <see cref="CynoLioCap.Radius"/> logical units around the pointer origin with its filling
		/// and border, or its custom image, and then its additional circles.
		/// </summary>
		internal void DrawCap(Graphics g, bool shadow)
		{
			CynoLioCap cap = _cap;
			CynoLioGeometryRadial geom = (CynoLioGeometryRadial)InternalState;
			double zoom = geom.ScaleFactor;

			GaugeContainer container = GaugeContainer;
			container.ApplyClipOperations(g, this, null, cap.Clippings);

			double cx = geom.CenterX;
			double cy = geom.CenterY;
			if (shadow)
			{
				cx += cap.Shadow.OffsetXInternal;
				cy += cap.Shadow.OffsetYInternal;
			}
			double radius = cap.Radius * zoom;
			ElementBounds bounds = new ElementBounds(cx - radius, cy - radius, radius + radius, radius + radius);

			CynoLioCustomImage customImage = cap.CustomImage;
			CommonImage privateImage = GetCommonImage(customImage.CommonImageName);
			if (privateImage != null)
				customImage = privateImage.CynoLioCustomImage;
			double imageW, imageH;
			bool hasImage = customImage.GetImageSize(zoom, out imageW, out imageH);

			GraphicsPath outline = new GraphicsPath();
			if (hasImage)
			{
				// The image is centred on the origin: at its own size, or fitted into the circle.
				ElementBounds imageBounds = bounds;
				if (customImage.KeepSize)
					imageBounds = new ElementBounds(cx - imageW * 0.5, cy - imageH * 0.5, imageW, imageH);
				else if (customImage.KeepAspectRatio && imageW > 0 && imageH > 0)
				{
					double k = Math.Min(bounds.Width / imageW, bounds.Height / imageH);
					imageBounds = new ElementBounds(cx - imageW * k * 0.5, cy - imageH * k * 0.5, imageW * k, imageH * k);
				}
				if (imageBounds.Width > 0 && imageBounds.Height > 0)
				{
					if (shadow)
						GaugeHelper.DrawImageShadow(g, customImage, imageBounds, cap.Shadow.OpacityInternal);
					else
						g.DrawImage(customImage.RenderedImage_, imageBounds.GetRect());
					outline.AddRectangle(imageBounds.GetRect());
				}
			}
			else if (radius > 0)
			{
				outline.AddEllipse(bounds.GetRect());
				if (shadow)
				{
					using (SolidBrush brush = new SolidBrush(cap.Shadow.ColorInternal))
					{
						g.FillPath(brush, outline);
					}
				}
				else
				{
					Brush brush = cap.Filling.GetBrush(bounds);
					if (brush != null)
					{
						g.FillPath(brush, outline);
						brush.Dispose();
					}
					Pen pen = cap.Border.GetPen(zoom);
					if (pen != null)
					{
						g.DrawPath(pen, outline);
						pen.Dispose();
					}
				}
			}

			if (!shadow)
			{
				// The additional circles are painted over the cap, in collection order.
				foreach (CynoLioCapCircle circle in cap.MoreCircles)
					circle.FillCap(g, geom);

				if (cap.IsHitTestable() && outline.PointCount > 0)
				{
					CynoLioHitRegion hitRegion = new CynoLioHitRegion(cap);
					Region reg = new Region(outline);
					hitRegion.Add(reg);
					reg.Dispose();
					hitRegion.IntersectMask(g.Clip);
					container.HotSpotList.Add(hitRegion);
				}
			}
			outline.Dispose();

			container.CompleteClipping(g);
		}

		#endregion implementation
	}
	#endregion C1RadialGauge
}
