using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using C1;
using C1.Util.Licensing;
using C1.Win.CynoLio.BulletGraph;
using C1.Win.CynoLio.Localization;
using C1.Win.C1Themes.Shared;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// This object defines the scale that is shown on a <see cref="C1BulletGraph"/> object.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class BulletGraphScale
	{
		private const double c_DefaultInterval = 10d;

		internal BulletGraphScale()
		{
			// The marks and pointer are created with no border. The pointer is hidden because the
			// scale shows it only if something makes it visible.
			Marks = new CynoLioMarks();
			Marks.Border.LineStyle = CynoLioBorderStyle.None;

			Labels = new CynoLioLabels();

			Pointer = new CynoLioSingleMark();
			Pointer.Border.LineStyle = CynoLioBorderStyle.None;
			Pointer.Visible = false;

			// An empty format leaves the label number formatting to CynoLioLabels. It is also the
			// value that ShouldSerialize treats as the default.
			Format = "";

			// Both intervals start at c_DefaultInterval, which equals 10, so a 0 to 100 range
			// shows 11 marks and 11 labels: 0, 10, and so on up to 100.
			MarksInterval = c_DefaultInterval;
			LabelsInterval = c_DefaultInterval;
		}

		/// <summary>
		/// Indicates whether the control displays scale marks at runtime.
		/// </summary>
		[C1Category("Appearance"), C1Description("BulletGraphScale.ShowMarks")]
		[DefaultValue(true)]
		public bool ShowMarks
		{
			get
			{
				return Marks.Visible;
			}
			set
			{
				Marks.Visible = value;
			}
		}

		/// <summary>
		/// Indicates whether the control displays scale labels at runtime.
		/// </summary>
		[C1Category("Appearance"), C1Description("BulletGraphScale.ShowLabels")]
		[DefaultValue(true)]
		public bool ShowLabels
		{
			get
			{
				return Labels.Visible;
			}
			set
			{
				Labels.Visible = value;
			}
		}

		/// <summary>
		/// Standard or custom numeric format string for the labels.
		/// </summary>
		[C1Category("Appearance"), C1Description("CynoLioLabels.Format")]
		[DefaultValue(""), Localizable(true)]
		public string Format
		{
			get
			{
				return Labels.Format;
			}
			set
			{
				Labels.Format = value;
			}
		}

		/// <summary>
		/// Value interval to draw each scale mark.
		/// </summary>
		[C1Category("Data"), C1Description("BulletGraphScale.ScaleInterval")]
		[DefaultValue(c_DefaultInterval)]
		public double MarksInterval
		{
			get
			{
				return Marks.Interval;
			}
			set
			{
				Marks.Interval = value;
			}
		}

		/// <summary>
		/// Value interval to draw each scale label.
		/// </summary>
		[C1Category("Data"), C1Description("BulletGraphScale.LabelsInterval")]
		[DefaultValue(c_DefaultInterval)]
		public double LabelsInterval
		{
			get
			{
				return Labels.Interval;
			}
			set
			{
				Labels.Interval = value;
			}
		}

		internal CynoLioSingleMark Pointer { get; private set; }
		internal CynoLioMarks Marks { get; private set; }
		internal CynoLioLabels Labels { get; private set; }

		internal bool ShouldSerialize()
		{
			// This must agree with Reset and the DefaultValue attributes. Any value that differs
			// from its default causes the whole scale to be serialized.
			return !ShowMarks || !ShowLabels
				|| MarksInterval != c_DefaultInterval || LabelsInterval != c_DefaultInterval
				|| Format != "";
		}

		internal void Reset()
		{
			ShowMarks = true;
			ShowLabels = true;
			MarksInterval = c_DefaultInterval;
			LabelsInterval = c_DefaultInterval;
			Format = "";
		}
	}

	#region C1BulletGraph
	/// <summary>
	/// This control shows a bullet graph.
	/// </summary>
	[ToolboxItem(true), ToolboxBitmap(typeof(CynoLio), "CynoLio.png")]
	[LicenseProvider()]
	[C1Description("C1BulletGraph")]
	[Designer(typeof(C1.Win.CynoLio.Design.C1BulletGraphDesigner))]
	public class C1BulletGraph : System.Windows.Forms.Control, GaugeHost, ISupportInitialize, IC1ThemeControl
	{
		BulletGraphRenderer _mediator;
		private GaugeContainer _container;
		private const double c_defaultMinimum = 0d;
		private const double c_defaultMaximum = 100d;
		private const double c_defaultTarget = 75d;

		public C1BulletGraph()
		{
			// The license check runs before any setup, so an invalid license stops construction
			// before the container is created.
			C1.Util.Licensing.ProviderInfo.Validate(typeof(C1BulletGraph), this);

			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// The graph only displays values, so it never takes focus.
			this.SetStyle(ControlStyles.Selectable, false);
			_container = new GaugeContainer(this);
			_mediator = new BulletGraphRenderer(_container);
			// Initialization is switched off only once the container and mediator both exist.
			// Until then, OnBindingContextChanged does not pass a binding context to the
			// container.
			_container.IsInitializing = false;
		}

		/// <summary>
		/// The smallest value that can be displayed.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Minimum")]
		[DefaultValue(c_defaultMinimum)]
		public double Minimum
		{
			get
			{
				return _mediator.Minimum;
			}
			set
			{
				_mediator.Minimum = value;
			}
		}

		/// <summary>
		/// The largest value that can be displayed on the gauge.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Maximum")]
		[DefaultValue(c_defaultMaximum)]
		public double Maximum
		{
			get
			{
				return _mediator.Maximum;
			}
			set
			{
				_mediator.Maximum = value;
			}
		}

		/// <summary>
		/// A reference value considered good for the measure.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Good")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public BulletGraphRange Good
		{
			get
			{
				return _mediator.GoodRange;
			}
		}

		/// <summary>
		/// Indicates whether the Good range should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeGood()
		{
			return _mediator.GoodRange.ShouldSerialize();
		}

		/// <summary>
		/// Resets the Good range
		/// </summary>
		protected internal void ResetGood()
		{
			_mediator.GoodRange.Reset();
		}

		/// <summary>
		/// A reference value considered bad for the measure.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Bad")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public BulletGraphRange Bad
		{
			get
			{
				return _mediator.BadRange;
			}
		}

		/// <summary>
		/// Indicates whether the Bad range should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeBad()
		{
			return _mediator.BadRange.ShouldSerialize();
		}

		/// <summary>
		/// Resets the Bad range
		/// </summary>
		protected internal void ResetBad()
		{
			_mediator.BadRange.Reset();
		}


		/// <summary>
		/// The target value for the measure.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Target")]
		[DefaultValue(c_defaultTarget)]
		public double Target
		{
			get
			{
				return _mediator.TargetValue;
			}
			set
			{
				_mediator.TargetValue = value;
			}
		}

		/// <summary>
		/// <see cref="BulletGraphScale"/> object that defines the appearance of the graph scale.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1BulletGraph.GraphScale")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public BulletGraphScale GraphScale
		{
			get
			{
				return _mediator.Scale;
			}
		}

		/// <summary>
		/// Indicates whether the GraphScale property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeGraphScale()
		{
			return _mediator.Scale.ShouldSerialize();
		}

		/// <summary>
		/// Resets the Graph Scale object.
		/// </summary>
		protected internal void ResetGraphScale()
		{
			_mediator.Scale.Reset();
		}

		/// <summary>
		/// Current value of the graph.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Value")]
		[DefaultValue(0d)]
		public double Value
		{
			get
			{
				return _mediator.Value;
			}
			set
			{
				_mediator.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the graph origin.
		/// </summary>
		[C1Category("Data"), C1Description("C1BulletGraph.Origin")]
		[DefaultValue(0d)]
		public double Origin
		{
			get
			{
				return _mediator.From;
			}
			set
			{
				_mediator.From = value;
			}
		}

		/// <summary>
		/// Orientation of a C1LinearGauge.
		/// </summary>
		/// <remarks>
		/// C1LinearGauge can be vertically or horizontally oriented.
		/// Vertical C1LinearGauge is like a thermometer, while horizontal C1LinearGauge is like a slider.
		/// The labels and ticks will be a placed at the appropriate sides of the scale.
		///	</remarks>
		[C1Category("Appearance"), C1Description("C1LinearGauge.Orientation")]
		[DefaultValue(CynoLioOrientation.Horizontal)]
		public CynoLioOrientation Orientation
		{
			get
			{
				return _mediator.Orientation;
			}
			set
			{
				_mediator.Orientation = value;
			}
		}

		/// <summary>
		/// Indicates whether scale values should appear in reversed order (from Maximum to Minimum).
		/// </summary>
		[C1Category("Behavior"), C1Description("CynoLioBase.IsReversed")]
		[DefaultValue(false)]
		public bool IsReversed
		{
			get
			{
				return _mediator.IsReversed;
			}
			set
			{
				_mediator.IsReversed = value;
			}
		}

		/// <summary>
		/// <see cref="BulletGraphCaption"/> object that defines the appearance of the graph caption.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1BulletGraph.Caption")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
		public BulletGraphCaption Caption
		{
			get
			{
				return _mediator.Caption;
			}
		}

		/// <summary>
		/// Indicates whether the Caption property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeCaption()
		{
			return _mediator.Caption.ShouldSerialize();
		}

		/// <summary>
		/// Resets the Caption object.
		/// </summary>
		protected internal void ResetCaption()
		{
			_mediator.Caption.Reset();
		}

		/// <summary>
		/// Gets C1BulletGraph styles.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[C1Description("C1BulletGraph.Styles")]
		[C1Category("Appearance")]
		public BulletGraphTheme Styles
		{
			get
			{
				return _mediator.CurrentTheme;
			}
		}

		/// <summary>
		/// Determines whether to serialize the BulletGraphTheme object or not.
		/// </summary>
		protected internal bool ShouldSerializeStyles()
		{
			return !_mediator.CurrentTheme.IsDefault;
		}

		/// <summary>
		/// Resets the BulletGraphTheme object to its default value.
		/// </summary>
		protected internal void ResetStyles()
		{
			_mediator.CurrentTheme.Reset();
		}

		/// <summary>
		/// Indicates whether the control displays value text at runtime.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1BulletGraph.ShowValue")]
		[DefaultValue(false)]
		public bool ShowValue
		{
			get
			{
				return _mediator.ShowValue;
			}
			set
			{
				_mediator.ShowValue = value;
			}
		}

		internal C1LinearGauge _linearGauge
		{
			get
			{
				// The container's first item is treated as the linear gauge. If it is not a
				// C1LinearGauge, this property is null and Decorators and FaceShapes throw.
				return _container.Gauges[0] as C1LinearGauge;
			}
		}

		#region Private

		/// <summary>
		/// Gets the <see cref="DecoratorCollection"/> for this <see cref="C1BulletGraph"/>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public DecoratorCollection Decorators
		{
			get
			{
				return _linearGauge.Decorators;
			}
		}

		/// <summary>
		/// Gets the <see cref="ShapeCollection"/> for this <see cref="CynoLioBase"/> face.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public ShapeCollection FaceShapes
		{
			get
			{
				return _linearGauge.FaceShapes;
			}
		}
		#endregion Private
		
		#region Public methods

		/// <summary>
		/// Creates a <see cref="Image"/> representation of <see cref="C1BulletGraph"/> control.
		/// </summary>
		/// <returns><see cref="Image"/> with the <see cref="PixelFormat"/>.Format32bppArgb pixel format.</returns>
		/// <seealso cref="Render(Graphics,Int32,Int32)"/>
		public System.Drawing.Image GetImage()
		{
			return this.GetImage(this.Width, this.Height);
		}

	    /// <summary>
		/// Creates a <see cref="Image"/> representation of <see cref="C1BulletGraph"/> control.
		/// </summary>
		/// <param name="width">The width of the <see cref="Image"/> object.</param>
		/// <param name="height">The height of the <see cref="Image"/> object.</param>
		/// <returns><see cref="Image"/> with the <see cref="PixelFormat"/>.Format32bppArgb pixel format.</returns>
		/// <seealso cref="Render(Graphics,Int32,Int32)"/>
		public System.Drawing.Image GetImage(int width, int height)
		{
			return GetImage(width, height, PixelFormat.Format32bppArgb);
		}

		/// <summary>
		/// Creates a <see cref="Image"/> representation of <see cref="C1BulletGraph"/> control.
		/// </summary>
		/// <param name="width">The width of the <see cref="Image"/> object.</param>
		/// <param name="height">The height of the <see cref="Image"/> object.</param>
		/// <param name="format">The <see cref="PixelFormat"/> enumeration value.</param>
		/// <returns><see cref="Image"/> with the specified pixel format.</returns>
		/// <seealso cref="Render(Graphics,Int32,Int32)"/>
		/// <exception cref="ArgumentException">Thrown under following condition: <br/>
		/// - The width of the specified bitmap is less or equal to zero. <br/>
		/// - The height of the specified bitmap is less or equal to zero. <br/>
		/// </exception>
		public System.Drawing.Image GetImage(int width, int height, PixelFormat format)
		{
			// The control's background image and layout are passed along, so the image matches the
			// on-screen look.
			return _mediator.GetImage(width, height, format, BackgroundImage, BackgroundImageLayout);
		}

		/// <summary>
		/// Draw C1BulletGraph within the specified bounds.
		/// </summary>
		/// <seealso cref="GetImage(Int32,Int32,PixelFormat)"/>
		public void Render(Graphics g, int width, int height)
		{
			_mediator.Draw(g, width, height, false, BackgroundImage, BackgroundImageLayout);
		}

		/// <summary>
		/// Draw C1BulletGraph within the specified bounds.
		/// </summary>
		/// <seealso cref="GetImage(Int32,Int32,PixelFormat)"/>
		public void Render(Graphics g, int x, int y, int width, int height)
		{
			// Unlike the width and height overload, this one draws without the control's
			// background image.
			_mediator.Draw(g, x, y, width, height, false, null, ImageLayout.None);
		}

		/// <summary>
		/// Show C1BulletGraph AboutBox.
		/// </summary>
		public void ShowAboutBox()
		{
			C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
		}
		#endregion Public methods

		#region Control Members

		/// <summary>
		/// Gets the default size of <see cref="C1BulletGraph"/>.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// The default 200 by 50 size suits the default Horizontal orientation.
				return new Size(200, 50);
			}
		}

		/// <summary>
		/// Called whenever the <see cref="BindingContext"/> property has changed. 
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);

			// A binding context is skipped while ISupportInitialize is between BeginInit and
			// EndInit, and after disposal. A null context never replaces the container's current
			// one.
			if (!this._container.IsInitializing && !IsDisposed)
			{
				BindingContext bindingContext = this.BindingContext;

				if (bindingContext != null)
				{
					this._container.BindingContext = bindingContext;
				}
			}
		}

		/// <summary>
		/// Called whenever the <see cref="Control"/> is painted on screen.
		/// </summary>
		/// <param name="pe">A <see cref="PaintEventArgs"/> indicates control paint event data.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			GaugeContainer container = _container;
			// Changes are collected before painting, so the render below sees the current state
			// even when it is skipped for a designer selection.
			container.TryInvalidate();
			// While the designer has the control selected, the gauge is not drawn and base.OnPaint
			// is not called, but the animation timer and change flags are still updated below.
			if (!container.UpdateSuspended)
			{
				Render(pe.Graphics, Width, Height);
				base.OnPaint(pe);
			}
			// Render can run user code and raise events, so disposal is checked again before
			// touching the container's timer and change state.
			if (!IsDisposed)
			{
				container.OnInnerEnabledChanged();
				// This clears the pending-change state only after this paint has used it. If it
				// ran before TryInvalidate, the next paint would miss the changes.
				container.SendWaitingState();
			}
		}

		/// <summary>
		/// Occurs when the <see cref="C1BulletGraph"/> is sized or resized.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Both the cached dynamic image and the size cache depend on the client size, so both
			// are refreshed on every resize.
			_mediator.UpdateCaption();
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when the <see cref="Control.FontProperty"/> font has been changed. 
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The mediator's default font is updated only while its base styles are alive. During
			// disposal, a font change still invalidates the gauges but does not reach disposed
			// styles.
			if (!IsDisposed && !_mediator.StyleManager.IsDisposed)
			{
				_mediator.Font = Font;
			}
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when changed forecolor property.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when changed backcolor property.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when changed backgroud image property.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnBackgroundImageChanged(EventArgs e)
		{
			base.OnBackgroundImageChanged(e);
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when changed backgroud image layout property.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnBackgroundImageLayoutChanged(EventArgs e)
		{
			base.OnBackgroundImageLayoutChanged(e);
			_container.Invalidate(true);
		}

		/// <summary>
		/// Occurs when changed the Enabled property of the <see cref="Control"/>.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (!IsDisposed)
			{
				GaugeContainer container = _container;
				if (Enabled)
				{
					// Setting this flag makes mouse tracking resume once the control is enabled
					// again.
					container.ControlEnabled = true;
				}
				else
				{
					// clear caches for disabled gauges
					container.HoveredItem = null;
					container.PressedItem = null;
					container.LeftButtonPressed = false;
					container.CheckDragging = false;
					container.DraggingMode = false;
					container.ControlEnabled = false;
					container.ClearEnabledGauge();
					container.HotSpotList.Clear();
				}
				container.Invalidate(true);
			}
		}

		/// <summary>
		/// Occurs when changed the Visible property of the <see cref="Control"/>.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> indicates control event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// A control that has become visible and is enabled re-enables mouse tracking. A
			// disabled one keeps mouse tracking off.
			if (!IsDisposed && Enabled)
			{
				_container.ControlEnabled = true;
			}
		}

		#endregion Control Members

		#region ISupportInitialize Members

		/// <summary>
		/// Signals the object that initialization is starting
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			_container.IsInitializing = true;
		}

		/// <summary>
		/// Signals the object that initialization is complete
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			// The size cache is rebuilt after initialization ends, because resizes made during
			// designer initialization may have happened while the cache was out of date.
			_container.IsInitializing = false;
			_container.Invalidate(true);
		}
		#endregion ISupportInitialize Members
		
		#region IDisposable Members

		/// <summary>
		/// An override of base <see cref="Control.Dispose(bool)"/>.
		/// </summary>
		/// <param name="disposing">Set to True to indicate explicit dispose called, False to indicate dispose called from destructor.</param>
		protected override void Dispose(bool disposing)
		{
			// The mediator is disposed before the container it was built around. The null checks
			// cover a constructor that failed before these fields were set.
			if (disposing)
			{
				_mediator?.Dispose();
				_container?.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion IDisposable Members

		#region IC1ThemeControl Members
		/// <summary>
		/// Notifies the C1BulletGraph control that the theme was changed.
		/// </summary>
		/// <param name="newTheme">The new theme.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(Object newTheme)
		{
			if (newTheme != null)
			{
				// This is the theme resolver key for the bullet graph's common back color. A theme
				// that lacks this key falls through to the conditional reset.
				string backColorKey = "CynoLio\\BulletGraph\\Common\\BackColor";
				var resolver = new ThemeApplier(newTheme);
				if (resolver.HasValue(backColorKey))
				{
					// The theme color is stored as well as applied, so a later theme change or
					// removal can tell whether BackColor still came from a theme.
					this.BackColor = _defaultBackColorValue = resolver.GetColor(backColorKey);
				}
				else
				{
					this.TestResetDefaultBackColor();
				}
			}
			else
				this.TestResetDefaultBackColor();
			// Styles follow the new theme even when it is null, so removing a theme also reaches
			// the styles, not just the back color.
			_mediator.ApplyTheme(newTheme);
		}

		private void TestResetDefaultBackColor()
		{
			// The back color is reset only if it still holds the value a theme last applied. A
			// back color the user set by hand differs from that value and is kept.
			if (object.Equals(BackColor, this._defaultBackColorValue))
			{
				_defaultBackColorValue = Color.Empty;
				this.ResetBackColor();
			}
		}

		private Color _defaultBackColorValue = Color.Empty;

		#endregion IC1ThemeControl Members

		void GaugeHost.RequestRedraw()
		{
			Invalidate();
		}
	}
	#endregion C1BulletGraph
}
