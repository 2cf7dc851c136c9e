/*
 * Draws a band between two scale values on a radial or linear gauge, with a width that can taper
 * from Width to Width2, and reads and writes its settings as XML attributes and child elements.
 * Draw picks the linear or radial renderer from the owner's type. Each renderer builds a polygon
 * or curved path, fills it with the shadow colour or the Filling brush, strokes it with the Border
 * pen and, when IsEnabled returns true, adds a hit region. With a solid-colour filling and value
 * colours present, per-pixel painters colour the band by scale value instead, optionally into an
 * enlarged bitmap that is scaled back down. The radial painter splits the arc into 45-degree
 * octants, and SegmentTest reads geometry fields that CoreRenderRadialGaugeWithValueColors sets
 * just before, so those fields are valid only during that call.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using C1.Win.CynoLio.Localization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design.Serialization;

namespace C1.Win.CynoLio
{
    #region CynoLioRange
    /// <summary>
    /// Represents a curved element with logical width
    /// between a start and end values.
    /// </summary>
    public class CynoLioRange : CynoLioMultivalueDecorator
        , GaugeElementOwner, IGaugeElementOwner
    {
        /// <summary>
        /// Each sub-object gets this range as its owner and is created only here. The Border,
        /// Filling and Gradient setters and AssignNonUnique copy values into these instances rather
        /// than replacing them, so the references handed out by the getters stay the same for the
        /// range's lifetime.
        /// </summary>
        public CynoLioRange()
        {
            this.border = new CynoLioBorder(this);
            this.filling = new CynoLioFilling(this);
            this.gradient = new CynoLioGradient(this);
        }

        /// <summary>
        /// Returns the fixed string "range" as this decorator type's schema path; the base class
        /// decides how it is used.
        /// </summary>
        internal override string GetSchemaPath()
        {
            return "range";
        }
        /// <summary>
        /// The defaults here (12.0, NaN, false, None) must match the field initialisers and the
        /// defaults passed in SaveDecoratorParams, or a save and load round trip would change values. An
        /// antiAliasing name that is not a CynoLioRangeAntiAliasing member makes Enum.Parse throw.
        /// </summary>
        internal override void LoadDecoratorParams(XmlNode node)
        {
            // The base class reads its own attributes first, then the range reads its four.
            base.LoadDecoratorParams(node);
            // Width is assigned through its property, so a stored negative width is ignored by the
            // setter and the current value stays.
            this.Width = C1.Framework.XmlUtil.Read(node, "width", 12.0);
            // The Width2 setter accepts NaN or a non-negative number; a stored negative value
            // leaves the current Width2 unchanged.
            this.Width2 = C1.Framework.XmlUtil.Read(node, "width2", double.NaN);
            // Going through the AdjustAngle setter means a changed flag raises OnPropertyChanged
            // only when Location2 is set and differs from Location.
            this.AdjustAngle
                = C1.Framework.XmlUtil.Read(node, "adjustAngle", false);
            string @value
                = C1.Framework.XmlUtil.Read(node, "antiAliasing", String.Empty);
            // An empty string means the attribute was absent, which is what SaveDecoratorParams
            // produces for None. None is then assigned explicitly, so a load always replaces
            // whatever AntiAliasing value the instance held before.
            if (@value.Length > 0)
                this.AntiAliasing = (CynoLioRangeAntiAliasing)Enum.Parse(typeof(CynoLioRangeAntiAliasing), @value);
            else
                this.AntiAliasing = CynoLioRangeAntiAliasing.None;
        }
        /// <summary>
        /// The three child elements read here are written by SaveDecoratorState only when the
        /// matching ShouldSerialize method returns true, so a saved document may lack any of them.
        /// </summary>
        internal override void LoadDecoratorState(XmlNode node)
        {
            base.LoadDecoratorState(node);
            this.Border.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "border"));
            this.Filling.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "gradient"));
        }
        /// <summary>
        /// The fourth argument of each Write call is the same default that LoadDecoratorParams
        /// passes to Read.
        /// </summary>
        internal override void SaveDecoratorParams(XmlWriter writer)
        {
            base.SaveDecoratorParams(writer);
            C1.Framework.XmlUtil.Write(writer, "width", this.Width, 12.0);
            C1.Framework.XmlUtil.Write(
                writer, "width2", this.Width2, double.NaN);
            C1.Framework.XmlUtil.Write(
                writer, "adjustAngle", this.AdjustAngle, false);
            // None is left out on purpose; the empty-string branch in the loader turns a missing
            // attribute back into None.
            if (this.AntiAliasing != CynoLioRangeAntiAliasing.None)
                writer.WriteAttributeString("antiAliasing", this.AntiAliasing.ToString());
        }
        /// <summary>
        /// Each sub-object becomes a child element only when GaugeHelper.ShouldSerialize reports it
        /// worth saving, so default sub-objects add nothing to the output.
        /// </summary>
        internal override void SaveDecoratorState(System.Xml.XmlWriter writer)
        {
            base.SaveDecoratorState(writer);
            if (this.ShouldSerializeBorder())
                this.Border.Write(writer, "border");
            if (this.ShouldSerializeFilling())
                this.Filling.Write(writer, "filling");
            if (this.ShouldSerializeGradient())
                this.Gradient.Write(writer, "gradient");
        }

        /// <summary>
        /// Same attribute rules as LoadDecoratorParams, kept in step with SaveDecoratorViewParams.
        /// </summary>
        internal override void LoadDecoratorViewParams(XmlNode node)
        {
            // Width and Width2 pass through their setters here too, so out-of-range stored values
            // are dropped and each accepted change calls OnPropertyChanged.
            base.LoadDecoratorViewParams(node);
            this.Width = C1.Framework.XmlUtil.Read(node, "width", 12.0);
            this.Width2 = C1.Framework.XmlUtil.Read(node, "width2", double.NaN);
            this.AdjustAngle
                = C1.Framework.XmlUtil.Read(node, "adjustAngle", false);
            string @value
                = C1.Framework.XmlUtil.Read(node, "antiAliasing", String.Empty);
            if (@value.Length > 0)
                this.AntiAliasing = (CynoLioRangeAntiAliasing)Enum.Parse(typeof(CynoLioRangeAntiAliasing), @value);
            else
                this.AntiAliasing = CynoLioRangeAntiAliasing.None;
        }

        /// <summary>
        /// Reads the same border, filling and gradient children as LoadDecoratorState, but after
        /// the base view-state loader; both pairs fill the same sub-object instances.
        /// </summary>
        internal override void LoadDecoratorViewState(XmlNode node)
        {
            base.LoadDecoratorViewState(node);
            this.Border.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "border"));
            this.Filling.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(
                C1.Framework.XmlUtil.GetSubNode(node, "gradient"));
        }

        /// <summary>
        /// Writes the same attributes with the same defaults as SaveDecoratorParams; keeping those
        /// defaults equal to the ones in LoadDecoratorViewParams lets an omitted attribute load
        /// back to the same value.
        /// </summary>
        internal override void SaveDecoratorViewParams(XmlWriter writer)
        {
            base.SaveDecoratorViewParams(writer);
            C1.Framework.XmlUtil.Write(writer, "width", this.Width, 12.0);
            C1.Framework.XmlUtil.Write(
                writer, "width2", this.Width2, double.NaN);
            C1.Framework.XmlUtil.Write(
                writer, "adjustAngle", this.AdjustAngle, false);
            if (this.AntiAliasing != CynoLioRangeAntiAliasing.None)
                writer.WriteAttributeString("antiAliasing", this.AntiAliasing.ToString());
        }


        /// <summary>
        /// Same conditional child writing as SaveDecoratorState, after the base view-state writer.
        /// </summary>
        internal override void SaveDecoratorViewState(System.Xml.XmlWriter writer)
        {
            base.SaveDecoratorViewState(writer);
            if (this.ShouldSerializeBorder())
                this.Border.Write(writer, "border");
            if (this.ShouldSerializeFilling())
                this.Filling.Write(writer, "filling");
            if (this.ShouldSerializeGradient())
                this.Gradient.Write(writer, "gradient");
        }

        #region Instance creation overridings methods
        /// <summary>
        /// Returns a new CynoLioRange built by the public constructor, so it owns fresh border,
        /// filling and gradient objects and starts with width 12 and width2 NaN.
        /// </summary>
        internal override CynoLioDecorator CtorCreateDecorator()
        {
            return new CynoLioRange();
        }

        /// <summary>
        /// The fields are assigned directly so the copy does not raise OnPropertyChanged once per property.
        /// The sub-objects are copied into this instance's own instances, not shared.
        /// </summary>
        internal override void AssignNonUnique(CynoLioDecorator source)
        {
            // Base decorator fields are copied before the range's own.
            base.AssignNonUnique(source);

            // The cast throws InvalidCastException when source is not a CynoLioRange.
            CynoLioRange src = (CynoLioRange)source;
            // Copying the fields directly skips the setters' range checks, so values arrive
            // exactly as the source holds them, NaN in width2 included.
            this.width = src.width;
            this.width2 = src.width2;

            this.adjustAngle = src.adjustAngle;
            this.antiAliasing = src.antiAliasing;
            this.border.Assign(src.border);
            this.filling.Assign(src.filling);
            this.gradient.Assign(src.gradient);
        }
        #endregion

        /// <summary>
        /// AdjustAngle is read only by CoreRenderInLinearGauge, so it is hidden from the property
        /// browser when the owner is a radial gauge; every other name goes to the base class.
        /// </summary>
        internal override bool IsPropertyBrowsable(string propertyName)
        {
            if (propertyName == "AdjustAngle" && this.Owner is C1RadialGauge)
                return false;
            return base.IsPropertyBrowsable(propertyName);
        }

        #region GaugeElementOwner interface members
        /// <summary>
        /// Explicit interface members that return the same instances as the public Filling and
        /// Gradient properties.
        /// </summary>
        CynoLioFilling GaugeElementOwner.Filling
        {
            get { return this.Filling; }
        }

        CynoLioGradient GaugeElementOwner.Gradient
        {
            get { return this.Gradient; }
        }
        #endregion

        #region Properties implementation
        [
        C1Category("Layout"),
        C1Description("CynoLioRange.AdjustAngle", "Indicates whether the angle of a linear range should depend on the location difference."),
        DefaultValue(false)
        ]
        public bool AdjustAngle
        {
            get
            {
                return this.adjustAngle;
            }
            set
            {
                // The field is updated on any change, but OnPropertyChanged runs only when
                // Location2 is not NaN and differs from Location, the only case in which the
                // linear renderer has a slope to follow. For example, with Location 10 and
                // Location2 NaN the new flag is stored without a notification.
                if (this.adjustAngle != value)
                {
                    this.adjustAngle = value;

                    if (!double.IsNaN(Location2) && Location != Location2)
                        OnPropertyChanged();
                }
            }
        }

        [
        C1Category("Appearance"),
        C1Description("CynoLioRange.AntiAliasing", "Specifies the anti-aliasing method for the range filling (drawing a border is more preferable method)."),
        DefaultValue(CynoLioRangeAntiAliasing.None)
        ]
        public CynoLioRangeAntiAliasing AntiAliasing
        {
            get
            {
                return this.antiAliasing;
            }
            set
            {
                // Assigning the current value does nothing; any real change, including back to
                // None, calls OnPropertyChanged.
                if (this.antiAliasing != value)
                {
                    this.antiAliasing = value;
                    OnPropertyChanged();
                }
            }
        }

        [
        C1Category("Layout"),
        C1Description("CynoLioRange.Width", "Specifies the range's logical width."),
        DefaultValue(12.0)
        ]
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                // Negative values are ignored, and so is NaN because NaN >= 0 is false. Zero is
                // accepted; in the radial renderer a zero width at an end makes the band close to
                // a point there.
                if (this.width != value && value >= 0.0)
                {
                    this.width = value;
                    OnPropertyChanged();
                }
            }
        }

        [
        C1Category("Layout"),
        C1Description("CynoLioRange.Width2", "Specifies the end width of the CynoLioRange (Width is the start width)."),
        DefaultValue(double.NaN)
        ]
        public double Width2
        {
            get
            {
                return this.width2;
            }
            set
            {
                // NaN is accepted and means constant width: both renderers replace a NaN end width
                // with the start width.
                if (this.width2 != value && (double.IsNaN(value) || value >= 0.0))
                {
                    this.width2 = value;
                    OnPropertyChanged();
                }
            }
        }

        [
        C1Category("Appearance"),
        C1Description("CynoLioRange.Border", "The properties of the border of this CynoLioRange."),
        RefreshProperties(RefreshProperties.All),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(BorderExpandableConverter))
        ]
        public CynoLioBorder Border
        {
            get
            {
                return this.border;
            }
            set
            {
                // A null assignment is ignored; otherwise the values are copied into the existing
                // border, so callers holding the old reference still see the current border.
                if (value != null)
                {
                    this.border.Assign(value);
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Found by name through the component model's ShouldSerialize and Reset convention: this
        /// decides whether designers persist Border, and ResetBorder is what a property grid's
        /// Reset calls.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return GaugeHelper.ShouldSerialize(this.border);
        }
        /// <summary>
        /// Reset clears only CommonBorderName; the other border settings are left as they are.
        /// </summary>
        protected void ResetBorder()
        {
            this.border.CommonBorderName = string.Empty;
        }


        [
        C1Category("Appearance"),
        C1Description("CynoLioRange.Filling", "Adjusts the interior filling of this CynoLioRange."),
        RefreshProperties(RefreshProperties.All),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(FillingExpandableConverter))
        ]
        public CynoLioFilling Filling
        {
            get
            {
                return this.filling;
            }
            set
            {
                // Same null-ignoring copy-in behaviour as the Border setter.
                if (value != null)
                {
                    this.filling.Assign(value);
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Designer persistence test for Filling, with the same rule as ShouldSerializeBorder.
        /// </summary>
        protected bool ShouldSerializeFilling()
        {
            return GaugeHelper.ShouldSerialize(this.filling);
        }
        /// <summary>
        /// Clears only CommonFillingName.
        /// </summary>
        protected void ResetFilling()
        {
            this.filling.CommonFillingName = string.Empty;
        }

        [
        C1Category("Appearance"),
        C1Description("CynoLioRange.Gradient", "Encapsulates properties of a color gradient."),
        RefreshProperties(RefreshProperties.All),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(GradientExpandableConverter))
        ]
        public CynoLioGradient Gradient
        {
            get
            {
                return this.gradient;
            }
            set
            {
                // Same null-ignoring copy-in behaviour as the Border setter.
                if (value != null)
                {
                    this.gradient.Assign(value);
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Designer persistence test for Gradient, with the same rule as ShouldSerializeBorder.
        /// </summary>
        protected bool ShouldSerializeGradient()
        {
            return GaugeHelper.ShouldSerialize(this.gradient);
        }
        /// <summary>
        /// Clears only CommonGradientName.
        /// </summary>
        protected void ResetGradient()
        {
            this.gradient.CommonGradientName = string.Empty;
        }
        #endregion

        #region CynoLioMultivalueDecorator abstract members overriden
        /// <summary>
        /// Size of atanTable and of colorScaleRange. Each octant is sampled in 450 equal steps of
        /// tangent, not of angle, because the octant painters turn a pixel into an index by
        /// truncating tangent times 450.
        /// </summary>
        const int defaultRangeTableSize = 450;
        /// <summary>
        /// In each octant painter the one box edge whose coordinate later becomes a divisor is
        /// pushed strictly past the centre by this margin, so the tangent index never divides by
        /// zero; the other edge only has to be on or past the centre.
        /// </summary>
        const float epsilon = 0.0001f;
        private CynoLioBorder border;
        private CynoLioFilling filling;
        private CynoLioGradient gradient;
        private CynoLioRangeAntiAliasing antiAliasing;
        /// <summary>
        /// Falloff mode from the most recent GetValueColors call; the per-pixel painters read it to
        /// choose between a flat stop colour and Blend.
        /// </summary>
        private CynoLioValueColorFalloff valueColorFalloff;
        private double width = 12.0, width2 = double.NaN;
        private bool adjustAngle;
        /// <summary>
        /// Geometry of the radial band being painted, in radians and pixels (supersampled pixels
        /// when anti-aliasing): the inner radius at angle a is innerRadius + innerRadiusSlope * (a
        /// - rangeStartAngle), and the outer radius is formed the same way.
        /// CoreRenderRadialGaugeWithValueColors sets them and SegmentTest reads them.
        /// </summary>
        private float rangeStartAngle;
        private float innerRadius;
        private float innerRadiusSlope;
        private float outerRadius;
        private float outerRadiusSlope;
        /// <summary>
        /// Gauge centre in the space being painted: Graphics coordinates, or with anti-aliasing the
        /// bitmap's space, offset by the fill rectangle and multiplied by the factor.
        /// </summary>
        private PointF ptCenter;
        /// <summary>
        /// Colour stops whose Position is an angle in radians, filled by the radial value-colour
        /// painter for SegmentTest and set back to null when it finishes. The linear painter uses a
        /// local array of the same name instead.
        /// </summary>
        private ColorStop[] clrTable;
        /// <summary>
        /// One entry per atanTable index for the octant being painted, rebuilt by SegmentTest for
        /// each octant.
        /// </summary>
        private ColorScaleRange[] colorScaleRange;
        /// <summary>
        /// True when the band's end angle is below its start angle. The angles are then swapped for
        /// the octant loop, and SegmentTest walks rays and colour stops in reverse so colours still
        /// progress in the band's own direction.
        /// </summary>
        private bool right2Left;
        /// <summary>
        /// Entry i is the angle whose tangent is (i + 0.5) / 450: entry 0 is about 0.0011 rad and
        /// entry 449 about 0.7848 rad, just under 45 degrees.
        /// </summary>
        private static float[] atanTable; // from 0 to 45 deg
        /// <summary>
        /// 45 is the largest value this decorator reports through DefaultLocation.
        /// </summary>
        internal override double DefaultLocation { get { return 45.0; } }

        #region Static constructor and fields
        /// <summary>
        /// Angles are stored as float radians to match the float arithmetic of the octant painters;
        /// q2 is one full turn.
        /// </summary>
        const float q1 = (float)(90 * Math.PI / 180); // 90 deg
        const float q45 = (float)(45 * Math.PI / 180); // 45 deg
        const float q180 = (float)Math.PI; // 180 deg
        const float q270 = (float)(270 * Math.PI / 180); // 270 deg
        const float q2 = (float)(2 * Math.PI);
        /// <summary>
        /// Gauge geometry such as StartAngle and SweepAngle is in degrees, while the trigonometry
        /// and the per-pixel code work in radians.
        /// </summary>
        const double degToRad = Math.PI / 180.0;

        // lookup table for segments
        static float[] segmentTable;

        /// <summary>
        /// A static constructor runs once, before the type is first used, so both tables are ready
        /// before any range renders and every instance reads the same copies.
        /// </summary>
        static CynoLioRange()
        {
            atanTable = new float[defaultRangeTableSize];

            for (int i = 0; i < defaultRangeTableSize; i++)
            {
                // maps from 0 to 45 deg
                atanTable[i] = (float)Math.Atan((i + 0.5) / (double)defaultRangeTableSize);
            }
            // Nine boundaries at multiples of 45 degrees from 0 to a full turn; entries segment
            // and segment + 1 bound octant segment, so entry 8 supplies the upper edge of octant
            // 7.
            segmentTable = new float[9];
            segmentTable[0] = 0;
            segmentTable[1] = q45;
            segmentTable[2] = q1;
            segmentTable[3] = (float)(3 * Math.PI / 4);
            segmentTable[4] = q180;
            segmentTable[5] = (float)(5 * Math.PI / 4);
            segmentTable[6] = q270;
            segmentTable[7] = (float)(7 * Math.PI / 4);
            segmentTable[8] = q2;
        }
        #endregion

        /// <summary>
        /// Clipping is set up before and completed after rendering, so either renderer draws inside
        /// the owner's clip. An owner that is neither a radial nor a linear gauge draws nothing,
        /// but still passes through both clip calls.
        /// </summary>
        internal override void Draw(Graphics g, bool shadow)
        {
            GaugeContainer container = this.Owner.GaugeContainer;

            container.ApplyClipOperations(g, this.Owner, null, this.Clippings);

            CynoLioHitRegion newInfo = null;

            if (this.Owner is C1RadialGauge)
                CoreRenderInRadialGauge(g, (CynoLioGeometryRadial)this.Owner.InternalState, shadow, ref newInfo);
            else if (this.Owner is C1LinearGauge)
                CoreRenderInLinearGauge(g, (CynoLioGeometryLinear)this.Owner.InternalState, shadow, ref newInfo);

            // A renderer only creates newInfo for a non-shadow pass on an enabled range. The
            // region is cut to the active clip, so the hit area does not extend past what was
            // drawn, and then added to the container's hot-spot list.
            if (newInfo != null)
            {
                newInfo.IntersectMask(g.Clip);
                container.HotSpotList.Add(newInfo);
            }

            container.CompleteClipping(g);
        }


        #region Linear gauge
        private void CoreRenderInLinearGauge(
            Graphics g, CynoLioGeometryLinear lgm, bool shadow
            , ref CynoLioHitRegion newInfo
            )
        {
            double startValue, endValue, startLimit, endLimit;

            // Nothing is drawn when the bound values cannot be obtained, when the band has zero
            // length, or when the two limits coincide.
            if (!HandleMultivalueBinding(out startValue, out endValue, out startLimit, out endLimit))
                return;
            if (startValue == endValue || startLimit == endLimit)
                return;

            double startLocation, endLocation;
            // startLocation and endLocation are treated below as the cross-axis positions at
            // startLimit and endLimit.
            GetLocation(out startLocation, out endLocation, lgm.ScaleFactor);

            double startWidth = this.Width;
            double endWidth = this.Width2;
            // A NaN Width2 means a band of constant width.
            if (double.IsNaN(endWidth))
                endWidth = startWidth;

            // Linear widths scale by PixelFactor, while the radial renderer uses ScaleFactor.
            startWidth *= lgm.PixelFactor;
            endWidth *= lgm.PixelFactor;

            {
                // Location and width are interpolated between their values at the limits to the
                // actual start and end values. yy and dAdd are captured first, and the end is
                // computed while startLocation still holds the limit position. Example: locations
                // 0 and 20, widths 10 and 30, a range covering the second and third quarters of
                // the limits: location 5 to 15, width 15 to 25.
                double tScale = Owner.GetRelativeValue(endValue, startLimit, endLimit);
                double yy = endLocation - startLocation;
                double dAdd = endWidth - startWidth;
                endLocation = yy * tScale + startLocation;
                endWidth = dAdd * tScale + startWidth;

                tScale = Owner.GetRelativeValue(startValue, startLimit, endLimit);
                startLocation = startLocation + yy * tScale;
                startWidth = startWidth + dAdd * tScale;
            }

            // make the value scaled to 0..1 range
            startValue = Owner.GetRelativeValue(startValue);
            // From here startValue and endValue are fractions of the whole axis, no longer of the
            // limit span.
            endValue = Owner.GetRelativeValue(endValue);

            // valuePosition is the pixel where the band starts along the axis and valueLength its
            // signed length, negative when the end value lies below the start value. Example:
            // AxisStart 50, AxisLength 200, fractions 0.25 and 0.75 give position 100 and length
            // 100.
            double valuePosition = lgm.AxisStart;
            double valueLength = lgm.AxisLength;
            valuePosition += valueLength * startValue;
            valueLength *= endValue - startValue;

            // The polygon is built relative to the start location so it can be rotated about its
            // start corner; the removed margin is added back in the translation below.
            double locationMargin = startLocation;
            startLocation -= locationMargin;
            endLocation -= locationMargin;

            double deltaAngle = 0;
            double deltaScaleY = 1;
            if (this.AdjustAngle && valueLength != 0 && startLocation != endLocation)
            {
                // location between start and end values is not the same as the radial length between start value and end value.
                // we compensate the angle
                deltaScaleY = Math.Abs(
                    Math.Sqrt(valueLength * valueLength + endLocation * endLocation) / valueLength);

                // deltaScaleY is the hypotenuse divided by the run along the axis, so stretching
                // valueLength by it lets the rotated, straightened band still reach the same end
                // point. Example: run 100 and rise 100 give a factor of about 1.414 and an angle
                // of 45 degrees.
                deltaAngle = Math.Atan2(endLocation, valueLength) * (180.0 / Math.PI);

                // The sign flip for Vertical and the extra 180 degrees for InsideIn adapt the
                // angle to those axis layouts.
                if (lgm.Vertical)
                    deltaAngle = -deltaAngle;

                if (lgm.InsideIn)
                    deltaAngle += 180.0;

                // After the rotation the band is drawn straight, so the end location is set equal
                // to the start.
                endLocation = startLocation;
                valueLength *= deltaScaleY;
            }


            // For Center the location is the band's centre line. With Mirrored and Out, or with In
            // and no mirroring, the band is shifted by its full width so it ends at the location;
            // in the remaining cases it starts at the location and grows toward larger cross
            // coordinates.
            if (Alignment == CynoLioAlignment.Center)
            {
                startLocation -= startWidth * 0.5;
                endLocation -= endWidth * 0.5;
            }
            else if (lgm.Mirrored && Alignment == CynoLioAlignment.Out ||
                !lgm.Mirrored && Alignment == CynoLioAlignment.In)
            {
                startLocation -= startWidth;
                endLocation -= endWidth;
            }

            // custom alignment offset
            double addLoc = this.AlignmentOffset;
            // Mirrored gauges flip the offset's sign so that it follows the mirrored cross axis.
            if (lgm.Mirrored)
                addLoc = -addLoc;
            locationMargin += lgm.CrossOrigin + addLoc;

            // Corners in path order: start inner, end inner, end outer, start outer. On vertical
            // gauges X is the cross axis and Y runs along the value axis; horizontal gauges swap
            // the two.
            PointF[] points = new PointF[4];

            double offsetV;
            double offsetL;

            if (lgm.Vertical)
            {
                points[0].X = (float)startLocation;
                points[0].Y = 0;
                points[1].X = (float)endLocation;
                points[1].Y = (float)valueLength;
                points[2].X = (float)(endLocation + endWidth);
                points[2].Y = points[1].Y;
                points[3].X = (float)(startLocation + startWidth);
                points[3].Y = points[0].Y;

                // Despite their names, offsetV is the X translation and offsetL the Y translation;
                // on vertical gauges X receives the cross margin and Y the value position.
                offsetV = locationMargin;
                offsetL = valuePosition;
            }
            else
            {
                points[0].X = 0;
                points[0].Y = (float)startLocation;
                points[1].X = (float)valueLength;
                points[1].Y = (float)endLocation;
                points[2].X = points[1].X;
                points[2].Y = (float)(endLocation + endWidth);
                points[3].X = points[0].X;
                points[3].Y = (float)(startLocation + startWidth);

                offsetV = valuePosition;
                offsetL = locationMargin;
            }

            // The shadow reuses the same polygon, moved by the shadow offsets before the rotation.
            if (shadow)
            {
                offsetV += Shadow.OffsetXInternal;
                offsetL += Shadow.OffsetYInternal;
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);

            // With GDI+'s default prepend order, the rotation acts on the polygon first, around
            // its own origin, and the translation then moves it into place.
            g.TranslateTransform((float)offsetV, (float)offsetL);
            g.RotateTransform((float)deltaAngle);

            if (shadow)
            {
                SolidBrush brush = new SolidBrush(Shadow.ColorInternal);
                g.FillPath(brush, path);
                brush.Dispose();
            }
            else
            {
                // Per-value colouring is used only for a solid-colour filling; other brush types
                // go straight to Filling.GetBrush.
                List<CynoLioValueColor> items = null;

                if (
                    this.Filling.BrushType == CynoLioBrushType.SolidColor
                    )
                {
                    ValueColorCollection c;
                    // The falloff is kept in a field because the per-pixel painters read it from
                    // there rather than as an argument.
                    this.valueColorFalloff = this.GetValueColors(out c);
                    items = c.GetSortedList(this);
                }

                // Bounding box of the polygon in its local, unrotated coordinates; it serves as
                // the brush rectangle and as the painting area for value colours.
                float minX = Math.Min(Math.Min(points[0].X, points[1].X), Math.Min(points[2].X, points[3].X));
                float minY = Math.Min(Math.Min(points[0].Y, points[1].Y), Math.Min(points[2].Y, points[3].Y));
                float maxX = Math.Max(Math.Max(points[0].X, points[1].X), Math.Max(points[2].X, points[3].X));
                float maxY = Math.Max(Math.Max(points[0].Y, points[1].Y), Math.Max(points[2].Y, points[3].Y));

                // The value-colour painter draws while this method's translation and rotation are
                // still active, so it works entirely in the polygon's local coordinates.
                if (items != null && items.Count > 0)
                    this.CoreRenderLinearGaugeWithValueColors(g, lgm, items, valuePosition, deltaScaleY, valueLength, startLocation, endLocation, startWidth, endWidth, new RectangleF(minX, minY, maxX - minX, maxY - minY));
                else
                {
                    ElementBounds fillingRc = new ElementBounds(
                        minX, minY, maxX - minX, maxY - minY);

                    Brush tempBrush = this.Filling.GetBrush(fillingRc);
                    if (tempBrush != null)
                    {
                        g.FillPath(tempBrush, path);
                        tempBrush.Dispose();
                    }
                }

                // The border is stroked after the fill, so its pen covers the edge of the fill; a
                // null pen means no border is drawn.
                Pen pen = this.Border.GetPen(lgm.PixelFactor);
                if (pen != null)
                {
                    g.DrawPath(pen, path);
                    pen.Dispose();
                }

                // A Region built from the path does not pick up the Graphics transform, so a
                // matrix with the same translation and rotation is applied to it to place the hit
                // area in the coordinates in use before this method's transforms.
                if (this.IsEnabled())
                {
                    Matrix matrix = new Matrix();
                    matrix.Translate((float)offsetV, (float)offsetL);
                    matrix.Rotate((float)deltaAngle);
                    Region rgn = new Region(path);
                    rgn.Transform(matrix);
                    matrix.Dispose();

                    newInfo = new CynoLioHitRegion(this);
                    newInfo.Add(rgn);
                    rgn.Dispose();
                }
            }
            // ResetTransform returns the Graphics to identity, not to the transform it held on
            // entry.
            g.ResetTransform();
            path.Dispose();
        }


        /// <summary>
        /// Renders gauge range with scale-colored filling in linear gauge.
        /// </summary>
        private void CoreRenderLinearGaugeWithValueColors(
            Graphics g, CynoLioGeometryLinear lgm, List<CynoLioValueColor> items, double valuePosition
            , double deltaScaleY, double valueLength
            , double startLocation, double endLocation, double startWidth, double endWidth
            , RectangleF rcFill)
        {
            // The fill rectangle grows by one pixel on every side; with anti-aliasing it also sets
            // the bitmap size and the destination rectangle of the final DrawImage.
            rcFill.Inflate(1, 1);

            #region Coordinates
            // Painting positions along the value axis start at 0 at the band's start, and a stop
            // at fraction r sits at r * colorScale + colorOffset. Example: AxisStart 50,
            // valuePosition 100, AxisLength 200 and no tilt give offset -50 and scale 200, so r =
            // 0.5 lands at 50, which is 50 pixels into the band.
            double valueStart = 0;
            double colorOffset = (lgm.AxisStart - valuePosition) * deltaScaleY;
            double colorScale = lgm.AxisLength * deltaScaleY;

            // Each length grows by half a pixel in the direction it already points; zero stays
            // zero because Math.Sign(0) is 0.
            valueLength += Math.Sign(valueLength) * 0.5;
            colorScale += Math.Sign(colorScale) * 0.5;
            startWidth += Math.Sign(startWidth) * 0.5;
            endWidth += Math.Sign(endWidth) * 0.5;
            #endregion

            #region Control bitmap setup
            Bitmap bmp = null;
            Graphics g2 = g;

            // With anti-aliasing the band is painted into a bitmap 2 or 4 times larger than rcFill
            // and drawn back down at the end: every coordinate is first moved so rcFill's corner
            // becomes the origin and then multiplied by the factor.
            if (this.AntiAliasing != CynoLioRangeAntiAliasing.None)
            {
                float factor
                    = this.AntiAliasing == CynoLioRangeAntiAliasing.LowQuality
                    ? 2 : 4;

                // Which rectangle coordinate is subtracted follows the axes: on vertical gauges
                // the value axis is Y and the cross axis X.
                if (lgm.Vertical)
                {
                    valueStart -= rcFill.Y;
                    colorOffset -= rcFill.Y;
                    startLocation -= rcFill.X;
                    endLocation -= rcFill.X;
                }
                else
                {
                    valueStart -= rcFill.X;
                    colorOffset -= rcFill.X;
                    startLocation -= rcFill.Y;
                    endLocation -= rcFill.Y;
                }

                valueStart *= factor;
                valueLength *= factor;
                colorOffset *= factor;
                colorScale *= factor;
                startWidth *= factor;
                startLocation *= factor;
                endWidth *= factor;
                endLocation *= factor;

                // The size is rounded to the nearest whole pixel; a 40.3 by 10 rectangle at factor
                // 4 gives a 161 by 40 bitmap with premultiplied 32-bit pixels.
                bmp = new Bitmap(
                    (int)(rcFill.Width * factor + .5f),
                    (int)(rcFill.Height * factor + .5f),
                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                bmp.SetResolution(g.DpiX, g.DpiY);

                g2 = Graphics.FromImage(bmp);
            }
            #endregion

            #region Control colors
            // Stops converted to painting positions, in the order GetSortedList returns them. The
            // scans below only step forward through this table, so it has to be ordered in the
            // direction each scan walks.
            ColorStop[] clrTable = new ColorStop[items.Count];
            for (int index = 0; index < items.Count; index++)
            {
                CynoLioValueColor item = items[index];

                float x = (float)(Owner.GetRelativeValue(item.Value) * colorScale + colorOffset);
                clrTable[index] = new ColorStop(item.Color, x);
            }
            #endregion

            #region Paint
            // From here startWidth and endWidth hold outer edge positions rather than widths.
            startWidth += startLocation;
            endWidth += endLocation;

            float valueFrom = (float)valueStart;
            float valueTo = (float)(valueStart + valueLength);
            // The edges are biased by 0.5 so the later int casts round non-negative positions to
            // the nearest pixel.
            float innerStart = (float)(startLocation + 0.5);
            float outerStart = (float)(startWidth + 0.5);

            // k1 and k2 are the inner and outer edge slopes per pixel along the value axis; a zero
            // length leaves them 0. Example: startLocation 0, endLocation 10 and valueLength 100
            // give k1 = 0.1, so the inner edge moves one pixel across for every 10 along.
            float k1 = 0;
            float k2 = 0;
            if (valueLength != 0)
            {
                k1 = (float)((endLocation - startLocation) / valueLength);
                k2 = (float)((endWidth - startWidth) / valueLength);
            }

            // clrIndex counts the stops already consumed; curPoint is the stop at or before the
            // current position and foundPoint the next one. Both start at stop 0, so positions
            // before the first stop take its colour unblended.
            int clrIndex = 0;
            int clrLength = clrTable.Length;
            ColorStop curPoint, foundPoint;
            curPoint = foundPoint = clrTable[0];

            CynoLioValueColorFalloff calcFalloff = this.valueColorFalloff;

            float positionX = 0;

            {
                #region Vertical
                if (lgm.Vertical)
                {
                    // Positive length: rows are scanned top to bottom. The branch below handles a
                    // negative length bottom to top, with the comparisons reversed.
                    if (valueLength > 0)
                    {
                        // Pixel box for the band: across, from the smaller inner edge to the
                        // larger outer edge; along, from start to end, each padded by about half a
                        // pixel.
                        int minX = (int)(Math.Min(startLocation, endLocation) - 0.5);
                        int maxX = (int)(Math.Max(startWidth, endWidth) + 1.0);
                        int minY = (int)(valueStart - 0.5);
                        int maxY = (int)(valueStart + valueLength + 0.5);
                        int sizeX = maxX - minX;
                        int sizeY = maxY - minY;
                        if (sizeX > 0 && sizeY > 0)
                        {
                            // One int per pixel in row-major order with sizeX per row; pixels
                            // outside the band keep 0 and are passed to FillRectangle as they are.
                            int[] points = new int[sizeX * sizeY];
                            int rowOffset = 0;
                            innerStart -= minX;
                            outerStart -= minX;
                            for (int i = 0; i < sizeY; i++)
                            {
                                float iRad = minY + i;
                                if (iRad >= valueFrom && iRad <= valueTo)
                                {
                                    // The scan advances through the stops while the row has
                                    // reached the next one. positionX becomes the reciprocal of
                                    // the gap between the bracketing stops, or 0 when the gap is
                                    // zero or the last stop is passed; for example stops at 0 and
                                    // 50 give 0.02, so row 20 passes 0.4 to Blend.
                                    if (clrIndex < clrLength && iRad >= foundPoint.Position)
                                    {
                                        do
                                        {
                                            clrIndex++;
                                            curPoint = foundPoint;
                                            if (clrIndex >= clrLength)
                                                break;
                                            foundPoint = clrTable[clrIndex];
                                        } while (iRad >= foundPoint.Position);
                                        positionX = (float)(foundPoint.Position - curPoint.Position);
                                        if (positionX != 0)
                                            positionX = 1 / positionX;
                                    }
                                    int clr;
                                    // A flat colour is used when falloff is None or no further
                                    // stop exists; otherwise Blend gets the fraction of the way
                                    // from curPoint to foundPoint.
                                    if (calcFalloff == CynoLioValueColorFalloff.None || positionX == 0)
                                        clr = curPoint.Color;
                                    else
                                        clr = curPoint.Blend((iRad - curPoint.Position) * positionX, foundPoint, calcFalloff);

                                    // iRad is measured from the band start so the edge slopes
                                    // apply from there.
                                    iRad -= valueFrom;

                                    // x1 and x2 are array indexes inside the current row: pixels
                                    // from the inner edge up to, but not including, the outer edge
                                    // get the colour.
                                    int x1 = (int)(iRad * k1 + innerStart) + rowOffset;
                                    int x2 = (int)(iRad * k2 + outerStart) + rowOffset;
                                    while (x1 < x2)
                                        points[x1++] = clr;
                                }
                                rowOffset += sizeX;
                            }
                            // FillRectangle places the pixel block with its top-left corner at
                            // minX, minY on g2, which is the supersampling bitmap when
                            // anti-aliasing is on.
                            GaugeHelper.FillRectangle(g2, points, minX, minY, sizeX, sizeY);
                        }
                    }
                    else
                    {
                        // Negative length: the box runs from the end back to the start, and rows
                        // are visited from the bottom up so the stop scan still moves away from
                        // the band start.
                        int minX = (int)(Math.Min(startLocation, endLocation) - 0.5);
                        int maxX = (int)(Math.Max(startWidth, endWidth) + 1.0);
                        int minY = (int)(valueStart + valueLength - 0.5);
                        int maxY = (int)(valueStart + 0.5);
                        int sizeX = maxX - minX;
                        int sizeY = maxY - minY;
                        if (sizeX > 0 && sizeY > 0)
                        {
                            int[] points = new int[sizeX * sizeY];
                            // rowOffset starts one row past the end and is decremented before each
                            // use, so it always points at row i.
                            int rowOffset = sizeY * sizeX;
                            innerStart -= minX;
                            outerStart -= minX;
                            for (int i = sizeY - 1; i >= 0; i--)
                            {
                                float iRad = minY + i;
                                rowOffset -= sizeX;
                                // valueTo lies below valueFrom here, so the band test is reversed.
                                if (iRad >= valueTo && iRad <= valueFrom)
                                {
                                    if (clrIndex < clrLength && iRad <= foundPoint.Position)
                                    {
                                        do
                                        {
                                            clrIndex++;
                                            curPoint = foundPoint;
                                            if (clrIndex >= clrLength)
                                                break;
                                            foundPoint = clrTable[clrIndex];
                                        } while (iRad <= foundPoint.Position);
                                        positionX = (float)(foundPoint.Position - curPoint.Position);
                                        if (positionX != 0)
                                            positionX = 1 / positionX;
                                    }
                                    int clr;
                                    if (calcFalloff == CynoLioValueColorFalloff.None || positionX == 0)
                                        clr = curPoint.Color;
                                    else
                                        clr = curPoint.Blend((iRad - curPoint.Position) * positionX, foundPoint, calcFalloff);

                                    // iRad - valueFrom is negative here, and the negative
                                    // valueLength gave k1 and k2 the opposite sign, so their
                                    // products move the edges the right way.
                                    iRad -= valueFrom;

                                    int x1 = (int)(iRad * k1 + innerStart) + rowOffset;
                                    int x2 = (int)(iRad * k2 + outerStart) + rowOffset;
                                    while (x1 < x2)
                                        points[x1++] = clr;
                                }
                            }
                            GaugeHelper.FillRectangle(g2, points, minX, minY, sizeX, sizeY);
                        }
                    }
                }
                #endregion
                #region Horizontal
                else
                {
                    // Horizontal gauges scan columns instead of rows, and the cross direction is
                    // Y, so each column is filled by stepping through the array in strides of
                    // sizeX.
                    if (valueLength > 0)
                    {
                        int minX = (int)(valueStart - 0.5);
                        int maxX = (int)(valueStart + valueLength + 0.5);
                        int minY = (int)(Math.Min(startLocation, endLocation) - 0.5);
                        int maxY = (int)(Math.Max(startWidth, endWidth) + 1.0);
                        int sizeX = maxX - minX;
                        int sizeY = maxY - minY;
                        if (sizeX > 0 && sizeY > 0)
                        {
                            int[] points = new int[sizeX * sizeY];
                            innerStart -= minY;
                            outerStart -= minY;
                            for (int i = 0; i < sizeX; i++)
                            {
                                float iRad = minX + i;
                                if (iRad >= valueFrom && iRad <= valueTo)
                                {
                                    if (clrIndex < clrLength && iRad >= foundPoint.Position)
                                    {
                                        do
                                        {
                                            clrIndex++;
                                            curPoint = foundPoint;
                                            if (clrIndex >= clrLength)
                                                break;
                                            foundPoint = clrTable[clrIndex];
                                        } while (iRad >= foundPoint.Position);
                                        positionX = (float)(foundPoint.Position - curPoint.Position);
                                        if (positionX != 0)
                                            positionX = 1 / positionX;
                                    }
                                    int clr;
                                    if (calcFalloff == CynoLioValueColorFalloff.None || positionX == 0)
                                        clr = curPoint.Color;
                                    else
                                        clr = curPoint.Blend((iRad - curPoint.Position) * positionX, foundPoint, calcFalloff);

                                    iRad -= valueFrom;

                                    // p1 and p2 are row numbers; pos starts at row p1 in column i
                                    // and moves down one row per painted pixel.
                                    int p1 = (int)(iRad * k1 + innerStart);
                                    int p2 = (int)(iRad * k2 + outerStart);
                                    int pos = p1 * sizeX + i;
                                    while (p1 < p2)
                                    {
                                        p1++;
                                        points[pos] = clr;
                                        pos += sizeX;
                                    }
                                }
                            }
                            GaugeHelper.FillRectangle(g2, points, minX, minY, sizeX, sizeY);
                        }
                    }
                    else
                    {
                        // Negative length on a horizontal gauge: the box spans from the end back
                        // to the start, and columns run right to left with reversed comparisons.
                        int minX = (int)(valueStart + valueLength - 0.5);
                        int maxX = (int)(valueStart + 0.5);
                        int minY = (int)(Math.Min(startLocation, endLocation) - 0.5);
                        int maxY = (int)(Math.Max(startWidth, endWidth) + 1.0);
                        int sizeX = maxX - minX;
                        int sizeY = maxY - minY;
                        if (sizeX > 0 && sizeY > 0)
                        {
                            int[] points = new int[sizeX * sizeY];
                            innerStart -= minY;
                            outerStart -= minY;
                            for (int i = sizeX - 1; i >= 0; i--)
                            {
                                float iRad = minX + i;
                                if (iRad >= valueTo && iRad <= valueFrom)
                                {
                                    if (clrIndex < clrLength && iRad <= foundPoint.Position)
                                    {
                                        do
                                        {
                                            clrIndex++;
                                            curPoint = foundPoint;
                                            if (clrIndex >= clrLength)
                                                break;
                                            foundPoint = clrTable[clrIndex];
                                        } while (iRad <= foundPoint.Position);
                                        positionX = (float)(foundPoint.Position - curPoint.Position);
                                        if (positionX != 0)
                                            positionX = 1 / positionX;
                                    }
                                    int clr;
                                    if (calcFalloff == CynoLioValueColorFalloff.None || positionX == 0)
                                        clr = curPoint.Color;
                                    else
                                        clr = curPoint.Blend((iRad - curPoint.Position) * positionX, foundPoint, calcFalloff);

                                    iRad -= valueFrom;

                                    int p1 = (int)(iRad * k1 + innerStart);
                                    int p2 = (int)(iRad * k2 + outerStart);
                                    int pos = p1 * sizeX + i;
                                    while (p1 < p2)
                                    {
                                        p1++;
                                        points[pos] = clr;
                                        pos += sizeX;
                                    }
                                }
                            }
                            GaugeHelper.FillRectangle(g2, points, minX, minY, sizeX, sizeY);
                        }
                    }
                } 
                #endregion
            }

            // The bitmap's Graphics is disposed before the bitmap is drawn, then the bitmap is
            // scaled into rcFill, bilinear for LowQuality and high-quality bilinear otherwise, and
            // the previous interpolation mode is restored.
            if (bmp != null)
            {
                g2.Dispose();

                RectangleF src = new RectangleF(
                    0, 0, bmp.Width, bmp.Height);
                InterpolationMode origMode = g.InterpolationMode;
                g.InterpolationMode
                    = this.AntiAliasing == CynoLioRangeAntiAliasing.LowQuality
                    ? InterpolationMode.Bilinear
                    : InterpolationMode.HighQualityBilinear;
                g.DrawImage(bmp, rcFill, src, GraphicsUnit.Pixel);
                g.InterpolationMode = origMode;

                bmp.Dispose();
            }

            // Clears the field; this method painted from its local table of the same name.
            this.clrTable = null;
            #endregion
        }
        #endregion

        #region Radial gauge

        private void CoreRenderInRadialGauge(Graphics g, CynoLioGeometryRadial rgm, bool shadow
            , ref CynoLioHitRegion newInfo
            )
        {
            double startValue, endValue, startLimit, endLimit;

            // Same early exits as the linear renderer: no bound values, a zero-length band or
            // equal limits.
            if (!HandleMultivalueBinding(out startValue, out endValue, out startLimit, out endLimit))
                return;
            if (startValue == endValue || startLimit == endLimit)
                return;

            double startLocation, endLocation;
            GetLocation(out startLocation, out endLocation, rgm.ScaleFactor);
            double startWidth = this.Width;
            double endWidth = this.Width2;
            if (double.IsNaN(endWidth))
                endWidth = startWidth;

            // Radial widths scale by ScaleFactor, the same factor passed to GetLocation.
            startWidth *= rgm.ScaleFactor;
            endWidth *= rgm.ScaleFactor;

            {
                // Same interpolation of location and width from the limits to the actual values as
                // in the linear renderer, with the same ordering of steps.
                double tScale = Owner.GetRelativeValue(endValue, startLimit, endLimit);
                double yy = endLocation - startLocation;
                double dAdd = endWidth - startWidth;
                endLocation = yy * tScale + startLocation;
                endWidth = dAdd * tScale + startWidth;

                tScale = Owner.GetRelativeValue(startValue, startLimit, endLimit);
                startLocation = startLocation + yy * tScale;
                startWidth = startWidth + dAdd * tScale;
            }

            // Here the location is a radius. In puts the band's outer edge at it, Center straddles
            // it, and Out, the remaining case, starts the band there and grows outward.
            if (Alignment == CynoLioAlignment.In)
            {
                startLocation -= startWidth;
                endLocation -= endWidth;
            }
            else if (Alignment == CynoLioAlignment.Center)
            {
                startLocation -= startWidth * 0.5;
                endLocation -= endWidth * 0.5;
            }
            startLocation += AlignmentOffset;
            endLocation += AlignmentOffset;

            // A band reaching past the centre is cut at radius 0 and loses the overlap from its
            // width. Example: location -4 with width 10 becomes location 0 with width 6; with
            // width 3 the width drops to 0.
            if (startLocation < 0)
            {
                startWidth += startLocation;
                startLocation = 0;
                if (startWidth < 0) startWidth = 0;
            }
            if (endLocation < 0)
            {
                endWidth += endLocation;
                endLocation = 0;
                if (endWidth < 0) endWidth = 0;
            }

            startValue = Owner.GetRelativeValue(startValue);
            endValue = Owner.GetRelativeValue(endValue);
            // Angles in degrees: radialMargin is where the band starts and radialLength its signed
            // sweep. Example: StartAngle 135, SweepAngle 270 and fractions 0.2 to 0.6 give a
            // margin of 189 and a length of 108.
            double radialMargin = startValue * rgm.SweepAngle + rgm.StartAngle;
            double radialLength = (endValue - startValue) * rgm.SweepAngle;

            // Inner edge from the start angle to the end angle; the outer edge is a second arc one
            // pixel past the outer radius, reversed so the path runs once around the band.
            PointF[] points = RenderSegmentRange(rgm, radialMargin, radialLength, startLocation, endLocation);

            PointF[] points2 = null;
            // When a width is zero the band closes to a point at that end and the connecting line
            // there is skipped; when both are zero no outer arc is built and the path is only the
            // inner curve.
            bool fillStart = (startWidth > 0);
            bool fillEnd = (endWidth > 0);

            if (fillStart || fillEnd)
            {
                points2 = RenderSegmentRange(rgm, radialMargin, radialLength, startLocation + startWidth + 1, endLocation + endWidth + 1);
                Array.Reverse(points2);
            }

            GraphicsPath path = new GraphicsPath();
            // AddCurve draws a cardinal spline through the sampled points, turning them into a
            // smooth arc.
            path.AddCurve(points);
            if (fillEnd)
                path.AddLine(points[points.Length - 1], points2[0]);
            if (points2 != null)
                path.AddCurve(points2);
            if (fillStart)
                path.AddLine(points2[points2.Length - 1], points[0]);

            if (shadow)
            {
                SolidBrush brush = new SolidBrush(Shadow.ColorInternal);
                // The shadow's offset is applied through a temporary translation that is reset
                // right after the fill.
                g.TranslateTransform((float)Shadow.OffsetXInternal, (float)Shadow.OffsetYInternal);
                g.FillPath(brush, path);
                g.ResetTransform();
                brush.Dispose();
            }
            else
            {
                List<CynoLioValueColor> items = null;
                Pen pen;
                if (
                    this.Filling.BrushType == CynoLioBrushType.SolidColor
                    )
                {
                    ValueColorCollection c;
                    this.valueColorFalloff = this.GetValueColors(out c);
                    items = c.GetSortedList(this);
                }

                if (items != null && items.Count > 0)
                {
                    // No transform is active here, so the path bounds are already in Graphics
                    // coordinates and mark the area the per-pixel painter covers.
                    this.CoreRenderRadialGaugeWithValueColors(g, rgm, items, radialMargin, radialLength, startLocation, endLocation, startWidth, endWidth, path.GetBounds());
                }
                else
                {
                    // The brush rectangle is the square around the gauge centre with the band's
                    // largest outer radius, so gradients follow the whole circle rather than the
                    // band's own bounds. Example: centre (100, 100) and outer radius 60 give a
                    // square at 40, 40 with side 120.
                    ElementBounds drcGauge = new ElementBounds();
                    double radius = Math.Max(startLocation + startWidth, endLocation + endWidth);
                    drcGauge.X = rgm.CenterX - radius;
                    drcGauge.Y = rgm.CenterY - radius;
                    drcGauge.Width = drcGauge.Height = radius + radius;

                    Brush tempBrush = this.Filling.GetBrush(drcGauge);
                    if (tempBrush != null)
                    {
                        g.FillPath(tempBrush, path);
                        tempBrush.Dispose();
                    }
                }

                pen = this.Border.GetPen(rgm.ScaleFactor);
                if (pen != null)
                {
                    g.DrawPath(pen, path);
                    pen.Dispose();
                }

                // The region is built straight from the path, which is already in place because no
                // transform is active.
                if (this.IsEnabled())
                {
                    Region rgn = new Region(path);
                    newInfo = new CynoLioHitRegion(this);
                    newInfo.Add(rgn);
                    rgn.Dispose();
                }
            }
            path.Dispose();
        }

        /// <summary>
        /// Renders gauge range with scale-colored filling in radial gauge.
        /// </summary>
        private void CoreRenderRadialGaugeWithValueColors(
            Graphics g, CynoLioGeometryRadial rgm, List<CynoLioValueColor> items
            , double radialMargin, double radialLength
            , double startLocation, double endLocation, double startWidth, double endWidth
            , RectangleF rcFill)
        {
            rcFill.Inflate(1, 1);

            #region Coordinates
            // Stops are placed by angle in radians: fraction r lands at StartAngle + r *
            // SweepAngle, which is where the band is drawn for that value.
            double colorOffset = rgm.StartAngle * degToRad;
            double colorScale = rgm.SweepAngle * degToRad;

            // Widths grow by half a pixel away from zero, as in the linear painter.
            startWidth += Math.Sign(startWidth) * 0.5;
            endWidth += Math.Sign(endWidth) * 0.5;
            #endregion

            #region Control bitmap setup
            Bitmap bmp = null;
            Graphics g2 = g;

            // Without anti-aliasing the octant painters work in Graphics coordinates. With it, the
            // radii and the centre are moved into the bitmap's space and multiplied by 2 or 4;
            // angles need no scaling.
            if (this.AntiAliasing == CynoLioRangeAntiAliasing.None)
            {
                this.ptCenter = new PointF(
                    (float)rgm.CenterX, (float)rgm.CenterY);
            }
            else
            {
                float factor
                    = this.AntiAliasing == CynoLioRangeAntiAliasing.LowQuality
                    ? 2 : 4;

                startWidth *= factor;
                startLocation *= factor;
                endWidth *= factor;
                endLocation *= factor;

                this.ptCenter = new PointF(
                    ((float)rgm.CenterX - rcFill.X) * factor,
                    ((float)rgm.CenterY - rcFill.Y) * factor);

                bmp = new Bitmap(
                    (int)(rcFill.Width * factor + .5f),
                    (int)(rcFill.Height * factor + .5f),
                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                bmp.SetResolution(g.DpiX, g.DpiY);

                g2 = Graphics.FromImage(bmp);
            }
            #endregion

            #region Control colors
            // Kept in the field because SegmentTest reads it; it is set back to null at the end of
            // this method.
            this.clrTable = new ColorStop[items.Count];
            for (int index = 0; index < items.Count; index++)
            {
                CynoLioValueColor item = items[index];

                float x = (float)(Owner.GetRelativeValue(item.Value)
                    * colorScale + colorOffset);
                this.clrTable[index] = new ColorStop(item.Color, x);
            }
            #endregion

            #region Paint
            // A fresh table for this call; SegmentTest overwrites all of it for each octant.
            this.colorScaleRange = new ColorScaleRange[defaultRangeTableSize];

            // From here the width variables hold outer radii.
            startWidth += startLocation;
            endWidth += endLocation;

            float angleFrom = (float)(radialMargin * degToRad);
            float angleTo = (float)((radialMargin + radialLength) * degToRad);

            // rangeStartAngle is taken before the swap below, so the slopes stay right for a
            // reversed band, where the sweep and the slopes change sign together. Example: inner
            // radius 50 at the start and 70 after a 1 rad sweep gives slope 20, so halfway the
            // inner radius is 60.
            this.rangeStartAngle = angleFrom;
            this.innerRadius = (float)startLocation;
            this.outerRadius = (float)startWidth;
            this.innerRadiusSlope = 0;
            this.outerRadiusSlope = 0;

            float sweep = angleTo - angleFrom;
            if (sweep != 0)
            {
                this.innerRadiusSlope = (float)(endLocation - startLocation) / sweep;
                this.outerRadiusSlope = (float)(endWidth - startWidth) / sweep;
            }

            // A reversed band is swapped so the octant loop always runs upward, and right2Left
            // records the original direction for SegmentTest.
            if (angleFrom < angleTo)
            {
                this.right2Left = false;
            }
            else
            {
                this.right2Left = true;

                float l1 = angleFrom;
                angleFrom = angleTo;
                angleTo = l1;
            }

            // Octant numbers count 45-degree steps from angle 0 and may be negative or above 7.
            // The correction turns truncation into floor: for -0.1 rad the cast gives 0 but the
            // remainder is negative, so the octant becomes -1.
            int firstSegment = (int)(angleFrom / q45);
            int lastSegment = (int)(angleTo / q45);
            if (angleFrom - q45 * firstSegment < 0)
                firstSegment--;
            if (angleTo - q45 * lastSegment < 0)
                lastSegment--;

            // turnOffset carries the whole turns and segment the octant within a turn. Example:
            // octant -1 gives -1 / 8 = 0 and -1 % 8 = -1, which is corrected to segment 7 with
            // turnOffset -2π.
            int segment = firstSegment / 8;
            float turnOffset = q2 * segment;
            segment = firstSegment % 8;
            if (segment < 0)
            {
                turnOffset -= q2;
                segment += 8;
            }

            // Each octant is clipped to the band's angle range and painted by the renderer for its
            // position in the turn; after octant 7 the offset moves on by a full turn.
            for (int iquart = firstSegment; iquart <= lastSegment; iquart++)
            {
                float segmentStart = segmentTable[segment] + turnOffset;
                float segmentEnd = segmentTable[segment + 1] + turnOffset;

                if (segmentStart < angleFrom)
                    segmentStart = angleFrom;
                if (segmentEnd > angleTo)
                    segmentEnd = angleTo;

                switch (segment)
                {
                    case 0: RenderSegment0InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 1: RenderSegment1InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 2: RenderSegment2InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 3: RenderSegment3InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 4: RenderSegment4InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 5: RenderSegment5InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 6: RenderSegment6InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                    case 7: RenderSegment7InRadialGauge(g2, turnOffset, segmentStart, segmentEnd); break;
                }

                segment++;

                if (segment == 8)
                {
                    turnOffset += q2;
                    segment = 0;
                }
            }

            // Same downscaled blit and interpolation restore as the linear painter.
            if (bmp != null)
            {
                g2.Dispose();

                RectangleF src = new RectangleF(
                    0, 0, bmp.Width, bmp.Height);
                InterpolationMode origMode = g.InterpolationMode;
                g.InterpolationMode
                    = this.AntiAliasing == CynoLioRangeAntiAliasing.LowQuality
                    ? InterpolationMode.Bilinear
                    : InterpolationMode.HighQualityBilinear;
                g.DrawImage(bmp, rcFill, src, GraphicsUnit.Pixel);
                g.InterpolationMode = origMode;

                bmp.Dispose();
            }

            // Both shared tables are released here, so SegmentTest and the octant painters can
            // only run inside this method.
            clrTable = null;
            colorScaleRange = null;
            #endregion
        }

        #region Scale-colored radial gauge rendering helpers
        /// <summary>
        /// Per-ray entry: the squared inner and outer radius, so pixels can be tested on x*x + y*y
        /// without a square root, and the colour of that ray.
        /// </summary>
        private struct ColorScaleRange
        {
            internal float point1;
            internal float point2;
            internal int color;
            /// <summary>
            /// Bounds of -1 cannot contain any squared distance, which is never negative, so a
            /// cleared entry paints nothing.
            /// </summary>
            internal void Clear()
            {
                this.point1 = -1;
                this.point2 = -1;
                this.color = 0;
            }
        }

        /// <summary>
        /// Fills colorScaleRange for one octant and reports whether any ray falls inside
        /// [rangleMin, rangleMax]. With fromStart true ray i has angle baseAngle + atanTable[i];
        /// otherwise baseAngle - atanTable[449 - i]. In both cases the angle grows with i.
        /// minRadius and maxRadius come from the first and last rays inside the range, which bound
        /// the octant's radii because both edges change linearly with angle.
        /// </summary>
        private bool SegmentTest(bool fromStart, float baseAngle, float rangleMin, float rangleMax, out float minRadius, out float maxRadius)
        {
            float firstInner = 0, lastInner = 0, firstOuter = 0, lastOuter = 0;

            int index = 0;
            int count = this.clrTable.Length;
            ColorStop curPoint = this.clrTable[0];
            ColorStop foundPoint = curPoint;
            ColorScaleRange range = new ColorScaleRange();
            float positionX = 0;
            bool reverse = this.right2Left;
            bool result = false;
            int start;
            int step;

            // For right-to-left bands the rays are visited from the last index down, so the colour
            // stops, which the scan consumes in order, are met in the band's own direction.
            if (!reverse)
            {// left 2 right
                start = 0;
                step = 1;
            }
            else
            {// right 2 left
                start = defaultRangeTableSize - 1;
                step = -1;
            }

            CynoLioValueColorFalloff calcFalloff = this.valueColorFalloff;

            while (start >= 0 && start < defaultRangeTableSize)
            {
                float angle = fromStart
                    ? baseAngle + atanTable[start]
                    : baseAngle - atanTable[(defaultRangeTableSize - 1) - start];

                // Rays outside the octant's clipped range get a cleared entry, so pixels there
                // stay unpainted.
                if (angle < rangleMin || angle > rangleMax)
                {
                    range.Clear();
                }
                else
                {
                    // Same stop-advancing scan as the linear painter, with the comparison flipped
                    // for right-to-left bands; it restarts at stop 0 on every call.
                    if (index < count)
                    {
                        if (!reverse)
                        {
                            if (angle >= foundPoint.Position)
                            {
                                do
                                {
                                    index++;
                                    curPoint = foundPoint;
                                    if (index >= count)
                                        break;
                                    foundPoint = clrTable[index];

                                } while (angle >= foundPoint.Position);
                                positionX = (float)(foundPoint.Position - curPoint.Position);
                                if (positionX != 0)
                                    positionX = 1 / positionX;
                            }
                        }
                        else
                        {
                            if (angle <= foundPoint.Position)
                            {
                                do
                                {
                                    index++;
                                    curPoint = foundPoint;
                                    if (index >= count)
                                        break;
                                    foundPoint = clrTable[index];

                                } while (angle <= foundPoint.Position);
                                positionX = (float)(foundPoint.Position - curPoint.Position);
                                if (positionX != 0)
                                    positionX = 1 / positionX;
                            }
                        }
                    }

                    if (calcFalloff == CynoLioValueColorFalloff.None || positionX == 0)
                        range.color = curPoint.Color;
                    else
                        range.color = curPoint.Blend((angle - curPoint.Position) * positionX, foundPoint, calcFalloff);

                    // Radii are taken from the angle measured from the band's start, using the
                    // slopes set by the caller.
                    angle -= this.rangeStartAngle;

                    float inner = this.innerRadiusSlope * angle + this.innerRadius;
                    float outer = this.outerRadiusSlope * angle + this.outerRadius;

                    // Stored squared so the octant painters can compare them directly with x*x +
                    // y*y.
                    range.point1 = inner * inner;
                    range.point2 = outer * outer;

                    if (!result)
                    {
                        result = true;

                        firstInner = inner;
                        firstOuter = outer;
                    }
                    lastInner = inner;
                    lastOuter = outer;
                }
                // Every index is written, cleared or filled, so nothing is left over from the
                // previous octant.
                this.colorScaleRange[start] = range;

                start += step;
            }
            minRadius = lastInner < firstInner ? lastInner : firstInner;
            maxRadius = firstOuter > lastOuter ? firstOuter : lastOuter;

            return result;
        }

        /// <summary>
        /// Octant 0, from 0 to 45 degrees, where 0 &lt;= y &lt;= x relative to the centre, so the
        /// tangent index is y * 450 / x. The pixel box comes from the octant's corners at minRadius
        /// and maxRadius. Each pixel takes its ray's colour when its squared distance lies between
        /// that ray's squared radii.
        /// </summary>
        private void RenderSegment0InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(true, turnOffset, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            // Example: centre (100, 100), angles 0 to π/4 and radii 50 to 80 give left 134, top
            // 99, right 181 and bottom 157. Top is then raised to 100 so the box starts at the
            // centre row, which leaves a 48 by 58 block.
            int gaussLeft = (int)(Math.Cos(segmentEnd) * minRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentStart) * minRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentStart) * maxRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentEnd) * maxRadius + this.ptCenter.Y + 1);

            while (gaussLeft - this.ptCenter.X < epsilon) gaussLeft++;
            while (gaussTop - this.ptCenter.Y < 0.0f) gaussTop++;
            // Right and bottom become the inclusive width and height of the block.
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = gaussLeft - this.ptCenter.X;
                float yc = gaussTop - this.ptCenter.Y;
                int ii = 0;
                int ny = 0;
                while (ii < sizeRR)
                {
                    ny += gaussRight;
                    // dy2 is y * 450, so dy2 / x is the tangent index; dx5 is x, stepping one
                    // pixel per column along the row.
                    float dy2 = yc * defaultRangeTableSize;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        // Truncation picks the tangent interval whose centre atanTable sampled; an
                        // index of 450 or more lies beyond 45 degrees and is skipped.
                        int clrIndex = (int)(dy2 / dx5);

                        if (clrIndex < defaultRangeTableSize)
                        {
                            ColorScaleRange range = pclrTable[clrIndex];
                            float divXY = (dx5 * dx5) + dy3;

                            // Only pixels between the ray's inner and outer radius are coloured;
                            // all others keep 0.
                            if (divXY <= range.point2 && divXY >= range.point1)
                                points[ii] = range.color;
                        }
                        ii++;
                        dx5++;
                    }
                    yc += 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 1, from 45 to 90 degrees, where x &lt;= y: SegmentTest walks back from 90
        /// degrees, so the index is 450 minus x * 450 / y, and pixels with x greater than y are
        /// skipped because they belong to octant 0. Y is the divisor here, so it is the top edge
        /// that is pushed past the centre.
        /// </summary>
        private void RenderSegment1InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(false, turnOffset + q1, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentEnd) * minRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentStart) * minRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentStart) * maxRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentEnd) * maxRadius + this.ptCenter.Y + 1);

            while (gaussLeft - this.ptCenter.X < 0.0f) gaussLeft++;
            while (gaussTop - this.ptCenter.Y < epsilon) gaussTop++;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;
            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = gaussLeft - this.ptCenter.X;
                float yc = gaussTop - this.ptCenter.Y;
                int ii = 0, ny = 0;
                while (ii < sizeRR)
                {
                    ny += gaussRight;
                    float dy2 = (float)defaultRangeTableSize / yc;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        if (dx5 <= yc)
                        {
                            int clrIndex = (int)(defaultRangeTableSize - (dx5 * dy2));
                            if (clrIndex < defaultRangeTableSize)
                            {
                                ColorScaleRange range = pclrTable[clrIndex];
                                float divXY = (dx5 * dx5) + dy3;

                                if (divXY <= range.point2 && divXY >= range.point1)
                                    points[ii] = range.color;
                            }
                        }
                        ii++;
                        dx5++;
                    }
                    yc += 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 2, from 90 to 135 degrees, left of the centre and below it: x is measured as the
        /// distance left of the centre, which shrinks column by column, and the index is that
        /// distance times 450 / y. The right edge is kept at or left of the centre column, and the
        /// top edge strictly below the centre row because y is the divisor.
        /// </summary>
        private void RenderSegment2InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(true, turnOffset + q1, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentEnd) * maxRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentEnd) * minRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentStart) * minRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentStart) * maxRadius + this.ptCenter.Y + 1);

            while (this.ptCenter.X - gaussRight < 0.0f) gaussRight--;
            while (gaussTop - this.ptCenter.Y < epsilon) gaussTop++;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = this.ptCenter.X - gaussLeft;
                float yc = gaussTop - this.ptCenter.Y;
                int ii = 0;
                int ny = 0;
                while (ii < sizeRR)
                {
                    ny += gaussRight;
                    float dy2 = (float)defaultRangeTableSize / yc;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        int clrIndex = (int)(dx5 * dy2);

                        if (clrIndex < defaultRangeTableSize)
                        {
                            ColorScaleRange range = pclrTable[clrIndex];
                            float divXY = (dx5 * dx5) + dy3;

                            if (divXY <= range.point2 && divXY >= range.point1)
                                points[ii] = range.color;
                        }
                        ii++;
                        dx5--;
                    }
                    yc += 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 3, from 135 to 180 degrees: the index is 450 minus y * 450 / |x|, measured back
        /// from 180 degrees, and pixels with y greater than |x| are skipped because they belong to
        /// octant 2. The right edge is pushed strictly left of the centre because |x| is the
        /// divisor.
        /// </summary>
        private void RenderSegment3InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(false, turnOffset + q180, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentEnd) * maxRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentEnd) * minRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentStart) * minRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentStart) * maxRadius + this.ptCenter.Y + 1);

            while (this.ptCenter.X - gaussRight < epsilon) gaussRight--;
            while (gaussTop - this.ptCenter.Y < 0.0f) gaussTop++;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = this.ptCenter.X - gaussLeft;
                float yc = gaussTop - this.ptCenter.Y;
                int ii = 0, ny = 0;
                while (ii < sizeRR)
                {
                    ny += gaussRight;
                    float dy2 = yc * defaultRangeTableSize;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        if (yc <= dx5)
                        {
                            int clrIndex = (int)(defaultRangeTableSize - (dy2 / dx5));
                            if (clrIndex < defaultRangeTableSize)
                            {
                                ColorScaleRange range = pclrTable[clrIndex];
                                float divXY = (dx5 * dx5) + dy3;

                                if (divXY <= range.point2 && divXY >= range.point1)
                                    points[ii] = range.color;
                            }
                        }
                        ii++;
                        dx5--;
                    }
                    yc += 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 4, from 180 to 225 degrees, above and left of the centre: both distances are
        /// measured from the centre, with y shrinking row by row downward, and the index is |y| *
        /// 450 / |x|. The right edge is pushed strictly left of the centre because |x| is the
        /// divisor.
        /// </summary>
        private void RenderSegment4InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(true, turnOffset + q180, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentStart) * maxRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentEnd) * maxRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentEnd) * minRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentStart) * minRadius + this.ptCenter.Y + 1);

            while (this.ptCenter.X - gaussRight < epsilon) gaussRight--;
            while (this.ptCenter.Y - gaussBottom < 0.0f) gaussBottom--;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = this.ptCenter.X - gaussLeft;
                float yc = this.ptCenter.Y - gaussTop;
                int ii = 0;
                int ny = 0;
                while (ii < sizeRR)
                {
                    ny += gaussRight;
                    float dy2 = yc * defaultRangeTableSize;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        int clrIndex = (int)(dy2 / dx5);

                        if (clrIndex < defaultRangeTableSize)
                        {
                            ColorScaleRange range = pclrTable[clrIndex];
                            float divXY = (dx5 * dx5) + dy3;

                            if (divXY <= range.point2 && divXY >= range.point1)
                                points[ii] = range.color;
                        }
                        ii++;
                        dx5--;
                    }
                    yc -= 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 5, from 225 to 270 degrees: the index is 450 minus |x| * 450 / |y|, measured back
        /// from 270 degrees, and pixels with |x| greater than |y| are skipped. The bottom edge is
        /// pushed strictly above the centre because |y| is the divisor.
        /// </summary>
        private void RenderSegment5InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(false, turnOffset + q270, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentStart) * maxRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentEnd) * maxRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentEnd) * minRadius + this.ptCenter.X + 1.0);
            int gaussBottom = (int)(Math.Sin(segmentStart) * minRadius + this.ptCenter.Y + 1.0);

            while (this.ptCenter.X - gaussRight < 0.0f) gaussRight--;
            while (this.ptCenter.Y - gaussBottom < epsilon) gaussBottom--;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = this.ptCenter.X - gaussLeft;
                float yc = this.ptCenter.Y - gaussTop;
                int ii = 0, ny = 0;
                while (ii < sizeRR)
                {
                    ny = ny + gaussRight;
                    float dy2 = (float)defaultRangeTableSize / yc;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        if (dx5 <= yc)
                        {
                            int clrIndex = (int)(defaultRangeTableSize - (dx5 * dy2));
                            if (clrIndex < defaultRangeTableSize)
                            {
                                ColorScaleRange range = pclrTable[clrIndex];
                                float divXY = (dx5 * dx5) + dy3;

                                if (divXY <= range.point2 && divXY >= range.point1)
                                    points[ii] = range.color;
                            }
                        }
                        ii++;
                        dx5--;
                    }
                    yc -= 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 6, from 270 to 315 degrees, above and right of the centre: the index is x * 450 /
        /// |y|, with x growing per column and |y| shrinking per row. The bottom edge is pushed
        /// strictly above the centre because |y| is the divisor.
        /// </summary>
        private void RenderSegment6InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(true, turnOffset + q270, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentStart) * minRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentStart) * maxRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentEnd) * maxRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentEnd) * minRadius + this.ptCenter.Y + 1);

            while (gaussLeft - this.ptCenter.X < 0.0f) gaussLeft++;
            while (this.ptCenter.Y - gaussBottom < epsilon) gaussBottom--;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = gaussLeft - this.ptCenter.X;
                float yc = this.ptCenter.Y - gaussTop;
                int ii = 0, ny = 0;
                while (ii < sizeRR)
                {
                    ny = ny + gaussRight;
                    float dy2 = (float)defaultRangeTableSize / yc;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        int clrIndex = (int)(dx5 * dy2);

                        if (clrIndex < defaultRangeTableSize)
                        {
                            ColorScaleRange range = pclrTable[clrIndex];
                            float divXY = (dx5 * dx5) + dy3;

                            if (divXY <= range.point2 && divXY >= range.point1)
                                points[ii] = range.color;
                        }
                        ii++;
                        dx5++;
                    }
                    yc -= 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        }

        /// <summary>
        /// Octant 7, from 315 to 360 degrees: SegmentTest walks back from a full turn, so the index
        /// is 450 minus |y| * 450 / x, and pixels with |y| greater than x are skipped. The left
        /// edge is pushed strictly right of the centre because x is the divisor.
        /// </summary>
        private void RenderSegment7InRadialGauge(Graphics g, float turnOffset, float segmentStart, float segmentEnd)
        {
            float minRadius, maxRadius;

            if (!this.SegmentTest(false, turnOffset + q2, segmentStart, segmentEnd, out minRadius, out maxRadius))
                return;

            int gaussLeft = (int)(Math.Cos(segmentStart) * minRadius + this.ptCenter.X - 0.5);
            int gaussTop = (int)(Math.Sin(segmentStart) * maxRadius + this.ptCenter.Y - 0.5);
            int gaussRight = (int)(Math.Cos(segmentEnd) * maxRadius + this.ptCenter.X + 1);
            int gaussBottom = (int)(Math.Sin(segmentEnd) * minRadius + this.ptCenter.Y + 1);

            while (gaussLeft - this.ptCenter.X < epsilon) gaussLeft++;
            while (this.ptCenter.Y - gaussBottom < 0.0f) gaussBottom--;
            gaussRight -= gaussLeft - 1;
            gaussBottom -= gaussTop - 1;

            if (gaussRight > 0 && gaussBottom > 0)
            {
                int sizeRR = gaussRight * gaussBottom;

                ColorScaleRange[] pclrTable = this.colorScaleRange;
                int[] points = new int[sizeRR];

                float xc = gaussLeft - this.ptCenter.X;
                float yc = this.ptCenter.Y - gaussTop;
                int ii = 0;
                int ny = 0;
                while (ii < sizeRR)
                {
                    ny = ny + gaussRight;
                    float dy2 = yc * defaultRangeTableSize;
                    float dx5 = xc;
                    float dy3 = yc * yc;
                    while (ii < ny)
                    {
                        if (yc <= dx5)
                        {
                            int clrIndex = (int)(defaultRangeTableSize - (dy2 / dx5));
                            if (clrIndex < defaultRangeTableSize)
                            {
                                ColorScaleRange range = pclrTable[clrIndex];
                                float divXY = (dx5 * dx5) + dy3;

                                if (divXY <= range.point2 && divXY >= range.point1)
                                    points[ii] = range.color;
                            }
                        }
                        ii++;
                        dx5++;
                    }
                    yc -= 1.0f;
                }
                GaugeHelper.FillRectangle(g, points, gaussLeft, gaussTop, gaussRight, gaussBottom);
            }
        } 
        #endregion
        #endregion

        #region Static members
        /// <summary>
        /// Samples an arc whose radius changes linearly from startRadius to endRadius over
        /// lengthAngle degrees, starting at offsetAngle around the gauge centre, and returns num +
        /// 1 points. num is three steps per whole 15 degrees of sweep, with a minimum of 9: a
        /// 108-degree sweep gives 7 * 3 = 21 steps and 22 points, and a 30-degree sweep gives 6,
        /// which is raised to 9.
        /// </summary>
        private static PointF[] RenderSegmentRange(CynoLioGeometryRadial rgm, double offsetAngle, double lengthAngle
            , double startRadius, double endRadius)
        {
            List<PointF> list = new List<PointF>();

            int num = (int)lengthAngle / 15 * 3;
            if (num < 0)
                num = -num;
            if (num < 9)
                num = 9;

            double ldbr = Math.Cos(offsetAngle * degToRad) * startRadius + rgm.CenterX;
            double ldbd = Math.Sin(offsetAngle * degToRad) * startRadius + rgm.CenterY;

            list.Add(new PointF((float)ldbr, (float)ldbd));

            for (int i = 0; i < num; i++)
            {
                // k runs from 1/num to 1, so the last point lands exactly on the end angle and end
                // radius.
                double k = (double)(i + 1) / (double)num;
                double rad = (endRadius - startRadius) * k + startRadius;
                double angle = (lengthAngle * k + offsetAngle) * degToRad;
                ldbr = Math.Cos(angle) * rad + rgm.CenterX;
                ldbd = Math.Sin(angle) * rad + rgm.CenterY;

                list.Add(new PointF((float)ldbr, (float)ldbd));
            }

            return list.ToArray();
        }
        #endregion
        #endregion
    }
    #endregion
}
