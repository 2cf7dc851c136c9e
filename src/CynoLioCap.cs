using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents the pointer cap positioned in the center of the circular scale.
    /// </summary>
    /// <seealso cref="C1RadialGauge.Cap"/>
    public class CynoLioCap : IGaugeElement, GaugeElementOwner, IGaugeElementOwner, IPainter
    {
        /// <summary>
        /// The owning gauge is fixed at construction and never null afterwards; every property
        /// setter and invalidation goes through it.
        /// </summary>
        private C1RadialGauge _gauge;

        // circle properties
        private bool _visible = true;
        private bool _hitTestable = true;
        private bool _behindPointers;
        private double _radius = 10.0;

        // border, filling
        private CynoLioCustomImage _customImage;
        private CynoLioBorder _border;
        private ClippingCollection _clippings;
        private CynoLioFilling _filling;
        private CynoLioGradient _gradient;
        private CapCircleCollection _moreCircles;
        private CynoLioShadow _shadow;

        // initialization
        internal CynoLioCap(C1RadialGauge gauge)
        {
            _gauge = gauge;

            // Each sub-object is created once here and then only has its properties reassigned, so
            // the references the designer and owners hold stay valid.
            _customImage = new CynoLioCustomImage(this);
            _border = new CynoLioBorder(this);
            _clippings = new ClippingCollection(this);
            _filling = new CynoLioFilling(this);
            _gradient = new CynoLioGradient(this);
            _moreCircles = new CapCircleCollection(this);
            // The shadow is created with false as its second argument, unlike the other
            // sub-objects, which take only the owner.
            _shadow = new CynoLioShadow(this, false);
        }

        internal void ReleaseCommonImages()
        {
            _customImage.Dispose_();
        }

        /// <summary>
        /// Loads properties from the XmlDocument <paramref name="doc"/>.
        /// The values are read from the root element named "cap".
        /// </summary>
        /// <param name="doc">The XmlDocument to load properties from.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Load(System.Xml.XmlDocument doc)
        {
            // Only a root element named "cap" is read; a document with any other root leaves every
            // property unchanged.
            XmlNode root = doc.SelectSingleNode("cap");
            if (root != null)
                this.Load(root);
        }

        // loading
        internal void Load(System.Xml.XmlNode node)
        {
            // Basic values are read before the sub-objects, so Visible is already set when the
            // sub-object loads call InvalidateSelf.
            LoadBasicProperties(node);
            LoadSubProperties(node);
        }

        internal void LoadBasicProperties(XmlNode node)
        {
            this.Visible = XmlUtil.Read(node, "visible", true);
            this.HitTestable = XmlUtil.Read(node, "hitTestable", true);
            this.BehindPointers = XmlUtil.Read(node, "behindPointers", false);
            // Values go through the property setters, so a negative radius in the XML is ignored
            // and the previous radius is kept.
            this.Radius = XmlUtil.Read(node, "radius", 10.0);
        }

        internal void LoadSubProperties(XmlNode node)
        {
            this.Border.Read(XmlUtil.GetSubNode(node, "border"));
            this.Filling.Read(XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(XmlUtil.GetSubNode(node, "gradient"));
            this.CustomImage.ReadXml(XmlUtil.GetSubNode(node, "customImage"));
            this.Shadow.Read(XmlUtil.GetSubNode(node, "shadow"));

            // The collection is cleared first so a load replaces the circles rather than appending
            // to them.
            this.MoreCircles.Clear();
            foreach (XmlNode subNode in node.SelectNodes("moreCircles/capCircle"))
            {
                var obj = new CynoLioCapCircle();
                // The circle is added before its properties are loaded, presumably so the
                // collection can give it its owner and its changes can reach the gauge.
                this.MoreCircles.Add(obj);
                obj.LoadSubProperties(subNode);
            }

            // As with the circles, the clippings are replaced, not merged, and each is added
            // before it is loaded.
            this.Clippings.Clear();
            foreach (XmlNode subNode in node.SelectNodes("clippings/clipping"))
            {
                var clip = new CynoLioClipping();
                // Adding before loading lets the clipping's property changes reach an owner, if
                // the collection assigns one.
                this.Clippings.Add(clip);
                clip.Load(subNode);
            }
        }

        // saving
        /// <summary>
        /// Saves properties to the XmlNode <paramref name="writer"/>.
        /// The values are written in to root element named "cap".
        /// </summary>
        /// <param name="writer">The XmlWriter to save properties in to.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Save(System.Xml.XmlWriter writer)
        {
            // Save wraps everything in "cap", matching the root that Load(XmlDocument) looks for.
            writer.WriteStartElement("cap");
            this.SaveBasicProperties(writer);
            this.SaveSubProperties(writer);
            writer.WriteEndElement();
        }

        internal void SaveBasicProperties(XmlWriter writer)
        {
            // The last argument is the default; it should match the default passed to the reader
            // in LoadBasicProperties so that values round-trip.
            XmlUtil.Write(writer, "visible", this.Visible, true);
            XmlUtil.Write(writer, "hitTestable", this.HitTestable, true);
            XmlUtil.Write(writer, "behindPointers", this.BehindPointers, false);
            XmlUtil.Write(writer, "radius", Radius, 10.0);
        }

        internal void SaveSubProperties(XmlWriter writer)
        {
            if (this.ShouldSerializeBorder())
                this.Border.Write(writer, "border");
            if (this.ShouldSerializeFilling())
                this.Filling.Write(writer, "filling");
            if (this.ShouldSerializeGradient())
                this.Gradient.Write(writer, "gradient");
            if (this.ShouldSerializeCustomImage())
                this.CustomImage.WriteXml(writer, "customImage");
            if (this.ShouldSerializeShadow())
                this.Shadow.Write(writer, "shadow");

            // An empty collection writes no element at all; Load then finds no nodes and clears
            // the collection, giving the same result.
            if (this.ShouldSerializeMoreCircles())
            {
                writer.WriteStartElement("moreCircles");
                foreach (CynoLioCapCircle obj in MoreCircles)
                {
                    obj.SaveProperties(writer);
                }
                writer.WriteEndElement();
            }

            if (this.ShouldSerializeClippings())
            {
                writer.WriteStartElement("clippings");
                foreach (CynoLioClipping clip in this.Clippings)
                {
                    clip.Save(writer);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// This copies the fields directly, so no setter runs and nothing is invalidated or
        /// notified while copying.
        /// </summary>
        internal void AssignProperties(CynoLioCap source)
        {
            // circle properties
            _visible = source._visible;
            _hitTestable = source._hitTestable;
            _behindPointers = source._behindPointers;
            _radius = source._radius;

            // elements
            _border.Assign(source._border);
            _filling.Assign(source._filling);
            _gradient.Assign(source._gradient);
            _customImage.CopyFrom(source._customImage);
            _shadow.Clone(source._shadow);

            // Circles and clippings are appended to the existing collections, not replacing them;
            // a target that already has items ends up with both sets.
            foreach (CynoLioCapCircle circle in source._moreCircles)
            {
                // Each item is cloned so the two caps never share circle or clipping objects.
                _moreCircles.Add((CynoLioCapCircle)((ICloneable)circle).Clone());
            }

            foreach (CynoLioClipping clip in source._clippings)
            {
                _clippings.Add((CynoLioClipping)((ICloneable)clip).Clone());
            }

        }

        bool IGaugeElement.IsEnabled()
        {
            return IsHitTestable();
        }

        IGaugeHelper IGaugeElement.GetOwner()
        {
            return _gauge;
        }

        CynoLioFilling GaugeElementOwner.Filling
        {
            get { return Filling; }
        }

        CynoLioGradient GaugeElementOwner.Gradient
        {
            get { return Gradient; }
        }

        CynoLioBase IGaugeElementOwner.Gauge
        {
            get { return _gauge; }
        }

        GaugeContainer IGaugeElementOwner.GaugeContainer
        {
            get { return _gauge.GaugeContainer; }
        }

        /// <summary>
        /// The flag is ignored; every change from a child causes a full invalidate, but only while
        /// the cap is visible.
        /// </summary>
        void IGaugeElementOwner.Invalidate(bool flag)
        {
            InvalidateSelf();
        }

        void IPainter.Paint(Graphics graphics, bool shadow)
        {
            // The shadow pass is skipped when the shadow is fully transparent; the normal pass
            // always draws.
            if (!shadow || _shadow.OpacityInternal > 0.0)
                _gauge.DrawCap(graphics, shadow);
        }

        bool IPainter.IsLoopingType()
        {
            return _shadow.UpdateValues();
        }

        #region Public Properties

        /// <summary>
        /// Gets the parent <see cref="C1RadialGauge"/> control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1RadialGauge Owner
        {
            get { return _gauge; }
        }

        /// <summary>
        /// Determines whether the pointer cap is visible or not.
        /// </summary>
        /// <remarks>
        /// Set this property to false to make the pointer cap invisible.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("CynoLioCap.Visible", "Indicates whether the pointer cap is visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Changing visibility is reported to the container as an element added or removed,
                // but only once the gauge is initialized.
                if (_visible != value)
                {
                    _visible = value;
                    if (_gauge.IsInitialized)
                    {
                        GaugeContainer c = _gauge.GaugeContainer;
                        if (c != null)
                            c.OnElementChanged(_gauge, this, false);
                    }
                    // This calls the gauge directly instead of InvalidateSelf, which would skip
                    // the repaint when the cap has just been hidden.
                    _gauge.Invalidate(false);
                }
            }
        }

        /// <summary>
        /// Determines whether the pointer cap can be hit-tested or not.
        /// </summary>
        /// <remarks>
        /// Set this property to false to make the pointer cap non-interactive.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("CynoLioCap.HitTestable", "Indicates whether the pointer cap can be hit-tested.")]
        [DefaultValue(true)]
        public bool HitTestable
        {
            get { return _hitTestable; }
            set
            {
                if (_hitTestable != value)
                {
                    _hitTestable = value;
                    if (_gauge.IsInitialized)
                    {
                        GaugeContainer c = _gauge.GaugeContainer;
                        if (c != null)
                            c.OnElementChanged(_gauge, this, false);
                    }
                    // Hit-test state only matters to the container; the repaint is skipped when
                    // the cap is hidden.
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// The radius of the cap
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioCap.Radius", "Specifies the logical radius of the pointer cap.")]
        [DefaultValue(10.0)]
        public double Radius
        {
            get { return _radius; }
            set
            {
                // Negative values are silently ignored, so the radius is always zero or more.
                if ((_radius != value) && value >= 0.0)
                {
                    _radius = value;
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="CynoLioBorder"/> object that defines
        /// the border of the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.Border", "The properties of the pointer cap border.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(BorderExpandableConverter))]
        public CynoLioBorder Border
        {
            get { return _border; }
            set
            {
                // Setting null does nothing; a non-null value has its properties copied in, so the
                // held instance never changes.
                if (value != null)
                {
                    _border.Assign(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="Border"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return GaugeHelper.ShouldSerialize(_border);
        }

        /// <summary>
        /// Resets the <see cref="Border"/> to default value.
        /// </summary>
        protected void ResetBorder()
        {
            // This resets only the common border name, not the other border properties.
            _border.CommonBorderName = string.Empty;
        }

        /// <summary>
        /// Gets a collection of shapes to be used as a clipping region
        /// while the cap is drawn.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.Clippings", "Collection of shapes that form the clipping region.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ClippingCollection Clippings
        {
            get
            {
                return _clippings;
            }
        }

        /// <summary>
        /// Should the <see cref="Clippings"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeClippings()
        {
            // Clippings are serialized only when there is at least one.
            return _clippings.Count > 0;
        }

        /// <summary>
        /// Gets the <see cref="CynoLioFilling"/> object that defines
        /// the filling of the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.Filling", "Adjusts the interior filling of the pointer cap.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(FillingExpandableConverter))]
        public CynoLioFilling Filling
        {
            get { return _filling; }
            set
            {
                if (value != null)
                {
                    _filling.Assign(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="Filling"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeFilling()
        {
            return GaugeHelper.ShouldSerialize(_filling);
        }

        /// <summary>
        /// Resets the <see cref="Filling"/> to default value.
        /// </summary>
        protected void ResetFilling()
        {
            _filling.CommonFillingName = string.Empty;
        }

        /// <summary>
        /// Gets the <see cref="CynoLioGradient"/> object that defines
        /// a gradient of the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.Gradient", "Encapsulates properties of a color gradient.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(GradientExpandableConverter))]
        public CynoLioGradient Gradient
        {
            get { return _gradient; }
            set
            {
                if (value != null)
                {
                    _gradient.Assign(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="Gradient"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeGradient()
        {
            return GaugeHelper.ShouldSerialize(_gradient);
        }

        /// <summary>
        /// Resets the <see cref="Gradient"/> to default value.
        /// </summary>
        protected void ResetGradient()
        {
            _gradient.CommonGradientName = string.Empty;
        }

        /// <summary>
        /// Gets a collection of circles to fill the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.MoreCircles", "Collection of circles for the pointer cap.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CapCircleCollection MoreCircles
        {
            get
            {
                return _moreCircles;
            }
        }

        /// <summary>
        /// Should the <see cref="MoreCircles"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeMoreCircles()
        {
            return _moreCircles.Count > 0;
        }

        /// <summary>
        /// Gets or sets the custom image to draw on the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.CustomImage", "The custom image to draw on the pointer cap.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(CustomImageExpandableConverter))]
        public CynoLioCustomImage CustomImage
        {
            get { return _customImage; }
            set
            {
                if (value != null)
                {
                    _customImage.CopyFrom(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="CustomImage"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeCustomImage()
        {
            return GaugeHelper.ShouldSerialize(_customImage);
        }

        /// <summary>
        /// Resets the <see cref="CustomImage"/> to default value.
        /// </summary>
        protected void ResetCustomImage()
        {
            _customImage.CommonImageName = string.Empty;
        }

        /// <summary>
        /// Gets or sets the <see cref="CynoLioShadow"/> object that defines the shadow
        /// behind the pointer cap.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.Shadow", "Encapsulates properties of the pointer cap shadow.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ShadowExpandableConverter))]
        public CynoLioShadow Shadow
        {
            get { return _shadow; }
            set
            {
                if (value != null)
                {
                    _shadow.Clone(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="Shadow"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeShadow()
        {
            return GaugeHelper.ShouldSerialize(_shadow);
        }

        /// <summary>
        /// Resets the <see cref="Shadow"/> to default value.
        /// </summary>
        protected void ResetShadow()
        {
            _shadow.CommonShadowName = string.Empty;
        }

        /// <summary>
        /// Determines whether the pointer cap should appear to be behind
        /// of the gauge pointers or in front of them.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCap.BehindPointers", "Indicates whether the pointer cap should appear behind the Gauge pointers.")]
        [DefaultValue(false)]
        public bool BehindPointers
        {
            get
            {
                return _behindPointers;
            }
            set
            {
                if (_behindPointers != value)
                {
                    _behindPointers = value;
                    InvalidateSelf();
                }
            }
        }

        #endregion

        #region Public Methods

        ///<summary>
        ///Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        ///</summary>
        ///
        ///<returns>
        ///A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        ///</returns>
        ///
        
        // The string is formed like [Gauge.Cap].
        public override string ToString()
        {
            // For example "C1.Win.CynoLio.CynoLioCap" with gauge "Gauge1" gives "CynoLioCap
            // [Gauge1.Cap]"; with an empty name only the type name is returned.
            string s = GetType().ToString();
            s = s.Substring(s.LastIndexOf('.') + 1);
            string gname = _gauge.Name;
            if (gname.Length > 0)
                s = string.Format("{0} [{1}.Cap]", s, gname);
            return s;
        }

        #endregion

        #region Implementation

        // whether the element should participate in hit tests
        internal bool IsHitTestable()
        {
            // A cap on a gauge that is not yet initialized is never hit-testable, whatever
            // HitTestable is set to.
            return _hitTestable && _gauge.IsInitialized;
        }

        internal void InvalidateSelf()
        {
            // A hidden cap does not trigger a repaint for its own property changes.
            if (this.Visible)
                _gauge.Invalidate(false);
        }

        #endregion


    }
}
