using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents border settings, stores in common resource collection.
    /// </summary>
    public class CommonBorder : CommonItem 
    {
        /// <summary>
        /// A thickness of zero is never stored, because the setter ignores it. Negative values mean
        /// a width in pixels.
        /// </summary>
        private double _thickness = 0.1;
        private CynoLioBorderStyle _lineStyle = CynoLioBorderStyle.Solid;
        private Color _color = Color.Empty;

        /// <summary>
        /// Any attribute that is missing falls back to the same default that Write omits, so a
        /// round trip restores the default values.
        /// </summary>
        internal override void Read(XmlNode nodeBase)
        {
            Name = C1.Framework.XmlUtil.Read(nodeBase, "name", string.Empty);
            string lineStyleStr = C1.Framework.XmlUtil.Read(nodeBase, "lineStyle", string.Empty);
            if (lineStyleStr.Length > 0)
            {
                // Enum.Parse throws on an unknown style name; there is no fallback here.
                LineStyle = (CynoLioBorderStyle)Enum.Parse(typeof(CynoLioBorderStyle), lineStyleStr);
            }
            else
            {
                LineStyle = CynoLioBorderStyle.Solid;
            }
            Thickness = C1.Framework.XmlUtil.Read(nodeBase, "thickness", 0.1);
            string colorStr = C1.Framework.XmlUtil.Read(nodeBase, "color", string.Empty);
            if (colorStr.Length > 0)
            {
                Color = GaugeHelper.ParseColor(colorStr);
            }
            else
            {
                ResetColor();
            }
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("commonBorder");
            C1.Framework.XmlUtil.Write(writer, "name", Name, string.Empty);
            // Solid is the default and is written only when it differs; Read restores Solid when
            // the attribute is absent.
            if (LineStyle != CynoLioBorderStyle.Solid)
            {
                writer.WriteAttributeString("lineStyle", LineStyle.ToString());
            }
            C1.Framework.XmlUtil.Write(writer, "thickness", Thickness, 0.1);
            if (ShouldSerializeColor())
            {
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            writer.WriteEndElement();
        }

        internal override CommonItem CreateInstance()
        {
            return new CommonBorder();
        }

        /// <summary>
        /// Copies into this instance from obj, not the other way round. Fields are set directly, so
        /// the owner is not invalidated.
        /// </summary>
        internal override void CopyFrom(CommonItem obj)
        {
            CommonBorder source = (CommonBorder)obj;
            _lineStyle = source._lineStyle;
            _thickness = source._thickness;
            _color = source._color;
        }

        /// <summary>
        /// Gets or sets a value of the CynoLioBorderStyle type that specifies the style of lines drawn with a border.
        /// </summary>
        [C1Category("Border")]
        [C1Description("CommonBorder.LineStyle", "Specifies the style of lines drawn with a border.")]
        [DefaultValue(CynoLioBorderStyle.Solid)]
        public CynoLioBorderStyle LineStyle 
        {
            get 
            {
                return _lineStyle;
            }
            set 
            {
                if (_lineStyle != value)
                {
                    _lineStyle = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a double value that specifies the logical thickness of the border.
        /// </summary>
        [C1Category("Border")]
        [C1Description("CommonBorder.Thickness", "Specifies the logical thickness of the border. Negative value specifies the border width in pixels.")]
        [DefaultValue(0.1)]
        public double Thickness 
        {
            get
            {
                return _thickness;
            }
            set
            {
                // Setting 0 is silently ignored and leaves the previous thickness in place.
                if (_thickness != value && value != 0)
                {
                    _thickness = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the System.Drawing.Color type that specifies the Color of the border.
        /// </summary>
        [C1Category("Border")]
        [C1Description("CommonBorder.Color", "Specifies the Color of the border.")]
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
            // Color.Empty means no color is set, and nothing is written for it.
            return Color != Color.Empty;
        }
    }
}
