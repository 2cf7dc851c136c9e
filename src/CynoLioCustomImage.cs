/*
 * Holds a user-supplied image and its display settings (size, rotation/flip, hue, saturation,
 * lightness, opacity), and builds a rendered copy for a gauge element owner only when one is
 * needed. Property setters validate or clamp their input. They then either just ask the owner to
 * repaint, or also mark the cached rendering dirty, so that the next read of RenderedImage_
 * rebuilds it through RefreshImage. RefreshImage converts a metafile to a bitmap when it can and
 * applies the rotation/flip; for bitmaps it also recolors the pixels with AdjustAlpha or Balance
 * before caching a premultiplied-ARGB copy. FreeImage releases that cache, disposing it only when
 * it is a private copy rather than the source image itself. ReadXml, WriteXml and CopyFrom move
 * the settings to and from XML and other instances.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
  /// <summary>
  /// Represents a custom image defined by the user and may be used by some classes such as
  /// <see cref="BarElement"/>, <see cref="TickElement"/>, <see cref="RangeElement"/>, <see cref="LabelElement"/>
  /// and <see cref="CynoLioCustomImage"/>.
  /// </summary>
  public class CynoLioCustomImage
  {
    #region Fields
    /// <summary>
    /// Receives Invalidate calls and supplies the gauge and container whose common image names are
    /// listed. It is null after the public parameterless constructor, and then setter changes
    /// repaint nothing.
    /// </summary>
    private IGaugeElementOwner _owner;
    //
    private double _width = double.NaN;
    /// <summary>
    /// NaN in _width and _height means no explicit size; GetImageSize then falls back to the
    /// rendered image's own pixel size.
    /// </summary>
    private double _height = double.NaN;
    //
    private double _hue;
    private double _saturation;
    private double _lightness;
    private double _opacity = 1;
    //
    private string _commonImageName = string.Empty;
    private CynoLioRotateFlipType _rotateFlipType;
    private Image _sourceImage;
    //
    private bool _keepAspectRatio = true;
    private bool _keepSize;
    //
    private Image _innerImage;
    //
    private bool _duplicated;
    private bool _dirty;
    #endregion

    #region Constructors
    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public CynoLioCustomImage()
    {
    }

    internal CynoLioCustomImage(IGaugeElementOwner owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// Releases only the cached rendering; _sourceImage is left alone, as it is everywhere in this
    /// class.
    /// </summary>
    internal void Dispose_()
    {
      FreeImage();
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Values are assigned through the public setters, so the same validation and clamping apply as
    /// for code callers, and each change can invalidate the owner.
    /// </summary>
    internal void ReadXml(System.Xml.XmlNode node)
    {
      this.CommonImageName = C1.Framework.XmlUtil.Read(node, "commonImageName", string.Empty);
      this.Width = C1.Framework.XmlUtil.Read(node, "width", double.NaN);
      this.Height = C1.Framework.XmlUtil.Read(node, "height", double.NaN);
      this.KeepAspectRatio = C1.Framework.XmlUtil.Read(node, "keepAspectRatio", true);
      this.KeepSize = C1.Framework.XmlUtil.Read(node, "keepSize", false);
      string enu = C1.Framework.XmlUtil.Read(node, "rotateFlipType", string.Empty);
      if (enu.Length > 0)
      {
        // Enum.Parse throws on a name that is not a CynoLioRotateFlipType member. A missing
        // attribute falls back to the default.
        this.RotateFlipType = (CynoLioRotateFlipType)Enum.Parse(typeof(CynoLioRotateFlipType), enu);
      }
      else
      {
        this.RotateFlipType = CynoLioRotateFlipType.RotateNoneFlipNone;
      }
      // The Hue setter normalizes what is read, so a stored 270 ends up as -90.
      this.Hue = C1.Framework.XmlUtil.Read(node, "hue", (double)0);
      this.Saturation = C1.Framework.XmlUtil.Read(node, "saturation", (double)0);
      this.Lightness = C1.Framework.XmlUtil.Read(node, "lightness", (double)0);
      this.Opacity = C1.Framework.XmlUtil.Read(node, "opacity", (double)1);
      this.Image = C1.Framework.XmlUtil.ReadImage(node, "image");
    }

    /// <summary>
    /// Each Write call is given the same default that ReadXml supplies for that attribute, so the
    /// two methods must be changed together to keep values round-tripping.
    /// </summary>
    internal void WriteXml(System.Xml.XmlWriter writer, string name)
    {
      writer.WriteStartElement(name);
      C1.Framework.XmlUtil.Write(writer, "commonImageName", this.CommonImageName, string.Empty);
      C1.Framework.XmlUtil.Write(writer, "width", this.Width, double.NaN);
      C1.Framework.XmlUtil.Write(writer, "height", this.Height, double.NaN);
      C1.Framework.XmlUtil.Write(writer, "keepAspectRatio", this.KeepAspectRatio, true);
      C1.Framework.XmlUtil.Write(writer, "keepSize", this.KeepSize, false);
      // The rotation is written by name only when it is not the default; ReadXml maps a missing
      // attribute back to RotateNoneFlipNone.
      if (this.RotateFlipType != CynoLioRotateFlipType.RotateNoneFlipNone)
      {
        writer.WriteAttributeString("rotateFlipType", this.RotateFlipType.ToString());
      }
      C1.Framework.XmlUtil.Write(writer, "hue", this.Hue, (double)0);
      C1.Framework.XmlUtil.Write(writer, "saturation", this.Saturation, (double)0);
      C1.Framework.XmlUtil.Write(writer, "lightness", this.Lightness, (double)0);
      C1.Framework.XmlUtil.Write(writer, "opacity", this.Opacity, (double)1);
      C1.Framework.XmlUtil.WriteImage(writer, "image", this.Image);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Copies the fields directly instead of through the setters, so no owner is invalidated and no
    /// checks are repeated; the owner itself is not copied. The Image reference is shared with obj,
    /// and SetSourceImage resets the cache so this instance builds its own rendering.
    /// </summary>
    internal void CopyFrom(CynoLioCustomImage obj)
    {
      _commonImageName = obj._commonImageName;
      //
      _width = obj._width;
      _height = obj._height;
      //
      _keepAspectRatio = obj._keepAspectRatio;
      _keepSize = obj._keepSize;
      //
      _rotateFlipType = obj._rotateFlipType;
      //
      _hue = obj._hue;
      _saturation = obj._saturation;
      _lightness = obj._lightness;
      _opacity = obj._opacity;
      //
      SetSourceImage(obj._sourceImage);
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets the target image from the specified collection.
    /// </summary>
    [Browsable(false), DefaultValue("")]
    public string CommonImageName
    {
      get { return _commonImageName; }
      set 
      {
        // Null is stored as empty, so null and empty count as the same name and switching between
        // them causes no repaint.
        if (value == null)
        {
          value = string.Empty;
        }
        if (_commonImageName != value)
        {
          _commonImageName = value;
          // A name change only repaints; it does not mark the rendered image dirty.
          DoChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of the rendered image.
    /// </summary>
    [C1Description("CynoLioCustomImage.Width", "Logical value representing the width of the image.")]
    [DefaultValue(double.NaN)]
    public double Width
    {
      get { return _width; }
      set
      { 
        if (_width != value)
        {
          // NaN (automatic size) and non-negative values are accepted; a negative value is ignored
          // without error and the old width is kept. Height follows the same rule.
          if (double.IsNaN(value) || value >= 0)
          {
            _width = value;
            DoImageChanged();
          }
        }
      }
    }
    /// <summary>
    /// Gets or sets the height of the rendered image.
    /// </summary>
    [C1Description("CynoLioCustomImage.Height", "Logical value representing the height of the image.")]
    [DefaultValue(double.NaN)]
    public double Height
    {
      get { return _height; }
      set
      {
        if (_height != value)
        {
          if (double.IsNaN(value) || value >= 0)
          {
            _height = value;
            DoImageChanged();
          }
        }
      }
    }
    /// <summary>
    /// Gets or sets the source image.
    /// </summary>
    [C1Description("CynoLioCustomImage.Image", "The original image.")]
    [DefaultValue(null)]
    public Image Image
    {
      get { return _sourceImage; }
      set
      {
        // Reference comparison: assigning the same Image instance again does nothing, even if its
        // pixels have changed meanwhile.
        if (!object.ReferenceEquals(_sourceImage, value))
        {
          SetSourceImage(value);
          DoChanged();
        }
      }
    }

    /// <summary>
    /// Drops the old cache and requests a rebuild only when there is an image, so a null source
    /// makes RenderedImage_ return null. Unlike DoImageChanged, this sets the flag even when there
    /// is no owner.
    /// </summary>
    private void SetSourceImage(Image value)
    {
      FreeImage();
      _sourceImage = value;
      _dirty = value != null;
    }

    /// <summary>
    /// Gets or sets value indicates whether the original width and height ratio should be maintained.
    /// </summary>
    [C1Description("CynoLioCustomImage.KeepAspectRatio", "Indicates whether the image aspect ratio should be maintained.")]
    [DefaultValue(true)]
    public bool KeepAspectRatio
    {
      get { return _keepAspectRatio; }
      set
      {
        if (_keepAspectRatio != value)
        {
          _keepAspectRatio = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets value indicates whether the original size of the rendered image should be maintained.
    /// </summary>
    [C1Description("CynoLioCustomImage.KeepSize", "Indicates whether the predefined size of the image should not changed.")]
    [DefaultValue(false)]
    public bool KeepSize
    {
      get { return _keepSize; }
      set
      {
        if (_keepSize != value)
        {
          _keepSize = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the direction of an image's rotation 
    /// and the axis used to flip the rendered image.
    /// </summary>
    [C1Description("CynoLioCustomImage.RotateFlipType", "Specifies the direction of an image's rotation and the axis used to flip the image.")]
    [DefaultValue(CynoLioRotateFlipType.RotateNoneFlipNone)]
    public CynoLioRotateFlipType RotateFlipType
    {
      get { return _rotateFlipType; }
      set
      {
        if (_rotateFlipType != value)
        {
          _rotateFlipType = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the modified value of the image hue.
    /// </summary>
    [C1Description("CynoLioCustomImage.Hue", "Allows to modify the image hue by the specified amount (between -180 and 180).")]
    [DefaultValue(0.0)]
    public double Hue
    {
      get { return _hue; }
      set
      {
        if (!double.IsNaN(value))
        {
          // C# % keeps the sign of the dividend, so the remainder lies in (-360, 360), and the
          // branches fold it into (-180, 180]; for example, 270 gives -90, and -540 gives -180 and
          // then 180. NaN is ignored.
          value %= 360;
          if (value > 180)
          {
            value -= 360;
          }
          else if (value <= -180)
          {
            value += 360;
          }
          if (_hue != value)
          {
            _hue = value;
            DoImageChanged();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the modified value of the image saturation.
    /// </summary>
    [C1Description("CynoLioCustomImage.Saturation", "Allows to modify the image saturation by the specified amount (between -100 and 100).")]
    [DefaultValue(0.0)]
    public double Saturation
    {
      get { return _saturation; }
      set
      {
        // NaN fails both comparisons, so it passes the clamps and is then rejected by the IsNaN
        // test; 150 is stored as 100.
        if (value < -100)
        {
          value = -100;
        }
        if (value > 100)
        {
          value = 100;
        }
        if (_saturation != value && !double.IsNaN(value))
        {
          _saturation = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the modified value of th image lightness.
    /// </summary>
    [C1Description("CynoLioCustomImage.Lightness", "Allows to modify the image lightness by the specified amount (between -100 and 100).")]
    [DefaultValue(0.0)]
    public double Lightness
    {
      get { return _lightness; }
      set
      {
        // Same clamping to -100..100 and the same NaN handling as Saturation.
        if (value < -100)
        {
          value = -100;
        }
        if (value > 100)
        {
          value = 100;
        }
        if (_lightness != value && !double.IsNaN(value))
        {
          _lightness = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the value indicated opacity of the image between 0.0 (completely invisible)
    /// and 1.0 (opaque).
    /// </summary>
    [C1Description("CynoLioCustomImage.Opacity", "Specifies the opacity of the image between 0.0 (completely invisible) and 1.0 (opaque).")]
    [TypeConverter(typeof(OpacityConverter))]
    [DefaultValue(1.0)]
    public double Opacity
    {
      get { return _opacity; }
      set
      {
        // Out-of-range values and NaN fail these comparisons and are ignored rather than clamped.
        if (_opacity != value &&
            value >= 0 && value <= 1)
        {
          _opacity = value;
          DoImageChanged();
        }
      }
    }

    /// <summary>
    /// Rebuilds on demand and returns null when there is no source image. The object returned is
    /// the cache itself, and it is disposed on the next rebuild when it is a private copy.
    /// </summary>
    internal Image RenderedImage_
    {
      get
      {
        if (_dirty)
        {
          RefreshImage();
        }
        return _innerImage;
      }
    }

    internal IGaugeElementOwner Owner_ { get { return _owner; } }

    /// <summary>
    /// Fills the list with the names of the common images available to this image: those of its
    /// gauge, then those of the control. The list is cleared first; with no owner it stays empty.
    /// </summary>
    /// <param name="list">The list to fill.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void FillCommonImageNames(System.Collections.IList list)
    {
      list.Clear();
      if (_owner != null)
      {
        CynoLioBase gauge = _owner.Gauge;
        if (gauge != null)
          gauge.CommonImages._GetNames(list);
        GaugeContainer container = _owner.GaugeContainer;
        if (container != null)
          container.CommonImages._GetNames(list);
      }
    }

    /// <summary>
    /// Only asks the owner to repaint; code that changes the pixels sets _dirty itself, as
    /// SetSourceImage does.
    /// </summary>
    void DoChanged()
    {
      if (_owner != null)
      {
        _owner.Invalidate(true);
      }
    }

    /// <summary>
    /// Marks the cache stale only when there is both an owner and a source; with no source there is
    /// nothing to rebuild, and without an owner _dirty is left as it is.
    /// </summary>
    void DoImageChanged()
    {
      if (_owner != null &&
        _sourceImage != null)
      {
        _dirty = true;
        _owner.Invalidate(true);
      }
    }

    /// <summary>
    /// Reading RenderedImage_ may trigger a rebuild. With nothing to render, the method returns
    /// false and zero sizes. An explicit size is multiplied by unitsPerPixel, while NaN takes the
    /// rendered pixel size unscaled: Width 40 with unitsPerPixel 0.5 gives 20, and a NaN width on a
    /// 64-pixel-wide rendering gives 64.
    /// </summary>
    internal bool GetImageSize(double unitsPerPixel,
      out double imageWidth, out double imageHeight)
    {
      Image ri = RenderedImage_;
      if (ri == null)
      {
        imageWidth = 0;
        imageHeight = 0;
        return false;
      }
      imageWidth = double.IsNaN(this.Width) ? ri.Width : this.Width * unitsPerPixel;
      imageHeight = double.IsNaN(this.Height) ? ri.Height : this.Height * unitsPerPixel;
      return true;
    }

    #endregion
    #region Dispose
    /// <summary>
    /// Disposes the cache only when this class made it; otherwise _innerImage is _sourceImage and
    /// the reference is just dropped. This method clears _dirty, so callers that want a rebuild set
    /// the flag after calling it.
    /// </summary>
    private void FreeImage()
    {
      if (_innerImage != null)
      {
        if (_duplicated)
        {
          _innerImage.Dispose();
          _duplicated = false;
        }
        _innerImage = null;
      }
      _dirty = false;
    }
    #endregion

    /// <summary>
    /// Draws the metafile at its header bounds into a new bitmap of the same pixel format. On any
    /// exception, the partly built bitmap is disposed and the metafile itself is handed back with
    /// false, so the caller must not dispose the result in that case.
    /// </summary>
    private bool MetafileToImage(Metafile originalImage, out Image resultBitmap)
    {
      Bitmap bitmap = null;
      try
      {
        MetafileHeader mh = originalImage.GetMetafileHeader();
        bitmap = new Bitmap(mh.Bounds.Width, mh.Bounds.Height, originalImage.PixelFormat);
        using (Graphics gr = Graphics.FromImage(bitmap))
        {
          gr.DrawImage(originalImage, 0, 0, mh.Bounds.Width, mh.Bounds.Height);
        }
        resultBitmap = bitmap;
      }
      catch
      {
        if (bitmap != null)
        {
          bitmap.Dispose();
        }
        resultBitmap = originalImage;
        return false;
      }
      return true;
    }

    #region Refresh
    /// <summary>
    /// Rebuilds the cached image from the current settings. FreeImage clears _dirty first, so a null
    /// source leaves _innerImage null until a new image is set.
    /// </summary>
    private void RefreshImage()
    {
      FreeImage();

      if (_sourceImage == null)
      {
        return;
      }

      // Records that sourceImage is a temporary bitmap made from a metafile, which must be
      // disposed after copying, unlike _sourceImage.
      bool disposeDoubleSource = false;
      Image sourceImage = _sourceImage;
      //
      if (sourceImage is Metafile)
      {
        Metafile metafile = (Metafile)sourceImage;
        if (MetafileToImage(metafile, out sourceImage))
        {
          // Here the resultBitmap object must be disposed. 
          // Otherwise the _sourceImage object would be disposed.
          disposeDoubleSource = true;
        }
      }
      // Default result is the source itself, not owned (_duplicated stays false); it is kept only
      // when a non-bitmap image needs no rotation.
      _innerImage = sourceImage;
      System.Drawing.RotateFlipType rft = System.Drawing.RotateFlipType.RotateNoneFlipNone;
      // Combinations that flip both axes are reduced, because flipping X and Y together equals a
      // 180 degree turn: Rotate270FlipXY is 270 + 180 = 450, which is Rotate90FlipNone, and
      // Rotate180FlipY becomes RotateNoneFlipX.
      switch (this.RotateFlipType)
      {
        case CynoLioRotateFlipType.Rotate180FlipNone:
          rft = System.Drawing.RotateFlipType.Rotate180FlipNone;
          break;
        case CynoLioRotateFlipType.Rotate180FlipX:
          rft = System.Drawing.RotateFlipType.Rotate180FlipX;
          break;
        case CynoLioRotateFlipType.Rotate180FlipXY:
          rft = System.Drawing.RotateFlipType.RotateNoneFlipNone;
          break;
        case CynoLioRotateFlipType.Rotate180FlipY:
          rft = System.Drawing.RotateFlipType.RotateNoneFlipX;
          break;
        case CynoLioRotateFlipType.Rotate270FlipNone:
          rft = System.Drawing.RotateFlipType.Rotate270FlipNone;
          break;
        case CynoLioRotateFlipType.Rotate270FlipX:
          rft = System.Drawing.RotateFlipType.Rotate270FlipX;
          break;
        case CynoLioRotateFlipType.Rotate270FlipXY:
          rft = System.Drawing.RotateFlipType.Rotate90FlipNone;
          break;
        case CynoLioRotateFlipType.Rotate270FlipY:
          rft = System.Drawing.RotateFlipType.Rotate90FlipX;
          break;
        case CynoLioRotateFlipType.Rotate90FlipNone:
          rft = System.Drawing.RotateFlipType.Rotate90FlipNone;
          break;
        case CynoLioRotateFlipType.Rotate90FlipX:
          rft = System.Drawing.RotateFlipType.Rotate90FlipX;
          break;
        case CynoLioRotateFlipType.Rotate90FlipXY:
          rft = System.Drawing.RotateFlipType.Rotate270FlipNone;
          break;
        case CynoLioRotateFlipType.Rotate90FlipY:
          rft = System.Drawing.RotateFlipType.Rotate270FlipX;
          break;
        case CynoLioRotateFlipType.RotateNoneFlipNone:
          rft = System.Drawing.RotateFlipType.RotateNoneFlipNone;
          break;
        case CynoLioRotateFlipType.RotateNoneFlipX:
          rft = System.Drawing.RotateFlipType.RotateNoneFlipX;
          break;
        case CynoLioRotateFlipType.RotateNoneFlipXY:
          rft = System.Drawing.RotateFlipType.Rotate180FlipNone;
          break;
        case CynoLioRotateFlipType.RotateNoneFlipY:
          rft = System.Drawing.RotateFlipType.Rotate180FlipX;
          break;
      }
      // A metafile left unconverted only gets rotation/flip, applied to a clone so that
      // _sourceImage is untouched; hue, saturation, lightness and opacity are not applied to it. A
      // RotateFlip exception is swallowed, leaving the clone unrotated.
      if (sourceImage is Bitmap == false)
      {
        if (rft != System.Drawing.RotateFlipType.RotateNoneFlipNone)
        {
          _innerImage = (Image)sourceImage.Clone();
          try
          {
            _innerImage.RotateFlip(rft);
          }
          catch { }
          _duplicated = true;
        }
      }
      else
      {
        double hue = this.Hue;
        double saturation = this.Saturation;
        double lightness = this.Lightness;
        // With no color change and full opacity, no pixel work is needed, so the bitmap is only
        // copied into premultiplied 32-bit ARGB and rotated.
        bool noColors = hue == 0 && saturation == 0 && lightness == 0;
        double alpha = this.Opacity;
        if (noColors && alpha == 1.0)
        {
          _innerImage = ((Bitmap)sourceImage).Clone(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
          if (rft != System.Drawing.RotateFlipType.RotateNoneFlipNone)
          {
            _innerImage.RotateFlip(rft);
          }
        }
        else
        {
          // Pixel edits work on straight (non-premultiplied) ARGB, where alpha and color are
          // independent bytes. The result is then copied into premultiplied form, and the working
          // bitmap is disposed.
          Bitmap bitmap = ((Bitmap)sourceImage).Clone(new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
          if (rft != System.Drawing.RotateFlipType.RotateNoneFlipNone)
          {
            bitmap.RotateFlip(rft);
          }
          //
          if (noColors)
          {
            AdjustAlpha(bitmap, (float)alpha);
          }
          else
          {
            // The percentages kept by the setters become -1..1 coefficients, so Saturation 50 is
            // passed as 0.5.
            Balance(bitmap, (float)hue, (float)(saturation * 0.01), (float)(lightness * 0.01), (float)alpha);
          }
          //
          _innerImage = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
          //
          bitmap.Dispose();
        }
        // Every bitmap result is a private clone. A bitmap converted from a metafile has served
        // its purpose once cloned and is disposed; _sourceImage itself is not.
        _duplicated = true;
        if (_duplicated & disposeDoubleSource)
        {
          sourceImage.Dispose();
        }
      }
    }//RefreshImage

    /// <summary>
    /// Copies the locked pixels into a managed array, scales only the alpha byte of each pixel, and
    /// copies them back before unlocking.
    /// </summary>
    private static void AdjustAlpha(Bitmap result, float alpha)
    {
      int width = result.Width;
      int height = result.Height;

      BitmapData bd = result.LockBits(new Rectangle(0, 0, width, height),
        ImageLockMode.ReadWrite,
        result.PixelFormat);
      int bytesPerRow = bd.Stride;
      IntPtr scan0 = bd.Scan0;
      int allLength = bytesPerRow * height;
      var bmpBytes = new byte[allLength];
      Marshal.Copy(scan0, bmpBytes, 0, allLength);

      int i4, j;
      for (int i = 0; i < height; i++)
      {
        for (j = 0; j < width; j++)
        {
          // In 32-bit ARGB each pixel's bytes sit in memory as B, G, R, A, so offset 3 within the
          // pixel is alpha. Rounding adds 0.5: alpha 0.5 turns 255 into 128 and 100 into 50.
          i4 = i * bytesPerRow + (j << 2) + 3;
          //
          bmpBytes[i4] = (byte)(alpha * bmpBytes[i4] + 0.5f);
        }
      }

      Marshal.Copy(bmpBytes, 0, scan0, allLength);
      result.UnlockBits(bd);
    }

    /// <summary>
    /// Shifts the hue, scales the saturation, lightness and alpha of every pixel of the bitmap.
    /// </summary>
    private static void Balance(Bitmap result, float hueDelta, float saturationCoefficient, float lightCoefficient, float alpha)
    {
      int width = result.Width;
      int height = result.Height;

      const float n1d3 = 1f / 3f;
      const float n1d6 = 1f / 6f;
      const float n1d360 = 1f / 360;
      const float n1d510 = 1f / 510f;
      const float n2d3 = 2f / 3f;

      BitmapData bd = result.LockBits(new Rectangle(0, 0, width, height),
        ImageLockMode.ReadWrite,
        result.PixelFormat);
      IntPtr scan0 = bd.Scan0;
      int length = width * height;
      // One int per pixel; read this way, each value is laid out as 0xAARRGGBB.
      int[] bmpBytes = new int[length];
      Marshal.Copy(scan0, bmpBytes, 0, length);
      //
      int i;
      for (int j = 0; j < length; j++)
      {
        i = bmpBytes[j];
        int red = (i >> 16) & 255;
        int green = (i >> 8) & 255;
        int blue = i & 255;
        // The unsigned shift keeps alpha values of 128 and up from sign-extending into a negative
        // number.
        int alphaColor = (int)((uint)i >> 24);
        int min = red;
        if (green < min) min = green;
        if (blue < min) min = blue;
        int max = red;
        // div and offset pick the hue sector from the largest channel: red gives 0 (or 360 when
        // green < blue, keeping hue positive), green gives 120 and blue gives 240. On ties, the
        // earlier channel wins.
        int div = 0;
        int offset = green - blue;
        if (offset < 0)
        {
          div = 360;
        }
        if (green > max)
        {
          max = green;
          div = 120;
          offset = blue - red;
        }
        if (blue > max)
        {
          max = blue;
          div = 240;
          offset = red - green;
        }
        int delta = max - min;
        int sum = max + min;
        // Lightness is (max+min)/2 on a 0..1 scale. For red 255, green 0, blue 128: sum 255 gives
        // light 0.5, delta 255 gives saturation 255/255 = 1, and hue is 60*(-128)/255 + 360, about
        // 329.9.
        float light = (n1d510 * sum);
        float hue;
        float saturation;
        // A spread of 0 or 1 counts as gray, with hue and saturation 0; this also avoids dividing
        // by a zero delta.
        if (delta <= 1)
        {
          hue = 0;
          saturation = 0;
        }
        else
        {
          hue = (60f * offset / delta) + div;
          saturation = delta;
          if (light <= .5f)
          {
            saturation = saturation / sum;
          }
          else
          {
            saturation = saturation / (510 - sum);
          }
        }
        // The base hue lies in 0..360 and hueDelta in (-180, 180] from the Hue setter, so a single
        // wrap brings the sum back into 0..360.
        hue += hueDelta;
        if (hue < 0)
        {
          hue += 360;
        }
        else if (hue >= 360)
        {
          hue -= 360;
        }

        // A positive coefficient moves the value toward 1 by that fraction of the remaining gap,
        // and a negative one shrinks it proportionally toward 0: saturation 0.4 with 0.5 gives
        // 0.7, and with -0.5 gives 0.2. Lightness below follows the same rule.
        if (saturationCoefficient > 0)
        {
          saturation += ((1.0f - saturation) * saturationCoefficient);
        }
        else
        {
          saturation += (saturation * saturationCoefficient);
        }
        if (saturation < 0)
        {
          saturation = 0;
        }
        else if (saturation > 1)
        {
          saturation = 1;
        }
        if (lightCoefficient > 0)
        {
          light += ((1.0f - light) * lightCoefficient);
        }
        else
        {
          light += (light * lightCoefficient);
        }
        if (light < 0)
        {
          light = 0;
        }
        else if (light > 1)
        {
          light = 1;
        }

        // Standard HSL-to-RGB: v2 and v1 are the upper and lower channel levels, and t = 6*(v2-v1)
        // is the slope of the ramps between them.
        float v2;
        if (light < .5f)
        {
          v2 = (saturation + 1f) * light;
        }
        else
        {
          v2 = (light + saturation) - (light * saturation);
        }
        float v1 = (light + light) - v2;
        float tr = v2 - v1;
        float t = tr * 6;
        // Hue becomes a 0..1 fraction. Each channel samples the same piecewise curve at hue + 1/3
        // (red), hue (green) and hue - 1/3 (blue), each wrapped into 0..1.
        hue *= n1d360;
        // Alpha is scaled and rounded as in AdjustAlpha, then moved back to the top byte.
        alphaColor = ((int)(uint)(alpha * alphaColor + 0.5f)) << 24;
        //
        float t2 = hue + n1d3;
        if (t2 > 1.0f) t2 -= 1.0f;
        if (t2 < n1d6)
        {
          t2 = t * t2 + v1;
        }
        else if (t2 < .5f)
        {
          t2 = v2;
        }
        else if (t2 < n2d3)
        {
          t2 = (n2d3 - t2) * t + v1;
        }
        else
        {
          t2 = v1;
        }
        // Each channel is rounded to 0..255 and shifted back into its 0xAARRGGBB position.
        red = (int)(t2 * 255 + .5f);
        red <<= 16;
        //
        t2 = hue;
        if (t2 < n1d6)
        {
          t2 = t * t2 + v1;
        }
        else if (t2 < .5f)
        {
          t2 = v2;
        }
        else if (t2 < n2d3)
        {
          t2 = (n2d3 - t2) * t + v1;
        }
        else
        {
          t2 = v1;
        }
        green = (int)(t2 * 255 + .5f);
        green <<= 8;
        //
        t2 = hue - n1d3;
        if (t2 < 0f) t2 += 1.0f;
        if (t2 < n1d6)
        {
          t2 = t * t2 + v1;
        }
        else if (t2 < .5f)
        {
          t2 = v2;
        }
        else if (t2 < n2d3)
        {
          t2 = (n2d3 - t2) * t + v1;
        }
        else
        {
          t2 = v1;
        }
        blue = (int)(t2 * 255 + .5f);
        //
        bmpBytes[j] = alphaColor | red | green | blue;
      }

      // Edits to the managed array reach the bitmap only through this copy, which must happen
      // before UnlockBits.
      Marshal.Copy(bmpBytes, 0, scan0, length);
      result.UnlockBits(bd);
    }
    #endregion
  }//CynoLioCustomImage
}//namespace C1.Win.CynoLio
