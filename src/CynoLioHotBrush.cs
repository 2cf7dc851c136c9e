using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents the hatch brush used to paint the selection over the hot item
    /// (the gauge element under the mouse).
    /// </summary>
    /// <remarks>
    /// The hot item is filled with a hatch pattern: the lines are painted with <see cref="Color1"/>
    /// and the areas between them with <see cref="Color2"/>, both at the given <see cref="Opacity"/>.
    /// </remarks>
    public class CynoLioHotBrush
    {
        // Owner
        private IGaugeElementOwner _owner;

        // Fields for brush settings
        private Color _color1 = GaugeConstants.defaultColor1;
        private Color _color2 = GaugeConstants.defaultColor2;
        private CynoLioHatchStyle _hatchStyle = GaugeConstants.defaultHatchStyle;
        private double _opacity = GaugeConstants.default48;

        #region Construction
        /// <exclude/>
        internal CynoLioHotBrush(IGaugeElementOwner owner)
        {
            _owner = owner;
        }
        #endregion

        #region XML Serialization
        // Read settings from the XML file
        internal void Read(XmlNode node)
        {
            // A missing attribute resets the property to the same default that Write omits.
            string st = C1.Framework.XmlUtil.Read(node, "color1", string.Empty);
            if (st.Length > 0)
            {
                Color1 = GaugeHelper.ParseColor(st);
            }
            else
            {
                ResetColor1();
            }

            st = C1.Framework.XmlUtil.Read(node, "color2", string.Empty);
            if (st.Length > 0)
            {
                Color2 = GaugeHelper.ParseColor(st);
            }
            else
            {
                ResetColor2();
            }

            st = C1.Framework.XmlUtil.Read(node, "hatchStyle", string.Empty);
            if (st.Length > 0)
            {
                // Enum.Parse throws ArgumentException for a name the enum does not define.
                HatchStyle = (CynoLioHatchStyle)Enum.Parse(typeof(CynoLioHatchStyle), st);
            }
            else
            {
                HatchStyle = GaugeConstants.defaultHatchStyle;
            }

            // The setter ignores an opacity outside 0..1, so the previous value stays.
            Opacity = C1.Framework.XmlUtil.Read(node, "opacity", GaugeConstants.default48);
        }

        // Write settings to the XML file
        internal void Write(XmlWriter writer, string nodeName)
        {
            writer.WriteStartElement(nodeName);

            // Attributes equal to their defaults are skipped; Read restores the same defaults.
            if (ShouldSerializeColor1())
            {
                writer.WriteAttributeString("color1", GaugeHelper.ColorToString(Color1));
            }
            if (ShouldSerializeColor2())
            {
                writer.WriteAttributeString("color2", GaugeHelper.ColorToString(Color2));
            }
            if (HatchStyle != GaugeConstants.defaultHatchStyle)
            {
                writer.WriteAttributeString("hatchStyle", HatchStyle.ToString());
            }
            C1.Framework.XmlUtil.Write(writer, "opacity", Opacity, GaugeConstants.default48);

            writer.WriteEndElement();
        }
        #endregion

        #region Public members
        /// <summary>
        /// Specifies the color of the hatch lines.
        /// </summary>
        [C1Description("CynoLioHotBrush.Color1", "Specifies the color of the hatch lines.")]
        public Color Color1
        {
            get
            {
                return _color1;
            }
            set
            {
                if (_color1 != value)
                {
                    _color1 = value;
                    Changed();
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeColor1()
        {
            return Color1 != GaugeConstants.defaultColor1;
        }

        /// <exclude/>
        protected void ResetColor1()
        {
            Color1 = GaugeConstants.defaultColor1;
        }

        /// <summary>
        /// Specifies the color of the areas between the hatch lines.
        /// </summary>
        [C1Description("CynoLioHotBrush.Color2", "Specifies the color of the areas between the hatch lines.")]
        public Color Color2
        {
            get
            {
                return _color2;
            }
            set
            {
                if (_color2 != value)
                {
                    _color2 = value;
                    Changed();
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeColor2()
        {
            return Color2 != GaugeConstants.defaultColor2;
        }

        /// <exclude/>
        protected void ResetColor2()
        {
            Color2 = GaugeConstants.defaultColor2;
        }

        /// <summary>
        /// Specifies the hatch style of the brush.
        /// </summary>
        [
        C1Description("CynoLioHotBrush.HatchStyle", "Specifies the hatch style of the brush."),
        DefaultValue(GaugeConstants.defaultHatchStyle),
        Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))
        ]
        public CynoLioHatchStyle HatchStyle
        {
            get
            {
                return _hatchStyle;
            }
            set
            {
                if (_hatchStyle != value)
                {
                    _hatchStyle = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the opacity of the brush between 0.0 (completely transparent) and 1.0 (opaque).
        /// </summary>
        [
        C1Description("CynoLioHotBrush.Opacity", "Specifies the opacity of the brush between 0.0 (completely transparent) and 1.0 (opaque)."),
        DefaultValue(GaugeConstants.default48),
        TypeConverter(typeof(OpacityConverter))
        ]
        public double Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                // Values outside 0..1, and NaN, are dropped without error or notification.
                if (_opacity != value && 0 <= value && value <= 1)
                {
                    _opacity = value;
                    Changed();
                }
            }
        }
        #endregion // Public members

        #region Internal
        private void Changed()
        {
            // The hot item is painted over the cached images, so they need not be rebuilt.
            _owner.Invalidate(false);
        }
        #endregion
    }
}
