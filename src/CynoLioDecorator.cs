using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Base class for the elements that decorate the gauge.
	/// </summary>
	public abstract class CynoLioDecorator : ICloneable, IDisposable, ICustomTypeDescriptor, IGaugeElement, IGaugeElementOwner, IPainter
	{
		CynoLioBase _owner;
		long _viewTag;

		string _name = string.Empty, _colorMapName = string.Empty;
		double _location;
		bool _visible = true, _hitTestable = true;
		CynoLioAlignment _alignment = CynoLioAlignment.Center;
		int _alignmentOffset;
		CynoLioValueColorFalloff _valueColorFalloff = CynoLioValueColorFalloff.Linear;

		ClippingCollection _clippings;
		CynoLioShadow _shadow;
		ValueColorCollection _valueColors;

		/// <summary>
		/// Constructs a new instance of the CynoLioDecorator class.
		/// </summary>
		public CynoLioDecorator()
		{
			// A fresh view tag per instance keeps decorators apart in view XML; loading or setting
			// ViewTag can later replace it.
			_viewTag = GaugeHelper.NewViewTag();
			_location = DefaultLocation;
			// The clippings, shadow and value colours are created once here and never replaced, so
			// their getters never return null and later copies go into these objects.
			_clippings = new ClippingCollection(this);
			_shadow = new CynoLioShadow((IGaugeElementOwner)this, false);
			_valueColors = new ValueColorCollection(this);
		}

		/// <summary>
		/// Element name used both to find this decorator in a document on Load and to open its
		/// element on Save.
		/// </summary>
		internal abstract string GetSchemaPath();
		/// <summary>
		/// Creates an empty instance of the concrete type; Clone fills it through AssignNonUnique.
		/// </summary>
		internal abstract CynoLioDecorator CtorCreateDecorator();
		/// <summary>
		/// Default used by the constructor, by Reset and ShouldSerialize of Location, and as the
		/// fallback when the "location" attribute is absent.
		/// </summary>
		internal abstract double DefaultLocation { get; }

		internal virtual void Dispose()
		{
		}

		#region ** serialization

		/// <summary>
		/// Loads settings of this CynoLioDecorator from the specified document.
		/// </summary>
		/// <param name="doc">An XmlDocument instance loaded with the settings to read.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Load(XmlDocument doc)
		{
			// find specified node
			XmlNode node = doc.SelectSingleNode(GetSchemaPath());
			// A document without this decorator's node leaves every setting unchanged rather than
			// resetting it.
			if (node != null)
				Load(node);
		}

		/// <summary>
		/// Loads settings of this CynoLioDecorator from the specified XML node.
		/// </summary>
		/// <param name="node"></param>
		internal void Load(XmlNode node)
		{
			// Params go first so that scalar settings such as ColorMapName are in place before the
			// shadow, clippings and value colours are rebuilt.
			LoadDecoratorParams(node);
			LoadDecoratorState(node);
		}

		/// <summary>
		/// Loads decorator params from XML.
		/// </summary>
		/// <param name="node"></param>
		internal virtual void LoadDecoratorParams(XmlNode node)
		{
			// read members
			Name = C1.Framework.XmlUtil.Read(node, "name", string.Empty);
			// ViewTag is read from the node, so a loaded decorator takes the saved identity in
			// place of the one made by the constructor.
			ViewTag = GaugeHelper.ReadViewTag(node);
			Visible = C1.Framework.XmlUtil.Read(node, "visible", true);
			HitTestable = C1.Framework.XmlUtil.Read(node, "hitTestable", true);
			Location = C1.Framework.XmlUtil.Read(node, "location", DefaultLocation);
			string align = C1.Framework.XmlUtil.Read(node, "alignment", string.Empty);
			// A missing attribute means Center, the value Save leaves out; an unknown name makes
			// Enum.Parse throw and stops the load.
			if (align.Length > 0)
				Alignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), align);
			else
				Alignment = CynoLioAlignment.Center;
			AlignmentOffset = C1.Framework.XmlUtil.Read(node, "alignmentOffset", 0);
			ColorMapName = C1.Framework.XmlUtil.Read(node, "colorMapName", string.Empty);
			// The local is reused for the falloff name; an empty value means Linear, which Save
			// never writes.
			align = C1.Framework.XmlUtil.Read(node, "valueColorFalloff", string.Empty);
			if (align.Length > 0)
				ValueColorFalloff = (CynoLioValueColorFalloff)Enum.Parse(typeof(CynoLioValueColorFalloff), align);
			else
				ValueColorFalloff = CynoLioValueColorFalloff.Linear;
		}

		/// <summary>
		/// Loads decorator state from XML.
		/// </summary>
		/// <param name="node"></param>
		internal virtual void LoadDecoratorState(XmlNode node)
		{
			// load shadow
			Shadow.Read(C1.Framework.XmlUtil.GetSubNode(node, "shadow"));
			// load decorator's clippings
			Clippings.Clear();
			// Clippings was cleared just before, so loading replaces the collection instead of
			// adding to it.
			foreach (XmlNode node2 in node.SelectNodes("clippings/clipping"))
			{
				CynoLioClipping clipping = new CynoLioClipping();
				// Each item is added before it is loaded, so it already belongs to the collection
				// while its own settings are read.
				Clippings.Add(clipping);
				clipping.Load(node2);
			}
			// load decorator's color values
			ValueColors.Clear();
			foreach (XmlNode node2 in node.SelectNodes("valueColors/valueColor"))
			{
				CynoLioValueColor valueColor = new CynoLioValueColor();
				ValueColors.Add(valueColor);
				valueColor.Read(node2);
			}
		}

		/// <summary>
		/// Saves settings of this CynoLioDecorator to the specified XmlWriter.
		/// </summary>
		/// <param name="writer">Where to save the settings.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(XmlWriter writer)
		{
			// The element name matches the path Load(XmlDocument) selects, so a saved decorator
			// can be found again.
			writer.WriteStartElement(GetSchemaPath());
			SaveDecoratorParams(writer);
			SaveDecoratorState(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Saves decorator parameters to XML.
		/// </summary>
		/// <param name="writer"></param>
		internal virtual void SaveDecoratorParams(XmlWriter writer)
		{
			C1.Framework.XmlUtil.Write(writer, "name", Name, string.Empty);
			GaugeHelper.WriteViewTag(writer, ViewTag);
			C1.Framework.XmlUtil.Write(writer, "visible", Visible, true);
			C1.Framework.XmlUtil.Write(writer, "hitTestable", HitTestable, true);
			C1.Framework.XmlUtil.Write(writer, "location", Location, DefaultLocation);
			// Only non-default enum values are written; the loaders treat a missing attribute as
			// Center or Linear, which keeps the round trip exact.
			if (Alignment != CynoLioAlignment.Center)
				writer.WriteAttributeString("alignment", Alignment.ToString());
			C1.Framework.XmlUtil.Write(writer, "alignmentOffset", AlignmentOffset, 0);
			C1.Framework.XmlUtil.Write(writer, "colorMapName", ColorMapName, string.Empty);
			if (ValueColorFalloff != CynoLioValueColorFalloff.Linear)
				writer.WriteAttributeString("valueColorFalloff", ValueColorFalloff.ToString());
		}

		/// <summary>
		/// Saves decorator state to XML.
		/// </summary>
		/// <param name="writer"></param>
		internal virtual void SaveDecoratorState(XmlWriter writer)
		{
			// save shadow
			if (ShouldSerializeShadow())
				Shadow.Write(writer, "shadow");
			// save clippings
			if (ShouldSerializeClippings())
			{
				// The wrapper element is written only when there are items, matching the
				// "clippings/clipping" path the loaders select.
				writer.WriteStartElement("clippings");
				foreach (CynoLioClipping clipping in Clippings)
					clipping.Save(writer);
				writer.WriteEndElement();
			}
			// save color values
			if (ShouldSerializeValueColors())
			{
				writer.WriteStartElement("valueColors");
				foreach (CynoLioValueColor valueColor in ValueColors)
					valueColor.Write(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Loads the decorator view.
		/// </summary>
		/// <param name="node"></param>
		internal void LoadView(XmlNode node)
		{
			// The view variant carries layout and appearance only; Name and HitTestable are not
			// read here.
			LoadDecoratorViewParams(node);
			LoadDecoratorViewState(node);
		}

		/// <summary>
		/// Loads decorator view params from XML.
		/// </summary>
		/// <param name="node"></param>
		internal virtual void LoadDecoratorViewParams(XmlNode node)
		{
			// read members
			Visible = C1.Framework.XmlUtil.Read(node, "visible", true);
			Location = C1.Framework.XmlUtil.Read(node, "location", DefaultLocation);
			string align = C1.Framework.XmlUtil.Read(node, "alignment", string.Empty);
			if (align.Length > 0)
				Alignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), align);
			else
				Alignment = CynoLioAlignment.Center;
			AlignmentOffset = C1.Framework.XmlUtil.Read(node, "alignmentOffset", 0);
			ColorMapName = C1.Framework.XmlUtil.Read(node, "colorMapName", string.Empty);
			align = C1.Framework.XmlUtil.Read(node, "valueColorFalloff", string.Empty);
			if (align.Length > 0)
				ValueColorFalloff = (CynoLioValueColorFalloff)Enum.Parse(typeof(CynoLioValueColorFalloff), align);
			else
				ValueColorFalloff = CynoLioValueColorFalloff.Linear;
		}

		/// <summary>
		/// Loads decorator view state from XML.
		/// </summary>
		/// <param name="node"></param>
		internal virtual void LoadDecoratorViewState(XmlNode node)
		{
			// load shadow
			Shadow.Read(C1.Framework.XmlUtil.GetSubNode(node, "shadow"));
			// load decorator's clippings
			Clippings.Clear();
			// Clippings are rebuilt entirely from the view, unlike value colours, which are
			// matched to existing items.
			foreach (XmlNode node2 in node.SelectNodes("clippings/clipping"))
			{
				CynoLioClipping clipping = new CynoLioClipping();
				Clippings.Add(clipping);
				clipping.Load(node2);
			}
			// load decorator's color values
			foreach (XmlNode node2 in node.SelectNodes("valueColors/valueColorView"))
			{
				// Value colours are matched by view tag rather than by position, so existing items
				// keep their identity; a tag with no matching item is skipped.
				long tag = GaugeHelper.ReadViewTag(node2);
				CynoLioValueColor valueColor = ValueColors.FindByViewTag(tag);
				if (valueColor != null)
					valueColor.ReadView(node2);
			}
		}

		/// <summary>
		/// Saves the decorator view.
		/// </summary>
		/// <param name="writer"></param>
		internal void SaveView(XmlWriter writer)
		{
			// Uses a fixed element name instead of GetSchemaPath, so view output is not found by
			// Load(XmlDocument).
			writer.WriteStartElement("decoratorView");
			SaveDecoratorViewParams(writer);
			SaveDecoratorViewState(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Saves decorator view params to XML.
		/// </summary>
		/// <param name="writer"></param>
		internal virtual void SaveDecoratorViewParams(XmlWriter writer)
		{
			GaugeHelper.WriteViewTag(writer, ViewTag);
			C1.Framework.XmlUtil.Write(writer, "visible", Visible, true);
			C1.Framework.XmlUtil.Write(writer, "location", Location, DefaultLocation);
			if (Alignment != CynoLioAlignment.Center)
				writer.WriteAttributeString("alignment", Alignment.ToString());
			C1.Framework.XmlUtil.Write(writer, "alignmentOffset", AlignmentOffset, 0);
			C1.Framework.XmlUtil.Write(writer, "colorMapName", ColorMapName, string.Empty);
			if (ValueColorFalloff != CynoLioValueColorFalloff.Linear)
				writer.WriteAttributeString("valueColorFalloff", ValueColorFalloff.ToString());
		}

		/// <summary>
		/// Saves decorator view state to XML.
		/// </summary>
		/// <param name="writer"></param>
		internal virtual void SaveDecoratorViewState(XmlWriter writer)
		{
			// save shadow
			if (ShouldSerializeShadow())
				Shadow.Write(writer, "shadow");
			// save clippings
			if (ShouldSerializeClippings())
			{
				writer.WriteStartElement("clippings");
				foreach (CynoLioClipping clipping in Clippings)
					clipping.Save(writer);
				writer.WriteEndElement();
			}
			// save color values
			if (ShouldSerializeValueColors())
			{
				writer.WriteStartElement("valueColors");
				// Writes view records that LoadDecoratorViewState reads back under
				// "valueColors/valueColorView" and matches by view tag.
				foreach (CynoLioValueColor valueColor in ValueColors)
					valueColor.WriteView(writer);
				writer.WriteEndElement();
			}
		}

		#endregion

		#region ** ICloneable impl

		object ICloneable.Clone()
		{
			// The new instance has its own view tag and is not given an owner, so the clone stays
			// apart from the source until it is added to a gauge.
			CynoLioDecorator clone = CtorCreateDecorator();
			// Name and ViewTag are not copied, since they identify a single decorator.
			clone.AssignNonUnique(this);
			return clone;
		}

		internal virtual void AssignNonUnique(CynoLioDecorator c)
		{
			_visible = c._visible;
			_hitTestable = c._hitTestable;
			_location = c._location;
			_alignment = c._alignment;
			_alignmentOffset = c._alignmentOffset;
			_colorMapName = c._colorMapName;
			_valueColorFalloff = c._valueColorFalloff;

			// The shadow is copied into the clone's own instance, so the two decorators never
			// share one shadow object.
			_shadow.Clone(c._shadow);

			// Items are cloned one by one so that edits to the clone leave the source collections
			// untouched.
			foreach (CynoLioClipping c0 in c._clippings)
				_clippings.Add((CynoLioClipping)((ICloneable)c0).Clone());

			foreach (CynoLioValueColor v0 in c._valueColors)
				_valueColors.Add((CynoLioValueColor)((ICloneable)v0).Clone());
		}

		#endregion

		#region ** IDisposable impl

		void IDisposable.Dispose()
		{
			Dispose();
		}

		#endregion

		#region ** ICustomTypeDescriptor impl

		// return attributes for component
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		// return class name
		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		// return component name
		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		// return component type converter
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		// return default event
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		// return default property
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		// return type editor for the requested editor base type
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		// return component events
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		// return all component events
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		// return component properties
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// Properties are filtered only when the request asks for browsable properties, which
			// is the call the property grid makes; other callers see every property.
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);

			// process browsable
			int n = attributes.Length;
			for (int i = 0; i < n; i++)
			{
				BrowsableAttribute bss = attributes[i] as BrowsableAttribute;
				if (bss != null && bss.Browsable)
				{
					props = FilterProperties(props);
					break;
				}
			}

			return props;
		}

		// keep only the properties that should be shown
		private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection props)
		{
			ArrayList list = new ArrayList(props.Count);
			foreach (PropertyDescriptor pd in props)
			{
				if (IsPropertyBrowsable(pd.Name))
					list.Add(pd);
			}
			PropertyDescriptor[] result = new PropertyDescriptor[list.Count];
			list.CopyTo(result, 0);
			return new PropertyDescriptorCollection(result);
		}

		// value colors are taken from the color map when one is specified
		internal virtual bool IsPropertyBrowsable(string propertyName)
		{
			// When a colour map is named, the map supplies the falloff and value colours (see
			// GetValueColors), so the designer hides the decorator's own ones.
			if (_colorMapName.Length > 0)
			{
				if (propertyName == "ValueColorFalloff" || propertyName == "ValueColors")
					return false;
			}
			return true;
		}

		// request for component properties without attributes returns all properties
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return TypeDescriptor.GetProperties(this, true);
		}

		// return owner
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		#endregion

		#region ** IGaugeElement impl

		bool IGaugeElement.IsEnabled()
		{
			return IsEnabled();
		}

		IGaugeHelper IGaugeElement.GetOwner()
		{
			return _owner;
		}

		#endregion

		#region ** IGaugeElementOwner impl

		CynoLioBase IGaugeElementOwner.Gauge
		{
			get { return _owner; }
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer
		{
			get
			{
				if (_owner == null)
					return null;
				return ((IGaugeElementOwner)_owner).GaugeContainer;
			}
		}

		void IGaugeElementOwner.Invalidate(bool flag)
		{
			OnPropertyChanged();
		}

		#endregion

		#region ** IPainter impl

		void IPainter.Paint(Graphics g, bool doShadow)
		{
			// A shadow pass is drawn only when the shadow has depth; otherwise the shadow hook is
			// called instead of drawing the element again.
			if (!doShadow || _shadow.OpacityInternal > 0)
				Draw(g, doShadow);
			else
				DrawShadow();
		}

		bool IPainter.IsLoopingType()
		{
			return _shadow.UpdateValues();
		}

		#endregion

		#region ** public

		/// <summary>
		/// Gets a reference to the owning CynoLioBase.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CynoLioBase Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Specifies whether the CynoLioDecorator is hit-testable.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.HitTestable", "Indicates whether the decorator can be hit-tested.")]
		[DefaultValue(true)]
		public bool HitTestable
		{
			get { return _hitTestable; }
			set
			{
				if (_hitTestable != value)
				{
					_hitTestable = value;
					// A container is told only when one exists, since hit testing depends on it
					// (see IsEnabled).
					if (_owner != null && _owner.HasGaugeContainer)
					{
						var container = _owner.GaugeContainer;
						if (container != null)
							container.OnElementChanged(_owner, this, false);
					}
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name assigned to the CynoLioDecorator.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Name", "Name associated with the decorator.")]
		[DefaultValue("")]
		public string Name
		{
			get { return _name; }
			set
			{
				// Null becomes empty so ToString and the XML writer can rely on a non-null name.
				if (value == null)
					value = string.Empty;
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets an integer value for giving the decorator a unique identity.
		/// Note that the values must be unique, if one exists.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public long ViewTag
		{
			get { return _viewTag; }
			set { _viewTag = value; }
		}

		/// <summary>
		/// Gets or sets the location of the decorator.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Layout")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Location", "Logical value representing the start location of the decorator.")]
		public double Location
		{
			get { return _location; }
			set
			{
				// NaN is ignored, so Location never holds NaN through this setter.
				if (_location != value && !double.IsNaN(value))
				{
					_location = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Location property should be serialized at design time.
		/// </summary>
		/// <returns><b>true</b> if the Location property should be persisted, <b>false</b> if it should not.</returns>
		protected bool ShouldSerializeLocation()
		{
			return (Location != DefaultLocation);
		}

		/// <summary>
		/// Used by the designer to reset the Location property to its default value.
		/// </summary>
		protected void ResetLocation()
		{
			Location = DefaultLocation;
		}

		/// <summary>
		/// Gets or sets alignment of the CynoLioDecorator - Start, Center or End.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Layout")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Alignment", "Alignment of the decorator.")]
		[DefaultValue(CynoLioAlignment.Center)]
		public CynoLioAlignment Alignment
		{
			get { return _alignment; }
			set
			{
				if (_alignment != value)
				{
					_alignment = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Indicates the alignment offset of the CynoLioDecorator.
		/// </summary>
		/// <remarks>
		/// The property sets the offset in pixels from the start, center or end location of the decorator (set by <see cref="Alignment"/>) depending
		/// on the direction set for the given decorator. For example, a <see cref="CynoLioLabel"/> has <see cref="CynoLioLabel.Direction"/> equal to Outward
		/// so the value of this property represents the offset in pixels from the START of the label and in the outward direction. If you want to drag the
		/// label in the opposite direction you need to set a negative value for the AlignmentOffset.
		/// </remarks>
		[C1.Win.CynoLio.Localization.C1Category("Layout")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.AlignmentOffset", "Specifies the alignment offset of the decorator (in pixels).")]
		[DefaultValue(0)]
		public int AlignmentOffset
		{
			get { return _alignmentOffset; }
			set
			{
				if (_alignmentOffset != value)
				{
					_alignmentOffset = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets the collection of shapes that form a clipping region.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Appearance")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Clippings", "Collection of shapes that form the clipping region.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClippingCollection Clippings
		{
			get { return _clippings; }
		}

		/// <summary>
		/// Determines whether the clippings collection contains any items.
		/// </summary>
		protected bool ShouldSerializeClippings()
		{
			return _clippings.Count > 0;
		}

		/// <summary>
		/// Gets a reference to the CynoLioShadow object that defines the shadow cast by this decorator.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Appearance")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Shadow", "Encapsulates properties of the decorator shadow.")]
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
					// The value is copied into the existing shadow, which is never replaced; a
					// null value is ignored.
					_shadow.Clone(value);
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Shadow property should be serialized at design time.
		/// </summary>
		/// <returns><b>true</b> if the Shadow property should be persisted, <b>false</b> if it should not.</returns>
		protected bool ShouldSerializeShadow()
		{
			return GaugeHelper.ShouldSerialize(_shadow);
		}

		/// <summary>
		/// Used by the designer to reset the Shadow property to its default value.
		/// </summary>
		protected void ResetShadow()
		{
			// Only the common shadow name is cleared; the other shadow settings stay as they are.
			_shadow.CommonShadowName = string.Empty;
		}

		/// <summary>
		/// Gets or sets the name of Color Map which then can be used by individual pointers, labels, rings and ranges.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Appearance")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.ColorMapName", "Specifies the name of template for the ValueColors collection.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Editor(typeof(Design.ColorMapNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ColorMapName
		{
			get { return _colorMapName; }
			set
			{
				// Null becomes empty, since empty means no colour map in IsPropertyBrowsable and
				// GetValueColors.
				if (value == null)
					value = string.Empty;
				if (_colorMapName != value)
				{
					_colorMapName = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or set the blending mode for Value Colours.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Appearance")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.ValueColorFalloff", "Specifies the blending mode for value colors.")]
		[DefaultValue(CynoLioValueColorFalloff.Linear)]
		public CynoLioValueColorFalloff ValueColorFalloff
		{
			get { return _valueColorFalloff; }
			set
			{
				if (_valueColorFalloff != value)
				{
					_valueColorFalloff = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets the collection that allows different values on the decorator scale to have different colors.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Appearance")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.ValueColors", "Collection of values with their associated colors.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueColorCollection ValueColors
		{
			get { return _valueColors; }
		}

		/// <summary>
		/// Determines whether the value color collection contains any items.
		/// </summary>
		protected bool ShouldSerializeValueColors()
		{
			return _valueColors.Count > 0;
		}

		/// <summary>
		/// Specifies whether the CynoLioDecorator is visible.
		/// </summary>
		[C1.Win.CynoLio.Localization.C1Category("Behavior")]
		[C1.Win.CynoLio.Localization.C1Description("CynoLioDecorator.Visible", "Indicates whether the decorator is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					// Changing visibility repaints the owner directly, because OnPropertyChanged
					// skips repainting once the decorator is hidden.
					if (_owner != null)
					{
						if (_owner.HasGaugeContainer)
						{
							var container = _owner.GaugeContainer;
							if (container != null)
								container.OnElementChanged(_owner, this, false);
						}
						_owner.Invalidate(true);
					}
				}
			}
		}

		#endregion

		#region ** miscellaneous

		/// <summary>
		/// Fills the common fonts list.
		/// </summary>
		/// <param name="list"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillCommonFontNames(IList list)
		{
			// The list is always cleared, so a decorator with no owner returns an empty list.
			list.Clear();
			if (_owner != null)
			{
				_owner.CommonFonts._GetNames(list);
				var container = _owner.GaugeContainer;
				if (container != null)
					container.CommonFonts._GetNames(list);
			}
		}

		/// <summary>
		/// Fills the color maps list.
		/// </summary>
		/// <param name="list"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillColorMapNames(IList list)
		{
			list.Clear();
			if (_owner != null)
				_owner.ColorMaps._GetNames(list);
		}

		/// <summary>
		/// Fills the image maps list.
		/// </summary>
		/// <param name="list"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillImageMapNames(IList list)
		{
			list.Clear();
			if (_owner != null)
				_owner.ImageMaps._GetNames(list);
		}

		/// <summary>
		/// Indicates whether the decorator uses the main Pointer of the first CynoLioBase.
		/// </summary>
		/// <returns></returns>
		internal virtual bool RequiresMainPointer()
		{
			// Expects an owner; the named colour map, if found, takes the place of the decorator's
			// own value colours.
			var colorMap = _owner.ColorMaps[_colorMapName];
			var valueColors = colorMap != null ? colorMap.ValueColors : _valueColors ;
			return valueColors.IsPointerDirty();
		}

		/// <summary>
		/// Indicates whether the decorator uses non-main pointers of the first CynoLioBase.
		/// </summary>
		/// <returns></returns>
		internal virtual bool RequiresPointers()
		{
			return false;
		}

		/// <summary>
		/// Indicates whether the decorator uses first gauge range of the first CynoLioBase.
		/// </summary>
		/// <returns></returns>
		internal virtual bool RequiresRange()
		{
			return false;
		}

		internal abstract void Draw(Graphics g, bool doShadow);

		internal virtual void DrawShadow()
		{
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string name = GetType().ToString();
			// Keeps only the short type name, after the last dot.
			name = name.Substring(name.LastIndexOf('.') + 1);
			string thisname = Name;
			string gaugename = _owner != null ? _owner.Name : string.Empty;
			if (gaugename.Length > 0)
			{
				// The index is looked up only when the owner has a name.
				int index = _owner.Decorators.IndexOf(this);
				if (thisname.Length > 0)
					name = string.Format("{0} [{1}, {2}.Decorators({3})]", name, thisname, gaugename, index);
				else
					name = string.Format("{0} [{1}.Decorators({2})]", name, gaugename, index);
			}
			else if (thisname.Length > 0)
				name = string.Format("{0} [{1}]", name, thisname);

			return name;
		}

		internal bool IsEnabled()
		{
			// Hit testing needs hit-testability, an owner and a gauge container all at once.
			return _hitTestable && _owner != null && _owner.HasGaugeContainer;
		}

		/// <summary>
		/// Adds the value to the list unless a close value is already there.
		/// </summary>
		internal bool AddUniqueValue(List<double> values, double value)
		{
			// Values are compared with the owner's epsilon; on a logarithmic scale the comparison
			// is made on ln(value) and the log value is what gets stored.
			double epsilon = _owner.ValueEpsilon;
			if (_owner.IsLogarithmic)
			{
				// Zero and negative values have no logarithm and are rejected.
				if (value <= 0)
					return false;
				value = Math.Log(value);
			}
			for (int i = 0; i < values.Count; i++)
			{
				// Example: with epsilon 0.001, adding 5.0005 to a list holding 5.0 returns false.
				if (Math.Abs(values[i] - value) <= epsilon)
					return false;
			}
			values.Add(value);
			return true;
		}

		/// <summary>
		/// Gets the value colors in effect, either from the color map or from the decorator.
		/// </summary>
		internal CynoLioValueColorFalloff GetValueColors(out ValueColorCollection valueColors)
		{
			// The colour map wins over the decorator's own value colours and falloff whenever the
			// name resolves; this expects an owner.
			CommonColorMap colorMap = _owner.ColorMaps[ColorMapName];
			if (colorMap != null)
			{
				valueColors = colorMap.ValueColors;
				return colorMap.ValueColorFalloff;
			}
			valueColors = ValueColors;
			return ValueColorFalloff;
		}

		internal void SetOwner(CynoLioBase owner)
		{
			_owner = owner;
		}

		internal void OnPropertyChanged()
		{
			// Hidden or unowned decorators cause no repaint.
			if (_owner != null && _visible)
				_owner.Invalidate(true);
		}

		#endregion
	}
}
