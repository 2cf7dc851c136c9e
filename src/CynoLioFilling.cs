using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents fill pattern used for rectangle gauge brushes.
    /// </summary>
    /// <remarks>
    ///   <para>CynoLioFilling is used to specify the brush type (e.g. hatch or solid color) as well as the style and colors to be used when painting
    ///   all kinds of graphic elements, such as circles, rectangles, rays and others.</para>
    ///   <para>The settings of this object allow specifying the brush fill opacity,
    ///   as well as the two colors to be used when painting.</para>
    ///   <para>The <see cref="CynoLioFilling"/> class can also calculate the brush reference on demand, which would be initialized with user-specified style and colors.</para>
    /// </remarks>
    public class CynoLioFilling
    {
        // Owner
        private GaugeElementOwner _owner;

        // Fields for brush settings
        private CynoLioBrushType _brushType = CynoLioBrushType.SolidColor;
        private Color _color = Color.Empty;
        private double _opacity = 1.0;
        private Color _color2 = Color.Empty;
        private double _opacity2 = 1.0;
        private bool _swapColors = false;
        private CynoLioHatchStyle _hatchStyle = CynoLioHatchStyle.BackwardDiagonal;
        private Image _textureImage;
        private WrapMode _wrapMode = WrapMode.Tile;
        /// <summary>
        /// While a brush is being built, this holds the shared preset named by CommonFillingName,
        /// and every property getter reads from it instead of the local field. It is null at all
        /// other times, so setters, Write and Assign work on the element's own values.
        /// </summary>
        private CommonFilling _cf;
        private string _commonFillingName = string.Empty;

        #region Construction
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CynoLioFilling()
        {
        }

        /// <exclude/>
        internal CynoLioFilling(GaugeElementOwner owner)
        {
            // The public constructor leaves the owner null. Changed then notifies nobody, but
            // GetBrush needs an owner for gradients, empty colours and preset lookup.
            _owner = owner;
        }
        #endregion

        #region XML Serialization
        // Read settings from the XML file
		internal void Read(XmlNode node)
		{
			// Each property is assigned through its setter, so a load raises one change
			// notification per value that differs. A missing attribute resets the property to the
			// same default that Write omits, so reading into a used instance keeps nothing from
			// before.
			CommonFillingName = C1.Framework.XmlUtil.Read(node, "commonFillingName", string.Empty);
 
			string st = C1.Framework.XmlUtil.Read(node, "brushType", string.Empty);
			if (st.Length > 0)
			{
				// Enum.Parse throws ArgumentException for a name the enum does not define, which
				// stops the rest of the load.
				BrushType = (CynoLioBrushType)Enum.Parse(typeof(CynoLioBrushType), st);
			}
			else
			{
				BrushType = CynoLioBrushType.SolidColor;
			}
 
			st = C1.Framework.XmlUtil.Read(node, "color", string.Empty);
			if (st.Length > 0)
			{
				Color = GaugeHelper.ParseColor(st);
			}
			else
			{
				ResetColor();
			}
 
			// The setter ignores an opacity outside 0..1, so the previous value stays rather than
			// falling back to 1.0.
			Opacity = C1.Framework.XmlUtil.Read(node, "opacity", 1.0);
 
			st = C1.Framework.XmlUtil.Read(node, "color2", string.Empty);
			if (st.Length > 0)
			{
				Color2 = GaugeHelper.ParseColor(st);
			}
			else
			{
				ResetColor2();
			}
 
			Opacity2 = C1.Framework.XmlUtil.Read(node, "opacity2", 1.0);
 
			SwapColors = C1.Framework.XmlUtil.Read(node, "swapColors", false);
 
			st = C1.Framework.XmlUtil.Read(node, "hatchStyle", string.Empty);
			if (st.Length > 0)
			{
				HatchStyle = (CynoLioHatchStyle)Enum.Parse(typeof(CynoLioHatchStyle), st);
			}
			else
			{
				HatchStyle = CynoLioHatchStyle.BackwardDiagonal;
			}
 
			st = C1.Framework.XmlUtil.Read(node, "wrapMode", string.Empty);
			if (st.Length > 0)
			{
				WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), st);
			}
			else
			{
				WrapMode = WrapMode.Tile;
			}
 
			TextureImage = C1.Framework.XmlUtil.ReadImage(node, "textureImage");
		}

		// Write settings to the XML file
		internal void Write(XmlWriter writer, string nodeName)
		{
			writer.WriteStartElement(nodeName);
			
			C1.Framework.XmlUtil.Write(writer, "commonFillingName", CommonFillingName, string.Empty);
			// Attributes equal to their defaults are skipped. Read restores exactly these defaults
			// when an attribute is absent (SolidColor, empty colours, 1.0, false,
			// BackwardDiagonal, Tile), so both lists must change together.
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
        #endregion

        /// <exclude/>
        internal void Assign(CynoLioFilling filling)
        {
            // Fields are copied directly, so no change notification is raised. The owner and any
            // active preset are not copied, and the texture refers to the same Image instance as
            // the source.
            _commonFillingName = filling._commonFillingName;
            _brushType = filling._brushType;
            _color = filling._color;
            _opacity = filling._opacity;
            _color2 = filling._color2;
            _opacity2 = filling._opacity2;
            _swapColors = filling._swapColors;
            _hatchStyle = filling._hatchStyle;
            _wrapMode = filling._wrapMode;
            _textureImage = filling._textureImage;
        }

        #region Public members
        /// <summary>
        /// Specifies the shared filling instance to inherit the fill colors and textures from.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string CommonFillingName
        {
            get
            {
                return _commonFillingName;
            }
            set
            {
                // Null becomes empty so GetAssignedFilling can test the length. Empty means no
                // shared preset.
                if (value == null) value = string.Empty;
                if (_commonFillingName != value)
                {
                    _commonFillingName = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the type of brush that is used to fill the element.
        /// Allows <c>SolidColor</c>, <c>Gradient</c>, <c>Hatch</c> and <c>Texture</c> brushes.
        /// </summary>
        /// <remarks>
        /// <para>The <c>SolidColor</c> brush is simply a solid color, the <c>Color</c> property of this class is used.</para>
        /// <para>The <c>Gradient</c> brush is the gradual transition from one color to another. <c>Color</c>, <c>Color2</c>,
        /// <c>SwapColors</c> and gradient-specific settings in the <c>CynoLioElement.FillGradient</c> object are used.</para>
        /// <para>A <c>Hatch</c> brush paints a pattern of lines (e.g. horizontal or diagonal lines).
        /// The lines of the pattern are painted with the primary color, and the areas between the lines
        /// are filled with the secondary color. <c>Color</c>, <c>Color2</c>, <c>SwapColors</c> and <c>HatchStyle</c> properties are used.</para>
        /// <para>The <c>Texture</c> brush paints using predefined image with the user-specified wrapping. <c>TextureImage</c> and <c>WrapMode</c>
        /// properties are used.</para>
        /// </remarks>
        [
        C1Description("CynoLioFilling.BrushType", "Specifies the type of brush that is used to fill the element."),
        DefaultValue(CynoLioBrushType.SolidColor)
        ]
        public CynoLioBrushType BrushType
        {
            get
            {
                // While a preset is in effect this returns the preset's value. The setter always
                // writes the local field, so during brush creation a locally set value is hidden
                // by the preset.
                if (_cf != null) return _cf.BrushType;
                return _brushType;
            }
            set
            {
                if (_brushType != value)
                {
                    _brushType = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the Color used to fill the element.
        /// </summary>
        /// <remarks>
        /// <para>If the <c>BrushType</c> is <c>Gradient</c>, this color is the first color used in the gradient.</para>
        /// <para>If the <c>BrushType</c> is <c>Hatch</c>, this color is the hatch color.</para>
        /// </remarks>
        [
        C1Description("CynoLioFilling.Color", "Specifies the Color used to fill the element."),
        ]
        public Color Color
        {
            get
            {
                if (_cf != null) return _cf.Color;
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    Changed();
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeColor()
        {
            return Color != Color.Empty;
        }

        /// <exclude/>
        protected void ResetColor()
        {
            Color = Color.Empty;
        }

        /// <summary>
        /// Specifies the opacity of the first color between 0.0 (completely transparent) and 1.0 (opaque).
        /// </summary>
        [
        C1Description("CynoLioFilling.Opacity", "Specifies the opacity of the first color between 0.0 (completely transparent) and 1.0 (opaque)."),
        DefaultValue(1.0),
        TypeConverter(typeof(OpacityConverter))
        ]
        public double Opacity
        {
            get
            {
                if (_cf != null) return _cf.Opacity;
                return _opacity;
            }
            set
            {
                // Values outside 0..1, and NaN, fail the range test and are dropped without error
                // or notification.
                if (_opacity != value && 0 <= value && value <= 1)
                {
                    _opacity = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the second Color that can be used in a gradient or hatch brush.
        /// </summary>
        [
        C1Description("CynoLioFilling.Color2", "Specifies the second Color that can be used in a gradient or hatch brush."),
        ]
        public Color Color2
        {
            get
            {
                if (_cf != null) return _cf.Color2;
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
            return Color2 != Color.Empty;
        }

        /// <exclude/>
        protected void ResetColor2()
        {
            Color2 = Color.Empty;
        }

        /// <summary>
        /// Specifies the opacity of the second color between 0.0 (completely transparent) and 1.0 (opaque).
        /// </summary>
        [
        C1Description("CynoLioFilling.Opacity2", "Specifies the opacity of the second color between 0.0 (completely transparent) and 1.0 (opaque)."),
        DefaultValue(1.0),
        TypeConverter(typeof(OpacityConverter))
        ]
        public double Opacity2
        {
            get
            {
                if (_cf != null) return _cf.Opacity2;
                return _opacity2;
            }
            set
            {
                if (_opacity2 != value && 0 <= value && value <= 1)
                {
                    _opacity2 = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Indicates if the <c>Color</c> should be used instead of <c>Color2</c> and vice versa.
        /// </summary>
        [
        C1Description("CynoLioFilling.SwapColors", "Indicates if the Color should be used instead of Color2 and vice versa."),
        DefaultValue(false)
        ]
        public bool SwapColors
        {
            get
            {
                if (_cf != null) return _cf.SwapColors;
                return _swapColors;
            }
            set
            {
                if (_swapColors != value)
                {
                    _swapColors = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the style of a hatch brush.
        /// </summary>
        [
        C1Description("CynoLioFilling.HatchStyle", "Specifies the style of a hatch brush."),
        DefaultValue(CynoLioHatchStyle.BackwardDiagonal),
        Editor(typeof(HatchStyleEditor), typeof(UITypeEditor))
        ]
        public CynoLioHatchStyle HatchStyle
        {
            get
            {
                if (_cf != null) return _cf.HatchStyle;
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
        /// The Image in texture brush.
        /// </summary>
        [
        C1Description("CynoLioFilling.TextureImage", "The Image in texture brush."),
        DefaultValue(null),
        ]
        public Image TextureImage
        {
            get
            {
                if (_cf != null) return _cf.TextureImage;
                return _textureImage;
            }
            set
            {
                if (_textureImage != value)
                {
                    _textureImage = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the wrap mode for the texture brush.
        /// </summary>
        [
        C1Description("CynoLioFilling.WrapMode", "Specifies the wrap mode for the texture brush."),
        DefaultValue(WrapMode.Tile),
        ]
        public WrapMode WrapMode
        {
            get
            {
                if (_cf != null) return _cf.WrapMode;
                return _wrapMode;
            }
            set
            {
                if (_wrapMode != value)
                {
                    _wrapMode = value;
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

        private void Changed()
        {
            if (_owner != null) _owner.Invalidate(true);
        }

        /// <summary>
        /// Each call creates a new brush, which the caller must dispose. Texture without an image,
        /// and any brush type not handled here, return null.
        /// </summary>
        internal Brush GetBrush(ElementBounds r)
        {
            Brush br = null;
            // The preset is resolved once per call and parked in _cf so every getter below reads
            // from one source. The finally clears it even if brush creation throws.
            _cf = GetAssignedFilling();
            try
            {
                switch (BrushType)
                {
                    // Solid color
                    case CynoLioBrushType.SolidColor:
                        br = new SolidBrush(GetColor());
                        break;

                    // Gradient
                    case CynoLioBrushType.Gradient:
                        // A null bounds, or one of 1 unit or less in either dimension, gets a
                        // solid brush of the first colour instead of a gradient.
                        if (r != null && r.Width > 1 && r.Height > 1)
                        {
                            br = _owner.Gradient.GetBrushFromGradient(r, GetColor(), GetColor2());
                        }
                        else
                        {
                            br = new SolidBrush(GetColor());
                        }
                        break;

                    // Hatch style brush
                    case CynoLioBrushType.Hatch:
                        // The cast maps by numeric value, so CynoLioHatchStyle members must keep
                        // the same values as System.Drawing.Drawing2D.HatchStyle.
                        br = new HatchBrush((HatchStyle)HatchStyle, GetColor(), GetColor2());
                        break;

                    // Texture brush
                    case CynoLioBrushType.Texture:
                        if (TextureImage != null)
                        {
                            br = new TextureBrush(TextureImage, WrapMode);
                        }
                        break;
                }
            }
            finally
            {
                _cf = null;
            }
            return br;
        }

        /// <summary>
        /// Works like the other overload, but the ARGB value baseColor stands in for the first
        /// colour. Texture is not handled here, so it yields null.
        /// </summary>
        internal Brush GetBrush(ElementBounds r, int baseColor)
        {
            Brush br = null;
            _cf = GetAssignedFilling();
            try
            {
                switch (BrushType)
                {
                    // Solid color
                    case CynoLioBrushType.SolidColor:
                        br = new SolidBrush(GetColor(baseColor));
                        break;

                    // Gradient
                    case CynoLioBrushType.Gradient:
                        if (r != null && r.Width > 1 && r.Height > 1)
                        {
                            br = _owner.Gradient.GetBrushFromGradient(r, GetColor(baseColor), GetColor2(baseColor));
                        }
                        else
                        {
                            br = new SolidBrush(GetColor(baseColor));
                        }
                        break;

                    // Hatch style brush
                    case CynoLioBrushType.Hatch:
                        br = new HatchBrush((HatchStyle)HatchStyle, GetColor(baseColor), GetColor2(baseColor));
                        break;
                }
            }
            finally
            {
                _cf = null;
            }
            return br;
        }

        private Color GetColor()
        {
            // With SwapColors the first slot receives Color2 with Opacity2, and GetColor2 mirrors
            // this.
            if (!SwapColors) return GetFirstColor();
            return GetSecondColor();
        }

        private Color GetColor(int baseColor)
        {
            // FromArgb(int) takes alpha from the top byte of baseColor. Opacity and the ambient
            // fallback are not applied to it, e.g. 0x80FF0000 gives red at alpha 128.
            if (!SwapColors) return Color.FromArgb(baseColor);
            return GetSecondColor();
        }

        private Color GetColor2()
        {
            if (!SwapColors) return GetSecondColor();
            return GetFirstColor();
        }

        private Color GetColor2(int baseColor)
        {
            if (!SwapColors) return GetSecondColor();
            return Color.FromArgb(baseColor);
        }

        private Color GetFirstColor()
        {
            Color color = Color;
            if (color.IsEmpty)
            {
                // An empty colour falls back to the container's ambient back colour, which needs a
                // non-null owner.
                color = _owner.GaugeContainer.BackColor;
            }
            // Opacity replaces the colour's alpha rather than scaling it, rounded to the nearest
            // step. For example, 0.5 gives (int)(127.5 + 0.5) = 128 and 0.3 gives 77. At exactly
            // 1.0 the colour's own alpha is kept.
            if (Opacity < 1.0)
            {
                color = Color.FromArgb((int)(Opacity * 255 + 0.5), color);
            }
            return color;
        }

        private Color GetSecondColor()
        {
            Color color2 = Color2;
            if (color2.IsEmpty)
            {
                color2 = _owner.GaugeContainer.BackColor;
            }
            if (Opacity2 < 1.0)
            {
                color2 = Color.FromArgb((int)(Opacity2 * 255 + 0.5), color2);
            }
            return color2;
        }

        /// <summary>
        /// Gauge-level presets win over container-wide ones of the same name. If neither yields
        /// one, null is returned and the element's own settings are used.
        /// </summary>
        private CommonFilling GetAssignedFilling()
        {
            CommonFilling cf = null;
            string name = CommonFillingName;
            if (name.Length > 0)
            {
                // Gauge may be null, and then only the container's global presets are searched.
                CynoLioBase gauge = _owner.Gauge;
                if (gauge != null) cf = gauge.CommonFillings[name];
                if (cf == null) cf = _owner.GaugeContainer.CommonFillings[name];
            }
            return cf;
        }
        #endregion
    }
}
