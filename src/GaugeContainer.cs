/*
 * Keeps everything a gauge surface draws: its gauges, the shared style collections, and the face
 * and cover shapes. It also saves and loads them as XML and runs invalidation, the frame timer and
 * layered painting. Loading rebuilds the collections inside a BeginUpdate/EndUpdate pair, so the
 * many property setters that call Invalidate(true) add up to a single repaint at the end.
 * Invalidate either asks the host to redraw at once or, when a timer exists, sets a pending flag
 * that OnTick turns into one redraw per frame. PaintCore sorts painters into a background list
 * that can be cached in a bitmap, a live list painted every time, and a trailing run of shapes
 * cached as foreground. It tells the hot-spot list which stage each part belongs to. Element state
 * notifications and enabled-gauge changes are queued and delivered only after a pending redraw has
 * been consumed.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Timers;
using C1.Framework;
using CommonStrings = C1.Win.CynoLio.Localization.Strings.Common;


namespace C1.Win.CynoLio
{
  /// <summary>
  /// Owner of every element on one gauge surface. Elements reach it through IGaugeElementOwner and
  /// IGaugeHelper to ask for repaints, find shapes, build clip regions and forward mouse events to
  /// the host.
  /// </summary>
  internal class GaugeContainer : IGaugeElementOwner, IGaugeHelper
  {
    // instance members
    #region fields
    private GaugeHost _host;
    /// <summary>
    /// Identifies this container in saved views; LoadView rejects a view whose tag differs, and
    /// gauges inside a view are matched the same way.
    /// </summary>
    private long _viewTag;

    // members for serialization
    private GaugeCollection _gauges;
    private ShapeCollection _faceShapes;
    private ShapeCollection _coverShapes;

    /// <summary>
    /// Shared style collections, each cleared and refilled from XML on every load of a definition
    /// or a view.
    /// </summary>
    private CommonBorderCollection _commonBorders;
    private CommonFillingCollection _commonFillings;
    private CommonFontCollection _commonFonts;
    private CommonGradientCollection _commonGradients;
    private CommonImageCollection _commonImages;
    private CommonShadowCollection _commonShadows;
    private CommonShapeCollection _commonShapes;

    private CynoLioShadow _shadow;
    private CynoLioViewport _viewport;
    private CynoLioHotBrush _hotBrush;
    // members for serialization

    private List<WaitingState> _stateList = new List<WaitingState>();

    /// <summary>
    /// Exists only for Control hosts; when it is null, Invalidate redraws at once instead of
    /// deferring to OnTick.
    /// </summary>
    private System.Timers.Timer _timer;
    /// <summary>
    /// Transition length in DateTime ticks, that is seconds times 10,000,000, set only by
    /// EndUpdateDuration.
    /// </summary>
    private double _duration;
    /// <summary>
    /// DateTime.UtcNow.Ticks taken when a transition starts.
    /// </summary>
    private double _startTick;
    /// <summary>
    /// Default frame rate; 30 gives a timer interval of 1000 / 30 = 33.3 ms.
    /// </summary>
    private double _framesPerSecond = 30;

    /// <summary>
    /// Bitmaps holding the cached background and foreground layers; null means the layer is rebuilt
    /// on the next cached paint.
    /// </summary>
    private Image _backCache;
    private Image _foreCache;
    private Bitmap _lastImage;
    /// <summary>
    /// Pixel arrays of a running transition; CancelTransition and TryInvalidate drop both.
    /// </summary>
    private int[] _pixelsFrom;
    private int[] _pixelsTo;

    private HotSpotList _hotSpotList;
    private IGaugeElement _hotItem;
    private IGaugeElement _hoveredItem;
    private IGaugeElement _pressedItem;
    private double _valueBeforeDragging;
    /// <summary>
    /// Gauges queued for OnInnerEnabledChanged; AttachEnabledGauge keeps one entry per gauge.
    /// </summary>
    private List<CynoLioBase> _enabledGauges = new List<CynoLioBase>();
    /// <summary>
    /// _spi1 is used only when painting custom shapes, _spi2 only when building scaled clip
    /// regions.
    /// </summary>
    private ProjectionInfo _spi1 = new ProjectionInfo();
    private ProjectionInfo _spi2 = new ProjectionInfo();
    private int _dragPosX;
    private int _dragPosY;

    private BindingContext _bc;
    private TextRenderingHint _textRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

    private ContainerProjectionInfo _cpi;
    /// <summary>
    /// Clip of the Graphics saved before the first clip operation, put back by CompleteClipping.
    /// </summary>
    private Region _storedRegion;
    /// <summary>
    /// Nesting depth of BeginUpdate; while above zero, Invalidate does nothing and OnTick requests
    /// no redraw.
    /// </summary>
    private int _updating;

    private bool _useAntiAliasing = true;
    private bool _usePixelOffset;
    private bool _cacheBackground = true;
    private bool _cacheForeground = true;
    private bool _supportsTransitionEffect;
    private bool _transitionInProgress;
    private bool _cacheIsValid;
    private bool _lastImageOpaque;
    private bool _nextImageOpaque;

    private bool _innerEnabled;
    private bool _checkDragging;
    private bool _draggingMode;
    private bool _leftButtonPressed;
    private bool _controlEnabled;
    /// <summary>
    /// Starts true, so nothing invalidates or redraws until the host clears IsInitializing.
    /// </summary>
    private bool _initializing = true;
    /// <summary>
    /// A redraw is pending for the next tick. Invalidate sets it when a timer exists, and PaintCore
    /// sets it while any pointer is still sweeping.
    /// </summary>
    private bool _waiting;
    /// <summary>
    /// True only inside a definition or view load, and read by UseDefaults.
    /// </summary>
    private bool _loading;

    #endregion fields

    #region constructor&destructor
    internal GaugeContainer(GaugeHost host)
    {
      _host = host;
      _viewTag = GaugeHelper.NewViewTag();

      // The timer needs an ISynchronizeInvoke to raise Elapsed on the UI thread, so only a Control
      // host gets one.
      if (host is Control)
      {
        _timer = new System.Timers.Timer();
        _timer.SynchronizingObject = (ISynchronizeInvoke)host;
        _timer.Elapsed += new ElapsedEventHandler(OnTick);
        // Interval in milliseconds; at the default 30 fps this is 33.3 ms.
        _timer.Interval = 1000 / _framesPerSecond;
        _timer.Enabled = true;
      }
      _cpi = new ContainerProjectionInfo();
      _hotBrush = new CynoLioHotBrush(this);
      _hotSpotList = new HotSpotList(this);
      _viewport = new CynoLioViewport(this);
      _shadow = new CynoLioShadow((IGaugeElementOwner)this, true);
      _commonBorders = new CommonBorderCollection(this);
      _commonFillings = new CommonFillingCollection(this);
      _commonFonts = new CommonFontCollection(this);
      _commonGradients = new CommonGradientCollection(this);
      _commonImages = new CommonImageCollection(this);
      _commonShadows = new CommonShadowCollection(this);
      _commonShapes = new CommonShapeCollection(this);
      _faceShapes = new ShapeCollection(this);
      _coverShapes = new ShapeCollection(this);
      _gauges = new GaugeCollection(this);
    }

    internal void Dispose()
    {
      // A huge update count makes UpdateSuspended true, so the Invalidate calls triggered while
      // children are disposed request no redraw.
      _updating = 100000000;

      // The timer goes first so OnTick cannot fire against collections that are being emptied.
      if (_timer != null)
      {
        _timer.Dispose();
        _timer = null;
      }

      // Gauges and shapes are disposed before the shared style collections they may draw from.
      _gauges.ClearAndDispose();
      _faceShapes.ClearAndDispose();
      _coverShapes.ClearAndDispose();

      _commonBorders.ClearAndDispose();
      _commonFillings.ClearAndDispose();
      _commonFonts.ClearAndDispose();
      _commonGradients.ClearAndDispose();
      _commonImages.ClearAndDispose();
      _commonShadows.ClearAndDispose();
      _commonShapes.ClearAndDispose();

      _cacheIsValid = false;
      _transitionInProgress = false;
      _pixelsFrom = null;
      _pixelsTo = null;

      if (_lastImage != null)
      {
        _lastImage.Dispose();
        _lastImage = null;
      }

      // Each cached layer is paired with a hot-spot stage. The stage is restored before its bitmap
      // is dropped, as the CacheBackground setter and Invalidate also do.
      if (_backCache != null)
      {
        _hotSpotList.Restore(StageIndex.Back);
        _backCache.Dispose();
        _backCache = null;
      }

      if (_foreCache != null)
      {
        _hotSpotList.Restore(StageIndex.Fore);
        _foreCache.Dispose();
        _foreCache = null;
      }
      
      // The content stage is restored even when no cache existed.
      _hotSpotList.Restore(StageIndex.Content);
    }
    #endregion constructor&destructor

    #region serialization
    /// <summary>
    /// The document root must be "gaugeContainer"; any other root throws XmlException before
    /// anything is changed.
    /// </summary>
    internal void Load(XmlDocument docIn)
    {
      XmlNode nd = docIn.SelectSingleNode("gaugeContainer");
      if (nd == null)
        throw new XmlException(CommonStrings.DefinitionOfContainerNotFound);

      LoadGaugeContainerDefinition(nd);
    }

    /// <summary>
    /// Setters called during the load each invalidate. BeginUpdate holds those back and EndUpdate
    /// repaints once with cleared caches, even if reading throws. ReleaseCaches also passes an
    /// empty node here.
    /// </summary>
    private void LoadGaugeContainerDefinition(XmlNode backupNode)
    {
      BeginUpdate();
      try
      {
        // Makes UseDefaults true, so elements switching to a custom shape start from defaults
        // while attributes are read.
        _loading = true;
        LoadAttributes(backupNode);
        LoadProperties(backupNode);
      }
      finally
      {
        _loading = false;
        EndUpdate();
      }
    }

    /// <summary>
    /// The writer is closed in finally, so a failure in the middle still releases the file, which
    /// may then hold a partial document.
    /// </summary>
    internal void Save(string fileName, Encoding xmlEncoding)
    {
      XmlWriter writer = null;
      try
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = xmlEncoding;
        settings.Indent = true;
        writer = XmlWriter.Create(fileName, settings);
        SaveGaugeContainerDefinition(writer);
        writer.Flush();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// CloseOutput keeps its default of false, so closing the writer leaves the caller's stream
    /// open.
    /// </summary>
    internal void Save(Stream stream, Encoding xmlEncoding)
    {
      XmlWriter writer = null;
      try
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = xmlEncoding;
        settings.Indent = true;
        writer = XmlWriter.Create(stream, settings);
        SaveGaugeContainerDefinition(writer);
        writer.Flush();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// Writes one "gaugeContainer" element with the settings as attributes and the child
    /// collections as elements, the layout LoadGaugeContainerDefinition reads back.
    /// </summary>
    internal void SaveGaugeContainerDefinition(XmlWriter writerOut)
    {
      writerOut.WriteStartElement("gaugeContainer");
      SaveAttributes(writerOut);
      SaveProperties(writerOut);
      writerOut.WriteEndElement();
    }

    /// <summary>
    /// Each read passes the same default that SaveAttributes passes, so a missing attribute comes
    /// back as the value the container would otherwise have.
    /// </summary>
    private void LoadAttributes(XmlNode backupNode)
    {
      ViewTag = GaugeHelper.ReadViewTag(backupNode);
      CacheBackground = XmlUtil.Read(backupNode, "cacheBackground", true);
      CacheForeground = XmlUtil.Read(backupNode, "cacheForeground", true);
      // The FramesPerSecond setter ignores values outside 0 to 1000, so an out-of-range value in
      // the file leaves the current rate in place.
      FramesPerSecond = XmlUtil.Read(backupNode, "framesPerSecond", 30.0);
      SupportsTransitionEffect = XmlUtil.Read(backupNode, "supportsTransitionEffect", false);
      // The hint is written only when it is not AntiAlias, so an absent attribute means AntiAlias.
      // Enum.Parse throws on an unknown name.
      string hint = XmlUtil.Read(backupNode, "textRenderingHint", string.Empty);
      if (hint.Length > 0)
        TextRenderingHint = (TextRenderingHint)Enum.Parse(typeof(TextRenderingHint), hint);
      else
        TextRenderingHint = TextRenderingHint.AntiAlias;
      UseAntiAliasing = XmlUtil.Read(backupNode, "useAntiAliasing", true);
      UsePixelOffset = XmlUtil.Read(backupNode, "usePixelOffset", false);
    }

    /// <summary>
    /// Every collection is emptied and disposed before it is refilled, so elements absent from the
    /// XML disappear rather than surviving from the previous state.
    /// </summary>
    private void LoadProperties(XmlNode backupNode)
    {
      this.HotBrush.Read(XmlUtil.GetSubNode(backupNode, "hotBrush"));
      this.Viewport._Load(XmlUtil.GetSubNode(backupNode, "viewport"));
      this.Shadow.Read(XmlUtil.GetSubNode(backupNode, "shadow"));

      _commonBorders.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonBorders/commonBorder"))
      {
        // Each element is added first, so it already belongs to the collection, and so to this
        // container, while Read sets its values.
        CommonBorder cb = new CommonBorder();
        _commonBorders.Add(cb);
        cb.Read(nd);
      }

      _commonFillings.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonFillings/commonFilling"))
      {
        CommonFilling cf = new CommonFilling();
        _commonFillings.Add(cf);
        cf.Read(nd);
      }

      _commonFonts.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonFonts/commonFont"))
      {
        CommonFont cf = new CommonFont();
        _commonFonts.Add(cf);
        cf.Read(nd);
      }

      _commonGradients.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonGradients/commonGradient"))
      {
        CommonGradient cg = new CommonGradient();
        _commonGradients.Add(cg);
        cg.Read(nd);
      }

      _commonImages.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonImages/commonImage"))
      {
        CommonImage cim = new CommonImage();
        _commonImages.Add(cim);
        cim.Read(nd);
      }

      _commonShadows.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonShadows/commonShadow"))
      {
        CommonShadow cs = new CommonShadow();
        _commonShadows.Add(cs);
        cs.Read(nd);
      }

      _commonShapes.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonShapes/commonShape"))
      {
        CommonShape cs = new CommonShape();
        _commonShapes.Add(cs);
        cs.Read(nd);
      }

      _faceShapes.ClearAndDispose();
      GaugeHelper.LoadCustomShapes(backupNode, _faceShapes, "faceShapes");

      _coverShapes.ClearAndDispose();
      GaugeHelper.LoadCustomShapes(backupNode, _coverShapes, "coverShapes");

      // Gauges are loaded after all shared styles and container shapes.
      _gauges.ClearAndDispose();
      GaugeHelper.LoadGauges(backupNode, _gauges, "gauges");
    }

    private void SaveAttributes(XmlWriter writerOut)
    {
      GaugeHelper.WriteViewTag(writerOut, ViewTag);
      XmlUtil.Write(writerOut, "cacheBackground", CacheBackground, true);
      XmlUtil.Write(writerOut, "cacheForeground", CacheForeground, true);
      XmlUtil.Write(writerOut, "framesPerSecond", FramesPerSecond, 30.0);
      XmlUtil.Write(writerOut, "supportsTransitionEffect", SupportsTransitionEffect, false);
      if (TextRenderingHint != TextRenderingHint.AntiAlias)
        writerOut.WriteAttributeString("textRenderingHint", TextRenderingHint.ToString());
      XmlUtil.Write(writerOut, "useAntiAliasing", UseAntiAliasing, true);
      XmlUtil.Write(writerOut, "usePixelOffset", UsePixelOffset, false);
    }

    /// <summary>
    /// A section is written only when it has content. An empty collection writes nothing, and
    /// reading reproduces it as empty because the load clears it first.
    /// </summary>
    private void SaveProperties(XmlWriter writerOut)
    {
      if (HasHotBrush())
        this.HotBrush.Write(writerOut, "hotBrush");
      if (HasViewport())
        this.Viewport._Save(writerOut, "viewport");
      if (HasShadow())
        this.Shadow.Write(writerOut, "shadow");

      if (HasCommonBorders())
      {
        writerOut.WriteStartElement("commonBorders");
        foreach (CommonBorder c in _commonBorders)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonFillings())
      {
        writerOut.WriteStartElement("commonFillings");
        foreach (CommonFilling c in _commonFillings)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonFonts())
      {
        writerOut.WriteStartElement("commonFonts");
        foreach (CommonFont c in _commonFonts)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonGradients())
      {
        writerOut.WriteStartElement("commonGradients");
        foreach (CommonGradient c in _commonGradients)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonImages())
      {
        writerOut.WriteStartElement("commonImages");
        foreach (CommonImage c in _commonImages)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonShadows())
      {
        writerOut.WriteStartElement("commonShadows");
        foreach (CommonShadow c in _commonShadows)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonShapes())
      {
        writerOut.WriteStartElement("commonShapes");
        foreach (CommonShape c in _commonShapes)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasFaceShapes())
      {
        writerOut.WriteStartElement("faceShapes");
        foreach (CynoLioBaseShape shape in _faceShapes)
          shape.Save(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCoverShapes())
      {
        writerOut.WriteStartElement("coverShapes");
        foreach (CynoLioBaseShape shape in _coverShapes)
          shape.Save(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasGauges())
      {
        writerOut.WriteStartElement("gauges");
        foreach (CynoLioBase gb in _gauges)
          gb.Save(writerOut);
        writerOut.WriteEndElement();
      }
    }

    /// <summary>
    /// A view file restyles an existing container. Its root must be "gaugeContainerView" and its
    /// tag must equal ViewTag, otherwise XmlException is thrown before anything changes.
    /// </summary>
    internal void LoadView(XmlDocument docIn)
    {
      XmlNode nd = docIn.SelectSingleNode("gaugeContainerView");
      if (nd == null)
        throw new XmlException(CommonStrings.ContainerViewNotFound);

      if (GaugeHelper.ReadViewTag(nd) != ViewTag)
        throw new XmlException(CommonStrings.ViewCreatedForOtherContainer);

      // In a designer the change service is told about each gauge the view modifies; outside a
      // designer there is no site and ccs stays null.
      IComponentChangeService ccs = null;
      if (Site != null)
        ccs = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));

      BeginUpdate();
      try
      {
        _loading = true;
        LoadAttributesView(nd);
        LoadPropertiesView(nd, ccs);
      }
      finally
      {
        _loading = false;
        EndUpdate();
      }
    }

    internal void SaveView(string fileName, Encoding xmlEncoding)
    {
      XmlWriter writer = null;
      try
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = xmlEncoding;
        settings.Indent = true;
        writer = XmlWriter.Create(fileName, settings);
        SaveGaugeContainerView(writer);
        writer.Flush();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    internal void SaveView(Stream stream, Encoding xmlEncoding)
    {
      XmlWriter writer = null;
      try
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = xmlEncoding;
        settings.Indent = true;
        writer = XmlWriter.Create(stream, settings);
        SaveGaugeContainerView(writer);
        writer.Flush();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    internal void SaveGaugeContainerView(XmlWriter writerOut)
    {
      writerOut.WriteStartElement("gaugeContainerView");
      SaveAttributesView(writerOut);
      SavePropertiesView(writerOut);
      writerOut.WriteEndElement();
    }

    /// <summary>
    /// ViewTag is not read here; LoadView has already checked it.
    /// </summary>
    private void LoadAttributesView(XmlNode backupNode)
    {
      CacheBackground = XmlUtil.Read(backupNode, "cacheBackground", true);
      CacheForeground = XmlUtil.Read(backupNode, "cacheForeground", true);
      FramesPerSecond = XmlUtil.Read(backupNode, "framesPerSecond", 30.0);
      SupportsTransitionEffect = XmlUtil.Read(backupNode, "supportsTransitionEffect", false);
      string hint = XmlUtil.Read(backupNode, "textRenderingHint", string.Empty);
      if (hint.Length > 0)
        TextRenderingHint = (TextRenderingHint)Enum.Parse(typeof(TextRenderingHint), hint);
      else
        TextRenderingHint = TextRenderingHint.AntiAlias;
      UseAntiAliasing = XmlUtil.Read(backupNode, "useAntiAliasing", true);
      UsePixelOffset = XmlUtil.Read(backupNode, "usePixelOffset", false);
    }

    /// <summary>
    /// Unlike LoadProperties, the gauge collection is neither cleared nor rebuilt; only gauges
    /// already present are restyled.
    /// </summary>
    private void LoadPropertiesView(XmlNode backupNode, IComponentChangeService ccs)
    {
      this.HotBrush.Read(XmlUtil.GetSubNode(backupNode, "hotBrush"));
      this.Viewport._Load(XmlUtil.GetSubNode(backupNode, "viewport"));
      this.Shadow.Read(XmlUtil.GetSubNode(backupNode, "shadow"));

      _commonBorders.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonBorders/commonBorder"))
      {
        CommonBorder cb = new CommonBorder();
        _commonBorders.Add(cb);
        cb.Read(nd);
      }

      _commonFillings.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonFillings/commonFilling"))
      {
        CommonFilling cf = new CommonFilling();
        _commonFillings.Add(cf);
        cf.Read(nd);
      }

      _commonFonts.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonFonts/commonFont"))
      {
        CommonFont cf = new CommonFont();
        _commonFonts.Add(cf);
        cf.Read(nd);
      }

      _commonGradients.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonGradients/commonGradient"))
      {
        CommonGradient cg = new CommonGradient();
        _commonGradients.Add(cg);
        cg.Read(nd);
      }

      _commonImages.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonImages/commonImage"))
      {
        CommonImage cim = new CommonImage();
        _commonImages.Add(cim);
        cim.Read(nd);
      }

      _commonShadows.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonShadows/commonShadow"))
      {
        CommonShadow cs = new CommonShadow();
        _commonShadows.Add(cs);
        cs.Read(nd);
      }

      _commonShapes.ClearAndDispose();
      foreach (XmlNode nd in backupNode.SelectNodes("commonShapes/commonShape"))
      {
        CommonShape cs = new CommonShape();
        _commonShapes.Add(cs);
        cs.Read(nd);
      }

      _faceShapes.ClearAndDispose();
      GaugeHelper.LoadCustomShapes(backupNode, _faceShapes, "faceShapes");

      _coverShapes.ClearAndDispose();
      GaugeHelper.LoadCustomShapes(backupNode, _coverShapes, "coverShapes");

      // Each gaugeView node is matched to an existing gauge by its view tag. Nodes with no match
      // are skipped, and gauges with no node keep their current state.
      foreach (XmlNode gaugeNode in backupNode.SelectNodes("gauges/gaugeView"))
      {
        long viewTag = GaugeHelper.ReadViewTag(gaugeNode);
        CynoLioBase gauge = _gauges.FindByViewTag(viewTag);
        if (gauge != null)
        {
          // Changing and changed notifications bracket each gauge's update, so the designer sees
          // every restyled gauge as modified.
          if (ccs != null)
            ccs.OnComponentChanging(gauge, null);

          gauge.LoadAttributesView(gaugeNode);
          gauge.LoadPropertiesView(gaugeNode);

          if (ccs != null)
            ccs.OnComponentChanged(gauge, null, null, null);
        }
      }
    }

    private void SaveAttributesView(XmlWriter writerOut)
    {
      GaugeHelper.WriteViewTag(writerOut, ViewTag);
      XmlUtil.Write(writerOut, "cacheBackground", CacheBackground, true);
      XmlUtil.Write(writerOut, "cacheForeground", CacheForeground, true);
      XmlUtil.Write(writerOut, "framesPerSecond", FramesPerSecond, 30.0);
      XmlUtil.Write(writerOut, "supportsTransitionEffect", SupportsTransitionEffect, false);
      if (TextRenderingHint != TextRenderingHint.AntiAlias)
        writerOut.WriteAttributeString("textRenderingHint", TextRenderingHint.ToString());
      XmlUtil.Write(writerOut, "useAntiAliasing", UseAntiAliasing, true);
      XmlUtil.Write(writerOut, "usePixelOffset", UsePixelOffset, false);
    }

    /// <summary>
    /// Same layout as SaveProperties except that gauges write their view form through SaveView.
    /// </summary>
    private void SavePropertiesView(XmlWriter writerOut)
    {
      if (HasHotBrush())
        this.HotBrush.Write(writerOut, "hotBrush");
      if (HasViewport())
        this.Viewport._Save(writerOut, "viewport");
      if (HasShadow())
        this.Shadow.Write(writerOut, "shadow");
      
      if (HasCommonBorders())
      {
        writerOut.WriteStartElement("commonBorders");
        foreach (CommonBorder c in _commonBorders)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonFillings())
      {
        writerOut.WriteStartElement("commonFillings");
        foreach (CommonFilling c in _commonFillings)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonFonts())
      {
        writerOut.WriteStartElement("commonFonts");
        foreach (CommonFont c in _commonFonts)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonGradients())
      {
        writerOut.WriteStartElement("commonGradients");
        foreach (CommonGradient c in _commonGradients)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonImages())
      {
        writerOut.WriteStartElement("commonImages");
        foreach (CommonImage c in _commonImages)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonShadows())
      {
        writerOut.WriteStartElement("commonShadows");
        foreach (CommonShadow c in _commonShadows)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCommonShapes())
      {
        writerOut.WriteStartElement("commonShapes");
        foreach (CommonShape c in _commonShapes)
          c.Write(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasFaceShapes())
      {
        writerOut.WriteStartElement("faceShapes");
        foreach (CynoLioBaseShape shape in _faceShapes)
          shape.Save(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasCoverShapes())
      {
        writerOut.WriteStartElement("coverShapes");
        foreach (CynoLioBaseShape shape in _coverShapes)
          shape.Save(writerOut);
        writerOut.WriteEndElement();
      }

      if (HasGauges())
      {
        writerOut.WriteStartElement("gauges");
        foreach (CynoLioBase gb in _gauges)
          gb.SaveView(writerOut);
        writerOut.WriteEndElement();
      }
    }
    #endregion serialization

    #region IGaugeElementOwner implementation

    #region methods

    /// <summary>
    /// Null tells elements owned directly by the container that they belong to no gauge.
    /// </summary>
    CynoLioBase IGaugeElementOwner.Gauge
    {
      get { return null; }
    }

    GaugeContainer IGaugeElementOwner.GaugeContainer
    {
      get { return this; }
    }

    void IGaugeElementOwner.Invalidate(bool clearCache)
    {
      Invalidate(clearCache);
    }
    #endregion methods

    #endregion IGaugeElementOwner implementation

    #region IGaugeHelper implementation

    #region methods

    bool IGaugeHelper.IsInnerEnabled()
    {
      return _innerEnabled;
    }

    /// <summary>
    /// Paints container-level custom shapes through the container mapping with the _spi1
    /// projection.
    /// </summary>
    void IGaugeHelper.PaintCustomShapes(Graphics graphics, ShapeCollection coll)
    {
      _cpi.PaintShapes(graphics, coll, _spi1);
    }

    Region IGaugeHelper.CreateScaledRegion(CynoLioFilledShape shape, double factor)
    {
      return CreateScaledRegion(shape, factor);
    }

    /// <summary>
    /// Looks the name up among the container's face and cover shapes only.
    /// </summary>
    CynoLioFilledShape IGaugeHelper.FindShape(string shapeName)
    {
      return GaugeHelper.FindShape(shapeName, _faceShapes, _coverShapes);
    }

    /// <summary>
    /// These handlers forward element events to the host only when it is a CynoLio control; for
    /// other hosts they are dropped.
    /// </summary>
    void IGaugeHelper.OnMouseEnter(object sender)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemMouseEnter(sender);
    }

    void IGaugeHelper.OnMouseLeave(object sender)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemMouseLeave(sender);
    }

    void IGaugeHelper.OnMouseHover(object sender)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemDoubleClick(sender);
    }

    void IGaugeHelper.OnClick(object sender)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemClick(sender);
    }

    void IGaugeHelper.OnMouseDown(object sender, MouseEventArgs e)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemMouseDown(sender, e);
    }

    void IGaugeHelper.OnMouseMove(object sender, MouseEventArgs e)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemMouseMove(sender, e);
    }

    void IGaugeHelper.OnMouseUp(object sender, MouseEventArgs e)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemMouseUp(sender, e);
    }

    /// <summary>
    /// Delivers a queued or immediate element state change to the host as an item state change.
    /// </summary>
    void IGaugeHelper.SetHotSpotHtmlItem(object item)
    {
      CynoLio control = _host as CynoLio;
      if (control != null) control.OnItemStateChanged(item);
    }

    #endregion methods

    #endregion IGaugeHelper implementation

    #region not documented properties

    internal Font Font
    {
      get { return _host.Font; }
    }

    internal Color ForeColor
    {
      get { return _host.ForeColor; }
    }

    internal Color BackColor
    {
      get { return _host.BackColor; }
    }

    /// <summary>
    /// Null when the host is not an IComponent or is not sited.
    /// </summary>
    internal ISite Site
    {
      get { return _host as IComponent == null ? null : ((IComponent)_host).Site; }
    }

    internal IContainer Container
    {
      get { return _host as Component == null ? null : ((Component)_host).Container; }
    }

    internal object GaugeHost
    {
      get { return _host; }
    }

    internal IGaugeElement HoveredItem
    {
      get { return _hoveredItem; }
      set { _hoveredItem = value; }
    }

    internal IGaugeElement PressedItem
    {
      get { return _pressedItem; }
      set { _pressedItem = value; }
    }

    internal bool LeftButtonPressed
    {
      get { return _leftButtonPressed; }
      set { _leftButtonPressed = value; }
    }

    internal int DragPosX
    {
      get { return _dragPosX; }
      set { _dragPosX = value; }
    }

    internal int DragPosY
    {
      get { return _dragPosY; }
      set { _dragPosY = value; }
    }

    internal double ValueBeforeDragging
    {
      get { return _valueBeforeDragging; }
      set { _valueBeforeDragging = value; }
    }

    internal bool CheckDragging
    {
      get { return _checkDragging; }
      set { _checkDragging = value; }
    }

    internal bool DraggingMode
    {
      get { return _draggingMode; }
      set { _draggingMode = value; }
    }

    internal bool ControlEnabled
    {
      get { return _controlEnabled; }
      set { _controlEnabled = value; }
    }

    /// <summary>
    /// Setting the context rebuilds bindings only for gauges without a DataContext of their own.
    /// </summary>
    internal BindingContext BindingContext
    {
      get { return _bc; }
      set
      {
        _bc = value;
        foreach (CynoLioBase gb in _gauges)
          if (gb.DataContext == null)
            gb.SetupBindings();
      }
    }

    /// <summary>
    /// Entering initialization cancels any transition. Leaving it does not repaint by itself, so
    /// the host has to invalidate afterwards.
    /// </summary>
    internal bool IsInitializing
    {
      get { return _initializing; }
      set
      {
        if (_initializing == value) return;
        _initializing = value;
        if (value)
          CancelTransition();
      }
    }

    /// <summary>
    /// True while initializing or inside any BeginUpdate; Invalidate and OnTick both stay idle
    /// then.
    /// </summary>
    internal bool UpdateSuspended
    {
      get { return _initializing || _updating > 0; }
    }

    /// <summary>
    /// Gets whether the host control is sited in design mode.
    /// </summary>
    internal bool IsDesignMode
    {
      get
      {
        ISite site = Site;
        return site != null && site.DesignMode;
      }
    }

    /// <summary>
    /// Gets whether elements that switch to a custom shape start it from the default values rather
    /// than from their current preset. This holds while a definition or view is loaded and during
    /// designer initialization, because both set only the values that differ from the defaults.
    /// </summary>
    internal bool UseDefaults
    {
      get { return _loading || _initializing; }
    }

    #endregion not documented properties

    #region properties

    internal ContainerProjectionInfo CPI
    {
      get { return _cpi; }
    }

    internal long ViewTag
    {
      get { return _viewTag; }
      set { _viewTag = value; }
    }

    internal GaugeCollection Gauges
    {
      get { return _gauges; }
    }

    /// <summary>
    /// The Has... checks below decide whether SaveProperties and SavePropertiesView write a section
    /// at all.
    /// </summary>
    internal bool HasGauges()
    {
      return _gauges.Count > 0;
    }

    internal ShapeCollection FaceShapes
    {
      get { return _faceShapes; }
    }

    internal bool HasFaceShapes()
    {
      return _faceShapes.Count > 0;
    }

    internal ShapeCollection CoverShapes
    {
      get { return _coverShapes; }
    }

    internal bool HasCoverShapes()
    {
      return _coverShapes.Count > 0;
    }

    internal CommonBorderCollection CommonBorders
    {
      get { return _commonBorders; }
    }

    internal bool HasCommonBorders()
    {
      return _commonBorders.Count > 0;
    }

    internal CommonFillingCollection CommonFillings
    {
      get { return _commonFillings; }
    }

    internal bool HasCommonFillings()
    {
      return _commonFillings.Count > 0;
    }

    internal CommonFontCollection CommonFonts
    {
      get { return _commonFonts; }
    }

    internal bool HasCommonFonts()
    {
      return _commonFonts.Count > 0;
    }

    internal CommonGradientCollection CommonGradients
    {
      get { return _commonGradients; }
    }

    internal bool HasCommonGradients()
    {
      return _commonGradients.Count > 0;
    }

    internal CommonImageCollection CommonImages
    {
      get { return _commonImages; }
    }

    internal bool HasCommonImages()
    {
      return _commonImages.Count > 0;
    }

    internal CommonShadowCollection CommonShadows
    {
      get { return _commonShadows; }
    }

    internal bool HasCommonShadows()
    {
      return _commonShadows.Count > 0;
    }

    internal CommonShapeCollection CommonShapes
    {
      get { return _commonShapes; }
    }

    internal bool HasCommonShapes()
    {
      return _commonShapes.Count > 0;
    }

    internal CynoLioShadow Shadow
    {
      get { return _shadow; }
    }

    /// <summary>
    /// Shadow, viewport and hot brush are saved only when GaugeHelper.ShouldSerialize reports them
    /// worth writing.
    /// </summary>
    internal bool HasShadow()
    {
      return GaugeHelper.ShouldSerialize(_shadow);
    }

    internal CynoLioViewport Viewport
    {
      get { return _viewport; }
    }

    internal bool HasViewport()
    {
      return GaugeHelper.ShouldSerialize(_viewport);
    }

    internal CynoLioHotBrush HotBrush
    {
      get { return _hotBrush; }
    }

    internal bool HasHotBrush()
    {
      return GaugeHelper.ShouldSerialize(_hotBrush);
    }

    /// <summary>
    /// Turning caching off disposes the bitmap at once. Turning it on builds nothing until the next
    /// PaintCore that caches the background.
    /// </summary>
    internal bool CacheBackground
    {
      get { return _cacheBackground; }
      set
      {
        _cacheBackground = value;
        if (!value && _backCache != null)
        {
          _hotSpotList.Restore(StageIndex.Back);
          _backCache.Dispose();
          _backCache = null;
        }
      }
    }

    internal bool CacheForeground
    {
      get { return _cacheForeground; }
      set
      {
        _cacheForeground = value;
        if (!value && _foreCache != null)
        {
          _hotSpotList.Restore(StageIndex.Fore);
          _foreCache.Dispose();
          _foreCache = null;
        }
      }
    }

    internal bool IsEnabled
    {
      get { return _innerEnabled; }
      set
      {
        //Exceptional case, standard flag from Off to On only.
        _innerEnabled = true;
      }
    }

    internal HotSpotList HotSpotList
    {
      get { return _hotSpotList; }
    }

    /// <summary>
    /// A change repaints the whole host control, since PaintPushButtonHotSpots draws the hatch from
    /// this item.
    /// </summary>
    internal IGaugeElement HotItem
    {
      get { return _hotItem; }
      set
      {
        if (_hotItem == value) return;
        _hotItem = value;
        Control control = _host as Control;
        if (control != null) control.Invalidate();
      }
    }

    /// <summary>
    /// Cached bitmaps were drawn with the old setting, so a change clears both caches through
    /// Invalidate(true); the two setters below do the same.
    /// </summary>
    internal TextRenderingHint TextRenderingHint
    {
      get { return _textRenderingHint; }
      set
      {
        if (_textRenderingHint == value) return;

        _textRenderingHint = value;
        Invalidate(true);
      }
    }

    internal bool UseAntiAliasing
    {
      get { return _useAntiAliasing; }
      set
      {
        if (_useAntiAliasing == value) return;

        _useAntiAliasing = value;
        Invalidate(true);
      }
    }

    internal bool UsePixelOffset
    {
      get { return _usePixelOffset; }
      set
      {
        if (_usePixelOffset == value) return;

        _usePixelOffset = value;
        Invalidate(true);
      }
    }

    /// <summary>
    /// Only values strictly between 0 and 1000 are taken; others are ignored. For example 60 sets
    /// the timer to 1000 / 60 = 16.7 ms.
    /// </summary>
    internal double FramesPerSecond
    {
      get { return _framesPerSecond; }
      set
      {
        if (_framesPerSecond == value) return;
        if (value > 0 && value < 1000)
        {
          _framesPerSecond = value;
          if (_timer != null)
            _timer.Interval = 1000 / value;
        }
      }
    }

    /// <summary>
    /// Switching the effect off stops any running transition and drops the saved last image, and
    /// the cache is marked invalid.
    /// </summary>
    internal bool SupportsTransitionEffect
    {
      get { return _supportsTransitionEffect; }
      set
      {
        if (_supportsTransitionEffect == value) return;
        _supportsTransitionEffect = value;
        if (!value)
        {
          CancelTransition();
          if (_lastImage != null)
          {
            _lastImage.Dispose();
            _lastImage = null;
          }
          _cacheIsValid = false;
        }
      }
    }

    internal bool TransitionInProgress
    {
      get { return _transitionInProgress; }
      set { _transitionInProgress = value; }
    }

    internal bool CacheIsValid
    {
      get { return _cacheIsValid; }
      set { _cacheIsValid = value; }
    }

    internal double Duration
    {
      get { return _duration; }
    }

    internal double StartTick
    {
      get { return _startTick; }
    }

    internal Bitmap LastImage
    {
      get { return _lastImage; }
      set { _lastImage = value; }
    }

    internal int[] PixelsFrom
    {
      get { return _pixelsFrom; }
      set { _pixelsFrom = value; }
    }

    internal int[] PixelsTo
    {
      get { return _pixelsTo; }
      set { _pixelsTo = value; }
    }

    internal bool LastImageOpaque
    {
      get { return _lastImageOpaque; }
      set { _lastImageOpaque = value; }
    }

    internal bool NextImageOpaque
    {
      get { return _nextImageOpaque; }
      set { _nextImageOpaque = value; }
    }
    #endregion properties

    #region other methods
    /// <summary>
    /// Calls nest and each must be matched by EndUpdate or EndUpdateDuration; a running transition
    /// is cancelled on entry.
    /// </summary>
    internal void BeginUpdate()
    {
      _updating++;
      CancelTransition();
    }
    /// <summary>
    /// Only the outermost call repaints. After two BeginUpdate calls, the first EndUpdate takes the
    /// count to 1 and the second to 0, which triggers Invalidate(true). A call at 0 does nothing.
    /// </summary>
    internal void EndUpdate()
    {
      if (_updating > 1)
      {
        _updating--;
      }
      else
        if (_updating != 0)
        {
          _updating = 0;
          Invalidate(true);
        }
    }
    /// <summary>
    /// Like EndUpdate. If repainting is pending and the duration is longer than one frame, it also
    /// starts a cross-fade. Duration is in seconds, as CynoLio.EndUpdate(duration) documents, times
    /// 10,000,000 to give DateTime ticks. For example, 0.5 s at 30 fps (0.033 s per frame) starts a
    /// transition of 5,000,000 ticks.
    /// </summary>
    internal void EndUpdateDuration(double duration)
    {
      if (_updating > 1)
      {
        _updating--;
      }
      else
        if (_updating != 0)
        {
          _updating = 0;
          Invalidate(true);
          // _waiting is true here only when the Invalidate just above deferred to the timer, so
          // hosts without a timer never start a transition.
          if (_supportsTransitionEffect && _waiting)
          {
            if (1.0 / _framesPerSecond < duration)
            {
              _transitionInProgress = true;
              _startTick = Convert.ToDouble(DateTime.UtcNow.Ticks);
              _duration = duration * 10000000;
            }
          }
        }
    }

    /// <summary>
    /// With no redraw pending and no callback needed, the state is delivered at once. Otherwise it
    /// is queued, once per state object, until SendWaitingState runs after the redraw.
    /// </summary>
    internal void AddWaitingState(IGaugeHelper helper, IGaugeElement state, bool requiresCallback)
    {
      if (!_waiting && !requiresCallback)
      {
        helper.SetHotSpotHtmlItem(state);
        return;
      }
      List<WaitingState> coll = _stateList;
      int index = 0;
      while (index < coll.Count)
      {
        // Duplicates are detected by reference, so a state changed several times before a repaint
        // is reported once.
        if (coll[index].State == state)
          return;
        index++;
      }
      coll.Add(new WaitingState(helper, state));
    }

    /// <summary>
    /// Delivers nothing while a redraw is still pending. The list is copied and cleared first, so a
    /// Set call that queues a state again adds to the fresh list rather than to the one being
    /// walked.
    /// </summary>
    internal void SendWaitingState()
    {
      int count = _stateList.Count;
      if (count > 0 && !_waiting)
      {
        WaitingState[] w = new WaitingState[count];
        _stateList.CopyTo(w);
        _stateList.Clear();
        for (int n = 0; n < count; n++)
          w[n].Set(this);
      }
    }

    /// <summary>
    /// Called by an element of a gauge when it is shown or hidden or its hit-testability changes.
    /// A hidden or no longer hit-testable element stops being the highlighted item, and the change
    /// is reported (ItemStateChanged) after the next paint.
    /// </summary>
    internal void OnElementChanged(CynoLioBase gauge, object element, bool clearCache)
    {
      IGaugeElement item = element as IGaugeElement;
      if (item != null)
      {
        // The HotItem setter repaints the control when the highlight is cleared.
        if (_hotItem == item && !item.IsEnabled())
          HotItem = null;
        IGaugeHelper helper = item.GetOwner();
        // Elements with no owning helper report through the container itself.
        AddWaitingState(helper != null ? helper : this, item, true);
      }
      Invalidate(clearCache);
    }

    /// <summary>
    /// Adds the gauge only if it is not already queued.
    /// </summary>
    internal void AttachEnabledGauge(CynoLioBase gauge)
    {
      List<CynoLioBase> coll = _enabledGauges;
      int index = 0;
      int count = coll.Count;
      while (index < count)
      {
        if (coll[index] == gauge)
          return;
        index++;
      }
      coll.Add(gauge);
    }

    /// <summary>
    /// Removes the gauge's single entry, if any; an absent gauge is ignored.
    /// </summary>
    internal void DetachEnabledGauge(CynoLioBase gauge)
    {
      List<CynoLioBase> coll = _enabledGauges;
      int index = 0;
      int count = coll.Count;
      while (index < count)
      {
        if (coll[index] == gauge)
        {
          coll.RemoveAt(index);
          return;
        }
        index++;
      }
    }

    internal void ClearEnabledGauge()
    {
      _enabledGauges.Clear();
    }

    /// <summary>
    /// If the control-enabled flag is set, it is cleared, the queue is dropped and every hot spot
    /// refreshed. Otherwise each queued gauge is handed to OnGaugeEnabled from a copy, after the
    /// queue has been emptied.
    /// </summary>
    internal void OnInnerEnabledChanged()
    {
      if (_controlEnabled)
      {
        _controlEnabled = false;
        _enabledGauges.Clear();
        _hotSpotList.RefreshAll();
      }
      else
      {
        int count = _enabledGauges.Count;
        CynoLioBase[] p = new CynoLioBase[count];
        _enabledGauges.CopyTo(p);
        _enabledGauges.Clear();
        for (int n = 0; n < count; n++)
        {
          _hotSpotList.OnGaugeEnabled(p[n]);
        }
      }
    }

    /// <summary>
    /// Loading an empty node resets every attribute to its default and disposes every collection's
    /// contents inside one update.
    /// </summary>
    internal void ReleaseCaches()
    {
      LoadGaugeContainerDefinition(XmlUtil.EmptyNode);
    }

    /// <summary>
    /// Combines one region per active clipping into the clip of g. The caller must call
    /// CompleteClipping afterwards to restore the clip saved here.
    /// </summary>
    internal void ApplyClipOperations(Graphics g, IGaugeHelper helper, CynoLioFilledShape shape, ClippingCollection clips)
    {
      // The clip is saved only when the first region is actually applied, so if no clipping
      // applies, CompleteClipping leaves the clip as it is.
      _storedRegion = null;

      // There are two ways to select shape: a) current gauge shapes, and b) special shape.
      // If the user does not select the special shape, clipping is specified with current gauge shapes.
      // If the shape belongs to the control but not gauge, clipping is specified with the control shape by name.
      foreach (CynoLioClipping cf in clips)
      {
        if (cf.Operation == CynoLioClipOperation.None) continue;

        CynoLioFilledShape clippingShape;
        string name = cf.ShapeName;
        // An empty shape name means the clip uses the element's own shape; otherwise the name is
        // looked up through the helper.
        if (name.Length > 0)
          clippingShape = helper.FindShape(name);
        else
          clippingShape = shape;
        Region region = null;
        if (clippingShape != null)
          region = helper.CreateScaledRegion(clippingShape, cf.ScaleFactor);
        else if (!ReferenceEquals(this, helper) && name.Length > 0)
        {
          // Search control shape with name.
          clippingShape = GaugeHelper.FindShape(name, _faceShapes, _coverShapes);
          if (clippingShape != null)
            region = CreateScaledRegion(clippingShape, cf.ScaleFactor);
        }
        if (region != null)
        {
          if (_storedRegion == null)
            _storedRegion = g.Clip;

          // Intersect covers the Intersect operation and any value not listed below.
          CombineMode co = CombineMode.Intersect;
          switch (cf.Operation)
          {
            case CynoLioClipOperation.Exclude:
              co = CombineMode.Exclude;
              break;
            case CynoLioClipOperation.Replace:
              co = CombineMode.Replace;
              break;
            case CynoLioClipOperation.Union:
              co = CombineMode.Union;
              break;
            case CynoLioClipOperation.Xor:
              co = CombineMode.Xor;
              break;
            case CynoLioClipOperation.Complement:
              co = CombineMode.Complement;
              break;
          }
          // SetClip combines the region into the clip, so the region is disposed right after.
          g.SetClip(region, co);
          region.Dispose();
        }
      }
    }

    private Region CreateScaledRegion(CynoLioFilledShape shape, double factor)
    {
      return _cpi.CreateScaledRegion(shape, factor, _spi2);
    }

    internal void CompleteClipping(Graphics g)
    {
      if (_storedRegion != null)
      {
        g.SetClip(_storedRegion, CombineMode.Replace);
        _storedRegion.Dispose();
        _storedRegion = null;
      }
    }

    /// <summary>
    /// Dropping both pixel arrays ends the transition; nothing is repainted here.
    /// </summary>
    internal void CancelTransition()
    {
      if (_transitionInProgress)
      {
        _transitionInProgress = false;
        _pixelsFrom = null;
        _pixelsTo = null;
      }
    }

    /// <summary>
    /// Like Invalidate(true), but a redraw deferred to the timer is requested now instead of on the
    /// next tick.
    /// </summary>
    internal void Refresh()
    {
      Invalidate(true);
      if (_waiting)
      {
        _waiting = false;
        _cacheIsValid = false;
        _host.RequestRedraw();
      }
    }

    /// <summary>
    /// Clears the pending flag first, so a call made while updating or initializing leaves nothing
    /// pending; EndUpdate repaints later.
    /// </summary>
    internal void Invalidate(bool clearCache)
    {
      _waiting = false;
      if (!_initializing && _updating == 0)
      {
        if (clearCache)
        {
          if (_backCache != null)
          {
            _hotSpotList.Restore(StageIndex.Back);
            _backCache.Dispose();
            _backCache = null;
          }
          if (_foreCache != null)
          {
            _hotSpotList.Restore(StageIndex.Fore);
            _foreCache.Dispose();
            _foreCache = null;
          }
        }

        CancelTransition();
        // With a timer, several Invalidate calls within one frame merge into a single redraw in
        // OnTick.
        if (_timer != null)
          _waiting = true;
        else
        {
          _cacheIsValid = false; ;
          _host.RequestRedraw();
        }
      }
    }

    /// <summary>
    /// Consumes a pending redraw and marks the cache invalid. A transition is cancelled here only
    /// once its target pixels exist. Returns whether a redraw was pending.
    /// </summary>
    internal bool TryInvalidate()
    {
      if (_waiting)
      {
        _cacheIsValid = false;
        if (_transitionInProgress && _pixelsTo != null)
        {
          _transitionInProgress = false;
          _pixelsFrom = null;
          _pixelsTo = null;
        }
        _waiting = false;
        return true;
      }
      return false;
    }

    // Animation event.
    // Restrict to call invalidate repeatedly while in updating process.
    private void OnTick(object sender, ElapsedEventArgs e)
    {
      // Runs on the UI thread through SynchronizingObject. A redraw is requested for a pending
      // invalidate or an animating transition, and only while updates are not suspended.
      if (TryInvalidate() || _transitionInProgress)
      {
        if (_updating == 0 && !_initializing)
          _host.RequestRedraw();
      }
    }
    // Paint = background + gauges(sliding scale+foreground) + foreground
    internal void Paint(Graphics g, int x, int y, bool repaintContainer)
    {
      // Draws without clearing the background or applying an image; the host is expected to have
      // painted it.
      PaintCore(g, 0, 0, x, y, repaintContainer, false, null, CynoLioImageLayout.None);
    }
    internal void Paint(Graphics g, int x, int y, bool repaintContainer, Image image, CynoLioImageLayout layout)
    {
      // Clears to BackColor and draws the optional image under the gauges.
      PaintCore(g, 0, 0, x, y, repaintContainer, true, image, layout);
    }
    internal void Paint(Graphics g, int left, int top, int width, int height, bool repaintContainer, Image image, CynoLioImageLayout layout)
    {
      // The painters place themselves from (0, 0) and reset the transform, so away from the
      // origin the whole picture is painted on a bitmap of its own and copied to (left, top).
      if (left == 0 && top == 0)
      {
        PaintCore(g, left, top, width, height, repaintContainer, true, image, layout);
        return;
      }
      // The same premultiplied 32-bit format as the layer caches.
      using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
      {
        using (Graphics bg = Graphics.FromImage(bmp))
          PaintCore(bg, 0, 0, width, height, repaintContainer, true, image, layout);
        g.DrawImage(bmp, left, top);
      }
    }
    /// <summary>
    /// Hatches the hit region of the hot item in the hot brush colours; nothing is drawn when the
    /// item has no region.
    /// </summary>
    internal void PaintPushButtonHotSpots(Graphics g)
    {
      CynoLioHitRegion state = _hotSpotList.ItemAt(_hotItem);
      if (state != null)
      {
        CynoLioHotBrush hb = _hotBrush;
        Color c1 = hb.Color1;
        Color c2 = hb.Color2;
        if (hb.Opacity < 1.0)
        {
          // Opacity is rounded to an alpha byte; for example 0.5 gives 127.5 + 0.5 = 128.
          int alpha = (int)((hb.Opacity * 255) + 0.5);
          c1 = Color.FromArgb(alpha, c1);
          c2 = Color.FromArgb(alpha, c2);
        }
        Brush brush = new HatchBrush((HatchStyle)hb.HatchStyle, c1, c2);
        g.FillRegion(brush, state.HotSpotRegion);
        brush.Dispose();
      }
    }

    private void PaintCore(Graphics g, int left, int top, int width, int height, bool repaintContainer, bool applyImage, Image image, CynoLioImageLayout layout)
    {
      // repaintContainer forces every layer to be drawn live, bypassing both caches.
      bool cacheBack = !repaintContainer && _cacheBackground;
      bool cacheFore = !repaintContainer && _cacheForeground;

      _cpi.CalculateMapping(width, height, _viewport);

      _hotSpotList.Restore(StageIndex.Content);

      // Hosts that are not Controls count as enabled.
      _innerEnabled = true;
      Control c = _host as Control;
      if (c != null)
        _innerEnabled = c.Enabled;

      // fList collects painters for the cached background, and sList those drawn live, whose
      // trailing run of shapes may become the foreground cache. pList points at the list being
      // filled.
      List<CynoLioBase> firstLevels = new List<CynoLioBase>();
      List<IPainter> fList = new List<IPainter>();
      List<IPainter> sList = new List<IPainter>();
      bool addFilter = false;
      List<IPainter> pList = sList;

      bool hotspotDrawing = false;
      if (cacheBack)
      {
        pList = fList;
        hotspotDrawing = true;
      }
      if (HasVisibleShapes(_faceShapes)) pList.Add(_faceShapes);

      // First pass: only visible gauges with a non-empty mapping take part. Faces not marked
      // FaceAhead go in gauge order, ahead of every decorator.
      foreach (CynoLioBase gauge in _gauges)
      {
        gauge.Animatable = false;
        if (!gauge.Visible) continue;
        gauge.CPI.Update();
        if (gauge.CPI.IsEmpty()) continue;
        firstLevels.Add(gauge);
        gauge.UseFilter = false;
        if (!gauge.FaceAhead)
          if (HasVisibleShapes(gauge.FaceShapes)) pList.Add(gauge.FaceShapes);
      }

      foreach (CynoLioBase gauge in firstLevels)
      {
        gauge.Animatable = gauge.Enabled && _innerEnabled;
        if (gauge.FaceAhead)
          if (HasVisibleShapes(gauge.FaceShapes)) pList.Add(gauge.FaceShapes);
        foreach (CynoLioDecorator decorator in gauge.Decorators)
        {
          if (!decorator.Visible) continue;
          // The first decorator that changes with the value, on a sliding-scale gauge or one
          // needing the main pointer, switches filling to the live list. Everything after it is
          // drawn live as well, so stacking order is kept.
          if (hotspotDrawing)
          {
            if (gauge.SlidingScale || decorator.RequiresMainPointer())
            {
              pList = sList;
              addFilter = true;
              hotspotDrawing = false;
            }
          }
          // From then on, decorators that need a range mark their gauge to paint through a filter.
          if (addFilter && decorator.RequiresRange()) gauge.UseFilter = true;
          pList.Add(decorator);
        }
      }
      // If nothing went into fList, there is nothing worth caching.
      if (fList.Count == 0) cacheBack = false;

      double startTicks = Double.NaN;
      // Seconds since the DateTime epoch, or NaN without a timer. A pointer still sweeping sets
      // _waiting, so the next tick draws the next frame.
      if (_timer != null) startTicks = Convert.ToDouble(DateTime.UtcNow.Ticks) / 10000000;

      // 1. Gauge patterns.
      int sIndex;
      List<IPainter> loopList = new List<IPainter>(); // Temp list
      int count = firstLevels.Count;
      // Gauges are walked last to first, so the first gauge's pointers are added last and are
      // painted on top.
      for (int n = count - 1; n >= 0; n--)
      {
        CynoLioBase gauge = firstLevels[n];

        CynoLioCap cap = null;
        // A cap marked BehindPointers goes before the pointers, otherwise after the main pointer.
        if (gauge is C1RadialGauge)
        {
          cap = ((C1RadialGauge)gauge).Cap;
          if (cap.Visible && cap.BehindPointers) sList.Add(cap);
        }
        for (int m = 0; m < gauge.MorePointers.Count; m++)
        {
          CynoLioPointer pointer = gauge.MorePointers[m];
          _waiting |= pointer.SetSweeping(startTicks);
          if (pointer.Visible) sList.Add(pointer);
        }

        CynoLioPointer gaugePointer = gauge.Pointer;
        _waiting |= gaugePointer.SetSweeping(startTicks);
        if (gaugePointer.Visible) sList.Add(gaugePointer);
        if (cap != null && cap.Visible && !cap.BehindPointers) sList.Add(cap);
        if (HasVisibleShapes(gauge.CoverShapes)) sList.Add(gauge.CoverShapes);
      }
      if (HasVisibleShapes(_coverShapes)) sList.Add(_coverShapes);

      sIndex = sList.Count;
      // The foreground cache is the trailing run of ShapeCollection entries. For example,
      // [decorator, pointer, gauge covers, container covers] gives sIndex 2. If the list ends in a
      // pointer, cacheFore turns false and sIndex stays at Count.
      if (cacheFore)
      {
        cacheFore = false;
        for (int n = sIndex - 1; n >= 0; n--)
        {
          if (!(sList[n] is ShapeCollection)) break;
          sIndex = n;
          cacheFore = true;
        }
      }

      // The caller's settings are restored in finally, even when a painter throws.
      TextRenderingHint save_t = g.TextRenderingHint;
      SmoothingMode save_s = g.SmoothingMode;
      PixelOffsetMode save_p = g.PixelOffsetMode;

      try
      {
        g.TextRenderingHint = _textRenderingHint;
        g.SmoothingMode = _useAntiAliasing ? SmoothingMode.AntiAlias : SmoothingMode.None;
        g.PixelOffsetMode = _usePixelOffset ? PixelOffsetMode.HighQuality : PixelOffsetMode.None;
        _hotSpotList.Store(StageIndex.Content);
        Graphics tmpG = g;
        if (cacheBack)
        {
          // An existing cache already holds background, image and fList painters, so the drawing
          // below is skipped and the bitmap is simply copied.
          if (_backCache != null)
            tmpG = null;
          else
          {
            _backCache = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            tmpG = Graphics.FromImage(_backCache);
            // The cache bitmap gets the same rendering settings as g, so cached pixels match live
            // ones.
            tmpG.TextRenderingHint = g.TextRenderingHint;
            tmpG.SmoothingMode = g.SmoothingMode;
            tmpG.PixelOffsetMode = g.PixelOffsetMode;
          }
        }
        if (tmpG != null)
        {
          // When the cache is being built, the clear and image go into the bitmap; without
          // applyImage nothing is cleared.
          if (applyImage)
          {
            tmpG.Clear(this.BackColor);
            if (image != null)
              PaintBackgroundImage(tmpG, left, top, width, height, image, layout);
          }
        }
        // 2. Shadow.
        if (!_shadow.Visible)
        {
          if (cacheBack)
          {
            if (tmpG != null)
            {
              _hotSpotList.Store(StageIndex.Back);
              foreach (IPainter painter in fList)
              {
                painter.Paint(tmpG, false);
              }
              _hotSpotList.Store(StageIndex.Content);
              if (addFilter)
              {
                foreach (CynoLioBase gauge in firstLevels)
                {
                  if (gauge.UseFilter)
                  {
                    gauge.BeginPaintFilter(true);
                  }
                }
              }
              tmpG.Dispose();
            }
            g.DrawImage(_backCache, left, top);
            _hotSpotList.Activate();
            if (addFilter)
            {
              foreach (CynoLioBase gauge in firstLevels)
              {
                if (gauge.UseFilter)
                {
                  gauge.EndPaintFilter(true);
                }
              }
            }
          }
          // Live painters up to sIndex; the rest belong to the foreground cache.
          for (int n = 0; n < sIndex; n++)
            sList[n].Paint(g, false);
        }
        else
          if (!cacheBack)
          {
            // Looping painters are painted with true and collected. At the next non-looping
            // painter or at the end, the batch is painted again with false by PaintLoop. If a
            // filter was begun for the batch, FlushFilters ends it first.
            bool changed = false;
            for (int n = 0; n < sIndex; n++)
            {
              IPainter ip = sList[n];
              if (ip.IsLoopingType())
              {
                CynoLioDecorator flt = ip as CynoLioDecorator;
                // The first range-needing decorator of a gauge not yet filtering starts that
                // gauge's filter for the current batch.
                if (flt != null && !flt.Owner.m_UseFilter && flt.RequiresRange())
                {
                  flt.Owner.m_UseFilter = true;
                  flt.Owner.BeginPaintFilter(false);
                  changed = true;
                }
                loopList.Add(ip);
                ip.Paint(g, true);
              }
              else
              {
                if (loopList.Count > 0)
                {
                  if (!changed) { PaintLoop(g, loopList); }
                  else { FlushFilters(g, loopList, firstLevels); changed = false; }
                }
                ip.Paint(g, false);
              }
            }
            if (loopList.Count > 0)
            {
              if (!changed) { PaintLoop(g, loopList); }
              else { FlushFilters(g, loopList, firstLevels); }
            }
          }
          else
          {
            bool changed = false;
            // Same batching as the uncached branch, applied first to fList in the cache bitmap and
            // then to the live painters on g.
            if (tmpG != null)
            {
              _hotSpotList.Store(StageIndex.Back);
              foreach (IPainter ip in fList)
              {
                if (ip.IsLoopingType())
                {
                  CynoLioDecorator flt = ip as CynoLioDecorator;
                  if (flt != null && !flt.Owner.m_UseFilter && flt.RequiresRange())
                  {
                    flt.Owner.m_UseFilter = true;
                    flt.Owner.BeginPaintFilter(false);
                    changed = true;
                  }
                  loopList.Add(ip);
                  ip.Paint(tmpG, true);
                }
                else
                {
                  if (loopList.Count > 0)
                  {
                    if (!changed) { PaintLoop(tmpG, loopList); }
                    else { FlushFilters(tmpG, loopList, firstLevels); changed = false; }
                  }
                  ip.Paint(tmpG, false);
                }
              }
              if (loopList.Count > 0)
              {
                if (!changed) { PaintLoop(tmpG, loopList); }
                else { FlushFilters(tmpG, loopList, firstLevels); changed = false; }
              }
              _hotSpotList.Store(StageIndex.Content);
              if (addFilter)
              {
                foreach (CynoLioBase gauge in firstLevels)
                {
                  if (gauge.UseFilter)
                  {
                    gauge.BeginPaintFilter(true);
                  }
                }
              }
              tmpG.Dispose();
            }
            g.DrawImage(_backCache, left, top);
            _hotSpotList.Activate();
            if (addFilter)
            {
              foreach (CynoLioBase gauge in firstLevels)
              {
                if (gauge.UseFilter)
                {
                  gauge.EndPaintFilter(true);
                }
              }
            }
            for (int n = 0; n < sIndex; n++)
            {
              IPainter ip = sList[n];
              if (ip.IsLoopingType())
              {
                CynoLioDecorator flt = ip as CynoLioDecorator;
                if (flt != null && !flt.Owner.m_UseFilter && flt.RequiresRange())
                {
                  flt.Owner.m_UseFilter = true;
                  flt.Owner.BeginPaintFilter(false);
                  changed = true;
                }
                loopList.Add(ip);
                ip.Paint(g, true);
              }
              else
              {
                if (loopList.Count > 0)
                {
                  if (!changed) { PaintLoop(g, loopList); }
                  else { FlushFilters(g, loopList, firstLevels); changed = false; }
                }
                ip.Paint(g, false);
              }
            }
            if (loopList.Count > 0)
            {
              if (!changed) { PaintLoop(g, loopList); }
              else { FlushFilters(g, loopList, firstLevels); }
            }
          }
        // 3. Foreground.
        if (cacheFore)
        {
          // Built once from sIndex to the end and then copied on every paint, until
          // Invalidate(true) or turning CacheForeground off drops it.
          if (_foreCache == null)
          {
            _foreCache = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            tmpG = Graphics.FromImage(_foreCache);
            tmpG.TextRenderingHint = g.TextRenderingHint;
            tmpG.SmoothingMode = g.SmoothingMode;
            tmpG.PixelOffsetMode = g.PixelOffsetMode;
            _hotSpotList.Store(StageIndex.Fore);
            for (int n = sIndex; n < sList.Count; n++)
              sList[n].Paint(tmpG, false);
            _hotSpotList.Store(StageIndex.Content);
            tmpG.Dispose();
          }
          g.DrawImage(_foreCache, left, top);
          _hotSpotList.Finish();
        }
      }
      finally
      {
        _hotSpotList.Store(StageIndex.Last);
        g.TextRenderingHint = save_t;
        g.SmoothingMode = save_s;
        g.PixelOffsetMode = save_p;
      }
    }

    /// <summary>
    /// False for an empty collection, so empty shape collections never become painters.
    /// </summary>
    static private bool HasVisibleShapes(ShapeCollection coll)
    {
      bool chk = false;
      for (int n = 0; n < coll.Count; n++)
      {
        if (coll[n].Visible)
        {
          chk = true; break;
        }
      }
      return chk;
    }

    /// <summary>
    /// Ends the filter on every gauge still filtering, then gives the batch its second pass.
    /// </summary>
    static private void FlushFilters(Graphics g, List<IPainter> dList, List<CynoLioBase> firstLevels)
    {
      foreach (CynoLioBase gauge in firstLevels)
      {
        if (gauge.m_UseFilter)
        {
          gauge.m_UseFilter = false;
          gauge.EndPaintFilter(false);
        }
      }
      PaintLoop(g, dList);
    }

    /// <summary>
    /// Paints the batch with false and empties it, so the next batch starts clean.
    /// </summary>
    static private void PaintLoop(Graphics g, List<IPainter> dList)
    {
      foreach (IPainter dec in dList)
      {
        dec.Paint(g, false);
      }
      dList.Clear();
    }

    static private void PaintBackgroundImage(Graphics g, int x, int y, int width, int height, Image image, CynoLioImageLayout layout)
    {
      Rectangle dest = new Rectangle(x, y, width, height);
      switch (layout)
      {
        // Unscaled and clipped to the smaller of image and area. For example, a 300×200 image in
        // 250×250 draws 250×200 pixels.
        case CynoLioImageLayout.None:
          width = image.Width;
          height = image.Height;
          if (width < dest.Width)
            dest.Width = width;
          else
            width = dest.Width;
          if (height < dest.Height)
            dest.Height = height;
          else
            height = dest.Height;
          g.DrawImage(image, dest, x, y, width, height, GraphicsUnit.Pixel);
          return;
        case CynoLioImageLayout.Center:
          int src_x = 0;
          int src_y = 0;
          width = image.Width;
          height = image.Height;
          // A smaller image is centered in the area, and a larger one is cropped around its
          // centre. With a 200-wide area, a 100-wide image moves dest.X by 50, and a 300-wide
          // image starts at src_x 50.
          if (width < dest.Width)
          {
            dest.X += (dest.Width - width) / 2;
            dest.Width = width;
          }
          else
          {
            src_x = (width - dest.Width) / 2;
            width = dest.Width;
          }
          if (height < dest.Height)
          {
            dest.Y += (dest.Height - height) / 2;
            dest.Height = height;
          }
          else
          {
            src_y = (height - dest.Height) / 2;
            height = dest.Height;
          }
          g.DrawImage(image, dest, src_x, src_y, width, height, GraphicsUnit.Pixel);
          return;
        case CynoLioImageLayout.Stretch:
          g.DrawImage(image, dest);
          return;
        case CynoLioImageLayout.Tile:
          TextureBrush tBrush = new TextureBrush(image, WrapMode.Tile);
          g.FillRectangle(tBrush, x, y, width, height);
          tBrush.Dispose();
          return;
        case CynoLioImageLayout.Zoom:
          double imageWidth = image.Width;
          double imageHeight = image.Height;
          if (imageWidth > 0 && imageHeight > 0 && dest.Width > 0)
          {
            // Aspect-preserving fit. For example, a 400×200 image in 300×300 has 0.5 < 1, so the
            // height becomes 200 * 300 / 400 = 150 and Y moves by (300 - 150) / 2 = 75.
            if ((double)imageHeight / (double)imageWidth < (double)dest.Height / (double)dest.Width)
            {
              dest.Height = (int)((imageHeight * dest.Width) / imageWidth + 0.5);
              dest.Y += (height - dest.Height) / 2;
            }
            else
            {
              dest.Width = (int)((imageWidth * dest.Height) / imageHeight + 0.5);
              dest.X += (width - dest.Width) / 2;
            }
            g.DrawImage(image, dest);
          }
          return;
        default:
          return;
      }
    }
    #endregion other methods
  } // GaugeContainer class
}
