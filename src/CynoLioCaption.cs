using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;

using C1.Framework;
using C1.Win.CynoLio.Design;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a text shape: a line of text in a box centred at the shape's centre point.
	/// </summary>
	/// <remarks>
	/// The box is <see cref="Width"/> long along the text and <see cref="Height"/> across it; the
	/// text is aligned in it by <see cref="Alignment"/>, runs top to bottom when
	/// <see cref="DirectionVertical"/> is set, and the whole box turns by <see cref="RotateAngle"/>
	/// about the centre point.
	/// </remarks>
	public class CynoLioCaption : CynoLioBaseShape
	{
		private string _text = string.Empty;
		private StringAlignment _alignment = StringAlignment.Center;
		private bool _directionVertical = false;
		private double _rotateAngle = 0;
		/// <summary>
		/// -1 is the default: as for CynoLioRectangle, a negative size is a fraction of the full
		/// view size, and a positive one a logical size multiplied by the projection scale.
		/// </summary>
		private double _width = -1;
		private double _height = -1;
		/// <summary>
		/// Empty colour and null font fall back to the container's ForeColor and Font; NaN font
		/// size keeps the font's own size.
		/// </summary>
		private Color _color = Color.Empty;
		private Font _font;
		private double _fontSize = double.NaN;
		private string _commonFontName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioCaption"/> class.
		/// </summary>
		public CynoLioCaption()
		{
		}

		#region serialization

		internal override string GetTagName()
		{
			return "caption";
		}

		internal override void ReadXml(XmlNode node)
		{
			base.ReadXml(node);

			// Values go through the setters; the defaults match the field initializers and the
			// defaults given in WriteXml.
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			string s = XmlUtil.Read(node, "alignment", string.Empty);
			this.Alignment = (s.Length > 0) ? (StringAlignment)Enum.Parse(typeof(StringAlignment), s) : StringAlignment.Center;
			this.DirectionVertical = XmlUtil.Read(node, "directionVertical", false);
			this.RotateAngle = XmlUtil.Read(node, "rotateAngle", 0d);
			this.Width = XmlUtil.Read(node, "width", -1d);
			this.Height = XmlUtil.Read(node, "height", -1d);
			s = XmlUtil.Read(node, "color", string.Empty);
			this.Color = (s.Length > 0) ? GaugeHelper.ParseColor(s) : Color.Empty;
			s = XmlUtil.Read(node, "font", string.Empty);
			if (s.Length > 0)
			{
				TypeConverter fontCvt = TypeDescriptor.GetConverter(typeof(Font));
				this.Font = (Font)fontCvt.ConvertFromString(null, CultureInfo.InvariantCulture, s);
			}
			else
			{
				this.Font = null;
			}
			this.FontSize = XmlUtil.Read(node, "fontSize", double.NaN);
			this.CommonFontName = XmlUtil.Read(node, "commonFontName", string.Empty);
		}

		internal override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);

			XmlUtil.Write(writer, "text", _text, string.Empty);
			if (_alignment != StringAlignment.Center)
				writer.WriteAttributeString("alignment", _alignment.ToString());
			XmlUtil.Write(writer, "directionVertical", _directionVertical, false);
			XmlUtil.Write(writer, "rotateAngle", _rotateAngle, 0d);
			XmlUtil.Write(writer, "width", _width, -1d);
			XmlUtil.Write(writer, "height", _height, -1d);
			if (!_color.IsEmpty)
				writer.WriteAttributeString("color", GaugeHelper.ColorToString(_color));
			if (_font != null)
			{
				TypeConverter fontCvt = TypeDescriptor.GetConverter(typeof(Font));
				writer.WriteAttributeString("font", fontCvt.ConvertToString(null, CultureInfo.InvariantCulture, _font));
			}
			XmlUtil.Write(writer, "fontSize", _fontSize, double.NaN);
			XmlUtil.Write(writer, "commonFontName", _commonFontName, string.Empty);
		}

		internal override CynoLioBaseShape CreateInstance()
		{
			return new CynoLioCaption();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the text of the caption.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.Text", "Specifies the text of the caption.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return _text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_text != value)
				{
					_text = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text along the caption box.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.Alignment", "Specifies the alignment of the text within the caption box.")]
		[DefaultValue(StringAlignment.Center)]
		public StringAlignment Alignment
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
		/// Gets or sets a value indicating whether the text runs from top to bottom.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.DirectionVertical", "Indicates whether the text runs vertically.")]
		[DefaultValue(false)]
		public bool DirectionVertical
		{
			get { return _directionVertical; }
			set
			{
				if (_directionVertical != value)
				{
					_directionVertical = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle (degrees, clockwise) of the caption about its centre point.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("CynoLioCaption.RotateAngle", "Specifies the rotation angle (pivot point is at the center of the caption).")]
		[DefaultValue(0.0)]
		public double RotateAngle
		{
			get { return _rotateAngle; }
			set
			{
				if (_rotateAngle != value && !double.IsNaN(value))
				{
					_rotateAngle = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the length of the caption box along the text.
		/// </summary>
		/// <value>
		/// The logical (positive) or fraction-based (negative) length of the caption box.
		/// </value>
		[C1Category("Layout")]
		[C1Description("CynoLioCaption.Width", "Specifies the logical (positive) or fraction-based (negative) length of the caption box along the text.")]
		[DefaultValue(-1.0)]
		public double Width
		{
			get { return _width; }
			set
			{
				if (_width != value && !double.IsNaN(value))
				{
					_width = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the caption box across the text.
		/// </summary>
		/// <value>
		/// The logical (positive) or fraction-based (negative) size of the caption box.
		/// </value>
		[C1Category("Layout")]
		[C1Description("CynoLioCaption.Height", "Specifies the logical (positive) or fraction-based (negative) size of the caption box across the text.")]
		[DefaultValue(-1.0)]
		public double Height
		{
			get { return _height; }
			set
			{
				if (_height != value && !double.IsNaN(value))
				{
					_height = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the colour of the text. An empty colour uses the control's ForeColor.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.Color", "Specifies the color of the caption text.")]
		public Color Color
		{
			get { return _color; }
			set
			{
				if (_color != value)
				{
					_color = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Color"/> should be persisted.
		/// </summary>
		protected bool ShouldSerializeColor()
		{
			return !_color.IsEmpty;
		}

		/// <summary>
		/// Resets the <see cref="Color"/> to its default value.
		/// </summary>
		protected void ResetColor()
		{
			Color = Color.Empty;
		}

		/// <summary>
		/// Gets or sets the font of the text. Null uses the control's Font.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.Font", "Specifies the font used to display the caption text.")]
		[DefaultValue(null)]
		[Localizable(true)]
		public Font Font
		{
			get { return _font; }
			set
			{
				if (_font != value)
				{
					_font = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the logical font size, scaled with the gauge. NaN keeps the size of the
		/// <see cref="Font"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.FontSize", "Logical value representing the scalable font size.")]
		[DefaultValue(double.NaN)]
		public double FontSize
		{
			get { return _fontSize; }
			set
			{
				// Only NaN or a positive size is stored; Equals makes NaN over NaN no change.
				if (!_fontSize.Equals(value) && (double.IsNaN(value) || value > 0d))
				{
					_fontSize = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of a common font (font, colour and size template) of the gauge or
		/// of the control. A template that is found replaces <see cref="Font"/>, <see cref="Color"/>
		/// and <see cref="FontSize"/>.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("CynoLioCaption.CommonFontName", "Specifies the name of the font and color template.")]
		[DefaultValue("")]
		[Editor(typeof(CommonFontNameEditor), typeof(UITypeEditor))]
		public string CommonFontName
		{
			get { return _commonFontName; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_commonFontName != value)
				{
					_commonFontName = value;
					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Fills the list with the names of the common fonts available to the caption: those of its
		/// gauge, then those of the control.
		/// </summary>
		/// <param name="list">The list to fill; it is cleared first.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillCommonFontNames(IList list)
		{
			list.Clear();
			IGaugeElementOwner eo = this;
			CynoLioBase gauge = eo.Gauge;
			if (gauge != null)
				gauge.CommonFonts._GetNames(list);
			GaugeContainer container = eo.GaugeContainer;
			if (container != null)
				container.CommonFonts._GetNames(list);
		}

		#endregion

		#region Drawing

		/// <summary>
		/// The common font named by CommonFontName: the gauge's wins over the control's.
		/// </summary>
		private CommonFont GetCommonFont()
		{
			if (_commonFontName.Length == 0)
				return null;
			IGaugeElementOwner eo = this;
			CommonFont cf = null;
			CynoLioBase gauge = eo.Gauge;
			if (gauge != null)
				cf = gauge.CommonFonts[_commonFontName];
			GaugeContainer container = eo.GaugeContainer;
			if (cf == null && container != null)
				cf = container.CommonFonts[_commonFontName];
			return cf;
		}

		internal override void Draw(Graphics g, ProjectionInfo pi)
		{
			if (_text.Length == 0)
				return;

			// Sizes as for CynoLioRectangle: negative is a fraction of the full view size.
			double w = _width;
			double h = _height;
			if (_directionVertical)
			{
				// The text runs vertically, so its length is measured along the view's height.
				w *= (w >= 0) ? pi.Scale : -pi.FullHeight;
				h *= (h >= 0) ? pi.Scale : -pi.FullWidth;
			}
			else
			{
				w *= (w >= 0) ? pi.Scale : -pi.FullWidth;
				h *= (h >= 0) ? pi.Scale : -pi.FullHeight;
			}
			if (w <= 0 || h <= 0)
				return;

			IGaugeElementOwner eo = this;
			GaugeContainer container = eo.GaugeContainer;
			Color color = _color;
			Font font = _font;
			double fontSize = _fontSize;
			CommonFont cf = GetCommonFont();
			if (cf != null)
			{
				color = cf.Color;
				font = cf.Font;
				fontSize = cf.FontSize;
			}
			if (color.IsEmpty)
				color = (container != null) ? container.ForeColor : SystemColors.ControlText;
			if (font == null)
				font = (container != null) ? container.Font : System.Windows.Forms.Control.DefaultFont;

			// A logical size is turned into a pixel font of the same family and style.
			Font drawFont = font;
			if (!double.IsNaN(fontSize))
			{
				float px = (float)(fontSize * pi.Scale);
				if (px <= 0)
					return;
				drawFont = new Font(font.FontFamily, px, font.Style, GraphicsUnit.Pixel, font.GdiCharSet, font.GdiVerticalFont);
			}

			InitGraphics(g);

			float cx = GetX(pi);
			float cy = GetY(pi);
			// The box is laid out around the origin, w long along the text. Vertical text is
			// horizontal text turned a quarter clockwise, which is how GDI+ shows it; the turn is
			// made here, because not every GDI+ implementation supports DirectionVertical.
			RectangleF box = new RectangleF((float)(-w * 0.5), (float)(-h * 0.5), (float)w, (float)h);
			float angle = (float)(_directionVertical ? _rotateAngle + 90 : _rotateAngle);
			// Across the text line the centre point is an anchor: at an edge of the view (0 or 1)
			// the line lies inside the view beside that edge, at 0.5 it is centred.
			double across = drawFont.GetHeight(g) / 2, rad = angle * Math.PI / 180;
			cx += (float)((1 - 2 * CenterPointX) * across * Math.Abs(Math.Sin(rad)));
			cy += (float)((1 - 2 * CenterPointY) * across * Math.Abs(Math.Cos(rad)));

			StringFormat sf = new StringFormat();
			sf.Alignment = _alignment;
			sf.LineAlignment = StringAlignment.Center;
			// The box places the text; a longer text runs past it rather than wrapping.
			sf.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

			Matrix saved = g.Transform;
			Matrix mx = saved.Clone();
			mx.Translate(cx, cy);
			mx.Rotate(angle);

			if (IsShadowVisible())
			{
				Matrix smx = saved.Clone();
				smx.Translate(cx + (float)Shadow.OffsetXInternal, cy + (float)Shadow.OffsetYInternal);
				smx.Rotate(angle);
				g.Transform = smx;
				using (SolidBrush sb = new SolidBrush(Shadow.ColorInternal))
				{
					g.DrawString(_text, drawFont, sb, box, sf);
				}
				smx.Dispose();
			}

			g.Transform = mx;
			using (SolidBrush brush = new SolidBrush(color))
			{
				g.DrawString(_text, drawFont, brush, box, sf);
			}
			g.Transform = saved;

			if (NeedsHitRegion())
			{
				// The whole box counts for hit-testing, turned and placed as drawn.
				Region rgn = new Region(box);
				rgn.Transform(mx);
				CynoLioHitRegion hr = new CynoLioHitRegion(this);
				hr.Add(rgn);
				rgn.Dispose();
				hr.IntersectMask(g.Clip);
				SetHitRegion(hr);
			}

			mx.Dispose();
			saved.Dispose();
			sf.Dispose();
			if (!ReferenceEquals(drawFont, font))
				drawFont.Dispose();

			DrawChildren(g);
		}

		#endregion
	}
}
