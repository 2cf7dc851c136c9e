using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.ComponentModel;
using System.Globalization;

using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a gauge pointer.
	/// </summary>
	public class CynoLioPointer : ICloneable, IDisposable, ICustomTypeDescriptor, IGaugeElement, ShapeOwner,
		IGaugeElementOwner, GaugeElementOwner, IPainter
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioPointer"/> class.
		/// </summary>
		public CynoLioPointer()
		{
			// Each new pointer receives its own view tag. Loading may overwrite it for pointers
			// that are not the main pointer.
			_viewTag = GaugeHelper.NewViewTag();
			_border = new CynoLioBorder( ( IGaugeElementOwner )this );
			_clippings = new ClippingCollection( this );
			_filling = new CynoLioFilling( ( GaugeElementOwner )this );
			_gradient = new CynoLioGradient( ( GaugeElementOwner )this );
			_customImage = new CynoLioCustomImage( ( IGaugeElementOwner )this );
			_customShape = new CynoLioCustomShape( ( ShapeOwner )this );
			// The custom shape is seeded from the default shape so Width has storage before any
			// shape is chosen.
			_customShape.InitFromPointerShape( _shape );
			_shadow = new CynoLioShadow( ( IGaugeElementOwner )this, false );
			// Leaves Length and Offset as NaN until EndInit, so their defaults can depend on
			// whether the owner is radial.
			Clear();
		}

		internal CynoLioPointer( CynoLioBase gauge ) : this()
		{
			_owner = gauge;
			// Running EndInit here means a pointer built for a gauge starts with its
			// owner-specific defaults and an initial angle.
			EndInit();
		}
		#endregion Constructor

		internal void ClearPointer()
		{
			_customImage.Dispose_();
		}

		#region Serialization

		/// <summary>
		/// Loads properties of this pointer from the specified XML document.
		/// </summary>
		/// <param name="doc">The XML document.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Load( XmlDocument doc )
		{
			XmlNode node = doc.SelectSingleNode( "pointer" );
			if ( node != null )
				DoLoad( node );
		}

		internal void DoLoad( XmlNode node )
		{
			// Clear runs first so that missing offset, length and width attributes fall back to
			// the owner-dependent defaults in EndInit.
			Clear();
			DoReadNode( node );
			DoReadSubNodes( node );
			// Without an owner, defaults stay NaN until ChangeOwner calls EndInit.
			if ( _owner != null )
				EndInit();
		}

		private void DoReadNode( XmlNode node )
		{
			Name = XmlUtil.Read( node, "name", string.Empty );
			// The main pointer's tag is kept rather than read from the file.
			if ( !IsMainPointer )
				ViewTag = GaugeHelper.ReadViewTag( node );
			Visible = XmlUtil.Read( node, "visible", true );
			HitTestable = XmlUtil.Read( node, "hitTestable", true );
			// Value is assigned before ValueFactor and ValueOffset, so the setter's timing update
			// uses the scaling that was in effect before loading. The setters that follow force
			// the timing update again.
			Value = XmlUtil.Read( node, "value", 0.0 );
			ValueFactor = XmlUtil.Read( node, "valueFactor", 1.0 );
			ValueOffset = XmlUtil.Read( node, "valueOffset", 0.0 );
			SweepTime = XmlUtil.Read( node, "sweepTime", 0.0 );

			XmlAttribute attr = node.Attributes[ "offset" ];
			if ( attr != null )
				Offset = double.Parse( attr.Value, CultureInfo.InvariantCulture );

			attr = node.Attributes[ "length" ];
			if ( attr != null )
				Length = double.Parse( attr.Value, CultureInfo.InvariantCulture );
			// Offset2 and Length2 are always assigned, falling back to NaN, so a reload clears any
			// tapering left from earlier settings.
			Offset2 = XmlUtil.Read( node, "offset2", double.NaN );
			Length2 = XmlUtil.Read( node, "length2", double.NaN );

			string val = XmlUtil.Read( node, "alignment", string.Empty );
			if ( val.Length > 0 )
				Alignment = ( CynoLioAlignment )Enum.Parse( typeof( CynoLioAlignment ), val );
			else
				Alignment = CynoLioAlignment.Out;
			ShapeAngle = XmlUtil.Read( node, "shapeAngle", 0.0 );
			OrthogonalOffset = XmlUtil.Read( node, "orthogonalOffset", 0.0 );
			FlipShape = XmlUtil.Read( node, "flipShape", false );

			// Shape is read before Width because setting a non-custom shape resets the custom
			// shape geometry, which would discard an earlier width.
			val = XmlUtil.Read( node, "shape", string.Empty );
			if ( val.Length > 0 )
				Shape = ( CynoLioPointerShape )Enum.Parse( typeof( CynoLioPointerShape ), val );
			else
				Shape = CynoLioPointerShape.Thumb;
			attr = node.Attributes[ "width" ];
			if ( attr != null )
				Width = double.Parse( attr.Value, CultureInfo.InvariantCulture );
		}

		private void DoReadSubNodes( XmlNode node )
		{
			// The custom shape element is only read when Shape is Custom, matching
			// ShouldSerializeCustomShape on save.
			if ( Shape == CynoLioPointerShape.Custom )
				CustomShape.ReadXml( XmlUtil.GetSubNode( node, "customShape" ) );
			Border.Read( XmlUtil.GetSubNode( node, "border" ) );
			Filling.Read( XmlUtil.GetSubNode( node, "filling" ) );
			Gradient.Read( XmlUtil.GetSubNode( node, "gradient" ) );
			CustomImage.ReadXml( XmlUtil.GetSubNode( node, "customImage" ) );
			Shadow.Read( XmlUtil.GetSubNode( node, "shadow" ) );

			Clippings.Clear();
			XmlNodeList nl = node.SelectNodes( "clippings/clipping" );
			foreach ( XmlNode n in nl )
			{
				CynoLioClipping cp = new CynoLioClipping();
				// The clipping is added to the collection before it loads its data.
				Clippings.Add( cp );
				cp.Load( n );
			}
		}

		/// <summary>
		/// Saves properties of this pointer to the specified XML writer.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Save( XmlWriter writer )
		{
			writer.WriteStartElement( "pointer" );
			DoWriteNode( writer );
			DoWriteSubNodes( writer );
			writer.WriteEndElement();
		}

		private void DoWriteNode( XmlWriter writer )
		{
			XmlUtil.Write( writer, "name", Name, string.Empty );
			if ( !IsMainPointer )
				GaugeHelper.WriteViewTag( writer, ViewTag );
			XmlUtil.Write( writer, "visible", Visible, true );
			XmlUtil.Write( writer, "hitTestable", HitTestable, true );
			XmlUtil.Write( writer, "value", Value, 0.0 );
			XmlUtil.Write( writer, "valueFactor", ValueFactor, 1.0 );
			XmlUtil.Write( writer, "valueOffset", ValueOffset, 0.0 );
			XmlUtil.Write( writer, "sweepTime", SweepTime, 0.0 );

			if ( ShouldSerializeOffset() )
				writer.WriteAttributeString( "offset", Offset.ToString( CultureInfo.InvariantCulture ) );
			XmlUtil.Write( writer, "offset2", Offset2, double.NaN );
			if ( ShouldSerializeLength() )
				writer.WriteAttributeString( "length", Length.ToString( CultureInfo.InvariantCulture ) );
			XmlUtil.Write( writer, "length2", Length2, double.NaN );
			if ( Alignment != CynoLioAlignment.Out )
				writer.WriteAttributeString( "alignment", Alignment.ToString() );
			XmlUtil.Write( writer, "shapeAngle", ShapeAngle, 0.0 );
			XmlUtil.Write( writer, "orthogonalOffset", OrthogonalOffset, 0.0 );
			XmlUtil.Write( writer, "flipShape", FlipShape, false );

			if ( Shape != CynoLioPointerShape.Thumb )
				writer.WriteAttributeString( "shape", Shape.ToString() );
			if ( ShouldSerializeWidth() )
				writer.WriteAttributeString( "width", Width.ToString( CultureInfo.InvariantCulture ) );
		}

		private void DoWriteSubNodes( XmlWriter writer )
		{
			if ( ShouldSerializeCustomShape() )
				_customShape.WriteXml( writer, "customShape" );
			if ( ShouldSerializeBorder() )
				Border.Write( writer, "border" );
			if ( ShouldSerializeFilling() )
				Filling.Write( writer, "filling" );
			if ( ShouldSerializeGradient() )
				Gradient.Write( writer, "gradient" );
			if ( ShouldSerializeCustomImage() )
				CustomImage.WriteXml( writer, "customImage" );
			if ( ShouldSerializeShadow() )
				Shadow.Write( writer, "shadow" );
			if ( ShouldSerializeClippings() )
			{
				writer.WriteStartElement( "clippings" );
				foreach ( CynoLioClipping clipping in Clippings )
					clipping.Save( writer );
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Same as DoLoad, but for the pointerView format, which carries no name, value, scaling or
		/// hit-test settings.
		/// </summary>
		internal void DoLoad2( XmlNode node )
		{
			Clear();
			DoReadNode2( node );
			DoReadSubNodes2( node );
			if ( _owner != null )
				EndInit();
		}

		private void DoReadNode2( XmlNode node )
		{
			Visible = XmlUtil.Read( node, "visible", true );
			SweepTime = XmlUtil.Read( node, "sweepTime", 0.0 );

			XmlAttribute attr = node.Attributes[ "offset" ];
			if ( attr != null )
				Offset = double.Parse( attr.Value, CultureInfo.InvariantCulture );

			attr = node.Attributes[ "length" ];
			if ( attr != null )
				Length = double.Parse( attr.Value, CultureInfo.InvariantCulture );
			Offset2 = XmlUtil.Read( node, "offset2", double.NaN );
			Length2 = XmlUtil.Read( node, "length2", double.NaN );

			string val = XmlUtil.Read( node, "alignment", string.Empty );
			if ( val.Length > 0 )
				Alignment = ( CynoLioAlignment )Enum.Parse( typeof( CynoLioAlignment ), val );
			else
				Alignment = CynoLioAlignment.Out;
			ShapeAngle = XmlUtil.Read( node, "shapeAngle", 0.0 );
			OrthogonalOffset = XmlUtil.Read( node, "orthogonalOffset", 0.0 );
			FlipShape = XmlUtil.Read( node, "flipShape", false );

			val = XmlUtil.Read( node, "shape", string.Empty );
			if ( val.Length > 0 )
				Shape = ( CynoLioPointerShape )Enum.Parse( typeof( CynoLioPointerShape ), val );
			else
				Shape = CynoLioPointerShape.Thumb;
			attr = node.Attributes[ "width" ];
			if ( attr != null )
				Width = double.Parse( attr.Value, CultureInfo.InvariantCulture );
		}

		private void DoReadSubNodes2( XmlNode node )
		{
			if ( Shape == CynoLioPointerShape.Custom )
				CustomShape.ReadXml( XmlUtil.GetSubNode( node, "customShape" ) );
			Border.Read( XmlUtil.GetSubNode( node, "border" ) );
			Filling.Read( XmlUtil.GetSubNode( node, "filling" ) );
			Gradient.Read( XmlUtil.GetSubNode( node, "gradient" ) );
			CustomImage.ReadXml( XmlUtil.GetSubNode( node, "customImage" ) );
			Shadow.Read( XmlUtil.GetSubNode( node, "shadow" ) );

			Clippings.Clear();
			XmlNodeList nl = node.SelectNodes( "clippings/clipping" );
			foreach ( XmlNode n in nl )
			{
				CynoLioClipping cp = new CynoLioClipping();
				Clippings.Add( cp );
				cp.Load( n );
			}
		}

		/// <summary>
		/// Saves this pointer into the specified XML writer.
		/// </summary>
		/// <param name="writer">The XmlWriter instance.</param>
		internal void DoSave2( XmlWriter writer )
		{
			// The view format omits identity and value fields, so loading it with DoLoad2 keeps
			// the pointer's current Value and scaling.
			writer.WriteStartElement( "pointerView" );
			DoWriteNode2( writer );
			DoWriteSubNodes2( writer );
			writer.WriteEndElement();
		}

		private void DoWriteNode2( XmlWriter writer )
		{
			if ( !IsMainPointer )
				GaugeHelper.WriteViewTag( writer, ViewTag );
			XmlUtil.Write( writer, "visible", Visible, true );
			XmlUtil.Write( writer, "sweepTime", SweepTime, 0.0 );

			if ( ShouldSerializeOffset() )
				writer.WriteAttributeString( "offset", Offset.ToString( CultureInfo.InvariantCulture ) );
			XmlUtil.Write( writer, "offset2", Offset2, double.NaN );
			if ( ShouldSerializeLength() )
				writer.WriteAttributeString( "length", Length.ToString( CultureInfo.InvariantCulture ) );
			XmlUtil.Write( writer, "length2", Length2, double.NaN );
			if ( Alignment != CynoLioAlignment.Out )
				writer.WriteAttributeString( "alignment", Alignment.ToString() );
			XmlUtil.Write( writer, "shapeAngle", ShapeAngle, 0.0 );
			XmlUtil.Write( writer, "orthogonalOffset", OrthogonalOffset, 0.0 );
			XmlUtil.Write( writer, "flipShape", FlipShape, false );

			if ( Shape != CynoLioPointerShape.Thumb )
				writer.WriteAttributeString( "shape", Shape.ToString() );
			if ( ShouldSerializeWidth() )
				writer.WriteAttributeString( "width", Width.ToString( CultureInfo.InvariantCulture ) );
		}

		private void DoWriteSubNodes2( XmlWriter writer )
		{
			if ( ShouldSerializeCustomShape() )
				_customShape.WriteXml( writer, "customShape" );
			if ( ShouldSerializeBorder() )
				Border.Write( writer, "border" );
			if ( ShouldSerializeFilling() )
				Filling.Write( writer, "filling" );
			if ( ShouldSerializeGradient() )
				Gradient.Write( writer, "gradient" );
			if ( ShouldSerializeCustomImage() )
				CustomImage.WriteXml( writer, "customImage" );
			if ( ShouldSerializeShadow() )
				Shadow.Write( writer, "shadow" );
			if ( ShouldSerializeClippings() )
			{
				writer.WriteStartElement( "clippings" );
				foreach ( CynoLioClipping clipping in Clippings )
					clipping.Save( writer );
				writer.WriteEndElement();
			}
		}
		#endregion Serialization

		#region ICloneable interface implementation

		object ICloneable.Clone()
		{
			CynoLioPointer result = new CynoLioPointer();
			result.DoCopyFrom( this );
			return result;
		}

		/// <summary>
		/// Owner, name and view tag are left alone, so a clone is detached and keeps its own tag.
		/// Clippings are appended rather than replaced.
		/// </summary>
		internal void DoCopyFrom( CynoLioPointer source )
		{
			_visible = source._visible;
			_hitTestable = source._hitTestable;
			_value = source._value;
			_valueFactor = source._valueFactor;
			_valueOffset = source._valueOffset;
			_sweepTime = source._sweepTime;

			_offset = source._offset;
			_offset2 = source._offset2;
			_length = source._length;
			_length2 = source._length2;
			_alignment = source._alignment;
			_shapeAngle = source._shapeAngle;
			_orthogonalOffset = source._orthogonalOffset;
			_flipShape = source._flipShape;

			_shape = source._shape;
			// Shape is copied as a field, bypassing the setter, so the custom shape is copied
			// straight afterward without SetCommonShape overwriting it.
			_customShape.Assign( source._customShape );
			_border.Assign( source._border );
			_filling.Assign( source._filling );
			_gradient.Assign( source._gradient );
			_customImage.CopyFrom( source._customImage );
			_shadow.Clone( source._shadow );

			foreach ( CynoLioClipping clipping in source._clippings )
				_clippings.Add( ( CynoLioClipping )( ( ICloneable )clipping ).Clone() );
		}
		#endregion ICloneable interface implementation

		#region IDisposable interface implementation

		void IDisposable.Dispose()
		{
			ClearPointer();
		}
		#endregion IDisposable interface implementation

		#region ICustomTypeDescriptor interface implementation
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes( this, true );
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName( this, true );
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty( this, true );
		}

		object ICustomTypeDescriptor.GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents( Attribute[] attributes )
		{
			return TypeDescriptor.GetEvents( this, attributes, true );
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( Attribute[] attributes )
		{
			PropertyDescriptorCollection baseResult = TypeDescriptor.GetProperties( this, attributes, true );
			// Name is hidden in the property grid for the main pointer, and only when the grid
			// asks for browsable properties.
			if ( this.IsMainPointer )
			{
				for ( int i = 0; i < attributes.Length; i++ )
				{
					BrowsableAttribute browsableAttribute = attributes[ i ] as BrowsableAttribute;
					if ( browsableAttribute != null && browsableAttribute.Browsable )
					{
						baseResult = EditableProperties( baseResult );
						break;
					}
				}
			}
			return baseResult;
		}

		private PropertyDescriptorCollection EditableProperties( PropertyDescriptorCollection basePDs )
		{
			ArrayList result = new ArrayList( basePDs.Count );
			foreach ( PropertyDescriptor pd in basePDs )
				if ( pd.Name != "Name" )
					result.Add( pd );
			PropertyDescriptor[] pds = new PropertyDescriptor[ result.Count ];
			result.CopyTo( pds, 0 );
			return new PropertyDescriptorCollection( pds );
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return TypeDescriptor.GetProperties( this, true );
		}

		object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}
		#endregion ICustomTypeDescriptor interface implementation

		#region IGaugeElement interface implementation

		bool IGaugeElement.IsEnabled()
		{
			return this.GetHitTestable();
		}

		IGaugeHelper IGaugeElement.GetOwner()
		{
			return _owner;
		}
		#endregion IGaugeElement interface implementation

		#region ShapeOwner interface implementation

		bool ShapeOwner.IsCustomShape
		{
			get
			{
				return Shape == CynoLioPointerShape.Custom;
			}
			// Any assignment, true or false, switches the shape to Custom without invalidation and
			// without clearing the custom shape.
			set
			{
				_shape = CynoLioPointerShape.Custom;
			}
		}

		bool ShapeOwner.FlipShape
		{
			get
			{
				return this.FlipShape;
			}
		}
		#endregion ShapeOwner interface implementation

		#region GaugeElementOwner interface implementation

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
		#endregion GaugeElementOwner interface implementation

		#region IGaugeElementOwner interface implementation

		CynoLioBase IGaugeElementOwner.Gauge
		{
			get
			{
				return _owner;
			}
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer
		{
			get
			{
				if ( _owner == null )
					return null;
				return ( ( IGaugeElementOwner )_owner ).GaugeContainer;
			}
		}

		void IGaugeElementOwner.Invalidate( bool immediately )
		{
			Invalidate();
		}
		#endregion IGaugeElementOwner interface implementation

		#region IPainter interface implementation

		void IPainter.Paint( Graphics g, bool fillingPassOnly )
		{
			// The filling-only pass draws only when the shadow is blurred; the other pass always
			// draws. Both require an owner.
			if ( !fillingPassOnly || _shadow.OpacityInternal > 0 )
				_owner.DrawPointer( g, this, fillingPassOnly );
		}

		bool IPainter.IsLoopingType()
		{
			return _shadow.UpdateValues();
		}
		#endregion IPainter interface implementation

		#region Properties

		/// <summary>
		/// Gets the owner of this pointer.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public CynoLioBase Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets a value indicating whether this pointer is the main pointer.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsMainPointer
		{
			get { return _owner != null && _owner.Pointer == this; }
		}

		/// <summary>
		/// Indicates whether the pointer can be hit-tested.
		/// </summary>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.HitTestable", "Indicates whether the pointer can be hit-tested." )]
		[DefaultValue( true )]
		public bool HitTestable
		{
			get { return _hitTestable; }
			set
			{
				if ( _hitTestable != value )
				{
					_hitTestable = value;
					if ( _owner != null && _owner.IsHitTestable )
					{
						GaugeContainer gaugeContainer = _owner.GaugeContainer;
						if ( gaugeContainer != null )
							gaugeContainer.OnElementChanged( _owner, this, false );
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Gauge pointer name.
		/// </summary>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.Name", "Name associated with the Gauge pointer." )]
		[DefaultValue( "" )]
		public string Name
		{
			get { return _name; }
			set
			{
				if ( value == null )
					value = string.Empty;
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets the integer that this specific view and the main pointer get attached to.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		public long ViewTag
		{
			get { return _viewTag; }
			set { _viewTag = value; }
		}

		/// <summary>
		/// Indicates whether the ViewTag property should be persisted.
		/// </summary>
		protected bool ShouldSerializeViewTag()
		{
			return !IsMainPointer;
		}

		/// <summary>
		/// Gets the scaled value of the pointer.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public double ScaledValue
		{
			get
			{
				return _value * _valueFactor + _valueOffset;
			}
		}

		/// <summary>
		/// Gets or sets the current value of this pointer.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The value specified here is transformed to the gauge's scale using the <see cref="ValueFactor"/> and
		/// <see cref="ValueOffset"/> properties.
		/// </para>
		/// </remarks>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.Value", "Current value of the Gauge pointer." )]
		[RefreshProperties( RefreshProperties.Repaint )]
		[DefaultValue( 0.0 )]
		public double Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Copied to a local so that an owner change on another thread cannot make it null
				// between the check and its use.
				CynoLioBase owner = _owner;
				if ( owner == null )
					_value = value;
				else
				{
					ISynchronizeInvoke invoke = null;
					try
					{
						if ( owner.GaugeContainer != null )
							invoke = owner.GaugeContainer.GaugeHost as ISynchronizeInvoke;
					}
					catch { }
					if ( invoke == null || !invoke.InvokeRequired )
						DoSetValue( value );
					else
						invoke.BeginInvoke( new DoSetValueDelegate( DoSetValue ), new object[] { value } );
				}
			}
		}

		delegate void DoSetValueDelegate( double value );

		private void DoSetValue( double value )
		{
			CynoLioBase owner = _owner;
			// An owner that has been disposed ignores the assignment. Equals is used so that
			// assigning NaN over NaN counts as no change and raises no event.
			if ( owner != null && !owner.IsDisposed && !_value.Equals( value ) )
			{
				_value = value;
				// The animated sweep is skipped when there is no container or when in design mode,
				// so the pointer jumps straight to the new value.
				UpdateTimings( owner.GaugeContainer == null
					||  owner.GaugeContainer.IsDesignMode );
				owner.Invalidate( false );
				owner.OnValueChanged( this );
				if ( this.IsMainPointer )
					owner.OnMainValueChanged();
			}
		}

		/// <summary>
		/// Gets or sets the value multiplier to coerce the source scale of the value to the Gauge's scale.
		/// </summary>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.ValueFactor", "The value multiplier to coerce the source scale of the value to the Gauge's scale." )]
		[DefaultValue( 1.0d )]
		public double ValueFactor
		{
			get { return _valueFactor; }
			set
			{
				// NaN is rejected because it would make ScaledValue NaN for every value. A factor
				// of zero is accepted, but value mapping and snapping then return NaN or do
				// nothing.
				if ( _valueFactor != value && !double.IsNaN( value ) )
				{
					_valueFactor = value;
					if ( _owner != null )
					{
						UpdateTimings( true );
						_owner.Invalidate( false );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value offset to coerce the source scale of the value to the Gauge's scale.
		/// </summary>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.ValueOffset", "The value offset to coerce the source scale of the value to the Gauge's scale." )]
		[DefaultValue( 0.0d )]
		public double ValueOffset
		{
			get { return _valueOffset; }
			set
			{
				if ( _valueOffset != value && !double.IsNaN( value ) )
				{
					_valueOffset = value;
					if ( _owner != null )
					{
						UpdateTimings( true );
						_owner.Invalidate( false );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the time amount (in seconds) that is taken to move the pointer from <see cref="CynoLioBase.Minimum"/> 
		/// to <see cref="CynoLioBase.Maximum"/>.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Using this property you cannot setup a custom sweep speed
		/// but you can simply set a sweep time so that the pointer
		/// will smoothly slide to its new position on value change.
		/// </para>
		/// </remarks>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.SweepTime", "Time amount (in seconds) that is taken to move the pointer from Minimum to Maximum." )]
		[DefaultValue( 0.0d )]
		public double SweepTime
		{
			get { return _sweepTime; }
			set
			{
				// Negative sweep times are ignored. Zero means the pointer jumps straight to each
				// new value.
				if ( _sweepTime != value && value >= 0 )
				{
					_sweepTime = value;
					if ( _owner != null )
						UpdateTimings( true );
				}
			}
		}

		/// <summary>
		/// Gets or sets the logical offset of the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Offset", "Specifies the logical offset of the pointer." )]
		public double Offset
		{
			get { return _offset; }
			set
			{
				if ( _offset != value && !double.IsNaN( value ) )
				{
					_offset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Offset property should be persisted.
		/// </summary>
		protected bool ShouldSerializeOffset()
		{
			return Offset != OFFSET;
		}

		/// <summary>
		/// Resets the Offset property to its default value.
		/// </summary>
		protected void ResetOffset()
		{
			Offset = OFFSET;
		}

		/// <summary>
		/// Gets or sets the end offset of the pointer (<see cref="Offset"/> is the start offset).
		/// </summary>
		/// <value>Offset is measured in logical units of this GaugeBase.</value>
		/// <remarks>
		/// <para>
		/// Set this property to NaN to disable linear tapering.
		/// </para>
		/// </remarks>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Offset2", "Specifies the end offset of the pointer (Offset is the start offset)." )]
		[DefaultValue( double.NaN )]
		public double Offset2
		{
			get { return _offset2; }
			set
			{
				if ( _offset2 != value )
				{
					_offset2 = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the logical length of the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Length", "Specifies the logical length of the pointer." )]
		public double Length
		{
			get { return _length; }
			set
			{
				// Negative lengths are rejected. NaN is also rejected, because every comparison
				// with NaN is false.
				if ( _length != value && value >= 0 )
				{
					_length = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Length property should be persisted.
		/// </summary>
		protected bool ShouldSerializeLength()
		{
			return Length != LENGTH;
		}

		/// <summary>
		/// Resets the Length property to its default value.
		/// </summary>
		protected void ResetLength()
		{
			Length = LENGTH;
		}

		/// <summary>
		/// Gets or sets the end length of the pointer (<see cref="Length"/> is the start length).
		/// </summary>
		/// <value>Length is measured in logical units of this GaugeBase.</value>
		/// <remarks>
		/// <para>
		/// Set this property to NaN to disable linear tapering by length for this pointer.
		/// </para>
		/// </remarks>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Length2", "Specifies the end length of the pointer (Length is the start length)." )]
		[DefaultValue( double.NaN )]
		public double Length2
		{
			get { return _length2; }
			set
			{
				if ( _length2 != value )
				{
					if ( double.IsNaN( value ) || value >= 0 )
					{
						_length2 = value;
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="CynoLioAlignment"/> value defining the alignment
		/// of the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Alignment", "Alignment of the pointer." )]
		[DefaultValue( CynoLioAlignment.Out )]
		public CynoLioAlignment Alignment
		{
			get { return _alignment; }
			set
			{
				if ( _alignment != value )
				{
					_alignment = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle (in degrees) for the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.ShapeAngle", "Specifies the fixed angle (in degrees) to rotate this pointer." )]
		[DefaultValue( 0d )]
		public double ShapeAngle
		{
			get { return _shapeAngle; }
			set
			{
				if ( _shapeAngle != value && !double.IsNaN( value ) )
				{
					_shapeAngle = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the logical orthogonal offset of the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.OrthogonalOffset", "Specifies the logical orthogonal offset of the pointer." )]
		[DefaultValue( 0d )]
		public double OrthogonalOffset
		{
			get { return _orthogonalOffset; }
			set
			{
				if ( _orthogonalOffset != value && !double.IsNaN( value ) )
				{
					_orthogonalOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape of the pointer is inverted.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.FlipShape", "Indicates whether the shape of the pointer is inverted." )]
		[DefaultValue( false )]
		public bool FlipShape
		{
			get { return _flipShape; }
			set
			{
				if ( _flipShape != value )
				{
					_flipShape = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the shape of the pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Shape", "Selects a shape from the set of predefined pointer shapes." )]
		[RefreshProperties( RefreshProperties.Repaint )]
		[DefaultValue( CynoLioPointerShape.Thumb )]
		public CynoLioPointerShape Shape
		{
			get { return _shape; }
			set
			{
				if ( _shape != value )
				{
					_shape = value;
					// Switching to Custom clears the shape geometry, and no invalidation happens
					// until it is set. Any other shape replaces the geometry with the common
					// shape.
					if ( value == CynoLioPointerShape.Custom )
						CustomShape.UnlockValues();
					else
					{
						CustomShape.InitFromPointerShape( value );
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the logical width of the pointer.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Setting a value into this property changes the width of <see cref="CustomShape"/>.
		/// </para>
		/// </remarks>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.Width", "Specifies the logical width of the pointer." )]
		[RefreshProperties( RefreshProperties.Repaint )]
		public double Width
		{
			get
			{
				// Width is stored in the custom shape, so changing Shape can replace it.
				return CustomShape.Thickness;
			}
			set
			{
				if ( value >= 0 )
				{
					// Marks the width as explicit so EndInit does not reset it to the default of
					// 9. The setter does not invalidate.
					_widthSet = true;
					CustomShape.Thickness = value;
				}
			}
		}

		/// <summary>
		/// Indicates whether the Width property should be persisted.
		/// </summary>
		protected bool ShouldSerializeWidth()
		{
			// The width of a custom shape is saved as part of customShape, so it is not written
			// separately.
			return Shape != CynoLioPointerShape.Custom && Width != 9;
		}

		/// <summary>
		/// Resets the Width property to its default value.
		/// </summary>
		protected void ResetWidth()
		{
			Width = 9;
		}

		/// <summary>
		/// Gets the custom shape of this pointer.
		/// </summary>
		[C1Category( "Layout" )]
		[C1Description( "CynoLioPointer.CustomShape", "The custom shape of the pointer." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( CustomShapeExpandableConverter ) )]
		public CynoLioCustomShape CustomShape
		{
			get { return _customShape; }
			set
			{
				if ( value != null )
				{
					( ( ShapeOwner )this ).IsCustomShape = true;
					_customShape.Assign( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the CustomShape property should be persisted.
		/// </summary>
		protected bool ShouldSerializeCustomShape()
		{
			return Shape == CynoLioPointerShape.Custom && GaugeHelper.ShouldSerialize( _customShape );
		}

		/// <summary>
		/// Resets the CustomShape property to its default value.
		/// </summary>
		protected void ResetCustomShape()
		{
			_customShape.CommonShapeName = string.Empty;
		}

		/// <summary>
		/// Gets the border of this pointer.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.Border", "The properties of the pointer border." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( BorderExpandableConverter ) )]
		public CynoLioBorder Border
		{
			get { return _border; }
			set
			{
				if ( value != null )
				{
					_border.Assign( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Border property should be persisted.
		/// </summary>
		protected bool ShouldSerializeBorder()
		{
			return GaugeHelper.ShouldSerialize( _border );
		}

		/// <summary>
		/// Resets the Border property to its default value.
		/// </summary>
		protected void ResetBorder()
		{
			_border.CommonBorderName = string.Empty;
		}

		/// <summary>
		/// Gets the collection of shapes that form the clipping region.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.Clippings", "Collection of shapes that form the clipping region." )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		public ClippingCollection Clippings
		{
			get { return _clippings; }
		}

		/// <summary>
		/// Indicates whether the Clippings property should be persisted.
		/// </summary>
		protected bool ShouldSerializeClippings()
		{
			return _clippings.Count > 0;
		}

		/// <summary>
		/// Gets the interior filling of the pointer.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.Filling", "Adjusts the interior filling of the pointer." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( FillingExpandableConverter ) )]
		public CynoLioFilling Filling
		{
			get { return _filling; }
			set
			{
				if ( value != null )
				{
					_filling.Assign( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Filling property should be persisted.
		/// </summary>
		protected bool ShouldSerializeFilling()
		{
			return GaugeHelper.ShouldSerialize( _filling );
		}

		/// <summary>
		/// Resets the Filling property to its default value.
		/// </summary>
		protected void ResetFilling()
		{
			_filling.CommonFillingName = string.Empty;
		}

		/// <summary>
		/// Gets the gradient of the pointer.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.Gradient", "Encapsulates properties of a color gradient." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( GradientExpandableConverter ) )]
		public CynoLioGradient Gradient
		{
			get { return _gradient; }
			set
			{
				if ( value != null )
				{
					_gradient.Assign( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Gradient property should be persisted.
		/// </summary>
		protected bool ShouldSerializeGradient()
		{
			return GaugeHelper.ShouldSerialize( _gradient );
		}

		/// <summary>
		/// Resets the Gradient property to its default value.
		/// </summary>
		protected void ResetGradient()
		{
			_gradient.CommonGradientName = string.Empty;
		}

		/// <summary>
		/// Gets the custom image which is used to draw this pointer.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.CustomImage", "The custom image used to draw the pointer." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( CustomImageExpandableConverter ) )]
		public CynoLioCustomImage CustomImage
		{
			get { return _customImage; }
			set
			{
				if ( value != null )
				{
					_customImage.CopyFrom( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the CustomImage property should be persisted.
		/// </summary>
		protected bool ShouldSerializeCustomImage()
		{
			return GaugeHelper.ShouldSerialize( _customImage );
		}

		/// <summary>
		/// Resets the CustomImage property to its default value.
		/// </summary>
		protected void ResetCustomImage()
		{
			_customImage.CommonImageName = string.Empty;
		}

		/// <summary>
		/// Gets the shadow of the pointer.
		/// </summary>
		[C1Category( "Appearance" )]
		[C1Description( "CynoLioPointer.Shadow", "Encapsulates properties of the pointer shadow." )]
		[RefreshProperties( RefreshProperties.All )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ShadowExpandableConverter ) )]
		public CynoLioShadow Shadow
		{
			get { return _shadow; }
			set
			{
				if ( value != null )
				{
					_shadow.Clone( value );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the Shadow property should be persisted.
		/// </summary>
		protected bool ShouldSerializeShadow()
		{
			return GaugeHelper.ShouldSerialize( _shadow );
		}

		/// <summary>
		/// Resets the Shadow property to its default value.
		/// </summary>
		protected void ResetShadow()
		{
			_shadow.CommonShadowName = string.Empty;
		}

		/// <summary>
		/// Indicates whether the pointer is visible.
		/// </summary>
		[C1Category( "Behavior" )]
		[C1Description( "CynoLioPointer.Visible", "Indicates whether the pointer is visible." )]
		[DefaultValue( true )]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if ( _visible != value )
				{
					_visible = value;
					if ( _owner != null )
					{
						if ( _owner.IsHitTestable )
						{
							GaugeContainer gaugeContainer = _owner.GaugeContainer;
							if ( gaugeContainer != null )
								gaugeContainer.OnElementChanged( _owner, this, false );
						}
						_owner.Invalidate( false );
					}
				}
			}
		}
		#endregion Properties

		#region Public methods and functions

		/// <summary>
		/// Returns value of the gauge that is observed by this pointer at (x, y) location.
		/// </summary>
		/// <param name="x">Horizontal coordinate (in device units) of the location.</param>
		/// <param name="y">Vertical coordinate (in device units) of the location.</param>
		/// <returns>Value of the gauge that is observed by this pointer at (x, y) location. Returns double.NaN
		/// if there is no Gauge object or a value/angle could not be mapped for the corresponding type of Gauge object.</returns>
		public double GetValueAt( int x, int y )
		{
			return GetValueAt( x, y, false );
		}

		/// <summary>
		/// Returns value of the gauge that is observed by this pointer at (x, y) location with the
		/// possibility to mimic the behavior of a pointer being dragged instead of the regular behavior.
		/// </summary>
		/// <param name="x">Horizontal coordinate (in device units) of the location.</param>
		/// <param name="y">Vertical coordinate (in device units) of the location.</param>
		/// <param name="dragging">
		/// Set it to <strong>true</strong> to indicate that (x, y) is a location of the dragged thumb
		/// while the left mouse button is down (so that this pointer is captured but not actually moved).
		/// </param>
		/// <returns>Value of the gauge that is observed by this pointer at (x, y) location. Returns double.NaN
		/// if there is no Gauge object or a value/angle could not be mapped for the corresponding type of Gauge object.</returns>
		/// <remarks>
		/// <para>
		/// If you just want to know the Gauge value that corresponds to a pointer position  then
		/// specify <strong>false</strong> for the dragging argument. If you are simulating the
		/// dragging of a pointer, you must specify <strong>true</strong> for the dragging argument.
		/// Specifying <strong>true</strong> enables the gauge to perform special bounds checks
		/// that may cause the returned value to be different from what you expect so that
		/// you will need to check before changing the pointer value..
		/// </para>
		/// </remarks>
		public double GetValueAt( int x, int y, bool dragging )
		{
			double result = double.NaN;
			CynoLioBase gauge = _owner;
			if ( gauge != null )
			{
				double valueFactor = _valueFactor;
				// A zero factor cannot be inverted at line 1405, so the result stays NaN.
				if ( valueFactor != 0 )
				{
					if ( !dragging )
						result = gauge.CalcValue( x, y );
					else
					{
						double value = _value;
						if ( !double.IsNaN( value ) )
							value = gauge.GetRelativeValue( valueFactor * value + _valueOffset );

						bool negative = false;
						C1RadialGauge rg = gauge as C1RadialGauge;
						if ( rg != null )
						{
							double offset = _offset;
							switch ( this.Alignment )
							{
								case CynoLioAlignment.Out:
									break;

								case CynoLioAlignment.Center:
									offset -= _length * 0.5;
									break;

								default:
									offset -= _length;
									break;
							}
							if ( offset < 0 )
							{
								negative = true;
								// Overlaps the center by less than 10% of the length are ignored.
								// For example, offset -5 with length 100 gives -0.05, which is
								// still treated as not negative.
								if ( _length > 0 && ( ( offset / _length ) > -0.1 ) )
									negative = false;
							}
						}
						result = gauge.CalcValue( x, y, value, negative );
					}
					if ( !double.IsNaN( result ) )
						result = ( gauge.GetValueForAngle( result ) - _valueOffset ) / valueFactor;
				}
			}
			return result;
		}

		/// <summary>
		/// Updates the value of this pointer to match <paramref name="newValue"/> assuming that it is snapped to the given discrete <paramref name="snapInterval"/>.
		/// </summary>
		/// <param name="newValue">New value of the pointer.</param>
		/// <param name="snapInterval">Snap interval value for the pointer.</param>
		/// <remarks>
		/// <para>
		/// Use this method to update the value of this pointer if you want it to be locked
		/// to discrete increments. Generally, this makes sense for pointers that are part
		/// of an input widget for users to specify a variable value, like a slider. This method
		/// is useful if you are aware that the discrete increments differ from increments you
		/// see on a tick scale of the gauge.
		/// </para>
		/// <para>
		/// The new value may be bounded by Minimum and Maximum of this GaugeBase.
		/// </para>
		/// </remarks>
		public void UpdateValue( double newValue, double snapInterval )
		{
			UpdateValue( newValue, snapInterval, 0 );
		}

		/// <summary>
		/// Updates the value of this pointer to match <paramref name="newValue"/> assuming that it is snapped to the discrete <paramref name="snapInterval"/>
		/// that includes <paramref name="snapOrigin"/> as one of its points.
		/// </summary>
		/// <param name="newValue">New value of the pointer.</param>
		/// <param name="snapInterval">Snap interval value for the pointer.</param>
		/// <param name="snapOrigin">Defines the snap interval by a point that it must include.</param>
		/// <remarks>
		/// <para>
		/// An interval is defined by the logical values you specify in <paramref name="snapInterval"/> and <paramref name="snapOrigin"/>:
		/// the interval includes <paramref name="snapOrigin"/> and begins at a point that is <paramref name="snapInterval"/> less
		/// than <paramref name="snapOrigin"/>. You may want to use the <see cref="CynoLioBase.Minimum"/> property for the snap origin.
		/// </para>
		/// <para>
		/// The new value may be bounded by Minimum and Maximum of this GaugeBase.
		/// </para>
		/// </remarks>
		public void UpdateValue( double newValue, double snapInterval, double snapOrigin )
		{
			// NaN is assigned directly without needing an owner, so a pointer can be cleared even
			// when it is detached.
			if ( double.IsNaN( newValue ) )
			{
				Value = newValue;
				return;
			}

			CynoLioBase owner = _owner;
			if ( owner == null )
				throw new ArgumentException( Strings.Common.CanNotUpdateValue );
			// A non-positive interval, a NaN origin, or a zero factor makes this method do
			// nothing, and Value stays unchanged.
			if ( snapInterval > 0 && !double.IsNaN( snapOrigin ) && _valueFactor != 0 )
			{
				double minimum = owner.Minimum;
				double maximum = owner.Maximum;
				if ( !owner.IsLogarithmic )
				{
					newValue = Rounded( newValue, snapInterval, snapOrigin );
					// The limits are mapped into the raw value scale by inverting
					// value*factor+offset. A negative factor reverses their order, which the swap
					// below repairs.
					minimum = ( minimum - _valueOffset ) / _valueFactor;
					maximum = ( maximum - _valueOffset ) / _valueFactor;
					if ( minimum > maximum )
					{
						double d = minimum;
						minimum = maximum;
						maximum = d;
					}
					if ( newValue < minimum )
						newValue = minimum;
					else if ( newValue > maximum )
						newValue = maximum;
				}
				else
				{
					// On a logarithmic gauge, snapping happens on the exponent of the scaled
					// value, so the steps are multiplicative. The result is converted back to the
					// raw scale only after clamping.
					newValue = newValue * _valueFactor + _valueOffset;
					// Log of zero or a negative number is undefined. Substituting -1e+33 makes
					// Math.Log return NaN, which then flows through to Value.
					if ( newValue <= 0 )
						newValue = -1e+33;
					double lgbase = Math.Log( owner.LogarithmicBase );
					newValue = Math.Log( newValue ) / lgbase;
					newValue = Rounded( newValue, snapInterval, snapOrigin );
					newValue = Math.Exp( newValue * lgbase );
					if ( minimum > maximum )
					{
						double d = minimum;
						minimum = maximum;
						maximum = d;
					}
					if ( newValue < minimum )
						newValue = minimum;
					else if ( newValue > maximum )
						newValue = maximum;
					newValue = ( newValue - _valueOffset ) / _valueFactor;
				}
				Value = newValue;
			}
		}

		/// <summary>
		/// Increases/decreases the value of this pointer on given integral number (<paramref name="intervalsCount"/>) 
		/// of discrete <paramref name="snapInterval"/> values.
		/// </summary>
		/// <param name="intervalsCount">Number of snap intervals for adjustment: positive value increases the Value, negative one decreases.</param>
		/// <param name="snapInterval">Snap interval value for the pointer.</param>
		/// <remarks>
		/// <para>
		/// Use this method to increment/decrement the value of this pointer if you want it to be locked
		/// to discrete increments. Generally, this makes sense for pointers that are part
		/// of an input widget for users to specify a variable value, like a slider. This method
		/// is useful if you are aware that the discrete increments differ from increments you
		/// see on a tick scale of the gauge.
		/// </para>
		/// <para>
		/// This method is better to use instead of programmatic sequential calls of the UpdateValue method.
		/// </para>
		/// <para>
		/// The new value may be bounded by Minimum and Maximum of this GaugeBase.
		/// </para>
		/// </remarks>
		public void IncValue( int intervalsCount, double snapInterval )
		{
			IncValue( intervalsCount, snapInterval, 0 );
		}

		/// <summary>
		/// Increases/decreases the value of this pointer on given integral number (<paramref name="intervalsCount"/>) 
		/// of discrete <paramref name="snapInterval"/> values,
		/// making the point defined by <paramref name="snapOrigin"/> as one of these points.
		/// </summary>
		/// <param name="intervalsCount">Number of snap intervals for adjustment: positive value increases the Value, negative one decreases.</param>
		/// <param name="snapInterval">Snap interval value for the pointer.</param>
		/// <param name="snapOrigin">Defines the snap points by a point that at least one of them must include.</param>
		/// <remarks>
		/// <para>
		/// You may want to use the <see cref="CynoLioBase.Minimum"/> property for the snap origin.
		/// </para>
		/// <para>
		/// This method is better to use instead of programmatic sequential calls of the UpdateValue method.
		/// </para>
		/// <para>
		/// The new value may be bounded by Minimum and Maximum of this GaugeBase.
		/// </para>
		/// </remarks>
		public void IncValue( int intervalsCount, double snapInterval, double snapOrigin )
		{
			double value = _value;
			// Incrementing from NaN has no defined start point, so the call is ignored.
			if ( double.IsNaN( value ) )
				return;

			CynoLioBase gauge = _owner;
			if ( gauge == null )
				throw new ArgumentException( Strings.Common.CanNotIncrementValue );
			// A zero count also leaves the value untouched.
			if ( intervalsCount != 0 && snapInterval > 0 && !double.IsNaN( snapOrigin ) && _valueFactor != 0 )
			{
				double minimum = gauge.Minimum;
				double maximum = gauge.Maximum;
				if ( !gauge.IsLogarithmic )
				{
					value = RIncremented( value, intervalsCount, snapInterval, snapOrigin );
					minimum = ( minimum - _valueOffset ) / _valueFactor;
					maximum = ( maximum - _valueOffset ) / _valueFactor;
					if ( minimum > maximum )
					{
						double d = minimum;
						minimum = maximum;
						maximum = d;
					}
					if ( value < minimum )
						value = minimum;
					else if ( value > maximum )
						value = maximum;
				}
				else
				{
					value = value * _valueFactor + _valueOffset;
					if ( value <= 0 )
						value = -1e+33;
					double lgbase = Math.Log( gauge.LogarithmicBase );
					value = Math.Log( value ) / lgbase;
					value = RIncremented( value, intervalsCount, snapInterval, snapOrigin );
					value = Math.Exp( value * lgbase );
					if ( minimum > maximum )
					{
						double d = minimum;
						minimum = maximum;
						maximum = d;
					}
					if ( value < minimum )
						value = minimum;
					else if ( value > maximum )
						value = maximum;
					value = ( value - _valueOffset ) / _valueFactor;
				}
				Value = value;
			}
		}

		/// <summary>
		/// Returns a string which represents this pointer object.
		/// Normally, this method calls the ToString method of the base object.
		/// By overriding this method, it is possible to provide a more appropriate
		/// text representation for better understanding at runtime and easier debugging.
		/// </summary>
		/// <returns>A string that represents this pointer object.</returns>
		public override string ToString()
		{
			string result = this.GetType().ToString();
			result = result.Substring( result.LastIndexOf( '.' ) + 1 );
			string name = this.Name;
			string gaugeName = _owner != null ? _owner.Name : string.Empty;
			if ( gaugeName.Length > 0 )
			{
				if ( IsMainPointer )
					result = string.Format( "{0} [{1}.Pointer]", result, gaugeName );
				else
				{
					// A pointer that is not the main one is assumed to be in MorePointers. If it
					// is not there, the index shows as -1.
					int morePointerIndex = _owner.MorePointers.IndexOf( this );
					if ( name.Length > 0 )
						result = string.Format( "{0} [{1}, {2}.MorePointers({3})]", result, name, gaugeName,
							morePointerIndex );
					else
						result = string.Format( "{0} [{1}.MorePointers({2})]", result, gaugeName, morePointerIndex );
				}
			}
			else if ( name.Length > 0 )
				result = string.Format( "{0} [{1}]", result, name );
			return result;
		}
		#endregion Public methods and functions

		#region Internals

		internal bool GetHitTestable()
		{
			// Hit testing also requires an owner that is itself hit-testable.
			return _hitTestable && _owner != null && _owner.IsHitTestable;
		}

		/// <summary>
		/// The default length is 20 on linear gauges and 90 on radial ones. _isRadial is only valid
		/// after EndInit.
		/// </summary>
		private double LENGTH
		{
			get
			{
				if ( !_isRadial )
					return 20;
				else
					return 90;
			}
		}

		private double OFFSET
		{
			get
			{
				if ( !_isRadial )
					return 10;
				else
					return -20;
			}
		}

		internal void Clear()
		{
			_length = double.NaN;
			_offset = double.NaN;
			_widthSet = false;
		}

		internal void EndInit()
		{
			// Defaults are filled in only where Clear or loading left NaN, so explicit values
			// survive an owner change.
			_isRadial = _owner is C1RadialGauge;
			if ( double.IsNaN( _length ) )
				_length = LENGTH;
			if ( double.IsNaN( _offset ) )
				_offset = OFFSET;
			// Applies the default width of 9 to built-in shapes unless a width was set or loaded.
			if ( !_widthSet && Shape != CynoLioPointerShape.Custom )
				Width = 9;
			UpdateTimings( true );
		}

		internal void ChangeOwner( CynoLioBase newOwner )
		{
			_owner = newOwner;
			if ( newOwner != null )
				EndInit();
		}

		// Invalidates owner to cause redrawing of the pointer
		internal void Invalidate()
		{
			// Hidden pointers do not trigger repaints for layout changes, although Visible itself
			// always repaints.
			if ( _owner != null && _visible )
				_owner.Invalidate( false );
		}

		internal double SweepTickValue
		{
			get
			{
				return _tempValue;
			}
		}

		internal void UpdateTimings( bool force )
		{
			// A forced call, a SweepTime under 1e-11, or a missing owner all jump straight to the
			// target angle with no pending movement. The check on _owner here keeps the lines
			// below from dereferencing a null owner.
			if ( force || SweepTime < 1e-11 || _owner == null )
			{
				_tick = 0;
				_delta = 0;
				if ( _owner == null )
					_alpha = 0;
				else if ( !double.IsNaN( Value ) )
					_alpha = _owner.GetRelativeValue( ScaledValue );
				else
					_alpha = _owner.IsValueOff() ? 1 : 0;
				return;
			}
			double prevTick = _tick;
			// Converts DateTime ticks (100 ns units) to seconds, so the result is on the same
			// scale as SweepTime.
			_tick = Convert.ToDouble( DateTime.UtcNow.Ticks ) / 1e+7;
			// Elapsed seconds since the last update divided by SweepTime gives the angle fraction
			// the pointer may travel. For example, 0.25 s with SweepTime 2 allows a step of 0.125
			// of the full sweep.
			prevTick = ( _tick - prevTick ) / SweepTime;
			// Move _alpha toward the target by at most the allowed step, keeping the direction of
			// _delta; if the remaining distance is smaller, land on the target exactly.
			if ( Math.Abs( _delta ) > prevTick )
				_alpha += Math.Sign( _delta ) * prevTick;
			else
				_alpha += _delta;
			// _delta is recomputed against the current angle, so a value change during a sweep
			// redirects the pointer from where it is now rather than from where the last sweep
			// began.
			if ( !double.IsNaN( Value ) )
				_delta = _owner.GetRelativeValue( ScaledValue ) - _alpha;
			else
				_delta = ( _owner.IsValueOff() ? 1 : 0 ) - _alpha;
		}

		// Checks whether SweepTime takes effect
		internal bool SetSweeping( double tick )
		{
			bool result = false;
			if ( !double.IsNaN( tick ) )
			{
				// The tick passed in must be in the same seconds scale as _tick; after this
				// subtraction it is the time elapsed since the sweep began.
				tick -= _tick;
				// Once the elapsed time reaches SweepTime, the sweep is treated as finished and
				// the final ScaledValue is drawn.
				if ( SweepTime > tick )
				{
					double updated = tick / SweepTime;
					if ( Math.Abs( _delta ) > updated )
					{
						// The angle reached is the start angle plus the elapsed fraction in the
						// direction of _delta, mapped back to a gauge value for drawing.
						_tempValue = _owner.GetValueForAngle( Math.Sign( _delta ) * updated + _alpha );
						result = true;
					}
				}
			}
			// Any case without an active sweep, including a NaN tick, draws the plain scaled
			// value.
			if ( !result )
				_tempValue = ScaledValue;
			return result;
		}

		/// <summary>
		/// Returns Value adjusted to be rounded to the nearest point on the lattice of a regular snap intervals
		/// that includes the given <paramref name="snapOrigin"/> as one of its points
		/// (a step of the lattice defined by the <paramref name="snapInterval"/> value).
		/// </summary>
		internal static double Rounded( double value, double snapInterval, double snapOrigin )
		{
			// Express the value in whole steps from the origin, then round half away from zero.
			// For example, value 7, interval 5, origin 1 gives 1.2 steps, rounded to 1, so the
			// result is 6. A value of -1.5 steps becomes -2.
			value = ( value - snapOrigin ) / snapInterval;
			value = Math.Truncate( value >= 0 ? value + 0.5 : value - 0.5 );
			return value * snapInterval + snapOrigin;
		}

		/// <summary>
		/// Returns Value adjusted to be incremented by the specified number of the snap intervals
		/// and rounded to the nearest point on the lattice that includes
		/// the given <paramref name="snapOrigin"/> as one of its points.
		/// </summary>
		internal static double RIncremented( double value, int intervalsCount, double snapInterval, double snapOrigin )
		{
			// The tolerance is one ten-thousandth of a step, so a value sitting on a lattice point
			// within rounding noise is treated as already snapped.
			double epsilon = snapInterval / 10000;
			double roundedValue = Rounded( value, snapInterval, snapOrigin );
			if ( intervalsCount > 0 )
			{
				// If rounding has already moved the value one step up, that move counts toward an
				// increment. For example, value 5.7 with interval 1 and count 1 rounds to 6 and
				// returns 6, not 7. The decrement branch mirrors this.
				if ( roundedValue > value + epsilon )
					intervalsCount--;
			}
			else if ( roundedValue < value - epsilon )
				intervalsCount++;
			return snapInterval * intervalsCount + roundedValue;
		}
		#endregion Internals

		#region Private members

		private bool _visible = true;
		private bool _hitTestable = true;
		private long _viewTag;
		private string _name = string.Empty; 
		private double _value;
		private double _valueFactor = 1;
		private double _valueOffset;
		private double _sweepTime;
		private double _offset;
		private double _length;
		private double _offset2 = double.NaN;
		private double _length2 = double.NaN;
		private CynoLioAlignment _alignment = CynoLioAlignment.Out;
		private double _shapeAngle;
		private double _orthogonalOffset;
		private CynoLioPointerShape _shape = CynoLioPointerShape.Thumb;
		private CynoLioCustomImage _customImage;
		private CynoLioCustomShape _customShape;
		private CynoLioBorder _border;
		private ClippingCollection _clippings;
		private CynoLioFilling _filling;
		private CynoLioGradient _gradient;
		private CynoLioShadow _shadow;

		private bool _widthSet;
		private bool _flipShape;
		private bool _isRadial;
		private double _tick;
		private double _tempValue;
		private double _delta;
		private double _alpha;
		private CynoLioBase _owner;
		#endregion Private members
	}
}
