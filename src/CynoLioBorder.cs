using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Represents the border (outline) drawn around gauge elements.
    /// </summary>
    /// <remarks>
    ///   <para>CynoLioBorder specifies the style, thickness and color of the line used to outline
    ///   graphic elements such as ranges, marks, pointers, caps and shapes.</para>
    ///   <para>The settings can be taken from a shared <see cref="CommonBorder"/> by setting the
    ///   <see cref="CommonBorderName"/> property. The <see cref="CommonBorder"/> of the gauge is used
    ///   before the one of the container with the same name.</para>
    /// </remarks>
    public class CynoLioBorder
    {
        // Owner
        private IGaugeElementOwner _owner;

        // Fields for border settings. The defaults are the same as those of CommonBorder.
        private CynoLioBorderStyle _lineStyle = CynoLioBorderStyle.Solid;
        private double _thickness = 0.1;
        private Color _color = Color.Empty;
        private string _commonBorderName = string.Empty;

        #region Construction
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CynoLioBorder()
        {
        }

        /// <exclude/>
        internal CynoLioBorder(IGaugeElementOwner owner)
        {
            // The public constructor leaves the owner null: changes notify nobody, no common
            // border can be found and an empty colour falls back to black.
            _owner = owner;
        }
        #endregion

        #region XML Serialization
        // Read settings from the XML file
        internal void Read(XmlNode node)
        {
            // A missing attribute resets the property to the same default that Write omits, so
            // reading into a used instance keeps nothing from before.
            CommonBorderName = C1.Framework.XmlUtil.Read(node, "commonBorderName", string.Empty);

            string st = C1.Framework.XmlUtil.Read(node, "lineStyle", string.Empty);
            if (st.Length > 0)
            {
                // Enum.Parse throws ArgumentException for a name the enum does not define.
                LineStyle = (CynoLioBorderStyle)Enum.Parse(typeof(CynoLioBorderStyle), st);
            }
            else
            {
                LineStyle = CynoLioBorderStyle.Solid;
            }

            // The setter ignores 0 and NaN, so such a saved value keeps the previous thickness.
            Thickness = C1.Framework.XmlUtil.Read(node, "thickness", 0.1);

            st = C1.Framework.XmlUtil.Read(node, "color", string.Empty);
            if (st.Length > 0)
            {
                Color = GaugeHelper.ParseColor(st);
            }
            else
            {
                ResetColor();
            }
        }

        // Write settings to the XML file
        internal void Write(XmlWriter writer, string nodeName)
        {
            writer.WriteStartElement(nodeName);

            // Attributes equal to their defaults are skipped. Read restores exactly these defaults
            // (empty name, Solid, 0.1, empty colour) when an attribute is absent.
            C1.Framework.XmlUtil.Write(writer, "commonBorderName", CommonBorderName, string.Empty);
            if (LineStyle != CynoLioBorderStyle.Solid)
            {
                writer.WriteAttributeString("lineStyle", LineStyle.ToString());
            }
            C1.Framework.XmlUtil.Write(writer, "thickness", Thickness, 0.1);
            if (ShouldSerializeColor())
            {
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(Color));
            }

            writer.WriteEndElement();
        }
        #endregion

        /// <exclude/>
        internal void Assign(CynoLioBorder border)
        {
            // Fields are copied directly, so no change notification is raised. The owner is not
            // copied.
            _commonBorderName = border._commonBorderName;
            _lineStyle = border._lineStyle;
            _thickness = border._thickness;
            _color = border._color;
        }

        #region Public members
        /// <summary>
        /// Specifies the shared border instance to inherit the border settings from.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string CommonBorderName
        {
            get
            {
                return _commonBorderName;
            }
            set
            {
                // Null becomes empty. Empty means no shared border.
                if (value == null) value = string.Empty;
                if (_commonBorderName != value)
                {
                    _commonBorderName = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the style of lines drawn with a border.
        /// </summary>
        /// <remarks>
        /// <c>None</c> means that no border is drawn.
        /// </remarks>
        [
        C1Description("CynoLioBorder.LineStyle", "Specifies the style of lines drawn with a border."),
        DefaultValue(CynoLioBorderStyle.Solid)
        ]
        public CynoLioBorderStyle LineStyle
        {
            get
            {
                return _lineStyle;
            }
            set
            {
                if (_lineStyle != value)
                {
                    _lineStyle = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the logical thickness of the border. A negative value specifies the border width in pixels.
        /// </summary>
        [
        C1Description("CynoLioBorder.Thickness", "Specifies the logical thickness of the border. Negative value specifies the border width in pixels."),
        DefaultValue(0.1)
        ]
        public double Thickness
        {
            get
            {
                return _thickness;
            }
            set
            {
                // Zero and NaN are ignored, and the previous thickness stays.
                if (_thickness != value && value != 0 && !double.IsNaN(value))
                {
                    _thickness = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// Specifies the Color of the border.
        /// </summary>
        /// <remarks>
        /// An empty color is replaced with the foreground color of the control when the border is drawn.
        /// </remarks>
        [
        C1Description("CynoLioBorder.Color", "Specifies the Color of the border."),
        ]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    Changed();
                }
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeColor()
        {
            return Color != Color.Empty;
        }

        /// <exclude/>
        protected void ResetColor()
        {
            Color = Color.Empty;
        }
        #endregion // Public members

        #region Internal
        internal IGaugeElementOwner Owner
        {
            get { return _owner; }
        }

        private void Changed()
        {
            if (_owner != null) _owner.Invalidate(true);
        }

        /// <summary>
        /// Each call creates a new pen, which the caller must dispose. The settings come from the
        /// common border named by CommonBorderName when there is one. Returns null when no border
        /// is drawn: line style None, a fully transparent color or a width that is not positive.
        /// </summary>
        /// <param name="scale">The number of pixels in one logical unit; a positive Thickness is multiplied by it.</param>
        internal Pen GetPen(double scale)
        {
            CommonBorder cb = GetAssignedBorder();
            CynoLioBorderStyle lineStyle = cb != null ? cb.LineStyle : LineStyle;
            double thickness = cb != null ? cb.Thickness : Thickness;
            Color color = cb != null ? cb.Color : Color;

            if (lineStyle == CynoLioBorderStyle.None)
            {
                return null;
            }
            if (color.IsEmpty)
            {
                // An empty colour falls back to the ambient fore colour of the control.
                GaugeContainer container = _owner != null ? _owner.GaugeContainer : null;
                color = container != null ? container.ForeColor : Color.Black;
            }
            if (color.A == 0)
            {
                return null;
            }

            // A negative thickness is a width in pixels and is not scaled. For example, 0.5 at
            // scale 4 gives 2 pixels, and -3 gives 3 pixels at any scale.
            double width = thickness < 0 ? -thickness : thickness * scale;
            if (!(width > 0))
            {
                return null;
            }

            Pen pen = new Pen(color, (float)width);
            switch (lineStyle)
            {
                case CynoLioBorderStyle.Dash:
                    pen.DashStyle = DashStyle.Dash;
                    break;
                case CynoLioBorderStyle.Dot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case CynoLioBorderStyle.DashDot:
                    pen.DashStyle = DashStyle.DashDot;
                    break;
                case CynoLioBorderStyle.DashDotDot:
                    pen.DashStyle = DashStyle.DashDotDot;
                    break;
                default:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }
            return pen;
        }

        /// <summary>
        /// Gauge-level common borders win over container-wide ones of the same name. If neither
        /// has one, null is returned and the border's own settings are used.
        /// </summary>
        private CommonBorder GetAssignedBorder()
        {
            CommonBorder cb = null;
            string name = CommonBorderName;
            if (name.Length > 0 && _owner != null)
            {
                // Gauge may be null, and then only the container's common borders are searched.
                CynoLioBase gauge = _owner.Gauge;
                if (gauge != null) cb = gauge.CommonBorders[name];
                if (cb == null)
                {
                    GaugeContainer container = _owner.GaugeContainer;
                    if (container != null) cb = container.CommonBorders[name];
                }
            }
            return cb;
        }
        #endregion
    }
}
