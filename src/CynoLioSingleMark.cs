/*
 * Places one mark on a radial or linear gauge, either at a fixed angle or axis fraction, or at a
 * value that is set directly or read from a pointer. Property setters store only real changes and
 * then call OnPropertyChanged(). Four load/save pairs persist the mark: the full Params/State pair
 * and a View pair that leaves out the value binding, and each save omits a setting that equals the
 * default its load reads back. Draw calls DrawRadial or DrawLinear according to the owner type.
 * Each of them resolves the value, applies sequence filtering, picks an image or a filled outline,
 * applies alignment offsets, draws under a translate and rotate, and can return a hit region that
 * Draw clips and registers.
 */
namespace C1.Win.CynoLio
{
    using C1.Framework;
    using C1.Win.CynoLio.Design;
    using C1.Win.CynoLio.Localization;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// Implements ShapeOwner and both element-owner interfaces so that the owned shape, border,
    /// filling, gradient and image objects, which are each built with this mark as their owner, can
    /// read back shape state, filling and gradient through the explicit members below.
    /// </summary>
    public class CynoLioSingleMark : CynoLioDecorator, ShapeOwner, IGaugeElementOwner, GaugeElementOwner
    {
        /// <summary>
        /// NaN means no fixed angle. DrawRadial then derives the angle from the value, and falls
        /// back to the geometry's OffAngle when there is no value.
        /// </summary>
        private double angle = double.NaN;
        /// <summary>
        /// NaN means no fixed axis fraction, so DrawLinear derives the position from the value or
        /// uses OffPosition.
        /// </summary>
        private double position = double.NaN;
        /// <summary>
        /// A fixed value takes precedence: PointerIndex is consulted only while this is NaN.
        /// </summary>
        private double value = double.NaN;
        /// <summary>
        /// A negative index means the mark is not bound to a pointer. The constructor sets it to -1
        /// to match the DefaultValue attribute.
        /// </summary>
        private int pointerIndex;
        private bool immediateUpdate;
        /// <summary>
        /// -1 turns sequencing off. A value of 0 or more selects a per-sequence value list in the
        /// owner's InternalState, and AddUniqueValue() uses that list to decide whether the mark
        /// draws.
        /// </summary>
        private int sequenceNo;
        /// <summary>
        /// Logical length. Drawing multiplies it by ScaleFactor on radial gauges and by PixelFactor
        /// on linear ones.
        /// </summary>
        private double length = 14.0;
        /// <summary>
        /// Extra rotation in degrees. It is normalised with GaugeHelper.NormalizeAngle before use
        /// on both gauge types.
        /// </summary>
        private double shapeAngle;
        private CynoLioAlignment orthogonalAlignment = CynoLioAlignment.Center;
        private double orthogonalOffset;
        private bool isRotated;
        /// <summary>
        /// An empty string selects this mark's own ValueImages. A non-empty name is looked up in
        /// Owner.ImageMaps, and that map's collection replaces the own one when the lookup finds
        /// it.
        /// </summary>
        private string imageMapName;
        private bool flipShape;
        private CynoLioMarkShape shape;
        /// <summary>
        /// Holds the outline that is actually drawn, even for predefined shapes, because the Shape
        /// setter rebuilds it from the enum value.
        /// </summary>
        private CynoLioCustomShape customShape;
        private CynoLioBorder border;
        private CynoLioFilling filling;
        private CynoLioGradient gradient;
        private CynoLioCustomImage customImage;
        /// <summary>
        /// Owned by this mark: Dispose() clears and disposes its items, and LoadDecoratorState
        /// rebuilds it from XML.
        /// </summary>
        private ValueImageCollection valueImages;

        /// <summary>
        /// Sets defaults that the DefaultValue attributes and the load methods' fallback values
        /// agree with: -1 for PointerIndex and SequenceNo, true for IsRotated, Rectangle for Shape.
        /// </summary>
        public CynoLioSingleMark()
        {
            this.pointerIndex = -1;
            this.sequenceNo = -1;
            this.isRotated = true;
            this.imageMapName = string.Empty;
            this.shape = CynoLioMarkShape.Rectangle;
            // Each sub-object receives this mark as its owner, and the casts pick which owner
            // interface it is given.
            this.border = new CynoLioBorder((IGaugeElementOwner) this);
            this.filling = new CynoLioFilling((GaugeElementOwner) this);
            this.gradient = new CynoLioGradient((GaugeElementOwner) this);
            this.customImage = new CynoLioCustomImage((IGaugeElementOwner) this);
            this.valueImages = new ValueImageCollection(this);
            this.customShape = new CynoLioCustomShape((ShapeOwner) this);
            // The shape field is set before this call so that the initial outline is the Rectangle
            // outline that Shape reports.
            this.customShape.InitFromMarkShape(this.shape);
        }

        /// <summary>
        /// Releases the custom image and every value image before the base cleanup. Border,
        /// filling, gradient and custom shape get no dispose call here.
        /// </summary>
        internal override void Dispose()
        {
            this.customImage.Dispose_();
            this.valueImages.ClearAndDispose();
            base.Dispose();
        }

        #region ** properties

        /// <summary>
        /// In DrawRadial a set angle has 270 added, which is the upward direction in the y-down
        /// drawing space. So Angle 0 places the mark at the top, and Angle 90 gives 360, which
        /// places it to the right.
        /// </summary>
        [C1Category("Behavior"), C1Description("CynoLioSingleMark.Angle", "Specifies the angle relative to the Gauge pointer origin where the tick mark should appear (for radial Gauges only).")]
        public double Angle
        {
            get
            {
                return this.angle;
            }
            set
            {
                // Setters with no real change return early, so no repaint is requested. Every real
                // change calls OnPropertyChanged() to notify the owner.
                if (this.angle != value)
                {
                    this.angle = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The fraction scales the axis in DrawLinear. For example, 0.25 with an AxisLength of 200
        /// and an AxisStart of 10 puts the mark at 60.
        /// </summary>
        [C1Category("Behavior"), C1Description("CynoLioSingleMark.Position", "Specifies the fraction-based position where the tick mark should appear (for linear Gauges only).")]
        public double Position
        {
            get
            {
                return this.position;
            }
            set
            {
                if (this.position != value)
                {
                    this.position = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Both drawing and sequence registration use this value before any pointer value, so
        /// setting it stops the mark from following PointerIndex.
        /// </summary>
        [DefaultValue(double.NaN), C1Category("Behavior"), C1Description("CynoLioSingleMark.Value", "Specifies the value associated with this tick mark.")]
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// When this is 0 or more and Value is NaN, the value comes from
        /// Owner.GetPointerValue(PointerIndex, ImmediateUpdate).
        /// </summary>
        [DefaultValue(-1), C1Category("Behavior"), C1Description("CynoLioSingleMark.PointerIndex", "Index of a Pointer that gives the value for the tick mark (large index binds to the main Pointer).")]
        public int PointerIndex
        {
            get
            {
                return this.pointerIndex;
            }
            set
            {
                if (this.pointerIndex != value)
                {
                    this.pointerIndex = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Passed as the second argument to GetPointerValue, and returned as-is by
        /// RequiresPointers().
        /// </summary>
        [C1Description("CynoLioSingleMark.ImmediateUpdate", "Indicates whether the bound tick mark should ignore the Pointer's sweep time."), DefaultValue(false), C1Category("Behavior")]
        public bool ImmediateUpdate
        {
            get
            {
                return this.immediateUpdate;
            }
            set
            {
                if (this.immediateUpdate != value)
                {
                    this.immediateUpdate = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Values below -1 are ignored without error, so the property keeps its previous value.
        /// </summary>
        [DefaultValue(-1), C1Description("CynoLioSingleMark.SequenceNo", "Specifies the sequence number (set to -1 to ignore the order of this tick mark)."), C1Category("Behavior")]
        public int SequenceNo
        {
            get
            {
                return this.sequenceNo;
            }
            set
            {
                if ((this.sequenceNo != value) && (value >= -1))
                {
                    this.sequenceNo = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Negative values are ignored. NaN is also ignored, because NaN &gt;= 0 is false.
        /// </summary>
        [C1Description("CynoLioSingleMark.Length", "Logical value representing the length of this tick mark."), C1Category("Layout"), DefaultValue((double) 14.0)]
        public double Length
        {
            get
            {
                return this.length;
            }
            set
            {
                if ((this.length != value) && (value >= 0.0))
                {
                    this.length = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// NaN is rejected and any other number is accepted. Normalisation happens only at draw
        /// time.
        /// </summary>
        [C1Category("Layout"), C1Description("CynoLioSingleMark.ShapeAngle", "Specifies the fixed angle (in degrees) to rotate this tick mark."), DefaultValue((double) 0.0)]
        public double ShapeAngle
        {
            get
            {
                return this.shapeAngle;
            }
            set
            {
                if (!((this.shapeAngle == value) || double.IsNaN(value)))
                {
                    this.shapeAngle = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Center leaves the mark centred on its location. In and Out shift it by half its size in
        /// the drawing methods.
        /// </summary>
        [C1Description("CynoLioSingleMark.OrthogonalAlignment", "Specifies the orthogonal alignment of the tick mark."), C1Category("Layout"), DefaultValue(CynoLioAlignment.Center)]
        public CynoLioAlignment OrthogonalAlignment
        {
            get
            {
                return this.orthogonalAlignment;
            }
            set
            {
                if (this.orthogonalAlignment != value)
                {
                    this.orthogonalAlignment = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// NaN is rejected. The offset is scaled at draw time and negated when the radial sweep is
        /// negative or the linear axis is reversed.
        /// </summary>
        [C1Description("CynoLioSingleMark.OrthogonalOffset", "Specifies the logical orthogonal offset of the tick mark."), C1Category("Layout"), DefaultValue((double) 0.0)]
        public double OrthogonalOffset
        {
            get
            {
                return this.orthogonalOffset;
            }
            set
            {
                if (!((this.orthogonalOffset == value) || double.IsNaN(value)))
                {
                    this.orthogonalOffset = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// In DrawRadial, true gives a rotation of angle + ShapeAngle + 90, so the mark's length
        /// follows the radius. False uses ShapeAngle alone, so the orientation is fixed. There is
        /// no DefaultValue attribute, and ShouldSerializeIsRotated and ResetIsRotated take its
        /// place.
        /// </summary>
        [C1Description("CynoLioSingleMark.IsRotated", "Indicates whether the tick mark should be rotated depending on its angle (for radial Gauges only)."), C1Category("Layout")]
        public bool IsRotated
        {
            get
            {
                return this.isRotated;
            }
            set
            {
                if (this.isRotated != value)
                {
                    this.isRotated = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Also returned through ShapeOwner.FlipShape to the owned custom shape.
        /// </summary>
        [DefaultValue(false), C1Description("CynoLioSingleMark.FlipShape", "Indicates whether the shape of a tick mark is inverted."), C1Category("Layout")]
        public bool FlipShape
        {
            get
            {
                return this.flipShape;
            }
            set
            {
                if (this.flipShape != value)
                {
                    this.flipShape = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Only selects the outline. The geometry itself lives in CustomShape, which this setter
        /// reinitialises for every predefined value.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint), DefaultValue(CynoLioMarkShape.Rectangle), C1Description("CynoLioSingleMark.Shape", "Selects a shape from the set of predefined mark shapes."), C1Category("Layout")]
        public CynoLioMarkShape Shape
        {
            get
            {
                return this.shape;
            }
            set
            {
                if (this.shape != value)
                {
                    this.shape = value;
                    // For Custom, the existing outline is kept and UnlockValues() is called on it, with no
                    // OnPropertyChanged() here. For a predefined shape, the outline is rebuilt from the enum first
                    // and then the owner is notified.
                    if (value == CynoLioMarkShape.Custom)
                    {
                        this.CustomShape.UnlockValues();
                    }
                    else
                    {
                        this.CustomShape.InitFromMarkShape(value);
                        this.OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Has no backing field: it reads and writes CustomShape.Thickness. It has no change check
        /// or OnPropertyChanged() call of its own, so any notification comes from the shape object.
        /// </summary>
        [C1Description("CynoLioSingleMark.Width", "Specifies the logical width of a tick mark."), RefreshProperties(RefreshProperties.Repaint), C1Category("Layout")]
        public double Width
        {
            get
            {
                return this.CustomShape.Thickness;
            }
            set
            {
                this.CustomShape.Thickness = value;
            }
        }

        /// <summary>
        /// The setter copies the given shape into the owned instance with Assign(), so the
        /// reference held here never changes. Assigning also switches Shape to Custom through
        /// ShapeOwner.IsCustomShape. That path writes the field directly, so neither
        /// InitFromMarkShape() nor UnlockValues() runs. Null is ignored.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1Category("Layout"), C1Description("CynoLioSingleMark.CustomShape", "The custom shape for this tick mark."), TypeConverter(typeof(CustomShapeExpandableConverter))]
        public CynoLioCustomShape CustomShape
        {
            get
            {
                return this.customShape;
            }
            set
            {
                if (value != null)
                {
                    ((ShapeOwner) this).IsCustomShape = true;
                    this.customShape.Assign(value);
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// As with the other appearance objects, the setter copies into the existing owned
        /// instance, ignores null, and notifies even when nothing differs.
        /// </summary>
        [C1Category("Appearance"), C1Description("CynoLioSingleMark.Border", "The properties of the tick mark border."), TypeConverter(typeof(BorderExpandableConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.All)]
        public CynoLioBorder Border
        {
            get
            {
                return this.border;
            }
            set
            {
                if (value != null)
                {
                    this.border.Assign(value);
                    this.OnPropertyChanged();
                }
            }
        }

        [C1Description("CynoLioSingleMark.Filling", "Adjusts the interior filling of a tick mark."), TypeConverter(typeof(FillingExpandableConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.All), C1Category("Appearance")]
        public CynoLioFilling Filling
        {
            get
            {
                return this.filling;
            }
            set
            {
                if (value != null)
                {
                    this.filling.Assign(value);
                    this.OnPropertyChanged();
                }
            }
        }

        [RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1Category("Appearance"), TypeConverter(typeof(GradientExpandableConverter)), C1Description("CynoLioSingleMark.Gradient", "Encapsulates properties of a color gradient.")]
        public CynoLioGradient Gradient
        {
            get
            {
                return this.gradient;
            }
            set
            {
                if (value != null)
                {
                    this.gradient.Assign(value);
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Copies with CopyFrom() rather than Assign(), but otherwise follows the same pattern as
        /// Border.
        /// </summary>
        [TypeConverter(typeof(CustomImageExpandableConverter)), RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), C1Category("Appearance"), C1Description("CynoLioSingleMark.CustomImage", "The custom image for the tick mark.")]
        public CynoLioCustomImage CustomImage
        {
            get
            {
                return this.customImage;
            }
            set
            {
                if (value != null)
                {
                    this.customImage.CopyFrom(value);
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Null is stored as an empty string, so the field is never null. IsPropertyBrowsable
        /// relies on this when it reads imageMapName.Length.
        /// </summary>
        [C1Description("CynoLioSingleMark.ImageMapName", "Specifies the name of template for the ValueImages collection."), Editor(typeof(ImageMapNameEditor), typeof(UITypeEditor)), C1Category("Appearance"), RefreshProperties(RefreshProperties.All), DefaultValue("")]
        public string ImageMapName
        {
            get
            {
                return this.imageMapName;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (this.imageMapName != value)
                {
                    this.imageMapName = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Read-only: callers change the collection's contents, not the reference.
        /// </summary>
        [C1Category("Appearance"), C1Description("CynoLioSingleMark.ValueImages", "Collection of values with their associated images."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValueImageCollection ValueImages
        {
            get
            {
                return this.valueImages;
            }
        }

        /// <summary>
        /// The getter follows Shape. The setter ignores its argument, always stores Custom in the
        /// field, and raises no notification.
        /// </summary>
        bool ShapeOwner.IsCustomShape
        {
            get
            {
                return this.Shape == CynoLioMarkShape.Custom;
            }
            set
            {
                this.shape = CynoLioMarkShape.Custom;
            }
        }

        bool ShapeOwner.FlipShape
        {
            get
            {
                return this.FlipShape;
            }
        }

        /// <summary>
        /// Returns the same instance that the constructor passed to the CynoLioFilling and
        /// CynoLioGradient objects as their owner.
        /// </summary>
        CynoLioFilling GaugeElementOwner.Filling
        {
            get
            {
                return this.Filling;
            }
        }

        CynoLioGradient GaugeElementOwner.Gradient
        {
            get
            {
                return this.Gradient;
            }
        }

        #endregion

        /// <summary>
        /// Supplies the element name used for this decorator's schema path.
        /// </summary>
        internal override string GetSchemaPath()
        {
            return "singleMark";
        }

        #region ** serialization

        /// <summary>
        /// Reads attributes through the property setters, so the setters' checks apply. For
        /// example, a stored negative length or a sequenceNo below -1 leaves the current value
        /// unchanged. Each default here matches the default that SaveDecoratorParams omits.
        /// </summary>
        internal override void LoadDecoratorParams(XmlNode node)
        {
            base.LoadDecoratorParams(node);
            this.Angle = XmlUtil.Read(node, "angle", double.NaN);
            this.Position = XmlUtil.Read(node, "position", double.NaN);
            this.Value = XmlUtil.Read(node, "value", double.NaN);
            this.PointerIndex = XmlUtil.Read(node, "pointerIndex", -1);
            this.ImmediateUpdate = XmlUtil.Read(node, "immediateUpdate", false);
            this.SequenceNo = XmlUtil.Read(node, "sequenceNo", -1);
            this.Length = XmlUtil.Read(node, "length", 14.0);
            this.ShapeAngle = XmlUtil.Read(node, "shapeAngle", 0.0);
            // An empty string means the attribute is absent. Enum.Parse throws ArgumentException
            // for a name that is not a member.
            string str = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (str.Length > 0)
            {
                this.OrthogonalAlignment = (CynoLioAlignment) Enum.Parse(typeof(CynoLioAlignment), str);
            }
            else
            {
                this.OrthogonalAlignment = CynoLioAlignment.Center;
            }
            this.OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0.0);
            this.IsRotated = XmlUtil.Read(node, "isRotated", true);
            this.ImageMapName = XmlUtil.Read(node, "imageMapName", string.Empty);
            this.FlipShape = XmlUtil.Read(node, "flipShape", false);
            // Shape is read before Width because a predefined Shape value rebuilds the outline.
            // The thickness set afterwards then applies to the rebuilt outline.
            str = XmlUtil.Read(node, "shape", string.Empty);
            if (str.Length > 0)
            {
                this.Shape = (CynoLioMarkShape) Enum.Parse(typeof(CynoLioMarkShape), str);
            }
            else
            {
                this.Shape = CynoLioMarkShape.Rectangle;
            }
            // For Custom shapes no width attribute is read, because the thickness comes with the
            // customShape element in LoadDecoratorState.
            if (this.Shape != CynoLioMarkShape.Custom)
            {
                this.Width = XmlUtil.Read(node, "width", 5.0);
            }
        }

        /// <summary>
        /// This loads the child elements. customShape is read only when Shape is Custom, and so it
        /// depends on LoadDecoratorParams having run first. The value images are rebuilt from scratch: the old ones
        /// are disposed and new ones are created in document order.
        /// </summary>
        internal override void LoadDecoratorState(XmlNode node)
        {
            base.LoadDecoratorState(node);
            if (this.Shape == CynoLioMarkShape.Custom)
            {
                // This depends on Shape already having been loaded, so LoadDecoratorParams has to
                // run before this method.
                this.CustomShape.ReadXml(XmlUtil.GetSubNode(node, "customShape"));
            }
            this.Border.Read(XmlUtil.GetSubNode(node, "border"));
            this.Filling.Read(XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(XmlUtil.GetSubNode(node, "gradient"));
            this.CustomImage.ReadXml(XmlUtil.GetSubNode(node, "customImage"));
            // Clearing first means that loading into an existing mark replaces its images rather
            // than adding to them.
            this.ValueImages.ClearAndDispose();
            foreach (XmlNode node2 in node.SelectNodes("valueImages/valueImage"))
            {
                // Each image is added to the collection before its own attributes are read, and
                // images keep their document order.
                CynoLioValueImage item = new CynoLioValueImage();
                this.ValueImages.Add(item);
                item.Read(node2);
            }
        }

        /// <summary>
        /// Writes an attribute only when it differs from the load default. Angle is written only
        /// for radial owners and Position only for linear owners, so the coordinate for the other
        /// gauge type is not saved.
        /// </summary>
        internal override void SaveDecoratorParams(XmlWriter w)
        {
            base.SaveDecoratorParams(w);
            if (this.ShouldSerializeAngle())
            {
                // InvariantCulture keeps '.' as the decimal separator, so the text reads back the
                // same in any locale.
                w.WriteAttributeString("angle", this.Angle.ToString(CultureInfo.InvariantCulture));
            }
            if (this.ShouldSerializePosition())
            {
                w.WriteAttributeString("position", this.Position.ToString(CultureInfo.InvariantCulture));
            }
            // The defaults passed here must equal the ones LoadDecoratorParams reads back. Otherwise an omitted
            // attribute would load as a different value.
            XmlUtil.Write(w, "value", this.Value, double.NaN);
            XmlUtil.Write(w, "pointerIndex", this.PointerIndex, -1);
            XmlUtil.Write(w, "immediateUpdate", this.ImmediateUpdate, false);
            XmlUtil.Write(w, "sequenceNo", this.SequenceNo, -1);
            XmlUtil.Write(w, "length", this.Length, 14.0);
            XmlUtil.Write(w, "shapeAngle", this.ShapeAngle, 0.0);
            if (this.OrthogonalAlignment != CynoLioAlignment.Center)
            {
                // The enum name is written, which is what Enum.Parse in the load methods expects.
                w.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
            }
            XmlUtil.Write(w, "orthogonalOffset", this.OrthogonalOffset, 0.0);
            if (this.ShouldSerializeIsRotated())
            {
                // This is written only when it is false on a radial gauge. True is the default and
                // is what LoadDecoratorParams assumes when the attribute is absent.
                w.WriteAttributeString("isRotated", this.IsRotated.ToString());
            }
            XmlUtil.Write(w, "imageMapName", this.ImageMapName, string.Empty);
            XmlUtil.Write(w, "flipShape", this.FlipShape, false);
            // Rectangle is omitted because the load side treats a missing shape attribute as
            // Rectangle.
            if (this.Shape != CynoLioMarkShape.Rectangle)
            {
                w.WriteAttributeString("shape", this.Shape.ToString());
            }
            // ShouldSerializeWidth excludes Custom shapes and the 5.0 default.
            if (this.ShouldSerializeWidth())
            {
                w.WriteAttributeString("width", this.Width.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// This writes child elements. Each part is written only when the GaugeHelper.ShouldSerialize test passes for it,
        /// and value images are written only when the collection is non-empty.
        /// </summary>
        internal override void SaveDecoratorState(XmlWriter w)
        {
            base.SaveDecoratorState(w);
            if (this.ShouldSerializeCustomShape())
            {
                this.CustomShape.WriteXml(w, "customShape");
            }
            if (this.ShouldSerializeBorder())
            {
                this.Border.Write(w, "border");
            }
            if (this.ShouldSerializeFilling())
            {
                this.Filling.Write(w, "filling");
            }
            if (this.ShouldSerializeGradient())
            {
                this.Gradient.Write(w, "gradient");
            }
            if (this.ShouldSerializeCustomImage())
            {
                this.CustomImage.WriteXml(w, "customImage");
            }
            if (this.ShouldSerializeValueImages())
            {
                w.WriteStartElement("valueImages");
                // Items are written in collection order, and LoadDecoratorState recreates them in
                // that order.
                foreach (object item in this.ValueImages)
                {
                    ((CynoLioValueImage) item).Write(w);
                }
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// This is the view variant of LoadDecoratorParams. It reads the layout and appearance settings but not
        /// Value, PointerIndex, ImmediateUpdate or SequenceNo, so those keep their current values.
        /// </summary>
        internal override void LoadDecoratorViewParams(XmlNode node)
        {
            base.LoadDecoratorViewParams(node);
            this.Angle = XmlUtil.Read(node, "angle", double.NaN);
            this.Position = XmlUtil.Read(node, "position", double.NaN);
            this.Length = XmlUtil.Read(node, "length", 14.0);
            this.ShapeAngle = XmlUtil.Read(node, "shapeAngle", 0.0);
            string str = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (str.Length > 0)
            {
                this.OrthogonalAlignment = (CynoLioAlignment) Enum.Parse(typeof(CynoLioAlignment), str);
            }
            else
            {
                this.OrthogonalAlignment = CynoLioAlignment.Center;
            }
            this.OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0.0);
            this.IsRotated = XmlUtil.Read(node, "isRotated", true);
            this.ImageMapName = XmlUtil.Read(node, "imageMapName", string.Empty);
            this.FlipShape = XmlUtil.Read(node, "flipShape", false);
            str = XmlUtil.Read(node, "shape", string.Empty);
            if (str.Length > 0)
            {
                this.Shape = (CynoLioMarkShape) Enum.Parse(typeof(CynoLioMarkShape), str);
            }
            else
            {
                this.Shape = CynoLioMarkShape.Rectangle;
            }
            // The same rule as the full load applies: only predefined shapes read width here.
            if (this.Shape != CynoLioMarkShape.Custom)
            {
                this.Width = XmlUtil.Read(node, "width", 5.0);
            }
        }

        /// <summary>
        /// Unlike LoadDecoratorState, this does not rebuild the value images. Each valueImageView node is matched
        /// to an existing image by the id that GaugeHelper.ReadViewTag reads. Nodes with no match are skipped.
        /// </summary>
        internal override void LoadDecoratorViewState(XmlNode node)
        {
            base.LoadDecoratorViewState(node);
            if (this.Shape == CynoLioMarkShape.Custom)
            {
                this.CustomShape.ReadXml(XmlUtil.GetSubNode(node, "customShape"));
            }
            this.Border.Read(XmlUtil.GetSubNode(node, "border"));
            this.Filling.Read(XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(XmlUtil.GetSubNode(node, "gradient"));
            this.CustomImage.ReadXml(XmlUtil.GetSubNode(node, "customImage"));
            foreach (XmlNode node2 in node.SelectNodes("valueImages/valueImageView"))
            {
                // The tag is a long id, and GetByViewTag returns null when no existing image
                // carries it.
                long num = GaugeHelper.ReadViewTag(node2);
                CynoLioValueImage imageByAttachedTo = this.ValueImages.GetByViewTag(num);
                if (imageByAttachedTo != null)
                {
                    imageByAttachedTo.ReadView(node2);
                }
            }
        }

        /// <summary>
        /// This is the view counterpart of SaveDecoratorParams. It leaves out the binding attributes so that it
        /// mirrors what LoadDecoratorViewParams reads.
        /// </summary>
        internal override void SaveDecoratorViewParams(XmlWriter w)
        {
            base.SaveDecoratorViewParams(w);
            if (this.ShouldSerializeAngle())
            {
                w.WriteAttributeString("angle", this.Angle.ToString(CultureInfo.InvariantCulture));
            }
            if (this.ShouldSerializePosition())
            {
                w.WriteAttributeString("position", this.Position.ToString(CultureInfo.InvariantCulture));
            }
            // Angle and Position keep the same gauge-type conditions as the full save, and the
            // attributes after them match the full save minus the binding ones.
            XmlUtil.Write(w, "length", this.Length, 14.0);
            XmlUtil.Write(w, "shapeAngle", this.ShapeAngle, 0.0);
            if (this.OrthogonalAlignment != CynoLioAlignment.Center)
            {
                w.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
            }
            XmlUtil.Write(w, "orthogonalOffset", this.OrthogonalOffset, 0.0);
            if (this.ShouldSerializeIsRotated())
            {
                w.WriteAttributeString("isRotated", this.IsRotated.ToString());
            }
            XmlUtil.Write(w, "imageMapName", this.ImageMapName, string.Empty);
            XmlUtil.Write(w, "flipShape", this.FlipShape, false);
            if (this.Shape != CynoLioMarkShape.Rectangle)
            {
                w.WriteAttributeString("shape", this.Shape.ToString());
            }
            if (this.ShouldSerializeWidth())
            {
                w.WriteAttributeString("width", this.Width.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// This is the view counterpart of SaveDecoratorState. Value images are written through WriteView() as views, which
        /// LoadDecoratorViewState later matches by id.
        /// </summary>
        internal override void SaveDecoratorViewState(XmlWriter w)
        {
            base.SaveDecoratorViewState(w);
            if (this.ShouldSerializeCustomShape())
            {
                this.CustomShape.WriteXml(w, "customShape");
            }
            if (this.ShouldSerializeBorder())
            {
                this.Border.Write(w, "border");
            }
            if (this.ShouldSerializeFilling())
            {
                this.Filling.Write(w, "filling");
            }
            if (this.ShouldSerializeGradient())
            {
                this.Gradient.Write(w, "gradient");
            }
            if (this.ShouldSerializeCustomImage())
            {
                this.CustomImage.WriteXml(w, "customImage");
            }
            if (this.ShouldSerializeValueImages())
            {
                w.WriteStartElement("valueImages");
                foreach (object item in this.ValueImages)
                {
                    ((CynoLioValueImage) item).WriteView(w);
                }
                w.WriteEndElement();
            }
        }

        #endregion

        #region ** trasform

        /// <summary>
        /// Returns a new mark of this type that has only constructor defaults.
        /// </summary>
        internal override CynoLioDecorator CtorCreateDecorator()
        {
            return new CynoLioSingleMark();
        }

        /// <summary>
        /// Copies fields directly, bypassing the setters, so no validation or notification runs for
        /// each field. The shape field is copied without InitFromMarkShape(), and the following
        /// Assign() brings over the source outline. Sub-objects are copied into the owned
        /// instances. Value images are cloned and appended without clearing the existing ones
        /// first.
        /// </summary>
        internal override void AssignNonUnique(CynoLioDecorator source)
        {
            base.AssignNonUnique(source);
            CynoLioSingleMark mark = (CynoLioSingleMark) source;
            this.angle = mark.angle;
            this.position = mark.position;
            this.value = mark.value;
            this.pointerIndex = mark.pointerIndex;
            this.immediateUpdate = mark.immediateUpdate;
            this.sequenceNo = mark.sequenceNo;
            this.length = mark.length;
            this.shapeAngle = mark.shapeAngle;
            this.orthogonalAlignment = mark.orthogonalAlignment;
            this.orthogonalOffset = mark.orthogonalOffset;
            this.isRotated = mark.isRotated;
            this.imageMapName = mark.imageMapName;
            this.flipShape = mark.flipShape;
            this.shape = mark.shape;
            this.customShape.Assign(mark.customShape);
            this.border.Assign(mark.border);
            this.filling.Assign(mark.filling);
            this.gradient.Assign(mark.gradient);
            this.customImage.CopyFrom(mark.customImage);
            foreach (CynoLioValueImage image in mark.valueImages)
            {
                this.valueImages.Add((CynoLioValueImage) ((ICloneable) image).Clone());
            }
        }


        /// <summary>
        /// Hides Angle and IsRotated on linear gauges and Position on radial gauges, which matches
        /// the ShouldSerialize checks. ValueImages is hidden while a map name is set, because
        /// drawing uses the map's collection whenever that map exists.
        /// </summary>
        internal override bool IsPropertyBrowsable(string k)
        {
            if (((k == "Angle") || (k == "IsRotated")) && (this.Owner is C1LinearGauge))
            {
                return false;
            }
            if ((k == "Position") && (this.Owner is C1RadialGauge))
            {
                return false;
            }
            if ((this.imageMapName.Length > 0) && (k == "ValueImages"))
            {
                return false;
            }
            return base.IsPropertyBrowsable(k);
        }
        #endregion

        #region ** serializing

        /// <summary>
        /// These ShouldSerialize and Reset methods follow the designer naming convention for the
        /// matching properties. The save methods above also call the ShouldSerialize methods.
        /// </summary>
        protected bool ShouldSerializeAngle()
        {
            return (!double.IsNaN(this.Angle) && (this.Owner is C1RadialGauge));
        }

        protected bool ShouldSerializePosition()
        {
            return (!double.IsNaN(this.Position) && (this.Owner is C1LinearGauge));
        }

        /// <summary>
        /// Only false is worth saving, and only on a radial gauge, because IsRotated has no effect
        /// on linear gauges.
        /// </summary>
        protected bool ShouldSerializeIsRotated()
        {
            return (!this.IsRotated && (this.Owner is C1RadialGauge));
        }

        /// <summary>
        /// Resetting to NaN returns the mark to value-driven placement.
        /// </summary>
        protected void ResetAngle()
        {
            this.Angle = double.NaN;
        }

        protected void ResetPosition()
        {
            this.Position = double.NaN;
        }

        protected void ResetIsRotated()
        {
            this.IsRotated = true;
        }

        protected bool ShouldSerializeWidth()
        {
            // This is never written for Custom shapes. 5.0 must match the default used in LoadDecoratorParams, LoadDecoratorViewParams
            // and ResetWidth.
            return ((this.Shape != CynoLioMarkShape.Custom) && (this.Width != 5.0));
        }

        protected bool ShouldSerializeCustomShape()
        {
            // A custom outline is saved only while Shape is Custom, which matches the load side,
            // where LoadDecoratorState and LoadDecoratorViewState read it under the same condition.
            return ((this.Shape == CynoLioMarkShape.Custom) && GaugeHelper.ShouldSerialize(this.customShape));
        }

        /// <summary>
        /// GaugeHelper.ShouldSerialize decides for each appearance object whether it differs enough
        /// to be written.
        /// </summary>
        protected bool ShouldSerializeBorder()
        {
            return GaugeHelper.ShouldSerialize(this.border);
        }

        protected bool ShouldSerializeFilling()
        {
            return GaugeHelper.ShouldSerialize(this.filling);
        }

        protected bool ShouldSerializeGradient()
        {
            return GaugeHelper.ShouldSerialize(this.gradient);
        }

        protected bool ShouldSerializeCustomImage()
        {
            return GaugeHelper.ShouldSerialize(this.customImage);
        }

        /// <summary>
        /// An empty collection writes no valueImages element at all.
        /// </summary>
        protected bool ShouldSerializeValueImages()
        {
            return (this.valueImages.Count > 0);
        }
        #endregion

        #region ** resetting

        /// <summary>
        /// 5.0 is the same default that ShouldSerializeWidth and the load methods use.
        /// </summary>
        protected void ResetWidth()
        {
            this.Width = 5.0;
        }

        /// <summary>
        /// Each Reset here only assigns an empty string to the object's common-definition name. Any
        /// further effect comes from that property's setter.
        /// </summary>
        protected void ResetCustomShape()
        {
            this.customShape.CommonShapeName = string.Empty;
        }

        protected void ResetBorder()
        {
            this.border.CommonBorderName = string.Empty;
        }

        protected void ResetFilling()
        {
            this.filling.CommonFillingName = string.Empty;
        }

        protected void ResetGradient()
        {
            this.gradient.CommonGradientName = string.Empty;
        }

        protected void ResetCustomImage()
        {
            this.customImage.CommonImageName = string.Empty;
        }
        #endregion

        #region ** drawing

        /// <summary>
        /// The default Location for this decorator type. Drawing scales Location by ScaleFactor.
        /// </summary>
        internal override double DefaultLocation
        {
            get
            {
                return 85.0;
            }
        }

        /// <summary>
        /// ApplyClipOperations is always paired with CompleteClipping, even when the drawing method
        /// returns early or the owner is neither gauge type. A returned hit region is intersected
        /// with the current clip before it goes into HotSpotList, so hidden parts do not respond to
        /// clicks. The region stays null when drawing a shadow, when IsEnabled() is false, or when
        /// nothing is drawn.
        /// </summary>
        internal override void Draw(Graphics g, bool isShadow)
        {
            GaugeContainer c = this.Owner.GaugeContainer;
            c.ApplyClipOperations(g, this.Owner, null, this.Clippings);
            CynoLioHitRegion oa = null;
            if (this.Owner is C1RadialGauge)
            {
                this.DrawRadial(g, (CynoLioGeometryRadial) this.Owner.InternalState, isShadow, ref oa);
            }
            else if (this.Owner is C1LinearGauge)
            {
                this.DrawLinear(g, (CynoLioGeometryLinear) this.Owner.InternalState, isShadow, ref oa);
            }
            if (oa != null)
            {
                oa.IntersectMask(g.Clip);
                c.HotSpotList.Add(oa);
            }
            c.CompleteClipping(g);
        }

        /// <summary>
        /// This returns true when the appearance depends on a changing value. That is the case when
        /// the mark follows a pointer with no fixed Value, or when the active value-image set
        /// reports IsLinkedToAnyPointer().
        /// </summary>
        internal override bool RequiresMainPointer()
        {
            // The condition is true when PointerIndex is 0 or more and Value is NaN, that is, when
            // the mark follows a pointer.
            if (!((this.PointerIndex < 0) || !double.IsNaN(this.Value)))
            {
                return true;
            }
            // An empty or unknown name gives null here, and the mark's own collection is checked
            // instead.
            CommonImageMap map = this.Owner.ImageMaps[this.imageMapName];
            if (((map == null) ? this.valueImages : map.ValueImages).IsLinkedToAnyPointer())
            {
                return true;
            }
            return base.RequiresMainPointer();
        }

        /// <summary>
        /// Only ImmediateUpdate matters here, not whether a pointer is bound.
        /// </summary>
        internal override bool RequiresPointers()
        {
            return this.ImmediateUpdate;
        }

        /// <summary>
        /// True only when sequencing is on and the mark has a fixed value or a pointer to read one
        /// from.
        /// </summary>
        internal override bool RequiresRange()
        {
            return ((this.SequenceNo >= 0) && (!double.IsNaN(this.Value) || (this.PointerIndex >= 0)));
        }

        /// <summary>
        /// Draws nothing itself. It resolves the value in the same way as the drawing methods and
        /// registers it in the sequence's value list, ignoring AddUniqueValue()'s result.
        /// </summary>
        internal override void DrawShadow()
        {
            if (this.SequenceNo >= 0)
            {
                double v = this.Value;
                if ((this.PointerIndex >= 0) && double.IsNaN(v))
                {
                    v = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);
                }
                if (!double.IsNaN(v))
                {
                    this.AddUniqueValue(this.Owner.InternalState.GetValues(this.SequenceNo), v);
                }
            }
        }

        /// <summary>
        /// The position rule is, in order: a fixed Angle, then the angle of the value on the gauge
        /// sweep, then ellipse.OffAngle. When none of these gives a number, nothing is drawn.
        /// </summary>
        private void DrawRadial(Graphics g, CynoLioGeometryRadial ellipse, bool isShadow, ref CynoLioHitRegion region)
        {
            // NaN from both Value and the pointer leaves value as NaN. Placement then falls to
            // OffAngle, and value images and value colours are skipped.
            double value = this.Value;
            if ((this.PointerIndex >= 0) && double.IsNaN(value))
            {
                value = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);
            }
            // When sequencing is off or there is no value, the mark is drawn. Otherwise AddUniqueValue()
            // decides, and it is called only in that case because of the short-circuit.
            if (((this.SequenceNo < 0) || double.IsNaN(value)) || this.AddUniqueValue(this.Owner.InternalState.GetValues(this.SequenceNo), value))
            {
                double angle = this.Angle;
                if (!double.IsNaN(angle))
                {
                    // Example: Angle 0 gives 270, the upward direction, and Angle 180 gives 450,
                    // which points down.
                    angle += 270.0;
                }
                else if (!double.IsNaN(value))
                {
                    // GetRelativeValue() maps the value to a fraction of the scale. That fraction is multiplied
                    // by the sweep and added to the start angle. For example, a fraction of 0.5, a
                    // sweep of 270 and a start of 135 give 270, which points up.
                    angle = (this.Owner.GetRelativeValue(value) * ellipse.SweepAngle) + ellipse.StartAngle;
                }
                else
                {
                    angle = ellipse.OffAngle;
                    if (double.IsNaN(angle))
                    {
                        return;
                    }
                }
                // loc is the distance from the centre and len the drawn length, both in device
                // units. For example, Location 85, ScaleFactor 2 and AlignmentOffset 0 give a
                // radius of 170.
                double loc = (this.Location * ((CynoLioGeometry) ellipse).ScaleFactor) + this.AlignmentOffset;
                double len = this.Length * ((CynoLioGeometry) ellipse).ScaleFactor;
                double imageWidth;
                double imageHeight;
                CynoLioCustomImage img = null;
                bool hasImage;
                // Picks the last sorted image whose value does not exceed the current value, or
                // the first image when the value is below all of them. With images at 0, 50 and
                // 80, a value of 60 selects the 50 image, -5 selects the 0 image, and 100 selects
                // the 80 image.
                if (!double.IsNaN(value))
                {
                    CommonImageMap imageMap = this.Owner.ImageMaps[this.ImageMapName];
                    System.Collections.Generic.List<CynoLioValueImage> images = (imageMap != null) ? imageMap.ValueImages.GetSortedItems(this) : this.ValueImages.GetSortedItems(this);
                    if (images.Count > 0)
                    {
                        img = images[0].InnerCustomImage;
                        if (images.Count > 1)
                        {
                            int imageInd = 1;
                            CynoLioValueImage nextImage = images[1];
                            while (value >= nextImage.InnerValue)
                            {
                                imageInd++;
                                img = nextImage.InnerCustomImage;
                                if (imageInd >= images.Count)
                                {
                                    break;
                                }
                                nextImage = images[imageInd];
                            }
                        }
                    }
                }
                // Falls back to the mark's own CustomImage, which is replaced by the shared
                // CommonImage when its name resolves to one.
                if (img == null)
                {
                    img = this.CustomImage;
                    CommonImage refImg = base.Owner.GetCommonImage(img.CommonImageName);
                    if (refImg != null)
                    {
                        img = refImg.CynoLioCustomImage;
                    }
                }
                // GetImageSize() reports whether there is an image and gives its scaled size. An image with
                // zero width or height is skipped entirely rather than drawn.
                if ((hasImage = img.GetImageSize(((CynoLioGeometry) ellipse).ScaleFactor, out imageWidth, out imageHeight)) && ((imageWidth == 0.0) || (imageHeight == 0.0)))
                {
                    return;
                }
                // r is the final rotation in degrees. tangle is also tested against 0, 90, 180 and
                // 270 below, so it must already be normalised.
                double tangle = GaugeHelper.NormalizeAngle(this.ShapeAngle);
                double r = this.IsRotated ? GaugeHelper.NormalizeAngle((angle + tangle) + 90.0) : tangle;
                // Converts the placement angle to radians for the Cos and Sin calls below.
                double alpha = angle * 0.017453292519943295;
                CynoLioAlignment hAlig = this.Alignment;
                CynoLioAlignment vAlig = this.OrthogonalAlignment;
                double offset = this.OrthogonalOffset * ((CynoLioGeometry) ellipse).ScaleFactor;
                bool reversedOffsets = false;
                // With a negative sweep the orthogonal offset and the In/Out cross-adjustments are
                // mirrored, so the mark keeps the same side relative to the sweep direction.
                if (ellipse.SweepAngle < 0.0)
                {
                    offset = -offset;
                    reversedOffsets = true;
                }
                double tx = ellipse.CenterX;
                double ty = ellipse.CenterY;
                if (isShadow)
                {
                    tx += this.Shadow.OffsetXInternal;
                    ty += this.Shadow.OffsetYInternal;
                }
                GraphicsPath shapePath = null;
                ElementBounds ds = new ElementBounds();
                // KeepSize uses the scaled image size and ignores Length. KeepAspectRatio keeps
                // the length and derives the width: a length of 20 with a 40 by 10 image gives a
                // width of 80. Otherwise the width comes from Width. In each case the rectangle is
                // centred on the origin.
                if (hasImage)
                {
                    if (img.KeepSize)
                    {
                        len = imageHeight;
                        ds.Width = imageWidth;
                    }
                    else if (img.KeepAspectRatio)
                    {
                        ds.Width = (len * imageWidth) / imageHeight;
                    }
                    else
                    {
                        ds.Width = this.Width * ((CynoLioGeometry) ellipse).ScaleFactor;
                    }
                    ds.Height = len;
                    ds.X = -ds.Width * 0.5;
                    ds.Y = -len * 0.5;
                }
                else
                {
                    // ds receives its bounds through CreatePath(), and the size check further down
                    // reads them.
                    shapePath = this.CustomShape.CreatePath(ds, -len * 0.5, len, ((CynoLioGeometry) ellipse).ScaleFactor);
                }
                // In and Out shift the mark by half its size so that an edge, not the centre, sits
                // at the location. With a length of 20, ds.Y is -10, so Out along the radius adds
                // 10 to loc and In subtracts 10.
                if (hAlig != CynoLioAlignment.Center || vAlig != CynoLioAlignment.Center)
                {
                    bool doComplexTransform = false;
                    if (this.IsRotated)
                    {
                        // At a tangle of 0 or 180 the length lies along the radius, so ds.Y
                        // adjusts loc and ds.X adjusts the sideways offset. At 90 or 270 the two
                        // are swapped.
                        if (tangle == 0d || tangle == 180d)
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                offset += reversedOffsets ? ds.X : -ds.X;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                offset += reversedOffsets ? -ds.X : ds.X;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                loc -= ds.Y;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                loc += ds.Y;
                            }
                        }
                        else if (tangle == 270d || tangle == 90d)
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                offset += reversedOffsets ? ds.Y : -ds.Y;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                offset += reversedOffsets ? -ds.Y : ds.Y;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                loc -= ds.X;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                loc += ds.X;
                            }
                        }
                        else
                        {
                            doComplexTransform = true;
                        }
                    }
                    else
                    {
                        doComplexTransform = true;
                    }
                    // Builds a local shift vector (across in dx, along in dy) and rotates it by
                    // tangle using its polar angle. For example, dx 0, dy 10 and a tangle of 90
                    // give a start angle of 90 degrees, which becomes 180, so the result is dx -10
                    // and dy about 0.
                    if (doComplexTransform)
                    {
                        double dx = 0.0;
                        double dy = 0.0;
                        if (vAlig == CynoLioAlignment.Out)
                        {
                            dx = reversedOffsets ? ds.X : -ds.X;
                        }
                        else if (vAlig == CynoLioAlignment.In)
                        {
                            dx = reversedOffsets ? -ds.X : ds.X;
                        }
                        if (hAlig == CynoLioAlignment.Out)
                        {
                            dy = ds.Y;
                        }
                        else if (hAlig == CynoLioAlignment.In)
                        {
                            dy = -ds.Y;
                        }
                        double l = Math.Sqrt(dx * dx + dy * dy);
                        if (tangle != 0.0 && l > 0.0)
                        {
                            double ca = Math.Asin(dy / l);
                            if (dx < 0.0)
                            {
                                // Asin only returns angles in the right half-plane, so vectors
                                // pointing left are reflected into the left half-plane.
                                ca = Math.PI - ca;
                            }
                            ca = (ca * 180.0 / Math.PI + tangle) * Math.PI / 180.0;
                            dx = Math.Cos(ca) * l;
                            dy = Math.Sin(ca) * l;
                        }
                        // A rotated mark takes the shift in its polar frame of offset and radius.
                        // An unrotated mark takes it directly in screen coordinates.
                        if (this.IsRotated)
                        {
                            offset += dx;
                            loc -= dy;
                        }
                        else
                        {
                            tx += dx;
                            ty += dy;
                        }
                    }
                }
                // A zero-size mark draws nothing and leaves the Graphics transform untouched.
                if (ds.Width > 0.0 && ds.Height > 0.0)
                {
                    // Folds the sideways offset into polar form. Example: loc 100 and offset 10
                    // add about 0.0997 rad (5.7 degrees) to alpha, and loc becomes about 100.5.
                    if (offset != 0.0)
                    {
                        alpha += Math.Atan2(offset, loc);
                        loc = Math.Sqrt((loc * loc) + (offset * offset));
                    }
                    tx += Math.Cos(alpha) * loc;
                    ty += Math.Sin(alpha) * loc;
                    // With the default prepend order, the rotation applies to local coordinates
                    // first, so the mark turns about its own centre before it is moved.
                    g.TranslateTransform((float) tx, (float) ty);
                    g.RotateTransform((float) r);
                    if (hasImage)
                    {
                        if (isShadow)
                        {
                            // The shadow pass uses GaugeHelper.DrawImageShadow with the shadow
                            // opacity instead of drawing the image itself.
                            GaugeHelper.DrawImageShadow(g, img, ds, this.Shadow.OpacityInternal);
                        }
                        else
                        {
                            g.DrawImage(img.RenderedImage_, ds.GetRect());
                            // A click region is recorded only when IsEnabled() is true. The region is
                            // built with the same translate and rotate as the drawing, so clicks
                            // match what is shown.
                            if (this.IsEnabled())
                            {
                                Matrix transform = new Matrix();
                                transform.Translate((float) tx, (float) ty);
                                transform.Rotate((float) r);
                                Region gr = new Region(ds.GetRect());
                                gr.Transform(transform);
                                transform.Dispose();
                                region = new CynoLioHitRegion(this);
                                region.Add(gr);
                                gr.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // A shadow fills the outline in a solid colour and draws no border.
                        Brush fill = null;
                        if (isShadow)
                        {
                            fill = new SolidBrush(this.Shadow.ColorInternal);
                            g.FillPath(fill, shapePath);
                            fill.Dispose();
                        }
                        else
                        {
                            // Value colours apply only to solid, gradient and hatch fills. The
                            // walk stops at the last entry whose value does not exceed the current
                            // value, and the blend runs toward the next entry. With red at 0, blue
                            // at 100 and a value of 25, valFraction is 0.01 and the blend amount
                            // is 0.25. Below the first entry, or past the last one, valFraction
                            // stays 0 and a single colour is used.
                            CynoLioValueColor vc = null;
                            if (!double.IsNaN(value))
                            {
                                CynoLioBrushType bt = this.Filling.BrushType;
                                if ((((bt == CynoLioBrushType.SolidColor) || (bt == CynoLioBrushType.Gradient)) || (bt == CynoLioBrushType.Hatch)))
                                {
                                    ValueColorCollection cols;
                                    CynoLioValueColorFalloff falloff = this.GetValueColors(out cols);
                                    System.Collections.Generic.List<CynoLioValueColor> svc = cols.GetSortedList(this);
                                    if (svc.Count > 0)
                                    {
                                        int colorInd = 0;
                                        vc = svc[0];
                                        CynoLioValueColor nextVc = vc;
                                        ColorStop color1 = new ColorStop(vc.InnerColorDefaulted2, 0f);
                                        ColorStop color2 = color1;
                                        double valFraction = 0.0;
                                        if (value >= nextVc.InnerValue)
                                        {
                                            do
                                            {
                                                colorInd++;
                                                vc = nextVc;
                                                color1 = color2;
                                                if (colorInd >= svc.Count)
                                                {
                                                    break;
                                                }
                                                nextVc = svc[colorInd];
                                                color2 = new ColorStop(nextVc.InnerColorDefaulted2, 0f);
                                            }
                                            while (value >= nextVc.InnerValue);
                                            valFraction = nextVc.InnerValue - vc.InnerValue;
                                            if (valFraction != 0.0)
                                            {
                                                valFraction = 1.0 / valFraction;
                                            }
                                        }
                                        // colorInd is reused here to hold an ARGB colour, either
                                        // the entry's own colour or the blended one.
                                        colorInd = ((falloff == CynoLioValueColorFalloff.None) || (valFraction == 0.0)) ? vc.InnerColorDefaulted2.ToArgb() : color1.Blend((float) ((value - vc.InnerValue) * valFraction), color2, falloff);
                                        fill = this.Filling.GetBrush(ds, colorInd);
                                    }
                                }
                            }
                            // vc stays null when the value is NaN, the brush type is not eligible,
                            // or the list is empty. The plain filling brush is used in those
                            // cases.
                            if (vc == null)
                            {
                                fill = this.Filling.GetBrush(ds);
                            }
                            if (fill != null)
                            {
                                g.FillPath(fill, shapePath);
                                fill.Dispose();
                            }
                            // The pen width scales with the gauge through ScaleFactor. A null pen
                            // means no border is drawn.
                            Pen borderPen = this.Border.GetPen(((CynoLioGeometry) ellipse).ScaleFactor);
                            if (borderPen != null)
                            {
                                g.DrawPath(borderPen, shapePath);
                                borderPen.Dispose();
                            }
                            // The region is built from the same outline with the same translate
                            // and rotate as the drawing, so its shape matches what is shown.
                            if (this.IsEnabled())
                            {
                                Matrix transform2 = new Matrix();
                                transform2.Translate((float) tx, (float) ty);
                                transform2.Rotate((float) r);
                                Region gr2 = new Region(shapePath);
                                gr2.Transform(transform2);
                                transform2.Dispose();
                                region = new CynoLioHitRegion(this);
                                region.Add(gr2);
                                gr2.Dispose();
                            }
                        }
                        // The path is disposed on both the shadow branch and the normal branch.
                        shapePath.Dispose();
                    }
                    // This clears the whole Graphics transform, not only this mark's translate and
                    // rotate.
                    g.ResetTransform();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as DrawRadial, but places the mark by an along-axis position and
        /// a cross-axis offset instead of angle and radius, and sizes it with PixelFactor.
        /// </summary>
        private void DrawLinear(Graphics g, CynoLioGeometryLinear linear, bool isShadow, ref CynoLioHitRegion region)
        {
            double value = this.Value;
            if ((this.PointerIndex >= 0) && double.IsNaN(value))
            {
                value = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);
            }
            if (((this.SequenceNo < 0) || double.IsNaN(value)) || this.AddUniqueValue(this.Owner.InternalState.GetValues(this.SequenceNo), value))
            {
                double position = this.Position;
                if (!double.IsNaN(position))
                {
                    // Example: 0.5 with an AxisLength of 300 and an AxisStart of 20 gives 170.
                    position = (position * linear.AxisLength) + linear.AxisStart;
                }
                else if (!double.IsNaN(value))
                {
                    // GetRelativeValue() gives the value's fraction of the scale, and the axis
                    // mapping is the same as for a fixed Position.
                    position = (this.Owner.GetRelativeValue(value) * linear.AxisLength) + linear.AxisStart;
                }
                else
                {
                    // With no Position and no value, linear.OffPosition is used. If that is NaN too, nothing
                    // is drawn.
                    position = linear.OffPosition;
                    if (double.IsNaN(position))
                    {
                        return;
                    }
                }
                // Image selection repeats the DrawRadial rule: the last sorted image at or below
                // the value, or the first image when the value is below all of them.
                CynoLioCustomImage img = null;
                bool hasImage;
                double imageHeight;
                double imageWidth;
                if (!double.IsNaN(value))
                {
                    CommonImageMap imageMap = this.Owner.ImageMaps[this.ImageMapName];
                    System.Collections.Generic.List<CynoLioValueImage> images = (imageMap != null) ? imageMap.ValueImages.GetSortedItems(this) : this.ValueImages.GetSortedItems(this);
                    if (images.Count > 0)
                    {
                        img = images[0].InnerCustomImage;
                        if (images.Count > 1)
                        {
                            int imageInd = 1;
                            CynoLioValueImage nextImage = images[1];
                            while (value >= nextImage.InnerValue)
                            {
                                imageInd++;
                                img = nextImage.InnerCustomImage;
                                if (imageInd >= images.Count)
                                {
                                    break;
                                }
                                nextImage = images[imageInd];
                            }
                        }
                    }
                }
                if (img == null)
                {
                    img = this.CustomImage;
                    CommonImage refImg = base.Owner.GetCommonImage(img.CommonImageName);
                    if (refImg != null)
                    {
                        img = refImg.CynoLioCustomImage;
                    }
                }
                // Image size here is scaled by PixelFactor, where DrawRadial uses ScaleFactor.
                if ((hasImage = img.GetImageSize(linear.PixelFactor, out imageWidth, out imageHeight)) && ((imageWidth == 0.0) || (imageHeight == 0.0)))
                {
                    return;
                }
                double angle = this.ShapeAngle;
                // The base rotation follows the gauge orientation and direction: 270 or 90 when
                // vertical, 0 or 180 when horizontal, depending on u. ShapeAngle is added on top,
                // and GaugeHelper.NormalizeAngle then normalises the result.
                if (linear.Vertical)
                {
                    if (linear.Mirrored)
                    {
                        angle += 270.0;
                    }
                    else
                    {
                        angle += 90.0;
                    }
                }
                else if (linear.Mirrored)
                {
                    angle += 0.0;
                }
                else
                {
                    angle += 180.0;
                }
                angle = GaugeHelper.NormalizeAngle(angle);
                CynoLioAlignment hAlig = this.Alignment;
                CynoLioAlignment vAlig = this.OrthogonalAlignment;
                // On a linear gauge the orthogonal offset moves the mark along the axis. It is
                // negated on a reversed axis.
                double offset = this.OrthogonalOffset * linear.PixelFactor;
                bool reversedOffsets = false;
                if (linear.Reversed)
                {
                    offset = -offset;
                    reversedOffsets = true;
                }
                position += offset;
                // locOffset is the cross-axis coordinate. Example: not mirrored, AlignmentOffset
                // 2, Location 85, ScaleFactor 1 and CrossOrigin 10 give 97.
                double locOffset = this.AlignmentOffset;
                bool reversedLocOffset = false;
                if (linear.Mirrored)
                {
                    locOffset = -locOffset;
                    reversedLocOffset = true;
                }
                locOffset += (this.Location * ((CynoLioGeometry) linear).ScaleFactor) + linear.CrossOrigin;
                double len = this.Length * linear.PixelFactor;
                double dx = 0.0;
                double dy = 0.0;
                ElementBounds ds = new ElementBounds();
                double y;
                double x;
                // On a vertical gauge the axis runs along y, so position becomes y and the cross
                // coordinate becomes x. Horizontal gauges swap them.
                if (linear.Vertical)
                {
                    y = position;
                    x = locOffset;
                }
                else
                {
                    x = position;
                    y = locOffset;
                }
                if (isShadow)
                {
                    x += this.Shadow.OffsetXInternal;
                    y += this.Shadow.OffsetYInternal;
                }
                GraphicsPath shapePath = null;
                // Sizing follows the same three image rules as DrawRadial, using PixelFactor.
                if (hasImage)
                {
                    if (img.KeepSize)
                    {
                        len = imageHeight;
                        ds.Width = imageWidth;
                    }
                    else if (img.KeepAspectRatio)
                    {
                        ds.Width = (len * imageWidth) / imageHeight;
                    }
                    else
                    {
                        ds.Width = this.Width * linear.PixelFactor;
                    }
                    ds.Height = len;
                    ds.X = -ds.Width * 0.5;
                    ds.Y = -len * 0.5;
                }
                else
                {
                    shapePath = this.CustomShape.CreatePath(ds, -len * 0.5, len, linear.PixelFactor);
                }
                // dx and dy are screen shifts of half the mark's size. Whether the width or the
                // length is used for each depends on whether the final angle lays the mark along
                // the axis or across it. Mirroring flips the cross-axis shift, and a reversed axis
                // flips the along-axis one.
                if (hAlig != CynoLioAlignment.Center || vAlig != CynoLioAlignment.Center)
                {
                    bool doComplexTransform = false;
                    if (linear.Vertical)
                    {
                        if (angle == 0d || angle == 180d)
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                dy = reversedOffsets ? ds.Y : -ds.Y;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                dy = reversedOffsets ? -ds.Y : ds.Y;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                dx = !reversedLocOffset ? -ds.X : ds.X;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                dx = !reversedLocOffset ? ds.X : -ds.X;
                            }
                        }
                        else
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                dy = reversedOffsets ? ds.X : -ds.X;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                dy = reversedOffsets ? -ds.X : ds.X;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                dx = !reversedLocOffset ? -ds.Y : ds.Y;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                dx = !reversedLocOffset ? ds.Y : -ds.Y;
                            }
                            // Angles other than the four axis-aligned ones are flagged so that the
                            // shift is rotated below.
                            if (angle != 90 && angle != 270)
                            {
                                doComplexTransform = true;
                            }
                        }
                    }
                    else
                    {
                        if (angle == 90 || angle == 270)
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                dx = reversedOffsets ? ds.Y : -ds.Y;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                dx = reversedOffsets ? -ds.Y : ds.Y;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                dy = !reversedLocOffset ? -ds.X : ds.X;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                dy = !reversedLocOffset ? ds.X : -ds.X;
                            }
                        }
                        else
                        {
                            if (vAlig == CynoLioAlignment.Out)
                            {
                                dx = reversedOffsets ? ds.X : -ds.X;
                            }
                            else if (vAlig == CynoLioAlignment.In)
                            {
                                dx = reversedOffsets ? -ds.X : ds.X;
                            }
                            if (hAlig == CynoLioAlignment.Out)
                            {
                                dy = !reversedLocOffset ? -ds.Y : ds.Y;
                            }
                            else if (hAlig == CynoLioAlignment.In)
                            {
                                dy = !reversedLocOffset ? ds.Y : -ds.Y;
                            }
                            if (angle != 0 && angle != 180)
                            {
                                doComplexTransform = true;
                            }
                        }
                    }
                    // Rotates the shift vector by ShapeAngle itself, not by the normalised final
                    // angle, using the same polar method as DrawRadial.
                    if (doComplexTransform)
                    {
                        double l = Math.Sqrt(dx * dx + dy * dy);
                        if (l > 0.0)
                        {
                            double ca = Math.Asin(dy / l);
                            if (dx < 0.0)
                            {
                                ca = Math.PI - ca;
                            }
                            ca = (ca * 180.0 / Math.PI + this.ShapeAngle) * Math.PI / 180.0;
                            dx = Math.Cos(ca) * l;
                            dy = Math.Sin(ca) * l;
                        }
                    }
                }
                // As in DrawRadial, a zero-size mark is skipped without any transform.
                if (ds.Width > 0.0 && ds.Height > 0.0)
                {
                    // The shift is added to the anchor before the translate. The rotation then
                    // turns the mark about its own centre.
                    g.TranslateTransform((float) (x + dx), (float) (y + dy));
                    g.RotateTransform((float) angle);
                    if (hasImage)
                    {
                        if (isShadow)
                        {
                            GaugeHelper.DrawImageShadow(g, img, ds, this.Shadow.OpacityInternal);
                        }
                        else
                        {
                            // The image fills the centred ds rectangle in local coordinates.
                            g.DrawImage(img.RenderedImage_, ds.GetRect());
                            if (this.IsEnabled())
                            {
                                Matrix transform = new Matrix();
                                transform.Translate((float) (x + dx), (float) (y + dy));
                                transform.Rotate((float) angle);
                                Region gr = new Region(ds.GetRect());
                                gr.Transform(transform);
                                transform.Dispose();
                                region = new CynoLioHitRegion(this);
                                region.Add(gr);
                                gr.Dispose();
                            }
                        }
                    }
                    else
                    {
                        Brush fill = null;
                        if (isShadow)
                        {
                            fill = new SolidBrush(this.Shadow.ColorInternal);
                            g.FillPath(fill, shapePath);
                            fill.Dispose();
                        }
                        else
                        {
                            // Value-colour selection and blending repeat the DrawRadial rule.
                            CynoLioValueColor vc = null;
                            if (!double.IsNaN(value))
                            {
                                CynoLioBrushType bt = this.Filling.BrushType;
                                if ((((bt == CynoLioBrushType.SolidColor) || (bt == CynoLioBrushType.Gradient)) || (bt == CynoLioBrushType.Hatch)))
                                {
                                    ValueColorCollection cols;
                                    CynoLioValueColorFalloff falloff = this.GetValueColors(out cols);
                                    System.Collections.Generic.List<CynoLioValueColor> svc = cols.GetSortedList(this);
                                    if (svc.Count > 0)
                                    {
                                        int colorInd = 0;
                                        vc = svc[0];
                                        CynoLioValueColor nextVc = vc;
                                        ColorStop color1 = new ColorStop(vc.InnerColorDefaulted2, 0f);
                                        ColorStop color2 = color1;
                                        double valFraction = 0.0;
                                        if (value >= nextVc.InnerValue)
                                        {
                                            do
                                            {
                                                colorInd++;
                                                vc = nextVc;
                                                color1 = color2;
                                                if (colorInd >= svc.Count)
                                                {
                                                    break;
                                                }
                                                nextVc = svc[colorInd];
                                                color2 = new ColorStop(nextVc.InnerColorDefaulted2, 0f);
                                            }
                                            while (value >= nextVc.InnerValue);
                                            valFraction = nextVc.InnerValue - vc.InnerValue;
                                            if (valFraction != 0.0)
                                            {
                                                valFraction = 1.0 / valFraction;
                                            }
                                        }
                                        colorInd = ((falloff == CynoLioValueColorFalloff.None) || (valFraction == 0.0)) ? vc.InnerColorDefaulted2.ToArgb() : color1.Blend((float) ((value - vc.InnerValue) * valFraction), color2, falloff);
                                        fill = this.Filling.GetBrush(ds, colorInd);
                                    }
                                }
                            }
                            if (vc == null)
                            {
                                fill = this.Filling.GetBrush(ds);
                            }
                            if (fill != null)
                            {
                                g.FillPath(fill, shapePath);
                                fill.Dispose();
                            }
                            // The border pen scales with PixelFactor on linear gauges.
                            Pen borderPen = this.Border.GetPen(linear.PixelFactor);
                            if (borderPen != null)
                            {
                                g.DrawPath(borderPen, shapePath);
                                borderPen.Dispose();
                            }
                            // The hit region uses the same translate, including dx and dy, and the
                            // same rotation as the drawn outline.
                            if (this.IsEnabled())
                            {
                                Matrix transform2 = new Matrix();
                                transform2.Translate((float) (x + dx), (float) (y + dy));
                                transform2.Rotate((float) angle);
                                Region gr2 = new Region(shapePath);
                                gr2.Transform(transform2);
                                transform2.Dispose();
                                region = new CynoLioHitRegion(this);
                                region.Add(gr2);
                                gr2.Dispose();
                            }
                        }
                        shapePath.Dispose();
                    }
                    // Clears the whole Graphics transform, as DrawRadial does.
                    g.ResetTransform();
                }
            }
        }
        #endregion
    }
}
