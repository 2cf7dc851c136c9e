using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	#region CynoLioBase
	/// <summary>
	/// The base class of the gauges (<see cref="C1RadialGauge"/> and <see cref="C1LinearGauge"/>):
	/// a scale from <see cref="Minimum"/> to <see cref="Maximum"/>, a main <see cref="Pointer"/> and
	/// <see cref="MorePointers"/>, <see cref="Decorators"/>, face and cover shapes and collections of
	/// shared ("common") elements. A gauge is shown by adding it to the Gauges collection of a
	/// CynoLio control; a gauge belongs to one control at a time.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public abstract class CynoLioBase : Component, IGaugeHelper, IBindableComponent
	{
		#region fields

		private GaugeContainer _container;
		private string _name = string.Empty;
		private long _viewTag;
		private bool _visible = true;
		private bool _enabled = true;
		private bool _faceAhead;
		private bool _isDisposed;

		private double _minimum;
		private double _maximum = 100;
		private bool _isReversed;
		private bool _isLogarithmic;
		private double _logarithmicBase = 10;

		private CynoLioPointer _pointer;
		private PointerCollection _morePointers;
		private DecoratorCollection _decorators;
		private ShapeCollection _faceShapes;
		private ShapeCollection _coverShapes;
		private CynoLioViewport _viewport;

		private CommonBorderCollection _commonBorders;
		private CommonFillingCollection _commonFillings;
		private CommonFontCollection _commonFonts;
		private CommonGradientCollection _commonGradients;
		private CommonImageCollection _commonImages;
		private CommonShadowCollection _commonShadows;
		private CommonShapeCollection _commonShapes;
		private CommonColorMapCollection _colorMaps;
		private CommonImageMapCollection _imageMaps;

		private ContainerProjectionInfo _cpi;
		private ProjectionInfo _spi1 = new ProjectionInfo();
		private ProjectionInfo _spi2 = new ProjectionInfo();
		private CynoLioGeometry _geometry;

		private bool _animatable;
		private bool _useFilter;

		/// <summary>
		/// Set by the container while it replays looping decorators of this gauge inside a filter
		/// bracket (BeginPaintFilter(false) .. EndPaintFilter(false)).
		/// </summary>
		internal bool m_UseFilter;

		private object _dataContext;
		private BindingContext _bindingContext;
		private ControlBindingsCollection _dataBindings;

		#endregion fields

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioBase"/> class.
		/// </summary>
		protected CynoLioBase()
		{
			_viewTag = GaugeHelper.NewViewTag();
			_cpi = new ContainerProjectionInfo(this);
			_viewport = new CynoLioViewport(this);
			_morePointers = new PointerCollection(this);
			_decorators = new DecoratorCollection(this);
			_faceShapes = new ShapeCollection(this);
			_coverShapes = new ShapeCollection(this);
			_commonBorders = new CommonBorderCollection(this);
			_commonFillings = new CommonFillingCollection(this);
			_commonFonts = new CommonFontCollection(this);
			_commonGradients = new CommonGradientCollection(this);
			_commonImages = new CommonImageCollection(this);
			_commonShadows = new CommonShadowCollection(this);
			_commonShapes = new CommonShapeCollection(this);
			_colorMaps = new CommonColorMapCollection(this);
			_imageMaps = new CommonImageMapCollection(this);
			// The main pointer is created last: it reads the scale (Minimum, Maximum) of its owner
			// when it computes its initial position.
			_pointer = new CynoLioPointer(this);
		}

		/// <summary>
		/// Releases the resources of the gauge, its pointers, decorators and shapes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !_isDisposed)
			{
				_isDisposed = true;
				// A sited gauge that is still in a control leaves it first.
				GaugeContainer container = _container;
				if (container != null && container.Gauges.Contains(this))
					container.Gauges.Remove(this);
				_decorators.ClearAndDispose();
				_morePointers.ClearAndDispose();
				_pointer.ClearPointer();
				_faceShapes.ClearAndDispose();
				_coverShapes.ClearAndDispose();
				_commonBorders.ClearAndDispose();
				_commonFillings.ClearAndDispose();
				_commonFonts.ClearAndDispose();
				_commonGradients.ClearAndDispose();
				_commonImages.ClearAndDispose();
				_commonShadows.ClearAndDispose();
				_commonShapes.ClearAndDispose();
				_colorMaps.ClearAndDispose();
				_imageMaps.ClearAndDispose();
			}
			base.Dispose(disposing);
		}

		#endregion constructor

		#region serialization slots

		/// <summary>
		/// The name of the XML element of this kind of gauge ("radialGauge", "linearGauge").
		/// </summary>
		internal abstract string SerializationName { get; }

		/// <summary>
		/// Reads the attributes and sub-elements that only this kind of gauge has. Missing values
		/// read as their defaults.
		/// </summary>
		internal virtual void ReadCustomProperties(XmlNode node)
		{
		}

		/// <summary>
		/// Writes what <see cref="ReadCustomProperties"/> reads; values equal to the defaults are left out.
		/// </summary>
		internal virtual void WriteCustomProperties(XmlWriter writer)
		{
		}

		/// <summary>
		/// The appearance ("view") variant of <see cref="ReadCustomProperties"/>.
		/// </summary>
		internal virtual void ReadCustomPropertiesLocalized(XmlNode node)
		{
		}

		/// <summary>
		/// The appearance ("view") variant of <see cref="WriteCustomProperties"/>.
		/// </summary>
		internal virtual void WriteCustomPropertiesLocalized(XmlWriter writer)
		{
		}

		/// <summary>
		/// Writes the sub-elements that only this kind of gauge has (for example the cap).
		/// Called after the common attributes are written.
		/// </summary>
		internal virtual void WriteCustomElements(XmlWriter writer, bool view)
		{
		}

		/// <summary>
		/// Creates a new gauge of the same kind with default settings, sited in the same designer
		/// when this one is.
		/// </summary>
		internal abstract CynoLioBase CreateNonSessionCopy();

		/// <summary>
		/// Copies the settings shared by all gauges from this gauge into <paramref name="gauge"/>:
		/// the scale, the flags, the viewport, the pointers and the decorators. Names and view
		/// tags are not copied.
		/// </summary>
		internal virtual void CopyCommonPropertiesTo(CynoLioBase gauge)
		{
			gauge._minimum = _minimum;
			gauge._maximum = _maximum;
			gauge._isReversed = _isReversed;
			gauge._isLogarithmic = _isLogarithmic;
			gauge._logarithmicBase = _logarithmicBase;
			gauge._visible = _visible;
			gauge._enabled = _enabled;
			gauge._faceAhead = _faceAhead;
			gauge._viewport._CopyFrom(_viewport);

			gauge._pointer.DoCopyFrom(_pointer);
			gauge._morePointers.Clear();
			foreach (CynoLioPointer pointer in _morePointers)
				gauge._morePointers.Add((CynoLioPointer)((ICloneable)pointer).Clone());
			gauge._decorators.ClearAndDispose();
			foreach (CynoLioDecorator decorator in _decorators)
				gauge._decorators.Add((CynoLioDecorator)((ICloneable)decorator).Clone());
			gauge.Invalidate(true);
		}

		#endregion serialization slots

		#region geometry slots

		/// <summary>
		/// Creates the layout object of this kind of gauge; it becomes <see cref="InternalState"/>.
		/// </summary>
		internal abstract CynoLioGeometry CreateGeometry();

		/// <summary>
		/// True when a NaN value puts the pointer at the far end of the scale (the relative value
		/// 1) rather than at its start: the off position lies at or beyond the end of the axis.
		/// </summary>
		internal virtual bool IsValueOff()
		{
			return false;
		}

		/// <summary>
		/// Maps the device point (<paramref name="x"/>, <paramref name="y"/>) to a relative value
		/// (0..1), or NaN when the point means "off".
		/// </summary>
		internal abstract double CalcValue(int x, int y);

		/// <summary>
		/// Maps the device point to a relative value for a pointer being dragged; the current
		/// relative value and a flag tell the gauge how to resolve ambiguous points.
		/// </summary>
		internal abstract double CalcValue(int x, int y, double deviceDistance, bool distInPixels);

		/// <summary>
		/// Draws <paramref name="pointer"/> (its shadow when <paramref name="shadow"/> is true) at
		/// its current animated value.
		/// </summary>
		internal abstract void DrawPointer(Graphics g, CynoLioPointer pointer, bool shadow);

		#endregion geometry slots

		#region public properties

		/// <summary>
		/// Gets or sets the name of the gauge.
		/// </summary>
		[C1Category("Design")]
		[C1Description("CynoLioBase.Name", "The name of the gauge.")]
		[DefaultValue("")]
		[Browsable(false)]
		public string Name
		{
			get
			{
				// A sited gauge is named by the designer.
				if (_name.Length == 0 && Site != null && Site.Name != null)
					return Site.Name;
				return _name;
			}
			set { _name = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the number that identifies this gauge in an appearance (view) definition.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public long ViewTag
		{
			get { return _viewTag; }
			set { _viewTag = value; }
		}

		/// <summary>
		/// Gets or sets whether the gauge is shown.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.Visible", "Indicates whether the gauge is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the gauge responds to the mouse (clicks and pointer dragging).
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.Enabled", "Indicates whether the gauge responds to the user.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					GaugeContainer container = _container;
					if (container != null)
					{
						if (value)
							container.AttachEnabledGauge(this);
						else
							container.DetachEnabledGauge(this);
					}
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the face shapes of this gauge are painted together with its
		/// decorators, above the decorators of the gauges before it, instead of beneath all gauges.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.FaceAhead", "Indicates whether the face shapes are painted above the other gauges.")]
		[DefaultValue(false)]
		public bool FaceAhead
		{
			get { return _faceAhead; }
			set
			{
				if (_faceAhead != value)
				{
					_faceAhead = value;
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the value at the start of the scale.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.Minimum", "The value at the start of the scale.")]
		[DefaultValue(0d)]
		public double Minimum
		{
			get { return _minimum; }
			set
			{
				if (_minimum != value && !double.IsNaN(value))
				{
					_minimum = value;
					OnScaleChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value at the end of the scale.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.Maximum", "The value at the end of the scale.")]
		[DefaultValue(100d)]
		public double Maximum
		{
			get { return _maximum; }
			set
			{
				if (_maximum != value && !double.IsNaN(value))
				{
					_maximum = value;
					OnScaleChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the main pointer.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.Value", "The value of the main pointer.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(0d)]
		public double Value
		{
			get { return _pointer.Value; }
			set { _pointer.Value = value; }
		}

		/// <summary>
		/// Gets or sets whether the scale runs the other way: the maximum at the start of the axis
		/// (or at the start angle) and the minimum at its end.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.IsReversed", "Indicates whether the scale runs from Maximum to Minimum.")]
		[DefaultValue(false)]
		public bool IsReversed
		{
			get { return _isReversed; }
			set
			{
				if (_isReversed != value)
				{
					_isReversed = value;
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the scale is logarithmic: equal ratios of values take equal
		/// lengths of the scale. Minimum and Maximum must then be positive.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.IsLogarithmic", "Indicates whether the scale is logarithmic.")]
		[DefaultValue(false)]
		public bool IsLogarithmic
		{
			get { return _isLogarithmic; }
			set
			{
				if (_isLogarithmic != value)
				{
					_isLogarithmic = value;
					OnScaleChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the base of a logarithmic scale (used for snapping and for tick intervals).
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBase.LogarithmicBase", "The base of the logarithmic scale.")]
		[DefaultValue(10d)]
		public double LogarithmicBase
		{
			get { return _logarithmicBase; }
			set
			{
				// A base must be positive and not 1, or its logarithm is zero or undefined.
				if (_logarithmicBase != value && value > 0 && value != 1)
				{
					_logarithmicBase = value;
					OnScaleChanged();
				}
			}
		}

		/// <summary>
		/// Gets the main pointer of the gauge.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.Pointer", "The main pointer of the gauge.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public CynoLioPointer Pointer
		{
			get { return _pointer; }
		}

		/// <summary>
		/// Gets the collection of additional pointers.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.MorePointers", "The collection of additional pointers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PointerCollection MorePointers
		{
			get { return _morePointers; }
		}

		/// <summary>
		/// Gets the collection of decorators (marks, labels, ranges...).
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.Decorators", "The collection of decorators.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DecoratorCollection Decorators
		{
			get { return _decorators; }
		}

		/// <summary>
		/// Gets the collection of shapes painted beneath the decorators.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.FaceShapes", "The collection of shapes painted beneath the decorators.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ShapeCollection FaceShapes
		{
			get { return _faceShapes; }
		}

		/// <summary>
		/// Gets the collection of shapes painted above the pointers.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBase.CoverShapes", "The collection of shapes painted above the pointers.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ShapeCollection CoverShapes
		{
			get { return _coverShapes; }
		}

		/// <summary>
		/// Gets the viewport: the part of the control taken by the gauge.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioBase.Viewport", "The part of the control taken by the gauge.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public CynoLioViewport Viewport
		{
			get { return _viewport; }
		}

		/// <summary>
		/// Gets the collection of shared borders of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonBorderCollection CommonBorders
		{
			get { return _commonBorders; }
		}

		/// <summary>
		/// Gets the collection of shared fillings of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonFillingCollection CommonFillings
		{
			get { return _commonFillings; }
		}

		/// <summary>
		/// Gets the collection of shared fonts of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonFontCollection CommonFonts
		{
			get { return _commonFonts; }
		}

		/// <summary>
		/// Gets the collection of shared gradients of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonGradientCollection CommonGradients
		{
			get { return _commonGradients; }
		}

		/// <summary>
		/// Gets the collection of shared images of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonImageCollection CommonImages
		{
			get { return _commonImages; }
		}

		/// <summary>
		/// Gets the collection of shared shadows of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonShadowCollection CommonShadows
		{
			get { return _commonShadows; }
		}

		/// <summary>
		/// Gets the collection of shared pointer and mark shapes of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonShapeCollection CommonShapes
		{
			get { return _commonShapes; }
		}

		/// <summary>
		/// Gets the collection of named value-colour maps of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonColorMapCollection ColorMaps
		{
			get { return _colorMaps; }
		}

		/// <summary>
		/// Gets the collection of named value-image maps of this gauge.
		/// </summary>
		[C1Category("Common")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CommonImageMapCollection ImageMaps
		{
			get { return _imageMaps; }
		}

		/// <summary>
		/// Gets the bounds of the gauge in the control (pixels), as worked out by the last paint.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle Bounds
		{
			get
			{
				ProjectionInfo pi = _cpi;
				if (pi.IsEmpty())
					return Rectangle.Empty;
				int x = (int)Math.Round(pi.X);
				int y = (int)Math.Round(pi.Y);
				return new Rectangle(x, y, (int)Math.Round(pi.X + pi.Width) - x, (int)Math.Round(pi.Y + pi.Height) - y);
			}
		}

		/// <summary>
		/// Gets the control that shows this gauge, or null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Owner
		{
			get { return _container == null ? null : _container.GaugeHost; }
		}

		/// <summary>
		/// Gets or sets the object whose data the bindings of this gauge read: when it is set, each
		/// binding in <see cref="DataBindings"/> reads its member from this object. When it is null
		/// the bindings keep their own data sources and follow the binding context of the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataContext
		{
			get { return _dataContext; }
			set
			{
				if (_dataContext != value)
				{
					_dataContext = value;
					SetupBindings();
				}
			}
		}

		/// <summary>
		/// Gets the data bindings of the gauge's properties (for example Value).
		/// </summary>
		[C1Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ParenthesizePropertyName(true)]
		public ControlBindingsCollection DataBindings
		{
			get
			{
				if (_dataBindings == null)
					_dataBindings = new ControlBindingsCollection(this);
				return _dataBindings;
			}
		}

		/// <summary>
		/// Gets or sets the binding context of the gauge; by default that of its control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BindingContext BindingContext
		{
			get
			{
				if (_bindingContext != null)
					return _bindingContext;
				return _container == null ? null : _container.BindingContext;
			}
			set
			{
				if (_bindingContext != value)
				{
					_bindingContext = value;
					SetupBindings();
				}
			}
		}

		#endregion public properties

		#region events

		/// <summary>
		/// Occurs before the gauge is attached to or detached from a control.
		/// </summary>
		public event EventHandler BeforeOwnerChanged;

		/// <summary>
		/// Occurs after the gauge has been attached to or detached from a control.
		/// </summary>
		public event EventHandler AfterOwnerChanged;

		/// <summary>
		/// Occurs when the value of the main pointer changes.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Occurs when the value of any pointer changes; the sender is the pointer.
		/// </summary>
		public event EventHandler PointerValueChanged;

		/// <summary>
		/// Occurs before a label text is drawn; a handler may change the text (an empty text hides
		/// the label).
		/// </summary>
		public event EventHandler<FormatLabelEventArgs> FormatLabel;

		/// <summary>
		/// Occurs when the gauge is clicked.
		/// </summary>
		public event MouseEventHandler MouseClick;

		/// <summary>
		/// Occurs when the gauge is double-clicked.
		/// </summary>
		public event MouseEventHandler MouseDoubleClick;

		#endregion events

		#region serialization

		/// <summary>
		/// Loads the gauge from an XML document whose root element is the gauge element
		/// ("radialGauge" or "linearGauge"). Everything is replaced.
		/// </summary>
		/// <param name="doc">The XML document.</param>
		public void Load(XmlDocument doc)
		{
			XmlNode node = doc.SelectSingleNode(SerializationName);
			if (node == null)
				throw new XmlException(string.Format(Strings.Common.DefinitionOfGaugeNotFound, GetType().Name));
			Load(node);
		}

		/// <summary>
		/// Loads the gauge from a stream holding an XML definition.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void Load(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			Load(doc);
		}

		/// <summary>
		/// Loads the gauge from an XML file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public void Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			Load(doc);
		}

		/// <summary>
		/// Reads the whole definition from the gauge element <paramref name="node"/>.
		/// </summary>
		internal void Load(XmlNode node)
		{
			GaugeContainer container = _container;
			if (container != null)
				container.BeginUpdate();
			try
			{
				LoadAttributes(node);
				LoadProperties(node);
			}
			finally
			{
				if (container != null)
					container.EndUpdate();
				else
					Invalidate(true);
			}
		}

		/// <summary>
		/// Saves the gauge definition to an XML file (UTF-8, indented).
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public void Save(string fileName)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				Save(writer);
				writer.Flush();
			}
		}

		/// <summary>
		/// Saves the gauge definition to a stream (UTF-8, indented).
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void Save(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				Save(writer);
				writer.Flush();
			}
		}

		/// <summary>
		/// Writes the gauge element with the whole definition.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement(SerializationName);
			SaveAttributes(writer);
			SaveProperties(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Loads the appearance of the gauge from a file written by <see cref="SaveView(string)"/>
		/// for this gauge. Structure, names and values stay.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public void LoadView(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			LoadView(doc);
		}

		/// <summary>
		/// Loads the appearance of the gauge from an XML document whose root is "gaugeView".
		/// </summary>
		/// <param name="doc">The XML document.</param>
		public void LoadView(XmlDocument doc)
		{
			XmlNode node = doc.SelectSingleNode("gaugeView");
			if (node == null)
				throw new XmlException(string.Format(Strings.Common.DefinitionOfViewNotFound, GetType().Name));
			// A view applies only to the gauge whose view tag it carries.
			if (GaugeHelper.ReadViewTag(node) != ViewTag)
				throw new XmlException(string.Format(Strings.Common.ViewCreatedForOtherGauge, GetType().Name));

			GaugeContainer container = _container;
			if (container != null)
				container.BeginUpdate();
			try
			{
				LoadAttributesView(node);
				LoadPropertiesView(node);
			}
			finally
			{
				if (container != null)
					container.EndUpdate();
				else
					Invalidate(true);
			}
		}

		/// <summary>
		/// Saves the appearance of the gauge to an XML file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		public void SaveView(string fileName)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				SaveView(writer);
				writer.Flush();
			}
		}

		/// <summary>
		/// Writes the "gaugeView" element with the appearance of the gauge.
		/// </summary>
		/// <param name="writer">The XML writer.</param>
		public void SaveView(XmlWriter writer)
		{
			writer.WriteStartElement("gaugeView");
			GaugeHelper.WriteViewTag(writer, ViewTag);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "faceAhead", FaceAhead, false);
			WriteCustomPropertiesLocalized(writer);
			SavePropertiesView(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Resets every property of the gauge to its default and empties its collections.
		/// </summary>
		public void Reset()
		{
			Load(XmlUtil.EmptyNode);
		}

		private void LoadAttributes(XmlNode node)
		{
			Name = XmlUtil.Read(node, "name", string.Empty);
			// A definition without a tag keeps the tag of this gauge.
			if (node.Attributes != null && node.Attributes["viewTag"] != null)
				ViewTag = GaugeHelper.ReadViewTag(node);
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			FaceAhead = XmlUtil.Read(node, "faceAhead", false);
			// The scale is read through the fields and checked once: reading Minimum and Maximum
			// one after the other through the setters could be refused halfway.
			double minimum = XmlUtil.Read(node, "minimum", 0.0);
			double maximum = XmlUtil.Read(node, "maximum", 100.0);
			_minimum = double.IsNaN(minimum) ? 0.0 : minimum;
			_maximum = double.IsNaN(maximum) ? 100.0 : maximum;
			_isReversed = XmlUtil.Read(node, "isReversed", false);
			_isLogarithmic = XmlUtil.Read(node, "isLogarithmic", false);
			LogarithmicBase = XmlUtil.Read(node, "logarithmicBase", 10.0);
			ReadCustomProperties(node);
		}

		private void SaveAttributes(XmlWriter writer)
		{
			XmlUtil.Write(writer, "name", Name, string.Empty);
			GaugeHelper.WriteViewTag(writer, ViewTag);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "faceAhead", FaceAhead, false);
			XmlUtil.Write(writer, "minimum", Minimum, 0.0);
			XmlUtil.Write(writer, "maximum", Maximum, 100.0);
			XmlUtil.Write(writer, "isReversed", IsReversed, false);
			XmlUtil.Write(writer, "isLogarithmic", IsLogarithmic, false);
			XmlUtil.Write(writer, "logarithmicBase", LogarithmicBase, 10.0);
			WriteCustomProperties(writer);
		}

		private void LoadProperties(XmlNode node)
		{
			_viewport._Load(XmlUtil.GetSubNode(node, "viewport"));
			LoadCommons(node);

			// The main pointer keeps its identity; it only reads the new settings.
			_pointer.DoLoad(XmlUtil.GetSubNode(node, "pointer"));
			_morePointers.ClearAndDispose();
			foreach (XmlNode nd in node.SelectNodes("morePointers/pointer"))
			{
				CynoLioPointer pointer = new CynoLioPointer();
				_morePointers.Add(pointer);
				pointer.DoLoad(nd);
			}

			_decorators.ClearAndDispose();
			XmlNode decorators = XmlUtil.GetSubNode(node, "decorators");
			foreach (XmlNode nd in decorators.ChildNodes)
			{
				if (nd.NodeType != XmlNodeType.Element)
					continue;
				CynoLioDecorator decorator = CreateDecorator(nd.Name);
				// Unknown elements are skipped, so a newer file still loads.
				if (decorator == null)
					continue;
				_decorators.Add(decorator);
				decorator.Load(nd);
			}

			_faceShapes.ClearAndDispose();
			GaugeHelper.LoadCustomShapes(node, _faceShapes, "faceShapes");
			_coverShapes.ClearAndDispose();
			GaugeHelper.LoadCustomShapes(node, _coverShapes, "coverShapes");
			// Structure is loaded; the pointers recompute their positions for the new scale.
			OnScaleChanged();
		}

		private void SaveProperties(XmlWriter writer)
		{
			if (GaugeHelper.ShouldSerialize(_viewport))
				_viewport._Save(writer, "viewport");
			SaveCommons(writer);

			_pointer.Save(writer);
			if (_morePointers.Count > 0)
			{
				writer.WriteStartElement("morePointers");
				foreach (CynoLioPointer pointer in _morePointers)
					pointer.Save(writer);
				writer.WriteEndElement();
			}

			WriteCustomElements(writer, false);

			if (_decorators.Count > 0)
			{
				writer.WriteStartElement("decorators");
				foreach (CynoLioDecorator decorator in _decorators)
					decorator.Save(writer);
				writer.WriteEndElement();
			}

			SaveShapes(writer, _faceShapes, "faceShapes");
			SaveShapes(writer, _coverShapes, "coverShapes");
		}

		/// <summary>
		/// Reads the appearance attributes of the "gaugeView" element <paramref name="node"/>.
		/// </summary>
		internal void LoadAttributesView(XmlNode node)
		{
			Visible = XmlUtil.Read(node, "visible", true);
			FaceAhead = XmlUtil.Read(node, "faceAhead", false);
			ReadCustomPropertiesLocalized(node);
		}

		/// <summary>
		/// Reads the appearance sub-elements of the "gaugeView" element <paramref name="node"/>:
		/// shapes and common elements are replaced; pointers, decorators and maps are matched by
		/// view tag, and those not found are skipped.
		/// </summary>
		internal void LoadPropertiesView(XmlNode node)
		{
			_viewport._Load(XmlUtil.GetSubNode(node, "viewport"));
			LoadCommonsView(node);

			XmlNode pointerNode = XmlUtil.GetSubNode(node, "pointerView");
			if (pointerNode != XmlUtil.EmptyNode)
				_pointer.DoLoad2(pointerNode);
			foreach (XmlNode nd in node.SelectNodes("morePointers/pointerView"))
			{
				CynoLioPointer pointer = _morePointers.FindByViewTag(GaugeHelper.ReadViewTag(nd));
				if (pointer != null)
					pointer.DoLoad2(nd);
			}

			foreach (XmlNode nd in node.SelectNodes("decorators/decoratorView"))
			{
				CynoLioDecorator decorator = _decorators.FindByViewTag(GaugeHelper.ReadViewTag(nd));
				if (decorator != null)
					decorator.LoadView(nd);
			}

			_faceShapes.ClearAndDispose();
			GaugeHelper.LoadCustomShapes(node, _faceShapes, "faceShapes");
			_coverShapes.ClearAndDispose();
			GaugeHelper.LoadCustomShapes(node, _coverShapes, "coverShapes");
			OnScaleChanged();
		}

		private void SavePropertiesView(XmlWriter writer)
		{
			if (GaugeHelper.ShouldSerialize(_viewport))
				_viewport._Save(writer, "viewport");
			SaveCommonsView(writer);

			_pointer.DoSave2(writer);
			if (_morePointers.Count > 0)
			{
				writer.WriteStartElement("morePointers");
				foreach (CynoLioPointer pointer in _morePointers)
					pointer.DoSave2(writer);
				writer.WriteEndElement();
			}

			WriteCustomElements(writer, true);

			if (_decorators.Count > 0)
			{
				writer.WriteStartElement("decorators");
				foreach (CynoLioDecorator decorator in _decorators)
					decorator.SaveView(writer);
				writer.WriteEndElement();
			}

			SaveShapes(writer, _faceShapes, "faceShapes");
			SaveShapes(writer, _coverShapes, "coverShapes");
		}

		private static void SaveShapes(XmlWriter writer, ShapeCollection shapes, string elementName)
		{
			if (shapes.Count > 0)
			{
				writer.WriteStartElement(elementName);
				foreach (CynoLioBaseShape shape in shapes)
					shape.Save(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Creates the decorator that is saved under the element name <paramref name="name"/>, or
		/// null for an unknown name.
		/// </summary>
		private static CynoLioDecorator CreateDecorator(string name)
		{
			switch (name)
			{
				case "marks":
					return new CynoLioMarks();
				case "labels":
					return new CynoLioLabels();
				case "range":
					return new CynoLioRange();
				case "singleMark":
					return new CynoLioSingleMark();
				case "singleLabel":
					return new CynoLioSingleLabel();
			}
			return null;
		}

		private void LoadCommons(XmlNode node)
		{
			LoadItems(node, _commonBorders, "commonBorders/commonBorder", delegate { return new CommonBorder(); });
			LoadItems(node, _commonFillings, "commonFillings/commonFilling", delegate { return new CommonFilling(); });
			LoadItems(node, _commonFonts, "commonFonts/commonFont", delegate { return new CommonFont(); });
			LoadItems(node, _commonGradients, "commonGradients/commonGradient", delegate { return new CommonGradient(); });
			LoadItems(node, _commonImages, "commonImages/commonImage", delegate { return new CommonImage(); });
			LoadItems(node, _commonShadows, "commonShadows/commonShadow", delegate { return new CommonShadow(); });
			LoadItems(node, _commonShapes, "commonShapes/commonShape", delegate { return new CommonShape(); });
			LoadItems(node, _colorMaps, "colorMaps/colorMap", delegate { return new CommonColorMap(); });
			LoadItems(node, _imageMaps, "imageMaps/imageMap", delegate { return new CommonImageMap(); });
		}

		/// <summary>
		/// Shared elements are appearance, so a view replaces them, except the colour and image
		/// maps, which are matched by view tag like the decorators that use them.
		/// </summary>
		private void LoadCommonsView(XmlNode node)
		{
			LoadItems(node, _commonBorders, "commonBorders/commonBorder", delegate { return new CommonBorder(); });
			LoadItems(node, _commonFillings, "commonFillings/commonFilling", delegate { return new CommonFilling(); });
			LoadItems(node, _commonFonts, "commonFonts/commonFont", delegate { return new CommonFont(); });
			LoadItems(node, _commonGradients, "commonGradients/commonGradient", delegate { return new CommonGradient(); });
			LoadItems(node, _commonImages, "commonImages/commonImage", delegate { return new CommonImage(); });
			LoadItems(node, _commonShadows, "commonShadows/commonShadow", delegate { return new CommonShadow(); });
			LoadItems(node, _commonShapes, "commonShapes/commonShape", delegate { return new CommonShape(); });
			foreach (XmlNode nd in node.SelectNodes("colorMaps/colorMapView"))
			{
				CommonColorMap map = _colorMaps.FindByViewTag(GaugeHelper.ReadViewTag(nd));
				if (map != null)
					map.ReadView(nd);
			}
			foreach (XmlNode nd in node.SelectNodes("imageMaps/imageMapView"))
			{
				CommonImageMap map = _imageMaps.FindByViewTag(GaugeHelper.ReadViewTag(nd));
				if (map != null)
					map.ReadView(nd);
			}
		}

		private delegate CommonItem CreateItem();

		/// <summary>
		/// Replaces the items of <paramref name="items"/> with those found at <paramref name="path"/>.
		/// Each item is added before it reads its data, so it already has its owner.
		/// </summary>
		private static void LoadItems(XmlNode node, CommonItemCollection items, string path, CreateItem create)
		{
			items.ClearAndDispose();
			foreach (XmlNode nd in node.SelectNodes(path))
			{
				CommonItem item = create();
				((IList)items).Add(item);
				item.Read(nd);
			}
		}

		private void SaveCommons(XmlWriter writer)
		{
			SaveItems(writer, _commonBorders, "commonBorders");
			SaveItems(writer, _commonFillings, "commonFillings");
			SaveItems(writer, _commonFonts, "commonFonts");
			SaveItems(writer, _commonGradients, "commonGradients");
			SaveItems(writer, _commonImages, "commonImages");
			SaveItems(writer, _commonShadows, "commonShadows");
			SaveItems(writer, _commonShapes, "commonShapes");
			SaveItems(writer, _colorMaps, "colorMaps");
			SaveItems(writer, _imageMaps, "imageMaps");
		}

		private void SaveCommonsView(XmlWriter writer)
		{
			SaveItems(writer, _commonBorders, "commonBorders");
			SaveItems(writer, _commonFillings, "commonFillings");
			SaveItems(writer, _commonFonts, "commonFonts");
			SaveItems(writer, _commonGradients, "commonGradients");
			SaveItems(writer, _commonImages, "commonImages");
			SaveItems(writer, _commonShadows, "commonShadows");
			SaveItems(writer, _commonShapes, "commonShapes");
			if (_colorMaps.Count > 0)
			{
				writer.WriteStartElement("colorMaps");
				foreach (CommonColorMap map in _colorMaps)
					map.WriteView(writer);
				writer.WriteEndElement();
			}
			if (_imageMaps.Count > 0)
			{
				writer.WriteStartElement("imageMaps");
				foreach (CommonImageMap map in _imageMaps)
					map.WriteView(writer);
				writer.WriteEndElement();
			}
		}

		private static void SaveItems(XmlWriter writer, CommonItemCollection items, string elementName)
		{
			if (items.Count > 0)
			{
				writer.WriteStartElement(elementName);
				foreach (CommonItem item in items)
					item.Write(writer);
				writer.WriteEndElement();
			}
		}

		#endregion serialization

		#region value mapping

		/// <summary>
		/// Gets the tolerance within which two scale values count as the same. On a logarithmic
		/// scale it applies to natural logarithms of the values.
		/// </summary>
		internal double ValueEpsilon
		{
			get
			{
				double span;
				if (_isLogarithmic && _minimum > 0 && _maximum > 0)
					span = Math.Abs(Math.Log(_maximum) - Math.Log(_minimum));
				else
					span = Math.Abs(_maximum - _minimum);
				// For example, a 0..100 scale gives 1e-9.
				return span > 0 ? span * 1e-11 : 1e-11;
			}
		}

		/// <summary>
		/// Maps a scale value to its relative position: 0 at Minimum, 1 at Maximum, linearly or
		/// by logarithm, clamped to 0..1. NaN stays NaN. On a logarithmic scale a value that is
		/// not positive maps to 0. IsReversed is applied by the geometry, not here.
		/// </summary>
		/// <example>On a 0..100 scale 25 gives 0.25; on a logarithmic 1..1000 scale 10 gives 1/3.</example>
		internal double GetRelativeValue(double value)
		{
			if (double.IsNaN(value))
				return value;
			double result = GetRelativeValue(value, _minimum, _maximum);
			if (double.IsNaN(result))
				return 0;
			if (result < 0)
				return 0;
			if (result > 1)
				return 1;
			return result;
		}

		/// <summary>
		/// Maps <paramref name="value"/> to its relative position between <paramref name="from"/>
		/// (0) and <paramref name="to"/> (1), by logarithm on a logarithmic scale. Not clamped; an
		/// empty interval gives 0.
		/// </summary>
		internal double GetRelativeValue(double value, double from, double to)
		{
			if (_isLogarithmic)
			{
				if (value <= 0 || from <= 0 || to <= 0)
					return double.NaN;
				value = Math.Log(value);
				from = Math.Log(from);
				to = Math.Log(to);
			}
			double span = to - from;
			if (span == 0)
				return 0;
			return (value - from) / span;
		}

		/// <summary>
		/// Maps a relative position (0 at Minimum, 1 at Maximum) back to a scale value; the inverse
		/// of <see cref="GetRelativeValue(double)"/>. NaN stays NaN.
		/// </summary>
		internal double GetValueForAngle(double relative)
		{
			if (double.IsNaN(relative))
				return relative;
			if (_isLogarithmic && _minimum > 0 && _maximum > 0)
			{
				double lmin = Math.Log(_minimum);
				double lmax = Math.Log(_maximum);
				return Math.Exp((lmax - lmin) * relative + lmin);
			}
			return (_maximum - _minimum) * relative + _minimum;
		}

		/// <summary>
		/// Returns the value of a pointer on the gauge scale, clipped to Minimum..Maximum: the
		/// pointer MorePointers[<paramref name="pointerIndex"/>], or the main pointer for an index
		/// past the end of MorePointers. A negative index gives NaN. With <paramref name="immediate"/>
		/// the target value is returned, otherwise the value the pointer shows while it sweeps.
		/// </summary>
		internal double GetPointerValue(int pointerIndex, bool immediate)
		{
			if (pointerIndex < 0)
				return double.NaN;
			CynoLioPointer pointer = pointerIndex < _morePointers.Count ? _morePointers[pointerIndex] : _pointer;
			double value = immediate ? pointer.ScaledValue : pointer.SweepTickValue;
			if (double.IsNaN(value))
				return value;
			double min = Math.Min(_minimum, _maximum);
			double max = Math.Max(_minimum, _maximum);
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		/// <summary>
		/// Finds a shared image by name: first among the images of this gauge, then among those of
		/// its control. An empty name gives null.
		/// </summary>
		internal CommonImage GetCommonImage(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			CommonImage image = _commonImages[name];
			if (image == null && _container != null)
				image = _container.CommonImages[name];
			return image;
		}

		/// <summary>
		/// Raises the <see cref="FormatLabel"/> event for a label about to be drawn.
		/// </summary>
		internal void RaisePendingEvent(FormatLabelEventArgs e)
		{
			EventHandler<FormatLabelEventArgs> handler = FormatLabel;
			if (handler != null)
				handler(this, e);
		}

		#endregion value mapping

		#region container and geometry

		/// <summary>
		/// Gets the container (the engine of the control) that shows this gauge, or null. The
		/// gauge collection of the container sets it.
		/// </summary>
		internal GaugeContainer GaugeContainer
		{
			get { return _container; }
			set
			{
				if (_container != value)
				{
					EventHandler before = BeforeOwnerChanged;
					if (before != null)
						before(this, EventArgs.Empty);
					if (_container != null)
						_container.DetachEnabledGauge(this);
					_container = value;
					// Pointers may animate only with a container; they restart at their values.
					OnScaleChanged();
					EventHandler after = AfterOwnerChanged;
					if (after != null)
						after(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets whether the gauge is in a container.
		/// </summary>
		internal bool HasGaugeContainer
		{
			get { return _container != null; }
		}

		/// <summary>
		/// Gets whether the gauge is in a container that has finished its initialization.
		/// </summary>
		internal bool IsInitialized
		{
			get { return _container != null && !_container.IsInitializing; }
		}

		/// <summary>
		/// Gets whether the gauge has been disposed.
		/// </summary>
		internal bool IsDisposed
		{
			get { return _isDisposed; }
		}

		/// <summary>
		/// Gets whether the elements of the gauge can be hit-tested: the gauge is visible and
		/// shown by a container.
		/// </summary>
		internal bool IsHitTestable
		{
			get { return _container != null && _visible; }
		}

		/// <summary>
		/// Gets the projection of the gauge: its rectangle in the control, worked out from the
		/// control's projection and the gauge's <see cref="Viewport"/> when the container updates it.
		/// </summary>
		internal ContainerProjectionInfo CPI
		{
			get { return _cpi; }
		}

		/// <summary>
		/// Gets the geometry (pixel layout) of the gauge for its current projection.
		/// </summary>
		internal CynoLioGeometry InternalState
		{
			get
			{
				if (_geometry == null)
					_geometry = CreateGeometry();
				ProjectionInfo pi = _cpi;
				// The layout is cheap to work out, so it always follows the current properties.
				_geometry.Update(pi.X, pi.Y, pi.Width, pi.Height);
				return _geometry;
			}
		}

		/// <summary>
		/// Gets or sets whether the pointers of the gauge may animate in the current paint. The
		/// container clears it for every gauge at the start of each paint, so clearing it also
		/// makes the scale decorators start afresh: the values their sequences used are forgotten.
		/// </summary>
		internal bool Animatable
		{
			get { return _animatable; }
			set
			{
				_animatable = value;
				if (!value && _geometry != null)
					_geometry.ResetSequences();
			}
		}

		/// <summary>
		/// Gets whether the scale of the gauge moves with its value, so nothing of it can be cached.
		/// </summary>
		internal virtual bool SlidingScale
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets whether some decorators of this gauge that share scale sequences (marks and
		/// labels with a sequence number) are painted over the cached background in the current
		/// paint, so the values used in the cached pass must be kept for them.
		/// </summary>
		internal bool UseFilter
		{
			get { return _useFilter; }
			set { _useFilter = value; }
		}

		/// <summary>
		/// Opens a bracket over the values used by the scale sequences. With
		/// <paramref name="cached"/> true (called right after the cached background is painted) the
		/// values used so far are stored, to be given back to every later paint that reuses that
		/// background. With false (called before the shadow pass of decorators that share
		/// sequences) the shadow pass records its values apart, starting from those used so far.
		/// </summary>
		internal void BeginPaintFilter(bool cached)
		{
			CynoLioGeometry geometry = InternalState;
			if (cached)
				geometry.StoreSequences();
			else
				geometry.BeginSeparatePass();
		}

		/// <summary>
		/// Closes the bracket opened by <see cref="BeginPaintFilter"/>. With
		/// <paramref name="cached"/> true (called after each drawing of the cached background) the
		/// stored values are given back; with false the values of the shadow pass are dropped, so
		/// the normal pass that follows finds them free.
		/// </summary>
		internal void EndPaintFilter(bool cached)
		{
			CynoLioGeometry geometry = InternalState;
			if (cached)
				geometry.RestoreSequences();
			else
				geometry.EndSeparatePass();
		}

		/// <summary>
		/// Repaints the control showing the gauge; <paramref name="clearCache"/> also drops the
		/// cached background and foreground.
		/// </summary>
		internal void Invalidate(bool clearCache)
		{
			GaugeContainer container = _container;
			if (container != null)
				container.Invalidate(clearCache);
		}

		/// <summary>
		/// The scale or the layout changed: every pointer jumps to its value on the new scale and
		/// the cache is dropped.
		/// </summary>
		private void OnScaleChanged()
		{
			if (_pointer != null)
			{
				_pointer.UpdateTimings(true);
				foreach (CynoLioPointer pointer in _morePointers)
					pointer.UpdateTimings(true);
			}
			Invalidate(true);
		}

		#endregion container and geometry

		#region notifications

		/// <summary>
		/// Called by a pointer after its value changed.
		/// </summary>
		internal void OnValueChanged(CynoLioPointer pointer)
		{
			EventHandler handler = PointerValueChanged;
			if (handler != null)
				handler(pointer, EventArgs.Empty);
		}

		/// <summary>
		/// Called by the main pointer after its value changed.
		/// </summary>
		internal void OnMainValueChanged()
		{
			EventHandler handler = ValueChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called by the control when the gauge is clicked.
		/// </summary>
		internal void OnMouseClickInternal(MouseEventArgs e)
		{
			MouseEventHandler handler = MouseClick;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Called by the control when the gauge is double-clicked.
		/// </summary>
		internal void OnMouseDoubleClickInternal(MouseEventArgs e)
		{
			MouseEventHandler handler = MouseDoubleClick;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// A drag of <paramref name="pointer"/> starts; <paramref name="value"/> is its value
		/// before the drag.
		/// </summary>
		internal void OnPointerStartValueUpdate(CynoLioPointer pointer, MouseEventArgs e, double value)
		{
		}

		/// <summary>
		/// The dragged pointer moved: it takes the value under the mouse. Points that map to no
		/// value (NaN) leave it where it is.
		/// </summary>
		internal void OnPointerValueUpdate(CynoLioPointer pointer, MouseEventArgs e, double value)
		{
			if (!double.IsNaN(value))
				pointer.Value = value;
		}

		/// <summary>
		/// A drag of <paramref name="pointer"/> ends with the value <paramref name="value"/>.
		/// </summary>
		internal void OnPointerEndValueUpdate(CynoLioPointer pointer, MouseEventArgs e, double value)
		{
		}

		/// <summary>
		/// A drag was cancelled: the pointer gets back the value it had before the drag.
		/// </summary>
		internal void OnPointerRestoreValue(CynoLioPointer pointer, MouseEventArgs e, double value)
		{
			pointer.Value = value;
		}

		#endregion notifications

		#region data binding

		/// <summary>
		/// Re-creates the data bindings of the gauge, so they bind in the current binding context
		/// (the gauge's own, or that of its control) and read from the data context when it is set.
		/// </summary>
		internal void SetupBindings()
		{
			if (_dataBindings == null || _dataBindings.Count == 0)
				return;
			Binding[] bindings = new Binding[_dataBindings.Count];
			for (int i = 0; i < bindings.Length; i++)
				bindings[i] = _dataBindings[i];
			_dataBindings.Clear();
			foreach (Binding binding in bindings)
			{
				// With a data context, every binding reads the same member of the data context.
				Binding b = binding;
				if (_dataContext != null && binding.DataSource != _dataContext)
					b = new Binding(binding.PropertyName, _dataContext, binding.BindingMemberInfo.BindingMember);
				_dataBindings.Add(b);
			}
		}

		#endregion data binding

		#region IGaugeElementOwner, IGaugeHelper

		CynoLioBase IGaugeElementOwner.Gauge
		{
			get { return this; }
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer
		{
			get { return _container; }
		}

		void IGaugeElementOwner.Invalidate(bool clearCache)
		{
			Invalidate(clearCache);
		}

		bool IGaugeHelper.IsInnerEnabled()
		{
			return _enabled && _container != null && ((IGaugeHelper)_container).IsInnerEnabled();
		}

		/// <summary>
		/// Paints the visible shapes of <paramref name="shapes"/> in the projection of the gauge.
		/// </summary>
		void IGaugeHelper.PaintCustomShapes(Graphics g, ShapeCollection shapes)
		{
			_cpi.PaintShapes(g, shapes, _spi1);
		}

		/// <summary>
		/// Returns the region of <paramref name="shape"/> in the projection of the gauge, scaled
		/// by <paramref name="factor"/>, or null when the shape projects to nothing.
		/// </summary>
		Region IGaugeHelper.CreateScaledRegion(CynoLioFilledShape shape, double factor)
		{
			return _cpi.CreateScaledRegion(shape, factor, _spi2);
		}

		CynoLioFilledShape IGaugeHelper.FindShape(string shapeName)
		{
			return GaugeHelper.FindShape(shapeName, _faceShapes, _coverShapes);
		}

		void IGaugeHelper.OnMouseEnter(object item)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseEnter(item);
		}

		void IGaugeHelper.OnMouseLeave(object item)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseLeave(item);
		}

		void IGaugeHelper.OnMouseHover(object item)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseHover(item);
		}

		void IGaugeHelper.OnClick(object item)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnClick(item);
		}

		void IGaugeHelper.OnMouseDown(object item, MouseEventArgs e)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseDown(item, e);
		}

		void IGaugeHelper.OnMouseMove(object item, MouseEventArgs e)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseMove(item, e);
		}

		void IGaugeHelper.OnMouseUp(object item, MouseEventArgs e)
		{
			if (_container != null)
				((IGaugeHelper)_container).OnMouseUp(item, e);
		}

		void IGaugeHelper.SetHotSpotHtmlItem(object item)
		{
			if (_container != null)
				((IGaugeHelper)_container).SetHotSpotHtmlItem(item);
		}

		#endregion IGaugeElementOwner, IGaugeHelper

		/// <summary>
		/// Returns the type name of the gauge and its name.
		/// </summary>
		public override string ToString()
		{
			string result = GetType().Name;
			string name = Name;
			if (name.Length > 0)
				result = string.Format("{0} [{1}]", result, name);
			return result;
		}

		/// <summary>
		/// Gets the name from which unique names of sited gauges are made ("c1RadialGauge" gives
		/// "c1RadialGauge1", "c1RadialGauge2"...).
		/// </summary>
		internal string BaseName
		{
			get
			{
				string name = GetType().Name;
				return char.ToLowerInvariant(name[0]) + name.Substring(1);
			}
		}
	}
	#endregion CynoLioBase
}
