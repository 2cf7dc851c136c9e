using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents a common image of the <see cref="CynoLioBase"/> control.
    /// </summary>
    public class CommonImage : CommonItem, IGaugeElementOwner
    {
        /// <summary>
        /// Every property forwards to the wrapped CynoLioCustomImage. That object applies its own
        /// validation and raises the redraw through IGaugeElementOwner.Invalidate.
        /// </summary>
        internal override void Read(XmlNode node)
        {
            Name        = XmlUtil.Read(node, "name", string.Empty);
            // NaN is the default for width and height, so an absent attribute round-trips as NaN.
            Width       = XmlUtil.Read(node, "width", double.NaN);
            Height      = XmlUtil.Read(node, "height", double.NaN);
            KeepAspectRatio = XmlUtil.Read(node, "keepAspectRatio", true);
            KeepSize        = XmlUtil.Read(node, "keepSize", false);

            string s = XmlUtil.Read(node, "rotateFlipType", string.Empty);
            // An unknown member name throws from Enum.Parse. An empty attribute gives
            // RotateNoneFlipNone, the value Write omits.
            RotateFlipType = s.Length > 0 ? (CynoLioRotateFlipType)Enum.Parse(typeof(CynoLioRotateFlipType), s) : CynoLioRotateFlipType.RotateNoneFlipNone;
            Hue = XmlUtil.Read(node, "hue", 0d);
            Saturation = XmlUtil.Read(node, "saturation", 0d);
            Lightness = XmlUtil.Read(node, "lightness", 0d);
            Opacity     = XmlUtil.Read(node, "opacity", 1d);
            // The image is read last, after all sizing and color settings are in place.
            Image       = XmlUtil.ReadImage(node, "image");
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("commonImage");
            
            XmlUtil.Write(writer, "name", Name, string.Empty);
            XmlUtil.Write(writer, "width", Width, double.NaN);
            XmlUtil.Write(writer, "height", Height, double.NaN);
            XmlUtil.Write(writer, "keepAspectRatio", KeepAspectRatio, true);
            XmlUtil.Write(writer, "keepSize", KeepSize, false);

            if (RotateFlipType != CynoLioRotateFlipType.RotateNoneFlipNone)
            {
                writer.WriteAttributeString("rotateFlipType", RotateFlipType.ToString());
            }
            XmlUtil.Write(writer, "hue", Hue, 0d);
            XmlUtil.Write(writer, "saturation", Saturation, 0d);
            XmlUtil.Write(writer, "lightness", Lightness, 0d);
            XmlUtil.Write(writer, "opacity", Opacity, 1d);
            XmlUtil.WriteImage(writer, "image", Image);

            writer.WriteEndElement();
        }

        internal override CommonItem CreateInstance()
        {
            return new CommonImage();
        }

        /// <summary>
        /// Copying goes through the setters, so each assignment may invalidate the owner. Name is
        /// not copied.
        /// </summary>
        internal override void CopyFrom(CommonItem value)
        {
            CommonImage ci = (CommonImage)value;
            Width      = ci.Width;
            Height     = ci.Height;
            KeepAspectRatio = ci.KeepAspectRatio;
            KeepSize        = ci.KeepSize;
            RotateFlipType  = ci.RotateFlipType;
            Hue             = ci.Hue;
            Saturation      = ci.Saturation;
            Lightness       = ci.Lightness;
            Opacity         = ci.Opacity;
            // The clone receives the same Image reference as the source.
            Image           = ci.Image;
        }

        private CynoLioCustomImage _ci;

        internal CynoLioCustomImage CynoLioCustomImage
        {
            get
            {
                return _ci;
            }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonImage"/> class.
		/// </summary>
        public CommonImage()
		{
            // The wrapper is created with this item as its owner, so changes made to it come back
            // through Invalidate to OnChanged.
            _ci = new CynoLioCustomImage(this);
		}

		/// <summary>
		/// Gets or sets a value representing the width of the image.
		/// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Width", "Logical value representing the width of the image.")]
        [DefaultValue(double.NaN)]
        public double Width
        {
            get
            {
                return _ci.Width;
            }
            set
            {
                _ci.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets a value representing the height of the image.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Height", "Logical value representing the height of the image.")]
        [DefaultValue(double.NaN)]
        public double Height
        {
            get
            {
                return _ci.Height;
            }
            set
            {
                _ci.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the original image.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Image", "The original image.")]
        [DefaultValue(null)]
        public Image Image
        {
            get
            {
                return _ci.Image;
            }
            set
            {
                _ci.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image aspect ratio should be maintained.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.KeepAspectRatio", "Indicates whether the image aspect ratio should be maintained.")]
        [DefaultValue(true)]
        public bool KeepAspectRatio
        {
            get
            {
                return _ci.KeepAspectRatio;
            }
            set
            {
                _ci.KeepAspectRatio = value;
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the predefined size of the image should not be changed.
		/// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.KeepSize", "Indicates whether the predefined size of the image should not changed.")]
        [DefaultValue(false)]
        public bool KeepSize
        {
            get
            {
                return _ci.KeepSize;
            }
            set
            {
                _ci.KeepSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction of an image's rotation and the axis used to flip the image.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.RotateFlipType", "Specifies the direction of an image's rotation and the axis used to flip the image.")]
        [DefaultValue(CynoLioRotateFlipType.RotateNoneFlipNone)]
        public CynoLioRotateFlipType RotateFlipType
        {
            get
            {
                return _ci.RotateFlipType;
            }
            set
            {
                _ci.RotateFlipType = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount to modify the hue.
        /// New Hue value must be in -180 and 180 range.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Hue", "Allows to modify the image hue by the specified amount (between -180 and 180).")]
        [DefaultValue(0d)]
        public double Hue
        {
            get
            {
                return _ci.Hue;
            }
            set
            {
                _ci.Hue = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount to modify the color saturation.
        /// New Saturation value must be in -100 and 100 range.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Saturation", "Allows to modify the image saturation by the specified amount (between -100 and 100).")]
        [DefaultValue(0d)]
        public double Saturation
        {
            get
            {
                return _ci.Saturation;
            }
            set
            {
                _ci.Saturation = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount to modify the lightness.
        /// New Lightness value must be in -100 and 100 range.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Lightness", "Allows to modify the image lightness by the specified amount (between -100 and 100).")]
        [DefaultValue(0d)]
        public double Lightness
        {
            get
            {
                return _ci.Lightness;
            }
            set
            {
                _ci.Lightness = value;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the image.
        /// </summary>
        [C1Category("Image")]
        [C1Description("CommonImage.Opacity", "Specifies the opacity of the image between 0.0 (completely invisible) and 1.0 (opaque).")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1d)]
        public double Opacity
        {
            get
            {
                return _ci.Opacity;
            }
            set
            {
                _ci.Opacity = value;
            }
        }

		#region IGaugeElementOwner Members

		/// <summary>
		/// When the item has no owner, this returns null.
		/// </summary>
		CynoLioBase IGaugeElementOwner.Gauge
		{
			get
			{
                if (OwnerInternal != null)
                {
                    return OwnerInternal.Gauge;
                }

				return null;
			}
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer
		{
			get
            {
                if (OwnerInternal != null)
                {
                    return OwnerInternal.GaugeContainer;
                }

                return null;
			}
		}

		/// <summary>
		/// The force flag is ignored; every request is treated as a change of this item.
		/// </summary>
		void IGaugeElementOwner.Invalidate(bool force)
		{
			OnChanged();
		}

		#endregion

		/// <summary>
		/// This disposes the wrapped custom image. Its behavior for the shared Image instance is
		/// decided by CynoLioCustomImage.
		/// </summary>
		internal override void Dispose()
		{
            _ci.Dispose_();
		}
    }
}
