using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using C1.Win.CynoLio.Localization;

#pragma warning disable 1591

namespace C1.Win.CynoLio
{
    /// <summary>
    /// The CynoLioSingleLabel class represents a text label associated with
    /// a Gauge Pointer (for example, it can either indicate the Pointer value
    /// or some additional text).
    /// </summary>
    /// <remarks>
    /// You can directly specify the text, or define a sequence order number
    /// so that the sequenced label will display Pointer values in the proper
    /// order (e.g. lower to upper bound or upper to lower bound).
    /// 
    /// It is also possible to access the displayed value and update the
    /// corresponding text manually by handling the FormatLabel event.
    /// </remarks>
    public class CynoLioSingleLabel : CynoLioDecorator
    {
        /// <summary>
        /// Added to the displayed number after multiplying by _valueFactor. The setter keeps it
        /// from ever becoming NaN.
        /// </summary>
        double _valueOffset;
        double _textAngle;
        double _orthogonalOffset;
        Font _font;
        bool _immediateUpdate;
        bool _isRotated;
        bool _allowFlip;
        /// <summary>
        /// NaN in _angle, _position and _value means "not set". Drawing then falls back to the
        /// pointer value, then to the layout's off angle or off position.
        /// </summary>
        double _angle = double.NaN;
        double _position = double.NaN;
        double _value = double.NaN;
        /// <summary>
        /// -1 means the label is not bound to a pointer. Any value of 0 or more makes a NaN Value
        /// read the owner's pointer at draw time.
        /// </summary>
        int _pointerIndex = -1;
        /// <summary>
        /// -1 keeps the label out of sequencing. The SequenceNo setter refuses anything below -1,
        /// so -1 is the lowest value this field can hold.
        /// </summary>
        int _sequenceNo = -1;
        /// <summary>
        /// With the defaults 1.0 and 0.0, the displayed number equals the source value. The setter
        /// rejects NaN here as well.
        /// </summary>
        double _valueFactor = 1.0;
        string _text = string.Empty;
        CynoLioAlignment _orthogonalAlignment = CynoLioAlignment.Center;
        /// <summary>
        /// Empty means no template is used. GetCommonFont returns null at once for an empty name.
        /// </summary>
        string _commonFontName = string.Empty;
        /// <summary>
        /// Color.Empty lets drawing fall back to the container's ForeColor when no value color
        /// applies. It is also the state ShouldSerializeColor leaves out of the XML.
        /// </summary>
        Color _color = Color.Empty;
        string _format = string.Empty;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the CynoLioSingleLabel class.
        /// </summary>
        public CynoLioSingleLabel() { }

        #endregion

        #region Serialization

        internal override string GetSchemaPath()
        {
            return "singleLabel";
        }

        /// <summary>
        /// Every property is assigned through its public setter, so the setter rules apply during
        /// loading. A NaN ValueFactor, ValueOffset, TextAngle or OrthogonalOffset keeps the current
        /// value, as does a SequenceNo below -1 or a FontSize of zero or less. Each real change
        /// raises OnPropertyChanged.
        /// </summary>
        internal override void LoadDecoratorParams(XmlNode node)
        {
            base.LoadDecoratorParams(node);

            //  properties
            this.Angle = C1.Framework.XmlUtil.Read(node, "angle", double.NaN);
            // Angle and Position are both read whatever the owner type. A value meant for the
            // other gauge type stays stored, and IsPropertyBrowsable only hides it.
            this.Position = C1.Framework.XmlUtil.Read(node, "position", double.NaN);

            this.Value = C1.Framework.XmlUtil.Read(node, "value", double.NaN);
            // Negative values other than -1 are also accepted by the setter. Every check in this
            // class tests PointerIndex >= 0, so they behave like -1.
            this.PointerIndex = C1.Framework.XmlUtil.Read(node, "pointerIndex", -1);
            this.ImmediateUpdate = C1.Framework.XmlUtil.Read(node, "immediateUpdate", false);
            this.ValueFactor = C1.Framework.XmlUtil.Read(node, "valueFactor", 1.0);
            this.ValueOffset = C1.Framework.XmlUtil.Read(node, "valueOffset", 0.0);

            // The defaults passed to each Read match the defaults passed to the matching Write in
            // SaveDecoratorParams. Keep the two in step when a default changes.
            this.SequenceNo = C1.Framework.XmlUtil.Read(node, "sequenceNo", -1);

            // The Format, Text and CommonFontName setters turn a null into an empty string, so
            // these three never hold null.
            this.Format = C1.Framework.XmlUtil.Read(node, "format", string.Empty);
            this.Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
            this.CommonFontName = C1.Framework.XmlUtil.Read(node, "commonFontName", string.Empty);

            // An empty or missing color attribute goes through ResetColor to Color.Empty. That is
            // the one value SaveDecoratorParams does not write.
            string s = C1.Framework.XmlUtil.Read(node, "color", string.Empty);
            if (s.Length > 0)
                this.Color = GaugeHelper.ParseColor(s);
            else
                this.ResetColor();

            s = C1.Framework.XmlUtil.Read(node, "font", string.Empty);
            if (s.Length > 0)
            {
                // The Font type converter parses the string with the invariant culture, the same
                // culture SaveDecoratorParams uses to produce it. A file written under one culture
                // therefore loads under another.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
                this.Font = (Font)converter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
            }
            else
                this.Font = null;

            // FontSize is read after Font. A positive size later replaces the font's own size when
            // drawing, but the Font read above stays stored as it is.
            this.FontSize = C1.Framework.XmlUtil.Read(node, "fontSize", double.NaN);
            this.TextAngle = C1.Framework.XmlUtil.Read(node, "textAngle", 0.0);
            // Enum.Parse is case-sensitive and throws ArgumentException for a name not defined in
            // CynoLioAlignment.
            s = C1.Framework.XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (s.Length > 0)
                this.OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), s);
            else
                this.OrthogonalAlignment = CynoLioAlignment.Center;
            // OrthogonalOffset is a logical amount. It is multiplied by ScaleFactor in DrawRadial
            // and by PixelFactor in DrawLinear.
            this.OrthogonalOffset = C1.Framework.XmlUtil.Read(node, "orthogonalOffset", 0.0);
            // These two flags are read for any owner, even though only a radial owner ever writes
            // them.
            this.IsRotated = C1.Framework.XmlUtil.Read(node, "isRotated", false);
            this.AllowFlip = C1.Framework.XmlUtil.Read(node, "allowFlip", false);
        }

        /// <summary>
        /// Attribute names and defaults here must match those read in LoadDecoratorParams.
        /// </summary>
        internal override void SaveDecoratorParams(XmlWriter writer)
        {
            // Base attributes go first. The attributes below are written in the same order
            // LoadDecoratorParams reads them.
            base.SaveDecoratorParams(writer);

            // Angle is saved only for a radial owner, and Position only for a linear one. A label
            // saved under the other gauge type loses that setting, and LoadDecoratorParams reads it back as NaN.
            if (ShouldSerializeAngle())
                writer.WriteAttributeString("angle", this.Angle.ToString(CultureInfo.InvariantCulture));
            // Both ShouldSerialize tests depend on Owner. A label that has no radial or linear
            // owner at the time of saving writes neither attribute.
            if (ShouldSerializePosition())
                writer.WriteAttributeString("position", this.Position.ToString(CultureInfo.InvariantCulture));

            // XmlUtil.Write gets the same fallback as the matching Read in LoadDecoratorParams:
            // NaN for Value, -1 for PointerIndex and SequenceNo, 1.0 for ValueFactor and 0.0 for
            // ValueOffset.
            C1.Framework.XmlUtil.Write(writer, "value", this.Value, double.NaN);
            C1.Framework.XmlUtil.Write(writer, "pointerIndex", this.PointerIndex, -1);
            C1.Framework.XmlUtil.Write(writer, "immediateUpdate", this.ImmediateUpdate, false);
            C1.Framework.XmlUtil.Write(writer, "valueFactor", this.ValueFactor, 1.0);
            C1.Framework.XmlUtil.Write(writer, "valueOffset", this.ValueOffset, 0.0);

            // SequenceNo is saved here with Value and the pointer binding, but it is not part of
            // the view subset written by SaveDecoratorViewParams.
            C1.Framework.XmlUtil.Write(writer, "sequenceNo", this.SequenceNo, -1);

            C1.Framework.XmlUtil.Write(writer, "format", this.Format, string.Empty);
            C1.Framework.XmlUtil.Write(writer, "text", this.Text, string.Empty);
            C1.Framework.XmlUtil.Write(writer, "commonFontName", this.CommonFontName, string.Empty);
            // ShouldSerializeColor is false only for Color.Empty, and LoadDecoratorParams turns a
            // missing attribute back into Color.Empty.
            if (ShouldSerializeColor())
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(this.Color));
            // A null Font writes nothing, and LoadDecoratorParams reads the missing attribute back as null.
            if (this.Font != null)
            {
                // The invariant culture keeps number separators in the font string independent of
                // the current culture, matching the parse in LoadDecoratorParams.
                string s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", s);
            }
            C1.Framework.XmlUtil.Write(writer, "fontSize", this.FontSize, double.NaN);
            // TextAngle is written as stored, before normalization. Drawing normalizes it each
            // time through GaugeHelper.NormalizeAngle.
            C1.Framework.XmlUtil.Write(writer, "textAngle", this.TextAngle, 0.0);
            // Center is left out because LoadDecoratorParams maps a missing attribute back to Center.
            if (this.OrthogonalAlignment != CynoLioAlignment.Center)
                writer.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
            C1.Framework.XmlUtil.Write(writer, "orthogonalOffset", this.OrthogonalOffset, 0.0);
            // IsRotated and AllowFlip are saved only when true and the owner is radial. LoadDecoratorParams reads
            // anything missing as false.
            if (ShouldSerializeIsRotated())
                writer.WriteAttributeString("isRotated", this.IsRotated.ToString());
            if (ShouldSerializeAllowFlip())
                writer.WriteAttributeString("allowFlip", this.AllowFlip.ToString());
        }

        /// <summary>
        /// Design-time subset. Value, PointerIndex, ImmediateUpdate, ValueFactor, ValueOffset and
        /// SequenceNo are not read here or written by SaveDecoratorViewParams, so they keep what the label already
        /// holds.
        /// </summary>
        internal override void LoadDecoratorViewParams(XmlNode node)
        {
            // Mirrors the appearance and placement part of LoadDecoratorParams line by line. A
            // change to one attribute's parsing should be made in both methods.
            base.LoadDecoratorViewParams(node);

            //  design properties
            this.Angle = C1.Framework.XmlUtil.Read(node, "angle", double.NaN);
            this.Position = C1.Framework.XmlUtil.Read(node, "position", double.NaN);

            // Format is read here even though Value and PointerIndex are not, so the format can
            // change while the value binding stays as it is.
            this.Format = C1.Framework.XmlUtil.Read(node, "format", string.Empty);
            this.Text = C1.Framework.XmlUtil.Read(node, "text", string.Empty);
            this.CommonFontName = C1.Framework.XmlUtil.Read(node, "commonFontName", string.Empty);

            string s = C1.Framework.XmlUtil.Read(node, "color", string.Empty);
            if (s.Length > 0)
                this.Color = GaugeHelper.ParseColor(s);
            else
                this.ResetColor();

            s = C1.Framework.XmlUtil.Read(node, "font", string.Empty);
            if (s.Length > 0)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
                this.Font = (Font)converter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
            }
            else
                this.Font = null;

            this.FontSize = C1.Framework.XmlUtil.Read(node, "fontSize", double.NaN);
            this.TextAngle = C1.Framework.XmlUtil.Read(node, "textAngle", 0.0);
            // Same case-sensitive Enum.Parse as LoadDecoratorParams. An unknown name throws
            // ArgumentException instead of falling back to Center.
            s = C1.Framework.XmlUtil.Read(node, "orthogonalAlignment", string.Empty);
            if (s.Length > 0)
                this.OrthogonalAlignment = (CynoLioAlignment)Enum.Parse(typeof(CynoLioAlignment), s);
            else
                this.OrthogonalAlignment = CynoLioAlignment.Center;
            this.OrthogonalOffset = C1.Framework.XmlUtil.Read(node, "orthogonalOffset", 0.0);
            this.IsRotated = C1.Framework.XmlUtil.Read(node, "isRotated", false);
            this.AllowFlip = C1.Framework.XmlUtil.Read(node, "allowFlip", false);
        }

        /// <summary>
        /// Must write exactly the attributes that LoadDecoratorViewParams reads.
        /// </summary>
        internal override void SaveDecoratorViewParams(XmlWriter writer)
        {
            // Leaves out the same six value-binding attributes that LoadDecoratorViewParams skips,
            // so saving and reloading the view subset keeps the label's current binding.
            base.SaveDecoratorViewParams(writer);

            // The owner-type tests are the same as in SaveDecoratorParams, so Angle is written
            // only for a radial owner and Position only for a linear one.
            if (ShouldSerializeAngle())
                writer.WriteAttributeString("angle", this.Angle.ToString(CultureInfo.InvariantCulture));
            if (ShouldSerializePosition())
                writer.WriteAttributeString("position", this.Position.ToString(CultureInfo.InvariantCulture));

            C1.Framework.XmlUtil.Write(writer, "format", this.Format, string.Empty);
            C1.Framework.XmlUtil.Write(writer, "text", this.Text, string.Empty);
            C1.Framework.XmlUtil.Write(writer, "commonFontName", this.CommonFontName, string.Empty);
            if (ShouldSerializeColor())
                writer.WriteAttributeString("color", GaugeHelper.ColorToString(this.Color));
            if (this.Font != null)
            {
                string s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", s);
            }
            C1.Framework.XmlUtil.Write(writer, "fontSize", this.FontSize, double.NaN);
            C1.Framework.XmlUtil.Write(writer, "textAngle", this.TextAngle, 0.0);
            if (this.OrthogonalAlignment != CynoLioAlignment.Center)
                writer.WriteAttributeString("orthogonalAlignment", this.OrthogonalAlignment.ToString());
            C1.Framework.XmlUtil.Write(writer, "orthogonalOffset", this.OrthogonalOffset, 0.0);
            if (ShouldSerializeIsRotated())
                writer.WriteAttributeString("isRotated", this.IsRotated.ToString());
            if (ShouldSerializeAllowFlip())
                writer.WriteAttributeString("allowFlip", this.AllowFlip.ToString());
        }

        #endregion

        #region copy and compare

        /// <summary>
        /// The new label starts with the field initializers above: NaN angle, position, value and
        /// font size, -1 pointer index and sequence number, and factor 1.0.
        /// </summary>
        internal override CynoLioDecorator CtorCreateDecorator()
        {
            return new CynoLioSingleLabel();
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other decorator type. Fields are copied
        /// directly, bypassing the setters, their checks and their OnPropertyChanged() calls. Font is a reference,
        /// so both labels then share one Font object.
        /// </summary>
        internal override void AssignNonUnique(CynoLioDecorator source)
        {
            base.AssignNonUnique(source);

            // Runs after the base class has copied its own state. Only fields declared in this
            // class are copied below.
            CynoLioSingleLabel x = (CynoLioSingleLabel)source;

            this._angle = x._angle;
            this._position = x._position;
            this._value = x._value;
            this._pointerIndex = x._pointerIndex;
            this._immediateUpdate = x._immediateUpdate;
            this._valueFactor = x._valueFactor;
            this._valueOffset = x._valueOffset;
            this._sequenceNo = x._sequenceNo;
            this._format = x._format;

            this._text = x._text;
            this._commonFontName = x._commonFontName;
            // Color is a struct, so it is copied by value, unlike _font below.
            this._color = x._color;
            this._font = x._font;
            // _fontSize is declared further down, next to the FontSize property, but it belongs to
            // this copy like the other fields.
            this._fontSize = x._fontSize;

            this._textAngle = x._textAngle;
            this._orthogonalAlignment = x._orthogonalAlignment;
            this._orthogonalOffset = x._orthogonalOffset;
            this._isRotated = x._isRotated;
            this._allowFlip = x._allowFlip;
        }

        /// <summary>
        /// Hides properties that the current settings make unused. Each test below returns false
        /// early, and any property it does not hide is left to the base class.
        /// </summary>
        internal override bool IsPropertyBrowsable(string propName)
        {
            //  specific
            if (this._commonFontName.Length > 0)
            {
                // While a template name is set, these three are hidden even if the name does not
                // resolve, although drawing then falls back to the label's own Color, Font and
                // FontSize.
                if (propName == "Color" || propName == "Font" || propName == "FontSize")
                    return false;
            }
            // Radial-only settings are hidden only for a linear owner. An owner of any other type
            // keeps them visible.
            if (propName == "Angle" || propName == "AllowFlip" || propName == "IsRotated")
            {
                if (this.Owner is C1LinearGauge)
                    return false;
            }
            // Position is hidden only for a radial owner, the mirror of the Angle test above.
            if (propName == "Position")
            {
                if (this.Owner is C1RadialGauge)
                    return false;
            }
            return base.IsPropertyBrowsable(propName);
        }

        #endregion

        #region properties

        /// <summary>
        /// Specifies the angle relative to the Gauge pointer origin where
        /// the label should appear (for radial Gauges only).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.Angle", "Specifies the angle relative to the Gauge pointer origin where the label should appear (for radial Gauges only).")]
        public double Angle
        {
            get { return this._angle; }
            set
            {
                // Setters call OnPropertyChanged() only on a change. NaN never equals itself, so assigning NaN
                // over NaN still passes this test.
                if (this._angle != value)
                {
                    this._angle = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Used by both Save methods. By the System.ComponentModel naming convention,
        /// ShouldSerializeX and ResetX pairs are also found by reflection for the property of the
        /// same name.
        /// </summary>
        protected bool ShouldSerializeAngle()
        {
            return !double.IsNaN(this.Angle) && this.Owner is C1RadialGauge;
        }

        /// <summary>
        /// Going back to NaN makes DrawRadial place the label by its value, or by layout.OffAngle
        /// when there is no value.
        /// </summary>
        protected void ResetAngle()
        {
            this.Angle = double.NaN;
        }

        /// <summary>
        /// Specifies the fraction-based position where this label should appear
        /// (for linear Gauges only).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.Position", "Specifies the fraction-based position where this label should appear (for linear Gauges only).")]
        public double Position
        {
            get { return this._position; }
            set
            {
                // NaN is accepted and means "place by value". The fraction is mapped onto the axis
                // only in DrawLinear.
                if (this._position != value)
                {
                    this._position = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True only for a set position under a linear owner, the mirror of ShouldSerializeAngle.
        /// </summary>
        protected bool ShouldSerializePosition()
        {
            return !double.IsNaN(this.Position) && this.Owner is C1LinearGauge;
        }

        protected void ResetPosition()
        {
            this.Position = double.NaN;
        }

        /// <summary>
        /// Specifies the value associated with this label.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.Value", "Specifies the value associated with this label.")]
        [DefaultValue(double.NaN)]
        public double Value
        {
            get { return this._value; }
            set
            {
                // NaN is accepted here, unlike ValueFactor. A NaN Value with PointerIndex >= 0
                // makes drawing read the pointer, and with no pointer the label shows only Text.
                if (this._value != value)
                {
                    this._value = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Index of a Pointer that gives the value for this label
        /// (large index binds to the main Pointer).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.PointerIndex", "Index of a Pointer that gives the value for this label (large index binds to the main Pointer).")]
        [DefaultValue(-1)]
        public int PointerIndex
        {
            get { return this._pointerIndex; }
            set
            {
                // Any integer is stored. RequiresMainPointer, DrawShadow and both draw methods
                // treat every negative index alike.
                if (this._pointerIndex != value)
                {
                    this._pointerIndex = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates whether the bound label should ignore the Pointer's sweep time.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.ImmediateUpdate", "Indicates whether the bound label should ignore the Pointer's sweep time.")]
        [DefaultValue(false)]
        public bool ImmediateUpdate
        {
            get { return this._immediateUpdate; }
            set
            {
                // Passed as the second argument of Owner.GetPointerValue and returned unchanged by
                // RequiresPointers.
                if (this._immediateUpdate != value)
                {
                    this._immediateUpdate = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Allows to increase or decrease the displayed value by the
        /// specified multiplier.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.ValueFactor", "Allows to increase or decrease the displayed value by the specified multiplier.")]
        [DefaultValue(1.0)]
        public double ValueFactor
        {
            get { return this._valueFactor; }
            set
            {
                // Rejecting NaN keeps value * ValueFactor + ValueOffset a number whenever the
                // value is one. For example, value 40 with factor 2.5 and offset -10 gives a
                // displayed 90.
                if (this._valueFactor != value && !double.IsNaN(value))
                {
                    this._valueFactor = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Allows to increase or decrease the displayed value by adding the
        /// specified amount.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.ValueOffset", "Allows to increase or decrease the displayed value by adding the specified amount.")]
        [DefaultValue(0.0)]
        public double ValueOffset
        {
            get { return this._valueOffset; }
            set
            {
                // Same NaN rule as ValueFactor. The offset is added after the multiplication, not
                // before.
                if (this._valueOffset != value && !double.IsNaN(value))
                {
                    this._valueOffset = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the sequence number (set to -1 to ignore the order of this label).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("CynoLioSingleLabel.SequenceNo", "Specifies the sequence number (set to -1 to ignore the order of this label).")]
        [DefaultValue(-1)]
        public int SequenceNo
        {
            get { return this._sequenceNo; }
            set
            {
                // Values below -1 are ignored. -1 opts out of ordering, and 0 or more joins it
                // through RequiresRange and DrawShadow.
                if (this._sequenceNo != value && value >= -1)
                {
                    this._sequenceNo = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Standard or custom numeric format string for the label.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.Format", "Standard or custom numeric format string for the label.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Format
        {
            get { return this._format; }
            set
            {
                // An empty Format is not stored as the default string. Drawing puts
                // GaugeConstants.defaultFormatString in its place each time.
                if (value == null)
                    value = string.Empty;
                if (this._format != value)
                {
                    this._format = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The text displayed in this label.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.Text", "The text displayed in this label.")]
        [DefaultValue("")]
        [Localizable(true)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(UITypeEditor))]
        public string Text
        {
            get { return this._text; }
            set
            {
                // A non-empty Text is shown in place of the formatted number. The event arguments
                // still receive the value and result, so the FormatLabel event sees both.
                if (value == null)
                    value = string.Empty;
                if (this._text != value)
                {
                    this._text = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the name of the font and color template.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.CommonFontName", "Specifies the name of the font and color template.")]
        [DefaultValue("")]
        [Editor(typeof(C1.Win.CynoLio.Design.CommonFontNameEditor), typeof(UITypeEditor))]
        public string CommonFontName
        {
            get { return this._commonFontName; }
            set
            {
                // While this is non-empty, IsPropertyBrowsable hides Color, Font and FontSize, and drawing takes
                // them from the template when the name resolves.
                if (value == null)
                    value = string.Empty;
                if (this._commonFontName != value)
                {
                    this._commonFontName = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the Color used to display text label.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.Color", "Specifies the Color used to display text label.")]
        public Color Color
        {
            get { return this._color; }
            set
            {
                // Compared with Color's equality operator, which also compares the name state. A
                // named color and an equal ARGB color therefore count as different and still raise
                // OnPropertyChanged.
                if (this._color != value)
                {
                    this._color = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Only Color.Empty is skipped, so an explicit Color.Black is written even though drawing
        /// might use the container's ForeColor for Empty.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            return this.Color != Color.Empty;
        }

        protected void ResetColor()
        {
            this.Color = Color.Empty;
        }

        /// <summary>
        /// Specifies the font used to display text label.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.Font", "Specifies the font used to display text label.")]
        [DefaultValue(null)]
        [Localizable(true)]
        public Font Font
        {
            get { return this._font; }
            set
            {
                // Compared by reference, so assigning a separate but equal Font still counts as a
                // change. The label never disposes a Font set here. The draw methods dispose only
                // fonts they create themselves.
                if (this._font != value)
                {
                    this._font = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// NaN means the chosen font is drawn at its own size. A positive value is a logical size,
        /// multiplied by ScaleFactor for radial owners and PixelFactor for linear ones.
        /// </summary>
        double _fontSize = double.NaN;

        /// <summary>
        /// Logical value representing the scalable font size.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("CynoLioSingleLabel.FontSize", "Logical value representing the scalable font size.")]
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            get { return this._fontSize; }
            set
            {
                if (this._fontSize != value)
                {
                    // Zero and negative sizes are ignored, keeping the previous size, while NaN is
                    // allowed so that the font's own size can be restored.
                    if (double.IsNaN(value) || value > 0.0)
                    {
                        this._fontSize = value;
                        this.OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the angle (in degrees) to rotate the label text.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioSingleLabel.TextAngle", "Specifies the angle (in degrees) to rotate the label text.")]
        [DefaultValue(0.0)]
        public double TextAngle
        {
            get { return this._textAngle; }
            set
            {
                // NaN is ignored. The stored angle is passed through GaugeHelper.NormalizeAngle before the drawing
                // branches compare it with 0, 90, 180 and 270.
                if (this._textAngle != value && !double.IsNaN(value))
                {
                    this._textAngle = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the orthogonal alignment of the text label.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioSingleLabel.OrthogonalAlignment", "Specifies the orthogonal alignment of the text label.")]
        [DefaultValue(CynoLioAlignment.Center)]
        public CynoLioAlignment OrthogonalAlignment
        {
            get { return this._orthogonalAlignment; }
            set
            {
                // Out and In pick which edge of the text sits on the anchor across the direction
                // of the value axis. Center keeps the text centered, and a negative sweep or a
                // reversed axis swaps the edges.
                if (this._orthogonalAlignment != value)
                {
                    this._orthogonalAlignment = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Specifies the logical orthogonal offset of the text label.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioSingleLabel.OrthogonalOffset", "Specifies the logical orthogonal offset of the text label.")]
        [DefaultValue(0.0)]
        public double OrthogonalOffset
        {
            get { return this._orthogonalOffset; }
            set
            {
                // NaN is ignored. In DrawRadial the offset turns the anchor sideways around the
                // center, and in DrawLinear it moves the position along the axis.
                if (this._orthogonalOffset != value && !double.IsNaN(value))
                {
                    this._orthogonalOffset = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Indicates whether the label should be rotated depending on its
        /// angle (for radial Gauges only).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioSingleLabel.IsRotated", "Indicates whether the label should be rotated depending on its angle (for radial Gauges only).")]
        public bool IsRotated
        {
            get { return this._isRotated; }
            set
            {
                // Chooses between the two radial drawing paths. Only DrawRadial reads this flag.
                // DrawLinear ignores it.
                if (this._isRotated != value)
                {
                    this._isRotated = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Written only when true, so a false flag and a flag on a linear owner both leave the
        /// attribute out.
        /// </summary>
        protected bool ShouldSerializeIsRotated()
        {
            return this.IsRotated && this.Owner is C1RadialGauge;
        }

        protected void ResetIsRotated()
        {
            this.IsRotated = false;
        }

        /// <summary>
        /// Indicates whether the label should be flipped if it appears
        /// inverted (for radial Gauges only).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("CynoLioSingleLabel.AllowFlip", "Indicates whether the label should be flipped if it appears inverted (for radial Gauges only).")]
        public bool AllowFlip
        {
            get { return this._allowFlip; }
            set
            {
                // Read only in the rotated branches of DrawRadial. AllowFlip has no effect when
                // IsRotated is false.
                if (this._allowFlip != value)
                {
                    this._allowFlip = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same rule as ShouldSerializeIsRotated: only a true flag under a radial owner is written.
        /// </summary>
        protected bool ShouldSerializeAllowFlip()
        {
            return this.AllowFlip && this.Owner is C1RadialGauge;
        }

        protected void ResetAllowFlip()
        {
            this.AllowFlip = false;
        }

        #endregion

        #region drawing

        internal override double DefaultLocation
        {
            get { return 65.0; }
        }

        /// <summary>
        /// Draws one pass, shadow or normal, for a radial or linear owner. Any other owner draws
        /// nothing. There is no early return, so CompleteClipping always follows ApplyClipOperations. A hot region, when made,
        /// gets the current clip through IntersectMask before it goes to HotSpotList.
        /// </summary>
        internal override void Draw(Graphics graphics, bool isShadow)
        {
            GaugeContainer container = this.Owner.GaugeContainer;
            container.ApplyClipOperations(graphics, this.Owner, null, this.Clippings);

            CynoLioHitRegion hotRegion = null;
            // The owner's InternalState is cast to the geometry type that matches the gauge kind.
            // A radial owner with a different state type would throw InvalidCastException here.
            if (this.Owner is C1RadialGauge)
                DrawRadial(graphics, (CynoLioGeometryRadial)this.Owner.InternalState, isShadow, ref hotRegion);
            else if (this.Owner is C1LinearGauge)
                DrawLinear(graphics, (CynoLioGeometryLinear)this.Owner.InternalState, isShadow, ref hotRegion);

            if (hotRegion != null)
            {
                // The hit region is cut down to the clip set by ApplyClipOperations, so only the
                // visible part of the text responds to hits.
                hotRegion.IntersectMask(graphics.Clip);
                container.HotSpotList.Add(hotRegion);
            }
            container.CompleteClipping(graphics);
        }

        /// <summary>
        /// A label that reads its value from a pointer reports that it needs the main pointer. A
        /// fixed Value or a negative PointerIndex defers to the base class.
        /// </summary>
        internal override bool RequiresMainPointer()
        {
            if (this.PointerIndex >= 0 && double.IsNaN(this.Value))
                return true;
            return base.RequiresMainPointer();
        }

        /// <summary>
        /// The ImmediateUpdate flag alone decides this, whether or not a pointer is bound.
        /// </summary>
        internal override bool RequiresPointers()
        {
            return this.ImmediateUpdate;
        }

        /// <summary>
        /// True only for a sequenced label that has a value source, either a fixed Value or a bound
        /// pointer index.
        /// </summary>
        internal override bool RequiresRange()
        {
            return this.SequenceNo >= 0 && (!double.IsNaN(this.Value) || this.PointerIndex >= 0);
        }

        /// <summary>
        /// Draws nothing. For a sequenced label it resolves the value the same way the draw methods
        /// do and adds it to the owner's list for SequenceNo. A NaN value adds nothing.
        /// </summary>
        internal override void DrawShadow()
        {
            if (this.SequenceNo >= 0)
            {
                double value = this.Value;
                // Same resolution order as DrawRadial and DrawLinear: a fixed Value wins, and the
                // pointer is read only when Value is NaN.
                if (this.PointerIndex >= 0 && double.IsNaN(value))
                    value = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);
                // The result of AddUniqueValue is ignored here. Only the draw methods use it to
                // skip a label.
                if (!double.IsNaN(value))
                    this.AddUniqueValue(this.Owner.InternalState.GetSequenceValues(this.SequenceNo), value);
            }
        }

        /// <summary>
        /// Resolves the value and text, picks an anchor angle, resolves font and brush, and then
        /// draws in one of four layouts. Those are upright text, rotated text at TextAngle 0/180,
        /// rotated text at 90/270, and rotated text at any other angle. Each layout may leave a hit
        /// region in hotRegion.
        /// </summary>
        void DrawRadial(Graphics graphics, CynoLioGeometryRadial layout, bool isShadow, ref CynoLioHitRegion hotRegion)
        {
            double value = this.Value;

            // The pointer is read only when no fixed Value is set, so a fixed Value always wins
            // over a bound pointer.
            if (this.PointerIndex >= 0 && double.IsNaN(value))
                value = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);

            // A sequenced label is skipped when AddUniqueValue returns false for its sequence entry. A NaN
            // value bypasses this check. DrawShadow makes the same call.
            if (this.SequenceNo >= 0 && !double.IsNaN(value) &&
                !this.AddUniqueValue(this.Owner.InternalState.GetSequenceValues(this.SequenceNo), value))
            {
                return;
            }

            // When the value is NaN, result stays NaN and text stays Text. A label with no value
            // and no Text reaches the event with an empty string.
            double result;
            string text = this.Text;

            if (double.IsNaN(value))
            {
                result = value;
            }
            else
            {
                // Example: value 40, ValueFactor 2.5 and ValueOffset -10 give a result of 90. The
                // result is formatted only when Text is empty.
                result = value * this.ValueFactor + this.ValueOffset;
                if (text.Length == 0)
                {
                    string format = this.Format;
                    if (format.Length == 0) format = GaugeConstants.defaultFormatString;
                    // CurrentCulture makes the decimal and group separators follow the thread's
                    // culture, unlike the invariant culture used for serialization.
                    text = result.ToString(format, CultureInfo.CurrentCulture);
                }
            }

            // The event arguments carry the raw value, the scaled result and the proposed text.
            // Whatever e.Text holds after RaisePendingEvent is what gets drawn.
            FormatLabelEventArgs e = new FormatLabelEventArgs(this);
            e.Init(value, result, text);
            this.Owner.RaisePendingEvent(e);
            text = e.Text;
            // An empty text ends the pass before any font, brush or hit region is created.
            if (text.Length == 0) return;

            // Angles are in degrees, measured the way Math.Cos and Math.Sin are used below, with y
            // growing downward on screen.
            double angle = this.Angle;

            // An explicit Angle gets 270 added. Angle 0 becomes 270, where cos is 0 and sin is -1,
            // so the anchor lies straight above the center. By value, a relative 0.5 with
            // StartAngle 135 and SweepAngle 270 gives 270 as well.
            if (!double.IsNaN(angle)) angle += 270;
            else if (!double.IsNaN(value)) angle = this.Owner.GetRelativeValue(value) * layout.SweepAngle + layout.StartAngle;
            else
            {
                angle = layout.OffAngle;
                // With no explicit angle, no value and a NaN layout.OffAngle, the label cannot be placed
                // and is skipped.
                if (double.IsNaN(angle)) return;
            }

            // Location is scaled by layout.ScaleFactor, but AlignmentOffset is added unscaled.
            double location = this.Location * ((CynoLioGeometry)layout).ScaleFactor + this.AlignmentOffset;

            Color color;
            double fontSize;
            Font font;

            // The template is looked up on every pass, so a template added or renamed after
            // CommonFontName was set takes effect at the next draw.
            CommonFont cFont = this.GetCommonFont();

            if (cFont != null)
            {
                color = cFont.Color;
                fontSize = cFont.FontSize;
                font = cFont.Font;
            }
            else
            {
                color = this.Color;
                fontSize = this.FontSize;
                font = this.Font;
            }

            // A null font falls back to the container's Font.
            if (font == null)
                font = this.Owner.GaugeContainer.Font;

            // The template, own or container font is only borrowed. A new pixel-sized Font is made
            // only when a logical size is set: FontSize 0.1 at a layout.ScaleFactor of 200 gives 20 px.
            // Every later dispose of font uses the same NaN test, so a borrowed font is never
            // disposed.
            if (!double.IsNaN(fontSize))
                font = new Font(font.FontFamily, (float)(fontSize * ((CynoLioGeometry)layout).ScaleFactor), font.Style,
                    GraphicsUnit.Pixel, font.GdiCharSet, font.GdiVerticalFont);

            // A font below 0.1 units cannot be drawn usefully. The pass ends there, and the same
            // NaN test decides whether the font was created here and must be disposed.
            if (font.Size < 0.1f)
            {
                if (!double.IsNaN(fontSize)) font.Dispose();
                return;
            }

            SolidBrush brush = null;

            // The shadow pass takes its color from Shadow.ColorInternal and ignores value colors and the
            // label's Color.
            if (isShadow) brush = new SolidBrush(this.Shadow.ColorInternal);
            else
            {
                if (!double.IsNaN(value))
                {
                    // GetValueColors returns the falloff mode and, through the out argument, the
                    // collection. The walk below relies on the sorted list being in ascending
                    // InnerValue order.
                    ValueColorCollection valueColors;
                    CynoLioValueColorFalloff colorFalloff =
                        this.GetValueColors(out valueColors);
                    List<CynoLioValueColor> sortedColors =
                        valueColors.GetSortedList(this);
                    if (sortedColors.Count > 0)
                    {
                        // p counts entries during the walk and is later reused to hold the blended
                        // ARGB value.
                        int p = 0;
                        CynoLioValueColor valueColor = sortedColors[0];
                        CynoLioValueColor prevValueColor = valueColor;
                        ColorStop falloffPoint =
                            new ColorStop(valueColor.InnerColorDefaulted, 0);
                        ColorStop prevFalloffPoint = falloffPoint;
                        double mult = 0.0;

                        // Walks the sorted entries so that on exit valueColor is the last entry
                        // whose InnerValue is at or below the value, and prevValueColor is the one after
                        // it. Below the first entry the loop never runs and mult stays 0, so the
                        // first entry's color is used flat. Past the last entry the loop breaks
                        // with both variables on the same entry.
                        if (value >= prevValueColor.InnerValue)
                        {
                            do
                            {
                                p++;
                                valueColor = prevValueColor;
                                falloffPoint = prevFalloffPoint;
                                if (p >= sortedColors.Count)
                                    break;
                                prevValueColor =
                                    sortedColors[p];
                                prevFalloffPoint =
                                    new ColorStop(prevValueColor.InnerColorDefaulted, 0);
                            } while (value >= prevValueColor.InnerValue);
                            // Example: with InnerValue of 0 and 100 and a value of 25, mult is 0.01 and
                            // the fraction passed on is 0.25. Neighbours with equal InnerValue, or
                            // running past the last entry, give a zero difference, so mult stays 0
                            // and no division happens.
                            mult = prevValueColor.InnerValue - valueColor.InnerValue;
                            if (mult != 0.0) mult = 1 / mult;
                        }

                        // A flat color is used when blending is off or when there is no next entry
                        // to blend toward. Example: entries 0, 50 and 100 with a value of 150 end
                        // on the last entry with mult 0.
                        if (colorFalloff == CynoLioValueColorFalloff.None ||
                            mult == 0.0)
                        {
                            brush = new SolidBrush(valueColor.InnerColorDefaulted);
                        }
                        else
                        {
                            // Example: entries at 0, 50 and 100 and a value of 75 end with
                            // valueColor at 50 and prevValueColor at 100. mult is 1/50, so the
                            // fraction is 25 * 0.02 = 0.5, halfway between the two colors.
                            p = falloffPoint.Blend((float)((value - valueColor.InnerValue) * mult),
                                prevFalloffPoint, colorFalloff);
                            brush = new SolidBrush(Color.FromArgb(p));
                        }
                    }
                }
                // Reached with no brush when the value is NaN or the collection has no entries.
                // The template or own color, or else the container's ForeColor, is used.
                if (brush == null)
                {
                    // An empty color falls back to the container's ForeColor.
                    if (color.IsEmpty) color = this.Owner.GaugeContainer.ForeColor;
                    brush = new SolidBrush(color);
                }
            }

            // Alignment comes from the base decorator and works along the radius.
            // OrthogonalAlignment works across it.
            CynoLioAlignment alignment = this.Alignment;
            CynoLioAlignment orthAlignment = this.OrthogonalAlignment;
            // The logical offset is scaled like Location, so an OrthogonalOffset of 0.05 at a
            // ScaleFactor of 200 moves the text 10 units.
            double orthOffset = this.OrthogonalOffset * ((CynoLioGeometry)layout).ScaleFactor;
            bool negOrthOffset = false;

            // When layout.SweepAngle is negative, the orthogonal offset is negated and negOrthOffset swaps
            // which text edge In and Out put on the anchor.
            if (layout.SweepAngle < 0)
            {
                orthOffset = -orthOffset;
                negOrthOffset = true;
            }

            // Normalizing lets a TextAngle of -90 or 450 reach the same branch as 270 or 90,
            // because the branches below compare exact values.
            double textAngle = GaugeHelper.NormalizeAngle(this.TextAngle);

            // All radial placement is relative to the gauge center. The shadow pass moves that
            // center by the shadow offsets, so the whole label shifts together.
            double xoff = layout.CenterX;
            double yoff = layout.CenterY;
            if (isShadow)
            {
                xoff += this.Shadow.OffsetXInternal;
                yoff += this.Shadow.OffsetYInternal;
            }

            // x and y start as the offsets that center the measured text on its anchor. The
            // alignment tests below replace them to put an edge on the anchor instead.
            SizeF size = graphics.MeasureString(text, font);
            float x = -size.Width * 0.5f;
            float y = -size.Height * 0.5f;

            // Upright branch: the anchor moves around the circle, but the text turns only by
            // TextAngle around that anchor.
            if (!this.IsRotated)
            {
                angle *= Math.PI / 180.0;

                // The sideways offset is turned into an extra angle and a longer radius. With
                // location 100 and orthOffset 10, the angle grows by atan2(10, 100), about 0.0997
                // rad, and the radius becomes about 100.5.
                if (orthOffset != 0)
                {
                    angle += Math.Atan2(orthOffset, location);
                    location = Math.Sqrt(location * location + orthOffset * orthOffset);
                }

                // Converts the polar anchor into screen coordinates around the center, including
                // any shadow offset.
                double ex = Math.Cos(angle) * location + xoff;
                double ey = Math.Sin(angle) * location + yoff;

                // Out puts the left edge of the text on the anchor and In puts the right edge
                // there. The edges swap when the sweep is negative.
                if (orthAlignment == CynoLioAlignment.Out)
                    x = negOrthOffset ? -size.Width : 0;
                else if (orthAlignment == CynoLioAlignment.In)
                    x = negOrthOffset ? 0 : -size.Width;

                // Out puts the bottom edge on the anchor (y = -height), and In puts the top edge
                // there (y = 0).
                if (alignment == CynoLioAlignment.Out)
                    y = -size.Height;
                else if (alignment == CynoLioAlignment.In)
                    y = 0;

                // TextAngle 0 draws in place without touching the transform. Any other angle
                // rotates around the anchor, so the aligned edge stays on it.
                if (textAngle == 0)
                    graphics.DrawString(text, font, brush, (float)(ex + x), (float)(ey + y));
                else
                {
                    graphics.TranslateTransform((float)ex, (float)ey);
                    graphics.RotateTransform((float)textAngle);
                    graphics.DrawString(text, font, brush, x, y);
                    // ResetTransform sets the world transform back to identity, so every branch
                    // returns the Graphics to an unrotated state after drawing.
                    graphics.ResetTransform();
                }

                // The hit rectangle uses the same offsets and the same translation and rotation as
                // the text. Shadow passes and labels that are not enabled add no hit region.
                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)ex, (float)ey);
                    m.Rotate((float)textAngle);

                    Region r = new Region(new RectangleF(x, y,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }
            else if (textAngle == 0 || textAngle == 180)
            {
                // Rotated branch with text along the arc: the drawing is rotated around the gauge
                // center by angle + 90. For an anchor at 0 degrees, a 90-degree turn maps local up
                // onto screen right, so ey = -location lies outward along the radius.
                double ex = x;
                double ey;
                angle = GaugeHelper.NormalizeAngle(angle + 90);

                // Decides whether to turn the text a further 180 degrees. Example: with AllowFlip,
                // TextAngle 0 and an anchor at 90 degrees (the bottom), the rotation 180 lies
                // inside 90 to 270, so it becomes 0 and the text reads upright below the center.
                if (textAngle == 0 && this.AllowFlip && angle > 90 && angle < 270 ||
                    textAngle == 180 && (!this.AllowFlip || angle <= 90 || angle >= 270))
                {
                    angle = GaugeHelper.NormalizeAngle(angle - 180);

                    // After the half turn, local up points toward the center, so the radial
                    // offsets change sign. ey = location + y centers the text location units
                    // outward.
                    if (alignment == CynoLioAlignment.Out)
                        ey = location;
                    else if (alignment == CynoLioAlignment.In)
                        ey = location - size.Height;
                    else
                        ey = location + y;

                    if (orthAlignment == CynoLioAlignment.Out)
                        ex = negOrthOffset ? 0 : -size.Width;
                    else if (orthAlignment == CynoLioAlignment.In)
                        ex = negOrthOffset ? -size.Width : 0;

                    // The half turn also reverses local x, so the orthogonal offset is subtracted
                    // here and added in the other case.
                    ex -= orthOffset;
                }
                else
                {
                    // Without the half turn, local up points outward, so negative y values move
                    // the text away from the center.
                    if (alignment == CynoLioAlignment.Out)
                        ey = -location - size.Height;
                    else if (alignment == CynoLioAlignment.In)
                        ey = -location;
                    else
                        ey = -location + y;

                    if (orthAlignment == CynoLioAlignment.Out)
                        ex = negOrthOffset ? -size.Width : 0;
                    else if (orthAlignment == CynoLioAlignment.In)
                        ex = negOrthOffset ? 0 : -size.Width;

                    ex += orthOffset;
                }

                // This branch rotates around the gauge center, not around the anchor, so the
                // radial distance is carried entirely by ex and ey.
                graphics.TranslateTransform((float)xoff, (float)yoff);
                graphics.RotateTransform((float)angle);
                graphics.DrawString(text, font, brush, (float)ex, (float)ey);
                graphics.ResetTransform();

                // Built with the same center translation and rotation as the text, so the hit area
                // follows the turned text.
                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)xoff, (float)yoff);
                    m.Rotate((float)angle);

                    Region r = new Region(new RectangleF((float)ex, (float)ey,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }
            else if (textAngle == 90 || textAngle == 270)
            {
                // Rotated branch with text along the radius: the drawing is turned by angle + 180,
                // so local +x points toward the center. For an anchor at 0 degrees, ex = -location
                // + x centers the text location units to the right of the center.
                double ex;
                double ey = y;
                angle = GaugeHelper.NormalizeAngle(angle + 180);

                // The flip tests differ in their bounds: TextAngle 90 flips strictly inside 90 to
                // 270, while TextAngle 270 flips on the closed range 90 to 270, or always when
                // AllowFlip is off.
                if (textAngle == 90 && this.AllowFlip && angle > 90 && angle < 270 ||
                    textAngle == 270 && (!this.AllowFlip || angle >= 90 && angle <= 270))
                {
                    angle = GaugeHelper.NormalizeAngle(angle - 180);

                    // After the half turn, local +x points outward, so positive ex values now move
                    // the text away from the center.
                    if (alignment == CynoLioAlignment.Out)
                        ex = location;
                    else if (alignment == CynoLioAlignment.In)
                        ex = location - size.Width;
                    else
                        ex = location + x;

                    if (orthAlignment == CynoLioAlignment.Out)
                        ey = negOrthOffset ? -size.Height : 0;
                    else if (orthAlignment == CynoLioAlignment.In)
                        ey = negOrthOffset ? 0 : -size.Height;

                    // The sideways offset is added in the turned frame and subtracted in the other
                    // frame, because the half turn reverses local y.
                    ey += orthOffset;
                }
                else
                {
                    if (alignment == CynoLioAlignment.Out)
                        ex = -location - size.Width;
                    else if (alignment == CynoLioAlignment.In)
                        ex = -location;
                    else
                        ex = -location + x;

                    if (orthAlignment == CynoLioAlignment.Out)
                        ey = negOrthOffset ? 0 : -size.Height;
                    else if (orthAlignment == CynoLioAlignment.In)
                        ey = negOrthOffset ? -size.Height : 0;

                    ey -= orthOffset;
                }

                graphics.TranslateTransform((float)xoff, (float)yoff);
                graphics.RotateTransform((float)angle);
                graphics.DrawString(text, font, brush, (float)ex, (float)ey);
                graphics.ResetTransform();

                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)xoff, (float)yoff);
                    m.Rotate((float)angle);

                    Region r = new Region(new RectangleF((float)ex, (float)ey,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }
            else
            {
                // Any other TextAngle keeps the upright anchor placement but turns the text by
                // anchor angle + TextAngle + 90. Example: anchor 0 and TextAngle 45 give 135,
                // which AllowFlip turns into 315.
                double textAngle2 = GaugeHelper.NormalizeAngle(angle + textAngle + 90);
                // When the text is turned half way, In and Out are swapped on both axes, so the
                // text stays on the same side of its anchor.
                if (this.AllowFlip && textAngle2 > 90 && textAngle2 < 270)
                {
                    textAngle2 = GaugeHelper.NormalizeAngle(textAngle2 + 180);
                    if (alignment == CynoLioAlignment.Out) alignment = CynoLioAlignment.In;
                    else if (alignment == CynoLioAlignment.In) alignment = CynoLioAlignment.Out;
                    if (orthAlignment == CynoLioAlignment.Out) orthAlignment = CynoLioAlignment.In;
                    else if (orthAlignment == CynoLioAlignment.In) orthAlignment = CynoLioAlignment.Out;
                }

                // textAngle2 was computed in degrees above. Only the anchor angle is converted to
                // radians for Cos and Sin.
                angle *= Math.PI / 180.0;

                // Same sideways step as the upright branch. The anchor moves, and the rotation
                // then happens around that moved anchor.
                if (orthOffset != 0)
                {
                    angle += Math.Atan2(orthOffset, location);
                    location = Math.Sqrt(location * location + orthOffset * orthOffset);
                }

                double ex = Math.Cos(angle) * location + xoff;
                double ey = Math.Sin(angle) * location + yoff;

                // Same edge choices as the upright branch, but using the alignments that a flip
                // may have swapped above.
                if (orthAlignment == CynoLioAlignment.Out)
                    x = negOrthOffset ? -size.Width : 0;
                else if (orthAlignment == CynoLioAlignment.In)
                    x = negOrthOffset ? 0 : -size.Width;

                if (alignment == CynoLioAlignment.Out)
                    y = -size.Height;
                else if (alignment == CynoLioAlignment.In)
                    y = 0;

                // Rotating around the anchor keeps the aligned edge or corner on the anchor while
                // the text turns.
                graphics.TranslateTransform((float)ex, (float)ey);
                graphics.RotateTransform((float)textAngle2);
                graphics.DrawString(text, font, brush, x, y);
                graphics.ResetTransform();

                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)ex, (float)ey);
                    m.Rotate((float)textAngle2);

                    Region r = new Region(new RectangleF(x, y,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }

            // Every path that reaches this line has created a brush, either from the shadow, a
            // value color or the resolved color, so it is always disposed here.
            brush.Dispose();
            // The same NaN test as at creation, so only a pixel-sized font made in this pass is
            // disposed, never a template, own or container font.
            if (!double.IsNaN(fontSize)) font.Dispose();
        }

        /// <summary>
        /// Follows the same value, sequence, text and brush steps as DrawRadial, but places the
        /// text on a straight axis. The position runs along the axis, and the location runs across
        /// it.
        /// </summary>
        void DrawLinear(Graphics graphics, CynoLioGeometryLinear layout,
            bool isShadow, ref CynoLioHitRegion hotRegion)
        {
            // Same resolution as DrawRadial: a fixed Value wins and the pointer is read only when
            // Value is NaN.
            double value = this.Value;

            if (this.PointerIndex >= 0 && double.IsNaN(value))
                value = this.Owner.GetPointerValue(this.PointerIndex, this.ImmediateUpdate);

            if (this.SequenceNo >= 0 && !double.IsNaN(value) &&
                !this.AddUniqueValue(this.Owner.InternalState.GetSequenceValues(this.SequenceNo), value))
            {
                return;
            }

            double result;
            string text = this.Text;

            if (double.IsNaN(value))
            {
                result = value;
            }
            else
            {
                // Same scaling and formatting as DrawRadial, so both gauge types show the same
                // text for the same value.
                result = value * this.ValueFactor + this.ValueOffset;
                if (text.Length == 0)
                {
                    string format = this.Format;
                    if (format.Length == 0) format = GaugeConstants.defaultFormatString;
                    text = result.ToString(format, CultureInfo.CurrentCulture);
                }
            }

            // Raised before placement, as in DrawRadial. An empty e.Text ends the pass with
            // nothing drawn and no hit region.
            FormatLabelEventArgs e = new FormatLabelEventArgs(this);
            e.Init(value, result, text);
            this.Owner.RaisePendingEvent(e);
            text = e.Text;
            if (text.Length == 0) return;

            double position = this.Position;

            // An explicit Position is a fraction mapped through layout.AxisLength and layout.AxisStart: 0.5 with r
            // 200 and q 20 gives 120. Otherwise the value is mapped the same way through Owner.v.
            // layout.OffPosition is the last fallback, and NaN there skips the label.
            if (!double.IsNaN(position)) position = position * layout.AxisLength + layout.AxisStart;
            else if (!double.IsNaN(value)) position = this.Owner.GetRelativeValue(value) * layout.AxisLength + layout.AxisStart;
            else
            {
                position = layout.OffPosition;
                if (double.IsNaN(position)) return;
            }

            // The linear layout scales the sideways offset and the font size by PixelFactor, while
            // Location further down uses ScaleFactor.
            double orthOffset = this.OrthogonalOffset * layout.PixelFactor;
            bool negOrthOffset = false;

            // When layout.Reversed is set, the offset is negated and negOrthOffset swaps which edge In
            // and Out put on the anchor.
            if (layout.Reversed)
            {
                orthOffset = -orthOffset;
                negOrthOffset = true;
            }

            // Here the orthogonal offset slides the anchor along the axis. Example: position 120
            // with OrthogonalOffset 0.05 and PixelFactor 200 becomes 130, or 110 on a reversed
            // axis.
            position += orthOffset;

            Color color;
            double fontSize;
            Font font;

            CommonFont cFont = this.GetCommonFont();

            if (cFont != null)
            {
                color = cFont.Color;
                fontSize = cFont.FontSize;
                font = cFont.Font;
            }
            else
            {
                color = this.Color;
                fontSize = this.FontSize;
                font = this.Font;
            }

            if (font == null)
                font = this.Owner.GaugeContainer.Font;

            // A logical FontSize is turned into pixels through PixelFactor. FontSize 0.06 at a
            // PixelFactor of 200 gives a 12 px font.
            if (!double.IsNaN(fontSize))
                font = new Font(font.FontFamily, (float)(fontSize * layout.PixelFactor), font.Style,
                    GraphicsUnit.Pixel, font.GdiCharSet, font.GdiVerticalFont);

            // The same tiny-font cut-off and creation-based dispose rule as DrawRadial.
            if (font.Size < 0.1f)
            {
                if (!double.IsNaN(fontSize)) font.Dispose();
                return;
            }

            SolidBrush brush = null;

            // Brush choice is the same as in DrawRadial: the shadow color, then a value color,
            // then the resolved color or the container's ForeColor.
            if (isShadow) brush = new SolidBrush(this.Shadow.ColorInternal);
            else
            {
                if (!double.IsNaN(value))
                {
                    ValueColorCollection valueColors;
                    CynoLioValueColorFalloff colorFalloff =
                        this.GetValueColors(out valueColors);
                    List<CynoLioValueColor> sortedColors =
                        valueColors.GetSortedList(this);
                    if (sortedColors.Count > 0)
                    {
                        int p = 0;
                        CynoLioValueColor valueColor = sortedColors[0];
                        CynoLioValueColor prevValueColor = valueColor;
                        ColorStop falloffPoint =
                            new ColorStop(valueColor.InnerColorDefaulted, 0);
                        ColorStop prevFalloffPoint = falloffPoint;
                        double mult = 0.0;

                        // Same walk over the sorted value colors as in DrawRadial: below the first
                        // entry the flat first color is used, and past the last entry the flat
                        // last color.
                        if (value >= prevValueColor.InnerValue)
                        {
                            do
                            {
                                p++;
                                valueColor = prevValueColor;
                                falloffPoint = prevFalloffPoint;
                                if (p >= sortedColors.Count)
                                    break;
                                prevValueColor =
                                    sortedColors[p];
                                prevFalloffPoint =
                                    new ColorStop(prevValueColor.InnerColorDefaulted, 0);
                            } while (value >= prevValueColor.InnerValue);
                            // Zero when the walk ends on one entry or on two entries with equal
                            // InnerValue, which selects the flat-color branch below.
                            mult = prevValueColor.InnerValue - valueColor.InnerValue;
                            if (mult != 0.0) mult = 1 / mult;
                        }

                        if (colorFalloff == CynoLioValueColorFalloff.None ||
                            mult == 0.0)
                        {
                            brush = new SolidBrush(valueColor.InnerColorDefaulted);
                        }
                        else
                        {
                            p = falloffPoint.Blend((float)((value - valueColor.InnerValue) * mult),
                                prevFalloffPoint, colorFalloff);
                            brush = new SolidBrush(Color.FromArgb(p));
                        }
                    }
                }
                if (brush == null)
                {
                    if (color.IsEmpty) color = this.Owner.GaugeContainer.ForeColor;
                    brush = new SolidBrush(color);
                }
            }

            // Normalized so that the exact comparisons with 0, 90, 180 and 270 below also catch
            // angles given outside one turn.
            double textAngle = GaugeHelper.NormalizeAngle(this.TextAngle);

            bool negLocation = false;
            // The cross-axis distance starts from the base decorator's AlignmentOffset.
            // negLocation records the mirroring so the In and Out edges can be swapped below.
            double location = this.AlignmentOffset;
            // layout.Mirrored negates only AlignmentOffset. Location * layout.ScaleFactor + layout.CrossOrigin is added
            // afterwards unchanged.
            if (layout.Mirrored)
            {
                location = -location;
                negLocation = true;
            }
            // Example: AlignmentOffset 5 on a mirrored layout becomes -5, and with Location 0.3,
            // ScaleFactor 200 and CrossOrigin 10 the cross-axis coordinate is -5 + 60 + 10 = 65.
            location += this.Location * ((CynoLioGeometry)layout).ScaleFactor + layout.CrossOrigin;

            CynoLioAlignment alignment = this.Alignment;
            CynoLioAlignment orthAlignment = this.OrthogonalAlignment;

            // Shadow offsets are added only when the final screen point is formed, so they shift
            // the text without changing the alignment logic.
            double xoff = 0.0, yoff = 0.0;
            if (isShadow)
            {
                xoff = this.Shadow.OffsetXInternal;
                yoff = this.Shadow.OffsetYInternal;
            }

            // offset becomes the screen x and coords the screen y when ex and ey are formed,
            // whichever way the axis runs.
            double coords;
            double offset;

            // With layout.Vertical set, the position drives y and the location drives x. Otherwise the
            // two are swapped.
            if (layout.Vertical)
            {
                coords = position;
                offset = location;
            }
            else
            {
                offset = position;
                coords = location;
            }

            // As in DrawRadial, x and y start by centering the text. The 0/180 and 90/270 branches
            // move the anchor itself, and the other-angle branch moves the text's corner instead.
            SizeF size = graphics.MeasureString(text, font);
            float x = -size.Width * 0.5f;
            float y = -size.Height * 0.5f;

            // For TextAngle 0 and 180 the anchor is shifted by half the text size, so an edge
            // lands on the axis point while x and y still center the text on the shifted anchor.
            if (textAngle == 0 || textAngle == 180)
            {
                if (layout.Vertical)
                {
                    // Example on a vertical axis that is not reversed: Out gives coords - y =
                    // coords + height/2, so the top edge of the text sits on the axis position and
                    // the text hangs below it.
                    if (orthAlignment == CynoLioAlignment.Out)
                        coords = negOrthOffset ? coords + y : coords - y;
                    else if (orthAlignment == CynoLioAlignment.In)
                        coords = negOrthOffset ? coords - y : coords + y;

                    if (alignment == CynoLioAlignment.Out)
                        offset = negLocation ? offset + x : offset - x;
                    else if (alignment == CynoLioAlignment.In)
                        offset = negLocation ? offset - x : offset + x;
                }
                else
                {
                    // On a horizontal axis the roles swap: the orthogonal alignment moves the x
                    // coordinate and the main alignment moves the y coordinate.
                    if (orthAlignment == CynoLioAlignment.Out)
                        offset = negOrthOffset ? offset + x : offset - x;
                    else if (orthAlignment == CynoLioAlignment.In)
                        offset = negOrthOffset ? offset - x : offset + x;

                    if (alignment == CynoLioAlignment.Out)
                        coords = negLocation ? coords + y : coords - y;
                    else if (alignment == CynoLioAlignment.In)
                        coords = negLocation ? coords - y : coords + y;
                }

                // Rounding to float happens once here, after all the double-precision placement.
                float ex = (float)(xoff + offset);
                float ey = (float)(yoff + coords);

                // A 180-degree turn around the text's own center keeps the same footprint, so the
                // alignment shifts above hold for both angles.
                if (textAngle == 0)
                    graphics.DrawString(text, font, brush, ex + x, ey + y);
                else
                {
                    // Unlike DrawRadial, 180 is passed as a literal, which equals textAngle in
                    // this branch.
                    graphics.TranslateTransform(ex, ey);
                    graphics.RotateTransform(180f);
                    graphics.DrawString(text, font, brush, x, y);
                    graphics.ResetTransform();
                }

                // The hit region rotates by textAngle around the same center, matching the drawn
                // text in both the 0 and the 180 case.
                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)ex, (float)ey);
                    m.Rotate((float)textAngle);

                    Region r = new Region(new RectangleF(x, y,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }
            else
            {
                // A quarter turn swaps the text's width and height on screen. The shifts therefore
                // use x along the vertical axis and y across it.
                if (textAngle == 90 || textAngle == 270)
                {
                    // The text still rotates around its center afterwards, so moving the anchor by
                    // half a side is enough to put an edge on the axis.
                    if (layout.Vertical)
                    {
                        if (orthAlignment == CynoLioAlignment.Out)
                            coords = negOrthOffset ? coords + x : coords - x;
                        else if (orthAlignment == CynoLioAlignment.In)
                            coords = negOrthOffset ? coords - x : coords + x;

                        if (alignment == CynoLioAlignment.Out)
                            offset = negLocation ? offset + y : offset - y;
                        else if (alignment == CynoLioAlignment.In)
                            offset = negLocation ? offset - y : offset + y;
                    }
                    else
                    {
                        if (orthAlignment == CynoLioAlignment.Out)
                            offset = negOrthOffset ? offset + y : offset - y;
                        else if (orthAlignment == CynoLioAlignment.In)
                            offset = negOrthOffset ? offset - y : offset + y;

                        if (alignment == CynoLioAlignment.Out)
                            coords = negLocation ? coords + x : coords - x;
                        else if (alignment == CynoLioAlignment.In)
                            coords = negLocation ? coords - x : coords + x;
                    }
                }
                else
                {
                    // For other angles the anchor stays put. A corner or edge of the text box is
                    // placed on it instead, and the whole box then turns around the anchor.
                    if (layout.Vertical)
                    {
                        // Example on a vertical axis that is not reversed: orthogonal Out sets y
                        // to 0 and Out alignment sets x to 0, so the text's top-left corner sits
                        // on the anchor before rotating.
                        if (orthAlignment == CynoLioAlignment.Out)
                            y = negOrthOffset ? -size.Height : 0;
                        else if (orthAlignment == CynoLioAlignment.In)
                            y = negOrthOffset ? 0 : -size.Height;

                        if (alignment == CynoLioAlignment.Out)
                            x = negLocation ? -size.Width : 0;
                        else if (alignment == CynoLioAlignment.In)
                            x = negLocation ? 0 : -size.Width;
                    }
                    else
                    {
                        if (orthAlignment == CynoLioAlignment.Out)
                            x = negOrthOffset ? -size.Width : 0;
                        else if (orthAlignment == CynoLioAlignment.In)
                            x = negOrthOffset ? 0 : -size.Width;

                        if (alignment == CynoLioAlignment.Out)
                            y = negLocation ? -size.Height : 0;
                        else if (alignment == CynoLioAlignment.In)
                            y = negLocation ? 0 : -size.Height;
                    }
                }

                // These branches always rotate, so translation to the anchor comes first and the
                // rotation applies around it.
                float ex = (float)(xoff + offset);
                float ey = (float)(yoff + coords);
                graphics.TranslateTransform(ex, ey);
                graphics.RotateTransform((float)textAngle);
                graphics.DrawString(text, font, brush, x, y);
                graphics.ResetTransform();

                if (!isShadow && this.IsEnabled())
                {
                    Matrix m = new Matrix();
                    m.Translate((float)ex, (float)ey);
                    m.Rotate((float)textAngle);

                    Region r = new Region(new RectangleF(x, y,
                        size.Width, size.Height));
                    r.Transform(m);
                    m.Dispose();

                    hotRegion = new CynoLioHitRegion(this);
                    hotRegion.Add(r);
                    r.Dispose();
                }
            }

            // The same cleanup as DrawRadial: the brush always, and the font only when it was
            // created in this pass.
            brush.Dispose();
            if (!double.IsNaN(fontSize)) font.Dispose();
        }

        /// <summary>
        /// Looks in the owner's CommonFonts first, then in the container's CommonFonts, so an owner entry
        /// hides a container entry with the same name. Returns null for an empty name or an unknown
        /// one, and drawing then uses the label's own settings.
        /// </summary>
        CommonFont GetCommonFont()
        {
            // Stays null for an empty name, so the lookups below never run with an empty key.
            CommonFont cFont = null;
            string name = this.CommonFontName;
            if (name.Length > 0)
            {
                // The owner is checked first, and the container is consulted only when the owner
                // has no entry of that name.
                cFont = this.Owner.CommonFonts[name];
                if (cFont == null)
                    cFont = this.Owner.GaugeContainer.CommonFonts[name];
            }
            return cFont;
        }

        #endregion
    }
}
