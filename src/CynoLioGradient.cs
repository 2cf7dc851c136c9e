/*
 * Holds the gradient settings of one gauge element, saves them to and restores them from XML
 * attributes, and turns them into GDI+ gradient brushes for the filling that owns the same owner.
 * Every property setter writes only the local field and asks the owner to repaint through Changed.
 * Every getter instead returns the value of the named common gradient in _cg, but _cg is set only
 * for the duration of GetBrushFromGradient and cleared in its finally block, so outside brush
 * creation the getters return the local fields. GetBrushFromGradient first resolves the common
 * gradient, then moves and scales the element rectangle, and then hands off to the radial or the
 * linear brush builder according to Direction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Drawing2D;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Contains configuration for the gauge gradient style.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="CenterPointX"/>, <see cref="CenterPointY"/>, <see cref="FocusScaleX"/> and <see cref="FocusScaleY"/>
    /// properties are used by the radial gradients only.</para>
    /// </remarks>
    public class CynoLioGradient
    {
        // Owner
        private GaugeElementOwner _owner;

        // Fields for gradient settings
        private CynoLioGradientDirection _direction = CynoLioGradientDirection.ForwardDiagonal;
        /// <summary>
        /// Plain leaves the brush with its default blend; only the other falloffs make Focus take
        /// effect.
        /// </summary>
        private CynoLioGradientFalloff _falloff = CynoLioGradientFalloff.Plain;
        private double _centerPointX = 0.5;
        private double _centerPointY = 0.5;
        /// <summary>
        /// Used as the blend focus only when Falloff is Triangular or SigmaBell.
        /// </summary>
        private double _focus = 0.5;
        /// <summary>
        /// The default of 0 for both focus scales passes (0, 0) as FocusScales on radial brushes.
        /// </summary>
        private double _focusScaleX = 0.0;
        private double _focusScaleY = 0.0;
        private double _translateX = 0.0;
        private double _translateY = 0.0;
        /// <summary>
        /// Scale factors of 1 leave the gradient rectangle at its original size; the setters reject
        /// zero and negative values.
        /// </summary>
        private double _scaleX = 1.0;
        private double _scaleY = 1.0;
        /// <summary>
        /// Non-null only while GetBrushFromGradient runs; during that time every getter reads from
        /// this shared gradient instead of the local fields.
        /// </summary>
        private CommonGradient _cg;
        private string _commonGradientName = string.Empty;

        #region Construction
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CynoLioGradient()
        {
        }

        /// <exclude/>
        internal CynoLioGradient(GaugeElementOwner owner)
        {
            // An instance built through the public parameterless constructor has no owner, so
            // Changed does nothing; GetAssignedGradient and GetBrushFromGradient still dereference
            // the owner once a common gradient name is set.
            _owner = owner;
        }
        #endregion

        #region XML Serialization
        // Read settings from the XML file
		internal void Read(XmlNode node)
		{
			// Every assignment below goes through a property setter, so each one validates its
			// value and fires Changed.
			CommonGradientName = C1.Framework.XmlUtil.Read(node, "commonGradientName", string.Empty);
			string st = C1.Framework.XmlUtil.Read(node, "direction", string.Empty);
			// A missing or empty attribute falls back to the same default that Write compares
			// against, so a save and reload gives back the value. A name that is not a member of
			// the enum makes Enum.Parse throw.
			if (st.Length > 0)
			{
				Direction = (CynoLioGradientDirection)Enum.Parse(typeof(CynoLioGradientDirection), st);
			}
			else
			{
				Direction = CynoLioGradientDirection.ForwardDiagonal;
			}
			st = C1.Framework.XmlUtil.Read(node, "falloff", string.Empty);
			if (st.Length > 0)
			{
				Falloff = (CynoLioGradientFalloff)Enum.Parse(typeof(CynoLioGradientFalloff), st);
			}
			else
			{
				Falloff = CynoLioGradientFalloff.Plain;
			}
			// A stored value that a setter rejects, such as focus 1.5 or a scale of 0, is silently
			// ignored, so the previous value stays in place rather than the default.
			CenterPointX = C1.Framework.XmlUtil.Read(node, "centerPointX", 0.5);
			CenterPointY = C1.Framework.XmlUtil.Read(node, "centerPointY", 0.5);
			Focus = C1.Framework.XmlUtil.Read(node, "focus", 0.5);
			FocusScaleX = C1.Framework.XmlUtil.Read(node, "focusScaleX", 0.0);
			FocusScaleY = C1.Framework.XmlUtil.Read(node, "focusScaleY", 0.0);
			TranslateX = C1.Framework.XmlUtil.Read(node, "translateX", 0.0);
			TranslateY = C1.Framework.XmlUtil.Read(node, "translateY", 0.0);
			ScaleX = C1.Framework.XmlUtil.Read(node, "scaleX", 1.0);
			ScaleY = C1.Framework.XmlUtil.Read(node, "scaleY", 1.0);
		}

		// Write settings to the XML file
		internal void Write(XmlWriter writer, string nodeName)
		{
			// Write runs through the getters, but outside brush creation _cg is null, so the
			// element's own values are written and not those of a named common gradient.
			writer.WriteStartElement(nodeName);
			C1.Framework.XmlUtil.Write(writer, "commonGradientName", CommonGradientName, string.Empty);
			// The enum attributes are written only when they differ from the defaults that Read
			// falls back to.
			if (Direction != CynoLioGradientDirection.ForwardDiagonal)
			{
				writer.WriteAttributeString("direction", Direction.ToString());
			}
			if (Falloff != CynoLioGradientFalloff.Plain)
			{
				writer.WriteAttributeString("falloff", Falloff.ToString());
			}
			C1.Framework.XmlUtil.Write(writer, "centerPointX", CenterPointX, 0.5);
			C1.Framework.XmlUtil.Write(writer, "centerPointY", CenterPointY, 0.5);
			C1.Framework.XmlUtil.Write(writer, "focus", Focus, 0.5);
			C1.Framework.XmlUtil.Write(writer, "focusScaleX", FocusScaleX, 0.0);
			C1.Framework.XmlUtil.Write(writer, "focusScaleY", FocusScaleY, 0.0);
			C1.Framework.XmlUtil.Write(writer, "translateX", TranslateX, 0.0);
			C1.Framework.XmlUtil.Write(writer, "translateY", TranslateY, 0.0);
			C1.Framework.XmlUtil.Write(writer, "scaleX", ScaleX, 1.0);
			C1.Framework.XmlUtil.Write(writer, "scaleY", ScaleY, 1.0);
			writer.WriteEndElement();
		}
        #endregion

        /// <exclude/>
        internal void Assign(CynoLioGradient gradient)
        {
            // Assign copies the fields directly and bypasses the setters, so no range checks run
            // and the owner is not invalidated. The owner and _cg are not copied.
            _commonGradientName = gradient._commonGradientName;
            _direction = gradient._direction;
            _falloff = gradient._falloff;
            _centerPointX = gradient._centerPointX;
            _centerPointY = gradient._centerPointY;
            _focus = gradient._focus;
            _focusScaleX = gradient._focusScaleX;
            _focusScaleY = gradient._focusScaleY;
            _translateX = gradient._translateX;
            _translateY = gradient._translateY;
            _scaleX = gradient._scaleX;
            _scaleY = gradient._scaleY;
        }

        #region Public members
        /// <summary>
        /// Specifies the shared gradient instance to inherit the display settings from.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string CommonGradientName
        {
            get
            {
                return _commonGradientName;
            }
            set
            {
                // Normalizing null to an empty string lets GetAssignedGradient test name.Length
                // without a null check.
                if (value == null) value = string.Empty;
                if (_commonGradientName != value)
                {
                    _commonGradientName = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the direction of a gradient brush.
        /// The gradient can be either linear or radial. Radial gradients
        /// use the <c>RadialInner</c>, <c>RadialOuter</c> and
        /// <c>CornerRay</c> directions, all other values of <see cref="CynoLioGradientDirection"/>
        /// produce linear gradients.
        /// </summary>
        /// <remarks>
        /// Sets the way in which Color blends with the Color2.
        /// </remarks>
        [
        C1Description("CynoLioGradient.Direction", "Specifies the direction of a gradient brush."),
        DefaultValue(CynoLioGradientDirection.ForwardDiagonal)
        ]
        public CynoLioGradientDirection Direction
        {
            get
            {
                // This getter follows the same pattern as every other property: a resolved common
                // gradient wins over the local field.
                if (_cg != null) return _cg.Direction;
                return _direction;
            }
            set
            {
                // The setter stores the local value even when a common gradient is named. That
                // value is only seen when no common gradient resolves.
                if (_direction != value)
                {
                    _direction = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the type of a gradient falloff.
        /// The falloff controls the softness of the color transition. 
        /// </summary>
        /// <remarks>
        /// <see cref="Focus"/> property is also used here.
        /// </remarks>
        /// <seealso cref="Focus"/>
        [
        C1Description("CynoLioGradient.Falloff", "Specifies the type of a gradient falloff."),
        DefaultValue(CynoLioGradientFalloff.Plain)
        ]
        public CynoLioGradientFalloff Falloff
        {
            get
            {
                if (_cg != null) return _cg.Falloff;
                return _falloff;
            }
            set
            {
                if (_falloff != value)
                {
                    _falloff = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Fraction-based X coordinate of the radial gradient center.
        /// Use this property to shift the radial gradient horizontally to a new position.
        /// </summary>
        [
        C1Description("CynoLioGradient.CenterPointX", "Fraction-based X coordinate of the radial gradient center."),
        DefaultValue(0.5)
        ]
        public double CenterPointX
        {
            get
            {
                if (_cg != null) return _cg.CenterPointX;
                return _centerPointX;
            }
            set
            {
                // Only NaN is rejected, so values outside 0 to 1 are kept and put the center
                // outside the rectangle. For example, on a rectangle with X = 10 and width 100, a
                // value of 0.5 places the center at x = 60 and a value of 1.2 places it at x =
                // 130.
                if (_centerPointX != value && !double.IsNaN(value))
                {
                    _centerPointX = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Fraction-based Y coordinate of the radial gradient center.
        /// Use this property to shift the radial gradient vertically to a new position.
        /// </summary>
        [
        C1Description("CynoLioGradient.CenterPointY", "Fraction-based Y coordinate of the radial gradient center."),
        DefaultValue(0.5)
        ]
        public double CenterPointY
        {
            get
            {
                if (_cg != null) return _cg.CenterPointY;
                return _centerPointY;
            }
            set
            {
                if (_centerPointY != value && !double.IsNaN(value))
                {
                    _centerPointY = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// A value from 0 through 1 that specifies the point where the gradient is composed of
        /// only the ending color.
        /// </summary>
        [
        C1Description("CynoLioGradient.Focus", "A value from 0 through 1 that specifies the point where the gradient is composed of only the ending color."),
        DefaultValue(0.5)
        ]
        public double Focus
        {
            get
            {
                if (_cg != null) return _cg.Focus;
                return _focus;
            }
            set
            {
                // The range check includes both ends, 0 and 1. A rejected value leaves the field
                // unchanged and does not raise Changed.
                if (_focus != value && 0 <= value && value <= 1)
                {
                    _focus = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the focus point X coordinate (between 0 and 1) for the radial gradient falloff.
        /// </summary>
        [
        C1Description("CynoLioGradient.FocusScaleX", "Specifies the focus point X coordinate (between 0 and 1) for the radial gradient falloff."),
        DefaultValue(0.0)
        ]
        public double FocusScaleX
        {
            get
            {
                if (_cg != null) return _cg.FocusScaleX;
                return _focusScaleX;
            }
            set
            {
                // The check is the same inclusive 0 to 1 range as Focus. The value is used on
                // radial brushes only.
                if (_focusScaleX != value && 0 <= value && value <= 1)
                {
                    _focusScaleX = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the focus point Y coordinate (between 0 and 1) for the radial gradient falloff.
        /// </summary>
        [
        C1Description("CynoLioGradient.FocusScaleY", "Specifies the focus point Y coordinate (between 0 and 1) for the radial gradient falloff."),
        DefaultValue(0.0)
        ]
        public double FocusScaleY
        {
            get
            {
                if (_cg != null) return _cg.FocusScaleY;
                return _focusScaleY;
            }
            set
            {
                if (_focusScaleY != value && 0 <= value && value <= 1)
                {
                    _focusScaleY = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Moves the gradient area by the specified relative amount along the X-axis (before scaling).
        /// </summary>
        [
        C1Description("CynoLioGradient.TranslateX", "Moves the gradient area by the specified relative amount along the X-axis (before scaling)."),
        DefaultValue(0.0)
        ]
        public double TranslateX
        {
            get
            {
                if (_cg != null) return _cg.TranslateX;
                return _translateX;
            }
            set
            {
                // Only NaN is rejected here. The offset is a fraction of the rectangle size, so it
                // can be negative or greater than 1.
                if (_translateX != value && !double.IsNaN(value))
                {
                    _translateX = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Moves the gradient area by the specified relative amount along the Y-axis (before scaling).
        /// </summary>
        [
        C1Description("CynoLioGradient.TranslateY", "Moves the gradient area by the specified relative amount along the Y-axis (before scaling)."),
        DefaultValue(0.0)
        ]
        public double TranslateY
        {
            get
            {
                if (_cg != null) return _cg.TranslateY;
                return _translateY;
            }
            set
            {
                if (_translateY != value && !double.IsNaN(value))
                {
                    _translateY = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Scales the width of the gradient area by the specified amount (after translation).
        /// </summary>
        [
        C1Description("CynoLioGradient.ScaleX", "Scales the width of the gradient area by the specified amount (after translation)."),
        DefaultValue(1.0)
        ]
        public double ScaleX
        {
            get
            {
                if (_cg != null) return _cg.ScaleX;
                return _scaleX;
            }
            set
            {
                // The value > 0 test also rejects NaN, because any comparison with NaN is false.
                if (_scaleX != value && value > 0)
                {
                    _scaleX = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Scales the height of the gradient area by the specified amount (after translation).
        /// </summary>
        [
        C1Description("CynoLioGradient.ScaleY", "Scales the height of the gradient area by the specified amount (after translation)."),
        DefaultValue(1.0)
        ]
        public double ScaleY
        {
            get
            {
                if (_cg != null) return _cg.ScaleY;
                return _scaleY;
            }
            set
            {
                if (_scaleY != value && value > 0)
                {
                    _scaleY = value;
                    Changed();
                }
            }
        }
        #endregion // Public members

        #region Internal
        internal IGaugeElementOwner Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Any change to a local setting repaints the owner and its children; instances without an
        /// owner skip this step.
        /// </summary>
        private void Changed()
        {
            if (_owner != null) _owner.Invalidate(true);
        }

        /// <summary>
        /// Callers must pass a non-null r; in this document CynoLioFilling calls this method only
        /// when r is non-null and larger than 1 by 1. Assigning _cg before any property is read
        /// makes every getter in this call and in the two helpers see the common gradient. The
        /// finally block clears _cg even if building the brush throws.
        /// </summary>
        internal Brush GetBrushFromGradient(ElementBounds r, Color color1, Color color2)
        {
            Brush br = null;
            _cg = GetAssignedGradient();
            try
            {
                RectangleF gradRect = r.GetRectangleF(1);
                // Translation is measured in units of the original size and applied before
                // scaling, and scaling keeps the top-left corner fixed. For example, the rectangle
                // (0, 0, 100, 50) with TranslateX 0.1 and ScaleX 2 becomes X = 10, Width = 200.
                gradRect.X += (float)TranslateX * gradRect.Width;
                gradRect.Y += (float)TranslateY * gradRect.Height;
                gradRect.Width *= (float)ScaleX;
                gradRect.Height *= (float)ScaleY;
                CynoLioGradientDirection d = Direction;
                // Only these three directions produce a PathGradientBrush; every other direction
                // goes to the linear builder.
                if (d == CynoLioGradientDirection.RadialInner ||
                    d == CynoLioGradientDirection.RadialOuter ||
                    d == CynoLioGradientDirection.CornerRay)
                {
                    // Radial brush
                    br = GetGradient_Radial(gradRect, color1, color2, d);
                }
                else
                {
                    // Linear brush
                    br = GetGradient_Linear(gradRect, color1, color2, d);
                }
            }
            finally
            {
                _cg = null;
            }
            return br;
        }

        private Brush GetGradient_Radial(RectangleF gradRect, Color color1, Color color2, CynoLioGradientDirection direction)
        {
            GraphicsPath path = new GraphicsPath();
            // The center is computed from the rectangle before the RadialOuter enlargement below,
            // so it stays at the same absolute point.
            float centerPointX = (float)CenterPointX * gradRect.Width + gradRect.X;
            float centerPointY = (float)CenterPointY * gradRect.Height + gradRect.Y;
            // Prepare for RadialOuter / CornerRay
            if (direction == CynoLioGradientDirection.RadialOuter)
            {
                // The rectangle is enlarged by the square root of 2 around its center, so the
                // ellipse inscribed in it passes exactly through the corners of the original
                // rectangle and covers all of it. For example, 100 by 50 becomes about 141.4 by
                // 70.7, with X moved by about -20.7 and Y by about -10.4.
                float resizeFactor = (float)Math.Sqrt(2.0);
                float newWidth = gradRect.Width * resizeFactor;
                gradRect.X += (gradRect.Width - newWidth) * 0.5f;
                gradRect.Width = newWidth;
                float newHeight = gradRect.Height * resizeFactor;
                gradRect.Y += (gradRect.Height - newHeight) * 0.5f;
                gradRect.Height = newHeight;
            }
            if (direction == CynoLioGradientDirection.CornerRay)
            {                
                // CornerRay uses the rectangle itself as the path, so the blend runs from the
                // center out to the edges and into the corners. RadialInner and RadialOuter use an
                // ellipse.
                path.AddRectangle(gradRect);
            }
            else
            {
                path.AddEllipse(gradRect);
            }
            PathGradientBrush gr = new PathGradientBrush(path);
            // The path is disposed as soon as the brush has been built from it.
            path.Dispose();
            // color1 sits at the center point and color2 at the path boundary. A single surround
            // color applies to every point of the path.
            gr.CenterColor = color1;
            gr.CenterPoint = new PointF(centerPointX, centerPointY);
            gr.SurroundColors = new Color[] { color2 };
            CynoLioGradientFalloff falloff = Falloff;
            if (falloff == CynoLioGradientFalloff.Triangular)
            {
                gr.SetBlendTriangularShape((float)Focus);
            }
            else if (falloff == CynoLioGradientFalloff.SigmaBell)
            {
                gr.SetSigmaBellShape((float)Focus);
            }
            // FocusScales is set for every falloff, including Plain.
            gr.FocusScales = new PointF((float)FocusScaleX, (float)FocusScaleY);
            return gr;
        }

        private Brush GetGradient_Linear(RectangleF gradRect, Color color1, Color color2, CynoLioGradientDirection direction)
        {
            // This starting value covers BackwardDiagonal and any other linear direction not
            // matched by the cases below.
            LinearGradientMode lgm = LinearGradientMode.BackwardDiagonal;
            switch (direction)
            {
                case CynoLioGradientDirection.ForwardDiagonal:
                    lgm = LinearGradientMode.ForwardDiagonal;
                    break;
                case CynoLioGradientDirection.Horizontal:
                    lgm = LinearGradientMode.Horizontal;
                    break;
                case CynoLioGradientDirection.Vertical:
                    lgm = LinearGradientMode.Vertical;
                    break;
            }
            LinearGradientBrush gr = new LinearGradientBrush(gradRect, color1, color2, lgm);
            CynoLioGradientFalloff falloff = Falloff;
            // The falloff handling here matches the radial builder, but linear brushes have no
            // center point or focus scales.
            if (falloff == CynoLioGradientFalloff.Triangular)
            {
                gr.SetBlendTriangularShape((float)Focus);
            }
            else if (falloff == CynoLioGradientFalloff.SigmaBell)
            {
                gr.SetSigmaBellShape((float)Focus);
            }

            return gr;
        }

        /// <summary>
        /// The gauge's own collection is searched first, then the container's, so a gauge-level
        /// entry overrides a container entry with the same name. The method returns null when the
        /// name is empty or neither lookup yields a gradient, and then the local fields apply.
        /// </summary>
        private CommonGradient GetAssignedGradient()
        {
            CommonGradient cg = null;
            string name = CommonGradientName;
            if (name.Length > 0)
            {
                CynoLioBase gauge = _owner.Gauge;
                if (gauge != null) cg = gauge.CommonGradients[name];
                if (cg == null) cg = _owner.GaugeContainer.CommonGradients[name];
            }
            return cg;
        }
        #endregion
    }
}
