namespace C1.Win.CynoLio
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Xml;
    using System.Globalization;
    using C1.Framework;
    using C1.Win.CynoLio.Localization;

    /// <summary>
    /// The <see cref="CynoLioShadow"/> class provides shadow appearance for 3D gauge elements.
    /// </summary>
    public class CynoLioShadow
    {
		/// <summary>
		/// Builds the template the root shadow starts from and resets to. Its owner is null, so
		/// changing its fields never triggers a repaint.
		/// </summary>
		static CynoLioShadow()
		{
			Default = new CynoLioShadow(null, false);
			Default._opacity = 0.2;
			Default._color = System.Drawing.Color.Black;
			Default._offsetX = 1;
			Default._offsetY = 1;
			Default._visible = true;
		}

        private IGaugeElementOwner _owner;

        private double _opacity = double.NaN;
        private double _offsetX = double.NaN;
        private double _offsetY = double.NaN;
        private string _commonShadowName = string.Empty;
        private System.Drawing.Color _color = System.Drawing.Color.Empty;
        
        private double _opacityInt;
        private double _offsetXInt;
        private double _offsetYInt;
        private System.Drawing.Color _colorInt;
        private bool _visible;
        private bool _isRoot; // true for "default" shadow of the GaugeContainer

        private static CynoLioShadow Default;

        //----------------------------------------------------------------

        /// <summary>
        /// Do not use this constructor.
        /// The gauge shadow objects are instantiated along with the gauge
/// elements. Do not create a <see cref="CynoLioShadow"/> object manually.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CynoLioShadow()
        {
        }

        // Common ctor
        internal CynoLioShadow(IGaugeElementOwner aOwner, bool isRoot)
        {
            _owner = aOwner;

            // A root shadow copies concrete defaults, because UpdateValues uses the root as the
            // final fallback and it must never hold NaN or Empty. Other shadows keep NaN/Empty,
            // meaning "inherit".
            if (isRoot)
            {
                _opacity = Default._opacity;
                _color = Default._color;
                _offsetX = Default._offsetX;
                _offsetY = Default._offsetY;
                _visible = Default._visible;
                _isRoot = true;
            }
        }

        internal void Read(XmlNode xmlNode)
        {
            CommonShadowName = XmlUtil.Read(xmlNode, "commonShadowName", string.Empty);
            
            // The fallback when the attribute is missing mirrors the Reset* rules: the root
            // default for the root shadow, and NaN (inherit) for others. A missing attribute
            // therefore round-trips with Write, which omits default values.
            Opacity = XmlUtil.Read(xmlNode, "opacity", (this._isRoot) ? Default._opacity : double.NaN);
           
            string sColor = XmlUtil.Read(xmlNode, "color", string.Empty);
            if (sColor.Length > 0)
            {
                Color = GaugeHelper.ParseColor(sColor);
            }
            else
            {
                // An absent color attribute resets the color instead of keeping the old one, so
                // reading into a reused object does not leak earlier state.
                ResetColor();
            }

            OffsetX = XmlUtil.Read(xmlNode, "offsetX", (this._isRoot) ? Default._offsetX : double.NaN);
            OffsetY = XmlUtil.Read(xmlNode, "offsetY", (this._isRoot) ? Default._offsetY : double.NaN);
            // Non-root shadows are hidden by default, so the attribute is written only when it is
            // true.
            Visible = XmlUtil.Read(xmlNode, "visible", (this._isRoot) ? Default._visible : false);
        }

        internal void Write(XmlWriter xmlWr, string name)
        {
            xmlWr.WriteStartElement(name);

            XmlUtil.Write(xmlWr, "commonShadowName", CommonShadowName, string.Empty);
            if (ShouldSerializeOpacity())
            {
                xmlWr.WriteAttributeString("opacity", Opacity.ToString(CultureInfo.InvariantCulture));
            }
            if (ShouldSerializeColor())
            {
                xmlWr.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            if (ShouldSerializeOffsetX())
            {
                xmlWr.WriteAttributeString("offsetX", OffsetX.ToString(CultureInfo.InvariantCulture));
            }
            if (ShouldSerializeOffsetY())
            {
                xmlWr.WriteAttributeString("offsetY", OffsetY.ToString(CultureInfo.InvariantCulture));
            }
            if (ShouldSerializeVisible())
            {
                // bool.ToString writes "True" or "False" regardless of culture.
                xmlWr.WriteAttributeString("visible", Visible.ToString());
            }

            xmlWr.WriteEndElement();
        }

        /// <summary>
        /// Copies only the user-settable values. The owner, the root flag and the computed
        /// *Internal fields stay with this instance.
        /// </summary>
        internal void Clone(CynoLioShadow other)
        {
            this._commonShadowName = other._commonShadowName;
            this._opacity = other._opacity;
            this._color = other._color;
            this._offsetX = other._offsetX;
            this._offsetY = other._offsetY;
            this._visible = other._visible;
        }

        //----------------------------------------------------------------

        /// <summary>
        /// Gets or sets the name of common <see cref="CommonShadow"/> contained in some
        /// <see cref="CynoLioBase.CommonShadows"/> collection or in a parent <see cref="GaugeContainer"/>.
        /// </summary>

        [Browsable(false)]
        [DefaultValue("")]
        public string CommonShadowName
        {
            get
            {
                return _commonShadowName;
            }
            set
            {
                // Null is stored as an empty string, which means "no common shadow". Code that
                // reads the name can then use Length without a null check.
                if (value == null) value = string.Empty;
                if (_commonShadowName != value)
                {
                    _commonShadowName = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the shadow.
        /// </summary>

        [C1Description("CynoLioShadow.Opacity", "Specifies the opacity of the shadow between 0.0 (transparent) and 1.0 (dark).")]
        [TypeConverter(typeof(OpacityWithNaNConverter))]
        [NotifyParentProperty(true)]
        public double Opacity
        {
            get
            {
                return _opacity;
            }
            set
            {
                // The != check is false for NaN compared with NaN, but it is true when NaN is
                // assigned over NaN. In that case the guard below still accepts the value for
                // non-root shadows and repaints again.
                if (_opacity != value)
                {
                    // NaN means "inherit from the container default" and is accepted only for
                    // non-root shadows. Values outside 0..1 are silently ignored rather than
                    // throwing.
                    if ((value >= 0 && value <= 1) || (!_isRoot && double.IsNaN(value)))
                    {
                        _opacity = value;
                        // Changes to appearance repaint only while the shadow is visible.
                        // Visibility and the common-name link always repaint, because they can
                        // change what is drawn.
                        InvalidateIfVisible_();
                    }
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="Opacity"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeOpacity()
        {
            if (!_isRoot) return !double.IsNaN(_opacity);
            return (_opacity != Default._opacity);
        }

        /// <summary>
        /// This method restores the <see cref="Opacity"/> property value to its default.
        /// </summary>
        protected void ResetOpacity()
        {
            if (_isRoot) Opacity = Default._opacity;
            else Opacity = double.NaN;
        }

        /// <summary>
        /// Determines the semi-transparent color of the shadow.
        /// </summary>
        [C1Description("CynoLioShadow.Color", "Specifies the Color of the shadow.")]
        [NotifyParentProperty(true)]
        public System.Drawing.Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    // The root shadow refuses Color.Empty, because Empty is the "inherit" marker
                    // and the root has nothing to inherit from.
                    if (!_isRoot || (!value.IsEmpty))
                    {
                        _color = value;
                        InvalidateIfVisible_();
                    }
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="Color"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            if (!_isRoot) return _color != System.Drawing.Color.Empty;
            return _color != Default._color;
        }

        /// <summary>
        /// This method restores the <see cref="Color"/> property value to its default.
        /// </summary>
        protected void ResetColor()
        {
            if (_isRoot) Color = Default._color;
            else Color = System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Relative X position of the <see cref="CynoLioShadow"/> in logical coordinates; can be between -1.0 (left)
        /// and 1.0 (right) for elements with 2D representation.
        /// </summary>
        [C1Description("CynoLioShadow.OffsetX", "Specifies the logical X offset of the shadow.")]
        [NotifyParentProperty(true)]
        public double OffsetX
        {
            get
            {
                return _offsetX;
            }
            set
            {
                if (_offsetX != value)
                {
                    // The root refuses NaN offsets for the same reason. Other shadows accept any
                    // double, and no range is enforced here.
                    if (!_isRoot || !double.IsNaN(value))
                    {
                        _offsetX = value;
                        InvalidateIfVisible_();
                    }
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="OffsetX"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeOffsetX()
        {
            if (!_isRoot) return !double.IsNaN(_offsetX);
            return (_offsetX != Default._offsetX);
        }

        /// <summary>
        /// This method restores the <see cref="OffsetX"/> property value to its default.
        /// </summary>
        protected void ResetOffsetX()
        {
            if (_isRoot) OffsetX = Default._offsetX;
            else OffsetX = double.NaN;
        }

        /// <summary>
        /// Relative Y position of the <see cref="CynoLioShadow"/> in logical coordinates; can be between -1.0 (up) and
        /// 1.0 (down) for elements with 2D representation.
        /// </summary>
        [C1Description("CynoLioShadow.OffsetY", "Specifies the logical Y offset of the shadow.")]
        [NotifyParentProperty(true)]
        public double OffsetY
        {
            get
            {
                return _offsetY;
            }
            set
            {
                if (_offsetY != value)
                {
                    if (!_isRoot || !double.IsNaN(value))
                    {
                        _offsetY = value;
                        InvalidateIfVisible_();
                    }
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="OffsetY"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeOffsetY()
        {
            if (!_isRoot) return !double.IsNaN(_offsetY);
            return (_offsetY != Default._offsetY);
        }

        /// <summary>
        /// This method restores the <see cref="OffsetY"/> property value to its default.
        /// </summary>
        protected void ResetOffsetY()
        {
            if (_isRoot) OffsetY = Default._offsetY;
            else OffsetY = double.NaN;
        }

        /// <summary>
        /// Determines whether the shadow is visible.
        /// </summary>
        [C1Description("CynoLioShadow.Visible", "Indicates whether the shadow is visible.")]
        [NotifyParentProperty(true)]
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
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="Visible"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeVisible()
        {
            // The default for a non-root shadow is hidden, so only true is serialized.
            if (!_isRoot) return _visible;
            return (_visible != Default._visible);
        }

        /// <summary>
        /// This method restores the <see cref="Visible"/> property value to its default.
        /// </summary>
        protected void ResetVisible()
        {
            if (_isRoot) Visible = Default._visible;
            else Visible = false;
        }

        //-------------------------------------------------------------

        internal IGaugeElementOwner Owner
        {
            get
            {
                return _owner;
            }
        }

        // "property modified" method for designer
        private void Invalidate_()
        {
            if (_owner != null)
            {
                _owner.Invalidate(true);
            }
        }

        // "property modified" method for designer
        private void InvalidateIfVisible_()
        {
            if (_owner != null && this.Visible)
            {
                _owner.Invalidate(true);
            }
        }

        // Offset computed in units instead of logical units.
        internal double OffsetXInternal
        {
            get
            {
                return _offsetXInt;
            }
        }

        // Offset computed in units instead of logical units.
        internal double OffsetYInternal
        {
            get
            {
                return _offsetYInt;
            }
        }

        internal double OpacityInternal
        {
            get
            {
                return _opacityInt;
            }
        }

        internal System.Drawing.Color ColorInternal
        {
            get
            {
                return _colorInt;
            }
        }

        // sh = true ~ visible
        internal bool UpdateValues()
        {
            CommonShadow css = null;

            string sName = this.CommonShadowName;
            bool sh;
            if (sName.Length > 0)
            {
                // try common shadows in Gauge (if any)
                CynoLioBase gauge = _owner.Gauge;
                // Gauge may be null, for example for an element owned directly by a container. In
                // that case only the container's collection is searched.
                if (gauge != null)
                {
                    css = gauge.CommonShadows[sName];
                }

                // try common shadows in owning container (if no other any)
                if (css == null)
                {
                    css = _owner.GaugeContainer.CommonShadows[sName];
                }
            }

            // A named common shadow, once found, replaces every local value including Visible, so
            // the local properties are ignored. When the name is empty or unknown, the local
            // values are used.
            if (css != null)
            {
                _offsetXInt = css.OffsetX;
                _offsetYInt = css.OffsetY;
                _opacityInt = css.Opacity;
                _colorInt = css.Color;
                sh = css.Visible;
            }
            else
            {
                _offsetXInt = this.OffsetX;
                _offsetYInt = this.OffsetY;
                _opacityInt = this.Opacity;
                _colorInt = this.Color;
                sh = this.Visible;
            }

            // Filling the gaps from the container's default shadow needs an owner with a
            // GaugeContainer. A shadow built by the parameterless constructor has no owner and
            // would fail here.
            GaugeContainer gc = _owner.GaugeContainer;

		    // fill NaNs in 2D GaugeContainers:

            if (double.IsNaN(_offsetXInt))
            {
                _offsetXInt = gc.Shadow.OffsetX;
            }
            // The offset is scaled after the fallback so that defaulted offsets are converted from
            // logical units to pixels as well. For example, offset 1 with scale 2.5 gives 2.5.
            _offsetXInt *= gc.CPI.Scale;
            if (double.IsNaN(_offsetYInt))
            {
                _offsetYInt = gc.Shadow.OffsetY;
            }
            _offsetYInt *= gc.CPI.Scale;
            if (_colorInt.IsEmpty)
            {
                _colorInt = gc.Shadow.Color;
            }
            if (double.IsNaN(_opacityInt))
            {
                _opacityInt = gc.Shadow.Opacity;
            }

            // Opacity is folded into the color's alpha only after the NaN fallback. If this ran
            // first, a NaN opacity would reach the cast and produce an undefined alpha.
            if (_opacityInt < 1)
            {
                // Worked example: opacity 0.2 gives alpha (int)(0.2*255+0.5) = 51, and opacity 0.5
                // gives 128. Adding 0.5 before the cast rounds to the nearest value instead of
                // truncating. Opacity 1 or more leaves the color's own alpha unchanged.
                _colorInt = System.Drawing.Color.FromArgb((int)(_opacityInt * 255+0.5), _colorInt);
            }

            return sh;
        }
    }

    /// <summary>
    /// Represents a colored position on a range of values.
    /// </summary>
    /// <remarks>
    /// There are specific color-value pairs filling the range of values (<see cref="C1RadialGauge.ValueColors"/>, 
    /// <see cref="C1LinearGauge.ValueColors"/>) so that the gradient interpolation can smoothly apply between individual
    /// color-value pairs. The first color-value pair is associated with the minimum (zero) of the range, and the last one
    /// with the maximum (one), respectively.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(ValueColorConverter))]
    public class CynoLioValueColor : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioValueColor"/> class.
        /// </summary>
        public CynoLioValueColor()
            : this(double.NaN, -1, System.Drawing.Color.Empty, 1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioValueColor"/> class.
        /// </summary>
        /// <param name="value">The value on a range of values.</param>
        /// <param name="color">The color to associate with the value on a range of values.</param>
        /// <param name="opacity">The opacity of the color.</param>
        public CynoLioValueColor(double value, System.Drawing.Color color, double opacity)
            : this(value, -1, color, opacity)
        {
        }

        private IGaugeElementOwner _owner;

        private long _viewTag;

        private double _value = double.NaN;
        private double _innerValue;
        private double _opacity = 1;
        private System.Drawing.Color _color = System.Drawing.Color.Empty;
        private int _pointerIndex = -1;
        private int _position = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioValueColor"/> class.
        /// </summary>
        /// <param name="value">The value on a range of values.</param>
        /// <param name="pointerIndex">The index of a pointer that values are bound to.</param>
        /// <param name="color">The color to associate with the value on a range of values.</param>
        /// <param name="opacity">The opacity of the color.</param>
        public CynoLioValueColor(double value, int pointerIndex, System.Drawing.Color color, double opacity)
        {
            // Each new item gets a fresh view tag, which WriteView/ReadView use to pair view data
            // with this item.
            _viewTag = GaugeHelper.NewViewTag();

            _value = value;
            _pointerIndex = pointerIndex;
            _color = color;
            _opacity = opacity;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioValueColor"/> class.
        /// </summary>
        /// <param name="value">The value on a range of values.</param>
        /// <param name="pointerIndex">The index of a pointer that values are bound to.</param>
        /// <param name="color">The color to associate with the value on a range of values.</param>
        /// <param name="opacity">The opacity of the color.</param>
        /// <param name="viewTag">Unique identifier of a view.</param>
        public CynoLioValueColor(double value, int pointerIndex, System.Drawing.Color color, double opacity, long viewTag)
        {
            // Used when the tag must match one that already exists, for example when rebuilding
            // from stored views.
            _viewTag = viewTag;

            _value = value;
            _pointerIndex = pointerIndex;
            _color = color;
            _opacity = opacity;
        }

        // get the basic (external) properties from XML node
        internal void Read(XmlNode xmlNode)
        {
            // The view tag is read first, so the item keeps the identity that its separate view
            // node refers to.
            this.ViewTag = GaugeHelper.ReadViewTag(xmlNode);

            Value = XmlUtil.Read(xmlNode, "value", double.NaN);
            PointerIndex = XmlUtil.Read(xmlNode, "pointerIndex", -1);
            string sColor = XmlUtil.Read(xmlNode, "color", string.Empty);
            if (sColor.Length > 0)
            {
                Color = GaugeHelper.ParseColor(sColor);
            }
            else
            {
                ResetColor();
            }
            // The Opacity setter ignores values outside 0..1, so an out-of-range attribute keeps
            // the current opacity instead of resetting it to 1.
            Opacity = XmlUtil.Read(xmlNode, "opacity", 1.0);
        }

        // put the basic (external) properties into XML node
        internal void Write(XmlWriter xmlWr)
        {
            xmlWr.WriteStartElement("valueColor");

            GaugeHelper.WriteViewTag(xmlWr, this.ViewTag);

            XmlUtil.Write(xmlWr, "value", this.Value, double.NaN);
            XmlUtil.Write(xmlWr, "pointerIndex", this.PointerIndex, -1);
            if (ShouldSerializeColor())
            {
                xmlWr.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            XmlUtil.Write(xmlWr, "opacity", this.Opacity, 1.0);

            xmlWr.WriteEndElement();
        }

        // get the visual properties from XML node
        internal void ReadView(XmlNode xmlNode)
        {
            string sColor = XmlUtil.Read(xmlNode, "color", string.Empty);
            if (sColor.Length > 0)
            {
                Color = GaugeHelper.ParseColor(sColor);
            }
            else
            {
                ResetColor();
            }
            Opacity = XmlUtil.Read(xmlNode, "opacity", 1.0);
        }

        // put the visual properties into XML node
        internal void WriteView(XmlWriter xmlWr)
        {
            xmlWr.WriteStartElement("valueColorView");

            GaugeHelper.WriteViewTag(xmlWr, this.ViewTag);

            if (ShouldSerializeColor())
            {
                xmlWr.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }
            XmlUtil.Write(xmlWr, "opacity", this.Opacity, 1.0);

            xmlWr.WriteEndElement();
        }

        /// <summary>
        /// The clone gets a new view tag and no owner, so it is not linked to this item's view or
        /// container.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return new CynoLioValueColor(_value, _pointerIndex, _color, _opacity);
        }

        //--------------------------------------------------------------
        // externals

        /// <summary>
        /// Gets the parent <see cref="GaugeContainer"/> or a descending gauge element object, to which this
        /// <see cref="CynoLioValueColor"/> object belongs, or which it belongs to.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of a view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public long ViewTag
        {
            get
            {
                return _viewTag;
            }
            set
            {
                _viewTag = value;
            }
        }

        /// <summary>
        /// Gets or sets the value on a range of values.
        /// </summary>
        [C1Category("ValueColor")]
        [C1Description("CynoLioValueColor.Value", "Value position where the associated Color appears.")]
        [DefaultValue(double.NaN)]
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equals is used rather than != so that NaN is treated as equal to NaN. Otherwise,
                // setting NaN again would repaint every time.
                if (!_value.Equals(value))
                {
                    _value = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the pointer that the _value is bound to (for _value fillers, indicators, etc.) 
        /// </summary>
        /// <value>
        /// If <see cref="PointerIndex"/> is negative, only the <see cref="Value"/> property is applied. 
        /// Otherwise if <see cref="PointerIndex"/> is large enough (<br/>
        /// &#160;&#160;&#160;&#160;&#160;<c><see cref="PointerIndex"/> >= </c><see cref="RadialGaugePointerCollection.MainPointerIndex">
        /// <c>RadialGaugePointerCollection.MainPointerIndex</c></see>), the value/color pair is bound to the main pointer 
        /// (using the <see cref="C1RadialGauge.Value"/> property).
        /// For other indices, the pointer set in <see cref="RadialGaugePointerCollection"/> of the radial gauge, or 
        /// <see cref="C1LinearGauge.Pointer"/> of the linear gauge, is used.
        /// If the pointer is not present, <see cref="double.NaN"/> is used instead of <see cref="PointerIndex"/>.
        /// </value>
        [C1Category("ValueColor")]
        [C1Description("CynoLioValueColor.PointerIndex", "Index of a Pointer that gives the value for this item (large index binds to the main Pointer).")]
        [DefaultValue(-1)]
        public int PointerIndex
        {
            get
            {
                return _pointerIndex;
            }
            set
            {
                if (_pointerIndex != value)
                {
                    _pointerIndex = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> that is associated with given position.
        /// </summary>
        [C1Category("ValueColor")]
        [C1Description("CynoLioValueColor.Color", "Specifies the Color associated with the value.")]
        public System.Drawing.Color Color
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
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="Color"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            return (Color != System.Drawing.Color.Empty);
        }

        /// <summary>
        /// This method restores the <see cref="Color"/> property value to its default.
        /// </summary>
        protected void ResetColor()
        {
            Color = System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Gets or sets the opacity of the <see cref="C1LinearGauge"/> or <see cref="C1RadialGauge"/>
        /// track element.
        /// </summary>
        [C1Category("ValueColor")]
        [C1Description("CynoLioValueColor.Opacity", "Specifies the opacity of the color between 0.0 (completely transparent) and 1.0 (opaque).")]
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
                // Out-of-range opacity is silently ignored.
                if (_opacity != value && value >= 0 && value <= 1)
                {
                    _opacity = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Returns the name of the type and its value.
        /// </summary>
        /// <returns></returns> 
        public override string ToString()
        {
            string s = GaugeHelper.ColorToString(_color);

            // Label precedence: an explicit Value first, then a pointer binding shown as <index>,
            // and otherwise [NaN].
            if (!double.IsNaN(_value))
            {
                s = string.Format("[{0}]: {1}", _value, s);
            }
            else if (_pointerIndex >= 0)
            {
                s = string.Format("<{0}>: {1}", _pointerIndex, s);
            }
            else
            {
                s = string.Format("[NaN]: {0}", s);
            }
            // Opacity is appended only when it is not fully opaque, for example "[5]: Red (*0.5)".
            if (_opacity != 1.0)
            {
                s = string.Format("{0} (*{1})", s, _opacity);
            }
            return s;
        }

        //--------------------------------------------------------------
        // internal members

        internal double InnerValue
        {
            get
            {
                return _innerValue;
            }
            set
            {
                _innerValue = value;
            }
        }

        /// <summary>
        /// Stores _position, not _pointerIndex. It is working state separate from the public
        /// PointerIndex.
        /// </summary>
        internal int InnerPointerIndex
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        /// <summary>
        /// Empty color falls back to the container's fill color; InnerColorDefaulted2 falls back to
        /// the track color. Both need an owner with a container and apply the same rounding as the
        /// shadow. For example, opacity 0.5 gives alpha 128.
        /// </summary>
        internal System.Drawing.Color InnerColorDefaulted
        {
            get
            {
                System.Drawing.Color color = _color;

                if (color.IsEmpty)
                {
                    color = _owner.GaugeContainer.ForeColor;
                }

                if (_opacity < 1)
                {
                    color = System.Drawing.Color.FromArgb((int)(_opacity * 255 + 0.5), color);
                }

                return color;
            }
        }

        internal System.Drawing.Color InnerColorDefaulted2
        {
            get
            {
                System.Drawing.Color color = _color;

                if (color.IsEmpty)
                {
                    color = _owner.GaugeContainer.BackColor;
                }

                if (_opacity < 1)
                {
                    color = System.Drawing.Color.FromArgb((int)(_opacity * 255 + 0.5), color);
                }

                return color;
            }
        }

        internal IGaugeElementOwner Owner_
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        internal void Invalidate_()
        {
            if (_owner != null)
            {
                _owner.Invalidate(true);
            }
        }
    }


    /// <summary>
    /// Represents an image positioned on a range of values.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ValueImageConverter))]
    public class CynoLioValueImage : ICloneable, IDisposable, IGaugeElementOwner
    {
        private IGaugeElementOwner _owner;

        private long _viewTag;

        private double _value = double.NaN;
        private double _innerValue;
        private int _pointerIndex = -1;
        private CynoLioCustomImage _customImage;
        private CynoLioCustomImage _innerCustomImage;
        private int _position = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CynoLioValueImage"/> class.
        /// </summary>
        public CynoLioValueImage()
            : base()
        {
            // The custom image is created with this item as its owner, so its changes reach this
            // item's owner through IGaugeElementOwner.Invalidate.
            _viewTag = GaugeHelper.NewViewTag();

            _customImage = new CynoLioCustomImage(this);
        }

        void IDisposable.Dispose()
        {
            // For garbage collector - remove references to non-referring objects:

            Dispose_();
        }

        internal void Dispose_()
        {
            _customImage.Dispose_();
        }

        // get the basic (external) properties from XML node
        internal void Read(XmlNode xmlNode)
        {
            this.ViewTag = GaugeHelper.ReadViewTag(xmlNode);

            Value = XmlUtil.Read(xmlNode, "value", double.NaN);
            PointerIndex = XmlUtil.Read(xmlNode, "pointerIndex", -1);
            CustomImage.ReadXml(XmlUtil.GetSubNode(xmlNode, "customImage"));
        }

        // put the basic (external) properties into XML node
        internal void Write(XmlWriter xmlWr)
        {
            xmlWr.WriteStartElement("valueImage");

            GaugeHelper.WriteViewTag(xmlWr, this.ViewTag);

            XmlUtil.Write(xmlWr, "value", this.Value, double.NaN);
            XmlUtil.Write(xmlWr, "pointerIndex", this.PointerIndex, -1);
            if (ShouldSerializeCustomImage())
            {
                CustomImage.WriteXml(xmlWr, "customImage");
            }

            xmlWr.WriteEndElement();
        }

        // get the visual properties from XML node
        internal void ReadView(XmlNode xmlNode)
        {
            CustomImage.ReadXml(XmlUtil.GetSubNode(xmlNode, "customImage"));
        }

        // put the visual properties into XML node
        internal void WriteView(XmlWriter xmlWr)
        {
            xmlWr.WriteStartElement("valueImageView");

            GaugeHelper.WriteViewTag(xmlWr, this.ViewTag);

            if (ShouldSerializeCustomImage())
            {
                CustomImage.WriteXml(xmlWr, "customImage");
            }

            xmlWr.WriteEndElement();
        }

        /// <summary>
        /// The clone gets its own new view tag and its own image object; the image settings are
        /// copied into it by value through Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            CynoLioValueImage clone = new CynoLioValueImage();

            clone._value = _value;
            clone._pointerIndex = _pointerIndex;

            clone._customImage.CopyFrom(this._customImage);

            return clone;
        }

        //--------------------------------------------------------------
        // externals

        // IGaugeElementOwner

        CynoLioBase IGaugeElementOwner.Gauge
        {
            // Forwarded to the owner, and null when the item is not attached yet. Callers of the
            // image must allow for a null gauge or container.
            get
            {
                if (_owner != null)
                {
                    return _owner.Gauge;
                }
                return null;
            }
        }

        GaugeContainer IGaugeElementOwner.GaugeContainer
        {
            get
            {
                if (_owner != null)
                {
                    return _owner.GaugeContainer;
                }
                return null;
            }
        }

        /// <summary>
        /// The remap flag is not passed on; Invalidate_ always asks the owner to remap.
        /// </summary>
        void IGaugeElementOwner.Invalidate(bool remap)
        {
            this.Invalidate_();
        }

        /// <summary>
        /// Gets the parent <see cref="GaugeContainer"/> or a descending gauge element object, to which this
        /// <see cref="CynoLioValueImage"/> object belongs, or which it belongs to.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of a view.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public long ViewTag
        {
            get
            {
                return _viewTag;
            }
            set
            {
                _viewTag = value;
            }
        }

        /// <summary>
        /// Gets or sets the value on a range of values.
        /// </summary>
        [C1Category("ValueImage")]
        [C1Description("CynoLioValueImage.Value", "Value position where the associated image appears.")]
        [DefaultValue(double.NaN)]
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (!_value.Equals(value))
                {
                    _value = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the pointer that the _value is bound to (for _value fillers, indicators, etc.) 
        /// </summary>
        /// <value>
        /// If <see cref="PointerIndex"/> is negative, only the <see cref="Value"/> property is applied. 
        /// Otherwise if <see cref="PointerIndex"/> is large enough (<br/>
        /// &#160;&#160;&#160;&#160;&#160;<c><see cref="PointerIndex"/> >= </c><see cref="RadialGaugePointerCollection.MainPointerIndex">
        /// <c>RadialGaugePointerCollection.MainPointerIndex</c></see>), the value/color pair is bound to the main pointer 
        /// (using the <see cref="C1RadialGauge.Value"/> property).
        /// For other indices, the pointer set in <see cref="RadialGaugePointerCollection"/> of the radial gauge, or 
        /// <see cref="C1LinearGauge.Pointer"/> of the linear gauge, is used.
        /// If the pointer is not present, <see cref="double.NaN"/> is used instead of <see cref="PointerIndex"/>.
        /// </value>
        [C1Category("ValueImage")]
        [C1Description("CynoLioValueImage.PointerIndex", "Index of a Pointer that gives the value for this item (large index binds to the main Pointer).")]
        [DefaultValue(-1)]
        public int PointerIndex
        {
            get
            {
                return _pointerIndex;
            }
            set
            {
                if (_pointerIndex != value)
                {
                    _pointerIndex = value;
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom image associated with this item.
        /// </summary>
        [C1Category("ValueImage")]
        [C1Description("CynoLioValueImage.CustomImage", "The custom image associated with this item.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(CustomImageExpandableConverter))]
        public CynoLioCustomImage CustomImage
        {
            get
            {
                return _customImage;
            }
            set
            {
                // The given image is copied into the existing instance rather than stored, so the
                // image keeps this item as its owner. A null assignment is ignored.
                if (value != null)
                {
                    _customImage.CopyFrom(value);
                    Invalidate_();
                }
            }
        }

        /// <summary>
        /// This method determines whether the <see cref="CustomImage"/> property value should be serialized or not.
        /// </summary>
        protected bool ShouldSerializeCustomImage()
        {
            // The image is serialized when any of its settings (the common image name included)
            // differs from its default.
            return GaugeHelper.ShouldSerialize(_customImage);
        }

        /// <summary>
        /// This method restores the <see cref="CustomImage"/> property value to its default.
        /// </summary>
        protected void ResetCustomImage()
        {
            // Reset clears only the common image name; other image settings are left unchanged.
            _customImage.CommonImageName = string.Empty;
        }

        /// <summary>
        /// Returns the name of the type and its value.
        /// </summary>
        /// <returns></returns> 
        public override string ToString()
        {
            string s = _customImage.CommonImageName;
            // Without a name, the label shows only whether an image is present, not which one.
            if (s.Length == 0)
            {
                if (_customImage.Image != null)
                {
                    s = "Image";
                }
                else
                {
                    s = "Empty";
                }
            }

            if (!double.IsNaN(_value))
            {
                s = string.Format("[{0}]: {1}", _value, s);
            }
            else if (_pointerIndex >= 0)
            {
                s = string.Format("<{0}>: {1}", _pointerIndex, s);
            }
            else
            {
                s = string.Format("[NaN]: {0}", s);
            }

            return s;
        }

        //--------------------------------------------------------------
        // internal members

        internal double InnerValue
        {
            get
            {
                return _innerValue;
            }
            set
            {
                _innerValue = value;
            }
        }

        internal CynoLioCustomImage InnerCustomImage
        {
            get
            {
                return _innerCustomImage;
            }
            set
            {
                _innerCustomImage = value;
            }
        }

        internal int InnerPointerIndex
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }

        internal IGaugeElementOwner Owner_
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        internal void Invalidate_()
        {
            if (_owner != null)
            {
                _owner.Invalidate(true);
            }
        }
    }
}
