/*
 * Describes a rectangle that can be slanted into a parallelogram or trapezoid, given rounded
 * corners and rotated about its center, and turns those settings into GDI+ drawing and hit-test
 * regions. The property setters ignore values outside their ranges. ReadXml goes through those
 * setters, while Assign copies fields directly. Draw and CreateScaledRegion convert Width and
 * Height to device units the same way, then get a closed outline centered on the origin from
 * CreateRectGraphPath and place it by translating to GetX/GetY and rotating by RotateAngle. Draw
 * fills and strokes that outline, stores a hit region, then draws the children.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.ComponentModel;

using C1.Win.CynoLio.Localization;
using C1.Framework;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a rectangle with the specified width and height.
    /// </summary>
    public class CynoLioRectangle : CynoLioFilledShape
    {
        /// <summary>
        /// Negative sizes are fractions of the projection's full width or height, so the default -1
        /// spans the full width; Draw and CreateScaledRegion do the conversion.
        /// </summary>
        private double _width = -1;
        /// <summary>
        /// Same rule as _width, measured against the full height.
        /// </summary>
        private double _height = -1;
        /// <summary>
        /// Degrees; the setter keeps it strictly between -90 and 90, which keeps the Math.Tan calls
        /// in CreateRectGraphPath finite.
        /// </summary>
        private double _slantAngle = 0;
        private double _rotation = 0;
        /// <summary>
        /// NaN means unset, and CreateRectGraphPath then uses _slantAngle for the right side as
        /// well, which gives a parallelogram.
        /// </summary>
        private double _slantAngle2 = double.NaN;
        /// <summary>
        /// Logical units, multiplied by the scale in CreateRectGraphPath; used for each corner
        /// whose own radius is NaN.
        /// </summary>
        private double _cornerRadius = 0;
        /// <summary>
        /// Per-corner radii: NaN defers to _cornerRadius, and any non-negative value overrides it,
        /// including 0 for a sharp corner.
        /// </summary>
        private double _leftTop = double.NaN;
        private double _leftBottom = double.NaN;
        private double _rightTop = double.NaN;
        private double _rightBottom = double.NaN;

        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioRectangle"/> class.
        /// </summary>
        public CynoLioRectangle()
        {
        }

        #region serialization

        // serialization section
        internal override string GetTagName()
        {
            return "rectangle";
        }

        internal override void ReadXml(XmlNode node)
        {
            // Base class data is read first, then the rectangle attributes.
            base.ReadXml(node);

            // Values pass through the property setters, so an out-of-range value such as
            // slantAngle 95 or a negative cornerRadius is dropped and the property keeps its
            // current value; a missing attribute falls back to the same default the field starts
            // with.
            this.Width         = XmlUtil.Read(node, "width", -1d);
            this.Height        = XmlUtil.Read(node, "height", -1d);
            this.SlantAngle    = XmlUtil.Read(node, "slantAngle", 0d);
            this.SlantAngle2   = XmlUtil.Read(node, "slantAngle2", double.NaN);
            this.CornerRadius  = XmlUtil.Read(node, "cornerRadius", 0d);
            this.RotateAngle   = XmlUtil.Read(node, "rotateAngle", 0d);
            this.LeftTop       = XmlUtil.Read(node, "leftTop", double.NaN);
            this.LeftBottom    = XmlUtil.Read(node, "leftBottom", double.NaN);
            this.RightTop      = XmlUtil.Read(node, "rightTop", double.NaN);
            this.RightBottom   = XmlUtil.Read(node, "rightBottom", double.NaN);
        }

        internal override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // Raw fields are written, each paired with the same default that ReadXml uses for that
            // attribute; note that _rotation is stored as rotateAngle.
            XmlUtil.Write(writer, "width", _width, -1d);
            XmlUtil.Write(writer, "height", _height, -1d);
            XmlUtil.Write(writer, "slantAngle", _slantAngle, 0d);
            XmlUtil.Write(writer, "slantAngle2", _slantAngle2, double.NaN);
            XmlUtil.Write(writer, "cornerRadius", _cornerRadius, 0d);
            XmlUtil.Write(writer, "rotateAngle", _rotation, 0d);
            XmlUtil.Write(writer, "leftTop", _leftTop, double.NaN);
            XmlUtil.Write(writer, "leftBottom", _leftBottom, double.NaN);
            XmlUtil.Write(writer, "rightTop", _rightTop, double.NaN);
            XmlUtil.Write(writer, "rightBottom", _rightBottom, double.NaN);
        }

        internal override CynoLioBaseShape CreateInstance()
        {
            return new CynoLioRectangle();
        }

        internal override void Assign(CynoLioBaseShape c)
        {
            base.Assign(c);
            // Throws InvalidCastException if c is not a CynoLioRectangle.
            CynoLioRectangle r = (CynoLioRectangle)c;
            
            // Fields are copied directly, so setter validation is bypassed and OnPropertyChanged
            // is not raised for these values.
            _width = r._width;
            _height = r._height;
            _slantAngle = r._slantAngle;
            _slantAngle2 = r._slantAngle2;
            _cornerRadius = r._cornerRadius;
            _rotation = r._rotation;
            _leftTop = r._leftTop;
            _leftBottom = r._leftBottom;
            _rightTop = r._rightTop;
            _rightBottom = r._rightBottom;
        }
        #endregion

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The logical (positive) or fraction-based (negative) width of the rectangle.
        /// </value>
        [DefaultValue(-1.0)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.Width", "Specifies the logical (positive) or fraction-based (negative) width of the rectangle.")]
        public double Width
        {
            get { return _width; }
            set 
            {
                // Only NaN is rejected; zero and negative values, which mean a fraction of the
                // full width, are accepted.
                if (_width != value && !double.IsNaN(value))
                {
                    _width = value;
                    OnPropertyChanged();
                }
            } 
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The logical (positive) or fraction-based (negative) height of the rectangle.
        /// </value>
        [DefaultValue(-1.0)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.Height", "Specifies the logical (positive) or fraction-based (negative) height of the rectangle.")]
        public double Height
        {
            get { return _height; }
            set 
            {
              // Same rule as Width.
              if (_height != value && !double.IsNaN(value))
              {
                _height = value;
                OnPropertyChanged();
              }
            }
        }

        /// <summary>
        /// Gets or sets the slant angle.
        /// </summary>
        /// <value>
        /// The slant angle for the left rectangle side (or both sides if the <see cref="SlantAngle2"/> property is not set).
        /// </value>
        [DefaultValue(0.0)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.SlantAngle", "Specifies the slant angle of the left side (or both sides).")]
        public double SlantAngle
        {
            get { return _slantAngle; }
            set 
            {
              // Values at or beyond ±90, and NaN, fail the range test and are ignored without
              // notice.
              if ((_slantAngle != value) && ((value > -90) && (value < 90)))
              {
                _slantAngle = value;
                OnPropertyChanged();
              }
            }
        }

        /// <summary>
        /// Gets or sets the slant angle of the right side.
        /// </summary>
        /// <value>
        /// The slant angle for the right rectangle side. If this property is not set, the value of <see cref="SlantAngle"/> property is used.
        /// </value>
        [DefaultValue(double.NaN)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.SlantAngle2", "Specifies the slant angle of the right side.")]
        public double SlantAngle2
        {
            get { return _slantAngle2; }
            set 
            {
                if (_slantAngle2 != value)
                {
                    // NaN is accepted so the right-side angle can be cleared back to unset; any
                    // other value must lie strictly between -90 and 90.
                    if (double.IsNaN(value) || ((value > -90) && (value < 90)))
                    {
                        _slantAngle2 = value;
                        OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the default corners radius.
        /// </summary>
        /// <value>
        /// The default radius for each rectangle corner. It is a positive value.
        /// </value>
        [DefaultValue(0.0)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.CornerRadius", "Specifies the default radius for the rectangle corners.")]
        public double CornerRadius
        {
            get { return _cornerRadius; }
            set 
            {
              // Negative values and NaN are ignored.
              if ((_cornerRadius != value) && (value >= 0))
              {
                _cornerRadius = value;
                OnPropertyChanged();
              }
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle.
        /// </summary>
        /// <value>
        /// The rotation angle for the rectangle. Pivot point is located at the rectangle center.
        /// </value>
        [DefaultValue(0.0)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.RotateAngle", "Specifies the rotation angle (pivot point is at the center of the rectangle).")]
        public double RotateAngle
        {
            get { return _rotation; }
            set 
            {
              // Degrees, passed unchanged to GDI+, where a positive angle turns clockwise on
              // screen because the y axis points down.
              if (_rotation != value && !double.IsNaN(value))
              {
                _rotation = value;
                OnPropertyChanged();
              }
            }
        }

        /// <summary>
        /// Gets or sets the radius for the left-top corner.
        /// </summary>
        /// <value>
        /// The radius for the top-left corner.
        /// If this property is not set, the value of <see cref="CornerRadius"/> property is used.
        /// </value>
        [DefaultValue(double.NaN)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.LeftTop", "Specifies the radius for the left top corner.")]
        public double LeftTop
        {
            get { return _leftTop; }
            set
            {
                if (_leftTop != value)
                {
                    // NaN makes the corner follow CornerRadius again; negative values are ignored.
                    if (double.IsNaN(value) || (value >= 0))
                    {
                        _leftTop = value;
                        OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the radius for the left-bottom corner.
        /// </summary>
        /// <value>
        /// The radius for the bottom-left corner.
        /// If this property is not set, the value of <see cref="CornerRadius"/> property is used.
        /// </value>
        [DefaultValue(double.NaN)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.LeftBottom", "Specifies the radius for the left bottom corner.")]
        public double LeftBottom
        {
            get { return _leftBottom; }
            set
            {
                if (_leftBottom != value)
                {
                    // Same rule as LeftTop.
                    if (double.IsNaN(value) || (value >= 0))
                    {
                        _leftBottom = value;
                        OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the radius for the right-top corner.
        /// </summary>
        /// <value>
        /// The radius for the top-right corner.
        /// If this property is not set, the value of <see cref="CornerRadius"/> property is used.
        /// </value>
        [DefaultValue(double.NaN)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.RightTop", "Specifies the radius for the right top corner.")]
        public double RightTop
        {
            get { return _rightTop; }
            set
            {
                if (_rightTop != value)
                {
                    // Same rule as LeftTop.
                    if (double.IsNaN(value) || (value >= 0))
                    {
                        _rightTop = value;
                        OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the radius for the right-bottom corner.
        /// </summary>
        /// <value>
        /// The radius for the bottom-right corner.
        /// If this property is not set, the value of <see cref="CornerRadius"/> property is used.
        /// </value>
        [DefaultValue(double.NaN)]
        [C1Category("Layout")]
        [C1Description("CynoLioRectangle.RightBottom", "Specifies the radius for the right bottom corner.")]
        public double RightBottom
        {
            get { return _rightBottom; }
            set
            {
                if (_rightBottom != value)
                {
                    // Same rule as LeftTop.
                    if (double.IsNaN(value) || (value >= 0))
                    {
                        _rightBottom = value;
                        OnPropertyChanged();
                    }
                }
            }
        }

        internal override void Draw(Graphics gc, ProjectionInfo ri)
        {
            // Positive sizes are logical and multiplied by ri.Scale, while negative ones are
            // fractions of the full size. For example, Width -0.5 with FullWidth 400 gives 200,
            // and Width 50 with Scale 2 gives 100.
            double width = Width;
            width *= (width >= 0) ? ri.Scale : -ri.FullWidth;
            double height = Height;
            height *= (height >= 0) ? ri.Scale : -ri.FullHeight;

            // When either size comes out zero, nothing is drawn, no hit region is set and the
            // children are skipped.
            if ((width == 0) || (height == 0))
                return;

            InitGraphics(gc);

            // Width and height are already in device units here, so ri.Scale is passed only to
            // scale the corner radii.
            System.Drawing.Drawing2D.GraphicsPath gp = CreateRectGraphPath(width, height, ri.Scale);
            float cx = GetX(ri);
            float cy = GetY(ri);
            // RotateTransform and Matrix.Rotate take degrees, as RotateAngle is.
            float rotation = (float)this.RotateAngle;
            // Translate then rotate, so that with GDI+'s default prepend order the path is rotated
            // about its own center and then moved to (cx, cy).
            gc.TranslateTransform(cx, cy);
            gc.RotateTransform(rotation);

            // Brush bounds use the same centered local coordinates as the path, so the fill
            // follows the rotation.
            ElementBounds bounds = new ElementBounds(-width * 0.5, -height * 0.5, width, height);
            System.Drawing.Brush br = Filling.GetBrush(bounds);
            if (br != null)
            {
                // The fill comes before the border so the pen draws on top; either step is skipped
                // when Filling or Border returns null, and each GDI object is disposed after use.
                gc.FillPath(br, gp);
                br.Dispose();
            }

            Pen pen = Border.GetPen(ri.Scale);
            if (pen != null)
            {
                gc.DrawPath(pen, gp);
                pen.Dispose();
            }

            // gc is left with the identity transform for the clip read below and for DrawChildren.
            gc.ResetTransform();

            // The hit region is built only when the shape is hit-testable. It must be
            // built before the path is disposed below.
            if (this.NeedsHitRegion())
            {
                // The matrix repeats the translate-then-rotate applied to gc, because the region
                // is stored in device coordinates rather than drawn through gc's transform.
                Matrix mx = new Matrix();
                mx.Translate((float)cx, (float)cy);
                mx.Rotate(rotation);
                Region rgn = new Region(gp);
                rgn.Transform(mx);
                mx.Dispose();

                CynoLioHitRegion hr = new CynoLioHitRegion(this);
                hr.Add(rgn);
                rgn.Dispose();
                // The hit region is restricted by the current clip of gc.
                hr.IntersectMask(gc.Clip);
                this.SetHitRegion(hr);
            }
            // The path is disposed only after both the painting and the region no longer need it.
            gp.Dispose();

            // Children are drawn after this shape, so they appear on top of it.
            DrawChildren(gc);
        }

        internal override Region CreateScaledRegion(ProjectionInfo ri, double scale)
        {
            // Same size conversion as Draw, then the extra factor is applied to both the size and
            // the radii; for example, Width 50, Scale 2 and scale 0.5 give 50.
            double w = this.Width, h = this.Height;
            w *= (w >= 0) ? ri.Scale : -ri.FullWidth;
            h *= (h >= 0) ? ri.Scale : -ri.FullHeight;

            w *= scale;
            h *= scale;

            // Returns null rather than an empty region when a size is zero, so callers must handle
            // null.
            if ((w == 0) || (h == 0))
                return null;

            System.Drawing.Drawing2D.GraphicsPath myPath = this.CreateRectGraphPath(w, h, ri.Scale * scale);
            System.Drawing.Drawing2D.Matrix mx = new System.Drawing.Drawing2D.Matrix();
            // Translate then rotate about the center, in the same order as Draw.
            mx.Translate((float)this.GetX(ri),
                         (float)this.GetY(ri));
            mx.Rotate((float)this.RotateAngle);
            // The returned Region is newly created; the path and the matrix are disposed here.
            Region result = new Region(myPath);
            result.Transform(mx);
            myPath.Dispose();
            mx.Dispose();

            return result;
        }

        /// <summary>
        /// Builds the outline centered on (0,0) from a device-unit width and height, with the
        /// logical radii multiplied by scale. Both callers dispose the returned path.
        /// </summary>
        private GraphicsPath CreateRectGraphPath(double width, double height, double scale)
        {
            double slAngle = this.SlantAngle;
            double slAngle2 = this.SlantAngle2;
            // An unset right slant copies the left one. For example, 45° on a 100 by 40 rectangle
            // shifts the top edge right by 40, so the top runs from -10 to 50 and the bottom from
            // -50 to 10.
            if (double.IsNaN(slAngle2))
                slAngle2 = slAngle;

            // Each corner falls back to CornerRadius when NaN and is then converted to device
            // units.
            double lt = this.LeftTop;
            if (double.IsNaN(lt))
                lt = this.CornerRadius;
            lt *= scale;

            double rt = this.RightTop;
            if (double.IsNaN(rt))
                rt = this.CornerRadius;
            rt *= scale;

            double lb = this.LeftBottom;
            if (double.IsNaN(lb))
                lb = this.CornerRadius;
            lb *= scale;

            double rb = this.RightBottom;
            if (double.IsNaN(rb))
                rb = this.CornerRadius;
            rb *= scale;

            double t;
            double hw = width * 0.5;
            double hh = height * 0.5;
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            // Unslanted case: an axis-aligned rectangle with rounded corners.
            if ((slAngle == 0) && (slAngle2 == 0))
            {
                // Each radius is capped at half the shorter side so that arcs cannot overlap. For
                // example, 100 by 40 with radius 30 gives 20, and the short sides become
                // semicircles.
                t = Math.Min(hw, hh);
                lt = Math.Min(lt, t);
                rt = Math.Min(rt, t);
                lb = Math.Min(lb, t);
                rb = Math.Min(rb, t);

                double x1, y1, x2, y2;
                {
                    // The outline starts on the top edge just after the top-left arc and runs
                    // clockwise on screen through the top, right, bottom and left edges, each
                    // followed by its corner arc.
                    x1 = lt - hw;
                    y1 = -hh;
                    x2 = hw - rt;
                    y2 = -hh;
                    gp.AddLine((float)x1, (float)y1, (float)x2, (float)y2);

                    if (rt > 0)
                    {
                        // The arc box is the 2r square in the corner. GDI+ angles run clockwise
                        // from the positive x axis, so 270 to 360 is the top-right quarter, which
                        // ends where the right edge starts.
                        gp.AddArc((float)(hw - rt - rt), (float)(-hh), (float)(rt + rt), (float)(rt + rt), 270f, 90f);
                        // The next edge starts past the arc; with a zero radius it starts at the
                        // corner itself.
                        x2 = hw;
                        y2 += rt;
                    }

                    x1 = hw;
                    y1 = hh - rb;
                    gp.AddLine((float)x2, (float)y2, (float)x1, (float)y1);

                    if (rb > 0)
                    {
                        // Bottom-right quarter, from 0 to 90 degrees.
                        gp.AddArc((float)(hw - rb - rb), (float)(hh - rb - rb), (float)(rb + rb), (float)(rb + rb), 0f, 90f);
                        x1 -= rb;
                        y1 = hh;
                    }

                    x2 = lb - hw;
                    y2 = hh;
                    gp.AddLine((float)x1, (float)y1, (float)x2, (float)y2);
                    
                    if (lb > 0)
                    {
                        // Bottom-left quarter, from 90 to 180 degrees.
                        gp.AddArc((float)(-hw), (float)(hh - lb - lb), (float)(lb + lb), (float)(lb + lb), 90f, 90f);
                        x2 = -hw;
                        y2 -= lb;
                    }

                    x1 = -hw;
                    y1 = lt - hh;
                    gp.AddLine((float)x2, (float)y2, (float)x1, (float)y1);

                    if (lt > 0)
                    {
                        // Top-left quarter, which ends at the start point of the top edge.
                        gp.AddArc((float)(-hw), (float)(-hh), (float)(lt + lt), (float)(lt + lt), 180f, 90f);
                    }
                }
            }
            else
            {
                // Slanted case: a quadrilateral whose top and bottom stay horizontal and whose
                // sides lean.
                double x1, y1, x2, y2, x3, x4;

                // x1/y1 is the bottom-left corner and x2/y2 the top-left; x3 is the top-right x
                // and x4 the bottom-right x. The bottom lies at y1 and the top at y2.
                x1 = -hw;
                y1 = hh;
                x2 = x1;
                y2 = -hh;
                x3 = hw;
                x4 = hw;

                // convert slant angles from degrees to radians
                slAngle *= Math.PI / 180;
                slAngle2 *= Math.PI / 180;

                double slL, ttL, ctL, slR, ctR;

                // calculate points coordinates depending slant angles
                if (slAngle > 0)
                {
                    // A positive left angle moves the top-left corner right by tan(angle) times
                    // the height, but never past the top-right corner.
                    x2 += System.Math.Tan(slAngle) * height;
                    if (x2 > x3)
                        x2 = x3;

                    // The angle is recomputed from the clamped points. slL is the inner angle at
                    // the bottom-left and ctL the inner angle at the top-left; the two sum to pi.
                    ttL = System.Math.Atan((x2 - x1) / height);
                    slL = Math.PI * 0.5 - ttL;
                    ctL = Math.PI - slL;
                }
                else
                {
                    // A negative left angle moves the bottom-left corner right instead, because
                    // Tan is negative, so the side leans the other way; slL and ctL keep the same
                    // meanings.
                    x1 -= System.Math.Tan(slAngle) * height;
                    if (x1 > x4)
                        x1 = x4;

                    ctL = Math.PI * 0.5 - System.Math.Atan((x1 - x2) / height);
                    slL = Math.PI - ctL;
                }

                if (slAngle2 > 0)
                {
                    // A positive right angle pulls the bottom-right corner left, so two positive
                    // angles lean both sides the same way. ctR is the inner angle at the
                    // bottom-right and slR the inner angle at the top-right.
                    x4 -= System.Math.Tan(slAngle2) * height;
                    if (x4 < x1)
                        x4 = x1;

                    ctR = Math.PI * 0.5 + System.Math.Atan((x3 - x4) / height);
                    slR = Math.PI - ctR;
                }
                else
                {
                    // A negative right angle pulls the top-right corner left instead, but not past
                    // the top-left corner.
                    x3 += System.Math.Tan(slAngle2) * height;
                    if (x3 < x2)
                        x3 = x2;

                    slR = Math.PI * 0.5 + System.Math.Atan((x4 - x3) / height);
                    ctR = Math.PI - slR;
                }

                // check radii for the corresponding sides
                t = (y1 - y2) * (y1 - y2);
                // wTop is half the length of the left side and wBottom half the length of the
                // right side; hTop and hBottom are half the top and bottom edges.
                double wTop = Math.Sqrt((x2 - x1) * (x2 - x1) + t) * 0.5;
                double hTop = (x3 - x2) * 0.5;
                double wBottom = Math.Sqrt((x4 - x3) * (x4 - x3) + t) * 0.5;
                double hBottom = (x4 - x1) * 0.5;

                // A fillet of radius r in a corner with inner angle a touches each edge at r /
                // tan(a/2) from the corner. So r is capped at tan(a/2) times the shorter of its
                // two half edges, and t0 then becomes the tangent distance for the bottom-left
                // corner; at 90°, tan(45°) is 1 and the distance equals r.
                double t0 = Math.Tan(slL * 0.5);
                t = t0 * Math.Min(wTop, hBottom);
                if (lb > t)
                    lb = t;
                t0 = lb / t0;

                // Same cap for the top-left corner, using the left side and the top edge; t1
                // becomes its tangent distance.
                double t1 = Math.Tan(ctL * 0.5);
                t = t1 * Math.Min(wTop, hTop);
                if (lt > t)
                    lt = t;
                t1 = lt / t1;

                // Top-right corner, using the right side and the top edge; t2 becomes its tangent
                // distance.
                double t2 = Math.Tan(slR * 0.5);
                t = t2 * Math.Min(wBottom, hTop);
                if (rt > t)
                    rt = t;
                t2 = rt / t2;

                // Bottom-right corner, using the right side and the bottom edge; t3 becomes its
                // tangent distance.
                double t3 = Math.Tan(ctR * 0.5);
                t = t3 * Math.Min(wBottom, hBottom);
                if (rb > t)
                    rb = t;
                t3 = rb / t3;

                // recalculate pts depending on corner radius
                double xbl = x1, ybl = y1;
                double xtl = x2, ytl = y2;
                double xtr = x3, ytr = y2;
                double xbr = x4, ybr = y1;

                // For each rounded corner, the end point on the slanted side moves along that side
                // by the tangent distance, and the angle variable becomes the arc sweep in
                // degrees, which is 180 minus the inner angle.
                if (lb > 0)
                {
                    // (cos slL, -sin slL) points up the left side from the bottom-left corner.
                    xbl += Math.Cos(slL) * t0;
                    ybl -= Math.Sin(slL) * t0;

                    slL = (Math.PI - slL) * (180 / Math.PI);
                }
                if (lt > 0)
                {
                    // (cos ctL, sin ctL) points down the left side from the top-left corner.
                    xtl += Math.Cos(ctL) * t1;
                    ytl += Math.Sin(ctL) * t1;

                    ctL = (Math.PI - ctL) * (180 / Math.PI);
                }
                if (rt > 0)
                {
                    // The right-side points move along the right side toward the opposite corner
                    // in the same way.
                    xtr -= Math.Cos(slR) * t2;
                    ytr += Math.Sin(slR) * t2;

                    slR = (Math.PI - slR) * (180 / Math.PI);
                }
                if (rb > 0)
                {
                    xbr -= Math.Cos(ctR) * t3;
                    ybr -= Math.Sin(ctR) * t3;

                    ctR = (Math.PI - ctR) * (180 / Math.PI);
                }

                // The path runs up the left side, around the top-left arc, along the top edge,
                // around the top-right arc, down the right side, around the bottom-right arc,
                // along the bottom edge and around the bottom-left arc; straight pieces start and
                // end at tangent points.
                gp.AddLine((float)xbl, (float)ybl, (float)xtl, (float)ytl);

                if (lt > 0)
                {
                    t = lt + lt;
                    // The arc's center is t1 right of the top-left corner and lt below it; the
                    // start angle is set back from 270 by the sweep, so the arc ends at the top of
                    // the circle, where the top edge begins.
                    gp.AddArc((float)(x2 + t1 - lt), (float)y2, (float)t, (float)t, (float)(270 - ctL), (float)ctL);
                }

                gp.AddLine((float)(x2 + t1), (float)y2, (float)(x3 - t2), (float)y2);

                if (rt > 0)
                {
                    t = rt + rt;
                    // Starts where the top edge ends and sweeps slR degrees down onto the right
                    // side.
                    gp.AddArc((float)(x3 - t2 - rt), (float)y2, (float)t, (float)t, 270f, (float)slR);
                }
                gp.AddLine((float)xtr, (float)ytr, (float)xbr, (float)ybr);

                if (rb > 0)
                {
                    t = rb + rb;
                    // Ends at 90 degrees, the bottom of the circle, where the bottom edge starts
                    // at x4 - t3.
                    gp.AddArc((float)(x4 - t3 - rb), (float)(y1 - t), (float)t, (float)t, (float)(90 - ctR), (float)ctR);
                }
                gp.AddLine((float)(x4 - t3), (float)y1, (float)(x1 + t0), (float)y1);

                if (lb > 0)
                {
                    t = lb + lb;
                    // Sweeps from the bottom edge onto the left side; CloseFigure then joins the
                    // outline back to the first line's start.
                    gp.AddArc((float)(x1 + t0 - lb), (float)(y1 - t), (float)t, (float)t, 90f, (float)slL);
                }
            }
            // Closed, so that regions built from the path combine on every GDI+ implementation.
            gp.CloseFigure();
            return gp;
        }
    }
}
