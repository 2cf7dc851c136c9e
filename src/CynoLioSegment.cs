/*
 * Draws a circular segment: an outer arc whose two ends are joined either by a straight chord or
 * by an arc of a second circle, with optional rounded corners. Draw and CreateScaledRegion both
 * scale the radii, shift the start angle so that 0 is the top, and call BuildPath, which builds
 * the outline around the origin; each then offsets the result by the shape's position. Draw also
 * fills and strokes the path, records a hit region and draws children. The five layout values are
 * kept in step between the field initialisers, the DefaultValue attributes, ReadXml and WriteXml.
 */
namespace C1.Win.CynoLio
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Xml;
	using C1.Win.CynoLio.Localization;
	using System.ComponentModel;

	/// <summary>
	/// Represents a circular segment with arbitrary radius of the chord line.
	/// </summary>
	public class CynoLioSegment : CynoLioFilledShape
	{
		/// <summary>
		/// Radius of the circle that replaces the chord. 0 keeps a straight chord, and the sign
		/// picks which side of the chord that circle's centre lies on (see BuildPath).
		/// </summary>
		private double _innerRadius = 0.0d;
		/// <summary>
		/// Radius of the rounded corners; BuildPath may shrink it so the corners fit the shape.
		/// </summary>
		private double _cornerRadius = 0.0d;
		private double _outerRadius = 100.0d;
		/// <summary>
		/// Degrees with 0 at the top. Draw adds 270 to convert to GDI+ angles, which run clockwise
		/// from the positive x-axis. The default -120 with a sweep of 240 gives an arc from 150 to
		/// 390 GDI+ degrees, passing through the top and leaving a gap at the bottom.
		/// </summary>
		private double _startAngle = -120.0d;
		/// <summary>
		/// Degrees; BuildPath turns a negative sweep into the equivalent positive one.
		/// </summary>
		private double _sweepAngle = 240.0d;

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioSegment"/> class.
		/// </summary>
		public CynoLioSegment()
		{
		}

		#region Overrides

		internal override string GetTagName()
		{
			return "segment";
		}

		internal override void ReadXml(XmlNode node)
		{
			base.ReadXml(node);

			// Each value goes through its property setter. A negative outer or corner radius, a
			// NaN, or a sweep outside (-360, 360) read from the file is therefore ignored, and the
			// current value stays.
			this.OuterRadius = C1.Framework.XmlUtil.Read(node, "outerRadius", 100.0d);
			this.InnerRadius = C1.Framework.XmlUtil.Read(node, "innerRadius", 0.0d);
			this.CornerRadius = C1.Framework.XmlUtil.Read(node, "cornerRadius", 0.0d);
			this.StartAngle = C1.Framework.XmlUtil.Read(node, "startAngle", -120.0d);
			this.SweepAngle = C1.Framework.XmlUtil.Read(node, "sweepAngle", 240.0d);
		}

		internal override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);

			// The last argument is the same default used by ReadXml, the field initialiser and
			// DefaultValue; change all of them together.
			C1.Framework.XmlUtil.Write(writer, "outerRadius", this.OuterRadius, 100.0d);
			C1.Framework.XmlUtil.Write(writer, "innerRadius", this.InnerRadius, 0.0d);
			C1.Framework.XmlUtil.Write(writer, "cornerRadius", this.CornerRadius, 0.0d);
			C1.Framework.XmlUtil.Write(writer, "startAngle", this.StartAngle, -120.0d);
			C1.Framework.XmlUtil.Write(writer, "sweepAngle", this.SweepAngle, 240.0d);
		}

		internal override CynoLioBaseShape CreateInstance()
		{
			return new CynoLioSegment();
		}

		/// <summary>
		/// Copies the backing fields directly, bypassing the setter checks and change notification.
		/// The cast throws InvalidCastException if source is not a CynoLioSegment.
		/// </summary>
		internal override void Assign(CynoLioBaseShape source)
		{
			// Do the base class stuff.
			base.Assign(source);

			CynoLioSegment sh = (CynoLioSegment)source;

			this._outerRadius = sh._outerRadius;
			this._innerRadius = sh._innerRadius;
			this._cornerRadius = sh._cornerRadius;
			this._startAngle = sh._startAngle;
			this._sweepAngle = sh._sweepAngle;
		}
		#endregion

		//----------------------------------------------------------------------------
		#region Public Properties

		/// <summary>
		/// Gets or sets the radius of the circular segment.
		/// </summary>
		/// <remarks>
		/// Where radius is the same as in <b>InnerRadius</b> and <b>CornerRadius</b> properties, in device units.
		/// </remarks>
		[C1Category("Layout")]
		[C1Description("CynoLioSegment.OuterRadius", "Specifies the logical radius of the circular segment.")]
		[DefaultValue(100.0d)]
		public double OuterRadius
		{
			get
			{
				return this._outerRadius;
			}
			set
			{
				// Negative values are dropped without error, and OnPropertyChanged is raised only
				// on a real change.
				if (this._outerRadius != value && value >= 0.0d)
				{
					this._outerRadius = value;
					this.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the radius of the circle where this segment is a part.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSegment.InnerRadius", "Specifies the radius of the 'chord' line.")]
		[DefaultValue(0.0d)]
		public double InnerRadius
		{
			get
			{
				return this._innerRadius;
			}
			set
			{
				// Negative values are allowed because the sign selects the direction of the inner
				// arc; only NaN is rejected.
				if (this._innerRadius != value && !Double.IsNaN(value))
				{
					this._innerRadius = value;
					this.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the radius of the segment corners.
		/// </summary>
		/// <remarks>
		/// Where radius is the same as in <b>OuterRadius</b> and <b>InnerRadius</b> properties, in device units.
		/// </remarks>
		[C1Category("Layout")]
		[C1Description("CynoLioSegment.CornerRadius", "Specifies the radius for the segment corners.")]
		[DefaultValue(0.0d)]
		public double CornerRadius
		{
			get
			{
				return this._cornerRadius;
			}
			set
			{
				// Negative values are dropped without error.
				if (this._cornerRadius != value && value >= 0.0d)
				{
					this._cornerRadius = value;
					this.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the start angle for this CynoLioSegment.
		/// </summary>
		/// <remarks>
		/// 0 degrees is the topmost point of the circumference.
		/// </remarks>
		[C1Category("Layout")]
		[C1Description("CynoLioSegment.StartAngle", "Start angle for the CynoLioSegment. 0 is the topmost point of the circumference.")]
		[DefaultValue(-120.0d)]
		public double StartAngle
		{
			get
			{
				return this._startAngle;
			}
			set
			{
				// There is no range limit; BuildPath uses sine and cosine, so 400 draws the same
				// as 40.
				if (this._startAngle != value && !double.IsNaN(value))
				{
					this._startAngle = value;
					this.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the sweep angle for this CynoLioSegment.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSegment.SweepAngle", "Sweep angle for the CynoLioSegment.")]
		[DefaultValue(240.0d)]
		public double SweepAngle
		{
			get
			{
				return this._sweepAngle;
			}
			set
			{
				// The open bounds reject a full turn of ±360. They also reject NaN, since NaN
				// fails both comparisons.
				if (this._sweepAngle != value && value > -360.0d && value < 360.0d)
				{
					this._sweepAngle = value;
					this.OnPropertyChanged();
				}
			}
		}

		#endregion

		//----------------------------------------------------------------------------
		#region Overrides

		/// <summary>
		/// Performs painting of the CynoLioSegment object.
		/// </summary>
		/// <param name="g">
		/// Reference to the Graphics object that do drawings.
		/// </param>
		/// <param name="info">
		/// Specifies a <see cref="ProjectionInfo"/> object that represents a painting device and translates scale coordinates to device coordinates.
		/// </param>
		internal override void Draw(Graphics g, ProjectionInfo info)
		{
			// The early return skips drawing, the hit region and DrawChildren alike.
			double radius = this.OuterRadius * info.Scale;

			// Do nothing if the radius is too small.
			if (radius <= 1e-11) { return; }

			double innerRadius = this.InnerRadius * info.Scale;
			double cornerRadius = this.CornerRadius * info.Scale;
			// Converts the 0-at-top convention to GDI+ angles, where 270 is the top because y
			// grows downward.
			double startAngle = this.StartAngle + 270.0;
			double sweepAngle = this.SweepAngle;

			this.InitGraphics(g);

			// Create the curve path.
			GraphicsPath path = this.BuildPath(startAngle, sweepAngle, radius, innerRadius, cornerRadius);

			float dx = this.GetX(info);
			float dy = this.GetY(info);

			// BuildPath works around (0,0), so this transform moves the outline to the shape's
			// position.
			g.TranslateTransform(dx, dy);

			// Fill the interior region.
			ElementBounds fillRect = new ElementBounds(-radius, -radius, radius + radius, radius + radius);
			// The brush is sized to the outer circle's bounding square, not to the path, so
			// gradients span the full circle even when the segment covers only part of it.
			Brush fillBrush = this.Filling.GetBrush(fillRect);

			if (fillBrush != null)
			{
				g.FillPath(fillBrush, path);
				fillBrush.Dispose();
			}


			// Draw the shape boundary.
			Pen boundaryPen = this.Border.GetPen(info.Scale);

			if (boundaryPen != null)
			{
				g.DrawPath(boundaryPen, path);
				boundaryPen.Dispose();
			}

			// Because the transform is reset first, the region below is offset by hand and g.Clip
			// is read without the translation.
			g.ResetTransform();

			if (this.NeedsHitRegion())
			{
				// The path is still in local coordinates, so the region is moved by the same dx,
				// dy used for drawing.
				Matrix shapeClippingMatrix = new Matrix();
				shapeClippingMatrix.Translate(dx, dy);

				Region regShape = new Region(path);
				regShape.Transform(shapeClippingMatrix);
				shapeClippingMatrix.Dispose();

				CynoLioHitRegion clippingRegions = new CynoLioHitRegion(this);
				clippingRegions.Add(regShape);
				regShape.Dispose();

				// The region is cut to the current clip of g, so a clipped shape is hit only where drawn.
				clippingRegions.IntersectMask(g.Clip);
				SetHitRegion(clippingRegions);
			}

			path.Dispose();

			// Children are drawn with the transform already reset.
			this.DrawChildren(g);

		}

		internal override Region CreateScaledRegion(ProjectionInfo info, double overlap)
		{
			// overlap enlarges only the radii. The GetX/GetY offset is not multiplied by it, so
			// the region grows about the shape's centre.
			double scaleFactor = info.Scale * overlap;

			double radius = this.OuterRadius * scaleFactor;

			// Do nothing if the radius is too small.
			if (radius <= 1e-11) { return null; }

			double innerRadius = this.InnerRadius * scaleFactor;
			double cornerRadius = this.CornerRadius * scaleFactor;
			double startAngle = this.StartAngle + 270.0;
			double sweepAngle = this.SweepAngle;

			// Create the curve path.
			GraphicsPath path = this.BuildPath(startAngle, sweepAngle, radius, innerRadius, cornerRadius);

			Region region = new Region(path);

			region.Translate(this.GetX(info), this.GetY(info));

			path.Dispose();

			return region;
		}

		#endregion

		//----------------------------------------------------------------------------

		private GraphicsPath BuildPath(double start, double sweep, double outRadius, double inRadius, double cornerRadius)
		{
			// Returns a closed path centred on the origin. Angles come in as GDI+ degrees and
			// radii in device units; inRadius may be negative.
			const double DEG_TO_RAD = (Math.PI / 180.0);

			GraphicsPath path = new GraphicsPath();

			// Revert the spin.
			if (sweep < 0.0)
			{
				// A negative sweep is the same arc traced from the other end. For example, start
				// 270 with sweep -90 becomes start 180 with sweep 90.
				start += sweep;
				sweep = Math.Abs(sweep);
			}

			start *= DEG_TO_RAD;
			sweep *= DEG_TO_RAD;

			double end = start + sweep;

			// Chord endpoints on the outer circle.
			double startOutX = (Math.Cos(start) * outRadius);
			double startOutY = (Math.Sin(start) * outRadius);
			double endOutX = (Math.Cos(end) * outRadius);
			double endOutY = (Math.Sin(end) * outRadius);


			// Calculate inner radius region.
			double dist = 0.0d;
			double d;
			bool isClosed = false;
			bool isReversed = false;

			if (inRadius != 0.0)
			{
				// d is the inner radius squared and dist is half the chord length squared. The
				// inner circle can pass through both chord ends only when d >= dist; otherwise the
				// chord stays straight. Example: outer radius 100 and a 90° sweep give a half
				// chord of 70.7, so an inner radius of 50 falls back to a straight chord while 80
				// closes.
				d = inRadius * inRadius;
				dist = ((endOutX - startOutX) * (endOutX - startOutX)
						+ (endOutY - startOutY) * (endOutY - startOutY)) * 0.25d;

				if (d >= dist)
				{
					isClosed = true;
					// dist becomes the distance from the chord midpoint to the inner circle's
					// centre.
					dist = Math.Sqrt(d - dist); 

					// Invert the direction.
					if (inRadius < 0)
					{
						// The sign only flips which side the centre goes to; the geometry below
						// uses the magnitude.
						inRadius = Math.Abs(inRadius);
						isReversed = true;
					}
				}
			}

			double d2, d3, d4, d5, d6, d7, d8;
          
			double halfSweep = sweep * 0.5;
          
			// d9 and d10 are the left/top and the size of the outer circle's bounding square,
			// shared by every outer AddArc.
			float d9 = (float)(-outRadius);
			float d10 = (float)(outRadius + outRadius);
			float d11;
			
			if (isClosed)
			{	
				// Inner region is closed.
				d2 = start + halfSweep;
				// d2 is the mid-angle of the sweep and (d3, d4) is the chord midpoint. The inner
				// centre lies on the line through the origin at angle d2.
				d3 = (startOutX + endOutX) * 0.5;
				d4 = (startOutY + endOutY) * 0.5;

				if (!isReversed)
				{
					// With a positive radius the centre moves toward the origin, so the inner arc
					// bows toward the outer arc. With a negative radius it moves outward, so the
					// arc bows toward the origin.
					d7 = Math.Cos(d2 + Math.PI) * dist + d3;
					d8 = Math.Sin(d2 + Math.PI) * dist + d4;
				}
				else
				{
					d7 = Math.Cos(d2) * dist + d3;
					d8 = Math.Sin(d2) * dist + d4;
				}

				// This is the distance of the inner centre from the origin. When it is nearly zero
				// the corner radius is dropped and the corner-free branch runs.
				d = Math.Sqrt(d7 * d7 + d8 * d8);

				if (d < 1e-11)
				{
					cornerRadius = 0.0d;
				}

				// Bounding square of the inner circle.
				float d12 = (float)(d7 - inRadius);
				float d13 = (float)(d8 - inRadius);
				float d14 = (float)(inRadius + inRadius);

				if (cornerRadius < 1e-11) 
				{
					// Without corners.
					d5 = Math.Acos(dist / inRadius);

					// d5 is half the angle the chord subtends at the inner centre. The sign
					// change, or the extra half turn, makes the inner arc start where the outer
					// arc ends and run back to its start.
					if (!isReversed)
					{
						d5 = -d5;
					}
					else
					{
						d2 += Math.PI;
					}

					// 57.29577951308232 is 180/π, converting radians to the degrees AddArc
					// expects.
					start *= 57.29577951308232d;
					sweep *= 57.29577951308232d;

					d2 *= 57.29577951308232d;
					d5 *= 57.29577951308232d;

					path.AddArc(d9, d9, d10, d10, (float)start, (float)sweep);
					// GraphicsPath joins consecutive arcs with straight lines, so these two arcs
					// form the whole outline.
					path.AddArc(d12, d13, d14, d14, (float)(d2 - d5), (float)(d5 + d5));
				}
				else
				{
					// With corners.
					dist = d;

					// From here dist is the distance from the origin to the inner centre. Each
					// branch places the corner circles tangent to both circles, with centres at
					// outRadius ∓ cornerRadius from the origin and inRadius ± cornerRadius from
					// the inner centre. The law of cosines on that triangle gives halfSweep, the
					// angle at the origin from the mid-line, and d5, the matching angle at the
					// inner centre. The branch depends on isReversed, on inRadius versus
					// outRadius, and on whether the sweep passes a half turn.
					if (!isReversed)
					{
						if (inRadius >= outRadius || sweep > Math.PI)
						{
							// d is half the radial space left between the circles along the
							// mid-line. A corner radius at least that large is clamped to it, and
							// halfSweep and d5 become 0, so the outer and inner arcs vanish and
							// the corners meet.
							d = (dist + outRadius - inRadius) * 0.5d;
	
							if (cornerRadius >= d)
							{
								halfSweep = 0.0d;
								d5 = 0.0d;
								cornerRadius = d;
							}
							else
							{
								d = (outRadius - cornerRadius) * (outRadius - cornerRadius) 
									- (inRadius + cornerRadius) * (inRadius + cornerRadius);
								halfSweep = Math.PI - Math.Acos((dist * dist + d) 
									/ ((dist + dist) * (outRadius - cornerRadius)));
								d5 = Math.Acos((dist * dist - d) / ((dist + dist)
									* (inRadius + cornerRadius)));
							}
	
							// (d6, d7) and (d3, d4) are now the corner centres on either side of
							// the mid-line; d11 is the size of their bounding square.
							d = outRadius - cornerRadius;
							d6 = Math.Cos(d2 - halfSweep) * d;
							d7 = Math.Sin(d2 - halfSweep) * d;
							d3 = Math.Cos(d2 + halfSweep) * d;
							d4 = Math.Sin(d2 + halfSweep) * d;
							d11 = (float)(cornerRadius + cornerRadius);
		
							d2 *= 57.29577951308232d;
							d5 *= 57.29577951308232d;
							halfSweep *= 57.29577951308232d;
							
							// d is the sweep shared by both corner arcs, so that each corner runs
							// from the outer circle to the inner one.
							d = d5 - halfSweep + 180;
	
							// Zero-length arcs are skipped. The order (outer arc, end-side corner,
							// inner arc, start-side corner) keeps the outline continuous.
							if (halfSweep > 1e-11)
							{
								path.AddArc(d9, d9, d10, d10, (float)(d2 - halfSweep), (float)(halfSweep + halfSweep));
							}
	
							path.AddArc((float)(d3 - cornerRadius), (float)(d4 - cornerRadius), d11, d11, (float)(d2 + halfSweep), (float)d);
	
							if (d5 > 1e-11)
							{
								path.AddArc(d12, d13, d14, d14, (float)(d2 + d5), (float)-(d5 +d5));
							}
	
							path.AddArc((float)(d6 - cornerRadius), (float)(d7 - cornerRadius), d11, d11, (float)(d2 - d5+ 180), (float)d);
						}
						else
						{
							// Same clamp as above, with the gap measured for this arrangement of
							// the circles.
							d = (dist + inRadius - outRadius) * 0.5d;
	
							if (cornerRadius >= d)
							{
								halfSweep = 0.0d;
								d5 = 0.0d;
								cornerRadius = d;
							}
							else
							{
								d = (outRadius + cornerRadius) * (outRadius + cornerRadius) 
									- (inRadius - cornerRadius) * (inRadius - cornerRadius);
								halfSweep = Math.Acos((dist * dist + d) 
									/ ((dist + dist) * (outRadius + cornerRadius)));
								d5 = Math.PI - Math.Acos((dist * dist - d) 
									/ ((dist + dist) * (inRadius - cornerRadius)));
							}
	
							d = outRadius + cornerRadius;
							d6 = Math.Cos(d2 - halfSweep) * d;
							d7 = Math.Sin(d2 - halfSweep) * d;
							d3 = Math.Cos(d2 + halfSweep) * d;
							d4 = Math.Sin(d2 + halfSweep) * d;
							d11 = (float)(cornerRadius + cornerRadius);
		
							d2 *= 57.29577951308232d;
							d5 *= 57.29577951308232d;
							halfSweep *= 57.29577951308232d;
							
							d = d5 - halfSweep - 180;
	
							if (halfSweep > 1e-11)
							{
								path.AddArc(d9, d9, d10, d10, (float)(d2 - halfSweep), (float)(halfSweep + halfSweep));
							}
	
							path.AddArc((float)(d3 - cornerRadius), (float)(d4 - cornerRadius), d11, d11, (float)(d2 + halfSweep + 180), (float)d);
	
							if (d5 > 1e-11)
							{
								path.AddArc(d12, d13, d14, d14, (float)(d2 + d5), (float)-(d5 +d5));
							}
							
							path.AddArc((float)(d6 - cornerRadius), (float)(d7 - cornerRadius), d11, d11, (float)(d2 - d5), (float)d);
						}
					}
					else
					{
						// Reversed inner arc: the same construction, with the tangent distances
						// and the arc directions mirrored.
						if (inRadius >= outRadius || sweep < Math.PI)
						{
							d = (outRadius + inRadius - dist) * 0.5d;
	
							if (cornerRadius >= d)
							{
								halfSweep = 0.0d;
								d5 = 0.0d;
								cornerRadius = d;
							}
							else
							{
								d = (outRadius - cornerRadius) * (outRadius - cornerRadius) 
									- (inRadius - cornerRadius) * (inRadius - cornerRadius);
								halfSweep = Math.Acos((dist * dist + d) 
									/ ((dist + dist) * (outRadius - cornerRadius)));
								d5 = Math.Acos((dist * dist - d) / ((dist + dist)
									* (inRadius - cornerRadius)));
							}
	
							d = outRadius - cornerRadius;
							d6 = Math.Cos(d2 - halfSweep) * d;
							d7 = Math.Sin(d2 - halfSweep) * d;
							d3 = Math.Cos(d2 + halfSweep) * d;
							d4 = Math.Sin(d2 + halfSweep) * d;
							d11 = (float)(cornerRadius + cornerRadius);
		
							d2 *= 57.29577951308232d;
							d5 *= 57.29577951308232d;
							halfSweep *= 57.29577951308232d;
							
							d = 180 - d5 - halfSweep;
	
							if (halfSweep > 1e-11)
							{
								path.AddArc(d9, d9, d10, d10, (float)(d2 - halfSweep), (float)(halfSweep + halfSweep));
							}
	
							path.AddArc((float)(d3 - cornerRadius), (float)(d4 - cornerRadius), d11, d11, (float)(d2 + halfSweep), (float)d);
	
							if (d5 > 1e-11)
							{
								path.AddArc(d12, d13, d14, d14, (float)(d2 - d5 + 180), (float)(d5 +d5));
							}
	
							path.AddArc((float)(d6 - cornerRadius), (float)(d7 - cornerRadius), d11, d11, (float)(d2 + d5 + 180), (float)d);
						}
						else
						{
							d = (outRadius + cornerRadius) * (outRadius + cornerRadius) 
								- (inRadius + cornerRadius) * (inRadius + cornerRadius);
							halfSweep = Math.PI - Math.Acos((dist * dist + d) 
								/ ((dist + dist) * (outRadius + cornerRadius)));
							d5 = Math.PI - Math.Acos((dist * dist - d) / ((dist + dist)
								* (inRadius + cornerRadius)));
	
							d = outRadius + cornerRadius;
							d6 = Math.Cos(d2 - halfSweep) * d;
							d7 = Math.Sin(d2 - halfSweep) * d;
							d3 = Math.Cos(d2 + halfSweep) * d;
							d4 = Math.Sin(d2 + halfSweep) * d;
							d11 = (float)(cornerRadius + cornerRadius);
		
							d2 *= 57.29577951308232d;
							d5 *= 57.29577951308232d;
							halfSweep *= 57.29577951308232d;
							
							d = 180 - d5 - halfSweep;
	
							if (halfSweep > 1e-11)
							{
								path.AddArc(d9, d9, d10, d10, (float)(d2 - halfSweep), (float)(halfSweep + halfSweep));
							}
	
							path.AddArc((float)(d3 - cornerRadius), (float)(d4 - cornerRadius), d11, d11, (float)(d2 + halfSweep - 180), (float)d);
	
							if (d5 > 1e-11)
							{
								path.AddArc(d12, d13, d14, d14, (float)(d2 - d5 + 180), (float)(d5 +d5));
							}
	
							path.AddArc((float)(d6 - cornerRadius), (float)(d7 - cornerRadius), d11, d11, (float)(d2 + d5), (float)d);
						}
					}
				}
			}
			else
			{
				// Inner region is open.
				if (cornerRadius < 1e-11)
				{
					// Without corners.
					if (sweep > 1e-11)
					{
						// Outer arc plus a straight chord back to its start. A sweep of almost
						// zero leaves the path empty.
						start *= 57.29577951308232d;
						sweep *= 57.29577951308232d;

						path.AddArc(d9, d9, d10, d10, (float)start, (float)sweep);
						path.AddLine((float)endOutX, (float)endOutY, (float)startOutX, (float)startOutY);
					}
				}
				else
				{
					// With corners.
					d2 = Math.PI / 2.0 - halfSweep;
					// d2 is the complement of halfSweep, so sin(d2)·outRadius is the distance from
					// the origin to the chord. dist is half the segment's height, the largest
					// corner radius possible before the two corners meet.
					dist = (1.0 - Math.Cos(halfSweep)) * outRadius * 0.5;

					if (cornerRadius >= dist)
					{
						// Clamped case: trimming halfSweep from both ends leaves no outer arc.
						d5 = halfSweep;
						cornerRadius = dist;
					}
					else
					{
						// Each corner circle touches the outer circle (centre at outRadius −
						// cornerRadius) and the chord (centre cornerRadius inside it). d5 is the
						// angle trimmed from each end of the outer arc. Example: outRadius 100,
						// sweep 180° and cornerRadius 10 give d2 = 0 and d5 = asin(10/90) ≈ 6.4°.
						d5 = Math.Asin((Math.Sin(d2) * outRadius + cornerRadius) / (outRadius - cornerRadius)) - d2;
					}

					start += d5;
					sweep -= d5 + d5;
					end -= d5;
						
					dist = outRadius - cornerRadius;
					d6 = Math.Cos(start) * dist;
					d7 = Math.Sin(start) * dist;
					d3 = Math.Cos(end) * dist;
					d4 = Math.Sin(end) * dist;
					// dist is now each corner arc's sweep in radians, about 96.4° in the example
					// above. startOut and endOut become the points where the corners meet the
					// chord.
					dist = Math.PI / 2.0 + d2 + d5;
					startOutX = Math.Cos(start - dist) * cornerRadius + d6;
					startOutY = Math.Sin(start - dist) * cornerRadius + d7;
					endOutX = Math.Cos(end + dist) * cornerRadius + d3;
					endOutY = Math.Sin(end + dist) * cornerRadius + d4;
		
					start *= 57.29577951308232d;
					sweep *= 57.29577951308232d;
					end *= 57.29577951308232d;
					dist *= 57.29577951308232d;
		
					d11 = (float)(cornerRadius + cornerRadius);
					// The start corner ends where the trimmed outer arc begins; the closing line
					// is the remaining straight part of the chord.
					path.AddArc((float)(d6 - cornerRadius), (float)(d7 - cornerRadius), d11, d11, (float)(start -dist), (float)dist);

					if (sweep > 1e-11)
					{
						path.AddArc(d9, d9, d10, d10, (float)start, (float)sweep);
					}
					
					path.AddArc((float)(d3 - cornerRadius), (float)(d4 - cornerRadius), d11, d11, (float)end, (float)dist);
					path.AddLine((float)endOutX, (float)endOutY, (float)startOutX, (float)startOutY);
				}
			}

			// Closes the figure even when it is empty or ends on an arc, so fills and regions see
			// a closed outline.
			path.CloseFigure();
			return path;
		}
	}
}
