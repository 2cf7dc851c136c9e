/*
 * Holds the settings of a gradient shared by the gauge control: direction, falloff, center point,
 * focus, focus scale, translation and scale. It stores them as attributes of a commonGradient XML
 * element. Read passes each attribute through the public setters, so their range checks and change
 * notifications apply, while CopyFrom assigns the backing fields directly. A setter that stores a
 * new value calls OnChanged, which asks the owner, if one is set, to redraw; equal or out-of-range
 * values are ignored without error. Write omits attributes equal to their defaults, and Read
 * supplies those same defaults, so a written gradient reads back unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a common gradient of the <see cref="CynoLioBase"/> control.
    /// </summary>
    public class CommonGradient : CommonItem
    {
        /// <summary>
        /// Each value goes through its setter, so an attribute that fails validation (for example
        /// focus="1.5" or scaleX="0") is dropped. The property then keeps whatever value it had
        /// before Read, not the default.
        /// </summary>
        internal override void Read(XmlNode node)
        {
            Name = XmlUtil.Read(node, "name", string.Empty);

            // An absent or empty direction attribute falls back to ForwardDiagonal. Non-empty text
            // that Enum.Parse cannot match makes it throw, which stops the rest of Read.
            string s = XmlUtil.Read(node, "direction", string.Empty);
            Direction = s.Length > 0 ? (CynoLioGradientDirection)Enum.Parse(typeof(CynoLioGradientDirection), s) : CynoLioGradientDirection.ForwardDiagonal;

            // Same pattern as direction, with Plain as the fallback when the attribute is missing
            // or empty.
            s = XmlUtil.Read(node, "falloff", string.Empty);
            Falloff = s.Length > 0 ? (CynoLioGradientFalloff)Enum.Parse(typeof(CynoLioGradientFalloff), s) : CynoLioGradientFalloff.Plain;

            // These defaults must stay equal to the ones passed in Write and to the field
            // initializers. Otherwise a value omitted on write as a default would read back as
            // something else.
            CenterPointX = XmlUtil.Read(node, "centerPointX", 0.5);
            CenterPointY = XmlUtil.Read(node, "centerPointY", 0.5);
            Focus        = XmlUtil.Read(node, "focus", 0.5);
            FocusScaleX  = XmlUtil.Read(node, "focusScaleX", 0d);
            FocusScaleY  = XmlUtil.Read(node, "focusScaleY", 0d);
            TranslateX   = XmlUtil.Read(node, "translateX", 0d);
            TranslateY   = XmlUtil.Read(node, "translateY", 0d);
            ScaleX       = XmlUtil.Read(node, "scaleX", 1d);
            ScaleY       = XmlUtil.Read(node, "scaleY", 1d);
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("commonGradient");

            XmlUtil.Write(writer, "name", Name, string.Empty);

            // Enum values are written by member name, the form Read parses back. Nothing is
            // written for ForwardDiagonal, which Read restores when the attribute is missing.
            if (Direction != CynoLioGradientDirection.ForwardDiagonal)
            {
                writer.WriteAttributeString("direction", Direction.ToString());
            }

            if (Falloff != CynoLioGradientFalloff.Plain)
            {
                writer.WriteAttributeString("falloff", Falloff.ToString());
            }

            XmlUtil.Write(writer, "centerPointX", CenterPointX, 0.5);
            XmlUtil.Write(writer, "centerPointY", CenterPointY, 0.5);
            XmlUtil.Write(writer, "focus", Focus, 0.5);
            XmlUtil.Write(writer, "focusScaleX", FocusScaleX, 0d);
            XmlUtil.Write(writer, "focusScaleY", FocusScaleY, 0d);
            XmlUtil.Write(writer, "translateX", TranslateX, 0d);
            XmlUtil.Write(writer, "translateY", TranslateY, 0d);
            XmlUtil.Write(writer, "scaleX", ScaleX, 1d);
            XmlUtil.Write(writer, "scaleY", ScaleY, 1d);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Called by ICloneable.Clone in CommonItem, which then fills the fresh instance through
        /// CopyFrom.
        /// </summary>
        internal override CommonItem CreateInstance()
        {
            return new CommonGradient();
        }

        internal override void CopyFrom(CommonItem value)
        {
            // The cast throws InvalidCastException if value is not a CommonGradient. Fields are
            // assigned directly, bypassing setter validation and OnChanged, so copying raises no
            // redraw. Name is not among the copied values.
            CommonGradient cg = (CommonGradient)value;
            _direction    = cg._direction;
            _falloff      = cg._falloff;
            _centerPointX = cg._centerPointX;
            _centerPointY = cg._centerPointY;
            _focus        = cg._focus;
            _focusScaleX  = cg._focusScaleX;
            _focusScaleY  = cg._focusScaleY;
            _translateX   = cg._translateX;
            _translateY   = cg._translateY;
            _scaleX       = cg._scaleX;
            _scaleY       = cg._scaleY;
        }

        /// <summary>
        /// These initial values are the defaults shared by Read, Write and the DefaultValue
        /// attributes: center and focus 0.5, focus scale and translation 0, scale 1.
        /// </summary>
        private double _focusScaleX = 0d;
        private double _focusScaleY = 0d;
        private double _translateX = 0d;
        private double _translateY = 0d;
        private double _centerPointX = 0.5;
        private double _centerPointY = 0.5;
        private double _focus = 0.5;
        private double _scaleX = 1d;
        private double _scaleY = 1d;
        private CynoLioGradientDirection _direction = CynoLioGradientDirection.ForwardDiagonal;
        private CynoLioGradientFalloff _falloff = CynoLioGradientFalloff.Plain;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonGradient"/> class.
        /// </summary>
        public CommonGradient()
        {
        }

        /// <summary>
        /// Gets or sets the direction of the gradient.
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.Direction", "Specifies the direction of a gradient brush.")]
        [DefaultValue(CynoLioGradientDirection.ForwardDiagonal)]
        public CynoLioGradientDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                // Only an unchanged value is skipped; any enum value assigned is stored and
                // reported through OnChanged.
                if (_direction != value)
                {
                    _direction = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the gradient falloff.
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.Falloff", "Specifies the type of a gradient falloff.")]
        [DefaultValue(CynoLioGradientFalloff.Plain)]
        public CynoLioGradientFalloff Falloff
        {
            get
            {
                return _falloff;
            }
            set
            {
                if (_falloff != value)
                {
                    _falloff = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets X coordinate of central point of the radial gradient (before translation).
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.CenterPointX", "Fraction-based X coordinate of the radial gradient center.")]
        [DefaultValue(0.5d)]
        public double CenterPointX
        {
            get
            {
				return _centerPointX;
            }
            set
            {
				// The NaN test is needed because NaN compares unequal to everything, so it would
				// otherwise pass the change check. Other values, including infinities and numbers
				// outside 0..1, are accepted.
				if (_centerPointX != value && !double.IsNaN(value))
				{
					_centerPointX = value;
                    OnChanged();
				}
            }
        }

		/// <summary>
		/// Gets or sets the Y coordinate of central point of the radial gradient (before translation).
		/// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.CenterPointY", "Fraction-based Y coordinate of the radial gradient center.")]
        [DefaultValue(0.5d)]
        public double CenterPointY
        {
            get
            {
				return _centerPointY;
            }
            set
            {
				// Same rule as CenterPointX: NaN is rejected and any other new value is stored.
				if (_centerPointY != value && !double.IsNaN(value))
				{
					_centerPointY = value;
                    OnChanged();
				}
            }
        }

        /// <summary>
        /// Gets or sets a fraction-based value from 0 through 1 that specifies the point where the gradient is composed of only the ending color.
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.Focus", "A value from 0 through 1 that specifies the point where the gradient is composed of only the ending color.")]
        [DefaultValue(0.5d)]
        public double Focus
        {
            get
            {
                return _focus;
            }
            set
            {
                // Accepts 0 through 1 inclusive; NaN fails both comparisons and is rejected.
                // Example: with Focus at 0.5, setting 1.5 leaves 0.5 and raises no OnChanged,
                // while setting 1 stores it and notifies the owner.
                if (_focus != value && value >= 0 && value <= 1)
                {
                    _focus = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the focus point X coordinate (between 0 and 1) for the radial gradient falloff.
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.FocusScaleX", "Specifies the focus point X coordinate (between 0 and 1) for the radial gradient falloff.")]
        [DefaultValue(0d)]
        public double FocusScaleX
        {
            get
            {
                return _focusScaleX;
            }
            set
            {
                // Same closed range 0..1 as Focus. A rejected value is ignored rather than
                // throwing, and NaN is rejected by the comparisons.
                if (_focusScaleX != value && (value >= 0 && value <= 1))
                {
                    _focusScaleX = value;
                    OnChanged();
                }
            }
        }

		/// <summary>
		/// Gets or sets the focus point Y coordinate (between 0 and 1) for the radial gradient falloff.
		/// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.FocusScaleY", "Specifies the focus point Y coordinate (between 0 and 1) for the radial gradient falloff.")]
        [DefaultValue(0d)]
        public double FocusScaleY
        {
            get
            {
                return _focusScaleY;
            }
            set
            {
				// Same range check as FocusScaleX.
				if (_focusScaleY != value && (value >= 0 && value <= 1))
				{
					_focusScaleY = value;
                    OnChanged();
				}
            }
        }

		/// <summary>
		/// Gets or sets the X coordinate by which to translate the gradient area before scaling.
		/// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.TranslateX", "Moves the gradient area by the specified relative amount along the X-axis (before scaling).")]
        [DefaultValue(0d)]
        public double TranslateX
        {
            get
            {
				return _translateX;
            }
            set
            {
				// Only NaN is rejected, so negative and infinite offsets are kept.
				if (_translateX != value && !double.IsNaN(value))
				{
					_translateX = value;
					OnChanged();

				}
            }
        }

		/// <summary>
		/// Gets or sets the Y coordinate by which to translate the gradient area before scaling.
		/// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.TranslateY", "Moves the gradient area by the specified relative amount along the Y-axis (before scaling).")]
        [DefaultValue(0d)]
        public double TranslateY
        {
            get
            {
				return _translateY;
            }
            set
            {
				// Same rule as TranslateX.
				if (_translateY != value && !double.IsNaN(value))
				{
					_translateY = value;
					OnChanged();
				}
            }
        }

        /// <summary>
        /// Gets or sets a value by which to scale the width of the gradient area.
        /// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.ScaleX", "Scales the width of the gradient area by the specified amount (after translation).")]
        [DefaultValue(1d)]
        public double ScaleX
        {
            get
            {
                return _scaleX;
            }
            set
            {
                // Zero, negative and NaN scales are rejected, so the stored scale is always
                // strictly positive. For example, setting ScaleX to 0 leaves 1 in place.
                if (_scaleX != value && value > 0)
                {
                    _scaleX = value;
                    OnChanged();
                }
            }
        }

		/// <summary>
		/// Gets or sets a value by which to scale the height of the gradient area.
		/// </summary>
        [C1Category("Gradient")]
        [C1Description("CommonGradient.ScaleY", "Scales the height of the gradient area by the specified amount (after translation).")]
        [DefaultValue(1d)]
        public double ScaleY
        {
            get
            {
                return _scaleY;
            }
            set
            {
                // Same rule as ScaleX: only values greater than zero are stored.
                if (_scaleY != value && value > 0)
                {
                    _scaleY = value;
                    OnChanged();
                }
            }
        }
    }
}
