/*
 * Builds and draws a filled sector: a slice of a ring whose straight edges run parallel to the
 * start and end rays, shifted out from them by CenterRadius. An inner circle of radius
 * |InnerRadius| is cut out when the value is positive or added when it is negative, can be offset
 * along the bisector, and corners can be rounded. The property setters check and store logical
 * values and raise OnPropertyChanged, while ReadXml, WriteXml and Assign move the same seven
 * values. Draw and CreateScaledRegion scale these values by the projection and turn StartAngle so
 * that 0 points up. They pass the results to MakeGraphicsPath, which traces the outline around the
 * origin and leaves the caller to translate it to GetX/GetY.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a sector shape.
	/// </summary>
	public class CynoLioSector : CynoLioFilledShape
	{
		/// <summary>
		/// Converts degrees to radians. RadToDeg converts back because GraphicsPath.AddArc takes
		/// degrees.
		/// </summary>
		private const double PIdiv180 = Math.PI / 180.0;
		private const double RadToDeg = 180.0 / Math.PI;

		/// <summary>
		/// These fields hold logical, unscaled values. Draw and CreateScaledRegion multiply the
		/// lengths by the projection scale before building the path.
		/// </summary>
		private double _cornerRadius;
		private double _innerOffset;
		private double _startAngle;
		private double _outerRadius = 100.0f;
		private double _centerRadius = 10.0f;
		/// <summary>
		/// A negative inner radius selects the inverted form, where the circle of radius |value| is
		/// added to the sector instead of cut out. The default -20 therefore gives a 45-degree
		/// sector joined to a disk of radius 20.
		/// </summary>
		private double _innerRadius = -20f;
		private double _sweepAngle = 45.0f;

		/// <summary>
		/// Creates a new shape.
		/// </summary>
		public CynoLioSector()
			: base()
		{
		}

		internal override string GetTagName()
		{
			return "sector";
		}

		/// <summary>
		/// Each value goes through its property setter. A value the setter rejects, such as a
		/// negative outerRadius or a sweepAngle of 360, leaves the field as it was. The defaults
		/// given here match WriteXml and the DefaultValue attributes.
		/// </summary>
		internal override void ReadXml(XmlNode node)
		{
			base.ReadXml(node);
			//
			OuterRadius = XmlUtil.Read(node, "outerRadius", 100.0);
			CenterRadius = XmlUtil.Read(node, "centerRadius", 10.0);
			InnerOffset = XmlUtil.Read(node, "innerOffset", 0.0);
			InnerRadius = XmlUtil.Read(node, "innerRadius", -20.0);
			CornerRadius = XmlUtil.Read(node, "cornerRadius", 0.0);
			StartAngle = XmlUtil.Read(node, "startAngle", 0.0);
			SweepAngle = XmlUtil.Read(node, "sweepAngle", 45.0);
		}

		internal override void WriteXml(XmlWriter writer)
		{
			// Writes the sector values after the base attributes. The default passed for each must
			// stay in step with ReadXml and the DefaultValue attributes.
			base.WriteXml(writer);
			//
			XmlUtil.Write(writer, "outerRadius", OuterRadius, 100.0);
			XmlUtil.Write(writer, "centerRadius", CenterRadius, 10.0);
			XmlUtil.Write(writer, "innerOffset", InnerOffset, 0.0);
			XmlUtil.Write(writer, "innerRadius", InnerRadius, -20.0);
			XmlUtil.Write(writer, "cornerRadius", CornerRadius, 0.0);
			XmlUtil.Write(writer, "startAngle", StartAngle, 0.0);
			XmlUtil.Write(writer, "sweepAngle", SweepAngle, 45.0);
		}

		internal override CynoLioBaseShape CreateInstance()
		{
			return new CynoLioSector();
		}

		internal override void Assign(CynoLioBaseShape source)
		{
			// The cast below throws InvalidCastException for a source of another shape type.
			// Fields are copied directly, so the setters' range checks and OnPropertyChanged are
			// skipped for these values.
			base.Assign(source);
			//
			CynoLioSector src = ((CynoLioSector)source);
			this._outerRadius = src._outerRadius;
			this._centerRadius = src._centerRadius;
			this._innerOffset = src._innerOffset;
			this._innerRadius = src._innerRadius;
			this._cornerRadius = src._cornerRadius;
			this._startAngle = src._startAngle;
			this._sweepAngle = src._sweepAngle;
		}

		/// <summary>
		/// Specifies the logical outer radius of the sector.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.OuterRadius", "Specifies the logical outer radius of the sector.")]
		[DefaultValue(100.0)]
		public double OuterRadius
		{
			get
			{
				return _outerRadius;
			}

			set
			{
				// Negative values are ignored, and so is NaN, because the comparison is false for
				// it. Setting the current value again raises no notification.
				if (_outerRadius != value && value >= 0.0)
				{
					_outerRadius = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the logical radius of the sector center.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.CenterRadius", "Specifies the logical radius of the sector center.")]
		[DefaultValue(10.0)]
		public double CenterRadius
		{
			get
			{
				return _centerRadius;
			}

			set
			{
				// CenterRadius is how far MakeGraphicsPath shifts each straight edge outward from
				// its ray, so 0 makes the edges meet at the center. Negative and NaN values are
				// ignored.
				if (_centerRadius != value && value >= 0.0)
				{
					_centerRadius = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the logical offset of the inner circle (if the SweepAngle is less than 180 degrees).
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.InnerOffset", "Specifies the logical offset of the inner circle (if the SweepAngle is less than 180 degrees).")]
		[DefaultValue(0.0)]
		public double InnerOffset
		{
			get
			{
				return _innerOffset;
			}

			set
			{
				// Any non-NaN value is accepted. A negative one moves the inner circle's center to
				// the opposite side of the origin along the bisector.
				if (_innerOffset != value && !double.IsNaN(value))
				{
					_innerOffset = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the logical inner radius of the sector.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.InnerRadius", "Specifies the logical inner radius of the sector.")]
		[DefaultValue(-20.0)]
		public double InnerRadius
		{
			get
			{
				return _innerRadius;
			}

			set
			{
				// Negative values are allowed and select the inverted form; only NaN is rejected.
				if (_innerRadius != value && !double.IsNaN(value))
				{
					_innerRadius = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the radius for the sector corners.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.CornerRadius", "Specifies the radius for the sector corners.")]
		[DefaultValue(0.0)]
		public double CornerRadius
		{
			get
			{
				return _cornerRadius;
			}

			set
			{
				// Negative and NaN values are ignored. MakeGraphicsPath further shrinks the radius
				// to what fits the current geometry.
				if (_cornerRadius != value && value >= 0.0)
				{
					_cornerRadius = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Start angle for the CynoLioSector. 0 is the topmost point of the circumference.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.StartAngle", "Start angle for the CynoLioSector. 0 is the topmost point of the circumference.")]
		[DefaultValue(0.0)]
		public double StartAngle
		{
			get
			{
				return _startAngle;
			}

			set
			{
				// Any non-NaN number of degrees is accepted, including values beyond 360.
				if (_startAngle != value && !double.IsNaN(value))
				{
					_startAngle = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Sweep angle for the CynoLioSector.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioSector.SweepAngle", "Sweep angle for the CynoLioSector.")]
		[DefaultValue(45.0)]
		public double SweepAngle
		{
			get
			{
				return _sweepAngle;
			}

			set
			{
				// Only the open range (-360, 360) is accepted, so a full 360 is ignored. NaN also
				// fails both comparisons and is ignored.
				if (_sweepAngle != value && value > -360 && value < 360)
				{
					_sweepAngle = value;
					//
					base.OnPropertyChanged();
				}
			}
		}

		internal override void Draw(Graphics g, ProjectionInfo pt)
		{
			// When the scaled outer radius does not exceed the center radius, no outline can be
			// built. Nothing is drawn, no hit region is set and the children are not drawn.
			double fr = OuterRadius * pt.Scale;
			double dr = CenterRadius * pt.Scale;
			if (fr <= dr) return;
			double ox = InnerOffset * pt.Scale;
			double or = InnerRadius * pt.Scale;
			double cr = CornerRadius * pt.Scale;
			// GDI+ measures angles from the positive x axis, turning clockwise on screen, so
			// adding 270 makes a StartAngle of 0 point to the top.
			double startAngle = StartAngle + 270;
			double sweepAngle = SweepAngle;
			InitGraphics(g);
			//
			GraphicsPath gp = MakeGraphicsPath(startAngle, sweepAngle, ox, or, fr, dr, cr);
			float x = GetX(pt);
			float y = GetY(pt);
			g.TranslateTransform(x, y);
			ElementBounds r = new ElementBounds(-fr, -fr, fr + fr, fr + fr);
			Brush bbg = Filling.GetBrush(r);
			// The fill and border objects are made for this call and disposed here. A null from
			// either getter skips that step.
			if (bbg != null)
			{
				g.FillPath(bbg, gp);
				bbg.Dispose();
			}
			//
			Pen pen = Border.GetPen(pt.Scale);
			if (pen != null)
			{
				g.DrawPath(pen, gp);
				pen.Dispose();
			}
			//
			g.ResetTransform();
			//
			if (NeedsHitRegion())
			{
				// The transform was reset, so the hit region gets the same offset through its
				// own matrix.
				Matrix mtx = new Matrix();
				mtx.Translate(x, y);
				Region region = new Region(gp);
				region.Transform(mtx);
				mtx.Dispose();
				//
				CynoLioHitRegion clip = new CynoLioHitRegion(this);
				clip.Add(region);
				region.Dispose();
				//
				clip.IntersectMask(g.Clip);
				//
				SetHitRegion(clip);
			}
			//
			gp.Dispose();
			//
			DrawChildren(g);
		}

		internal override Region CreateScaledRegion(ProjectionInfo pt, double scale)
		{
			// The extra scale factor multiplies the projection scale; for example, pt.Scale 2 and
			// scale 0.5 give r = 1. The method returns null under the same condition that makes
			// Draw skip the shape. Otherwise it returns a new Region, already translated, that is
			// not disposed here.
			double r = pt.Scale * scale;
			//
			double fullRadius = OuterRadius * r;
			double centerRadius = CenterRadius * r;
			if (fullRadius <= centerRadius)
				return null;
			//
			double ix = InnerOffset * r;
			double ir = InnerRadius * r;
			double cr = CornerRadius * r;
			//
			double startAngle = StartAngle + 270;
			double sweepAngle = SweepAngle;
			GraphicsPath gpPath = MakeGraphicsPath(startAngle, sweepAngle, ix, ir, fullRadius, centerRadius, cr);
			Region result = new Region(gpPath);
			result.Translate(GetX(pt), GetY(pt));
			gpPath.Dispose();
			return result;
		}

		/// <summary>
		/// Takes scaled lengths and a start angle already in GDI+ degrees. When offset is non-zero
		/// and the sweep is under 180 degrees, it tries the offset-circle construction and returns
		/// from it. If that construction cannot be built (canBuild false), control falls through to
		/// the common construction at the end, which ignores the offset. Each branch ends with
		/// CloseFigure.
		/// </summary>
		private GraphicsPath MakeGraphicsPath(double startAngle, double sweepAngle, double offset, double innerRadius, double outerRadius, double centerRadius, double cornerRadius)
		{
			GraphicsPath gp = new GraphicsPath();
			//
			if (sweepAngle < 0)
			{
				// A negative sweep becomes the same arc traced forward; for example, start -30
				// with sweep -60 becomes start -90 with sweep 60.
				startAngle += sweepAngle;
				sweepAngle = Math.Abs(sweepAngle);
			}
			//
			startAngle *= PIdiv180;
			sweepAngle *= PIdiv180;
			double endAngle = startAngle + sweepAngle;
			//
			float outerLeft = (float)(-outerRadius);
			float outerDiam = (float)(outerRadius + outerRadius);
			//
			double tmp, len, aux;
			// This is the extra angle the outer arc reaches past each ray because the edges are
			// shifted by centerRadius. For outerRadius 100 and centerRadius 10 it is asin(0.1),
			// about 5.74 degrees. Both callers return early unless outerRadius > centerRadius, so
			// the argument stays below 1.
			double gapAngle = Math.Asin(centerRadius / outerRadius);
			bool inverted = false;
			// From here on, innerRadius holds the magnitude and inverted records the sign.
			if (innerRadius < 0)
			{
				innerRadius = Math.Abs(innerRadius);
				inverted = true;
			}
			//
			double p1x, p1y, p2x, p2y, p3x, p3y, p4x, p4y, p5x, p5y, p6x, p6y;
			float innerDiam, cornerDiam;
			//
			if (offset != 0 && sweepAngle < Math.PI)
			{
				double halfSweep = sweepAngle * 0.5;
				double midAngle = startAngle + halfSweep;
				//
				tmp = Math.Cos(midAngle);
				len = Math.Sin(midAngle);
				double centerX = tmp * offset;
				double centerY = len * offset;
				p1x = tmp * outerRadius;
				p1y = len * outerRadius;
				if (inverted)
				{
					tmp = -tmp;
					len = -len;
				}
				p2x = tmp * innerRadius + centerX;
				p2y = len * innerRadius + centerY;
				tmp = Math.Sqrt((p2x - p1x) * (p2x - p1x) + (p2y - p1y) * (p2y - p1y)) * 0.5;
				// This clamp and the later ones subtract 1e-11, so the corner radius stays
				// strictly below each limit.
				if (cornerRadius >= tmp) cornerRadius = tmp - 1e-11;
				float innerX = (float)(centerX - innerRadius);
				float innerY = (float)(centerY - innerRadius);
				innerDiam = (float)(innerRadius + innerRadius);
				float arcSweep;
				//
				bool canBuild = true;
				// A near-zero sweep makes a strip of width 2*centerRadius along the bisector. The
				// inner circle must be at least that wide, and its crossing with the strip edge
				// must come before the outer arc ends; otherwise the common route is used.
				if (sweepAngle < 1e-11)
				{
					if (innerRadius < centerRadius)
					{
						canBuild = false;
					}
					else
					{
						tmp = Math.Sqrt(innerRadius * innerRadius - centerRadius * centerRadius);
						if (!inverted)
						{
							tmp = offset + tmp;
						}
						else
						{
							tmp = offset - tmp;
						}
						if (tmp > Math.Cos(halfSweep + gapAngle) * outerRadius)
							canBuild = false;
					}
					if (canBuild)
					{
						// In the strip, corners cannot be wider than half the strip.
						if (cornerRadius >= centerRadius)
							cornerRadius = centerRadius - 1e-11;
						if (cornerRadius < 0.0)
							cornerRadius = 0.0;
						//
						cornerDiam = (float)(cornerRadius + cornerRadius);
						len = outerRadius - cornerRadius;
						//
						if (cornerRadius < 1e-11)
						{
							// Without corners, p5 and p6 are the outer arc ends at gapAngle either
							// side of the bisector. When gapAngle is 0 the arc is skipped and both
							// ends coincide.
							p5x = Math.Cos(midAngle - gapAngle) * len;
							p5y = Math.Sin(midAngle - gapAngle) * len;
							p6x = Math.Cos(midAngle + gapAngle) * len;
							p6y = Math.Sin(midAngle + gapAngle) * len;
							if (gapAngle > 1e-11)
							{
								gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)((midAngle - gapAngle) * RadToDeg), (float)((gapAngle + gapAngle) * RadToDeg));
							}
							else
							{
								p6x = p5x;
								p6y = p5y;
							}
						}
						else
						{
							// Each corner circle's center sits outerRadius - cornerRadius from the
							// origin, at an angle tmp off the bisector chosen so it touches a
							// strip edge. The outer arc spans between those two angles, and each
							// corner arc sweeps 90 degrees minus tmp.
							tmp = Math.Asin((centerRadius - cornerRadius) / len);
							p1x = Math.Cos(midAngle - tmp) * len;
							p1y = Math.Sin(midAngle - tmp) * len;
							p2x = Math.Cos(midAngle + tmp) * len;
							p2y = Math.Sin(midAngle + tmp) * len;
							//
							p5x = Math.Cos(midAngle - Math.PI * 0.5) * cornerRadius + p1x;
							p5y = Math.Sin(midAngle - Math.PI * 0.5) * cornerRadius + p1y;
							p6x = Math.Cos(midAngle + Math.PI * 0.5) * cornerRadius + p2x;
							p6y = Math.Sin(midAngle + Math.PI * 0.5) * cornerRadius + p2y;
							//
							arcSweep = (float)((Math.PI * 0.5 - tmp) * RadToDeg);
							gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle - Math.PI * 0.5) * RadToDeg), arcSweep);
							if (tmp > 1e-11)
								gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)((midAngle - tmp) * RadToDeg), (float)((tmp + tmp) * RadToDeg));
							gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle + tmp) * RadToDeg), arcSweep);
						}
						//
						if (!inverted)
						{
							len = innerRadius + cornerRadius;
							//
							tmp = Math.Asin((centerRadius - cornerRadius) / len);
							p1x = Math.Cos(midAngle - tmp) * len + centerX;
							p1y = Math.Sin(midAngle - tmp) * len + centerY;
							p2x = Math.Cos(midAngle + tmp) * len + centerX;
							p2y = Math.Sin(midAngle + tmp) * len + centerY;
							//
							if (cornerRadius < 1e-11)
							{
								gp.AddLine((float)p6x, (float)p6y, (float)p2x, (float)p2y);
								if (tmp > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle + tmp) * RadToDeg), (float)(-(tmp + tmp) * RadToDeg));
								}
								else
								{
									p1x = p2x;
									p1y = p2y;
								}
								gp.AddLine((float)p1x, (float)p1y, (float)p5x, (float)p5y);
							}
							else
							{
								p3x = Math.Cos(midAngle - Math.PI * 0.5) * cornerRadius + p1x;
								p3y = Math.Sin(midAngle - Math.PI * 0.5) * cornerRadius + p1y;
								p4x = Math.Cos(midAngle + Math.PI * 0.5) * cornerRadius + p2x;
								p4y = Math.Sin(midAngle + Math.PI * 0.5) * cornerRadius + p2y;
								arcSweep = (float)((Math.PI * 0.5 + tmp) * RadToDeg);
								gp.AddLine((float)p6x, (float)p6y, (float)p4x, (float)p4y);
								gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle + Math.PI * 0.5) * RadToDeg), arcSweep);
								if (tmp > 1e-11)
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle + tmp) * RadToDeg), (float)(-(tmp + tmp) * RadToDeg));
								gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle - tmp + Math.PI) * RadToDeg), arcSweep);
								gp.AddLine((float)p3x, (float)p3y, (float)p5x, (float)p5y);
							}
						}
						else
						{
							// For an added circle, the corner circles lie inside it at innerRadius
							// - cornerRadius. Angles are measured from the far side, at midAngle
							// plus 180 degrees.
							len = innerRadius - cornerRadius;
							//
							tmp = Math.Asin((centerRadius - cornerRadius) / len);
							midAngle += Math.PI;
							p1x = Math.Cos(midAngle + tmp) * len + centerX;
							p1y = Math.Sin(midAngle + tmp) * len + centerY;
							p2x = Math.Cos(midAngle - tmp) * len + centerX;
							p2y = Math.Sin(midAngle - tmp) * len + centerY;
							//
							if (cornerRadius < 1e-11)
							{
								gp.AddLine((float)p6x, (float)p6y, (float)p2x, (float)p2y);
								if (tmp > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle - tmp) * RadToDeg), (float)((tmp + tmp) * RadToDeg));
								}
								else
								{
									p1x = p2x;
									p1y = p2y;
								}
								gp.AddLine((float)p1x, (float)p1y, (float)p5x, (float)p5y);
							}
							else
							{
								p3x = Math.Cos(midAngle + Math.PI * 0.5) * cornerRadius + p1x;
								p3y = Math.Sin(midAngle + Math.PI * 0.5) * cornerRadius + p1y;
								p4x = Math.Cos(midAngle - Math.PI * 0.5) * cornerRadius + p2x;
								p4y = Math.Sin(midAngle - Math.PI * 0.5) * cornerRadius + p2y;
								arcSweep = (float)((Math.PI * 0.5 - tmp) * RadToDeg);
								gp.AddLine((float)p6x, (float)p6y, (float)p4x, (float)p4y);
								gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle - Math.PI * 0.5) * RadToDeg), arcSweep);
								if (tmp > 1e-11)
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle - tmp) * RadToDeg), (float)((tmp + tmp) * RadToDeg));
								gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle + tmp) * RadToDeg), arcSweep);
								gp.AddLine((float)p3x, (float)p3y, (float)p5x, (float)p5y);
							}
						}
						// Returns the strip form; the common construction below is not reached.
						gp.CloseFigure();
						return gp;
					}
				}
				else
				{
					// len is sin(halfSweep). The limit that follows is the largest circle touching
					// both edges and the outer circle, from rho*(1 + sin h) = R*sin h + c. For
					// example, R 100, c 10 and sweep 60 give (50 + 10) / 1.5 = 40.
					len = Math.Sin(halfSweep);
					//
					tmp = (outerRadius * len + centerRadius) / (1.0 + len);
					if (tmp <= cornerRadius)
						cornerRadius = tmp - 1e-11;
					// tmp is the signed distance along the bisector to the apex where the two
					// shifted edges meet, behind the origin when centerRadius > 0. For example, c
					// 10 with a 30-degree half sweep gives -20.
					tmp = -centerRadius / len;
					if (innerRadius < (offset - tmp) * len)
					{
						canBuild = false;
					}
					else
					{
						// By the law of cosines, aux is the squared distance from the inner
						// circle's center to the point where an edge meets the outer arc. After
						// the next line, offset is measured from the apex. The checks then reject
						// circles lying wholly behind the apex or reaching past those outer
						// corners, with separate limits for the inverted case.
						aux = outerRadius * outerRadius + offset * offset - outerRadius * offset * Math.Cos(halfSweep + gapAngle) * 2.0;
						offset -= tmp;
						if (!inverted)
						{
							if (offset < -innerRadius || innerRadius * innerRadius > aux) canBuild = false;
						}
						else if (offset < innerRadius)
						{
							canBuild = false;
						}
						else if (innerRadius * innerRadius < aux)
						{
							aux = Math.Sqrt(outerRadius * outerRadius + tmp * tmp - outerRadius * tmp * Math.Cos(halfSweep + gapAngle) * 2.0);
							if (aux / Math.Cos(halfSweep) < offset) canBuild = false;
						}
					}
					if (canBuild)
					{
						// The inner corner radius is limited by the inner circle's distance from
						// the apex, with the radius added (cut-out) or subtracted (inverted) and
						// scaled by sin h / (1 - sin h).
						tmp = len / (1.0 - len);
						if (!inverted)
						{
							tmp *= offset + innerRadius;
						}
						else
						{
							tmp *= offset - innerRadius;
						}
						if (tmp <= cornerRadius) cornerRadius = tmp - 1e-11;
						if (cornerRadius < 0.0) cornerRadius = 0.0;
						//
						aux = len;
						cornerDiam = (float)(cornerRadius + cornerRadius);
						//
						if (cornerRadius < 1e-11)
						{
							// The outer arc and corners here follow the same construction as the
							// common route, described at its own outer-corner code further down.
							len = outerRadius - cornerRadius;
							tmp = halfSweep + gapAngle;
							p5x = Math.Cos(midAngle - tmp) * len;
							p5y = Math.Sin(midAngle - tmp) * len;
							p6x = Math.Cos(midAngle + tmp) * len;
							p6y = Math.Sin(midAngle + tmp) * len;
							if (tmp > 1e-11)
							{
								gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)((midAngle - tmp) * RadToDeg), (float)((tmp + tmp) * RadToDeg));
							}
							else
							{
								p6x = p5x;
								p6y = p5y;
							}
						}
						else
						{
							tmp = startAngle - Math.PI * 0.5;
							p1x = Math.Cos(tmp) * centerRadius;
							p1y = Math.Sin(tmp) * centerRadius;
							//
							tmp = endAngle + Math.PI * 0.5;
							p2x = Math.Cos(tmp) * centerRadius;
							p2y = Math.Sin(tmp) * centerRadius;
							//
							len = Math.Sqrt(outerRadius * outerRadius + (centerRadius - outerRadius) * cornerRadius * 2.0 - centerRadius * centerRadius);
							//
							p5x = Math.Cos(startAngle) * len + p1x;
							p5y = Math.Sin(startAngle) * len + p1y;
							p6x = Math.Cos(endAngle) * len + p2x;
							p6y = Math.Sin(endAngle) * len + p2y;
							//
							tmp = Math.Asin((cornerRadius - centerRadius) / (outerRadius - cornerRadius));
							startAngle += tmp;
							sweepAngle -= tmp + tmp;
							endAngle -= tmp;
							len = outerRadius - cornerRadius;
							p1x = Math.Cos(startAngle) * len;
							p1y = Math.Sin(startAngle) * len;
							p2x = Math.Cos(endAngle) * len;
							p2y = Math.Sin(endAngle) * len;
							//
							startAngle *= RadToDeg;
							sweepAngle *= RadToDeg;
							endAngle *= RadToDeg;
							tmp = (Math.PI * 0.5 + tmp) * RadToDeg;
							//
							gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)(startAngle - tmp), (float)tmp);
							if (sweepAngle > 1e-11)
							{
								gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)startAngle, (float)sweepAngle);
							}
							gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)endAngle, (float)tmp);
						}
						//
						if (!inverted)
						{
							// By the law of sines, aux becomes the half-angle at the inner
							// circle's center between the bisector and the corner centers. Without
							// corners, it is the angle to the edge crossings.
							tmp = cornerRadius / aux - offset;
							aux = Math.Sin(Math.PI - halfSweep) * tmp / (innerRadius + cornerRadius);
							aux = halfSweep - Math.Asin(aux);
							//
							len = innerRadius + cornerRadius;
							p1x = Math.Cos(midAngle - aux) * len + centerX;
							p1y = Math.Sin(midAngle - aux) * len + centerY;
							p2x = Math.Cos(midAngle + aux) * len + centerX;
							p2y = Math.Sin(midAngle + aux) * len + centerY;
							if (cornerRadius < 1e-11)
							{
								gp.AddLine((float)p6x, (float)p6y, (float)p2x, (float)p2y);
								//
								if (aux > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle + aux) * RadToDeg), (float)(-(aux + aux) * RadToDeg));
								}
								else
								{
									p1x = p2x;
									p1y = p2y;
								}
								//
								gp.AddLine((float)p1x, (float)p1y, (float)p5x, (float)p5y);
							}
							else
							{
								tmp = halfSweep + Math.PI * 0.5;
								p3x = Math.Cos(midAngle - tmp) * cornerRadius + p1x;
								p3y = Math.Sin(midAngle - tmp) * cornerRadius + p1y;
								p4x = Math.Cos(midAngle + tmp) * cornerRadius + p2x;
								p4y = Math.Sin(midAngle + tmp) * cornerRadius + p2y;
								//
								arcSweep = (float)((Math.PI * 0.5 + aux - halfSweep) * RadToDeg);
								//
								gp.AddLine((float)p6x, (float)p6y, (float)p4x, (float)p4y);
								gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle + tmp) * RadToDeg), arcSweep);
								//
								if (aux > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle + aux) * RadToDeg), (float)(-(aux + aux) * RadToDeg));
								}
								//
								gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle - aux + Math.PI) * RadToDeg), arcSweep);
								gp.AddLine((float)p3x, (float)p3y, (float)p5x, (float)p5y);
							}
						}
						else
						{
							// This is the same angle found for an added circle, with corner
							// circles inside it and angles taken from the far side.
							tmp = offset - cornerRadius / aux;
							aux = tmp * aux / (innerRadius - cornerRadius);
							aux = Math.Asin(aux) - halfSweep;
							midAngle += Math.PI;
							//
							len = innerRadius - cornerRadius;
							p1x = Math.Cos(midAngle + aux) * len + centerX;
							p1y = Math.Sin(midAngle + aux) * len + centerY;
							p2x = Math.Cos(midAngle - aux) * len + centerX;
							p2y = Math.Sin(midAngle - aux) * len + centerY;
							//
							if (cornerRadius < 1e-11)
							{
								gp.AddLine((float)p6x, (float)p6y, (float)p2x, (float)p2y);
								//
								if (aux > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle - aux) * RadToDeg), (float)((aux + aux) * RadToDeg));
								}
								else
								{
									p1x = p2x;
									p1y = p2y;
								}
								//
								gp.AddLine((float)p1x, (float)p1y, (float)p5x, (float)p5y);
							}
							else
							{
								tmp = Math.PI * 0.5 - halfSweep;
								p3x = Math.Cos(midAngle + tmp) * cornerRadius + p1x;
								p3y = Math.Sin(midAngle + tmp) * cornerRadius + p1y;
								p4x = Math.Cos(midAngle - tmp) * cornerRadius + p2x;
								p4y = Math.Sin(midAngle - tmp) * cornerRadius + p2y;
								arcSweep = (float)((Math.PI * 0.5 - aux - halfSweep) * RadToDeg);
								//
								gp.AddLine((float)p6x, (float)p6y, (float)p4x, (float)p4y);
								gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle - tmp) * RadToDeg), arcSweep);
								//
								if (aux > 1e-11)
								{
									gp.AddArc(innerX, innerY, innerDiam, innerDiam, (float)((midAngle - aux) * RadToDeg), (float)((aux + aux) * RadToDeg));
								}
								//
								gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)((midAngle + aux) * RadToDeg), arcSweep);
								gp.AddLine((float)p3x, (float)p3y, (float)p5x, (float)p5y);
							}
						}
						//
						gp.CloseFigure();
						return gp;
					}
				}
			}
			//
			if (innerRadius < centerRadius) innerRadius = centerRadius;
			if (innerRadius > outerRadius)
				innerRadius = outerRadius;
			//
			if (innerRadius == outerRadius)
			{
				if (inverted)
				{
					gp.AddEllipse(outerLeft, outerLeft, outerDiam, outerDiam);
				}
				else
				{
					startAngle = (startAngle - gapAngle) * RadToDeg;
					sweepAngle = (sweepAngle + gapAngle + gapAngle) * RadToDeg;
					if (sweepAngle > 1e-11)
					{
						gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)startAngle, (float)sweepAngle);
						gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)(startAngle + sweepAngle), (float)(-sweepAngle));
					}
				}
				gp.CloseFigure();
				return gp;
			}
			//
			bool hasCenter = innerRadius > 0.0;
			// For an inverted shape wider than 180 degrees, the shifted edges meet behind the
			// center at centerRadius / sin((360 - sweep)/2). With sweep 270 and c 10 that is about
			// 14.14. A smaller inner circle is dropped, and the edges are cut at that radius.
			if (inverted && sweepAngle > Math.PI && centerRadius > 0.0)
			{
				tmp = (Math.PI * 2.0 - sweepAngle) * 0.5;
				tmp = centerRadius / Math.Sin(tmp);
				if (innerRadius < tmp)
				{
					hasCenter = false;
					innerRadius = tmp;
				}
			}
			//
			if (cornerRadius > 0.0)
			{
				tmp = centerRadius * centerRadius;
				tmp = (Math.Sqrt(outerRadius * outerRadius - tmp) - Math.Sqrt(innerRadius * innerRadius - tmp)) * 0.5;
				if (tmp <= cornerRadius) cornerRadius = tmp - 1e-11;
				//
				if (sweepAngle < Math.PI)
				{
					len = Math.Sin(sweepAngle * 0.5);
					tmp = (outerRadius * len + centerRadius) / (1.0 + len);
					if (tmp <= cornerRadius) cornerRadius = tmp - 1e-11;
					//
					if (hasCenter && !inverted)
					{
						tmp = (innerRadius * len + centerRadius) / (1.0 - len);
						if (tmp <= cornerRadius) cornerRadius = tmp - 1e-11;
					}
				}
				if (cornerRadius < 0.0) cornerRadius = 0.0;
			}
			//
			tmp = startAngle - Math.PI * 0.5;
			p1x = Math.Cos(tmp) * centerRadius;
			p1y = Math.Sin(tmp) * centerRadius;
			//
			tmp = endAngle + Math.PI * 0.5;
			p2x = Math.Cos(tmp) * centerRadius;
			p2y = Math.Sin(tmp) * centerRadius;
			//
			if (hasCenter && !inverted)
			{
				len = Math.Sqrt(innerRadius * innerRadius + (centerRadius + innerRadius) * cornerRadius * 2.0 - centerRadius * centerRadius);
			}
			else
			{
				len = Math.Sqrt(innerRadius * innerRadius - centerRadius * centerRadius);
			}
			p3x = Math.Cos(startAngle) * len + p1x;
			p3y = Math.Sin(startAngle) * len + p1y;
			p4x = Math.Cos(endAngle) * len + p2x;
			p4y = Math.Sin(endAngle) * len + p2y;
			//
			len = Math.Sqrt(outerRadius * outerRadius + (centerRadius - outerRadius) * cornerRadius * 2.0 - centerRadius * centerRadius);
			p5x = Math.Cos(startAngle) * len + p1x;
			p5y = Math.Sin(startAngle) * len + p1y;
			p6x = Math.Cos(endAngle) * len + p2x;
			p6y = Math.Sin(endAngle) * len + p2y;
			//
			float innerLeft = (float)(-innerRadius);
			innerDiam = (float)(innerRadius + innerRadius);
			cornerDiam = (float)(cornerRadius + cornerRadius);
			//
			double savedStart = startAngle;
			double savedSweep = sweepAngle;
			//
			gp.AddLine((float)p3x, (float)p3y, (float)p5x, (float)p5y);
			//
			if (cornerRadius < 1e-11)
			{
				startAngle = (startAngle - gapAngle) * RadToDeg;
				sweepAngle = (sweepAngle + gapAngle + gapAngle) * RadToDeg;
				// A zero-length arc, which occurs with sweep 0 and centerRadius 0, is skipped, and
				// the edge ends are merged so both edges coincide.
				if (sweepAngle > 1e-11)
				{
					gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)startAngle, (float)sweepAngle);
				}
				else
				{
					p6x = p5x;
					p6y = p5y;
					p4x = p3x;
					p4y = p3y;
				}
			}
			else
			{
				// tmp is the angle of each corner center from its ray, and it is negative while
				// cornerRadius < centerRadius. The outer arc spans between the corner centers, and
				// each corner arc sweeps 90 degrees plus tmp.
				tmp = Math.Asin((cornerRadius - centerRadius) / (outerRadius - cornerRadius));
				startAngle += tmp;
				sweepAngle -= tmp + tmp;
				endAngle -= tmp;
				len = outerRadius - cornerRadius;
				p1x = Math.Cos(startAngle) * len;
				p1y = Math.Sin(startAngle) * len;
				p2x = Math.Cos(endAngle) * len;
				p2y = Math.Sin(endAngle) * len;
				startAngle *= RadToDeg;
				sweepAngle *= RadToDeg;
				endAngle *= RadToDeg;
				tmp = (Math.PI * 0.5 + tmp) * RadToDeg;
				gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)(startAngle - tmp), (float)tmp);
				if (sweepAngle > 1e-11)
				{
					gp.AddArc(outerLeft, outerLeft, outerDiam, outerDiam, (float)startAngle, (float)sweepAngle);
				}
				gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)endAngle, (float)tmp);
			}
			//
			gp.AddLine((float)p6x, (float)p6y, (float)p4x, (float)p4y);
			if (hasCenter)
			{
				// Added circles and sharp cut-out corners use one inner arc widened by asin(c/r)
				// on each side. An added circle takes the long way (360 minus the span), so the
				// disk is included; a cut-out runs backward. With the defaults, asin(0.5) is 30,
				// the span is 105, and the inverted sweep is 255.
				if (inverted || cornerRadius < 1e-11)
				{
					tmp = Math.Asin(centerRadius / innerRadius);
					startAngle = (savedStart - tmp) * RadToDeg;
					sweepAngle = (savedSweep + tmp + tmp) * RadToDeg;
					startAngle += sweepAngle;
					if (inverted)
					{
						sweepAngle = 360.0 - sweepAngle;
					}
					else
					{
						sweepAngle = -sweepAngle;
					}
					if (Math.Abs(sweepAngle) > 1e-11)
					{
						gp.AddArc(innerLeft, innerLeft, innerDiam, innerDiam, (float)startAngle, (float)sweepAngle);
					}
				}
				else
				{
					// Rounded cut-out corners put the corner centers at innerRadius + cornerRadius
					// from the origin and trace the concave inner arc from end to start.
					startAngle = savedStart;
					sweepAngle = savedSweep;
					endAngle = startAngle + sweepAngle;
					tmp = Math.Asin((cornerRadius - centerRadius) / (innerRadius + cornerRadius));
					startAngle += tmp;
					sweepAngle -= tmp + tmp;
					endAngle -= tmp;
					len = innerRadius + cornerRadius;
					p1x = Math.Cos(startAngle) * len;
					p1y = Math.Sin(startAngle) * len;
					p2x = Math.Cos(endAngle) * len;
					p2y = Math.Sin(endAngle) * len;
					startAngle *= RadToDeg;
					sweepAngle *= RadToDeg;
					endAngle *= RadToDeg;
					tmp = (Math.PI * 0.5 - tmp) * RadToDeg;
					gp.AddArc((float)(p2x - cornerRadius), (float)(p2y - cornerRadius), cornerDiam, cornerDiam, (float)(endAngle + 180.0 - tmp), (float)tmp);
					if (sweepAngle > 1e-11)
					{
						gp.AddArc(innerLeft, innerLeft, innerDiam, innerDiam, (float)endAngle, (float)(-sweepAngle));
					}
					gp.AddArc((float)(p1x - cornerRadius), (float)(p1y - cornerRadius), cornerDiam, cornerDiam, (float)(startAngle + 180.0), (float)tmp);
				}
			}
			// Without an inner circle, the closing segment runs straight from p4 to p3. Both
			// points are at the origin for a plain pie.
			gp.CloseFigure();
			return gp;
		}
	}
}
