/*
 * Draws numeric labels along a radial or linear gauge scale, and saves and loads their settings as
 * XML attributes. Draw applies the owner's clipping and then hands off to the radial or linear
 * routine, chosen by the owner type. Afterwards it registers any clickable text regions with the
 * container. Both routines follow the same pipeline: choose the values to label through the
 * decorator's add routines, resolve color and font from a named common font or from the local
 * properties, and format each value after applying ValueFactor and ValueOffset. A pending event
 * may rewrite the text, which is then measured, placed, rotated and drawn. Property setters raise
 * OnPropertyChanged only on a real change and silently drop rejected values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Win.CynoLio.Localization;
using C1.Framework;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio
{

    /// <summary>
    /// Represents a set of numeric labels drawn along the scale of a gauge at a given interval.
    /// </summary>
    public partial class CynoLioLabels : CynoLioScaleDecorator
    {
        #region fields

        /// <summary>
        /// Multiplier applied to each scale value before formatting. The constructor sets it to 1,
        /// so labels show raw scale values by default.
        /// </summary>
        private double _valueFactor;
        /// <summary>
        /// Added after ValueFactor has been applied. It keeps the field default of 0 from
        /// construction.
        /// </summary>
        private double _valueOffset;
        /// <summary>
        /// When non-empty and resolvable through GetCommonFont, the color, base font and start font
        /// size come from the named template while drawing, and the local Color, Font and FontSize
        /// are not read.
        /// </summary>
        private string _commonFontName;
        /// <summary>
        /// Color.Empty means unset. Drawing then falls back to the container's ForeColor, unless
        /// value colors are defined, in which case this color is not used at all.
        /// </summary>
        private Color _color;
        /// <summary>
        /// Null means drawing takes the container's Font as the base family, style and character
        /// set.
        /// </summary>
        private Font _font;
        /// <summary>
        /// Start font size in logical units. NaN leaves the base font at its own size, and
        /// FontSize2 is then not consulted.
        /// </summary>
        private double _fontSize;
        /// <summary>
        /// End font size. When a start size is set and this differs from it, each label's font size
        /// is interpolated between the two by the label's position.
        /// </summary>
        private double _fontSize2;
        /// <summary>
        /// Numeric format string passed to double.ToString. Empty means
        /// GaugeConstants.defaultFormatString is used.
        /// </summary>
        private string _format;
        /// <summary>
        /// Text angle in degrees. The draw routines compare its normalized value exactly against 0,
        /// 90, 180 and 270 to pick a placement branch.
        /// </summary>
        private double _textAngle;
        /// <summary>
        /// Center, In or Out. It selects which edge of the measured text meets the label point in
        /// the direction that OrthogonalOffset also moves. A reversed scale (negative sweep or
        /// Reversed axis) swaps In and Out.
        /// </summary>
        private CynoLioAlignment _orthogonalAlignment;
        /// <summary>
        /// Logical units, scaled by ScaleFactor on radial gauges and by PixelFactor on linear ones
        /// before use.
        /// </summary>
        private double _orthogonalOffset;
        /// <summary>
        /// Read only by the radial routine. When true, labels turn with the scale angle instead of
        /// keeping a fixed orientation.
        /// </summary>
        private bool _isRotated;
        /// <summary>
        /// Read only by the rotated radial paths. It lets text that would read upside down turn
        /// half a turn, or swap its alignments.
        /// </summary>
        private bool _allowFlip;

        #endregion

        /// <summary>
        /// Returns the fixed name this decorator kind reports as its schema path.
        /// </summary>
        internal override string GetSchemaPath()
        {
            return "labels";
        }

        /// <summary>
        /// Base parameters are loaded first, then the label attributes, each through its property
        /// setter, so invalid values are dropped and changes raise OnPropertyChanged. Color, font
        /// and orthogonal alignment fall back explicitly when their attribute string is empty, so a
        /// node without them resets those properties rather than keeping the current values. The
        /// other reads pass their default value to XmlUtil.Read.
        /// </summary>
        internal override void LoadDecoratorParams(System.Xml.XmlNode node)
        {
            base.LoadDecoratorParams(node);
            ValueFactor = XmlUtil.Read(node, "valueFactor", 1d);
            ValueOffset = XmlUtil.Read(node, "valueOffset", 0d);
            CommonFontName = XmlUtil.Read(node, "commonFontName", string.Empty);

            string str;
            // An empty string stands for an absent color and restores Color.Empty through
            // ResetColor, so ParseColor is never handed an empty string.
            str = XmlUtil.Read(node, "color", string.Empty);
            if (str.Length > 0)
            {
                Color = GaugeHelper.ParseColor(str);
            }
            else
            {
                ResetColor();
            }

            str = XmlUtil.Read(node, "font", string.Empty);
            if (str.Length > 0)
            {
                // The Font type converter's invariant-culture string is the same form
                // SaveDecoratorParams writes, so a saved font reads back identically whatever the
                // current culture is.
                var ftc = TypeDescriptor.GetConverter(typeof(Font));
                Font = (Font)ftc.ConvertFromInvariantString(str);
            }
            else
            {
                Font = null;
            }

            // NaN is the default and means the size is unset. The FontSize setter accepts NaN or
            // any positive number and ignores zero or negatives.
            FontSize = XmlUtil.Read(node, "fontSize", double.NaN);
            FontSize2 = XmlUtil.Read(node, "fontSize2", double.NaN);
            Format = XmlUtil.Read(node, "format", string.Empty);
            TextAngle = XmlUtil.Read(node, "textAngle", 0d);

            str = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (str.Length > 0)
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not a
                // CynoLioAlignment member.
                OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), str);
            }
            else
            {
                // Center is the default, and it is the one alignment the save methods do not
                // write.
                OrthogonalAlignment = CynoLioAlignment.Center;
            }

            OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0d);
            // These two flags are read whatever the owner type is, while saving writes them only
            // for a radial owner.
            IsRotated = XmlUtil.Read(node, "isRotated", false);
            AllowFlip = XmlUtil.Read(node, "allowFlip", false);
        }

        /// <summary>
        /// Writer counterpart of LoadDecoratorParams. Each attribute name here must match the name
        /// read there, or a save and load loses the value. Color, orthogonal alignment, IsRotated
        /// and AllowFlip are written only when they differ from their defaults, and the loader
        /// restores those defaults when the attribute is absent.
        /// </summary>
        internal override void SaveDecoratorParams(System.Xml.XmlWriter wr)
        {
            base.SaveDecoratorParams(wr);
            // The default is passed next to each value, matching the default the loader uses for
            // the same attribute name.
            XmlUtil.Write(wr, "valueFactor", ValueFactor, 1d);
            XmlUtil.Write(wr, "valueOffset", ValueOffset, 0d);
            XmlUtil.Write(wr, "commonFontName", CommonFontName, string.Empty);

            // Color.Empty is not written. On load, an absent color maps back to Color.Empty.
            if (ShouldSerializeColor())
            {
                wr.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            // A null Font writes no attribute, and a missing font attribute loads back as null.
            if (Font != null)
            {
                var ftc = TypeDescriptor.GetConverter(typeof(Font));
                var str = ftc.ConvertToInvariantString(Font);
                wr.WriteAttributeString("font", str);
            }

            XmlUtil.Write(wr, "fontSize", FontSize, double.NaN);
            XmlUtil.Write(wr, "fontSize2", FontSize2, double.NaN);
            XmlUtil.Write(wr, "format", Format, string.Empty);
            XmlUtil.Write(wr, "textAngle", TextAngle, 0d);

            // Written by member name, which is the exact, case-sensitive form Enum.Parse accepts
            // when loading.
            if (OrthogonalAlignment != CynoLioAlignment.Center)
            {
                wr.WriteAttributeString("orthogonalAlignment", OrthogonalAlignment.ToString());
            }

            XmlUtil.Write(wr, "orthogonalOffset", OrthogonalOffset, 0d);

            // ShouldSerializeIsRotated is false for a linear owner, so a true IsRotated on a
            // linear gauge is not saved.
            if (ShouldSerializeIsRotated())
            {
                wr.WriteAttributeString("isRotated", IsRotated.ToString());
            }

            if (ShouldSerializeAllowFlip())
            {
                wr.WriteAttributeString("allowFlip", AllowFlip.ToString());
            }
        }

        /// <summary>
        /// Reads the same appearance and layout attributes as LoadDecoratorParams, with the same
        /// empty-string fallbacks, but leaves ValueFactor and ValueOffset untouched. A view
        /// therefore changes look and placement without changing the numbers displayed.
        /// </summary>
        internal override void LoadDecoratorViewParams(System.Xml.XmlNode node)
        {
            base.LoadDecoratorViewParams(node);
            CommonFontName = XmlUtil.Read(node, "commonFontName", string.Empty);

            string str;
            str = XmlUtil.Read(node, "color", string.Empty);
            if (str.Length > 0)
            {
                Color = GaugeHelper.ParseColor(str);
            }
            else
            {
                ResetColor();
            }

            str = XmlUtil.Read(node, "font", string.Empty);
            if (str.Length > 0)
            {
                var ftc = TypeDescriptor.GetConverter(typeof(Font));
                Font = (Font)ftc.ConvertFromInvariantString(str);
            }
            else
            {
                Font = null;
            }

            FontSize = XmlUtil.Read(node, "fontSize", double.NaN);
            FontSize2 = XmlUtil.Read(node, "fontSize2", double.NaN);
            Format = XmlUtil.Read(node, "format", string.Empty);
            TextAngle = XmlUtil.Read(node, "textAngle", 0d);

            str = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (str.Length > 0)
            {
                OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), str);
            }
            else
            {
                OrthogonalAlignment = CynoLioAlignment.Center;
            }

            OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0d);
            IsRotated = XmlUtil.Read(node, "isRotated", false);
            AllowFlip = XmlUtil.Read(node, "allowFlip", false);
        }

        /// <summary>
        /// Writer counterpart of LoadDecoratorViewParams. Like that reader, it omits valueFactor
        /// and valueOffset, and its attribute names must stay in step with it.
        /// </summary>
        internal override void SaveDecoratorViewParams(System.Xml.XmlWriter wr)
        {
            base.SaveDecoratorViewParams(wr);
            XmlUtil.Write(wr, "commonFontName", CommonFontName, string.Empty);

            if (ShouldSerializeColor())
            {
                wr.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            if (Font != null)
            {
                var ftc = TypeDescriptor.GetConverter(typeof(Font));
                // Same invariant-culture font string as SaveDecoratorParams produces. The null
                // argument is the type descriptor context.
                var str = ftc.ConvertToInvariantString(null, Font);
                wr.WriteAttributeString("font", str);
            }

            XmlUtil.Write(wr, "fontSize", FontSize, double.NaN);
            XmlUtil.Write(wr, "fontSize2", FontSize2, double.NaN);
            XmlUtil.Write(wr, "format", Format, string.Empty);
            XmlUtil.Write(wr, "textAngle", TextAngle, 0d);

            if (OrthogonalAlignment != CynoLioAlignment.Center)
            {
                wr.WriteAttributeString("orthogonalAlignment", OrthogonalAlignment.ToString());
            }

            XmlUtil.Write(wr, "orthogonalOffset", OrthogonalOffset, 0d);

            if (ShouldSerializeIsRotated())
            {
                wr.WriteAttributeString("isRotated", IsRotated.ToString());
            }

            if (ShouldSerializeAllowFlip())
            {
                wr.WriteAttributeString("allowFlip", AllowFlip.ToString());
            }
        }

        /// <summary>
        /// Returns a fresh instance of this same decorator type.
        /// </summary>
        internal override CynoLioDecorator CtorCreateDecorator()
        {
            return new CynoLioLabels();
        }

        /// <summary>
        /// Copies every label setting from another instance after the base copy. Fields are
        /// assigned directly, so no setter validation runs and no OnPropertyChanged is raised per
        /// field. Font is a reference type, so both instances then hold the same Font object. The
        /// cast throws InvalidCastException if item is some other decorator type.
        /// </summary>
        internal override void AssignNonUnique(CynoLioDecorator item)
        {
            base.AssignNonUnique(item);
            CynoLioLabels src = (CynoLioLabels)item;
            _valueFactor = src._valueFactor;
            _valueOffset = src._valueOffset;
            this._commonFontName = src._commonFontName;
            this._color = src._color;
            this._font = src._font;
            _fontSize = src._fontSize;
            this._fontSize2 = src._fontSize2;
            this._format = src._format;
            this._textAngle = src._textAngle;
            this._orthogonalAlignment = src._orthogonalAlignment;
            this._orthogonalOffset = src._orthogonalOffset;
            this._isRotated = src._isRotated;
            this._allowFlip = src._allowFlip;
        }

        /// 
        /// this method allows to provide specific user interface in the property grid
        /// 
        internal override bool IsPropertyBrowsable(string propertyName)
        {
            // With a common font name set, drawing takes color, font and start size from the
            // template, so these three local properties are hidden from the grid. The test looks
            // only at the name's length, so they are hidden even if the name matches no template.
            // FontSize2 stays visible because drawing still reads it.
            if (this._commonFontName.Length > 0)
            {
                if (propertyName == "Color" || propertyName == "Font" || propertyName == "FontSize")
                {
                    return false;
                }
            }

            // The linear drawing routine never reads AllowFlip or IsRotated, so both are hidden
            // when the owner is a linear gauge.
            if (propertyName == "AllowFlip" || propertyName == "IsRotated")
            {
                if (Owner is C1LinearGauge)
                {
                    return false;
                }
            }

            return base.IsPropertyBrowsable(propertyName);
        }

        #region public properties

        /// 
        /// Specifies a factor used to multiply the values displayed by the labels.
        /// 
        [C1Category("Behavior")]
        [C1Description("CynoLioLabels.ValueFactor", "Allows to increase or decrease the displayed value by the specified multiplier.")]
        [DefaultValue(1d)]
        public double ValueFactor
        {
            get
            {
                return _valueFactor;
            }

            set
            {
                // NaN is ignored rather than stored, and an unchanged value raises no
                // notification. Example: a factor of 100 shows a scale value of 0.25 as 25.
                if (_valueFactor != value && !double.IsNaN(value))
                {
                    _valueFactor = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Specifies a factor used to add to the values displayed by the labels.
        /// 
        [C1Category("Behavior")]
        [C1Description("CynoLioLabels.ValueOffset", "Allows to increase or decrease the displayed value by adding the specified amount.")]
        [DefaultValue(0d)]
        public double ValueOffset
        {
            get
            {
                return _valueOffset;
            }

            set
            {
                // Applied after the factor: with factor 1.8 and offset 32, a scale value of 100
                // displays as 212.
                if (_valueOffset != value && !double.IsNaN(value))
                {
                    _valueOffset = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Name of the font and color template for the labels.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.CommonFontName", "Specifies the name of the font and color template.")]
        [DefaultValue("")]
        [Editor(typeof(CommonFontNameEditor), typeof(UITypeEditor))]
        public string CommonFontName
        {
            get
            {
                return _commonFontName;
            }

            set
            {
                // Null is normalized to an empty string, so the length checks in GetCommonFont and
                // IsPropertyBrowsable need no null test.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_commonFontName != value)
                {
                    _commonFontName = value;
                    OnPropertyChanged();
                }
            }
        }


        /// 
        /// Color of the labels.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.Color", "Specifies the Color used to display text on labels.")]
        public Color Color
        {
            get
            {
                return _color;
            }

            set
            {
                // Color equality also compares name and known-color state, so a named color and an
                // unnamed color with the same ARGB still count as a change.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// A value indicating whether the  property should be persisted.
        /// 
        /// 
        /// true if the property value has changed from its default; otherwise, false.
        /// 
        protected bool ShouldSerializeColor()
        {
            // Designer convention: returning false for Color.Empty keeps the unset state out of
            // generated code, and the save methods use it to skip the color attribute.
            return (Color != Color.Empty);
        }

        /// 
        /// Resets the  property to its default value.
        /// 
        protected void ResetColor()
        {
            // Goes through the setter, so it raises OnPropertyChanged only if a color was set.
            Color = Color.Empty;
        }

        /// 
        /// Specifies the font used to display numbers in the control.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.Font", "Specifies the font used to display text in labels.")]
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
                // Font does not overload the equality operators, so this is a reference
                // comparison: assigning a different Font object with identical settings still
                // counts as a change.
                if (_font != value)
                {
                    _font = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Specifies the font size of the labels.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.FontSize", "Logical value representing the scalable font size.")]
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            set
            {
                // Equals is used because the != operator treats NaN as unequal to itself. With
                // Equals, assigning NaN over NaN is recognized as no change and raises nothing.
                if (!_fontSize.Equals(value))
                {
                    // Only NaN (unset) or a positive size is stored. Zero or negative input is
                    // silently dropped and the previous size is kept.
                    if (double.IsNaN(value) || value > 0d)
                    {
                        _fontSize = value;

                        OnPropertyChanged();
                    }
                }
            }
            get
            {
                return _fontSize;
            }
        }

        /// 
        /// Specifies the end font size of the labels.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.FontSize2", "Specifies the end font size of the labels (FontSize is the start font size).")]
        [DefaultValue(double.NaN)]
        public double FontSize2
        {
            set
            {
                if (!_fontSize2.Equals(value))
                {
                    // Same rules as FontSize: NaN or positive only, and NaN over NaN is not a
                    // change.
                    if (double.IsNaN(value) || value > 0d)
                    {
                        _fontSize2 = value;
                        OnPropertyChanged();
                    }
                }
            }
            get
            {
                return _fontSize2;
            }
        }

        /// 
        /// Numeric formatting string for the labels.
        /// 
        [C1Category("Appearance")]
        [C1Description("CynoLioLabels.Format", "Standard or custom numeric format string for the labels.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Format
        {
            get
            {
                return _format;
            }

            set
            {
                // Null is stored as an empty string. An empty Format makes drawing fall back to
                // GaugeConstants.defaultFormatString.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_format != value)
                {
                    _format = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Specifies the angle of rotation applied to the labels.
        /// 
        [C1Category("Layout")]
        [C1Description("CynoLioLabels.TextAngle", "Specifies the angle (in degrees) to rotate the label text.")]
        [DefaultValue(0d)]
        public double TextAngle
        {
            get
            {
                return _textAngle;
            }

            set
            {
                // NaN is rejected, so drawing always receives a number to pass to
                // GaugeHelper.NormalizeAngle.
                if (_textAngle != value && !double.IsNaN(value))
                {
                    _textAngle = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Specifies the alignment of the labels along the orthogonal axis.
        /// 
        [C1Category("Layout")]
        [C1Description("CynoLioLabels.OrthogonalAlignment", "Specifies the orthogonal alignment of the text labels.")]
        [DefaultValue(CynoLioAlignment.Center)]
        public CynoLioAlignment OrthogonalAlignment
        {
            get
            {
                return _orthogonalAlignment;
            }

            set
            {
                if (_orthogonalAlignment != value)
                {
                    _orthogonalAlignment = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Specifies the orthogonal offset of the labels.
        /// 
        [C1Category("Layout")]
        [C1Description("CynoLioLabels.OrthogonalOffset", "Specifies the logical orthogonal offset of the text labels.")]
        [DefaultValue(0d)]
        public double OrthogonalOffset
        {
            get
            {
                return _orthogonalOffset;
            }

            set
            {
                // NaN is rejected. Any other value, negative included, is stored as given and
                // scaled at draw time.
                if (_orthogonalOffset != value && !double.IsNaN(value))
                {
                    _orthogonalOffset = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// Indicates whether the labels should be rotated depending on their values. Radial Gauge only.
        /// 
        [C1Category("Layout")]
        [C1Description("CynoLioLabels.IsRotated", "Indicates whether the labels should be rotated depending on their values (for radial Gauges only).")]
        public bool IsRotated
        {
            get
            {
                return _isRotated;
            }

            set
            {
                if (_isRotated != value)
                {
                    _isRotated = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// A value indicating whether the  property should be persisted.
        /// 
        /// 
        /// true if the property value has changed from its default; otherwise, false.
        /// 
        protected bool ShouldSerializeIsRotated()
        {
            // Persisted only when true on a radial owner, since only radial drawing reads it.
            return (IsRotated && Owner is C1RadialGauge);
        }

        /// 
        /// Resets the  property to its default value.
        /// 
        protected void ResetIsRotated()
        {
            // Goes through the setter, so it raises OnPropertyChanged only if the flag was set.
            IsRotated = false;
        }

        /// 
        /// Indicates whether the labels should be flipped if they appear inverted. Radial Gauge only.
        /// 

        [C1Category("Layout")]
        [C1Description("CynoLioLabels.AllowFlip", "Indicates whether the labels should be flipped if they appear inverted (for radial Gauges only).")]
        public bool AllowFlip
        {
            get
            {
                return _allowFlip;
            }

            set
            {
                if (_allowFlip != value)
                {
                    _allowFlip = value;
                    OnPropertyChanged();
                }
            }
        }

        /// 
        /// A value indicating whether the  property should be persisted.
        /// 
        /// 
        /// true if the property value has changed from its default; otherwise, false.
        /// 
        protected bool ShouldSerializeAllowFlip()
        {
            // Same persistence rule as IsRotated: true on a radial owner only.
            return (AllowFlip && Owner is C1RadialGauge);
        }

        /// 
        /// Resets the  property to its default value.
        /// 
        protected void ResetAllowFlip()
        {
            AllowFlip = false;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Overrides the base default location with a fixed value for labels.
        /// </summary>
        internal override double DefaultLocation
        {
            get
            {
                return 65;
            }
        }

        /// <summary>
        /// ApplyClipOperations must run before any drawing and CompleteClipping after it. The hit
        /// region is masked with g.Clip between the two, while this decorator's clipping is still
        /// in effect. An owner that is neither radial nor linear draws nothing, but its clipping is
        /// still applied and completed.
        /// </summary>
        internal override void Draw(Graphics g, bool drawAsShadow)
        {
            GaugeContainer graph = Owner.GaugeContainer;
            graph.ApplyClipOperations(g, Owner, null, Clippings);

            // Stays null unless a routine registered at least one label region, so nothing is
            // added to HotSpotList for shadow passes, disabled decorators or empty label sets.
            CynoLioHitRegion clickableDecorators = null;
            if (Owner is C1RadialGauge)
            {
                // The cast expects the radial owner's InternalState to be a CynoLioGeometryRadial
                // and throws if it is not. The linear branch makes the same demand for the linear
                // geometry type.
                DoRadialGaugeDraw(g, (CynoLioGeometryRadial)Owner.InternalState, drawAsShadow, ref clickableDecorators);
            }
            else if (Owner is C1LinearGauge)
            {
                DoLinearGaugeDraw(g, (CynoLioGeometryLinear)Owner.InternalState, drawAsShadow, ref clickableDecorators);
            }

            if (clickableDecorators != null)
            {
                // Masking with the current clip keeps clicks on label parts that were clipped away
                // from counting as hits.
                clickableDecorators.IntersectMask(g.Clip);
                graph.HotSpotList.Add(clickableDecorators);
            }

            graph.CompleteClipping(g);
        }



        #endregion

        #region draw

        /// 
        /// Indicates whether irregular ticks' values have to be calculated.
        /// 
        internal override bool RequiresRange()
        {
            // C# evaluates && before ||, so this is true when SequenceNo is non-negative and
            // either an Interval is set, or irregular values are requested at either end while
            // IntervalWidth is unset. Example: Interval NaN, ShowIrregularFrom true and
            // IntervalWidth 5 give false.
            return SequenceNo >= 0 && (!double.IsNaN(Interval) || (ShowIrregularFrom || ShowIrregularTo) && double.IsNaN(IntervalWidth));
        }

        /// 
        /// This method calculates irregular ticks' values.
        /// 
        internal override void DrawShadow()
        {
            // This uses the same condition as RequiresRange. The label list is built with the
            // same add routines the radial and linear draw paths use.
            if (SequenceNo >= 0)
            {
                // The nested tests below split the RequiresRange condition into steps so that
                // hasInterval can also choose the add routine.
                bool hasInterval = !double.IsNaN(Interval);

                if (hasInterval || (ShowIrregularFrom || ShowIrregularTo) && double.IsNaN(IntervalWidth))
                {
                    double valueFrom, valueTo, angleFrom, angleTo;
                    // On failure no values are collected and nothing else happens.
                    if (this.HandleMultivalueBinding(out valueFrom, out valueTo, out angleFrom, out angleTo))
                    {
                        // Sequence values are taken from the owner's InternalState, which is the
                        // same object Draw casts and passes to the draw routines as their scale.
                        var allSequence = Owner.InternalState.GetSequenceValues(SequenceNo);// one series only
                        var outerValues = new List<double>();// out of scope

                        if (hasInterval)
                        {
                            // When Interval is NaN, reaching this point means an irregular end was
                            // requested with IntervalWidth unset, and AddAllExcept handles that
                            // case.
                            this.AddWithInterval(allSequence, outerValues, valueFrom, valueTo, angleFrom, angleTo);
                        }
                        else
                        {
                            this.AddAllExcept(allSequence, outerValues, valueFrom, valueTo, angleFrom, angleTo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Labels a radial scale. Each value's angle comes from its relative position over the full
        /// sweep. Its distance from the centre comes from its relative position between angleFrom
        /// and angleTo, mapped onto the band from GetLocation. The brush, any font built here and
        /// the hit regions are created per call. The brush and any font built here are disposed at
        /// the end. The base font ft may belong to the container or a common font and is not
        /// disposed.
        /// </summary>
        private void DoRadialGaugeDraw(Graphics g, CynoLioGeometryRadial scale, bool drawAsShadow, ref CynoLioHitRegion clickableDecorators)
        {
            // get valueFrom, valueTo, angleFrom, angleTo
            double valueFrom, valueTo, angleFrom, angleTo;
            if (!HandleMultivalueBinding(out valueFrom, out valueTo, out angleFrom, out angleTo))
            {
                // skip decorator if valueFrom, valueTo, angleFrom, angleTo fail to read
                return;
            }

            // read properties from scale object
            double startAngle = scale.StartAngle;
            double sweepAngle = scale.SweepAngle;

            // calculate label rect
            double orthogonalStart, orthogonalFinish;
            // GetLocation receives ScaleFactor and returns the start and finish distances of the
            // label band. AlignmentOffset then moves both ends by the same amount: a band of 60 to
            // 80 with offset 5 becomes 65 to 85.
            GetLocation(out orthogonalStart, out orthogonalFinish, scale.ScaleFactor);
            orthogonalStart += AlignmentOffset;
            orthogonalFinish += AlignmentOffset;

            // Filled by exactly one add routine below. Its order is the drawing order, and the
            // value-color walk further down only ever moves forward through it.
            var outerValues = new List<double>();// out of scope
            // A set Interval takes priority over IntervalWidth, and with neither set AddAllExcept
            // labels the sequence values. IntervalWidth is scaled by ScaleFactor and passed
            // together with the band ends and the sweep angle.
            if (!double.IsNaN(Interval))
            {
                this.AddWithInterval(scale.GetSequenceValues(SequenceNo), outerValues, valueFrom, valueTo, angleFrom, angleTo);
            }
            else if (!double.IsNaN(IntervalWidth))
            {
                this.AddWithIntervalLength(outerValues, valueFrom, valueTo, angleFrom, angleTo, orthogonalStart, orthogonalFinish, IntervalWidth * scale.ScaleFactor, sweepAngle);
            }
            else
            {
                this.AddAllExcept(scale.GetSequenceValues(SequenceNo), outerValues, valueFrom, valueTo, angleFrom, angleTo);
            }

            int n = outerValues.Count;
            // With no values nothing is drawn, and returning here avoids creating any brush or
            // font.
            if (n == 0)
            {
                return;
            }

            // determine color
            Color col;
            double fontSize;
            Font ft;
            // A resolvable common font supplies color, start size and base font together;
            // otherwise the local properties supply all three. FontSize2 is read from the local
            // property in both cases.
            CommonFont cf = this.GetCommonFont();
            if (cf != null)
            {
                col = cf.Color;
                fontSize = cf.FontSize;
                ft = cf.Font;
            }
            else
            {
                col = Color;
                fontSize = FontSize;
                ft = Font;
            }

            // Neither source gave a font, so the container's Font becomes the base. It is borrowed
            // and is not disposed by this routine.
            if (ft == null)
            {
                ft = Owner.GaugeContainer.Font;
            }

            Font ft1 = null;
            bool recreate = false;
            bool ft2Mode = false;
            // FontSize2 filler
            if (double.IsNaN(fontSize))
            {
                // No start size: labels use the base font at its own size, FontSize2 is ignored,
                // and ft2Mode stays false so the borrowed font is not disposed.
                ft1 = ft;
                ft2Mode = false;
            }
            else if (double.IsNaN(FontSize2) || fontSize == FontSize2)
            {
                // One size for every label: a single pixel-unit font sized fontSize times
                // ScaleFactor, so 12 at a factor of 1.5 gives 18 pixels. ft2Mode marks it for
                // disposal after the loop.
                ft1 = new Font(ft.FontFamily, (float)(fontSize * scale.ScaleFactor), ft.Style, GraphicsUnit.Pixel, ft.GdiCharSet, ft.GdiVerticalFont);
                ft2Mode = true;
            }
            else
            {
                // Start and end sizes differ, so ft1 stays null here and is rebuilt for each label
                // inside the loop.
                recreate = true;
            }

            // clrIdx caches the ARGB of the current value-color brush, so a new brush is made only
            // when the color changes. While brush is still null, the first color is applied
            // whatever its ARGB.
            int clrIdx = 0;
            int firstMapping = 0;
            CynoLioValueColor firstMap = null;
            CynoLioValueColor secondMap = null;
            ColorStop firstConv = null;
            ColorStop secondConv = null;
            // gmltf holds the reciprocal width of the current value-color segment, or 0 when there
            // is no segment to blend across. At 0, the segment's lower color is used unblended.
            double gmltf = 0;
            ValueColorCollection vcc;
            // GetValueColors returns the falloff mode and hands back the value-color collection
            // through vcc.
            CynoLioValueColorFalloff spositions = this.GetValueColors(out vcc);
            List<CynoLioValueColor> mappings = null;
            SolidBrush brush = null;
            // Shadows use Shadow.ColorInternal for every label. mappings stays null and firstMap stays
            // null, so value colors are never applied to a shadow.
            if (drawAsShadow)
            {
                // drawing labels as shadows
                brush = new SolidBrush(Shadow.ColorInternal);
            }
            else
            {
                // Value colors, when present, replace the plain color entirely, and no brush is
                // created yet. firstMap and secondMap both start at the lowest mapping, so values
                // below it take that mapping's color.
                mappings = vcc.GetSortedList(this);
                if (mappings.Count > 0)
                {
                    firstMap = mappings[0];
                    secondMap = firstMap;
                    firstConv = new ColorStop(firstMap.InnerColorDefaulted, 0f);
                    secondConv = firstConv;
                }
                else
                {
                    // Empty color with no value colors falls back to the container's ForeColor.
                    if (col.IsEmpty)
                    {
                        col = Owner.GaugeContainer.ForeColor;
                    }
                    brush = new SolidBrush(col);
                }
            }

            // One args object is reused for every label and reset by Init before each event.
            FormatLabelEventArgs args = new FormatLabelEventArgs(this);
            // variables to hold product of str.ToString(fmt) call
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            string fmtPre = Format;
            if (fmtPre.Length == 0)
            {
                fmtPre = GaugeConstants.defaultFormatString;
            }

            // centre handling
            CynoLioAlignment alignment = Alignment;
            CynoLioAlignment orthogonalAlignment = OrthogonalAlignment;
            bool negativeOrth = false;
            // OrthogonalOffset is scaled by ScaleFactor. With a negative sweep the scale runs the
            // other way, so the offset's sign is reversed and negativeOrth swaps the In and Out
            // orthogonal shifts below.
            double orthogonalOffset = OrthogonalOffset * scale.ScaleFactor;
            if (sweepAngle < 0)
            {
                orthogonalOffset = -orthogonalOffset;
                negativeOrth = true;
            }
            // label orientation handling
            double renderingAngle = GaugeHelper.NormalizeAngle(TextAngle);
            double cx, cy;
            float shadowX = 0; float shadowY = 0;
            // Shadows move the centre by the shadow offset. Every later position derives from
            // shiftCenterX and shiftCenterY, so the whole label set moves together.
            if (drawAsShadow)
            {
                shadowX = (float)Shadow.OffsetXInternal;
                shadowY = (float)Shadow.OffsetYInternal;
            }
            double shiftCenterX = scale.CenterX + shadowX;
            double shiftCenterY = scale.CenterY + shadowY;
            // loop
            for (int i = 0; i < n; i++)
            {
                double normal = outerValues[i];
                // Display value: a scale value of 0.5 with factor 100 and offset 32 is formatted
                // from 82. The event args carry both the scale value and the display value.
                double denorm = normal * ValueFactor + ValueOffset;
                string text = denorm.ToString(fmtPre, nfi);
                args.Init(normal, denorm, text);
                // Handlers may replace args.Text. An empty result skips the label entirely: it is
                // not measured or drawn and gets no hit region.
                Owner.RaisePendingEvent(args);
                text = args.Text; // update returned value
                if (text.Length != 0)
                {
                    // calculate angle and distance
                    double cp = Owner.GetRelativeValue(normal);
                    // angleRadians is in degrees at this point and is converted only in the
                    // branches that need radians. With StartAngle 135, SweepAngle 270 and a
                    // relative value of 0.5 it is 270.
                    double angleRadians = sweepAngle * cp + startAngle;

                    double sp = Owner.GetRelativeValue(normal, angleFrom, angleTo);
                    // The second relative value, taken between angleFrom and angleTo, interpolates
                    // across the band: a band of 60 to 80 with sp 0.25 puts the label 65 from the
                    // centre.
                    double distFromCentre = (orthogonalFinish - orthogonalStart) * sp + orthogonalStart;

                    // calculate (actual) font size
                    if (recreate)
                    {
                        // The previous label's font is released before the next is built. The last
                        // one is released after the loop, through ft2Mode.
                        if (ft1 != null)
                        {
                            ft1.Dispose();
                        }
                        // Interpolated size: start 10, end 20, sp 0.5 and ScaleFactor 2 give ((20
                        // - 10) * 0.5 + 10) * 2 = 30 pixels.
                        ft1 = new Font(ft.FontFamily, (float)(((FontSize2 - fontSize) * sp + fontSize) * scale.ScaleFactor), ft.Style, GraphicsUnit.Pixel, ft.GdiCharSet, ft.GdiVerticalFont);
                        ft2Mode = true;
                    }

                    // Fonts smaller than a tenth of a unit are skipped: such labels are not
                    // measured, colored, drawn or registered.
                    if (ft1.Size >= 0.1f)
                    {
                        // adjust color
                        if (firstMap != null)
                        {
                            // Advances through the sorted mappings until secondMap lies above the
                            // value, so the pair brackets it. Example with mappings at 0, 50 and
                            // 100: value 20 gives segment 0 to 50 and gmltf 0.02. Value 60 then
                            // moves to 50 to 100. Value 120 runs past the end, leaving both maps
                            // at 100 and gmltf at 0, so the last color is used flat. The index
                            // only grows, so the pairing tracks values taken in ascending order.
                            if (firstMapping < mappings.Count && normal >= secondMap.InnerValue)
                            {
                                do
                                {
                                    firstMapping += 1;
                                    firstMap = secondMap;
                                    firstConv = secondConv;
                                    if (firstMapping >= mappings.Count)
                                    {
                                        break;
                                    }
                                    secondMap = mappings[firstMapping];
                                    secondConv = new ColorStop(secondMap.InnerColorDefaulted, 0f);
                                } while (normal >= secondMap.InnerValue);
                                // Equal bounds, including the past-the-end case, leave gmltf at 0
                                // and avoid a division by zero.
                                gmltf = secondMap.InnerValue - firstMap.InnerValue;
                                if (gmltf != 0)
                                {
                                    gmltf = 1 / gmltf;
                                }
                            }
                            int firstArgb;
                            // With no falloff or no segment width, the lower mapping's color is
                            // used unblended. Otherwise the fraction (value minus lower bound)
                            // times gmltf, 0.4 for value 20 in a 0 to 50 segment, goes to
                            // ColorStop.Blend with the falloff mode.
                            if ((spositions == CynoLioValueColorFalloff.None) || (gmltf == 0))
                            {
                                firstArgb = firstMap.InnerColorDefaulted.ToArgb();
                            }
                            else
                            {
                                firstArgb = firstConv.Blend((float)(((normal - firstMap.InnerValue) * gmltf)), secondConv, spositions);
                            }
                            // A new brush is made only when the ARGB changes, and the old one is
                            // disposed first, so at most one value-color brush exists at a time.
                            if (firstArgb != clrIdx || brush == null)
                            {
                                if (brush != null)
                                {
                                    brush.Dispose();
                                }
                                brush = new SolidBrush(Color.FromArgb(firstArgb));
                                clrIdx = firstArgb;
                            }
                        }
                        // calculate position
                        SizeF szf = g.MeasureString(text, ft1);
                        float orthShift1 = -szf.Width * 0.5f;
                        float orthShift2 = -szf.Height * 0.5f;
                        // Upright labels: the text is placed at the computed point and turned only
                        // by TextAngle, not by the scale angle.
                        if (!IsRotated)
                        {
                            angleRadians = angleRadians * (Math.PI / 180);

                            // h & v offsets, move point
                            if (orthogonalOffset != 0)
                            {
                                // Moves the point sideways, at right angles to the radius, by
                                // adding atan2(offset, distance) to the angle and using the
                                // hypotenuse as the new distance. Distance 70 with offset 10 gives
                                // about 70.71 and about 0.142 extra radians.
                                angleRadians = angleRadians + Math.Atan2(orthogonalOffset, distFromCentre);
                                distFromCentre = Math.Sqrt(distFromCentre * distFromCentre + orthogonalOffset * orthogonalOffset);
                            }

                            // Polar to screen coordinates around the centre, which may be shifted
                            // for a shadow. The angle is in radians by now.
                            cx = Math.Cos(angleRadians) * distFromCentre + shiftCenterX;
                            cy = Math.Sin(angleRadians) * distFromCentre + shiftCenterY;
                            // Out puts the text's left edge on the point and In its right edge,
                            // with the two swapped when the sweep is negative. For text 40 wide,
                            // In gives a shift of -40 and Center -20.
                            if (orthogonalAlignment == CynoLioAlignment.Out)
                            {
                                orthShift1 = negativeOrth ? -szf.Width : 0;
                            }
                            else if (orthogonalAlignment == CynoLioAlignment.In)
                            {
                                orthShift1 = negativeOrth ? 0 : -szf.Width;
                            }

                            // Out puts the text's bottom edge on the point and In its top edge.
                            // Center keeps it half a height above.
                            if (alignment == CynoLioAlignment.Out)
                            {
                                orthShift2 = -szf.Height;
                            }
                            else if (alignment == CynoLioAlignment.In)
                            {
                                orthShift2 = 0;
                            }
                            // With no text angle the shifts are added directly. Otherwise the
                            // graphics is translated to the point and rotated, so the same shifts
                            // apply in the rotated frame. ResetTransform then returns it to
                            // identity for the next label.
                            if (renderingAngle == 0)
                            {
                                g.DrawString(text, ft1, brush, (float)(cx + orthShift1), (float)(cy + orthShift2));
                            }
                            else
                            {
                                g.TranslateTransform((float)cx, (float)cy);
                                g.RotateTransform((float)renderingAngle);
                                g.DrawString(text, ft1, brush, orthShift1, orthShift2);
                                g.ResetTransform();
                            }

                            // register ClickableDecorator
                            if (!drawAsShadow && IsEnabled())
                            {
                                // The hit region is the measured text rectangle at the same
                                // shifts, transformed by the same translate-and-rotate as the
                                // drawing, so it matches the visible text. Shadows and disabled
                                // decorators register nothing.
                                Matrix rotMx = new Matrix();
                                rotMx.Translate((float)cx, (float)cy);
                                rotMx.Rotate((float)renderingAngle);
                                Region rgn = new Region(new RectangleF(orthShift1, orthShift2, szf.Width, szf.Height));
                                rgn.Transform(rotMx);
                                rotMx.Dispose();
                                // The hit region is created with the first registered label and
                                // collects the regions of all later ones.
                                if (clickableDecorators == null)
                                {
                                    clickableDecorators = new CynoLioHitRegion(this);
                                }
                                clickableDecorators.Add(rgn);
                                rgn.Dispose();
                            }
                        }
                        else // rotate labels
                        {
                            // At a text angle of 0 or 180, rotated labels lie along the tangent.
                            // Rotating by the scale angle plus 90 turns the local negative y axis
                            // onto the outward radius, so a y of minus the distance is the label
                            // point and the baseline follows the arc.
                            if ((renderingAngle == 0 || renderingAngle == 180))
                            {
                                // The orthogonal position is now measured along local x, starting
                                // from the centring shift.
                                cx = orthShift1;
                                // must resolve +-90
                                angleRadians = GaugeHelper.NormalizeAngle(angleRadians + 90);

                                // Turn half a turn at text angle 0 when AllowFlip is set and the
                                // rotation angle lies strictly between 90 and 270. At text angle
                                // 180, turn in every case except that one. Example: at text angle
                                // 0 with AllowFlip, 200 becomes 20.
                                if ((renderingAngle == 0 &&
                                    AllowFlip &&
                                    angleRadians > 90 && angleRadians < 270) ||
                                    (renderingAngle == 180 &&
                                    !(AllowFlip &&
                                    angleRadians > 90 && angleRadians < 270)))
                                {
                                    angleRadians = GaugeHelper.NormalizeAngle(angleRadians - 180);
                                    // After the half turn the outward radius is local positive y,
                                    // so distances are positive here. Out keeps the text beyond
                                    // the point away from the centre, In keeps it between the
                                    // point and the centre, and Center straddles the point.
                                    if (alignment == CynoLioAlignment.Out)
                                    {
                                        cy = distFromCentre;
                                    }
                                    else if (alignment == CynoLioAlignment.In)
                                    {
                                        cy = distFromCentre - szf.Height;
                                    }
                                    else
                                    {
                                        cy = distFromCentre + orthShift2;
                                    }
                                    if (orthogonalAlignment == CynoLioAlignment.Out)
                                    {
                                        cx = negativeOrth ? 0 : -szf.Width;
                                    }
                                    else if (orthogonalAlignment == CynoLioAlignment.In)
                                    {
                                        cx = negativeOrth ? -szf.Width : 0;
                                    }
                                    // The orthogonal offset runs along the tangent. Its sign is
                                    // opposite to the unflipped branch because the frame has
                                    // turned half a turn.
                                    cx -= orthogonalOffset;
                                }
                                else
                                {
                                    if (alignment == CynoLioAlignment.Out)
                                    {
                                        cy = -distFromCentre - szf.Height;
                                    }
                                    else if (alignment == CynoLioAlignment.In)
                                    {
                                        cy = -distFromCentre;
                                    }
                                    else
                                    {
                                        cy = -distFromCentre + orthShift2;
                                    }
                                    if (orthogonalAlignment == CynoLioAlignment.Out)
                                    {
                                        cx = negativeOrth ? -szf.Width : 0;
                                    }
                                    else if (orthogonalAlignment == CynoLioAlignment.In)
                                    {
                                        cx = negativeOrth ? 0 : -szf.Width;
                                    }
                                    cx += orthogonalOffset;
                                }

                                // Rotation is about the gauge centre, not the label point, so the
                                // local coordinates above are measured from the centre.
                                g.TranslateTransform((float)shiftCenterX, (float)shiftCenterY);
                                g.RotateTransform((float)angleRadians);
                                g.DrawString(text, ft1, brush, (float)cx, (float)cy);
                                g.ResetTransform();

                                // register ClickableDecorator
                                if (!drawAsShadow && IsEnabled())
                                {
                                    Matrix rotMx = new Matrix();
                                    rotMx.Translate((float)shiftCenterX, (float)shiftCenterY);
                                    rotMx.Rotate((float)angleRadians);
                                    Region rgn = new Region(new RectangleF((float)cx, (float)cy, szf.Width, szf.Height));
                                    rgn.Transform(rotMx);
                                    rotMx.Dispose();
                                    if (clickableDecorators == null)
                                    {
                                        clickableDecorators = new CynoLioHitRegion(this);
                                    }
                                    clickableDecorators.Add(rgn);
                                    rgn.Dispose();
                                }
                            }
                            else if ((renderingAngle == 90 || renderingAngle == 270))
                            {
                                // At a text angle of 90 or 270, rotated labels lie along the
                                // radius. Rotating by the scale angle plus 180 turns local
                                // negative x outward, so an x of minus the distance is the label
                                // point, and y carries the orthogonal position.
                                cy = orthShift2;
                                // must resolve +-90
                                angleRadians = GaugeHelper.NormalizeAngle(angleRadians + 180);
                                // Turn half a turn at 90 when AllowFlip is set and the angle lies
                                // strictly between 90 and 270. At 270, turn when AllowFlip is off
                                // or the angle lies between 90 and 270 inclusive.
                                if ((renderingAngle == 90 &&
                                    AllowFlip &&
                                    angleRadians > 90 && angleRadians < 270) ||
                                    (renderingAngle == 270 &&
                                    (!AllowFlip ||
                                    angleRadians >= 90 && angleRadians <= 270)))
                                {
                                    // After the half turn the outward radius is local positive x,
                                    // and width plays the role that height plays in the tangent
                                    // case.
                                    angleRadians = GaugeHelper.NormalizeAngle(angleRadians - 180);
                                    if (alignment == CynoLioAlignment.Out)
                                    {
                                        cx = distFromCentre;
                                    }
                                    else if (alignment == CynoLioAlignment.In)
                                    {
                                        cx = distFromCentre - szf.Width;
                                    }
                                    else
                                    {
                                        cx = distFromCentre + orthShift1;
                                    }
                                    if (orthogonalAlignment == CynoLioAlignment.Out)
                                    {
                                        cy = negativeOrth ? -szf.Height : 0;
                                    }
                                    else if (orthogonalAlignment == CynoLioAlignment.In)
                                    {
                                        cy = negativeOrth ? 0 : -szf.Height;
                                    }
                                    cy += orthogonalOffset;
                                }
                                else
                                {
                                    if (alignment == CynoLioAlignment.Out)
                                    {
                                        cx = -distFromCentre - szf.Width;
                                    }
                                    else if (alignment == CynoLioAlignment.In)
                                    {
                                        cx = -distFromCentre;
                                    }
                                    else
                                    {
                                        cx = -distFromCentre + orthShift1;
                                    }
                                    if (orthogonalAlignment == CynoLioAlignment.Out)
                                    {
                                        cy = negativeOrth ? 0 : -szf.Height;
                                    }
                                    else if (orthogonalAlignment == CynoLioAlignment.In)
                                    {
                                        cy = negativeOrth ? -szf.Height : 0;
                                    }
                                    cy -= orthogonalOffset;
                                }

                                // Again rotated about the gauge centre, so cx and cy are measured
                                // from it.
                                g.TranslateTransform((float)shiftCenterX, (float)shiftCenterY);
                                g.RotateTransform((float)angleRadians);
                                g.DrawString(text, ft1, brush, (float)cx, (float)cy);
                                g.ResetTransform();

                                // register ClickableDecorator
                                if (!drawAsShadow && IsEnabled())
                                {
                                    // Same hit-region construction, using the centre-based
                                    // transform of the drawing.
                                    Matrix rotMx = new Matrix();
                                    rotMx.Translate((float)shiftCenterX, (float)shiftCenterY);
                                    rotMx.Rotate((float)angleRadians);
                                    Region rgn = new Region(new RectangleF((float)cx, (float)cy, szf.Width, szf.Height));
                                    rgn.Transform(rotMx);
                                    rotMx.Dispose();
                                    if (clickableDecorators == null)
                                    {
                                        clickableDecorators = new CynoLioHitRegion(this);
                                    }
                                    clickableDecorators.Add(rgn);
                                    rgn.Dispose();
                                }
                            }
                            else
                            {
                                // rotate label directly
                                double angle = GaugeHelper.NormalizeAngle(angleRadians + renderingAngle + 90);
                                // The Allow flip property swaps Inner and Outer alignments rather than rotate
                                // (rotations are currently driven by Value alignment here)
                                if (AllowFlip)
                                {
                                    // The locals are reloaded from the properties for each label
                                    // because the swap below changes them. Without the reload, one
                                    // label's swap would carry into the next.
                                    alignment = Alignment;
                                    orthogonalAlignment = OrthogonalAlignment;
                                    // Text at a combined angle strictly between 90 and 270 is
                                    // turned half a turn, and In and Out are swapped for both
                                    // alignments so the text keeps its side of the point. A
                                    // combined angle of 250 becomes 70.
                                    if (angle > 90 && angle < 270)
                                    {
                                        angle = GaugeHelper.NormalizeAngle(angle + 180);
                                        if (alignment == CynoLioAlignment.Out)
                                        {
                                            alignment = CynoLioAlignment.In;
                                        }
                                        else if (alignment == CynoLioAlignment.In)
                                        {
                                            alignment = CynoLioAlignment.Out;
                                        }
                                        if (orthogonalAlignment == CynoLioAlignment.Out)
                                        {
                                            orthogonalAlignment = CynoLioAlignment.In;
                                        }
                                        else if (orthogonalAlignment == CynoLioAlignment.In)
                                        {
                                            orthogonalAlignment = CynoLioAlignment.Out;
                                        }
                                    }
                                }

                                // calculate orthogonal shifts
                                angleRadians = angleRadians * (Math.PI / 180);

                                // h & v offsets, move point
                                if (orthogonalOffset != 0)
                                {
                                    // Same sideways offset as in the upright branch, applied in
                                    // radians.
                                    angleRadians = angleRadians + Math.Atan2(orthogonalOffset, distFromCentre);
                                    distFromCentre = Math.Sqrt(distFromCentre * distFromCentre + orthogonalOffset * orthogonalOffset);
                                }
                                // Placed as in the upright branch but rotated by the combined
                                // angle, which includes the scale angle.
                                cx = Math.Cos(angleRadians) * distFromCentre + shiftCenterX;
                                cy = Math.Sin(angleRadians) * distFromCentre + shiftCenterY;
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    orthShift1 = negativeOrth ? -szf.Width : 0;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    orthShift1 = negativeOrth ? 0 : -szf.Width;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    orthShift2 = -szf.Height;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    orthShift2 = 0;
                                }

                                g.TranslateTransform((float)cx, (float)cy);
                                g.RotateTransform((float)angle);
                                g.DrawString(text, ft1, brush, orthShift1, orthShift2);
                                g.ResetTransform();

                                // register ClickableDecorator
                                if (!drawAsShadow && IsEnabled())
                                {
                                    // Uses the combined angle, so the hit region turns with the
                                    // drawn text.
                                    Matrix rotMx = new Matrix();
                                    rotMx.Translate((float)cx, (float)cy);
                                    rotMx.Rotate((float)angle);
                                    Region rgn = new Region(new RectangleF(orthShift1, orthShift2, szf.Width, szf.Height));
                                    rgn.Transform(rotMx);
                                    rotMx.Dispose();
                                    if (clickableDecorators == null)
                                    {
                                        clickableDecorators = new CynoLioHitRegion(this);
                                    }
                                    clickableDecorators.Add(rgn);
                                    rgn.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            // Releases the brush built here. ft1 is released only when ft2Mode shows it was
            // created here, since otherwise it is the borrowed base font.
            if (brush != null)
            {
                brush.Dispose();
            }
            if (ft2Mode)
            {
                ft1.Dispose();
            }
        }

        /// <summary>
        /// Labels a linear scale. The position along the axis comes from the value's relative
        /// position over AxisLength, plus AxisStart and the scaled OrthogonalOffset. The position
        /// across comes from the label band placed at CrossOrigin, and Vertical decides which of
        /// the two is x. Font, color, formatting and the event follow the radial routine, with
        /// PixelFactor instead of ScaleFactor for font size, interval width and offset.
        /// </summary>
        private void DoLinearGaugeDraw(Graphics g, CynoLioGeometryLinear scale, bool drawAsShadow, ref CynoLioHitRegion clickableDecorators)
        {
            double valueFrom, valueTo, angleFrom, angleTo;
            // get valueFrom, valueTo, angleFrom, angleTo
            if (!HandleMultivalueBinding(out valueFrom, out valueTo, out angleFrom, out angleTo))
            {
                // skip decorator if valueFrom, valueTo, angleFrom, angleTo fail to read
                return;
            }

            // read properties from scale object

            bool negativeOrth = false;
            // A Reversed axis negates the offset and sets negativeOrth, which swaps the In and Out
            // shifts along the axis below.
            double orthogonalOffset1 = OrthogonalOffset * scale.PixelFactor;
            if (scale.Reversed)
            {
                orthogonalOffset1 = -orthogonalOffset1;
                negativeOrth = true;
            }

            // AxisStart is folded in so distance1 below is an absolute coordinate: AxisStart 20,
            // AxisLength 200 and a relative value of 0.25 give 70.
            orthogonalOffset1 += scale.AxisStart;
            double length = scale.AxisLength;

            // calculate label rect
            double orthogonalStart, orthogonalFinish;
            GetLocation(out orthogonalStart, out orthogonalFinish, scale.ScaleFactor);

            // A Mirrored scale negates AlignmentOffset, and labelsInverted swaps the In and Out
            // shifts across the axis below.
            bool labelsInverted = false;
            double lablesOffset = AlignmentOffset;
            if (scale.Mirrored)
            {
                lablesOffset = -lablesOffset;
                labelsInverted = true;
            }

            // Both band ends are measured from CrossOrigin plus the possibly negated alignment
            // offset.
            orthogonalStart += scale.CrossOrigin + lablesOffset;
            orthogonalFinish += scale.CrossOrigin + lablesOffset;

            var outerValues = new List<double>();// out of scope
            // Same priority as the radial routine. IntervalWidth is scaled by PixelFactor and
            // passed with the band ends and the axis length.
            if (!double.IsNaN(Interval))
            {
                this.AddWithInterval(scale.GetSequenceValues(SequenceNo), outerValues, valueFrom, valueTo, angleFrom, angleTo);
            }
            else if (!double.IsNaN(IntervalWidth))
            {
                this.AddWithLinearIntervalLength(outerValues, valueFrom, valueTo, angleFrom, angleTo,
                    orthogonalStart, orthogonalFinish, IntervalWidth * scale.PixelFactor, length);
            }
            else
            {
                this.AddAllExcept(scale.GetSequenceValues(SequenceNo), outerValues, valueFrom, valueTo, angleFrom, angleTo);
            }

            int n = outerValues.Count;
            if (n == 0)
            {
                return;
            }

            // determine color
            Color col;
            Font ft;
            double fontSize;
            // Same resolution as the radial routine: the common font if it resolves, otherwise the
            // local properties, with FontSize2 always read locally.
            CommonFont cf = this.GetCommonFont();
            if (cf != null)
            {
                col = cf.Color;
                fontSize = cf.FontSize;
                ft = cf.Font;
            }
            else
            {
                col = Color;
                fontSize = FontSize;
                ft = Font;
            }
            if (ft == null)
            {
                ft = Owner.GaugeContainer.Font;
            }

            Font ft1 = null;
            bool recreate = false;
            bool ft2Mode = false;
            // FontSize2 filler
            if (double.IsNaN(fontSize))
            {
                // No start size: the base font is used as is and is not disposed afterwards.
                ft1 = ft;
                ft2Mode = false;
            }
            else if ((double.IsNaN(FontSize2)) || (fontSize == FontSize2))
            {
                // Linear labels size their font with PixelFactor. GetLocation above still
                // receives ScaleFactor.
                ft1 = new Font(ft.FontFamily, (float)(fontSize * scale.PixelFactor), ft.Style, GraphicsUnit.Pixel, ft.GdiCharSet, ft.GdiVerticalFont);
                ft2Mode = true;
            }
            else
            {
                // Differing sizes: the font is rebuilt per label inside the loop.
                recreate = true;
            }

            int clrIdx = 0;
            int firstMapping = 0;
            CynoLioValueColor firstMap = null;
            CynoLioValueColor secondMap = null;
            ColorStop firstConv = null;
            ColorStop secondConv = null;
            double gmltf = 0;
            ValueColorCollection vcc;
            CynoLioValueColorFalloff spositions = this.GetValueColors(out vcc);
            List<CynoLioValueColor> mappings = null;
            SolidBrush brush = null;
            if (drawAsShadow)
            {
                // drawing labels as shadows
                brush = new SolidBrush(Shadow.ColorInternal);
            }
            else
            {
                mappings = vcc.GetSortedList(this);
                // Value colors replace the plain color, exactly as in the radial routine.
                if (mappings.Count > 0)
                {
                    firstMap = mappings[0];
                    secondMap = firstMap;
                    firstConv = new ColorStop(firstMap.InnerColorDefaulted, 0f);
                    secondConv = firstConv;
                }
                else
                {
                    // Empty color with no value colors falls back to the container's ForeColor.
                    if (col.IsEmpty)
                    {
                        col = Owner.GaugeContainer.ForeColor;
                    }
                    brush = new SolidBrush(col);
                }
            }

            FormatLabelEventArgs args = new FormatLabelEventArgs(this);
            // variables to hold product of str.ToString(fmt) call
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            string fmtPre = Format;
            if (fmtPre.Length == 0)
            {
                fmtPre = GaugeConstants.defaultFormatString;
            }

            // centre handling
            CynoLioAlignment alignment = Alignment;
            CynoLioAlignment orthogonalAlignment = OrthogonalAlignment;
            // Only exact normalized angles of 0, 90, 180 and 270 take the point-moving branches.
            // Any other angle anchors an edge of the text in a rotated frame.
            double renderingAngle = GaugeHelper.NormalizeAngle(TextAngle);
            float shift1 = 0;
            float shift2 = 0;
            // For shadows, both coordinates receive the shadow offset just before drawing.
            if (drawAsShadow)
            {
                shift1 = (float)Shadow.OffsetXInternal;
                shift2 = (float)Shadow.OffsetYInternal;
            }
            for (int j = 0; j < n; j++)
            {
                double normal = outerValues[j];
                double denorm = normal * ValueFactor + ValueOffset;
                // Display value and text as in the radial routine: factor, then offset, then the
                // format with the current culture.
                string text = denorm.ToString(fmtPre, nfi);
                args.Init(normal, denorm, text);
                Owner.RaisePendingEvent(args);
                // An empty text after the event skips the label entirely.
                text = args.Text; // update returned value
                if (text.Length != 0)
                {
                    // calculate position along the scale and across it
                    double cp = Owner.GetRelativeValue(normal);
                    // Along-axis coordinate: the relative value times the axis length, plus the
                    // start and the orthogonal offset.
                    double distance1 = length * cp + orthogonalOffset1;

                    double sp = Owner.GetRelativeValue(normal, angleFrom, angleTo);
                    // Across-axis coordinate, interpolated over the band exactly as the radial
                    // distance is.
                    double distance2 = (orthogonalFinish - orthogonalStart) * sp + orthogonalStart;

                    // calculate (actual) font size
                    if (recreate)
                    {
                        if (ft1 != null)
                        {
                            ft1.Dispose();
                        }
                        // Interpolated as in the radial routine, but scaled by PixelFactor: start
                        // 10, end 20, sp 0.5 and factor 2 give 30 pixels.
                        ft1 = new Font(ft.FontFamily, (float)(((FontSize2 - fontSize) * sp + fontSize) * scale.PixelFactor), ft.Style, GraphicsUnit.Pixel, ft.GdiCharSet, ft.GdiVerticalFont);
                        ft2Mode = true;
                    }

                    // Fonts under a tenth of a unit skip the label entirely.
                    if (ft1.Size >= 0.1f)
                    {
                        // calculate coordinates
                        double cx;
                        double cy;
                        // On a vertical scale the along-axis value is y and the band value is x. A
                        // horizontal scale swaps them.
                        if (scale.Vertical)
                        {
                            cy = distance1;
                            cx = distance2;
                        }
                        else
                        {
                            cx = distance1;
                            cy = distance2;
                        }

                        // adjust color
                        if (firstMap != null)
                        {
                            // Same forward-only value-color walk as the radial routine. Mappings
                            // at 0, 50 and 100 bracket value 20 with segment 0 to 50.
                            if (firstMapping < mappings.Count && normal >= secondMap.InnerValue)
                            {
                                do
                                {
                                    firstMapping += 1;
                                    firstMap = secondMap;
                                    firstConv = secondConv;
                                    if (firstMapping >= mappings.Count)
                                    {
                                        break;
                                    }
                                    secondMap = mappings[firstMapping];
                                    secondConv = new ColorStop(secondMap.InnerColorDefaulted, 0f);
                                } while (normal >= secondMap.InnerValue);
                                gmltf = secondMap.InnerValue - firstMap.InnerValue;
                                if (gmltf != 0)
                                {
                                    gmltf = 1 / gmltf;
                                }
                            }
                            int firstArgb;
                            // Unblended when there is no falloff or no segment width, otherwise
                            // blended by the position within the segment.
                            if ((spositions == CynoLioValueColorFalloff.None) || (gmltf == 0))
                            {
                                firstArgb = firstMap.InnerColorDefaulted.ToArgb();
                            }
                            else
                            {
                                firstArgb = firstConv.Blend((float)(((normal - firstMap.InnerValue) * gmltf)), secondConv, spositions);
                            }
                            // A new brush only on a color change, disposing the previous one
                            // first.
                            if (firstArgb != clrIdx || brush == null)
                            {
                                if (brush != null)
                                {
                                    brush.Dispose();
                                }
                                brush = new SolidBrush(Color.FromArgb(firstArgb));
                                clrIdx = firstArgb;
                            }
                        }
                        // calculate position
                        SizeF szf = g.MeasureString(text, ft1);
                        float orthShift1 = -szf.Width * 0.5f;
                        float orthShift2 = -szf.Height * 0.5f;
                        // At 0 or 180 the point itself is moved, and the text is drawn centred on
                        // the moved point, so each shift is effectively applied twice with
                        // opposite signs. Vertical scale, Out, text 12 high: cy moves down by 6,
                        // then drawing at cy minus 6 puts the text's top edge on the original
                        // point.
                        if (renderingAngle == 0 || renderingAngle == 180)
                        {
                            if (scale.Vertical)
                            {
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    cy = negativeOrth ? cy + orthShift2 : cy - orthShift2;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    cy = negativeOrth ? cy - orthShift2 : cy + orthShift2;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    cx = labelsInverted ? cx + orthShift1 : cx - orthShift1;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    cx = labelsInverted ? cx - orthShift1 : cx + orthShift1;
                                }
                            }
                            else
                            {
                                // Horizontal scale: the orthogonal alignment moves x along the
                                // axis, with In and Out swapped on a reversed axis.
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    cx = negativeOrth ? cx + orthShift1 : cx - orthShift1;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    cx = negativeOrth ? cx - orthShift1 : cx + orthShift1;
                                }
                                // The alignment moves y across the axis, with In and Out swapped
                                // on a mirrored scale.
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    cy = labelsInverted ? cy + orthShift2 : cy - orthShift2;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    cy = labelsInverted ? cy - orthShift2 : cy + orthShift2;
                                }
                            }
                            float newx = (float)(shift1 + cx);
                            float newy = (float)(shift2 + cy);
                            // 180 draws the same centred text upside down by rotating about the
                            // moved point.
                            if (renderingAngle == 0)
                            {
                                g.DrawString(text, ft1, brush, newx + orthShift1, newy + orthShift2);
                            }
                            else
                            {
                                g.TranslateTransform(newx, newy);
                                g.RotateTransform(180);
                                g.DrawString(text, ft1, brush, orthShift1, orthShift2);
                                g.ResetTransform();
                            }

                            // register ClickableDecorator
                            if (!drawAsShadow && IsEnabled())
                            {
                                // Rotating by renderingAngle, 0 or 180, makes the hit region match
                                // whichever of the two drawing paths ran.
                                Matrix rotMx = new Matrix();
                                rotMx.Translate(newx, newy);
                                rotMx.Rotate((float)renderingAngle);
                                Region rgn = new Region(new RectangleF(orthShift1, orthShift2, szf.Width, szf.Height));
                                rgn.Transform(rotMx);
                                rotMx.Dispose();
                                if (clickableDecorators == null)
                                {
                                    clickableDecorators = new CynoLioHitRegion(this);
                                }
                                clickableDecorators.Add(rgn);
                                rgn.Dispose();
                            }
                        }
                        else if (renderingAngle == 90 || renderingAngle == 270)
                        {
                            // At 90 or 270 the text is turned a quarter, so width and height trade
                            // roles: on a vertical axis the width shift moves y and the height
                            // shift moves x.
                            if (scale.Vertical)
                            {
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    cy = negativeOrth ? cy + orthShift1 : cy - orthShift1;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    cy = negativeOrth ? cy - orthShift1 : cy + orthShift1;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    cx = labelsInverted ? cx + orthShift2 : cx - orthShift2;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    cx = labelsInverted ? cx - orthShift2 : cx + orthShift2;
                                }
                            }
                            else
                            {
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    cx = negativeOrth ? cx + orthShift2 : cx - orthShift2;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    cx = negativeOrth ? cx - orthShift2 : cx + orthShift2;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    cy = labelsInverted ? cy + orthShift1 : cy - orthShift1;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    cy = labelsInverted ? cy - orthShift1 : cy + orthShift1;
                                }
                            }

                            float newx = (float)(shift1 + cx);
                            float newy = (float)(shift2 + cy);
                            // The text is drawn centred on the moved point in the quarter-turned
                            // frame.
                            g.TranslateTransform(newx, newy);
                            g.RotateTransform((float)renderingAngle);
                            g.DrawString(text, ft1, brush, orthShift1, orthShift2);
                            g.ResetTransform();

                            // register ClickableDecorator
                            if (!drawAsShadow && IsEnabled())
                            {
                                Matrix rotMx = new Matrix();
                                rotMx.Translate(newx, newy);
                                rotMx.Rotate((float)renderingAngle);
                                Region rgn = new Region(new RectangleF(orthShift1, orthShift2, szf.Width, szf.Height));
                                rgn.Transform(rotMx);
                                rotMx.Dispose();
                                if (clickableDecorators == null)
                                {
                                    clickableDecorators = new CynoLioHitRegion(this);
                                }
                                clickableDecorators.Add(rgn);
                                rgn.Dispose();
                            }
                        }
                        else
                        {
                            // Other angles: the point stays where it is and the shifts are
                            // replaced, so that the chosen edge of the text, in the rotated frame,
                            // meets the point. Center keeps the half-size shifts.
                            if (scale.Vertical)
                            {
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    orthShift2 = negativeOrth ? -szf.Height : 0;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    orthShift2 = negativeOrth ? 0 : -szf.Height;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    orthShift1 = labelsInverted ? -szf.Width : 0;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    orthShift1 = labelsInverted ? 0 : -szf.Width;
                                }
                            }
                            else
                            {
                                if (orthogonalAlignment == CynoLioAlignment.Out)
                                {
                                    orthShift1 = negativeOrth ? -szf.Width : 0;
                                }
                                else if (orthogonalAlignment == CynoLioAlignment.In)
                                {
                                    orthShift1 = negativeOrth ? 0 : -szf.Width;
                                }
                                if (alignment == CynoLioAlignment.Out)
                                {
                                    orthShift2 = labelsInverted ? -szf.Height : 0;
                                }
                                else if (alignment == CynoLioAlignment.In)
                                {
                                    orthShift2 = labelsInverted ? 0 : -szf.Height;
                                }
                            }

                            float newx = (float)(shift1 + cx);
                            float newy = (float)(shift2 + cy);

                            // Rotation about the label point, so the edge-anchored shifts apply in
                            // the rotated frame.
                            g.TranslateTransform(newx, newy);
                            g.RotateTransform((float)renderingAngle);
                            g.DrawString(text, ft1, brush, orthShift1, orthShift2);
                            g.ResetTransform();

                            // register ClickableDecorator
                            if (!drawAsShadow && IsEnabled())
                            {
                                Matrix rotMx = new Matrix();
                                rotMx.Translate(newx, newy);
                                rotMx.Rotate((float)renderingAngle);
                                Region rgn = new Region(new RectangleF(orthShift1, orthShift2, szf.Width, szf.Height));
                                rgn.Transform(rotMx);
                                rotMx.Dispose();
                                if (clickableDecorators == null)
                                {
                                    clickableDecorators = new CynoLioHitRegion(this);
                                }
                                clickableDecorators.Add(rgn);
                                rgn.Dispose();
                            }
                        }
                    }
                }
            }
            // Releases the brush, and ft1 only if it was built here.
            if (brush != null)
            {
                brush.Dispose();
            }
            if (ft2Mode)
            {
                ft1.Dispose();
            }
        }


        /// <summary>
        /// Looks the name up in the owner's CommonFonts first and in the container's second, so a
        /// gauge-level template with the same name takes precedence. Returns null for an empty
        /// name, or when neither lookup finds one. Callers then use the local properties.
        /// </summary>
        private CommonFont GetCommonFont()
        {
            CommonFont commonFont = null;
            string cfName = CommonFontName;
            if (cfName.Length > 0)
            {
                commonFont = Owner.CommonFonts[cfName];
                if (commonFont == null)
                {
                    commonFont = Owner.GaugeContainer.CommonFonts[cfName];
                }
            }
            return commonFont;
        }

        #endregion


        #region ctor

        /// 
        /// Initializes a new instance of the  class.
        /// Meant for internal use only.
        /// 
        public CynoLioLabels()
            : base()
        {
            // Defaults match the DefaultValue attributes: factor 1, unset font sizes, Center
            // alignment, empty strings and Color.Empty. Offset, text angle, orthogonal offset and
            // both flags keep their zero or false field defaults, and Font stays null.
            _valueFactor = 1;
            _fontSize = double.NaN;
            _fontSize2 = double.NaN;
            _orthogonalAlignment = CynoLioAlignment.Center;
            _commonFontName = string.Empty;
            _color = System.Drawing.Color.Empty;
            _format = string.Empty;
        }

        #endregion
    }
}
