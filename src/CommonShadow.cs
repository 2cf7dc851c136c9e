using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a common shadow of the <see cref="CynoLioBase"/> control.
    /// </summary>
    public class CommonShadow : CommonItem
    {

        /// <summary>
        /// NaN is the default for opacity and the offsets, and Read restores NaN when the attribute
        /// is absent.
        /// </summary>
        internal override void Read(XmlNode node)
        {
            Name = XmlUtil.Read(node, "name", string.Empty);
            Opacity = XmlUtil.Read(node, "opacity", double.NaN);
            string s = XmlUtil.Read(node, "color", string.Empty);
            // An empty color attribute means Color.Empty. ResetColor clears any color that was
            // there before the load.
            if (s.Length > 0)
            {
                Color = GaugeHelper.ParseColor(s);
            }
            else
            {
                ResetColor();
            }

            OffsetX = XmlUtil.Read(node, "offsetX", double.NaN);
            OffsetY = XmlUtil.Read(node, "offsetY", double.NaN);
            Visible = XmlUtil.Read(node, "visible", false);
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("commonShadow");

            XmlUtil.Write(writer, "name", Name, string.Empty);
            XmlUtil.Write(writer, "opacity", Opacity, double.NaN);

            // Color.Empty is not written. On load, a missing attribute maps back to Empty through
            // ResetColor.
            if (ShouldSerializeColor())
            {
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }

            XmlUtil.Write(writer, "offsetX", OffsetX, double.NaN);
            XmlUtil.Write(writer, "offsetY", OffsetY, double.NaN);
            XmlUtil.Write(writer, "visible", Visible, false);

            writer.WriteEndElement();
        }

        internal override CommonItem CreateInstance()
        {
            return new CommonShadow();
        }

        /// <summary>
        /// Fields are copied directly, without OnChanged or validation. Name is not copied.
        /// </summary>
        internal override void CopyFrom(CommonItem value)
        {
            CommonShadow cs = (CommonShadow)value;
            _opacity = cs._opacity;
            _color = cs._color;
            _offsetX = cs._offsetX;
            _offsetY = cs._offsetY;
            _visible = cs._visible;
        }

        private double _opacity = double.NaN;
        private double _offsetX = double.NaN;
        private double _offsetY = double.NaN;
        private Color _color = Color.Empty;
        private bool _visible;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonShadow"/> class.
        /// </summary>
        public CommonShadow()
        {
        }

        /// <summary>
        /// Gets or sets a value specifying the opacity of the shadow.
        /// </summary>
        [C1Category("Shadow")]
        [C1Description("CommonShadow.Opacity", "Specifies the opacity of the shadow between 0.0 (transparent) and 1.0 (dark).")]
        [TypeConverter(typeof(OpacityWithNaNConverter))]
        [DefaultValue(double.NaN)]
        public double Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                // Equals is used because NaN == NaN is false. With Equals, setting NaN again is
                // treated as no change.
                if (!_opacity.Equals( value ))
                {
                    // Only 0..1 or NaN is stored, and anything else is ignored silently. NaN is
                    // the unset state.
                    if ((value >= 0 && value <= 1) || double.IsNaN(value))
                    {
                        _opacity = value;
                        OnChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value specifying the color of the shadow.
        /// </summary>
        [C1Category("Shadow")]
        [C1Description("CommonShadow.Color", "Specifies the Color of the shadow.")]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Color equality compares the named state too, so a named color and the same ARGB
                // value made another way count as different.
                if (_color != value)
                {
                    _color = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Indicates whether the value of the Color property is not <see cref="Color.Empty"/>.
        /// </summary>
        /// <returns><b>True</b> if the Color property is not <see cref="Color.Empty"/>; otherwise, <b>false</b>.</returns>
        protected bool ShouldSerializeColor()
        {
            return _color != Color.Empty;
        }

        /// <summary>
        /// Resets the value of the Color property to <see cref="Color.Empty"/>.
        /// </summary>
        protected void ResetColor()
        {
            Color = Color.Empty;
        }

        /// <summary>
        /// Gets or sets the logical X offset of the shadow.
        /// </summary>
        [C1Category("Shadow")]
        [C1Description("CommonShadow.OffsetX", "Specifies the logical X offset of the shadow.")]
        [DefaultValue(double.NaN)]
        public double OffsetX
        {
            get
            {
                return _offsetX;
            }
            set
            {
                // Any value is accepted here, including NaN, which is the default. Equals keeps a
                // repeated NaN from raising OnChanged.
                if (!_offsetX.Equals(value))
                {
                    _offsetX = value;
                    OnChanged();
                }
            }
        }

		/// <summary>
		/// Gets or sets the Y offset of the shadow.
		/// </summary>
        [C1Category("Shadow")]
        [C1Description("CommonShadow.OffsetY", "Specifies the logical Y offset of the shadow.")]
        [DefaultValue(double.NaN)]
        public double OffsetY
        {
            get
            {
                return _offsetY;
            }
            set
            {
                if (!_offsetY.Equals(value))
                {
                    _offsetY = value;
                    OnChanged();
                }
            }
        }
        /// <summary>
		/// Gets or sets a value indicating whether the shadow is visible.
		/// </summary>
        [C1Category("Shadow")]
        [C1Description("CommonShadow.Visible", "Indicates whether the shadow is visible.")]
        [DefaultValue(false)]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnChanged();
                }
            }
        }
    }
}
