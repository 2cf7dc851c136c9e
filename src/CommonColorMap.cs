/*
 * Stores a named color map: a blending mode and an ordered collection of value colors, kept in the
 * common resource collection. It acts as the owner of its value colors by passing gauge and
 * container queries on to its own owner and turning any invalidation into OnChanged. Read and
 * Write save and restore the whole map under a "colorMap" element. ReadView and WriteView use a
 * separate "colorMapView" element, where each value color is matched to an existing one by view
 * tag.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents color map settings, stores in common resource collection.
	/// </summary>
	public class CommonColorMap : CommonItem, IGaugeElementOwner
	{
        /// <summary>
        /// Identifies this map when it is matched against view data; a new tag comes from
        /// GaugeHelper in the constructor.
        /// </summary>
        private long _viewTag;
        private ValueColorCollection _valueColors;
        private CynoLioValueColorFalloff _valueColorFalloff = CynoLioValueColorFalloff.Linear;

		/// <summary>
		/// Creates a new instance of CommonColorMap class.
		/// </summary>
        public CommonColorMap()
        {
            _viewTag = GaugeHelper.NewViewTag();
            // The map passes itself as owner, so the collection can reach the gauge through the
            // IGaugeElementOwner members below.
            _valueColors = new ValueColorCollection(this);
        }
        #region IGaugeElementOwner
        /// <summary>
        /// Both owner lookups return null while this item has no OwnerInternal, so callers must
        /// handle a map that is not yet placed in a collection.
        /// </summary>
        CynoLioBase IGaugeElementOwner.Gauge
        {
            get { return (OwnerInternal != null) ? OwnerInternal.Gauge : null; }
        }

        GaugeContainer IGaugeElementOwner.GaugeContainer
        {
            get { return (OwnerInternal != null) ? OwnerInternal.GaugeContainer : null; }
        }

        /// <summary>
        /// The layout flag is ignored; every invalidation from a value color becomes the same
        /// OnChanged notification.
        /// </summary>
        void IGaugeElementOwner.Invalidate(bool layout)
        {
            OnChanged();
        }        
        #endregion

        internal override void Read(XmlNode nodeBase)
        {
            Name = C1.Framework.XmlUtil.Read(nodeBase, "name", string.Empty);
            // The stored tag replaces the one made in the constructor, so view data written later
            // can be matched to this loaded map.
            ViewTag = GaugeHelper.ReadViewTag(nodeBase);
            string falloffStr = C1.Framework.XmlUtil.Read(nodeBase, "valueColorFalloff", string.Empty);
            // A missing attribute means Linear, because Write leaves it out for Linear; a name
            // that is not a member of the enum makes Enum.Parse throw.
            if (falloffStr.Length > 0)
            {
                ValueColorFalloff = (CynoLioValueColorFalloff)Enum.Parse(typeof(CynoLioValueColorFalloff), falloffStr);
            }
            else
            {
                ValueColorFalloff = CynoLioValueColorFalloff.Linear;
            }
            // Existing entries are removed first, so reading replaces the collection rather than
            // adding to it.
            ValueColors.Clear();
            foreach (XmlNode posNode in nodeBase.SelectNodes("valueColors/valueColor"))
            {
                CynoLioValueColor valueColor = new CynoLioValueColor();
                // Each element is added to the collection first and then reads its own attributes
                // from its node.
                ValueColors.Add(valueColor);
                valueColor.Read(posNode);
            }
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("colorMap");
            C1.Framework.XmlUtil.Write(writer, "name", Name, string.Empty);
            GaugeHelper.WriteViewTag(writer, ViewTag);
            if (ValueColorFalloff != CynoLioValueColorFalloff.Linear)
            {
                writer.WriteAttributeString("valueColorFalloff", ValueColorFalloff.ToString());
            }
            if (ShouldSerializeValueColors())
            {
                writer.WriteStartElement("valueColors");
                foreach (CynoLioValueColor valueColor in ValueColors)
                {
                    valueColor.Write(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Unlike Read, this does not clear or add entries; it only updates the value colors
        /// already present.
        /// </summary>
        internal void ReadView(XmlNode nodeBase)
        {
            string falloffStr = C1.Framework.XmlUtil.Read(nodeBase, "valueColorFalloff", string.Empty);
            if (falloffStr.Length > 0)
            {
                ValueColorFalloff = (CynoLioValueColorFalloff)Enum.Parse(typeof(CynoLioValueColorFalloff), falloffStr);
            }
            else
            {
                ValueColorFalloff = CynoLioValueColorFalloff.Linear;
            }

            foreach (XmlNode valueColorViewNode in nodeBase.SelectNodes("valueColors/valueColorView"))
            {
                long viewTag = GaugeHelper.ReadViewTag(valueColorViewNode);
                CynoLioValueColor valueColor = ValueColors.FindByViewTag(viewTag);
                // Nodes whose tag matches no current value color are skipped, so view data for
                // deleted entries is ignored.
                if (valueColor != null)
                {
                    valueColor.ReadView(valueColorViewNode);
                }
            }
        }

        internal void WriteView(XmlWriter writer)
        {
            writer.WriteStartElement("colorMapView");
            GaugeHelper.WriteViewTag(writer, ViewTag);
            if (ValueColorFalloff != CynoLioValueColorFalloff.Linear)
            {
                writer.WriteAttributeString("valueColorFalloff", ValueColorFalloff.ToString());
            }
            // An empty collection writes no "valueColors" element at all; ReadView then finds no
            // nodes and changes no value color.
            if (ShouldSerializeValueColors())
            {
                writer.WriteStartElement("valueColors");
                foreach (CynoLioValueColor valueColor in ValueColors)
                {
                    valueColor.WriteView(writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }		

		internal override CommonItem CreateInstance()
		{	
			return new CommonColorMap();
		}

		/// <summary>
		/// The falloff field is set directly, so no change notification is raised; the view tag is
		/// not copied, so the copy keeps the one from its constructor.
		/// </summary>
		internal override void CopyFrom(CommonItem obj)
		{
			CommonColorMap source = (CommonColorMap)obj;
            _valueColorFalloff = source._valueColorFalloff;
            // Each source value color is cloned and appended after any entries already in this
            // map.
            foreach (CynoLioValueColor v in source._valueColors)
            {
                _valueColors.Add((CynoLioValueColor)((ICloneable)v).Clone());
            }
		}

        /// <summary>
        /// Gets or sets the unique View tag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public long ViewTag
        {
            get { return this._viewTag; }
            // Unlike the other setters, this one raises no change notification.
            set { this._viewTag = value; }
        } 

        /// <summary>
        /// Specifies the type of blending mode between the colors assigned to the values.
        /// </summary>
        [C1Category("ColorMap")]
        [C1Description("CommonColorMap.ValueColorFalloff", "Specifies the blending mode for value colors.")]
        [DefaultValue(CynoLioValueColorFalloff.Linear)]
        public CynoLioValueColorFalloff ValueColorFalloff 
        {
            get { return _valueColorFalloff; }
            set
            {
                // OnChanged runs only when the mode really differs, so setting the same mode again
                // notifies no listeners.
                if (_valueColorFalloff != value)
                {
                    _valueColorFalloff = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets the collection of array of the CynoLioValueColor objects.
        /// </summary>
        [C1Category("ColorMap")]
        [C1Description("CommonColorMap.ValueColors", "Collection of values with their associated colors.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValueColorCollection ValueColors
        {
            get { return _valueColors; }
        }

        /// <summary>
        /// Gets a value indicating whether the ValueColors collection has to be persisted.
        /// </summary>
        protected bool ShouldSerializeValueColors()
        {
            // The designer persists the collection only when it holds at least one value color.
            return _valueColors.Count > 0;
        }
	}

}
