using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// The base class for the face and cover shapes of a <see cref="CynoLio"/> control or of a gauge.
	/// </summary>
	/// <remarks>
	/// A shape is placed by its <see cref="Viewport"/> (the area it is drawn in, relative to the
	/// owner's area) and by its centre point (<see cref="CenterPointX"/>, <see cref="CenterPointY"/>,
	/// fractions of that area). Shapes are drawn in the order of their <see cref="ShapeCollection"/>:
	/// face shapes below the other gauge elements, cover shapes above them.
	/// </remarks>
	public abstract class CynoLioBaseShape : IDisposable, IGaugeElementOwner, IGaugeElement
	{
		/// <summary>
		/// The owner of a set of shapes (a <see cref="ShapeCollection"/>) as it takes part in the
		/// two-pass painting of the container.
		/// </summary>
		internal interface IShapeOwner : IPainter
		{
		}

		#region Fields

		/// <summary>
		/// Set and cleared only by the owning ShapeCollection. A shape may have one owner at a time.
		/// </summary>
		private IGaugeHelper _owner;
		private string _name = string.Empty;
		private bool _visible = true;
		private bool _hitTestable = false;
		/// <summary>
		/// Fractions of the viewport; 0.5 is its centre. They are also the default aspect pins
		/// passed to the viewport, so the centre point stays put when an aspect ratio is fixed.
		/// </summary>
		private double _centerPointX = 0.5;
		private double _centerPointY = 0.5;
		private CynoLioViewport _viewport;
		private CynoLioShadow _shadow;
		private ClippingCollection _clippings;
		/// <summary>
		/// The projection of the Draw in progress: recorded by GetX/GetY, used and cleared by
		/// DrawChildren. Null outside a Draw.
		/// </summary>
		private ProjectionInfo _drawInfo;
		/// <summary>
		/// The clip of the Graphics before InitGraphics bounded it; put back by DrawChildren.
		/// </summary>
		private Region _savedClip;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes the common parts of a shape.
		/// </summary>
		internal CynoLioBaseShape()
		{
			_viewport = new CynoLioViewport(this);
			_shadow = new CynoLioShadow(this, false);
			_clippings = new ClippingCollection(this);
		}

		#endregion

		#region Slots for the derived shapes

		/// <summary>
		/// The name of the XML element that holds this kind of shape.
		/// </summary>
		internal abstract string GetTagName();

		/// <summary>
		/// Creates an empty shape of the same kind.
		/// </summary>
		internal abstract CynoLioBaseShape CreateInstance();

		/// <summary>
		/// Draws the shape. <paramref name="pi"/> is the shape's projection as computed by its
		/// viewport: the view rectangle in pixels and the scale of the logical units.
		/// </summary>
		internal abstract void Draw(Graphics g, ProjectionInfo pi);

		/// <summary>
		/// Reads the shape's properties from its XML element. Derived shapes call the base first and
		/// then read their own attributes.
		/// </summary>
		internal virtual void ReadXml(XmlNode node)
		{
			this.Name = XmlUtil.Read(node, "name", string.Empty);
			this.Visible = XmlUtil.Read(node, "visible", true);
			this.HitTestable = XmlUtil.Read(node, "hitTestable", false);
			this.CenterPointX = XmlUtil.Read(node, "centerPointX", 0.5);
			this.CenterPointY = XmlUtil.Read(node, "centerPointY", 0.5);

			// Missing sub-elements read as the empty node, which resets them to their defaults.
			_viewport._Load(XmlUtil.GetSubNode(node, "viewport"));
			_shadow.Read(XmlUtil.GetSubNode(node, "shadow"));

			// The clippings are replaced, not merged; each is added before it is loaded so that it
			// has its owner while loading.
			_clippings.Clear();
			foreach (XmlNode subNode in node.SelectNodes("clippings/clipping"))
			{
				CynoLioClipping clip = new CynoLioClipping();
				_clippings.Add(clip);
				clip.Load(subNode);
			}
		}

		/// <summary>
		/// Writes the shape's attributes. Only attributes may be written here, because derived
		/// shapes add theirs after the base call; sub-elements go in <see cref="WriteSubElements"/>.
		/// The defaults match those of <see cref="ReadXml"/>.
		/// </summary>
		internal virtual void WriteXml(XmlWriter writer)
		{
			XmlUtil.Write(writer, "name", _name, string.Empty);
			XmlUtil.Write(writer, "visible", _visible, true);
			XmlUtil.Write(writer, "hitTestable", _hitTestable, false);
			XmlUtil.Write(writer, "centerPointX", _centerPointX, 0.5);
			XmlUtil.Write(writer, "centerPointY", _centerPointY, 0.5);
		}

		/// <summary>
		/// Writes the sub-elements (viewport, shadow, clippings), after all attributes.
		/// </summary>
		internal virtual void WriteSubElements(XmlWriter writer)
		{
			if (GaugeHelper.ShouldSerialize(_viewport))
				_viewport._Save(writer, "viewport");
			if (GaugeHelper.ShouldSerialize(_shadow))
				_shadow.Write(writer, "shadow");
			if (_clippings.Count > 0)
			{
				writer.WriteStartElement("clippings");
				foreach (CynoLioClipping clip in _clippings)
					clip.Save(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Copies the properties of <paramref name="src"/> into this shape (argument to this). The
		/// owner is not copied. Derived shapes call the base first and then copy their own fields.
		/// </summary>
		internal virtual void Assign(CynoLioBaseShape src)
		{
			_name = src._name;
			_visible = src._visible;
			_hitTestable = src._hitTestable;
			_centerPointX = src._centerPointX;
			_centerPointY = src._centerPointY;
			_viewport._CopyFrom(src._viewport);
			_shadow.Clone(src._shadow);
			_clippings.Clear();
			foreach (CynoLioClipping clip in src._clippings)
				_clippings.Add((CynoLioClipping)((ICloneable)clip).Clone());
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the shape as one XML element named by its kind ("rectangle", "sector", "segment",
		/// "caption"), with its properties as attributes and sub-elements.
		/// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement(GetTagName());
			WriteXml(writer);
			WriteSubElements(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Creates an empty shape for an XML element name written by <see cref="Save"/>, or null for
		/// a name that is not a shape.
		/// </summary>
		internal static CynoLioBaseShape CreateByTagName(string tagName)
		{
			switch (tagName)
			{
				case "rectangle":
					return new CynoLioRectangle();
				case "sector":
					return new CynoLioSector();
				case "segment":
					return new CynoLioSegment();
				case "caption":
					return new CynoLioCaption();
			}
			return null;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the name of the shape. Clippings refer to shapes by this name.
		/// </summary>
		[C1Category("Misc")]
		[C1Description("CynoLioBaseShape.Name", "The name of the shape; clippings refer to the shape by this name.")]
		[DefaultValue("")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape is drawn.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBaseShape.Visible", "Indicates whether the shape is visible.")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shape is reported by hit-testing
		/// (GetItemAt of the control and the item mouse events).
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("CynoLioBaseShape.HitTestable", "Indicates whether the shape is reported by hit-testing.")]
		[DefaultValue(false)]
		public bool HitTestable
		{
			get { return _hitTestable; }
			set
			{
				if (_hitTestable != value)
				{
					_hitTestable = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the X coordinate of the shape's centre, as a fraction of its viewport width
		/// (0 is the left edge, 1 the right edge).
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioBaseShape.CenterPointX", "The X coordinate of the shape center (relative to the viewport width).")]
		[DefaultValue(0.5)]
		public double CenterPointX
		{
			get { return _centerPointX; }
			set
			{
				// NaN is ignored; any other value is allowed, so a shape may be centred outside
				// its viewport.
				if (_centerPointX != value && !double.IsNaN(value))
				{
					_centerPointX = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Y coordinate of the shape's centre, as a fraction of its viewport height
		/// (0 is the top edge, 1 the bottom edge).
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioBaseShape.CenterPointY", "The Y coordinate of the shape center (relative to the viewport height).")]
		[DefaultValue(0.5)]
		public double CenterPointY
		{
			get { return _centerPointY; }
			set
			{
				if (_centerPointY != value && !double.IsNaN(value))
				{
					_centerPointY = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets the area the shape is drawn in, relative to the area of its owner.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioBaseShape.Viewport", "Specifies the bounds of the shape working area.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(GenericExpandableConverter))]
		public CynoLioViewport Viewport
		{
			get { return _viewport; }
		}

		/// <summary>
		/// Gets or sets the shadow of the shape.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBaseShape.Shadow", "Encapsulates properties of the shadow.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ShadowExpandableConverter))]
		public CynoLioShadow Shadow
		{
			get { return _shadow; }
			set
			{
				// The held instance never changes; a non-null value has its properties copied in.
				if (value != null)
				{
					_shadow.Clone(value);
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Shadow"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeShadow()
		{
			return GaugeHelper.ShouldSerialize(_shadow);
		}

		/// <summary>
		/// Gets a collection of shapes to be used as a clipping region while the shape is drawn.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioBaseShape.Clippings", "Collection of shapes that form the clipping region.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClippingCollection Clippings
		{
			get { return _clippings; }
		}

		/// <summary>
		/// Determines whether the <see cref="Clippings"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeClippings()
		{
			return _clippings.Count > 0;
		}

		#endregion

		#region Owner

		/// <summary>
		/// The container or gauge whose shape collection holds this shape; null while unowned.
		/// Set by <see cref="ShapeCollection"/> only.
		/// </summary>
		internal IGaugeHelper Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		/// <summary>
		/// The container that draws this shape, or null while the shape is not owned by one.
		/// </summary>
		private GaugeContainer GetContainer()
		{
			return (_owner != null) ? _owner.GaugeContainer : null;
		}

		/// <summary>
		/// Asks the owner to repaint after a property change.
		/// </summary>
		internal void OnPropertyChanged()
		{
			if (_owner != null)
				_owner.Invalidate(true);
		}

		/// <summary>
		/// Called by <see cref="ShapeCollection.Move"/> after the shape changed its place in the
		/// drawing order; the owner repaints.
		/// </summary>
		internal void OnZOrderChanged()
		{
			OnPropertyChanged();
		}

		#endregion

		#region Drawing helpers for the derived shapes

		/// <summary>
		/// Prepares <paramref name="g"/> before the shape draws: applies the shape's
		/// <see cref="Clippings"/> to the clip (through the container). The rendering hints are
		/// those the container set for the whole paint. Must be paired with <see cref="DrawChildren"/>.
		/// </summary>
		internal void InitGraphics(Graphics g)
		{
			_drawInfo = null;
			GaugeContainer container = GetContainer();
			if (container != null && _clippings.Count > 0)
			{
				// The clip is first bounded to the visible area: some GDI+ implementations
				// (libgdiplus) cannot combine an unbounded clip with a shape, and the hit region is
				// later cut to this clip.
				_savedClip = g.Clip;
				g.SetClip(g.VisibleClipBounds, CombineMode.Intersect);
				container.ApplyClipOperations(g, _owner, this as CynoLioFilledShape, _clippings);
			}
		}

		/// <summary>
		/// The X coordinate (pixels) of the shape's centre within the view of <paramref name="pi"/>.
		/// </summary>
		internal float GetX(ProjectionInfo pi)
		{
			_drawInfo = pi;
			return (float)(pi.X + pi.Width * _centerPointX);
		}

		/// <summary>
		/// The Y coordinate (pixels) of the shape's centre within the view of <paramref name="pi"/>.
		/// </summary>
		internal float GetY(ProjectionInfo pi)
		{
			_drawInfo = pi;
			return (float)(pi.Y + pi.Height * _centerPointY);
		}

		/// <summary>
		/// True if the shape must hand its drawn outline to the container's hit-testing: it is
		/// hit-testable and owned by a container.
		/// </summary>
		internal bool NeedsHitRegion()
		{
			return _hitTestable && GetContainer() != null;
		}

		/// <summary>
		/// Registers the drawn outline (device coordinates, already clipped) with the container's
		/// hot-spot list, so that the shape is found at the points it covers.
		/// </summary>
		internal void SetHitRegion(CynoLioHitRegion hitRegion)
		{
			GetContainer().HotSpotList.Add(hitRegion);
		}

		/// <summary>
		/// Finishes the drawing of the shape (the transform of <paramref name="g"/> is already
		/// reset): draws the shadow of a filled shape and restores the clip that
		/// <see cref="InitGraphics"/> changed.
		/// </summary>
		/// <remarks>
		/// The shadow is the outline moved by the shadow offsets minus the outline itself, so it
		/// shows beside the shape as if drawn beneath it.
		/// </remarks>
		internal void DrawChildren(Graphics g)
		{
			ProjectionInfo pi = _drawInfo;

			CynoLioFilledShape filled = this as CynoLioFilledShape;
			if (filled != null && pi != null && IsShadowVisible())
			{
				Region outline = filled.CreateScaledRegion(pi, 1.0);
				if (outline != null)
				{
					Region shadow = outline.Clone();
					shadow.Translate((float)_shadow.OffsetXInternal, (float)_shadow.OffsetYInternal);
					shadow.Exclude(outline);
					using (SolidBrush brush = new SolidBrush(_shadow.ColorInternal))
					{
						g.FillRegion(brush, shadow);
					}
					shadow.Dispose();
					outline.Dispose();
				}
			}

			// Cleared last: building the outline above records the projection again.
			_drawInfo = null;

			GaugeContainer container = GetContainer();
			if (container != null)
				container.CompleteClipping(g);
			if (_savedClip != null)
			{
				g.SetClip(_savedClip, CombineMode.Replace);
				_savedClip.Dispose();
				_savedClip = null;
			}
		}

		/// <summary>
		/// Resolves the shadow values (common shadow, container defaults, pixel offsets) and tells
		/// whether it is visible. An unowned shape has no shadow.
		/// </summary>
		internal bool IsShadowVisible()
		{
			if (GetContainer() == null)
				return false;
			return _shadow.UpdateValues();
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Releases the shape: its clippings are removed. Called by
		/// <see cref="ShapeCollection.ClearAndDispose"/> after the shape left the collection.
		/// </summary>
		public void Dispose()
		{
			_clippings.Clear();
			_drawInfo = null;
		}

		#endregion

		#region IGaugeElementOwner, IGaugeElement

		CynoLioBase IGaugeElementOwner.Gauge
		{
			get { return _owner as CynoLioBase; }
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer
		{
			get { return GetContainer(); }
		}

		/// <summary>
		/// Changes of the viewport, shadow and clippings repaint the owner.
		/// </summary>
		void IGaugeElementOwner.Invalidate(bool clearCache)
		{
			if (_owner != null)
				_owner.Invalidate(clearCache);
		}

		bool IGaugeElement.IsEnabled()
		{
			return _visible && _hitTestable;
		}

		IGaugeHelper IGaugeElement.GetOwner()
		{
			return _owner;
		}

		#endregion

		/// <summary>
		/// Returns the kind and name of the shape, e.g. "CynoLioRectangle: Frame".
		/// </summary>
		/// <returns>A string that represents the shape.</returns>
		public override string ToString()
		{
			string kind = GetType().Name;
			return (_name.Length > 0) ? string.Format("{0}: {1}", kind, _name) : kind;
		}
	}
}
