using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Text;

using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
  //-----------------------------------------------------------------------------------
  // declarations

  /// <summary>
  /// Delegate for handling Gauge events.
  /// </summary>
  public delegate void ItemEventHandler( object sender, ItemEventArgs e );

  /// <summary>
  /// Delegate for handling Gauge events.
  /// </summary>
  public delegate void ItemMouseEventHandler( object sender, ItemMouseEventArgs e );

  /// <summary>
  /// Represents a gauge control.
  /// </summary>
  /// <seealso cref="GaugeContainer"/>
  /// <seealso cref="CynoLioLinear"/>
  /// <seealso cref="CynoLioRadial"/>
  /// <seealso cref="CynoLioLevelLinear"/>
  /// <seealso cref="CynoLioLevelRadial"/>
  /// <seealso cref="CynoLioLabelLinear"/>
  /// <seealso cref="CynoLioLabelRadial"/>
  /// <seealso cref="CynoLioPointerLinear"/>
  /// <seealso cref="CynoLioPointerRadial"/>
  [ToolboxItem( true )]
  [ToolboxBitmap( typeof( CynoLio ), "CynoLio.png" )]
  [System.ComponentModel.LicenseProvider()]
  [C1Description( "CynoLio", "Provides linear and radial gauge to display information graphically." )]
  [Designer(typeof(CynoLioDesigner))]
  [DefaultProperty( "Gauges" )]
  [System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch )]
  [System.Runtime.InteropServices.ComVisible( true )]
  public class CynoLio : Control, GaugeHost, System.ComponentModel.ISupportInitialize
  {
    //-------------------------------------------------------------------------------
    // fields

    private GaugeContainer _container;
    internal GaugeContainer container
    {
      get { return _container; }
    }

    private object _hotElement;
    private string _cachedStatusText = string.Empty;
    private bool _suppressStatus;

    //-------------------------------------------------------------------------------
    // constructors

    /// <summary>
    /// Creates a instance of the CynoLio.
    /// </summary>
    public CynoLio()
    {
      C1.Util.Licensing.ProviderInfo.Validate(typeof(CynoLio), this);

      // Selectable is off by default, so clicking a gauge does not take focus away from other
      // controls unless the Selectable property is turned on.
      SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
      SetStyle( ControlStyles.SupportsTransparentBackColor, true );
      SetStyle( ControlStyles.Selectable, false );

      _container = new GaugeContainer( this );
      // The container starts out not initializing. A designer-generated BeginInit/EndInit pair
      // switches it on and off, and EndInit rebuilds the cache once all properties are set.
      _container.IsInitializing = false;
    }

    //-------------------------------------------------------------------------------
    // overridables

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="CynoLio"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// (<b>true</b>) to release both managed and unmanaged resources;
    /// (<b>false</b>) to release only unmanaged resources.
    /// </param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        container.Dispose();
      }
      base.Dispose( disposing );
    }

    //-------------------------------------------------------------------------------
    // load/save

    /// <summary>
    /// Load the CynoLio content from an XML file.
    /// </summary>
    /// <param name="fileName">The file name that contains the content.</param>
    public void Load( string fileName )
    {
      XmlDocument doc = new XmlDocument();
      doc.Load( fileName );
      Load( doc );
    }

    /// <summary>
    /// Load the CynoLio content from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public void Load( System.IO.Stream stream )
    {
      XmlDocument doc = new XmlDocument();
      doc.Load( stream );
      Load( doc );
    }

    /// <summary>
    /// Load the CynoLio content from an XmlDocument object.
    /// </summary>
    /// <param name="doc"></param>
    public void Load( XmlDocument doc )
    {
      container.Load( doc );
    }

    /// <summary>
    /// Save the CynoLio content as an XML file.
    /// </summary>
    /// <param name="fileName">The file name to save content.</param>
    public void Save( string fileName )
    {
      this.Save( fileName, Encoding.UTF8 );
    }

    /// <summary>
    /// Save the CynoLio content as an XML file with encoding.
    /// </summary>
    /// <param name="fileName">The file name to save content.</param>
    /// <param name="encoding">The character encoding to use.</param>
    public void Save( string fileName, Encoding encoding )
    {
      container.Save( fileName, encoding );
    }

    /// <summary>
    /// Save the CynoLio content as an XML stream.
    /// </summary>
    /// <param name="stream">The stream to save content.</param>
    public void Save( System.IO.Stream stream )
    {
      this.Save( stream, Encoding.UTF8 );
    }

    /// <summary>
    /// Save the CynoLio content as an XML stream with encoding.
    /// </summary>
    /// <param name="stream">The stream to save content.</param>
    /// <param name="encoding">The character encoding to use.</param>
    public void Save( System.IO.Stream stream, Encoding encoding )
    {
      container.Save( stream, encoding );
    }

    /// <summary>
    /// Save the CynoLio content as an XmlWriter.
    /// </summary>
    /// <param name="writer"></param>
    public void Save( System.Xml.XmlWriter writer )
    {
      container.SaveGaugeContainerDefinition( writer );
    }

    //-----------------------------------------------------------------------------------
    // load/save view

    /// <summary>
    /// Load the CynoLio view from an XML file.
    /// </summary>
    /// <param name="fileName">The file name that contains the view.</param>
    public void LoadView( string fileName )
    {
      XmlDocument doc = new XmlDocument();
      doc.Load( fileName );
      LoadView( doc );
    }

    /// <summary>
    /// Load the CynoLio view from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public void LoadView( System.IO.Stream stream )
    {
      XmlDocument doc = new XmlDocument();
      doc.Load( stream );
      LoadView( doc );
    }

    /// <summary>
    /// Load the CynoLio view from an XmlDocument object.
    /// </summary>
    /// <param name="doc"></param>
    public void LoadView( XmlDocument doc )
    {
      container.LoadView( doc );
    }

    /// <summary>
    /// Save the CynoLio view as an XML file.
    /// </summary>
    /// <param name="fileName">The file name to save the view.</param>
    public void SaveView( string fileName )
    {
      this.SaveView( fileName, Encoding.UTF8 );
    }

    /// <summary>
    /// Save the CynoLio view as an XML file with encoding.
    /// </summary>
    /// <param name="fileName">The file name to save the view.</param>
    /// <param name="encoding">The character encoding to use.</param>
    public void SaveView( string fileName, Encoding encoding )
    {
      container.SaveView( fileName, encoding );
    }

    /// <summary>
    /// Save the CynoLio view as an XML stream.
    /// </summary>
    /// <param name="stream">The stream to save the view.</param>
    public void SaveView( System.IO.Stream stream )
    {
      this.SaveView( stream, Encoding.UTF8 );
    }

    /// <summary>
    /// Save the CynoLio view as an XML stream with encoding.
    /// </summary>
    /// <param name="stream">The stream to save the view.</param>
    /// <param name="encoding">The character encoding to use.</param>
    public void SaveView( System.IO.Stream stream, Encoding encoding )
    {
      container.SaveView( stream, encoding );
    }

    /// <summary>
    /// Save the CynoLio view as an XmlWriter.
    /// </summary>
    /// <param name="writer"></param>
    public void SaveView( System.Xml.XmlWriter writer )
    {
      container.SaveGaugeContainerView( writer );
    }

    //-------------------------------------------------------------------------------
    // ISupportInitialize

    void System.ComponentModel.ISupportInitialize.BeginInit()
    {
      container.IsInitializing = true;
    }

    void System.ComponentModel.ISupportInitialize.EndInit()
    {
      container.IsInitializing = false;
      container.Invalidate( true );
    }

    //-------------------------------------------------------------------------------
    // GaugeHost

    Font GaugeHost.Font
    {
      get { return Font; }
    }

    Color GaugeHost.ForeColor
    {
      get { return ForeColor; }
    }

    Color GaugeHost.BackColor
    {
      get { return BackColor; }
    }

    void GaugeHost.RequestRedraw()
    {
      Invalidate();
    }

    //-------------------------------------------------------------------------------
    // props

    /// <summary>
    /// Gets the hot brush object.
    /// </summary>
    [C1Category( "Design" )]
    [C1Description( "CynoLio.HotBrush", "Specifies the properties of a brush to paint selection on the hot item." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    [TypeConverter( typeof( GenericExpandableConverter ) )]
    public CynoLioHotBrush HotBrush
    {
      get { return container.HotBrush; }
    }

    /// <summary>
    /// Determines whether the <see cref="HotBrush"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeHotBrush()
    {
      return container.HasHotBrush();
    }

    //-------------------------------------------------------------------------------

    /// <summary>
    /// Gets or sets the cached status text. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public string CachedStatusText
    {
      get { return _cachedStatusText; }
      set { _cachedStatusText = value; }
    }

    /// <summary>
    /// Occurring in a case of disabling of apearing item status sentences. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public event System.EventHandler StatusSuppressed;

    /// <summary>
    /// Gets or sets a value that determines whether the control generates status sentences. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public bool SuppressStatus
    {
      get { return _suppressStatus; }
      set
      {
        _suppressStatus = value;
        if ( value )
        {
          // Suppressing status also clears both the highlight and the hot element before the event
          // is raised, so handlers see no selection.
          SetHotItem( null );
          HotElement = null;
          if ( StatusSuppressed != null ) StatusSuppressed( this, System.EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// An event, which occurs when the current <see cref="GaugeContainer"/> value changes. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public event System.EventHandler HotElementChanged;

    /// <summary>
    /// Gets or sets the current <see cref="GaugeContainer"/> value. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public object HotElement
    {
      get { return _hotElement; }
      set
      {
        // Reference comparison, so the event fires only when a different object is set.
        if ( _hotElement != value )
        {
          _hotElement = value;
          if ( HotElementChanged != null ) HotElementChanged( this, System.EventArgs.Empty );
        }
      }
    }

    /// <summary>
    /// An event, which occurs when the Edit menu item is clicked. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public event System.EventHandler LaunchEditor;

    /// <summary>
    /// Raises the LaunchEditor event. (for internal use only.)
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public void OnLaunchEditor()
    {
      if ( LaunchEditor != null ) LaunchEditor( this, System.EventArgs.Empty );
    }

    /// <summary>
    /// Gets or sets the view tag.
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    public long ViewTag
    {
      get { return container.ViewTag; }
      set { container.ViewTag = value; }
    }

    /// <summary>
    /// Gets the collection of Gauges that are defined for this <see cref="CynoLio"/>.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.Gauges", "The collection of Gauges." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public GaugeCollection Gauges
    {
      get { return container.Gauges; }
    }

    /// <summary>
    /// Determines whether the <see cref="Gauges"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeGauges()
    {
      return container.HasGauges();
    }

    /// <summary>
    /// Gets the collection of face shapes.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.FaceShapes", "Collection of shapes in the bottom layer (between the background and Gauges)." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public ShapeCollection FaceShapes
    {
      get { return container.FaceShapes; }
    }

    /// <summary>
    /// Determines whether the <see cref="FaceShapes"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeFaceShapes()
    {
      return container.HasFaceShapes();
    }

    /// <summary>
    /// Gets the collection of cover shapes.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.CoverShapes", "Collection of shapes in the top layer (over everything)." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public ShapeCollection CoverShapes
    {
      get { return container.CoverShapes; }
    }

    /// <summary>
    /// Determines whether the <see cref="CoverShapes"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCoverShapes()
    {
      return container.HasCoverShapes();
    }

    /// <summary>
    /// Specifies the quality of text rendering.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.TextRenderingHint", "Specifies the quality of text rendering." )]
    [DefaultValue( System.Drawing.Text.TextRenderingHint.AntiAlias )]
    public System.Drawing.Text.TextRenderingHint TextRenderingHint
    {
      get { return container.TextRenderingHint; }
      set { container.TextRenderingHint = value; }
    }

    /// <summary>
    /// Indicates whether antialiasing is used when drawing Gauge elements.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.UseAntiAliasing", "Indicates whether antialiasing is used when drawing Gauge elements." )]
    [DefaultValue( true )]
    public bool UseAntiAliasing
    {
      get { return container.UseAntiAliasing; }
      set { container.UseAntiAliasing = value; }
    }

    /// <summary>
    /// Indicates whether pixels are offset during rendering.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.UsePixelOffset", "Indicates whether pixels are offset during rendering." )]
    [DefaultValue( false )]
    public bool UsePixelOffset
    {
      get { return container.UsePixelOffset; }
      set { container.UsePixelOffset = value; }
    }

    /// <summary>
    /// Indicates whether the cache buffer is used for fixed background elements.
    /// </summary>
    [C1Category( "Behavior" )]
    [C1Description( "CynoLio.CacheBackground", "Indicates whether the cache buffer is used for fixed background elements." )]
    [DefaultValue( true )]
    public bool CacheBackground
    {
      get { return container.CacheBackground; }
      set { container.CacheBackground = value; }
    }

    /// <summary>
    /// Indicates whether the cache buffer is used for fixed foreground elements.
    /// </summary>
    [C1Category( "Behavior" )]
    [C1Description( "CynoLio.CacheForeground", "Indicates whether the cache buffer is used for fixed foreground elements." )]
    [DefaultValue( true )]
    public bool CacheForeground
    {
      get { return container.CacheForeground; }
      set { container.CacheForeground = value; }
    }

    /// <summary>
    /// Specifies how many times per second the CynoLio control can be repainted.
    /// </summary>
    [C1Category( "Behavior" )]
    [C1Description( "CynoLio.FramesPerSecond", "Specifies how many times per second the CynoLio control can be repainted." )]
    [DefaultValue( 30.0 )]
    public double FramesPerSecond
    {
      get { return container.FramesPerSecond; }
      set { container.FramesPerSecond = value; }
    }

    /// <summary>
    /// Indicates whether the CynoLio control can receive focus.
    /// </summary>
    [C1Category( "Behavior" )]
    [C1Description( "CynoLio.Selectable", "Indicates whether the CynoLio control can receive focus." )]
    [DefaultValue( false )]
    public bool Selectable
    {
      get { return GetStyle( ControlStyles.Selectable ); }
      // UpdateStyles applies the changed Selectable style to the existing window.
      set { if ( GetStyle( ControlStyles.Selectable ) != value ) { SetStyle( ControlStyles.Selectable, value ); UpdateStyles(); } }
    }

    /// <summary>
    /// Indicates whether the transition effect after a call to 'EndUpdate(duration)' is enabled.
    /// </summary>
    [C1Category( "Behavior" )]
    [C1Description( "CynoLio.SupportsTransitionEffect", "Indicates whether the transition effect after a call to 'EndUpdate(duration)' is enabled." )]
    [DefaultValue( false )]
    public bool SupportsTransitionEffect
    {
      get { return container.SupportsTransitionEffect; }
      set { container.SupportsTransitionEffect = value; }
    }

    /// <summary>
    /// Gets the area used to draw.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.Viewport", "Specifies the bounds of the Gauge container working area." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    [TypeConverter( typeof( GenericExpandableConverter ) )]
    public CynoLioViewport Viewport
    {
      get { return container.Viewport; }
    }

    /// <summary>
    /// Determines whether the <see cref="Viewport"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeViewport()
    {
      return container.HasViewport();
    }

    /// <summary>
    /// Gets the shadow object.
    /// </summary>
    [C1Category( "Appearance" )]
    [C1Description( "CynoLio.Shadow", "Encapsulates properties of the shadow." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    [TypeConverter( typeof( GenericExpandableConverter ) )]
    public CynoLioShadow Shadow
    {
      get { return container.Shadow; }
    }

    /// <summary>
    /// Determines whether the <see cref="Shadow"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeShadow()
    {
      return container.HasShadow();
    }

    //-------------------------------------------------------------------------------
    // templates

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioBorder"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonBorders", "Gets the collection of templates for the CynoLioBorder object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonBorderCollection CommonBorders
    {
      get { return container.CommonBorders; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonBorders"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonBorders()
    {
      return container.HasCommonBorders();
    }

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioFilling"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonFillings", "Gets the collection of templates for the CynoLioFilling object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonFillingCollection CommonFillings
    {
      get { return container.CommonFillings; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonFillings"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonFillings()
    {
      return container.HasCommonFillings();
    }

    /// <summary>
    /// Gets the collection of templates for text font and color.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonFonts", "Gets the collection of templates for text font and color." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonFontCollection CommonFonts
    {
      get { return container.CommonFonts; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonFonts"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonFonts()
    {
      return container.HasCommonFonts();
    }

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioGradient"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonGradients", "Gets the collection of templates for the CynoLioGradient object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonGradientCollection CommonGradients
    {
      get { return container.CommonGradients; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonGradients"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonGradients()
    {
      return container.HasCommonGradients();
    }

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioCustomImage"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonImages", "Gets the collection of templates for the CynoLioCustomImage object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonImageCollection CommonImages
    {
      get { return container.CommonImages; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonImages"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonImages()
    {
      return container.HasCommonImages();
    }

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioShadow"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonShadows", "Gets the collection of templates for the CynoLioShadow object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonShadowCollection CommonShadows
    {
      get { return container.CommonShadows; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonShadows"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonShadows()
    {
      return container.HasCommonShadows();
    }

    /// <summary>
    /// Gets the collection of templates for the <see cref="CynoLioCustomShape"/> object.
    /// </summary>
    [C1Category( "Common" )]
    [C1Description( "CynoLio.CommonShapes", "Gets the collection of templates for the CynoLioCustomShape object." )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
    public CommonShapeCollection CommonShapes
    {
      get { return container.CommonShapes; }
    }

    /// <summary>
    /// Determines whether the <see cref="CommonShapes"/> should be persisted.
    /// </summary>
    /// <returns></returns>
    protected bool ShouldSerializeCommonShapes()
    {
      return container.HasCommonShapes();
    }

    //-------------------------------------------------------------------------------
    // hidden props 

    /// <summary>
    /// Gets or sets the IME (Input Method Editor) status. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public new ImeMode ImeMode
    {
      get { return base.ImeMode; }
      set { } // nop
    }

    /// <summary>
    /// Gets or sets the padding. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public new Padding Padding
    {
      get { return base.Padding; }
      set { } // nop
    }

    /// <summary>
    /// Gets or sets the right-to-left support. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public override RightToLeft RightToLeft
    {
      get { return base.RightToLeft; }
      set { } // nop
    }

    /// <summary>
    /// Gets or sets the text. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    public override string Text
    {
      get { return base.Text; }
      set { } // nop
    }

    //-------------------------------------------------------------------------------
    // events

    /// <summary>
    /// Occurs when the focus rectangle should be drawn.
    /// </summary>
    [C1Category("Appearance")]
    [C1Description("CynoLio.DrawFocus", "Occurs when the focus rectangle should be drawn.")]
    public event DrawFocusEventHandler DrawFocus;
    /// <summary>
    /// Raises the DrawFocus event.
    /// </summary>
    /// <param name="e">A DrawFocusEventArgs that contains the event data.</param>
    protected virtual void OnDrawFocus(DrawFocusEventArgs e)
    {
      if (DrawFocus != null)
        DrawFocus(this, e);
    }

    //-------------------------------------------------------------------------------

    /// <summary>
    /// Occurs when a Gauge item is clicked.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemClick", "Occurs when a Gauge item is clicked." )]
    public event ItemEventHandler ItemClick;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemClick"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemClick( ItemEventArgs e )
    {
      if ( ItemClick != null ) ItemClick( this, e );
    }

    internal void OnItemClick( object gaugeItem )
    {
      this.OnItemClick( new ItemEventArgs( gaugeItem ) );
    }

    /// <summary>
    /// Occurs when a Gauge item is double-clicked.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemDoubleClick", "Occurs when a Gauge item is double-clicked." )]
    public event ItemEventHandler ItemDoubleClick;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemDoubleClick"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemDoubleClick( ItemEventArgs e )
    {
      if ( ItemDoubleClick != null ) ItemDoubleClick( this, e );
    }

    internal void OnItemDoubleClick( object gaugeItem )
    {
      this.OnItemDoubleClick( new ItemEventArgs( gaugeItem ) );
    }

    /// <summary>
    /// Occurs when the mouse pointer enters a Gauge item.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemMouseEnter", "Occurs when the mouse pointer enters a Gauge item." )]
    public event ItemEventHandler ItemMouseEnter;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemMouseEnter"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemMouseEnter( ItemEventArgs e )
    {
      if ( ItemMouseEnter != null ) ItemMouseEnter( this, e );
    }

    internal void OnItemMouseEnter( object gaugeItem )
    {
      this.OnItemMouseEnter( new ItemEventArgs( gaugeItem ) );
    }

    /// <summary>
    /// Occurs when the mouse pointer leaves a Gauge item.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemMouseLeave", "Occurs when the mouse pointer leaves a Gauge item." )]
    public event ItemEventHandler ItemMouseLeave;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemMouseLeave"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemMouseLeave( ItemEventArgs e )
    {
      if ( ItemMouseLeave != null ) ItemMouseLeave( this, e );
    }

    internal void OnItemMouseLeave( object gaugeItem )
    {
      this.OnItemMouseLeave( new ItemEventArgs( gaugeItem ) );
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over a Gauge item.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemMouseMove", "Occurs when the mouse pointer is moved over a Gauge item." )]
    public event ItemMouseEventHandler ItemMouseMove;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemMouseMove"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemMouseEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemMouseMove( ItemMouseEventArgs e )
    {
      if ( ItemMouseMove != null ) ItemMouseMove( this, e );
    }

    internal void OnItemMouseMove( object gaugeItem, MouseEventArgs eventInfo )
    {
      this.OnItemMouseMove( new ItemMouseEventArgs( gaugeItem, eventInfo ) );
    }

    /// <summary>
    /// Occurs when the mouse pointer is over a Gauge item and a mouse button is pressed.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemMouseDown", "Occurs when the mouse pointer is over a Gauge item and a mouse button is pressed." )]
    public event ItemMouseEventHandler ItemMouseDown;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemMouseDown"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemMouseEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemMouseDown( ItemMouseEventArgs e )
    {
      if ( ItemMouseDown != null ) ItemMouseDown( this, e );
    }

    internal void OnItemMouseDown( object gaugeItem, MouseEventArgs eventInfo )
    {
      this.OnItemMouseDown( new ItemMouseEventArgs( gaugeItem, eventInfo ) );
    }

    /// <summary>
    /// Occurs when the mouse pointer is over a Gauge item and a mouse button is released.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemMouseUp", "Occurs when the mouse pointer is over a Gauge item and a mouse button is released." )]
    public event ItemMouseEventHandler ItemMouseUp;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemMouseUp"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemMouseEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemMouseUp( ItemMouseEventArgs e )
    {
      if ( ItemMouseUp != null ) ItemMouseUp( this, e );
    }

    internal void OnItemMouseUp( object gaugeItem, MouseEventArgs eventInfo )
    {
      this.OnItemMouseUp( new ItemMouseEventArgs( gaugeItem, eventInfo ) );
    }

    /// <summary>
    /// Occurs when the state of a Gauge item is changed.
    /// </summary>
    [C1Category( "Item" )]
    [C1Description( "CynoLio.ItemStateChanged", "Occurs when the state of a Gauge item is changed." )]
    public event ItemEventHandler ItemStateChanged;

    /// <summary>
    /// Raises the <see cref="E:C1.Win.CynoLio.CynoLio.ItemStateChanged"/> event. 
    /// </summary>
    /// <param name="e">A <see cref="T:C1.Win.CynoLio.ItemEventArgs"/> that contains the event data.</param>
    protected virtual void OnItemStateChanged( ItemEventArgs e )
    {
      if ( ItemStateChanged != null ) ItemStateChanged( this, e );
    }

    internal void OnItemStateChanged( object gaugeItem )
    {
      this.OnItemStateChanged( new ItemEventArgs( gaugeItem ) );
    }

    //-------------------------------------------------------------------------------
    // hidden events

    /// <summary>
    /// Occurs after the value of the <see cref="P:C1.Win.CynoLio.CynoLio.ImeMode"/> property has changed. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public new event System.EventHandler ImeModeChanged
    {
      add { } // nop
      remove { } // nop
    }

    /// <summary>
    /// Occurs when the value of the <see cref="P:C1.Win.CynoLio.CynoLio.Padding"/> property changes. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public new event System.EventHandler PaddingChanged
    {
      add { } // nop
      remove { } // nop
    }

    /// <summary>
    /// Occurs when the value of the <see cref="P:C1.Win.CynoLio.CynoLio.RightToLeft"/> property changes. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public new event System.EventHandler RightToLeftChanged
    {
      add { } // nop
      remove { } // nop
    }

    /// <summary>
    /// Occurs when the value of the <see cref="P:C1.Win.CynoLio.CynoLio.Text"/> property changes. (Not meaningful for CynoLio.)
    /// </summary>
    [Browsable( false )]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public new event System.EventHandler TextChanged
    {
      add { } // nop
      remove { } // nop
    }

    //-------------------------------------------------------------------------------

    /// <summary>
    /// Displays information about the CynoLio control.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public void ShowAboutBox()
    {
      C1.Util.Licensing.ProviderInfo.ShowAboutBox( this );
    }

    //-------------------------------------------------------------------------------
    // methods

    /// <summary>
    /// Temporarily suspends the CynoLio control from being updated.
    /// </summary>
    public void BeginUpdate()
    {
      container.BeginUpdate();
    }

    /// <summary>
    /// Resumes updating the CynoLio control.
    /// </summary>
    public void EndUpdate()
    {
      container.EndUpdate();
    }

    /// <summary>
    /// Resumes updating the CynoLio control with a transition effect.
    /// </summary>
    /// <param name="duration">duration in seconds</param>
    public void EndUpdate( double duration )
    {
      container.EndUpdateDuration( duration );
    }

    /// <summary>
    /// Recreates cached image.
    /// </summary>
    public void InvalidateCache()
    {
      container.Invalidate( true );
    }

    /// <summary>
    /// Returns image that draws <see cref="CynoLio"/> content using the default width and height.
    /// </summary>
    public Image GetImage()
    {
      return GetImage( Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
    }

    /// <summary>
    /// Returns image that draws <see cref="CynoLio"/> content in the specified size.
    /// </summary>
    public Image GetImage( int width, int height )
    {
      return GetImage( width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
    }

    /// <summary>
    /// Returns image that draws <see cref="CynoLio"/> content in the specified size and pixel format.
    /// </summary>
    public Image GetImage( int width, int height, System.Drawing.Imaging.PixelFormat format )
    {
      // Renders into a new bitmap owned by the caller, using the same opaque-background path as
      // the designer. The BackgroundImage is passed even when BackColor is transparent. width and
      // height must be positive, or the Bitmap constructor throws.
      Bitmap bmp = new Bitmap( width, height, format );
      Graphics g = Graphics.FromImage( bmp );
      container.Paint( g, width, height, true, this.BackgroundImage, (CynoLioImageLayout)this.BackgroundImageLayout );
      g.Dispose();
      return bmp;
    }

    /// <summary>
    /// Reset all properties in the <see cref="CynoLio"/> to Default value.
    /// </summary>
    public void Reset()
    {
      container.ReleaseCaches();
    }

    /// <summary>
    /// Returns the Gauge item at the specified client coordinates.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public object GetItemAt( int x, int y )
    {
      IGaugeElement hit = null;
      // Hit testing needs a Graphics, probably for text measurement, so one is created from the
      // control handle for each call. Because MouseMove calls this, each mouse move creates a
      // Graphics.
      using ( Graphics g = this.CreateGraphics() ) { hit = container.HotSpotList.GetItemAt( x, y, g ); }
      return hit;
    }

    /// <summary>
    /// Sets the highlighted Gauge item. (for internal use only.)
    /// </summary>
    /// <param name="gaugeItem"></param>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public void SetHotItem( object gaugeItem )
    {
      container.HotItem = gaugeItem as IGaugeElement;
    }

    //-------------------------------------------------------------------------------

    /// <summary>
    /// Gets the default size for the control.
    /// </summary>
    protected override Size DefaultSize
    {
      get { return new Size( 200, 200 ); }
    }

    //-------------------------------------------------------------------------------
    // handling of standard events

    /// <summary>
    /// Raises the <see cref="Control.BindingContextChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnBindingContextChanged( System.EventArgs e )
    {
      base.OnBindingContextChanged( e );
      // The binding context is not passed on during initialization. A null context never
      // overwrites the container's current one.
      if ( !container.IsInitializing && !IsDisposed )
      {
        BindingContext ctx = BindingContext;
        if ( ctx != null )
          container.BindingContext = ctx;
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.Paint"/> event.
    /// </summary>
    /// <param name="pe">A <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaint( PaintEventArgs pe )
    {
      // Paint order: the body (from cache, direct, or mid-transition), then the base Paint event,
      // the hot-item highlight, and finally the design-mode dashed border or the focus rectangle
      // on top. Nothing is painted while an update is pending.
      var c = container;
      c.TryInvalidate();
      if ( !c.UpdateSuspended )
      {
        Graphics g = pe.Graphics;
        Region clip = g.Clip;
        Region newClip = new Region( ClientRectangle );

        // Clips to the client rectangle for the whole paint. The caller's clip is restored in
        // finally, and both regions are disposed.
        g.Clip = newClip;
        try
        {
          bool useInvert = false;
          // The designer always uses the cache with hot_cached true, even when transition effects
          // are off, so that repeated designer repaints stay quick.
          if ( this.DesignMode )
          {
            // force using the cache to avoid delay
            this._DrawWithCache( g, true );
            useInvert = true;
          }
          else if ( !c.SupportsTransitionEffect )
          {
            this._DrawWithoutCache( g );
          }
          else if ( !c.TransitionInProgress )
          {
            this._DrawWithCache( g, false );
          }
          else
          {
            this._DrawWithSequence( g );
          }

          base.OnPaint( pe );

          if ( c.HotItem != null )
          {
            c.PaintPushButtonHotSpots( g );
          }

          if ( useInvert )
          {
            this._DrawInvert( g );
          }
          else if ( this.Selectable && this.Focused && this.ShowFocusCues )
          {
            this._DrawFocus( g );
          }
        }
        finally
        {
          g.Clip = clip;
          newClip.Dispose();
          clip.Dispose();
        }
      }

      // These run even while updating, so the hot item follows the cursor after layout changes,
      // and a pending transition is unlocked and started once the paint that needs it has run.
      if ( !this.IsDisposed )
      {
        this._UpdateHotItem();
        c.OnInnerEnabledChanged();
        c.SendWaitingState();
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.PaintBackground"/> event.
    /// </summary>
    /// <param name="pevent">A <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaintBackground( PaintEventArgs pevent )
    {
      // Base background painting is needed only when BackColor is partly transparent, so the
      // parent shows through. An opaque BackColor is fully covered by the gauge paint, and
      // skipping the base paint avoids flicker.
      if ( !container.UpdateSuspended && this._UseTransparentBackground )
      {
        base.OnPaintBackground( pevent );
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.BackgroundImageChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnBackgroundImageChanged( System.EventArgs e )
    {
      base.OnBackgroundImageChanged( e );
      // When the background is transparent, the BackgroundImage is not part of the gauge drawing,
      // so the cache does not need to be rebuilt.
      if ( !this._UseTransparentBackground ) container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.BackgroundImageLayoutChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnBackgroundImageLayoutChanged( System.EventArgs e )
    {
      base.OnBackgroundImageLayoutChanged( e );
      if ( !this._UseTransparentBackground && this.BackgroundImage != null ) container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.Move"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnMove( System.EventArgs e )
    {
      base.OnMove( e );
      this.CachedStatusText = string.Empty;
    }

    /// <summary>
    /// Raises the <see cref="Control.Resize"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnResize( System.EventArgs e )
    {
      base.OnResize( e );
      // The cached status text describes position and size, so moving or resizing invalidates it.
      this.CachedStatusText = string.Empty;
      container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.FontChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnFontChanged( System.EventArgs e )
    {
      base.OnFontChanged( e );
      container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.ForeColorChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnForeColorChanged( System.EventArgs e )
    {
      base.OnForeColorChanged( e );
      container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.BackColorChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnBackColorChanged( System.EventArgs e )
    {
      base.OnBackColorChanged( e );
      container.Invalidate( true );
    }

    /// <summary>
    /// Raises the <see cref="Control.EnabledChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnEnabledChanged( System.EventArgs e )
    {
      base.OnEnabledChanged( e );
      if ( !this.IsDisposed )
      {
        var c = container;
        if ( this.Enabled )
        {
          c.ControlEnabled = true;
        }
        else
        {
          // Disabling drops all mouse, capture and drag state, so that no half-finished drag or
          // highlight survives. Re-enabling only marks the state as changed.
          c.HoveredItem = null;
          c.PressedItem = null;
          c.LeftButtonPressed = false;
          c.CheckDragging = false;
          c.DraggingMode = false;
          c.ControlEnabled = false;
          c.ClearEnabledGauge();
          c.HotSpotList.Clear();
        }
        c.Invalidate( true );
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.VisibleChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnVisibleChanged( System.EventArgs e )
    {
      base.OnVisibleChanged( e );
      if ( !this.IsDisposed && this.Enabled ) container.ControlEnabled = true;
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseClick"/> event.
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseClick( MouseEventArgs e )
    {
      if ( !this.IsDisposed )
      {
        var c = container;

        IGaugeElement hitItem = c.HoveredItem;
        if ( hitItem != null )
        {
          // Item events go through the item's owner. An item without an owner gets no event.
          IGaugeHelper proxy2 = hitItem.GetOwner();
          if ( proxy2 != null ) proxy2.OnClick( hitItem );
        }

        GaugeCollection gauges = c.Gauges;
        // Gauges are tested from last to first so that the topmost one, drawn last, gets the
        // click. Only the first gauge that contains the point receives it.
        for ( int i = gauges.Count - 1; i >= 0; i-- )
        {
          CynoLioBase gauge = gauges[i];
          if ( gauge.Visible && gauge.Enabled )
          {
            if ( gauge.Bounds.Contains( e.X, e.Y ) )
            {
              gauge.OnMouseClickInternal( e );
              break;
            }
          }
        }
      }
      base.OnMouseClick( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseDoubleClick"/> event.
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseDoubleClick( MouseEventArgs e )
    {
      if ( !this.IsDisposed )
      {
        var c = container;

        IGaugeElement hitItem = c.HoveredItem;
        if ( hitItem != null )
        {
          IGaugeHelper proxy2 = hitItem.GetOwner();
          if ( proxy2 != null ) proxy2.OnMouseHover( hitItem );
        }

        GaugeCollection gauges = c.Gauges;
        for ( int i = gauges.Count - 1; i >= 0; i-- )
        {
          CynoLioBase gauge = gauges[i];
          if ( gauge.Visible && gauge.Enabled )
          {
            if ( gauge.Bounds.Contains( e.X, e.Y ) )
            {
              gauge.OnMouseDoubleClickInternal( e );
              break;
            }
          }
        }
      }

      base.OnMouseDoubleClick( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseLeave"/> event.
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseLeave( System.EventArgs e )
    {
      if ( !this.IsDisposed )
      {
        var c = container;
        IGaugeElement hitItem = c.HoveredItem;
        if ( hitItem != null )
        {
          c.HoveredItem = null;

          IGaugeHelper proxy = hitItem.GetOwner();
          if ( proxy != null )
          {
            proxy.OnMouseLeave( hitItem );
            c.AddWaitingState( proxy, hitItem, false );
          }
        }
      }
      base.OnMouseLeave( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseMove"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseMove( MouseEventArgs e )
    {
      if ( !this.IsDisposed )
      {
        var c = container;
        // Pointer dragging only starts after the left-button press has moved at least the system
        // drag size from the press point. A plain click therefore never changes the pointer's
        // value.
        if ( ( e.Button & MouseButtons.Left ) == MouseButtons.Left )
        {
          CynoLioPointer pointer = c.PressedItem as CynoLioPointer;
          CynoLioBase gauge = ( pointer != null ) ? pointer.Owner : null;
          if ( c.CheckDragging )
          {
            Size tol = SystemInformation.DragSize;
            if ( Math.Abs( c.DragPosX - e.X ) >= tol.Width || Math.Abs( c.DragPosY - e.Y ) >= tol.Height )
            {
              c.CheckDragging = false;
              if ( gauge != null )
              {
                c.DraggingMode = true;
                // The start event receives the value from before the drag, and later moves receive
                // the value under the cursor.
                gauge.OnPointerStartValueUpdate( pointer, e, pointer.Value );
              }
            }
          }
          if ( c.DraggingMode && gauge != null )
          {
            gauge.OnPointerValueUpdate( pointer, e, pointer.GetValueAt( e.X, e.Y, true ) );
          }
        }

        // A move with no buttons pressed means the release happened outside the control, so the
        // stale capture is cleared here.
        if ( e.Button == MouseButtons.None && c.PressedItem != null )
        {
          c.PressedItem = null;
        }

        IGaugeElement hitItem = this.GetItemAt( e.X, e.Y ) as IGaugeElement;
        IGaugeElement capItem = c.PressedItem;
        // While an item is captured, only that item can become hot. Hovering another item counts
        // as no item.
        if ( hitItem != null && capItem != null && hitItem != capItem ) hitItem = null;

        // Hot-item change protocol: clear or replace the hot item first, then send leave to the
        // old item before enter to the new one. The order must stay the same in _UpdateHotItem.
        IGaugeElement prevItem = c.HoveredItem;
        if ( hitItem == prevItem )
        {
          if ( hitItem != null )
          {
            IGaugeHelper proxy = hitItem.GetOwner();
            if ( proxy != null ) proxy.OnMouseMove( hitItem, e );
          }
        }
        else
        {
          c.HoveredItem = hitItem;
          if ( prevItem != null )
          {
            IGaugeHelper proxy = prevItem.GetOwner();
            if ( proxy != null )
            {
              proxy.OnMouseLeave( prevItem );
              c.AddWaitingState( proxy, prevItem, false );
            }
          }
          if ( hitItem != null )
          {
            IGaugeHelper proxy = hitItem.GetOwner();
            if ( proxy != null )
            {
              proxy.OnMouseEnter( hitItem );
              c.AddWaitingState( proxy, hitItem, false );
            }
          }
        }
      }

      base.OnMouseMove( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseDown"/> event.
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseDown( MouseEventArgs e )
    {
      if ( !this.IsDisposed )
      {
        bool isNewCapture = false;
        bool isLeft = ( e.Button == MouseButtons.Left );
        var c = container;
        IGaugeElement capturedItem = c.PressedItem;
        if ( capturedItem == null )
        {
          IGaugeElement hotItem = c.HoveredItem;
          if ( hotItem != null )
          {
            c.PressedItem = capturedItem = hotItem;
            isNewCapture = true;
          }
        }
        // The single & means Focus() is called even when the other terms are false. The capture is
        // dropped only when the control should have taken focus but could not, and only for a
        // capture created by this press. It is left alone while already focused.
        if ( isLeft && this.Selectable && !this.Focused && !Focus() & isNewCapture )
        {
          // reset capturedItem since control is not focused.
          c.PressedItem = null;
          base.OnMouseDown( e );
          return;
        }

        if ( capturedItem != null )
        {
          IGaugeHelper proxy = capturedItem.GetOwner();
          if ( proxy != null )
          {
            if ( isLeft ) 
            { 
              // for restore if escape key is pressed.
              c.LeftButtonPressed = true;
              // Records the pointer value and position at the press. The position gives the drag
              // threshold, and the value is what Escape restores.
              if (isNewCapture && capturedItem is CynoLioPointer)
              {
                c.CheckDragging = true;
                c.ValueBeforeDragging = ((CynoLioPointer)capturedItem).Value;
                c.DragPosX = e.X;
                c.DragPosY = e.Y;
              }
            }

            // send event
            proxy.OnMouseDown( capturedItem, e );
            if ( isLeft ) c.AddWaitingState( proxy, capturedItem, false );
          }
        }
      }

      base.OnMouseDown( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.MouseUp"/> event.
    /// </summary>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
    protected override void OnMouseUp( MouseEventArgs e )
    {
      var c = container;
      if ( !this.IsDisposed )
      {
        IGaugeElement capturedItem = c.PressedItem;
        if ( capturedItem != null )
        {
          // Control.MouseButtons reflects the live button state, so the capture survives the
          // release of one button while another is still held.
          if ( Control.MouseButtons == MouseButtons.None )
          {
            c.PressedItem = null;
          }

          IGaugeHelper proxy = capturedItem.GetOwner();
          if ( e.Button == MouseButtons.Left )
          {
            // for to sync mouse state for both captured item and current item 
            // even if mouse buttons are released not inside this CynoLio.
            c.LeftButtonPressed = false;
            // A press that never passed the drag threshold just ends. Only a real drag gets
            // OnPointerEndValueUpdate.
            if ( c.CheckDragging )
            {
              c.CheckDragging = false;
            }
            else if ( c.DraggingMode )
            {
              c.DraggingMode = false;
              CynoLioPointer pointer = capturedItem as CynoLioPointer;
              CynoLioBase gauge = proxy as CynoLioBase;
              if ( pointer != null && gauge != null ) gauge.OnPointerEndValueUpdate( pointer, e, pointer.Value);
            }
          }

          if ( proxy != null )
          {
            // send event
            proxy.OnMouseUp( capturedItem, e );
            if ( e.Button == MouseButtons.Left ) c.AddWaitingState( proxy, capturedItem, false );
          }
        }
      }

      base.OnMouseUp( e );
    }

    /// <summary>
    /// Determines whether the specific input key.
    /// </summary>
    /// <param name="keyData">keys</param>
    /// <returns></returns>
    protected override bool IsInputKey( Keys keyData )
    {
      var c = this.container;
      // Escape is claimed as an input key only during a pointer drag, so at other times it still
      // reaches the form, for example a Cancel button.
      if ( !this.IsDisposed && c.DraggingMode && keyData == Keys.Escape ) return true;
      return base.IsInputKey( keyData );
    }

    /// <summary>
    /// Raises the <see cref="Control.KeyDown"/> event.
    /// </summary>
    /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
    protected override void OnKeyDown( KeyEventArgs e )
    {
      var c = this.container;
      if ( !this.IsDisposed && c.DraggingMode && e.KeyData == Keys.Escape )
      {
        c.DraggingMode = false;
        CynoLioPointer pointer = c.PressedItem as CynoLioPointer;
        CynoLioBase gauge = ( pointer != null ) ? pointer.Owner : null;
        if ( gauge != null )
        {
          // The key event has no mouse position, so a MouseEventArgs is built from the current
          // cursor and buttons. The value is restored first, and then the drag is ended with that
          // restored value.
          Point pt = this.PointToClient( Cursor.Position );
          MouseEventArgs me = new MouseEventArgs( Control.MouseButtons, 1, pt.X, pt.Y, 0 );
          gauge.OnPointerRestoreValue( pointer, me, c.ValueBeforeDragging );
          gauge.OnPointerEndValueUpdate( pointer, me, pointer.Value );
        }
        e.Handled = true;
      }
      base.OnKeyDown( e );
    }

    /// <summary>
    /// Raises the <see cref="Control.GotFocus"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnGotFocus( System.EventArgs e )
    {
      base.OnGotFocus( e );
      if ( !this.IsDisposed )
      {
        this.Invalidate();
      }
    }

    /// <summary>
    /// Raises the <see cref="Control.LostFocus"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLostFocus( System.EventArgs e )
    {
      base.OnLostFocus( e );
      if ( !this.IsDisposed )
      {
        this.Invalidate();
      }
    }

    //-------------------------------------------------------------------------------
    // helper functions

    private bool _UseTransparentBackground
    {
      // Any alpha below 255 counts as transparent, including 254. In that case the control's
      // BackgroundImage is not drawn by the gauge paint paths.
      get { return this.BackColor.A < 255; }
    }

    private void _DrawWithoutCache( Graphics g )
    {
      if ( !this._UseTransparentBackground )
      {
        container.Paint( g, this.Width, this.Height, false, this.BackgroundImage, (CynoLioImageLayout)this.BackgroundImageLayout );
      }
      else
      {
        container.Paint( g, this.Width, this.Height, false );
      }
    }

    /// <summary>
    /// Draws from presentCache and repaints it only while presentCacheValid is false. Later paints
    /// just blit it. The bitmap is recreated only when the control size changes, and it is reused
    /// otherwise.
    /// </summary>
    private void _DrawWithCache( Graphics g, bool hot_cached )
    {
      var c = container;
      var srcImage = c.LastImage;
      if ( !c.CacheIsValid )
      {
        int width = this.Width;
        int height = this.Height;

        // A cache of the wrong size is disposed here rather than drawn, because DrawImage at 0,0
        // would leave stale or clipped areas.
        if ( srcImage != null && ( srcImage.Width != width || srcImage.Height != height ) )
        {
          srcImage.Dispose();
          srcImage = null;
        }

        bool clearLayer = true;
        if ( srcImage == null )
        {
          // Format32bppPArgb matches the premultiplied math in the transition helpers and blits
          // faster. A brand-new bitmap starts transparent, so it needs no Clear.
          srcImage = new Bitmap( width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
          c.LastImage = srcImage;
          clearLayer = false;
        }
        // The flag is set before painting, so an exception thrown by PaintBackground still leaves
        // the cache marked valid.
        c.CacheIsValid = true;
        Graphics gdBg = Graphics.FromImage( srcImage );
        if ( !this._UseTransparentBackground )
        {
          c.Paint( gdBg, width, height, hot_cached, this.BackgroundImage, (CynoLioImageLayout)this.BackgroundImageLayout );
          // presentHasNoAlpha records whether the cached pixels are fully opaque. The transition
          // code uses it to pick the opaque blend and to skip un-premultiplying.
          c.LastImageOpaque = true;
        }
        else
        {
          if ( clearLayer ) gdBg.Clear( System.Drawing.Color.Transparent );
          c.Paint( gdBg, width, height, hot_cached );
          c.LastImageOpaque = false;
        }
        gdBg.Dispose();
      }
      g.DrawImage( srcImage, 0, 0 );
    }

    /// <summary>
    /// Paints one step of the EndUpdate(duration) transition. presentCache holds the last shown
    /// image. On the first call its pixels are saved as the start frame, and the new state is
    /// painted into it and saved as the end frame. Every later paint blends the two saved frames by
    /// elapsed time, until inc reaches 1 and the end frame is written back into the cache.
    /// </summary>
    private void _DrawWithSequence( Graphics g )
    {
      var c = container;

      var width = this.Width;
      var height = this.Height;

      // get current step bitmap
      var cache_data = c.LastImage;
      var transp_data = c.NextImageOpaque;

      // get ready to sequence data to source cache
      var srcSequenceData = c.PixelsFrom;
      var srcSequenceFrame = c.PixelsTo;

      // inc is the fraction of the duration that has elapsed, measured in DateTime ticks of 100
      // ns. A duration of 0.5 s corresponds to presentSequenceDurationTick 5,000,000, so 2,500,000
      // elapsed ticks give inc = 0.5. inc is not clamped; values of 1 or more are handled below.
      double inc = ( Convert.ToDouble( DateTime.UtcNow.Ticks ) - c.StartTick ) / c.Duration;

      // check to invalidate
      if ( cache_data == null || cache_data.Width != width || cache_data.Height != height || ( inc >= 1 && srcSequenceFrame == null ) )
      {
        // With no cache, a size change, or a sequence that finished before any end frame was
        // captured, there is nothing valid to blend. The sequence is dropped and the current state
        // is drawn normally.
        c.CancelTransition();
        this._DrawWithCache( g, false );
        return;
      }

      if ( inc >= 1 )
      {
        // combime to bitmap
        CombineToBitmap( srcSequenceFrame, cache_data, width, height, transp_data );
        // The end frame becomes the steady cache image, so its alpha flag now describes
        // presentCache.
        c.LastImageOpaque = transp_data;
        c.CancelTransition();

        // update state of uses as frozen
        c.CacheIsValid = true;
        // Marking the cache valid stops _DrawWithCache from repainting it on the next paint. The
        // blended end frame is exactly the new state.
        g.DrawImage( cache_data, 0, 0 );
        return;
      }

      // prepare begin frame to combine
      if ( srcSequenceFrame == null )
      {
        // The start frame must be read before cache_data is overwritten with the new state,
        // because the cache bitmap serves as the drawing surface for both.
        srcSequenceData = GetPixels( cache_data, width, height, c.LastImageOpaque );
        c.PixelsFrom = srcSequenceData;

        Graphics gdBg = Graphics.FromImage( cache_data );
        if ( !this._UseTransparentBackground )
        {
          // opaque
          c.Paint( gdBg, width, height, false, this.BackgroundImage, (CynoLioImageLayout)this.BackgroundImageLayout );
          transp_data = true;
        }
        else
        {
          // transparent ok
          gdBg.Clear( System.Drawing.Color.Transparent );
          c.Paint( gdBg, width, height, false );
          transp_data = false;
        }
        gdBg.Dispose();
        c.NextImageOpaque = transp_data;

        // cache new sequence frame
        srcSequenceFrame = GetPixels( cache_data, width, height, transp_data );
        c.PixelsTo = srcSequenceFrame;
      }

      // combine each pixels
      CombineToPixels( srcSequenceData, srcSequenceFrame, cache_data, inc, width, height, c.LastImageOpaque & transp_data );

      // update and relase
      g.DrawImage( cache_data, 0, 0 );
    }

    /// <summary>
    /// Writes a finished pixel array back into target. When withAlpha is false, the source holds
    /// straight ARGB, and it is premultiplied in place first, so the caller's array is modified.
    /// </summary>
    static void CombineToBitmap( int[] source, System.Drawing.Bitmap target, int width, int height, bool withAlpha )
    {
      int pixelNum = width * height;
      if ( !withAlpha )
      {
        for ( int i = 0; i < pixelNum; ++i )
        {
          uint color = (uint)source[i];
          // Premultiply: color*(alpha+1)/256. The shifts and masks keep each channel in its own
          // byte without a separate shift back. For example, red 200 at alpha 127 gives
          // (200*128)>>8 = 100.
          uint src_alpha = ( color >> 24 ) + 1u;
          uint src_red = ( ( color & 0x00ff0000 ) >> 8 ) * src_alpha & 0x00ff0000;
          uint src_green = ( ( color & 0x0000ff00 ) >> 8 ) * src_alpha & 0x0000ff00;
          uint src_blue = ( ( color & 0x000000ff ) * src_alpha ) >> 8;
          color = color & 0xff000000;
          source[i] = (int)( color | src_red | src_green | src_blue );
        }
      }
      var bd = target.LockBits( new Rectangle( 0, 0, width, height ), System.Drawing.Imaging.ImageLockMode.WriteOnly, target.PixelFormat );
      System.Runtime.InteropServices.Marshal.Copy( source, 0, bd.Scan0, pixelNum );
      target.UnlockBits( bd );
    }

    /// <summary>
    /// Copies the bitmap's raw 32-bit pixels into an array. When withAlpha is false, the pixels are
    /// un-premultiplied to straight ARGB so that the blend can weight color and alpha separately.
    /// When withAlpha is true, they are left as stored, which is used for frames over an opaque
    /// background, where premultiplying changes nothing.
    /// </summary>
    static int[] GetPixels( System.Drawing.Bitmap source, int width, int height, bool withAlpha )
    {
      int pixelNum = width * height;
      int[] target = new int[pixelNum];

      // The lock uses the bitmap's own pixel format, so the copy follows the cache's
      // Format32bppPArgb layout, one int per pixel.
      var bd = source.LockBits( new Rectangle( 0, 0, width, height ), System.Drawing.Imaging.ImageLockMode.ReadOnly, source.PixelFormat );
      System.Runtime.InteropServices.Marshal.Copy( bd.Scan0, target, 0, pixelNum );
      source.UnlockBits( bd );

      if ( !withAlpha )
      {
        for ( int i = 0; i < pixelNum; ++i )
        {
          uint color = (uint)target[i];
          // Dividing by (alpha+1) after shifting the color up 8 bits approximates
          // color*256/(alpha+1), which is the inverse of the premultiply in CombineToBitmap. For
          // example, alpha 127 and premultiplied red 64 give (64<<8)/128 = 128. With alpha 0 the
          // divisor is 1, so the color becomes c*256, which can overflow the byte when c is
          // nonzero.
          uint src_alpha = ( color >> 24 ) + 1u;
          uint src_red = ( ( color & 0x00ff0000u ) >> 8 ) / src_alpha << 16;
          uint src_green = ( ( color & 0x0000ff00u ) / src_alpha ) << 8;
          uint src_blue = ( ( ( color & 0x000000ffu ) << 8 ) / src_alpha ) << 0;
          color = color & 0xff000000;
          target[i] = (int)( color | src_red | src_green | src_blue );
        }
      }

      return target;
    }

    /// <summary>
    /// Cross-fades the stored start frame (source) into the new frame (foreground) by inc, in 0..1,
    /// and writes the result into target. A factor of 256 stands for 1.0, so each channel is
    /// (old*dest_factor + new*src_factor) &gt;&gt; 8. For example, inc = 0.5 gives src_factor =
    /// round(127.5)+1 = 129 and dest_factor = 257-129 = 128, so old 0 and new 255 give
    /// (255*129)&gt;&gt;8 = 128.
    /// </summary>
    static void CombineToPixels( int[] source, int[] foreground, System.Drawing.Bitmap target, double inc, int width, int height, bool opaque )
    {
      int pixelNum = width * height;
      int[] dest = new int[pixelNum];

      // src_factor runs from 1 (inc = 0) to 256 (inc = 1), and dest_factor = 257 - src_factor runs
      // from 256 to 1, so the two weights always add up to 257. At inc = 0 the old pixel gets a
      // weight of 256/256 and the new one adds at most 1/256, which the masks truncate away.
      uint src_factor = (uint)( (int)Math.Round( inc * 255 ) + 1 );
      uint dest_factor = 0x101u - src_factor;

      // The opaque path is taken only when both frames were painted over an opaque background. It
      // blends RGB only and forces alpha to 0xFF, so the premultiplied and straight forms are the
      // same here.
      if ( opaque )
      {
        for ( int i = 0; i < pixelNum; ++i )
        {
          uint source_color = (uint)source[i];
          uint fore_color = (uint)foreground[i];
          // Each product is masked to the byte it lands in after the multiply. That keeps the
          // result to 8 bits per channel, with no carry into the next channel. Red is kept at bits
          // 16..23, so no final shift is needed.
          uint red = ( ( ( source_color >> 8 ) & 0xff00u ) * dest_factor & 0xff0000u ) + ( ( ( fore_color >> 8 ) & 0xff00u ) * src_factor & 0xff0000u );
          uint green = ( ( ( source_color >> 8 ) & 0xffu ) * dest_factor & 0xff00u ) + ( ( ( fore_color >> 8 ) & 0xffu ) * src_factor & 0xff00u );
          // Blue is blended in bits 8..15 and shifted down afterwards, which is the same ">> 8"
          // the other channels get from their pre-shifted position.
          uint blue = ( ( ( source_color & 0xffu ) * dest_factor & 0xff00u ) + ( ( fore_color & 0xffu ) * src_factor & 0xff00u ) ) >> 8;
          dest[i] = (int)( red | green | blue | 0xff000000u );
        }
      }
      else
      {
        // Transparent path: the inputs are straight (non-premultiplied) ARGB from GetPixels. Alpha
        // is blended first, and then each blended color channel is multiplied by (alpha+1)/256 to
        // premultiply it again for the PArgb cache bitmap.
        for ( int i = 0; i < pixelNum; ++i )
        {
          uint source_color = (uint)source[i];
          uint fore_color = (uint)foreground[i];
          // The blended alpha ends up in bits 24..31. For example, old alpha 0 and new alpha 255
          // at inc = 0.5 give (255*129) >> 8 = 128.
          uint alpha = ( ( ( source_color >> 8 ) & 0xff0000u ) * dest_factor & 0xff000000u ) + ( ( ( fore_color >> 8 ) & 0xff0000u ) * src_factor & 0xff000000u );
          // The +1 maps alpha 255 to the factor 256, so that fully opaque pixels keep their color
          // unchanged when they are premultiplied.
          uint alpha_factor = ( alpha >> 24 ) + 1u;
          uint red = ( ( ( ( source_color >> 16 ) & 0xffu ) * dest_factor & 0xff00u ) + ( ( ( fore_color >> 16 ) & 0xffu ) * src_factor & 0xff00u ) ) * alpha_factor & 0xff0000u;
          // Green is blended at bits 16..23, premultiplied up to bits 24..31, and then shifted
          // back down to bits 8..15. The intermediate result still fits in a uint because each
          // part is below 2^32.
          uint green = ( ( ( ( source_color & 0xff00u ) * dest_factor & 0xff0000u ) + ( ( fore_color & 0xff00u ) * src_factor & 0xff0000u ) ) * alpha_factor & 0xff000000u ) >> 16;
          uint blue = ( ( ( ( source_color & 0xffu ) * dest_factor & 0xff00u ) + ( ( fore_color & 0xffu ) * src_factor & 0xff00u ) ) * alpha_factor & 0xff0000u ) >> 16;
          dest[i] = (int)( alpha | red | green | blue );
        }
      }
      // The target bitmap must be width x height and 32 bits per pixel. Marshal.Copy writes
      // pixelNum ints starting at Scan0, which assumes the stride equals width*4, and that holds
      // for 32bpp formats.
      var bd = target.LockBits( new Rectangle( 0, 0, width, height ), System.Drawing.Imaging.ImageLockMode.WriteOnly, target.PixelFormat );
      System.Runtime.InteropServices.Marshal.Copy( dest, 0, bd.Scan0, pixelNum );
      target.UnlockBits( bd );
    }

    private void _DrawFocus( Graphics g )
    {
      var rect = this.ClientRectangle;
      // The focus rectangle is inset 2 px, and a DrawFocus handler may replace it or set Handled
      // to draw its own.
      rect.Inflate( -2, -2 );

      DrawFocusEventArgs e = new DrawFocusEventArgs( g, rect );
      OnDrawFocus( e );
      if ( !e.Handled ) ControlPaint.DrawFocusRectangle( g, e.FocusRectangle );
    }

    /// <summary>
    /// Draws the designer's dashed border in a gray chosen from the sum of R+G+B, which ranges over
    /// 0..765. For example, white (765) gets DarkGray and pure red (255) gets LightGray.
    /// </summary>
    private void _DrawInvert( Graphics g )
    {
      var backColor = this.BackColor;
      int sumColor = backColor.R + backColor.G + backColor.B;
      if ( sumColor < 110 )
      {
        backColor = Color.DimGray;
      }
      else if ( sumColor < 380 )
      {
        backColor = Color.LightGray;
      }
      else if ( sumColor < 650 )
      {
        backColor = Color.DimGray;
      }
      else
      {
        backColor = Color.DarkGray;
      }
      ControlPaint.DrawBorder( g, this.ClientRectangle, backColor, ButtonBorderStyle.Dashed );
    }

    /// <summary>
    /// Called after every paint, so hot-item enter and leave events also fire when items move under
    /// a stationary cursor. Unlike MouseMove, it passes true to _UpdateHotCache.
    /// </summary>
    private void _UpdateHotItem()
    {
      var pt = this.PointToClient( Cursor.Position );
      var c = container;

      // find hot item
      IGaugeElement hitItem = this.GetItemAt( pt.X, pt.Y ) as IGaugeElement;
      IGaugeElement capItem = c.PressedItem;
      if( hitItem != null && capItem != null && hitItem != capItem ) hitItem = null;

      // send hot event
      IGaugeElement prevItem = c.HoveredItem;
      if ( hitItem != prevItem )
      {
        c.HoveredItem = hitItem;

        if ( prevItem != null )
        {
          IGaugeHelper proxy = prevItem.GetOwner();
          if ( proxy != null ) 
          {
            proxy.OnMouseLeave( prevItem ); 
            c.AddWaitingState( proxy, prevItem, true ); 
          }
        }
        if ( hitItem != null )
        {
          IGaugeHelper proxy = hitItem.GetOwner();
          if ( proxy != null ) 
          { 
            proxy.OnMouseEnter( hitItem ); 
            c.AddWaitingState( proxy, hitItem, true ); 
          }
        }
      }
    }
  }
}
