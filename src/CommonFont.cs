/*
 * Stores named text settings (a color, a font and a logical font size) for the common resource
 * collection. Read and Write move these settings to and from a "commonFont" XML element and omit
 * values that are still at their defaults. The property setters raise OnChanged only when a value
 * changes and is allowed, while CopyFrom copies the fields without any notification.
 */
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Xml;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents font settings, stores in common resource collection.
    /// </summary>
    public class CommonFont : CommonItem 
    {
        /// <summary>
        /// NaN means no size is set; this is the default, and Write omits it.
        /// </summary>
        private double _fontSize = double.NaN;
        private Color _color = Color.Empty;
        private Font _font;

        /// <summary>
        /// Every attribute that is absent resets its property to the default, so loading into a
        /// used instance leaves no old values behind.
        /// </summary>
        internal override void Read(XmlNode nodeBase)
        {
            Name = C1.Framework.XmlUtil.Read(nodeBase, "name", string.Empty);
            string colorStr = C1.Framework.XmlUtil.Read(nodeBase, "color", string.Empty);
            if (colorStr.Length > 0)
            {
                Color = GaugeHelper.ParseColor(colorStr); 
            }
            else
            {
                ResetColor();
            }
            string fontStr = C1.Framework.XmlUtil.Read(nodeBase, "font", string.Empty);
            if (fontStr.Length > 0)
            {
                // The Font type converter with the invariant culture reads the same text that
                // Write produced with it, whatever the machine's regional settings.
                TypeConverter fontCvt = TypeDescriptor.GetConverter(typeof(Font));
                Font = (Font)fontCvt.ConvertFromString(null, CultureInfo.InvariantCulture, fontStr);
            }
            else
            {
                // No "font" attribute means null, matching Write, which skips the attribute when
                // Font is null.
                Font = null;
            }
            // An absent or stored NaN size stays unset; a stored value of zero or below is
            // rejected by the setter, and the previous size is kept.
            FontSize = C1.Framework.XmlUtil.Read(nodeBase, "fontSize", double.NaN);
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("commonFont");
            C1.Framework.XmlUtil.Write(writer, "name", Name, string.Empty);
            if (ShouldSerializeColor())
            {
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            if (Font != null)
            {
                TypeConverter fontCvt = TypeDescriptor.GetConverter(typeof(Font));
                string fontStr = fontCvt.ConvertToString(null, CultureInfo.InvariantCulture, Font);
                writer.WriteAttributeString("font", fontStr);
            }
            C1.Framework.XmlUtil.Write(writer, "fontSize", FontSize, double.NaN);
            writer.WriteEndElement();
        }

        internal override CommonItem CreateInstance()
        {
            return new CommonFont();
        }

        /// <summary>
        /// The fields are assigned directly, so no OnChanged is raised, and both items then refer
        /// to the same Font object.
        /// </summary>
        internal override void CopyFrom(CommonItem obj)
        {
            CommonFont source = (CommonFont)obj;
            _color = source._color;
            _font = source._font;
            _fontSize = source._fontSize;
        }

        /// <summary>
        /// Gets or sets a value of the System.Drawing.Color type that specifies the Color used to display text labels.
        /// </summary>
        [C1Category("Font")]
        [C1Description("CommonFont.Color", "Specifies the Color used to display text labels.")]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Resets the Color to its default value.
        /// </summary>
        protected void ResetColor()
        {
            Color = Color.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether the Color should be persisted.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            return Color != Color.Empty;
        }

        /// <summary>
        /// Gets or sets a value of the System.Drawing.Font type that specifies the font used to display text labels.
        /// </summary>
        [C1Category("Font")]
        [C1Description("CommonFont.Font", "Specifies the font used to display text labels.")]
        [DefaultValue(null)]
        [Localizable(true)]
        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Fonts are compared with the inequality operator, so assigning a different Font
                // with identical settings still raises OnChanged.
                if (_font != value)
                {
                    _font = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a double value that specifies the scalable font size.
        /// </summary>
        [C1Category("Font")]
        [C1Description("CommonFont.FontSize", "Logical value representing the scalable font size.")]
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                if (_fontSize != value)
                {
                    // Only NaN or a positive value is accepted: 12.5 is stored, while 0 or -3 is
                    // ignored without error and the old size stays.
                    if (double.IsNaN(value) || value > 0)
                    {
                        _fontSize = value;
                        OnChanged();
                    }
                }
            }
        }
    }
}
