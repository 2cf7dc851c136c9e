using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio 
{
	/// <summary>
	/// Provides settings of displaying of gauge elements, stores in common resource collection.
	/// </summary>
    public class CommonFilling : CommonItem
    {
		/// <summary>
		/// Every attribute that is absent resets to the default that Write omits. An unknown enum
		/// name makes Enum.Parse throw.
		/// </summary>
		internal override void Read(XmlNode nodeBase)
		{
            this.Name = C1.Framework.XmlUtil.Read(nodeBase, "name", string.Empty);
            string brushTypeStr = C1.Framework.XmlUtil.Read(nodeBase, "brushType", string.Empty);
            if (brushTypeStr.Length > 0)
            {
                BrushType = (CynoLioBrushType)Enum.Parse(typeof(CynoLioBrushType), brushTypeStr);
            }
            else
            {
                BrushType = CynoLioBrushType.SolidColor;
            }
            string colorStr = C1.Framework.XmlUtil.Read(nodeBase, "color", string.Empty);
            if (colorStr.Length > 0)
            {
                Color = GaugeHelper.ParseColor(colorStr);
            }
            else
            {
                ResetColor();
            }
            // Values outside 0 to 1 are ignored by the setter, so an out-of-range saved opacity
            // leaves the previous value in place.
            Opacity = C1.Framework.XmlUtil.Read(nodeBase, "opacity", 1.0);
            colorStr = C1.Framework.XmlUtil.Read(nodeBase, "color2", string.Empty);
            if (colorStr.Length > 0)
            {
                Color2 = GaugeHelper.ParseColor(colorStr);
            }
            else
            {
                ResetColor2();
            }
            Opacity2 = C1.Framework.XmlUtil.Read(nodeBase, "opacity2", 1.0);
            SwapColors = C1.Framework.XmlUtil.Read(nodeBase, "swapColors", false);
            string hatchStyleStr = C1.Framework.XmlUtil.Read(nodeBase, "hatchStyle", string.Empty);
            if (hatchStyleStr.Length > 0)
            {
                HatchStyle = (CynoLioHatchStyle)Enum.Parse(typeof(CynoLioHatchStyle), hatchStyleStr);
            }
            else
            {
                HatchStyle = CynoLioHatchStyle.BackwardDiagonal;
            }
            string wrapModeStr = C1.Framework.XmlUtil.Read(nodeBase, "wrapMode", string.Empty);
            if (wrapModeStr.Length > 0)
            {
                WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), wrapModeStr);
            }
            else
            {
                // Tile is also the default that Write omits, which keeps the round trip
                // consistent.
                WrapMode = WrapMode.Tile;
            }
            // A missing texture is read back as whatever ReadImage returns for an absent
            // attribute. The previous image is always replaced.
            TextureImage = C1.Framework.XmlUtil.ReadImage(nodeBase, "textureImage");
		}

		internal override void Write(XmlWriter writer)
		{
            writer.WriteStartElement("commonFilling");
            C1.Framework.XmlUtil.Write(writer, "name", Name, string.Empty);
            if (BrushType != CynoLioBrushType.SolidColor)
            {
                writer.WriteAttributeString("brushType", BrushType.ToString());
            }
            if (ShouldSerializeColor())
            {
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            C1.Framework.XmlUtil.Write(writer, "opacity", Opacity, 1.0);
            if (ShouldSerializeColor2())
            {
                writer.WriteAttributeString("color2", GaugeHelper.ColorToString(Color2));
            }
            C1.Framework.XmlUtil.Write(writer, "opacity2", Opacity2, 1.0);
            C1.Framework.XmlUtil.Write(writer, "swapColors", SwapColors, false);
            if (HatchStyle != CynoLioHatchStyle.BackwardDiagonal)
            {
                writer.WriteAttributeString("hatchStyle", HatchStyle.ToString());
            }
            if (WrapMode != WrapMode.Tile)
            {
                writer.WriteAttributeString("wrapMode", WrapMode.ToString());
            }
            C1.Framework.XmlUtil.WriteImage(writer, "textureImage", TextureImage);
            writer.WriteEndElement();
		}

		internal override CommonItem CreateInstance()
		{	
			return new CommonFilling();
		}

		/// <summary>
		/// Fields are assigned directly, so the owner is not invalidated. The texture Image
		/// reference is shared with the source, not copied.
		/// </summary>
		internal override void CopyFrom(CommonItem obj)
		{
			CommonFilling source = (CommonFilling)obj;
            _brushType = source._brushType;
            _color = source._color;
            _opacity = source._opacity;
            _color2 = source._color2;
            _opacity2 = source._opacity2;
            _swapColors = source._swapColors;
            _hatchStyle = source._hatchStyle;
            _wrapMode = source._wrapMode;
            _textureImage = source._textureImage;
		}

        /// <summary>
        /// Gets or sets a value of the CynoLioBrushType type that specifies the type of brush that is used to fill the element.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.BrushType", "Specifies the type of brush that is used to fill the element.")]
        [DefaultValue(CynoLioBrushType.SolidColor)]
        public CynoLioBrushType BrushType
        {
            get
            {
                return _brushType;
            }
            set
            {
                if (_brushType != value)
                {
                    _brushType = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the System.Drawing.Color type that specifies the Color used to fill the element.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.Color", "Specifies the Color used to fill the element.")]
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
        /// Gets or sets a double value that specifies the opacity of the first color between 0.0 (completely transparent) and 1.0 (opaque).
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.Opacity", "Specifies the opacity of the first color between 0.0 (completely transparent) and 1.0 (opaque).")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1.0)]
        public double Opacity
        {
            get 
            {
                return _opacity;
            }
            set
            {
                // A value outside 0 to 1 is dropped silently, with no exception.
                if (_opacity != value && value >= 0 && value <= 1)
                {
                    _opacity = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the System.Drawing.Color type that specifies the second Color that can be used in a gradient or hatch brush.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.Color2", "Specifies the second Color that can be used in a gradient or hatch brush.")]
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
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Resets the Color2 to its default value.
        /// </summary>
        protected void ResetColor2()
        {
            Color2 = Color.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether the Color2 should be persisted.
        /// </summary>
        protected bool ShouldSerializeColor2()
        {
            return Color2 != Color.Empty;
        }

        /// <summary>
        /// Gets or sets a double value that specifies the opacity of the second color between 0.0 (completely transparent) and 1.0 (opaque).
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.Opacity2", "Specifies the opacity of the second color between 0.0 (completely transparent) and 1.0 (opaque).")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1.0)]
        public double Opacity2
        {
            get
            {
                return _opacity2;
            }
            set
            {
                // Same range rule as Opacity: anything outside 0 to 1 is ignored.
                if (_opacity2 != value && value >= 0 && value <= 1)
                {
                    _opacity2 = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value that indicates if the System.Drawing.Color should be used instead of Color2 and vice versa.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.SwapColors", "Indicates if the Color should be used instead of Color2 and vice versa.")]
        [DefaultValue(false)]
        public bool SwapColors
        {
            get
            {
                return _swapColors;
            }
            set
            {
                if (_swapColors != value)
                {
                    _swapColors = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the CynoLioHatchStyle type that specifies the style of a hatch brush.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.HatchStyle", "Specifies the style of a hatch brush.")]
        [DefaultValue(CynoLioHatchStyle.BackwardDiagonal)]
        [Editor(typeof(C1.Win.CynoLio.Design.HatchStyleEditor), typeof(UITypeEditor))]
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
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a System.Drawing.Image value that represents the Image in texture brush.
        /// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.TextureImage", "The Image in texture brush.")]
        [DefaultValue(null)]
        public Image TextureImage
        {
            get 
            {
                return _textureImage;
            }
            set
            {
                if (_textureImage != value)
                {
                    _textureImage = value;
                    OnChanged();
                }
            }
        }

		/// <summary>
		/// Gets or sets a value of the WrapMode type that specifies the wrap mode for the texture brush.
		/// </summary>
        [C1Category("Filling")]
        [C1Description("CommonFilling.WrapMode", "Specifies the wrap mode for the texture brush.")]
        [DefaultValue(WrapMode.Tile)]
        public WrapMode WrapMode
        {
            get
            {
                return _wrapMode;
            }
            set
            {
                if (_wrapMode != value)
                {
                    _wrapMode = value;
                    OnChanged();
                }
            }
        }

        private double _opacity = 1.0;
        private double _opacity2 = 1.0;
        private Color _color = Color.Empty;
        private Color _color2 = Color.Empty;
        private CynoLioBrushType _brushType = CynoLioBrushType.SolidColor;
        private CynoLioHatchStyle _hatchStyle = CynoLioHatchStyle.BackwardDiagonal;
        private Image _textureImage;
        /// <summary>
        /// This field starts at the first WrapMode member, while the property declares a default of
        /// Tile. A new instance therefore does not report the declared default until it is set or
        /// read from XML.
        /// </summary>
        private WrapMode _wrapMode;
        private bool _swapColors;
    }
}
