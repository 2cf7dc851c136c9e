/*
 * Describes and draws a set of identical tick marks placed along a gauge scale, on either a radial
 * or a linear gauge. The properties hold the mark geometry (length, end length, width, angle,
 * alignment, offset) and its appearance (border, filling, gradient, image, value images), and most
 * setters raise OnPropertyChanged when a value really changes. Two pairs of XML load and save
 * methods persist the marks. One pair writes value images in full. The other writes only view data
 * and applies it to value images found by their view tag. Draw sets up clipping and hands off to
 * DrawRadial or DrawLinear, which build the list of tick values and then size, place, color and
 * render each mark while collecting hit regions.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Design=System.ComponentModel.Design;
using System.Security.Permissions;
using AttributeCategory = C1.Win.CynoLio.Localization.C1CategoryAttribute;
using AttributeDescription = C1.Win.CynoLio.Localization.C1DescriptionAttribute;
using C1.Framework;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio;
using System.Globalization;
using System.Xml;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// The <see cref="CynoLioMarks"/> represents a set of identical ticks which are applied to the Gauge recursively within given series from the given one with specified interval.
	/// </summary>
	public class CynoLioMarks : CynoLioScaleDecorator, ShapeOwner, IGaugeElementOwner, GaugeElementOwner
	{
		#region fields
		/// <summary>
		/// Logical length of a mark; the 14.0 here is the same default that DefaultValue, the XML
		/// readers and the XML writers use.
		/// </summary>
		private double _length = 14.0;
		/// <summary>
		/// NaN means "no separate end length": both draw methods then use Length for every mark
		/// instead of interpolating between Length and Length2.
		/// </summary>
		private double _length2 = Double.NaN;
		/// <summary>
		/// Fixed shape rotation in degrees, stored as given; the draw methods normalise it before
		/// comparing it with 0, 90, 180 and 270.
		/// </summary>
		private double _angle;
		private CynoLioAlignment _alignment = CynoLioAlignment.Center;
		private double _offset;
		private bool _isRotated = true;
		/// <summary>
		/// When a map with this name exists in the owner's ImageMaps, its value images are used
		/// instead of ValueImages while drawing and in RequiresMainPointer.
		/// </summary>
		private string _imageMapName = string.Empty;
		private bool _flipShape;
		/// <summary>
		/// Kept in step with _customShape: the Shape setter calls InitFromMarkShape for every
		/// preset shape, and the mark width lives in the custom shape's Thickness.
		/// </summary>
		private CynoLioMarkShape _shape = CynoLioMarkShape.Rectangle;
		private CynoLioCustomShape _customShape;
		/// <summary>
		/// The sub-objects below are created once in the constructor and never replaced; the
		/// property setters copy into them with Assign or CopyFrom, so the owner links given at
		/// construction stay valid.
		/// </summary>
		private CynoLioBorder _border;
		private CynoLioFilling _filling;
		private CynoLioGradient _gradient;
		private CynoLioCustomImage _customImage;
		private ValueImageCollection _valueImages;
		#endregion fields

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioMarks"/> class.
		/// </summary>
		public CynoLioMarks() : base()
		{
			// Each helper receives this instance through the owner interface its constructor
			// expects, which is why the same object is cast to IGaugeElementOwner,
			// GaugeElementOwner and ShapeOwner.
			this._border = new CynoLioBorder((IGaugeElementOwner)this);
			this._filling = new CynoLioFilling((GaugeElementOwner)this);
			this._gradient = new CynoLioGradient((GaugeElementOwner)this);
			this._customImage = new CynoLioCustomImage((IGaugeElementOwner)this);
			this._valueImages = new ValueImageCollection(this);
			this._customShape = new CynoLioCustomShape((ShapeOwner)this);
			// Starts the custom shape from the default Rectangle preset so that Width, which reads
			// CustomShape.Thickness, has a value before any property is set.
			this._customShape.InitFromMarkShape(this._shape);
		}
		/// <summary>
		/// Releases the custom image and disposes every value image before the base decorator is
		/// disposed.
		/// </summary>
		internal override void Dispose()
		{
			this._customImage.Dispose_();
			this._valueImages.ClearAndDispose();
			base.Dispose();
		}

		#region ** Serialization
		internal override string GetSchemaPath()
		{
			return "marks";
		}
		/// <summary>
		/// Every attribute is read with the same default its writer omits, so an attribute missing
		/// from the node resets the property to its default rather than keeping the current value.
		/// </summary>
		internal override void LoadDecoratorParams(XmlNode node)
		{
			base.LoadDecoratorParams(node);

			this.Length = XmlUtil.Read(node, "length", 14.0d);
			this.Length2 = XmlUtil.Read(node, "length2", Double.NaN);
			this.ShapeAngle = XmlUtil.Read(node, "shapeAngle", 0.0d);
			string alignment = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
			// An empty attribute means Center; a name that is not a CynoLioAlignment member makes
			// Enum.Parse throw and stops the load.
			if (alignment.Length > 0)
				this.OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), alignment);
			else
				this.OrthogonalAlignment = CynoLioAlignment.Center;
			this.OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0.0d);
			this.IsRotated = XmlUtil.Read(node, "isRotated", true);
			this.ImageMapName = XmlUtil.Read(node, "imageMapName", string.Empty);
			this.FlipShape = XmlUtil.Read(node, "flipShape", false);
			// Shape must be read to CustomShape is not empty.
			string shape = XmlUtil.Read(node, "shape", string.Empty);
			// Shape is set before Width because the Shape setter calls InitFromMarkShape on the
			// custom shape that also stores Width as its Thickness.
			if (shape.Length > 0)
				this.Shape = (CynoLioMarkShape)Enum.Parse(typeof(CynoLioMarkShape), shape);
			else
				this.Shape = CynoLioMarkShape.Rectangle;
			// Custom shapes take their thickness from the customShape element in
			// LoadDecoratorState, so the width attribute is read only for preset shapes.
			if ((this.Shape != CynoLioMarkShape.Custom))
			{
				this.Width = XmlUtil.Read(node, "width", 5.0d);
			}
		}
		/// <summary>
		/// Reads the nested elements, relying on Shape having been set already: the customShape
		/// element is read only when Shape is Custom.
		/// </summary>
		internal override void LoadDecoratorState(XmlNode node)
		{
			base.LoadDecoratorState(node);
			if (this.Shape == CynoLioMarkShape.Custom)
			{
				this.CustomShape.ReadXml(XmlUtil.GetSubNode(node, "customShape"));
			}
			this.Border.Read(XmlUtil.GetSubNode(node, "border"));
			this.Filling.Read(XmlUtil.GetSubNode(node, "filling"));
			this.Gradient.Read(XmlUtil.GetSubNode(node, "gradient"));
			this.CustomImage.ReadXml(XmlUtil.GetSubNode(node, "customImage"));

			// The existing value images are cleared and disposed first, so the loaded list
			// replaces the old one rather than adding to it.
			ValueImages.ClearAndDispose();
			foreach (XmlNode n in node.SelectNodes("valueImages/valueImage"))
			{
				// Each image is added to the collection before it reads its own node, so it
				// already belongs to the collection while reading.
				var img= new CynoLioValueImage();
				ValueImages.Add(img);
				img.Read(n);
			}
		}
		/// <summary>
		/// Writes only the attributes that differ from their defaults; XmlUtil.Write is given the
		/// default value so it can skip equal ones, and the other attributes are guarded
		/// explicitly.
		/// </summary>
		internal override void SaveDecoratorParams(XmlWriter writer)
		{
			base.SaveDecoratorParams(writer);

			XmlUtil.Write(writer, "length", this.Length, 14.0d);
			XmlUtil.Write(writer, "length2", this.Length2, Double.NaN);
			XmlUtil.Write(writer, "shapeAngle", this.ShapeAngle, 0.0d);
			if (this.OrthogonalAlignment != CynoLioAlignment.Center)
				writer.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
			XmlUtil.Write(writer, "orthogonalOffset", this.OrthogonalOffset, 0.0d);
			// IsRotated has no DefaultValue attribute, so this shares ShouldSerializeIsRotated
			// with the designer: only a false value on a radial gauge is written.
			if (this.ShouldSerializeIsRotated())
				writer.WriteAttributeString("isRotated", this.IsRotated.ToString());
			XmlUtil.Write(writer, "imageMapName", this.ImageMapName, string.Empty);
			XmlUtil.Write(writer, "flipShape", this.FlipShape, false);
			if (this.Shape != CynoLioMarkShape.Rectangle)
				writer.WriteAttributeString("shape", this.Shape.ToString());
			if (ShouldSerializeWidth())
			{
				// Width is written with the invariant culture, so the decimal separator does not
				// depend on the machine's locale.
				writer.WriteAttributeString("width", this.Width.ToString(CultureInfo.InvariantCulture));
			}
		}
		/// <summary>
		/// Each nested element is written only when its ShouldSerialize method reports a
		/// non-default value. This matches the readers, which are handed a sub-node that may be
		/// missing.
		/// </summary>
		internal override void SaveDecoratorState(XmlWriter writer)
		{
			base.SaveDecoratorState(writer);

			if (ShouldSerializeCustomShape())
			{
				CustomShape.WriteXml(writer, "customShape");
			}

			if (ShouldSerializeBorder())
			{
				Border.Write(writer, "border");
			}
			if (ShouldSerializeFilling())
			{
				Filling.Write(writer, "filling");
			}
			if (ShouldSerializeGradient())
			{
				Gradient.Write(writer, "gradient");
			}
			if (ShouldSerializeCustomImage())
			{
				CustomImage.WriteXml(writer, "customImage");
			}
			if (ShouldSerializeValueImages())
			{
				// Value images are grouped under a valueImages element, the parent path that
				// LoadDecoratorState searches for its children.
				writer.WriteStartElement("valueImages");
				foreach (object img in ValueImages)
				{
					((CynoLioValueImage)img).Write(writer);
				}
				writer.WriteEndElement();
			}
		}

		#region ** Design Serialization
		/// <summary>
		/// Deserializes decorator object from the supplied XmlNode.
		/// </summary>
		/// <param name="node">Node, which represents specific Decorator (a.k.a. TagName, DecoratorType).</param>
		internal override void LoadDecoratorViewParams(System.Xml.XmlNode node)
		{
			// Reads the same attributes with the same defaults as LoadDecoratorParams, so the view
			// format and the full format share one set of mark parameters.
			base.LoadDecoratorViewParams(node);

			this.Length = XmlUtil.Read(node, "length", 14.0d);
			this.Length2 = XmlUtil.Read(node, "length2", Double.NaN);
			this.ShapeAngle = XmlUtil.Read(node, "shapeAngle", 0.0d);
			string alignment = XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
			if (alignment.Length > 0)
				this.OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), alignment);
			else
				this.OrthogonalAlignment = CynoLioAlignment.Center;
			this.OrthogonalOffset = XmlUtil.Read(node, "orthogonalOffset", 0.0d);
			this.IsRotated = XmlUtil.Read(node, "isRotated", true);
			this.ImageMapName = XmlUtil.Read(node, "imageMapName", string.Empty);
			this.FlipShape = XmlUtil.Read(node, "flipShape", false);
			// Shape must be read to CustomShape is not empty.
			string shape = XmlUtil.Read(node, "shape", string.Empty);
			if (shape.Length > 0)
				this.Shape = (CynoLioMarkShape)Enum.Parse(typeof(CynoLioMarkShape), shape);
			else
				this.Shape = CynoLioMarkShape.Rectangle;
			if ((this.Shape != CynoLioMarkShape.Custom))
			{
				this.Width = XmlUtil.Read(node, "width", 5.0d);
			}
		}
		/// <summary>
		/// Deserializes reused elements into parent collection from the supplied XmlNode.
		/// </summary>
		/// <param name="node">Node, which represents specific Decorator (a.k.a. TagName, DecoratorType).</param>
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

			// Unlike LoadDecoratorState, the collection is not cleared here: each valueImageView
			// node finds an existing image by its view tag and updates it, and nodes whose tag
			// matches no image are skipped.
			foreach (XmlNode n in node.SelectNodes("valueImages/valueImageView"))
			{
				long id = GaugeHelper.ReadViewTag(n);
				
				CynoLioValueImage img = ValueImages.GetByViewTag(id);
				if (img != null)
					img.ReadView(n);
			}
		}
		/// <summary>
		/// Serializes decorator object into the supplied XmlWriter.
		/// </summary>
		/// <param name="writer">Xml writer object.</param>
		internal override void SaveDecoratorViewParams(XmlWriter writer)
		{
			// Writes the same attributes, under the same conditions, as SaveDecoratorParams.
			base.SaveDecoratorViewParams(writer);

			XmlUtil.Write(writer, "length", this.Length, 14.0d);
			XmlUtil.Write(writer, "length2", this.Length2, Double.NaN);
			XmlUtil.Write(writer, "shapeAngle", this.ShapeAngle, 0.0d);
			if (this.OrthogonalAlignment != CynoLioAlignment.Center)
				writer.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
			XmlUtil.Write(writer, "orthogonalOffset", this.OrthogonalOffset, 0.0d);
			if (this.ShouldSerializeIsRotated())
				writer.WriteAttributeString("isRotated", this.IsRotated.ToString());
			XmlUtil.Write(writer, "imageMapName", this.ImageMapName, string.Empty);
			XmlUtil.Write(writer, "flipShape", this.FlipShape, false);
			if (this.Shape != CynoLioMarkShape.Rectangle)
				writer.WriteAttributeString("shape", this.Shape.ToString());
			if (ShouldSerializeWidth())
			{
				writer.WriteAttributeString("width", this.Width.ToString(CultureInfo.InvariantCulture));
			}
		}
		/// <summary>
		/// Serializes reused elements into the supplied XmlWriter.
		/// </summary>
		/// <param name="writer">Xml writer object.</param>
		internal override void SaveDecoratorViewState(XmlWriter writer)
		{
			base.SaveDecoratorViewState(writer);

			if (ShouldSerializeCustomShape())
			{
				CustomShape.WriteXml(writer, "customShape");
			}

			if (ShouldSerializeBorder())
			{
				Border.Write(writer, "border");
			}
			if (ShouldSerializeFilling())
			{
				Filling.Write(writer, "filling");
			}
			if (ShouldSerializeGradient())
			{
				Gradient.Write(writer, "gradient");
			}
			if (ShouldSerializeCustomImage())
			{
				CustomImage.WriteXml(writer, "customImage");
			}
			// Writes view data through WriteView, which LoadDecoratorViewState later matches back
			// by view tag.
			if (ShouldSerializeValueImages())
			{
				writer.WriteStartElement("valueImages");
				foreach (object img in ValueImages)
				{
					((CynoLioValueImage)img).WriteView(writer);
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Creates a new instance of class for serialization of design-time defined Decorator.
		/// <remarks>Should be overriden in each particular Decorator class.</remarks>
		/// </summary>
		/// <returns>IDecorator object, target for code serialization for design-time defined default objects.</returns>
		internal override CynoLioDecorator CtorCreateDecorator()
		{
			return new CynoLioMarks();
		}

		/// <summary>
		/// Scalar fields are copied straight into the backing fields, which bypasses the setters'
		/// range checks and change notifications. The shape, border, filling, gradient and image
		/// are copied into this instance's own objects.
		/// </summary>
		internal override void AssignNonUnique(CynoLioDecorator decorator)
		{
			base.AssignNonUnique(decorator);
			CynoLioMarks source = (CynoLioMarks)decorator;
			this._length = source._length;
			this._length2 = source._length2;
			this._angle = source._angle;
			this._alignment = source._alignment;
			this._offset = source._offset;
			this._isRotated = source._isRotated;
			this._flipShape = source._flipShape;
			this._imageMapName = source._imageMapName;
			this._shape = source._shape;
			this._customShape.Assign(source._customShape);
			this._border.Assign(source._border);
			this._filling.Assign(source._filling);
			this._gradient.Assign(source._gradient);
			this._customImage.CopyFrom(source._customImage);
			// Each source value image is cloned and appended, so the source keeps its own items
			// and any items already in this collection stay in place.
			foreach (CynoLioValueImage img in source._valueImages)
			{
				this.ValueImages.Add((CynoLioValueImage)((ICloneable)img).Clone());
			}
		}
		/// <summary>
		/// Indicates whether target Decorator property should be serialized or not.
		/// <remarks>Should be overriden in each particular Decorator class.</remarks>
		/// </summary>
		/// <param name="propName">Property name.</param>
		/// <returns>True if property should be serialized, false otherwise.</returns>
		internal override bool IsPropertyBrowsable(string propName)
		{
			// IsRotated is hidden for linear gauges, where DrawLinear never reads it, and
			// ValueImages is hidden whenever an image map name is set, because a found map
			// replaces them while drawing.
			if (propName == "IsRotated")
				if (this.Owner is C1LinearGauge)
					return false;
			if (this._imageMapName.Length > 0)
				if (propName == "ValueImages")
					return false;
			return base.IsPropertyBrowsable(propName);
		}
		#endregion ** Design Serialization

		#endregion ** Serialization

		#region ** object model
		/// <summary>
		/// The getter compares Shape with Custom. The setter stores Custom directly in the field
		/// and skips the Shape setter's UnlockValues call and change notification. The CustomShape
		/// setter uses it just before copying in a new shape.
		/// </summary>
		bool ShapeOwner.IsCustomShape
		{
			get
			{
				return this.Shape == CynoLioMarkShape.Custom;
			}
			set
			{
				this._shape = CynoLioMarkShape.Custom;
			}
		}
		bool ShapeOwner.FlipShape
		{
			get { return this.FlipShape; }
		}
		CynoLioFilling GaugeElementOwner.Filling
		{
			get { return this.Filling; }
		}
		CynoLioGradient GaugeElementOwner.Gradient
		{
			get { return this.Gradient; }
		}

		/// <summary>
		/// Gets or sets a value that represents either the length in degrees of circular scales or the length of linear scales by which ticks are displayed. 
		/// </summary>
		/// <value>
		/// Numeric value that represents the logical distance between the two ends of a gauge's series and can be used in labels, marks or ticks rendering.
		/// </value>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.Length",
		 "Logical value representing the length of each tick mark.")]
		[DefaultValue(14.0)]
		public double Length
		{
			get { return this._length; }
			set
			{
				// Assigning the current value does nothing, and a negative value is silently
				// ignored, so Length stays zero or positive.
				if (this._length != value)
				{
					if (value >= 0)
					{
						this._length = value;
						this.OnPropertyChanged();
					}
				}
			}
		}

		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.Length2",
		 "Specifies the end length of the tick marks (Length is the start length).")]
		[DefaultValue(Double.NaN)]
		public double Length2
		{
			get { return this._length2; }
			set
			{
				// NaN is accepted and means "same as Length". Because NaN never equals NaN,
				// assigning NaN when the value is already NaN still passes the first test and
				// raises the notification.
				if (this._length2 != value)
				{
					if (Double.IsNaN(value) || value >= 0)
					{
						this._length2 = value;
						this.OnPropertyChanged();
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets a fixed angle in degrees the tick marks are rotated. 
		/// </summary>
		/// <value>Positive or negative number within the range from -360 to +360 inclusive. Default value is 0.</value>
		/// <remarks>
		/// Depends on IsRotated-property - if IsRotated is true then the angle is added to the standard rotation.
		/// </remarks>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.ShapeAngle",
		 "Specifies the fixed angle (in degrees) to rotate the tick marks.")]
		[DefaultValue(0.0)]
		public double ShapeAngle
		{
			get { return this._angle; }
			set
			{
				if (this._angle != value)
				{
					// Any number except NaN is accepted, including values outside -360..360;
					// DrawRadial and DrawLinear normalise the angle before using it.
					if (!Double.IsNaN(value))
					{
						this._angle = value;
						this.OnPropertyChanged();
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets orthogonal alignment of the tick marks.
		/// </summary>
		/// <value>
		/// One of <see cref="CynoLioAlignment"/> values.
		/// </value>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.OrthogonalAlignment",
		 "Specifies the orthogonal alignment of the tick marks.")]
		[DefaultValue(CynoLioAlignment.Center)]
		public CynoLioAlignment OrthogonalAlignment
		{
			get { return this._alignment; }
			set
			{
				if (this._alignment != value)
				{
					this._alignment = value;
					this.OnPropertyChanged();
				}
			}
		}

		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.OrthogonalOffset",
		 "Specifies the logical orthogonal offset of the tick marks.")]
		[DefaultValue(0.0)]
		public double OrthogonalOffset
		{
			get { return this._offset; }
			set
			{
				if (this._offset != value)
				{
					// Negative offsets are allowed and move the marks the other way; only NaN is
					// rejected.
					if (!Double.IsNaN(value))
					{
						this._offset = value;
						this.OnPropertyChanged();
					}
				}
			}
		}
		/// <summary>
		/// Indicates whether the tick marks should be rotated depending on their values. 
		/// </summary>
		/// <value>
		/// Logical value. Default value is True.
		/// </value>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.IsRotated",
		 "Indicates whether the tick marks should be rotated depending on their values (for radial Gauges only).")]
		public bool IsRotated
		{
			get
			{
				return this._isRotated;
			}
			set
			{
				if (this._isRotated != value)
				{
					this._isRotated = value;
					this.OnPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Indicates whether to serialize IsRotated property value.
		/// </summary>
		/// <returns>
		/// True if IsRotated != True and the owner is a radial gauge, false otherwise.
		/// </returns>
		protected bool ShouldSerializeIsRotated()
		{
			// A linear gauge never persists IsRotated, which matches the property being hidden
			// there by IsPropertyBrowsable.
			return !IsRotated && (Owner is C1RadialGauge);
		}
		/// <summary>
		/// Resets IsRotated to True on property grid request.
		/// </summary>
		protected void ResetIsRotated()
		{
			IsRotated = true;
		}

		/// <summary>
		/// Indicates whether the shape of a tick mark is inverted.
		/// </summary>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.FlipShape",
		 "Indicates whether the shape of a tick mark is inverted.")]
		[DefaultValue(false)]
		public bool FlipShape
		{
			get { return this._flipShape; }
			set
			{
				if (this._flipShape != value)
				{
					this._flipShape = value;
					this.OnPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets a specific production-ready shape from the set of predefined mark shapes. 
		///If Custom is selected then chooses a shape defined with properties of the custom shape from the <see cref="CustomShape"/> property.
		/// </summary>
		/// <value>One of <see cref="CynoLioMarkShape"/> values.</value>
		/// <remarks>
		/// If Shape has a value not equal CynoLioMarkShape.Custom, the <see cref="CustomShape"/> object is automatically set up with an appropriate commsonName.
		/// </remarks>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.Shape",
		 "Selects a shape from the set of predefined mark shapes.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(CynoLioMarkShape.Rectangle)]
		public CynoLioMarkShape Shape
		{
			get { return this._shape; }
			set
			{
				// Choosing Custom keeps the current shape data and unlocks it for editing, with no
				// change notification here. Any preset rebuilds the custom shape from that preset
				// and then notifies.
				if (this._shape != value)
				{
					this._shape = value;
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
		/// Specifies the logical width of a tick mark.
		/// </summary>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.Width",
		 "Specifies the logical width of a tick mark.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public double Width
		{
			// Width has no backing field: it reads and writes CustomShape.Thickness, so changing
			// the shape or loading a custom shape can change it.
			get { return this.CustomShape.Thickness; }
			set
			{
				this.CustomShape.Thickness = value;
			}
		}
		protected bool ShouldSerializeWidth()
		{
			// A Custom shape never writes width, because its thickness already travels inside the
			// customShape element; 5 is the same default that ResetWidth and the XML reader use.
			return Shape != CynoLioMarkShape.Custom && Width != 5;
		}
		protected void ResetWidth()
		{
			Width = 5.0d;
		}

		/// <summary>
		/// Gets an object containing shape items formed by a set of <see cref="CynoLioCustomShape"/> methods.
		/// </summary>
		/// <remarks>
		/// Contains the current shape description. Also it is applied to the Gauge when <see cref="Shape"/> is set to CynoLioMarkShape.Custom.
		/// </remarks>
		[AttributeCategory("Layout"),
		AttributeDescription("CynoLioMarks.CustomShape",
		 "The custom shape for the tick marks.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(CustomShapeExpandableConverter))]
		public CynoLioCustomShape CustomShape
		{
			get { return this._customShape; }
			set
			{
				// A null value is ignored. Otherwise the marks switch to Custom through the
				// ShapeOwner setter, and the value is copied into the existing custom shape
				// object.
				if (value != null)
				{
					((ShapeOwner)this).IsCustomShape = true;
					this._customShape.Assign(value);
					this.OnPropertyChanged();
				}
			}
		}
		protected bool ShouldSerializeCustomShape()
		{
			// A preset shape is rebuilt from its Shape value on load, so the custom shape is
			// written only when Shape is Custom and GaugeHelper finds something worth saving.
			return this.Shape == CynoLioMarkShape.Custom && GaugeHelper.ShouldSerialize(this._customShape);
		}
		protected void ResetCustomShape()
		{
			this._customShape.CommonShapeName = string.Empty;
		}

		/// <summary>
		/// Gets or sets a Border object containing the properties of the mark border.
		/// </summary>
		/// <value>
		/// <see cref="CynoLioBorder"/> object, which represents the simple border drawn with specific shades of color.
		/// </value>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.Border",
		 "The properties of the tick marks border.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(BorderExpandableConverter))]
		public CynoLioBorder Border
		{
			get { return this._border; }
			set
			{
				// Copies the given border into the owned one, keeping the owner link made in the
				// constructor; null is ignored, as in the Filling, Gradient and CustomImage
				// setters.
				if (value != null)
				{
					this._border.Assign(value);
					this.OnPropertyChanged();
				}
			}
		}
		protected bool ShouldSerializeBorder()
		{
			return GaugeHelper.ShouldSerialize(this._border);
		}
		protected void ResetBorder()
		{
			this._border.CommonBorderName = string.Empty;
		}

		/// <summary>
		/// Gets or sets a Filling object.
		/// </summary>
		/// <value>
		/// A Filling object encapulates properties of an interior region made of a solid color, a gradient or hatching.
		/// </value>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.Filling",
		 "Adjusts the interior filling of tick marks.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(FillingExpandableConverter))]
		public CynoLioFilling Filling
		{
			get { return this._filling; }
			set
			{
				if (value != null)
				{
					this._filling.Assign(value);
					this.OnPropertyChanged();
				}
			}
		}
		protected bool ShouldSerializeFilling()
		{
			return GaugeHelper.ShouldSerialize(this._filling);
		}
		protected void ResetFilling()
		{
			this._filling.CommonFillingName = string.Empty;
		}

		/// <summary>
		/// Gets or sets a Gradient object.
		/// </summary>
		/// <value>
		/// A Gradient object encapulates properties of an color gradient.
		/// </value>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.Gradient",
		 "Encapsulates properties of a color gradient.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(GradientExpandableConverter))]
		public CynoLioGradient Gradient
		{
			get { return this._gradient; }
			set
			{
				if (value != null)
				{
					this._gradient.Assign(value);
					this.OnPropertyChanged();
				}
			}
		}
		protected bool ShouldSerializeGradient()
		{
			return GaugeHelper.ShouldSerialize(this._gradient);
		}
		protected void ResetGradient()
		{
			this._gradient.CommonGradientName = string.Empty;
		}

		/// <summary>
		/// Gets or sets a CustomImage object containing image and optional attributes.
		/// </summary>
		/// <value>
		/// A CustomImage object encapulates properties of an image from specific file. Used as a mark.
		/// </value>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.CustomImage",
		 "The custom image for the tick marks.")]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(CustomImageExpandableConverter))]
		public CynoLioCustomImage CustomImage
		{
			get { return this._customImage; }
			set
			{
				if (value != null)
				{
					this._customImage.CopyFrom(value);
					this.OnPropertyChanged();
				}
			}
		}
		protected bool ShouldSerializeCustomImage()
		{
			return GaugeHelper.ShouldSerialize(this._customImage);
		}
		protected void ResetCustomImage()
		{
			this._customImage.CommonImageName = string.Empty;
		}

		/// <summary>
		/// Get or sets a specific template for ValueImages collection.
		/// <remarks>
		/// During design-time this property value can be selected from the drop-down list.
		///	Use the CynoLioImageMap Editor to manage the list of available image maps.
		/// </remarks>
		/// </summary>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.ImageMapName",
		 "Specifies the name of template for the ValueImages collection.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Editor(typeof(ImageMapNameEditor), typeof(UITypeEditor))]
		public string ImageMapName
		{
			get { return this._imageMapName; }
			set
			{
				// Null is stored as an empty string, so code that tests _imageMapName.Length, such
				// as IsPropertyBrowsable, never meets null.
				if (value == null) value = string.Empty;
				if (this._imageMapName != value)
				{
					this._imageMapName = value;
					this.OnPropertyChanged();
				}
			}
		}
		/// <summary>
		/// Gets or sets a collection of ValueImage items which  assign images to the source owner 
		/// </summary>
		/// <value>
		/// A collection of <see cref="CynoLioValueImage"/> objects. 
		/// </value>
		[AttributeCategory("Appearance"),
		AttributeDescription("CynoLioMarks.ValueImages",
		 "Collection of values with their associated images.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueImageCollection ValueImages
		{
			// Read-only: the designer serializes the collection's content, and the loaders fill or
			// update the same instance.
			get { return this._valueImages; }
		}
		protected bool ShouldSerializeValueImages()
		{
			return this._valueImages.Count > 0;
		}
		#endregion //object model
		#region ** Sys
		internal override double DefaultLocation
		{
			get { return 85.0; }
		}
		#endregion


		/// <summary>
		/// Clipping is set up for the owner before drawing and released by CompleteClipping
		/// afterwards. An owner that is neither radial nor linear gets no marks but still goes
		/// through both clipping calls.
		/// </summary>
		internal override void Draw(Graphics g, bool fShadow)
		{
			GaugeContainer c = this.Owner.GaugeContainer;
			c.ApplyClipOperations(g, this.Owner, null, this.Clippings);

			CynoLioHitRegion disabledRegion = null;
			if (this.Owner is C1RadialGauge)
				this.DrawRadial(g, (CynoLioGeometryRadial)this.Owner.InternalState, fShadow, ref disabledRegion);
			else if (this.Owner is C1LinearGauge)
				this.DrawLinear(g, (CynoLioGeometryLinear)this.Owner.InternalState, fShadow, ref disabledRegion);

			// The hit region gathered while drawing is cut to the current clip before it is
			// registered, so parts of marks that were clipped away cannot be hit.
			if (disabledRegion != null)
			{
				disabledRegion.IntersectMask(g.Clip);
				c.HotSpotList.Add(disabledRegion);
			}

			c.CompleteClipping(g);
		}
		internal override bool RequiresMainPointer()
		{
			// A map is looked up by ImageMapName; when none is found, the marks' own ValueImages
			// are checked for a link to any pointer before deferring to the base rule.
			CommonImageMap imageMap = this.Owner.ImageMaps[this._imageMapName];
			ValueImageCollection imageCollection = (imageMap != null) ? imageMap.ValueImages : this._valueImages;
			if (imageCollection.IsLinkedToAnyPointer())
				return true;
			return base.RequiresMainPointer();
		}
		internal override bool RequiresRange()
		{
			// A value list from the owner's state is needed only for a valid sequence index
			// together with a regular Interval, or with an irregular start or end shown and no
			// IntervalWidth.
			return this.SequenceNo >= 0
				&& (!Double.IsNaN(this.Interval)
				|| ((this.ShowIrregularFrom || this.ShowIrregularTo) && Double.IsNaN(this.IntervalWidth)));
		}
		internal override void DrawShadow()
		{
			// Uses the same condition as RequiresRange and then builds the tick value list with
			// the same helpers as the draw methods, but does no drawing.
			if (this.SequenceNo >= 0)
			{
				bool regular = !Double.IsNaN(this.Interval);
				if (regular || ((this.ShowIrregularFrom || this.ShowIrregularTo) && Double.IsNaN(this.IntervalWidth)))
				{
					double from, to, from2, to2;
					if (!this.HandleMultivalueBinding(out from, out to, out from2, out to2))
						return;

					List<double> vs = Owner.InternalState.GetValues(this.SequenceNo);
					List<double> arr = new List<double>();
					if (regular)
						this.AddWithInterval(vs, arr, from, to, from2, to2);
					else
						this.AddAllExcept(vs, arr, from, to, from2, to2);
				}
			}
		}
		#region ** private
		/// <summary>
		/// Builds the list of tick values for a circular scale, then for each mark works out its
		/// radius, angle, size, image or path, alignment shift and fill color, draws it with a
		/// translate and rotate, and adds its area to the hit region in ds.
		/// </summary>
		private void DrawRadial(Graphics g, CynoLioGeometryRadial gauge, bool fShadow, ref CynoLioHitRegion ds)
		{
			double from, to, from2, to2;
			// When the bound values cannot be resolved into the two ranges, nothing is drawn.
			if (!this.HandleMultivalueBinding(out from, out to, out from2, out to2))
				return;

			// angular position of the scale
			double startAngle = gauge.StartAngle;
			// Angles are in degrees; a negative sweep runs the scale the other way and also flips
			// the sign of the orthogonal offset below.
			double valueSpan = gauge.SweepAngle;

			double scaleR1, scaleR2;
			// scaleR1 and scaleR2 are the radii at the start and end of the range; both are
			// shifted by the same AlignmentOffset.
			this.GetLocation(out scaleR1, out scaleR2, gauge.ScaleFactor);
			scaleR1 += this.AlignmentOffset;
			scaleR2 += this.AlignmentOffset;

			double length = this.Length;
			double length2 = this.Length2;
			// A NaN end length gives every mark the start length, so diffShapes below stays false.
			if (Double.IsNaN(length2)) 
				length2 = length;

			// Both lengths are logical units, turned into drawing units by the gauge's
			// ScaleFactor.
			length *= gauge.ScaleFactor;
			length2 *= gauge.ScaleFactor;

			// Find a list of tickmarks (values)
			List<double> arr = new List<double>();
			// The three branches give regular steps by value Interval, steps by a distance along
			// the arc given by IntervalWidth, or the sequence's values handled by AddAllExcept.
			if (!Double.IsNaN(this.Interval))
				this.AddWithInterval(gauge.GetValues(this.SequenceNo), arr, from, to, from2, to2);
			else if (!Double.IsNaN(this.IntervalWidth))
				this.AddWithIntervalLength
					(arr, from, to, from2, to2, scaleR1, scaleR2, this.IntervalWidth * gauge.ScaleFactor, valueSpan);
			else
				this.AddAllExcept(gauge.GetValues(this.SequenceNo), arr, from, to, from2, to2);

			if (arr.Count == 0) return;

			double w, h;
			CynoLioCustomImage customImage;
			bool imageable;
			int imageIndex = 1;
			CynoLioValueImage vi = null;
			// Uses the named image map's value images when such a map exists, otherwise the marks'
			// own ValueImages, in both cases as a sorted list.
			var images = Owner.ImageMaps[ImageMapName]?.ValueImages.GetSortedItems(this) ?? ValueImages.GetSortedItems(this);
			// The first value image serves every mark up to the second one's value. vi then holds
			// the next threshold and imageIndex its position, which the loop below moves forward.
			if (images.Count > 0)
			{
				vi = images[0];
				customImage = vi.InnerCustomImage;
				imageable = customImage.GetImageSize(gauge.ScaleFactor, out w, out h);
				if (images.Count > 1)
					vi = images[1];
			}
			else
			{
				// Without value images, the CustomImage is used, replaced by a shared common image
				// when its name resolves. A usable image with zero width or height ends drawing at
				// once.
				customImage = CustomImage;
				CommonImage img = Owner.GetCommonImage(customImage.CommonImageName);
				if (img != null)
					customImage = img.CynoLioCustomImage;
				imageable = customImage.GetImageSize(gauge.ScaleFactor, out w, out h);
				if (imageable && (w == 0 || h == 0))
					return;
			}

			int fillingColorIndex = 0;
			int lastArgb = 0;
			CynoLioValueColor vcFill = null;
			CynoLioValueColor vcNxt = null;
			ColorStop stopFill = null;
			ColorStop stopNxt = null;
			double colorScale = 0;
			ValueColorCollection valueColors;
			// Returns the falloff mode and hands back the value color collection used for per-mark
			// colors.
			var colorFalloff = this.GetValueColors(out valueColors);
			List<CynoLioValueColor> vcs = null;
			var valFillType = Filling.BrushType;
			Brush fillingBrush = null;
			Pen pen = null;
			// A shadow pass fills every path with one solid brush in the shadow color and draws no
			// border.
			if (fShadow)
			{
				fillingBrush = new SolidBrush(this.Shadow.ColorInternal);
			}
			else
			{
				// Value colors apply only to solid, gradient and hatch fillings. Without value
				// colors, a non-gradient filling gets one brush here, while a gradient brush is
				// made later from the mark bounds.
				if ((valFillType == CynoLioBrushType.SolidColor)
					|| (valFillType == CynoLioBrushType.Gradient)
					|| (valFillType == CynoLioBrushType.Hatch)
					)
				{
					vcs = valueColors.GetSortedList(this);
				}
				if (vcs != null && vcs.Count > 0)
				{
					// Both the current and the next stop start at the first value color, so marks
					// below its value take its color unblended.
					vcFill = vcs[0];
					vcNxt = vcFill;
					stopFill = new ColorStop(vcFill.InnerColorDefaulted2, 0f);
					stopNxt = stopFill;
				}
				else if (valFillType != CynoLioBrushType.Gradient)
				{
					fillingBrush = Filling.GetBrush(null);
				}
				pen = Border.GetPen(gauge.ScaleFactor);
			}
			GraphicsPath path = null;
			var alignment = Alignment;
			var orientation = OrthogonalAlignment;
			var isRotated = IsRotated;
			// diffShapes: the length changes from mark to mark. third: an alignment other than
			// Center needs a shift. anyVar: those shifts change per mark. anyOrhogVar: radius or
			// length must be interpolated per mark.
			bool diffShapes = length != length2;
			bool third = alignment != CynoLioAlignment.Center || orientation != CynoLioAlignment.Center;
			bool anyVar = diffShapes || (third && isRotated && scaleR1 != scaleR2);
			bool anyOrhogVar = anyVar || scaleR1 != scaleR2;
			// Normalised so the exact tests against 0, 90, 180 and 270 below can match, e.g. an
			// angle given as -90.
			double shapeBaseAngle = GaugeHelper.NormalizeAngle(this.ShapeAngle); // Define fixed angle
			double angle = shapeBaseAngle;
			bool oppositeSign = false;
			double orthOffset = OrthogonalOffset * gauge.ScaleFactor;
			// With a negative sweep the orthogonal offset is negated and oppositeSign swaps the
			// direction of the In and Out shifts, so "in" and "out" keep their meaning.
			if (gauge.SweepAngle < 0)
			{
				orthOffset = -orthOffset;
				oppositeSign = true;
			}
			double orthDist = orthOffset;
			var frame = new ElementBounds();

			double offsetX = 0;
			double offsetY = 0;
			double valueR = scaleR1;
			double shapeHeight = length;
			double centerX = gauge.CenterX;
			double centerY = gauge.CenterY;
			// The shadow is the same mark drawn around a centre moved by the shadow offsets.
			if (fShadow)
			{
				centerX += Shadow.OffsetXInternal;
				centerY += Shadow.OffsetYInternal;
			}

			for (int i = 0; i < arr.Count; i++)
			{
				double pointValue = arr[i];

				//image	
				if (vi != null)
				{
					// Moves forward through sorted images while the value has reached the next
					// threshold. With images at 0 (A), 50 (B) and 80 (C), a mark at 60 moves to B
					// and waits on C, and a mark at 85 takes C and stops advancing.
					if ((imageIndex < images.Count) && (pointValue >= vi.InnerValue))
					{
						do
						{
							imageIndex++;
							customImage = vi.InnerCustomImage;
							if (imageIndex >= images.Count)
								break;
							vi = images[imageIndex];
						} while (pointValue >= vi.InnerValue);
						imageable = customImage.GetImageSize(gauge.ScaleFactor, out w, out h);
					}
					// A zero-size image for this mark skips only this mark.
					if (imageable && (w == 0 || h == 0))
						continue;
				}

				//coords, size, image rotation
				double relativeValue = Owner.GetRelativeValue(pointValue);
				// Maps the value onto the arc: start 135°, sweep 270° and relative value 0.5 give
				// 270°; a rotated mark then turns by 270 + ShapeAngle + 90 degrees.
				double valueAngle = valueSpan * relativeValue + startAngle;
				if (isRotated)
				{
					angle = GaugeHelper.NormalizeAngle(valueAngle + shapeBaseAngle + 90.0);
				}
				// Converted to radians for Math.Cos and Math.Sin; the rotation angle for drawing
				// stays in degrees.
				valueAngle *= Math.PI / 180.0;
				if (anyOrhogVar)
				{
					// Interpolates over the second range: with scaleR1 80, scaleR2 100 and a
					// relative value of 0.25 the radius is 85, and the mark length blends from
					// length to length2 the same way.
					relativeValue = Owner.GetRelativeValue(pointValue, from2, to2);
					valueR = (scaleR2 - scaleR1) * relativeValue + scaleR1;
					shapeHeight = (length2 - length) * relativeValue + length;
				}
				// The frame or path depends only on the mark length, so it is rebuilt for every
				// mark only when lengths vary; otherwise the first mark's frame or path is reused.
				if (diffShapes || i == 0)
				{
					if (imageable)
					{
						// KeepSize takes the image's own size. KeepAspectRatio scales the width to
						// the mark length: a 10×20 image at length 14 gets width 7. Otherwise
						// Width times ScaleFactor is used.
						if (customImage.KeepSize)
						{
							shapeHeight = h;
							frame.Width = w;
						}
						else if (customImage.KeepAspectRatio)
							frame.Width = shapeHeight * w / h;
						else
							frame.Width = Width * gauge.ScaleFactor;
						frame.Height = shapeHeight;

						// The frame is centred on the origin so the later rotation turns the mark
						// about its own centre.
						frame.X = -frame.Width * 0.5;
						frame.Y = -shapeHeight * 0.5;
					}
					else
					{
						path?.Dispose();
						// The previous path is disposed before a new one is made. The frame passed
						// in is then read by the size check, the alignment shifts and the gradient
						// brush.
						path = CustomShape.CreatePath(frame, -shapeHeight * 0.5, shapeHeight, gauge.ScaleFactor);
					}
				}
				if (third)
				{
					if (anyVar || i == 0)
					{
						bool shouldWorry = false;
						if (isRotated)
						{
							// The offset restarts from the configured distance each time, so
							// shifts from earlier marks do not pile up in orthOffset.
							orthOffset = orthDist;
							// At 0 or 180 degrees the mark's width lies along the tangent and its
							// length along the radius, so half the width shifts sideways and half
							// the length shifts radially. A length of 14 gives frame.Y = -7, and
							// Out adds 7 to the radius. At 90 or 270 the axes swap.
							if (shapeBaseAngle == 0 || shapeBaseAngle == 180)
							{
								if (orientation == CynoLioAlignment.Out)
									orthOffset += oppositeSign ? frame.X : -frame.X;
								else if (orientation == CynoLioAlignment.In)
									orthOffset += oppositeSign ? -frame.X : frame.X;
								if (alignment == CynoLioAlignment.Out)
									valueR -= frame.Y;
								else if (alignment == CynoLioAlignment.In)
									valueR += frame.Y;
							}
							else if (shapeBaseAngle == 270 || shapeBaseAngle == 90)
							{
								if (orientation == CynoLioAlignment.Out)
									orthOffset += oppositeSign ? frame.Y : -frame.Y;
								else if (orientation == CynoLioAlignment.In)
									orthOffset += oppositeSign ? -frame.Y : frame.Y;
								if (alignment == CynoLioAlignment.Out)
									valueR -= frame.X;
								else if (alignment == CynoLioAlignment.In)
									valueR += frame.X;
							}
							else shouldWorry = true;
						}
						else shouldWorry = true;

						// For other angles, or unrotated marks, the shift is first found in the
						// unturned frame and then turned by the shape angle. For example, offH 3
						// and offV 0 at 90 degrees become about offH 0 and offV 3.
						if (shouldWorry)
						{
							double offH = 0, offV = 0;
							if (orientation == CynoLioAlignment.Out)
								offH = oppositeSign ? frame.X : -frame.X;
							else if (orientation == CynoLioAlignment.In)
								offH = oppositeSign ? -frame.X : frame.X;
							if (alignment == CynoLioAlignment.Out)
								offV = frame.Y;
							else if (alignment == CynoLioAlignment.In)
								offV = -frame.Y;
							double offR = Math.Sqrt(offH * offH + offV * offV);
							if (shapeBaseAngle != 0 && offR > 0)
							{
								double innerAngle = Math.Asin(offV / offR);
								if (offH < 0) innerAngle = Math.PI - innerAngle;
								innerAngle = (innerAngle * 57.29577951308232 + shapeBaseAngle) * (Math.PI / 180.0);
								offH = Math.Cos(innerAngle) * offR;
								offV = Math.Sin(innerAngle) * offR;
							}
							// A rotated mark takes the shift as sideways offset and radius change.
							// An unrotated mark takes it as a plain screen shift in x and y.
							if (isRotated)
							{
								orthOffset += offH;
								valueR -= offV;
							}
							else
							{
								offsetX = offH;
								offsetY = offV;
							}
						}

					}
				}

				// A mark with no width or height is not drawn and adds nothing to the hit region.
				if (frame.Width > 0 && frame.Height > 0)
				{
					var posR = valueR;
					// The sideways offset keeps the mark at the same perpendicular distance from
					// the radius line: radius 100 and offset 10 give a position radius of about
					// 100.5 and an angle about 5.7 degrees larger.
					if (orthOffset != 0)
					{
						valueAngle += Math.Atan2(orthOffset, valueR);
						posR = Math.Sqrt(valueR * valueR + orthOffset * orthOffset);
					}
					double posX = Math.Cos(valueAngle) * posR + offsetX + centerX;
					double posY = Math.Sin(valueAngle) * posR + offsetY + centerY;
					GraphicsState markState = g.Save();
					g.TranslateTransform((float)posX, (float)posY);
					g.RotateTransform((float)angle);
					if (imageable)
					{
						if (fShadow)
							GaugeHelper.DrawImageShadow(g, customImage, frame, Shadow.OpacityInternal);
						else
						{
							// The transform already places and turns the mark, so the image is
							// drawn into the frame around the origin.
							g.DrawImage(customImage.RenderedImage_, frame.GetRect());
							if (this.IsEnabled())
							{
								// The hit region gets the same translate and rotation as the
								// drawing, so it covers the mark where it appears on the gauge.
								System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
								m.Translate((float)posX, (float)posY);
								m.Rotate((float)angle);
								Region r = new Region(frame.GetRect());
								r.Transform(m);
								m.Dispose();
								// The hit region is created only for the first mark that adds an
								// area; Draw registers it only if it is not null.
								if (ds == null)
									ds = new CynoLioHitRegion(this);
								ds.Add(r);
								r.Dispose();
							}
						}
					}
					else if (fShadow)
					{
						g.FillPath(fillingBrush, path);
					}
					else
					{
						if (vcFill != null)
						{
							// Moves through the sorted colors as the images do. colorScale becomes
							// the reciprocal of the gap to the next stop: stops at 0 and 100 give
							// 0.01, so a mark at 25 blends 0.25 of the way. After the last stop
							// both stops are equal and the scale is 0.
							if (fillingColorIndex < vcs.Count && pointValue >= vcNxt.InnerValue)
							{
								do
								{
									fillingColorIndex++;
									vcFill = vcNxt;
									stopFill = stopNxt;
									if (fillingColorIndex >= vcs.Count)
										break;
									vcNxt = vcs[fillingColorIndex];
									stopNxt = new ColorStop(vcNxt.InnerColorDefaulted2, 0f);
								} while (pointValue >= vcNxt.InnerValue);
								colorScale = vcNxt.InnerValue - vcFill.InnerValue;
								if (colorScale != 0)
									colorScale = 1.0 / colorScale;
							}
							int colorAsInt;
							// With no falloff, or no gap between the stops, the mark takes the
							// current stop's color unblended.
							if (colorFalloff == CynoLioValueColorFalloff.None || colorScale == 0)
								colorAsInt = vcFill.InnerColorDefaulted2.ToArgb();
							else
								colorAsInt = stopFill.Blend((float)((pointValue - vcFill.InnerValue) * colorScale), stopNxt, colorFalloff);

							// Brushes are rebuilt only when the color changes or a gradient must
							// follow a mark size that changes, which saves a brush per mark when
							// neighbouring marks share a color.
							if (colorAsInt != lastArgb || fillingBrush == null || (valFillType == CynoLioBrushType.Gradient && diffShapes))
							{
								fillingBrush?.Dispose();
								fillingBrush = Filling.GetBrush(frame, colorAsInt);
								lastArgb = colorAsInt;
							}
						}
						else if (valFillType == CynoLioBrushType.Gradient)
						{
							// A gradient brush without value colors depends only on the frame, so
							// it is made once or, when lengths vary, for every mark.
							if (diffShapes || i == 0)
							{
								fillingBrush?.Dispose();
								fillingBrush = Filling.GetBrush(frame);
							}
						}
						if (fillingBrush != null)
							g.FillPath(fillingBrush, path);
						if (pen != null)
							g.DrawPath(pen, path);

						//visibility
						if (this.IsEnabled())
						{
							System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
							m.Translate((float)posX, (float)posY);
							m.Rotate((float)angle);
							Region r = new Region(path);
							r.Transform(m);
							m.Dispose();
							if (ds == null)
								ds = new CynoLioHitRegion(this);
							ds.Add(r);
							r.Dispose();
						}
					}
					// Each mark sets its own translate and rotate, so the saved state is restored after
					// every mark. This keeps the transform that the Graphics had before the marks.
					g.Restore(markState);
				}
			}
			// The path, brush and pen are shared by all marks and disposed once, after the loop.
			path?.Dispose();
			fillingBrush?.Dispose();
			pen?.Dispose();
		}
		/// <summary>
		/// Does the same work as DrawRadial for a straight scale: values are placed along the axis,
		/// the start and end locations give the cross position, and the mark rotation is set by the
		/// gauge orientation rather than by the value.
		/// </summary>
		private void DrawLinear(Graphics g, CynoLioGeometryLinear gauge, bool shadow, ref CynoLioHitRegion ds)
		{
			double from, to, from2, to2;
			if (!this.HandleMultivalueBinding(out from, out to, out from2, out to2))
				return;

			// Orthogonal position
			bool upsaidedown = false;
			// The offset is scaled by PixelFactor, negated on a reversed gauge, and added to
			// AxisStart, so tick positions along the axis run from AxisStart over AxisLength.
			double orthOffset = this.OrthogonalOffset * gauge.PixelFactor;
			if (gauge.Reversed)
			{
				orthOffset = -orthOffset;
				upsaidedown = true;
			}
			orthOffset += gauge.AxisStart;
			double orthDist = gauge.AxisLength;

			// Baseline step position
			double sx, ex;
			// sx and ex are the cross positions at the start and end of the range. A mirrored
			// gauge negates the alignment offset, and both positions are moved by the CrossOrigin.
			this.GetLocation(out sx, out ex, gauge.ScaleFactor);

			bool mirrored = false;
			double st = this.AlignmentOffset;
			if(gauge.Mirrored)
			{
				st = -st;
				mirrored = true;
			}			

			sx += gauge.CrossOrigin + st;
			ex += gauge.CrossOrigin + st;

			double length = this.Length;
			double length2 = this.Length2;
			// A NaN end length gives all marks the same length, as in DrawRadial.
			if (Double.IsNaN(length2)) length2 = length;
			length *= gauge.PixelFactor;
			length2 *= gauge.PixelFactor;

			// Find a list of tickmarks (values)
			List<double> valueList = new List<double>();
			// Like the radial case, except that IntervalWidth steps are measured along the axis
			// length rather than along an arc.
			if (!Double.IsNaN(this.Interval))
				this.AddWithInterval(gauge.GetValues(this.SequenceNo), valueList, from, to, from2, to2);
			else if (!Double.IsNaN(this.IntervalWidth))
				this.AddWithLinearIntervalLength
				(valueList, from, to, from2, to2, sx, ex, IntervalWidth * gauge.PixelFactor, orthDist);
			else
				this.AddAllExcept(gauge.GetValues(this.SequenceNo), valueList, from, to, from2, to2);

			if (valueList.Count == 0) return;

			double w, h;
			CynoLioCustomImage customImage;
			bool imageable;
			int imageIndex = 1;
			CynoLioValueImage vi = null;
			// Image selection and zero-size handling follow DrawRadial, with PixelFactor in place
			// of ScaleFactor.
			var images = Owner.ImageMaps[ImageMapName]?.ValueImages.GetSortedItems(this) ?? ValueImages.GetSortedItems(this);
			if (images.Count > 0)
			{
				vi = images[0];
				customImage = vi.InnerCustomImage;
				imageable = customImage.GetImageSize(gauge.PixelFactor, out w, out h);
				if (images.Count > 1)
					vi = images[1];
			}
			else
			{
				customImage = CustomImage;
				CommonImage img = Owner.GetCommonImage(customImage.CommonImageName);
				if (img != null)
					customImage = img.CynoLioCustomImage;
				imageable = customImage.GetImageSize(gauge.PixelFactor, out w, out h);
				if (imageable && (w == 0 || h == 0))
					return;
			}

			int fillingColorIndex = 0;
			int lastArgb = 0;
			CynoLioValueColor vcFill = null;
			CynoLioValueColor vcNxt = null;
			ColorStop stopFill = null;
			ColorStop stopNxt = null;
			List<CynoLioValueColor> valColList = null;
			var valFillType = Filling.BrushType;
			double colorScale = 0;
			ValueColorCollection valueColors;
			var colorFalloff = this.GetValueColors(out valueColors);
			Brush fillingBrush = null;
			Pen pen = null;
			if (shadow)
				fillingBrush = new SolidBrush(this.Shadow.ColorInternal);
			else
			{
				if ((valFillType == CynoLioBrushType.SolidColor)
					|| (valFillType == CynoLioBrushType.Gradient)
					|| (valFillType == CynoLioBrushType.Hatch)
					)
				{
					valColList = valueColors.GetSortedList(this);
				}
				// Color stops and the up-front brush are prepared exactly as in DrawRadial.
				if (valColList != null && valColList.Count > 0)
				{
					vcFill = valColList[0];
					vcNxt = vcFill;
					stopFill = new ColorStop(vcFill.InnerColorDefaulted2, 0f);
					stopNxt = stopFill;
				}
				else if (valFillType != CynoLioBrushType.Gradient)
					fillingBrush = Filling.GetBrush(null);
				pen = Border.GetPen(gauge.PixelFactor);
			}

			GraphicsPath path = null;
			var alignment = Alignment;
			var orientation = OrthogonalAlignment;
			bool diffShapes = length != length2;
			bool third = alignment != CynoLioAlignment.Center || orientation != CynoLioAlignment.Center;
			// Marks need per-mark interpolation when their length varies or when the cross
			// position differs between the start and end of the range.
			bool something = diffShapes || sx != ex;
			var frame = new ElementBounds();
			double shapeAngle = this.ShapeAngle;
			// Turns the marks to suit the orientation: vertical adds 90 degrees, or 270 when
			// mirrored; horizontal adds 180, or nothing when mirrored. ShapeAngle 0 on a plain
			// horizontal gauge gives 180.
			if (gauge.Vertical)
			{
				if (gauge.Mirrored)
				{
					shapeAngle += 270.0;
				}
				else
				{
					shapeAngle += 90.0;
				}
			}
			else
			{
				if (gauge.Mirrored)
				{
					shapeAngle += 0.0;
				}
				else
				{
					shapeAngle += 180.0;
				}
			}
			shapeAngle = GaugeHelper.NormalizeAngle(shapeAngle);
			double offsetX = 0;
			double offsetY = 0;
			double start = sx;
			double shapeHeight = length;
			double shadowOffsetX = 0;
			double shadowOffsetY = 0;
			if (shadow)
			{
				shadowOffsetX = Shadow.OffsetXInternal;
				shadowOffsetY = Shadow.OffsetYInternal;
			}
			for (int i = 0; i < valueList.Count; i++)
			{
				double valV = valueList[i];
				if (vi != null)
				{
					if ((imageIndex < images.Count) && (valV >= vi.InnerValue))
					{
						do
						{
							imageIndex++;
							customImage = vi.InnerCustomImage;
							if (imageIndex >= images.Count)
								break;
							vi = images[imageIndex];
						} while (valV >= vi.InnerValue);
						imageable = customImage.GetImageSize(gauge.PixelFactor, out w, out h);
					}
					if (imageable && (w == 0 || h == 0))
						continue;
				}

				double posOne = Owner.GetRelativeValue(valV);
				// Position along the axis: AxisStart 20, AxisLength 200 and relative value 0.5
				// give 120, plus any orthogonal offset.
				double posTwo = orthDist * posOne + orthOffset;
				if (something)
				{
					// The cross position and length are interpolated over the second range, the
					// same way DrawRadial interpolates the radius.
					posOne = Owner.GetRelativeValue(valV, from2, to2);
					start = (ex - sx) * posOne + sx;
					shapeHeight = (length2 - length) * posOne + length;
				}
				double posX, posY;
				// On a vertical gauge values run along Y and the cross position along X; on a
				// horizontal gauge the roles swap.
				if (gauge.Vertical)
				{
					posY = posTwo;
					posX = start;
				}
				else
				{
					posX = posTwo;
					posY = start;
				}
				if (diffShapes || i == 0)
				{
					if (imageable)
					{
						if (customImage.KeepSize)
						{
							shapeHeight = h;
							frame.Width = w;
						}
						else if (customImage.KeepAspectRatio)
						{
							frame.Width = shapeHeight * w / h;
						}
						else
						{
							frame.Width = Width * gauge.PixelFactor;
						}
						frame.Height = shapeHeight;

						frame.X = -frame.Width * 0.5;
						frame.Y = -shapeHeight * 0.5;
					}
					else
					{
						path?.Dispose();
						path = CustomShape.CreatePath(frame, -shapeHeight * 0.5, shapeHeight, gauge.PixelFactor);
					}
					// Alignment shifts are reset and recomputed only together with the frame, i.e.
					// for the first mark or whenever lengths vary.
					if (third)
					{
						offsetX = 0.0;
						offsetY = 0.0;

						bool shouldWorry = false;
						if (gauge.Vertical)
						{
							// Depending on whether the turned mark lies along or across the axis,
							// half the frame's width or length is used for each shift. Reversed
							// and mirrored gauges flip the sign so In and Out keep their meaning.
							if (shapeAngle == 0 || shapeAngle == 180)
							{
								if (orientation == CynoLioAlignment.Out)
									offsetY = upsaidedown ? frame.Y : -frame.Y;
								else if (orientation == CynoLioAlignment.In)
									offsetY = upsaidedown ? -frame.Y : frame.Y;
								if (alignment == CynoLioAlignment.Out)
									offsetX = mirrored ? frame.X : -frame.X;
								else if (alignment == CynoLioAlignment.In)
									offsetX = mirrored ? -frame.X : frame.X;
							}
							else
							{
								if (orientation == CynoLioAlignment.Out)
									offsetY = upsaidedown ? frame.X : -frame.X;
								else if (orientation == CynoLioAlignment.In)
									offsetY = upsaidedown ? -frame.X : frame.X;
								if (alignment == CynoLioAlignment.Out)
									offsetX = mirrored ? frame.Y : -frame.Y;
								else if (alignment == CynoLioAlignment.In)
									offsetX = mirrored ? -frame.Y : frame.Y;
								if (shapeAngle != 90 && shapeAngle != 270)
								{
									shouldWorry = true;
								}
							}
						}
						else if (shapeAngle == 90 || shapeAngle == 270)
						{
							if (orientation == CynoLioAlignment.Out)
								offsetX = upsaidedown ? frame.Y : -frame.Y;
							else if (orientation == CynoLioAlignment.In)
								offsetX = upsaidedown ? -frame.Y : frame.Y;
							if (alignment == CynoLioAlignment.Out)
								offsetY = mirrored ? frame.X : -frame.X;
							else if (alignment == CynoLioAlignment.In)
								offsetY = mirrored ? -frame.X : frame.X;
						}
						else
						{
							if (orientation == CynoLioAlignment.Out)
								offsetX = upsaidedown ? frame.X : -frame.X;
							else if (orientation == CynoLioAlignment.In)
								offsetX = upsaidedown ? -frame.X : frame.X;
							if (alignment == CynoLioAlignment.Out)
								offsetY = mirrored ? frame.Y : -frame.Y;
							else if (alignment == CynoLioAlignment.In)
								offsetY = mirrored ? -frame.Y : frame.Y;
							if (shapeAngle != 0 && shapeAngle != 180)
							{
								shouldWorry = true;
							}
						}

						// For angles off the 90-degree grid the shift vector is turned by the
						// user's ShapeAngle, not by the orientation-adjusted shapeAngle, using the
						// same Asin construction as DrawRadial.
						if (shouldWorry)
						{
							double offR = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
							if (offR > 0)
							{
								posOne = Math.Asin(offsetY / offR);
								if (offsetX < 0) posOne = Math.PI - posOne;
								posOne = (posOne * 57.29577951308232 + ShapeAngle) * (Math.PI / 180.0);
								offsetX = Math.Cos(posOne) * offR;
								offsetY = Math.Sin(posOne) * offR;
							}
						}
					}
				}
				if (frame.Width > 0 && frame.Height > 0)
				{
					// Final mark centre: axis and cross position plus the alignment shift and, in
					// a shadow pass, the shadow offset.
					float x = (float)(shadowOffsetX + posX + offsetX);
					float y = (float)(shadowOffsetY + posY + offsetY);
					GraphicsState markState = g.Save();
					g.TranslateTransform(x, y);
					g.RotateTransform((float)shapeAngle);
					if (imageable)
					{
						if (shadow)
						{
							GaugeHelper.DrawImageShadow(g, customImage, frame, Shadow.OpacityInternal);
						}
						else
						{
							g.DrawImage(customImage.RenderedImage_, frame.GetRect());
							if (this.IsEnabled())
							{
								System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
								m.Translate(x, y);
								m.Rotate((float)shapeAngle);
								Region r = new Region(frame.GetRect());
								r.Transform(m);
								m.Dispose();
								if (ds == null)
									ds = new CynoLioHitRegion(this);
								ds.Add(r);
								r.Dispose();
							}
						}
					}
					else if (shadow)
					{
						g.FillPath(fillingBrush, path);
					}
					else
					{
						if (vcFill != null)
						{
							if (fillingColorIndex < valColList.Count && valV >= vcNxt.InnerValue)
							{
								do
								{
									fillingColorIndex++;
									vcFill = vcNxt;
									stopFill = stopNxt;
									if (fillingColorIndex >= valColList.Count)
										break;
									vcNxt = valColList[fillingColorIndex];
									stopNxt = new ColorStop(vcNxt.InnerColorDefaulted2, 0f);
								} while (valV >= vcNxt.InnerValue);
								colorScale = vcNxt.InnerValue - vcFill.InnerValue;
								if (colorScale != 0)
									colorScale = 1.0 / colorScale;
							}
							int colorAsInt;
							if (colorFalloff == CynoLioValueColorFalloff.None || colorScale == 0)
								colorAsInt = vcFill.InnerColorDefaulted2.ToArgb();
							else
								colorAsInt = stopFill.Blend((float)((valV - vcFill.InnerValue) * colorScale), stopNxt, colorFalloff);

							if (colorAsInt != lastArgb
								|| fillingBrush == null
								|| (valFillType == CynoLioBrushType.Gradient && diffShapes)
								)
							{
								fillingBrush?.Dispose();
								fillingBrush = Filling.GetBrush(frame, colorAsInt);
								lastArgb = colorAsInt;
							}
						}
						else if (valFillType == CynoLioBrushType.Gradient)
						{
							if (diffShapes || i == 0)
							{
								fillingBrush?.Dispose();
								fillingBrush = Filling.GetBrush(frame);
							}
						}
						if (fillingBrush != null)
							g.FillPath(fillingBrush, path);
						if (pen != null)
							g.DrawPath(pen, path);

						//visibility
						if (this.IsEnabled())
						{
							System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
							m.Translate(x, y);
							m.Rotate((float)shapeAngle);
							Region r = new Region(path);
							r.Transform(m);
							m.Dispose();
							if (ds == null)
								ds = new CynoLioHitRegion(this);
							ds.Add(r);
							r.Dispose();
						}
					}
					g.Restore(markState);
				}
			}
			// Shared drawing objects are released once after all marks are drawn.
			path?.Dispose();
			pen?.Dispose();
			fillingBrush?.Dispose();
		}
		#endregion ** private
	}
}
