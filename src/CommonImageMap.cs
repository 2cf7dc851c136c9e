/*
 * Maps values to images for the gauge control by holding a ValueImageCollection of
 * CynoLioValueImage items plus a view tag. Read and Write persist the map as an imageMap element.
 * ReadView and WriteView handle a separate imageMapView element whose entries are matched to items
 * by each item's view tag, so ReadView has effect only after Read has filled the collection.
 * Through IGaugeElementOwner the map hands its own owner's gauge and container down to its items
 * and turns their invalidation requests into OnChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using C1.Framework;
using C1.Win.CynoLio.Localization;


namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a common image map of the <see cref="CynoLioBase"/> control.
	/// </summary>
    public class CommonImageMap : CommonItem, IGaugeElementOwner
    {
        private long _viewTag;
        private ValueImageCollection _valueImages;

        private void Init()
        {
			// Each new map gets a tag from CynoLioUtil. ReadView uses the tags of the value images
			// to match view data to items.
			_viewTag = GaugeHelper.NewViewTag();
            _valueImages = new ValueImageCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonImageMap"/> class.
        /// </summary>
        public CommonImageMap()
        {
            Init();
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public long ViewTag
        {
            get
            {
                return _viewTag;
            }
            // The setter only stores the tag; unlike other properties it raises no OnChanged.
            set
            {
                _viewTag = value;
            }
        }

        /// <summary>
        /// Gets the collection of values with their associated images.
        /// </summary>
        [C1Category("ImageMap")]
        [C1Description("CommonImageMap.ValueImages", "Collection of values with their associated images.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValueImageCollection ValueImages
        {
            get
            {
                return _valueImages;
            }
        }

        /// <summary>
        /// Indicates whether the value images collection should be serialized.
        /// </summary>
        /// <returns><see langword="true"/> if the value images collection should be serialized; otherwise, <see langword="false"/>.</returns>
        protected bool ShouldSerializeValueImages()
        {
            // Write and WriteView use this to leave out the valueImages element when the
            // collection is empty.
            return (_valueImages.Count > 0);
        }

        internal override void Read(XmlNode node)
        {
            Name = XmlUtil.Read(node, "name", string.Empty);
			ViewTag = GaugeHelper.ReadViewTag(node);

            // Existing items are cleared and disposed first, so Read replaces the contents rather
            // than appending. A node with no valueImages child leaves the collection empty.
            ValueImages.ClearAndDispose();
            XmlNodeList nl = node.SelectNodes("valueImages/valueImage");
            foreach (XmlNode n in nl)
            {
                var v = new CynoLioValueImage();
                ValueImages.Add(v);
                v.Read(n);
            }
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("imageMap");

            XmlUtil.Write(writer, "name", Name, string.Empty);
			GaugeHelper.WriteViewTag(writer, ViewTag);
            if (ShouldSerializeValueImages())
            {
                writer.WriteStartElement("valueImages");
                foreach(CynoLioValueImage vi in ValueImages)
                {
                    vi.Write(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal void ReadView(XmlNode node)
        {
            // An entry whose tag matches no item is skipped. The map's own tag, written by
            // WriteView, is not read here.
            XmlNodeList nl = node.SelectNodes("valueImages/valueImageView");
            foreach (XmlNode n in nl)
            {
				long iViewTag = GaugeHelper.ReadViewTag(n);
                var vi = ValueImages.GetByViewTag(iViewTag);
                if (vi != null)
                {
                    vi.ReadView(n);
                }
            }
            
        }

        internal void WriteView(XmlWriter writer)
        {
            writer.WriteStartElement("imageMapView");

			GaugeHelper.WriteViewTag(writer, ViewTag);
            if (ShouldSerializeValueImages())
            {
                writer.WriteStartElement("valueImages");
                foreach (CynoLioValueImage vi in ValueImages)
                {
                    vi.WriteView(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal override CommonItem CreateInstance()
        {
            return new CommonImageMap();
        }

        internal override void CopyFrom(CommonItem value)
        {
            // Clones are appended to whatever the collection already holds, and Name and ViewTag
            // are not copied. Through Clone the target is a fresh map, so it starts empty with a
            // new tag from Init.
            CommonImageMap im = (CommonImageMap)value;
            foreach (CynoLioValueImage vi in im._valueImages)
            {
                _valueImages.Add((CynoLioValueImage)((ICloneable)vi).Clone());
            }
        }

        internal override void Dispose()
        {
            _valueImages.ClearAndDispose();
        }

		#region IGaugeElementOwner Members

		CynoLioBase IGaugeElementOwner.Gauge 
		{ 
			get 
			{ 
				// Returns null while the map has no owner, so its items cannot reach a gauge until
				// the map is attached.
				var o = OwnerInternal;
				return  o== null ? null : o.Gauge; 
			} 
		}

		GaugeContainer IGaugeElementOwner.GaugeContainer 
		{ 
			get
			{
				var o = OwnerInternal;
				return  o== null ? null : o.GaugeContainer; 
			}
		}

		/// <summary>
		/// The force flag is ignored. Every request becomes OnChanged, which forwards to this map's
		/// own owner with force set to true.
		/// </summary>
		void IGaugeElementOwner.Invalidate(bool force)
		{
			OnChanged();
		}

		#endregion
    }
}
