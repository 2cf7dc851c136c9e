/*
 * Describes one extra circle drawn as part of the pointer cap, holding its own radius, filling and
 * gradient. The cap's loader creates one per "moreCircles/capCircle" node and calls
 * LoadSubProperties, while SaveProperties writes the matching "capCircle" element back. Every
 * change funnels through InvalidateSelf to the owning cap, which is set through SetOwner. A circle
 * with no owner still keeps its values but triggers no repaint. FillCap draws the circle around
 * the dial centre using the current geometry.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Represents an additional circle of the pointer cap.
    /// </summary>
    public class CynoLioCapCircle : System.ICloneable, GaugeElementOwner, IGaugeElementOwner
    {
        /// <summary>
        /// Owning cap; stays null until SetOwner is called, so Owner and the IGaugeElementOwner
        /// members return null before that.
        /// </summary>
        CynoLioCap _cap;
        CynoLioFilling _filling;
        CynoLioGradient _gradient;

        double _radius = 10.0;

        //.............................................................
        public CynoLioCapCircle()
            : base()
        {
            // Both sub-objects receive this circle as their owner, so their own changes come back
            // through IGaugeElementOwner.Invalidate.
            _filling = new CynoLioFilling(this);
            _gradient = new CynoLioGradient(this);
        }

        internal virtual void LoadSubProperties(XmlNode node)
        {
            // Goes through the Radius setter, so a negative value in the XML is ignored and the
            // previous radius is kept; a changed value also triggers a repaint.
            Radius = C1.Framework.XmlUtil.Read(node, "radius", 10.0);

            this.Filling.Read(C1.Framework.XmlUtil.GetSubNode(node, "filling"));
            this.Gradient.Read(C1.Framework.XmlUtil.GetSubNode(node, "gradient"));
        }

        internal virtual void SaveProperties(XmlWriter writer)
        {
            // The element name must stay "capCircle", because the cap's loader selects exactly
            // "moreCircles/capCircle" nodes.
            writer.WriteStartElement("capCircle");
            C1.Framework.XmlUtil.Write(writer, "radius", Radius, 10.0);
            if (this.ShouldSerializeFilling())
                Filling.Write(writer, "filling");
            if (this.ShouldSerializeGradient())
                Gradient.Write(writer, "gradient");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a fresh circle and copies the fields directly, bypassing the setters, so no
        /// repaint happens; the copy has no owner until SetOwner is called on it.
        /// </summary>
        object ICloneable.Clone()
        {
            CynoLioCapCircle source = new CynoLioCapCircle();
            source._radius = _radius;
            source._filling.Assign(_filling);
            source._gradient.Assign(_gradient);
            return source;
        }

        #region IGaugeElement members

        CynoLioBase IGaugeElementOwner.Gauge
        {
            // Resolves through the owning cap rather than storing a gauge, so a circle keeps
            // following its cap.
            get { return (_cap == null) ? null : ((IGaugeElementOwner)_cap).Gauge; }
        }

        GaugeContainer IGaugeElementOwner.GaugeContainer
        {
            get { return (_cap == null) ? null : ((IGaugeElementOwner)_cap).GaugeContainer; }
        }

        void IGaugeElementOwner.Invalidate(bool flag)
        {
            InvalidateSelf();
        }

        CynoLioFilling GaugeElementOwner.Filling
        {
            get { return Filling; }
        }

        CynoLioGradient GaugeElementOwner.Gradient
        {
            get { return Gradient; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the parent <see cref="CynoLioCap"/> object.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CynoLioCap Owner
        {
            get { return _cap; }
        }

        /// <summary>
        /// Gets or sets the radius of this circle.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioCapCircle.Radius", "Specifies the circle radius in logical coordinates.")]
        [DefaultValue(10.0)]
        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                // Equal values skip the repaint; negative values are silently dropped, e.g.
                // setting -1 leaves the radius at 10.
                if ( (_radius != value) && (value >= 0.0) )
                {
                    _radius = value;
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="CynoLioFilling"/> object that defines
        /// the filling of the cap circle.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCapCircle.Filling", "Adjusts the interior filling of the circle.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(FillingExpandableConverter))]
        public CynoLioFilling Filling
        {
            get { return _filling; }
            set
            {
                // A null value is ignored. Otherwise the settings are copied into the existing
                // filling object, so the instance owned by this circle is kept.
                if (value != null)
                {
                    _filling.Assign(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="CynoLioCapCircle.Filling"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeFilling()
        {
            return GaugeHelper.ShouldSerialize(_filling);
        }

        /// <summary>
        /// Resets the <see cref="CynoLioCapCircle.Filling"/> to default value.
        /// </summary>
        protected void ResetFilling()
        {
            // Resetting only clears the common filling name on the existing object.
            _filling.CommonFillingName = string.Empty;
        }

        /// <summary>
        /// Gets the <see cref="CynoLioGradient"/> object that defines
        /// the cap circle gradient.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioCapCircle.Gradient", "Encapsulates properties of a color gradient.")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(GradientExpandableConverter))]
        public CynoLioGradient Gradient
        {
            get { return _gradient; }
            set
            {
                if (value != null)
                {
                    _gradient.Assign(value);
                    InvalidateSelf();
                }
            }
        }

        /// <summary>
        /// Should the <see cref="CynoLioCapCircle.Gradient"/> be serialized.
        /// </summary>
        protected bool ShouldSerializeGradient()
        {
            return GaugeHelper.ShouldSerialize(_gradient);
        }

        /// <summary>
        /// Resets the <see cref="CynoLioCapCircle.Gradient"/> to default value.
        /// </summary>
        protected void ResetGradient()
        {
            // Resetting only clears the common gradient name on the existing object.
            _gradient.CommonGradientName = string.Empty;
        }
        #endregion
        #region Internal

        /// <summary>
        /// Links this circle to the cap that InvalidateSelf and the owner-based properties forward
        /// to.
        /// </summary>
        internal void SetOwner(CynoLioCap owner)
        {
            _cap = owner;
        }

        /// <summary>
        /// The circle is centred on the dial centre and scaled by ScaleFactor only; for example Radius
        /// 10 with ScaleFactor 2 and centre (100,100) gives bounds (80,80,40,40).
        /// </summary>
        internal void FillCap(Graphics graphics, CynoLioGeometryRadial transform)
        {
            double radius = this.Radius * transform.ScaleFactor;
            ElementBounds bounds = new ElementBounds(transform.CenterX - radius, transform.CenterY - radius, radius + radius, radius + radius);
            // Only the Filling brush is used here. A null brush draws nothing, and a brush that is
            // created is disposed right after the fill.
            Brush brush = Filling.GetBrush(bounds);
            if (brush != null)
            {
                graphics.FillEllipse(brush, bounds.GetRect());
                brush.Dispose();
            }
        }

        internal void InvalidateSelf()
        {
            // Without an owner nothing is repainted; with one, the cap repaints only while it is
            // Visible.
            if (_cap != null)
                _cap.InvalidateSelf();
        }
        #endregion
    };
}
