/*
 * Defines a linear gauge whose axis runs horizontally or vertically, configured by fractions for
 * where the longitudinal axis starts, its length, an off position, and the transversal origin and
 * length. These settings are read from and written to XML attributes, with one shared set of
 * defaults, and are copied between gauge instances. Pixel geometry comes from the
 * CynoLioGeometryLinear held in InternalState, which the read-only pixel properties, CalcValue and
 * DrawPointer all cast and read. Every property setter calls Invalidate(true) when its value
 * changes. DrawPointer applies clipping, translates and rotates the Graphics, draws an image or
 * shape, records a hit region, then resets the transform and completes clipping.
 */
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
	#region C1LinearGauge
	/// <summary>
	/// Specifies ways to orient a C1LinearGauge.
	/// </summary>
	public enum CynoLioOrientation
	{
		/// <summary>
		/// Horizontal.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical
	}

	/// <summary>
	/// The C1LinearGauge is a gauge consisting of an axis, pointers and ranges. The axis can be oriented horizontally 
	/// or vertically. The axis may or may not be clearly visible.
	/// </summary>
	[Designer(typeof(LinearGaugeDesigner)), DesignTimeVisible(false), ToolboxItem(false)]
	public class C1LinearGauge : CynoLioBase
	{
		#region fields

		/// <summary>
		/// Defaults to Horizontal, the enum's zero value, which matches both DefaultValue and the
		/// fallback used when reading XML.
		/// </summary>
		private CynoLioOrientation _orientation;

		/// <summary>
		/// Backs AxisLength. With the 0.05 default of _axisStart, the axis spans fractions 0.05 to
		/// 0.95.
		/// </summary>
		private double _length = 0.9;
		private double _axisStart = 0.05;
		private double _baseOrigin = 0.09;
		/// <summary>
		/// Backs BaseFactor, not a property named after the field.
		/// </summary>
		private double _baseLength = 0.82;

		/// <summary>
		/// NaN means no off position: IsValueOff then returns false, CalcValue never returns NaN,
		/// and DrawPointer draws nothing for a pointer without a sweep value.
		/// </summary>
		private double _offPosition = Double.NaN; 

		#endregion fields

        #region serialization

        internal override string SerializationName
		{
			get { return "linearGauge"; }
		}

		/// <summary>
		/// Each attribute falls back to the same default as the field initializers. An empty or
		/// absent orientation gives Horizontal, and an unknown name makes Enum.Parse throw. The
		/// setters ignore NaN for every value except OffPosition, so a NaN attribute leaves the
		/// current value in place.
		/// </summary>
		internal override void ReadCustomProperties(XmlNode node)
		{
			base.ReadCustomProperties(node);

            var value = XmlUtil.Read(node, "orientation", string.Empty);
            Orientation = (value.Length > 0) ? (CynoLioOrientation)Enum.Parse(typeof(CynoLioOrientation), value) : CynoLioOrientation.Horizontal;
            AxisStart = XmlUtil.Read(node, "axisStart", 0.05);
            AxisLength = XmlUtil.Read(node, "axisLength", 0.9);
            OffPosition = XmlUtil.Read(node, "offPosition", double.NaN);
            BaseOrigin = XmlUtil.Read(node, "baseOrigin", 0.09);
            BaseFactor = XmlUtil.Read(node, "baseFactor", 0.82);
		}

		/// <summary>
		/// Each default passed here matches the one ReadCustomProperties uses. Orientation is
		/// written only when it is not Horizontal, and its absence reads back as Horizontal.
		/// </summary>
		internal override void WriteCustomProperties(XmlWriter writer) 
		{
			base.WriteCustomProperties(writer);

            if (Orientation != CynoLioOrientation.Horizontal)
			{
				writer.WriteAttributeString("orientation", this.Orientation.ToString());
			}
            XmlUtil.Write(writer, "axisStart", AxisStart, 0.05);
            XmlUtil.Write(writer, "axisLength", AxisLength, 0.9);
            XmlUtil.Write(writer, "offPosition", OffPosition, double.NaN);
            XmlUtil.Write(writer, "baseOrigin", BaseOrigin, 0.09);
            XmlUtil.Write(writer, "baseFactor", BaseFactor, 0.82);
		}
		
		/// <summary>
		/// Mirrors ReadCustomProperties attribute for attribute and default for default, so a
		/// change to one must be made in both.
		/// </summary>
		internal override void ReadCustomPropertiesLocalized(XmlNode node)
		{
			base.ReadCustomPropertiesLocalized(node);

			string value = XmlUtil.Read(node, "orientation", string.Empty);
			this.Orientation = 
				(value.Length > 0) ? (CynoLioOrientation)Enum.Parse(typeof(CynoLioOrientation), value) : CynoLioOrientation.Horizontal;
			this.AxisStart = XmlUtil.Read(node, "axisStart", 0.05);
			this.AxisLength = XmlUtil.Read(node, "axisLength", 0.9);
			this.OffPosition = XmlUtil.Read(node, "offPosition", Double.NaN);
			this.BaseOrigin = XmlUtil.Read(node, "baseOrigin", 0.09);
			this.BaseFactor = XmlUtil.Read(node, "baseFactor", 0.82);
		}

		/// <summary>
		/// Mirrors WriteCustomProperties, so the two must stay in step with each other and with
		/// both readers.
		/// </summary>
		internal override void WriteCustomPropertiesLocalized(XmlWriter writer)
		{
			base.WriteCustomPropertiesLocalized(writer);

            if (Orientation != CynoLioOrientation.Horizontal)
			{
				writer.WriteAttributeString("orientation", this.Orientation.ToString());
			}
            XmlUtil.Write(writer, "axisStart", AxisStart, 0.05);
            XmlUtil.Write(writer, "axisLength", AxisLength, 0.9);
            XmlUtil.Write(writer, "offPosition", OffPosition, double.NaN);
            XmlUtil.Write(writer, "baseOrigin", BaseOrigin, 0.09);
            XmlUtil.Write(writer, "baseFactor", BaseFactor, 0.82);
		}

		/// <summary>
		/// Returns a blank gauge. When the gauge is sited and a designer host exists, the host
		/// creates it so the new component belongs to the design surface; otherwise a plain
		/// instance is built. CopyCommonPropertiesTo supplies the settings afterwards.
		/// </summary>
		internal override CynoLioBase CreateNonSessionCopy()
		{
			if (this.Site != null)
			{
				IDesignerHost host = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					return (C1LinearGauge)host.CreateComponent(typeof(C1LinearGauge));
				}
			}

			return new C1LinearGauge();
		}
		
		internal override void CopyCommonPropertiesTo(CynoLioBase gauge)
		{
			base.CopyCommonPropertiesTo(gauge);

			// Throws InvalidCastException if the target is not a C1LinearGauge.
			C1LinearGauge linear = (C1LinearGauge)gauge;
			// Fields are assigned directly, so the target is not invalidated here and the setters'
			// NaN checks are bypassed.
			linear._orientation = this._orientation;
			linear._axisStart = this._axisStart;
			linear._length = this._length;
			linear._offPosition = this._offPosition;
			linear._baseOrigin = this._baseOrigin;
			linear._baseLength = this._baseLength;
		}

		#endregion serialization

		#region public properties

		/// <summary>
		/// Gets a coordinate in pixels that defines the position of the start of the longitudinal axis
		/// of the C1LinearGauge.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AxisStartCoordinate
		{
			get
			{
                // Math.Round uses banker's rounding by default, so a start of 2.5 pixels gives 2
                // and 3.5 gives 4. The other pixel properties below round the same way.
                CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;
				return (int)Math.Round(geom.AxisStart);
			}
		}

		/// <summary>
		/// Gets a value in pixels that defines the length of 100 percent on the
        /// longitudinal axis of the C1LinearGauge. The longitudinal
        /// axis can be either horizontal or vertical.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int AxisLengthInPixels
		{
			get
			{
                CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;
				return (int)Math.Round(geom.AxisLength);
			}
		}

		/// <summary>
		/// Gets a coordinate in pixels that defines the position of the start of the transversal axis
		/// of the C1LinearGauge.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BaseOriginCoordinate
		{
			get
			{
                CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;
				return (int)Math.Round(geom.CrossOrigin);
			}
		}

		/// <summary>
		/// Gets a value in pixels that defines the length of 100 percent on the
        /// Transversal axis of the C1LinearGauge. The transversal
        /// axis is located orthogonal to the longitudinal axis.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BaseFactorInPixels
		{
			get
			{
                CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;
				// ScaleFactor is per single unit of the transversal scale, so 100 units give the full
				// base length.
				return (int)Math.Round(geom.ScaleFactor * 100);
			}
		}

		/// <summary>
		/// Gets or sets the orientation of a C1LinearGauge.
		/// </summary>
		[C1Category("Appearance")]
        [C1Description("C1LinearGauge.Orientation", "Orientation of a C1LinearGauge.")]
		[DefaultValue(CynoLioOrientation.Horizontal)]
		public CynoLioOrientation Orientation
		{
			get { return this._orientation; }
			set 
			{
				// Setting the current orientation again does nothing and triggers no repaint.
				if (_orientation != value)
				{
					this._orientation = value;
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the fraction-based (0.0 to 1.0) position where the longitudinal axis starts.
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("C1LinearGauge.AxisStart", "Specifies the fraction-based position where the longitudinal axis starts.")]
		[DefaultValue(0.05d)]
		public double AxisStart
		{
			get { return this._axisStart; }
			set 
			{
				// A NaN value is dropped silently, and setting an equal value does nothing.
				if (_axisStart != value
                    && !double.IsNaN(value))
				{
					this._axisStart = value; 
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Specifies the fraction-based length of the longitudinal axis. Negative value inverts the direction of the axis.
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("C1LinearGauge.AxisLength", "Specifies the fraction-based length of the longitudinal axis. Negative value inverts the direction of the axis.")]
		[DefaultValue(0.90d)]
		public double AxisLength
		{
			get { return this._length; }
			set 
			{
				// Negative values are accepted and invert the axis. Zero is accepted too, and
				// CalcValue treats a zero pixel length as a point outside the axis.
				if (_length != value
                    && !double.IsNaN(value))
				{
					this._length = value;
                    Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the value used to disable the indication if the C1LinearGauge.Value is set to Double.NaN.
		/// If the C1LinearGauge.OffPosition is set to Double.NaN, the method to hide the indication is unspecified.
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("C1LinearGauge.OffPosition", "Specifies the fraction-based position used when the Value is set to Double.NaN.")]
		[DefaultValue(Double.NaN)]
		public double OffPosition
		{
			get { return this._offPosition; }
			set 
			{
				// NaN is accepted here. Because NaN != NaN is true, assigning NaN while the value
				// is already NaN still calls Invalidate(true).
				if (_offPosition != value)
				{
					this._offPosition = value; 
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the fraction-based position where the transversal axis starts.
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("C1LinearGauge.BaseOrigin", "Specifies the fraction-based location where the transversal axis starts.")]
		[DefaultValue(0.09d)]
		public double BaseOrigin
		{
			get { return this._baseOrigin; }
			set 
			{
				if (_baseOrigin != value
                    && !double.IsNaN(value))
				{
					this._baseOrigin = value;
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets how long the transversal axis will be. 
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("C1LinearGauge.BaseFactor", "Specifies the fraction-based length of the transversal axis. Negative value inverts the direction of the axis.")]
		[DefaultValue(0.82d)]
		public double BaseFactor
		{
			get { return this._baseLength; }
			set 
			{
				if (_baseLength != value
                    && !double.IsNaN(value))
				{
                    _baseLength = value;
					Invalidate(true);
				}
			}
		}

		#endregion public properties

		#region implementation

        /// <summary>
        /// Returns the linear geometry type that every cast of InternalState in this class expects.
        /// </summary>
        internal override CynoLioGeometry CreateGeometry()
        {
            return new CynoLioGeometryLinear(this);
        }

		/// <summary>
		/// Reports whether the off position lies at or beyond the far end of the axis, measured in
		/// the same fractions as AxisStart. With the defaults and an unreversed axis, it is off
		/// when _offPosition &gt;= 0.95.
		/// </summary>
		internal override bool IsValueOff()
		{
			bool off = false;

			if (!double.IsNaN(_offPosition))
			{
				double axisStart = this._axisStart;
				double length = this._length;

                // Reversing moves the start to the old end and flips the length. Start 0.05 with
                // length 0.9 becomes start 0.95 with length -0.9, so the test becomes _offPosition
                // <= 0.05.
                if (IsReversed)
				{
					axisStart += length;
					length = -length;
				}

				if (length >= 0)
				{
					off = (_offPosition >= axisStart + length);
				}
				else
				{
					off = (_offPosition <= axisStart + length);
				}
			}

			return off;
		}

        internal override double CalcValue(int x, int y)
        {
            // Passes a zero distance and false to the full overload.
            return CalcValue(x, y, 0, false);
        }

        /// <summary>
        /// Maps a pixel point to a fraction of the axis, clamped to 0..1, using y on a vertical
        /// gauge and x otherwise. For example, start 20 and length 200 map x 120 to 0.5, while x
        /// 250 gives 1.15, which is clamped to 1 and marked outside. A negative length also works:
        /// start 220 and length -200 map x 120 to 0.5.
        /// </summary>
        internal override double CalcValue(int x, int y, double deviceDistance, bool distInPixels)
        {
            CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;

            double value = 0d;

            double val = geom.Vertical ? y : x;
            bool outside = false;

            if (geom.AxisLength == 0d)
            {
                outside = true;
            }
            else
            {
                value = (val - geom.AxisStart) / geom.AxisLength;
                if (value < 0d)
                {
                    outside = true;
                    value = 0d;
                }
                else if (value > 1d)
                {
                    outside = true;
                    value = 1d;
                }
            }

            // A point outside the axis returns NaN when it is beyond the nearer axis end on the
            // off position's side and closer to the off position than to that end. With an axis
            // from 20 to 220 and an off position at 260, x 250 is 30 from the end and 10 from the
            // off position, so it gives NaN. geom.OffPosition is compared directly with pixel
            // coordinates here.
            if (outside && !double.IsNaN(geom.OffPosition))
            {
                double minSrc = geom.AxisStart;
                double maxSrc = minSrc + geom.AxisLength;
                // A negative axis length puts the end before the start, so the two are swapped to
                // get the low and high bounds.
                if (minSrc > maxSrc)
                {
                    double swap = minSrc;
                    minSrc = maxSrc;
                    maxSrc = swap;
                }

                if (val < minSrc && geom.OffPosition < minSrc)
                {
                    if (Math.Abs(minSrc - val) > Math.Abs(val - geom.OffPosition))
                    {
                        value = double.NaN;
                    }
                }
                else if (val > maxSrc && geom.OffPosition > maxSrc && Math.Abs(val - maxSrc) > Math.Abs(geom.OffPosition - val))
                {
                    value = double.NaN;
                }
            }

            return value;
        }

        /// <summary>
        /// Draws one pointer, or its shadow when shadow is true, using the same position and
        /// rotation in both cases. A hit region is recorded only for the non-shadow pass.
        /// </summary>
        internal override void DrawPointer(Graphics gr, CynoLioPointer pointer, bool shadow)
        {
            CynoLioGeometryLinear geom = (CynoLioGeometryLinear)InternalState;

            double pointerLength = pointer.Length;
            double pointer2 = pointer.Length2;
            // When the second length or second offset is NaN, it falls back to the first, so the
            // interpolation below gives a constant.
            if (double.IsNaN(pointer2))
            {
                pointer2 = pointerLength;
            }
            double inOffset = pointer.Offset;
            double outOffset = pointer.Offset2;
            if (double.IsNaN(outOffset))
            {
                outOffset = inOffset;
            }

            // 'base' position should be calculated for each drawing case because of possible offsets and anchoring
            double position;

            // The relative value is used as a fraction along the pixel axis: start 20, length 200
            // and a value of 0.25 give position 70. Length and inner offset blend linearly between
            // their first and second values by the same fraction.
            if (!double.IsNaN(pointer.SweepTickValue))
            {
                double value = GetRelativeValue(pointer.SweepTickValue);

                position = geom.AxisLength * value + geom.AxisStart;
                pointerLength = (pointer2 - pointerLength) * value + pointerLength;
                inOffset = (outOffset - inOffset) * value + inOffset;
            }
            else
            {
                // Without a sweep value, the pointer sits at the off position, or is not drawn at
                // all when there is none. When the value is off, the second length and offset
                // apply.
                position = geom.OffPosition;

                if (double.IsNaN(position))
                {
                    return;
                }

                if (IsValueOff())
                {
                    pointerLength = pointer2;
                    inOffset = outOffset;
                }
            }

            CynoLioCustomImage customImage = pointer.CustomImage;

            // A common image found under the pointer's image name replaces the pointer's own
            // image.
            CommonImage privateImage = GetCommonImage(customImage.CommonImageName);
            if (privateImage != null)
            {
                customImage = privateImage.CynoLioCustomImage;
            }
            bool hasImage = customImage.GetImageSize(
                geom.PixelFactor, out double imageW, out double imageH);
            if (hasImage)
            {
                // The return comes before ApplyClipOperations, so no transform needs undoing when a
                // zero-sized image is skipped.
                if (imageW == 0 || imageH == 0)
                {
                    return;
                }
            }

            // Every path after this call ends in CompleteClipping. A return added below would
            // leave the clip operations applied.
            GaugeContainer.ApplyClipOperations(gr, this, null, pointer.Clippings);

            // Turns the pointer shape across the axis. Vertical adds 90, or 270 when mirrored;
            // horizontal adds 180, or 0 when mirrored. A ShapeAngle of 0 on an unmirrored
            // horizontal gauge gives 180.
            double angle = pointer.ShapeAngle;
            if (geom.Vertical)
            {
                if (geom.Mirrored)
                {
                    angle += 270;
                }
                else
                {
                    angle += 90;
                }
            }
            else
            {
                if (geom.Mirrored)
                {
                    angle += 0;
                }
                else
                {
                    angle += 180;
                }
            }

            angle = GaugeHelper.NormalizeAngle(angle);

            // OrthogonalOffset is scaled to pixels and added to position, which is the coordinate
            // along the longitudinal axis. It is negated when the geometry is reversed.
            double crossPos = pointer.OrthogonalOffset * geom.PixelFactor;
            if (geom.Reversed)
            {
                crossPos = -crossPos;
            }

            position += crossPos;
            // Converts the inner offset to a pixel coordinate on the transversal axis: an offset
            // of 50, a ScaleFactor of 2 and a CrossOrigin of 10 give 110.
            inOffset = inOffset * geom.ScaleFactor + geom.CrossOrigin;
            pointerLength = pointerLength * geom.PixelFactor;

            double x = 0;
            double y = 0;
 
            // Shadow offsets are added first, so the shadow is the same pointer shifted by those
            // amounts.
            if (shadow)
            {
                x = pointer.Shadow.OffsetXInternal;
                y = pointer.Shadow.OffsetYInternal;
            }

            // On a vertical gauge the axis position becomes y and the transversal coordinate
            // becomes x; on a horizontal gauge it is the other way round.
            if (geom.Vertical)
            {
                y += position;
                x += inOffset;
            }
            else
            {
                x += position;
                y += inOffset;
            }

            CynoLioHitRegion clipper = null;
            var overlayParam = new ElementBounds();

            // From here on, drawing uses coordinates local to the pointer anchor, rotated by
            // angle. The hit-test matrices repeat the same translate and rotate to map local
            // regions back into device space.
            gr.TranslateTransform((float)x, (float)y);
            gr.RotateTransform((float)angle);

            if (hasImage)
            {
                // overlayParam.Width is the extent across the pointer and Height the extent along
                // it. KeepSize uses the image's own size, imageH along and imageW across.
                // KeepAspectRatio scales the cross size: a length of 40 with a 10x20 image gives
                // 20.
                if (customImage.KeepSize)
                {
                    pointerLength = imageH;
                    overlayParam.Width = imageW;
                }
                else
                {
                    if (customImage.KeepAspectRatio)
                    {
                        overlayParam.Width = pointerLength * imageW / imageH;
                    }
                    else
                    {
                        overlayParam.Width = pointer.Width * geom.PixelFactor;
                    }
                }
                overlayParam.Height = pointerLength; 

                // A zero or negative size skips the drawing, but the transform is still reset and
                // clipping still completed below.
                if (overlayParam.Height > 0 && overlayParam.Width > 0)
                {
                    // Centres the image across the pointer. Out ends the image at the anchor,
                    // Center straddles it, and In starts it at the anchor.
                    overlayParam.X = -overlayParam.Width * 0.5;
                    switch (pointer.Alignment)
                    {
                        case CynoLioAlignment.Out:
                            overlayParam.Y = -pointerLength;
                            break;
                        case CynoLioAlignment.Center:
                            overlayParam.Y = -pointerLength * 0.5;
                            break;
                        case CynoLioAlignment.In:
                            overlayParam.Y = 0;
                            break;
                    }

                    if (shadow)
                    {
                        GaugeHelper.DrawImageShadow(gr, customImage, overlayParam, pointer.Shadow.OpacityInternal);
                    }
                    else
                    {
                        gr.DrawImage(customImage.RenderedImage_, overlayParam.GetRect());
                        if (pointer.GetHitTestable())
                        {
                            Matrix transform = new Matrix();
                            transform.Translate((float)x, (float)y);
                            transform.Rotate((float)angle);
                            Region reg = new Region(overlayParam.GetRect());
                            reg.Transform(transform);
                            transform.Dispose();
                            clipper = new CynoLioHitRegion(pointer);
                            clipper.Add(reg);
                            reg.Dispose();
                        }
                    }
                }
            }
            else
            {
                // For shapes, inOffset is reused as the start offset passed to CreatePath. For a
                // length of 40, Out gives 0, Center gives -20 and In gives -40, which is the
                // opposite sign from the image Y values above.
                switch (pointer.Alignment)
                {
                    case CynoLioAlignment.Out:
                        inOffset = 0;
                        break;
                    case CynoLioAlignment.Center:
                        inOffset = -pointerLength * 0.5;
                        break;
                    case CynoLioAlignment.In:
                        inOffset = -pointerLength;
                        break;
                }

                GraphicsPath path = pointer.CustomShape.CreatePath(overlayParam, inOffset, pointerLength, geom.PixelFactor);
                if (shadow)
                {
                    // A shadow is filled in a solid shadow colour, with no border and no hit
                    // region.
                    using (var brush = new SolidBrush(pointer.Shadow.ColorInternal))
                    {
                        gr.FillPath(brush, path);
                    }
                }
                else
                {
                    Brush brush;

                    brush = pointer.Filling.GetBrush(overlayParam);
                    if (brush != null)
                    {
                        gr.FillPath(brush, path);
                        brush.Dispose();
                    }

                    Pen pen = pointer.Border.GetPen(geom.PixelFactor);
                    if (pen != null)
                    {
                        gr.DrawPath(pen, path);
                        pen.Dispose();
                    }

                    // The region is built from the local path and transformed into device
                    // coordinates, so it matches where the shape was drawn.
                    if (pointer.GetHitTestable())
                    {
                        Matrix transform = new Matrix();
                        transform.Translate((float)x, (float)y);
                        transform.Rotate((float)angle);
                        Region reg = new Region(path);
                        reg.Transform(transform);
                        transform.Dispose();
                        clipper = new CynoLioHitRegion(pointer);
                        clipper.Add(reg);
                        reg.Dispose();
                    }
                }
                path.Dispose();
            }

            // ResetTransform returns the Graphics to the identity transform before its clip is
            // read and clipping is completed.
            gr.ResetTransform();

            // The hit region is cut to the current clip, so only the visible part of the pointer
            // responds to hit testing.
            if (clipper != null)
            {
                clipper.IntersectMask(gr.Clip);
                GaugeContainer.HotSpotList.Add(clipper);
            }

            GaugeContainer.CompleteClipping(gr);
        }

        #endregion implementation
    }
	#endregion C1LinearGauge
}
