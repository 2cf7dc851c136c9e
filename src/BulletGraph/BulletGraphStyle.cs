using System.ComponentModel;
using System.Drawing;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio.BulletGraph
{
    /// <summary>
    /// Represents the common property of C1BulletGraph
    /// </summary>
    public class BulletGraphCommonStyle : BaseStyle
    {
        /// <summary>
        /// Stores a graph offset of 0, which matches the value ResetGraphOffset sets.
        /// </summary>
        internal BulletGraphCommonStyle()
        {
            GraphOffset = 0;
        }

        /// <summary>
        /// Gets or sets the graph offset.
        /// </summary>
        [C1Description("BulletGraphCommonStyle.GraphOffset", "Gets or sets the graph offset.")]
        public int GraphOffset
        {
            get { return (int)GetProperty("GraphOffset"); }
            set { SetProperty(value, "GraphOffset"); }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeGraphOffset()
        {
            // Only a changed offset is serialized.
            return !IsDefaultProperty("GraphOffset"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetGraphOffset()
        {
            ResetProperty("GraphOffset", 0);
        }
    }

    /// <summary>
    /// Represents the base class for style of C1BulletGraph's label.
    /// </summary>
    public abstract class BulletGraphLabelStyle : BaseStyle
    {
        /// <summary>
        /// Starts out black with a NaN font size. NaN is also the reset value, so it serves as the
        /// default.
        /// </summary>
        internal BulletGraphLabelStyle()
        {
            Color = Color.Black;
            FontSize = double.NaN;

        }

        /// <summary>
        /// Copies the colour, font and font size onto a collection of labels, a single label or a
        /// caption. Any other type is ignored without error.
        /// </summary>
        internal void CopyStyle(object label)
        {
            var labels = label as CynoLioLabels;
            if (labels != null)
            {
                labels.Color = Color;
                labels.Font = Font;
                labels.FontSize = FontSize;
                return;
            }
            var single = label as CynoLioSingleLabel;
            if (single != null)
            {
                single.Color = Color;
                single.Font = Font;
                single.FontSize = FontSize;
                return;
            }
            var caption = label as CynoLioCaption;
            if (caption != null)
            {
                caption.Color = Color;
                caption.Font = Font;
                caption.FontSize = FontSize;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the color of the <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("Style.Color", "Gets or sets the color of the C1BulletGraph element.")]
        public Color Color
        {
            get { return (Color)GetProperty("Color"); }
            set
            {
                SetProperty(value, "Color");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            return !IsDefaultProperty("Color"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetColor()
        {
            ResetProperty("Color", Color.Black);
        }

        /// <summary>
        /// Gets or sets text font of <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("Style.Font", "Gets or sets text font of element.")]
        public Font Font
        {
            get { return (Font)GetProperty("Font"); }
            set
            {
                SetProperty(value, "Font");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeFont()
        {
            return !IsDefaultProperty("Font"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetFont()
        {
            // The default font is null; the copy passes it on unchanged.
            ResetProperty("Font", null);
        }
        /// <summary>
        /// Gets or sets the font size of the <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("BulletGraphLabelStyle.FontSize", "Gets or sets the font size of the C1BulletGraph element.")]
        public double FontSize
        {
            get { return (double)GetProperty("FontSize"); }
            set
            {
                SetProperty(value, "FontSize");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeFontSize()
        {
            return !IsDefaultProperty("FontSize"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetFontSize()
        {
            ResetProperty("FontSize", double.NaN);
        }
    }

    /// <summary>
    /// Represents the container that contains style of C1BulletGraph's label.
    /// </summary>
    public class BulletGraphLabelStyles : BaseStyle
    {
        /// <summary>
        /// Creates the three label styles. Their setters are private, so these instances stay fixed
        /// for the life of the container.
        /// </summary>
        internal BulletGraphLabelStyles()
        {
            Caption = new BulletGraphCaptionStyle();
            Scale = new BulletGraphScaleLabelStyle();
            Value = new BulletGraphValueLabelStyle();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general 
        /// appearance of the caption element on the screen.
        /// </summary>
        [C1Description("BulletGraphLabelStyles.Caption", " Gets style containing display attributes that determine the general appearance of the caption element on the screen.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public BulletGraphCaptionStyle Caption
        {
            get { return (BulletGraphCaptionStyle)GetProperty("Caption"); }
            private set { SetProperty(value, "Caption"); }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        internal bool ShouldSerializeCaption()
        {
            // Serialized only when the nested style differs from its defaults.
            return !Caption.IsDefault; // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        internal void ResetCaption()
        {
            Caption.Reset();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general 
        /// appearance of the scale label element on the screen.
        /// </summary>
        [C1Description("BulletGraphLabelStyles.Scale", "Gets style containing display attributes that determine the general appearance of the scale label element on the screen.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public BulletGraphScaleLabelStyle Scale
        {
            get { return (BulletGraphScaleLabelStyle)GetProperty("Scale"); }
            private set { SetProperty(value, "Scale"); }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        internal bool ShouldSerializeScale()
        {
            return !Scale.IsDefault; // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        internal void ResetScale()
        {
            Scale.Reset();
        }

        /// <summary>
        /// Gets style containing display attributes that determine the general 
        /// appearance of the value label element on the screen.
        /// </summary>
        [C1Description("BulletGraphLabelStyles.Value", "Gets style containing display attributes that determine the general appearance of the value label element on the screen.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public BulletGraphValueLabelStyle Value
        {
            get { return (BulletGraphValueLabelStyle)GetProperty("Value"); }
            private set { SetProperty(value, "Value"); }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        internal bool ShouldSerializeValue()
        {
            return !Value.IsDefault; // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        internal void ResetValue()
        {
            Value.Reset();
        }
    }

    /// <summary>
    /// Represents the style for caption label.
    /// </summary>
    public class BulletGraphCaptionStyle : BulletGraphLabelStyle
    {
        /// <summary>
        /// Creates an instance of BulletGraphCaptionStyle
        /// </summary>
        public BulletGraphCaptionStyle()
            : base()
        {
        }
    }

    /// <summary>
    /// Represents the style for scale label.
    /// </summary>
    public class BulletGraphScaleLabelStyle : BulletGraphLabelStyle
    {
        /// <summary>
        /// Creates an instance of scale label style.
        /// </summary>
        public BulletGraphScaleLabelStyle()
            : base()
        {
        }
    }

    /// <summary>
    /// Represents the style for value element.
    /// </summary>
    public class BulletGraphValueLabelStyle : BulletGraphLabelStyle
    {
        /// <summary>
        /// Creates an instance of value element style.
        /// </summary>
        public BulletGraphValueLabelStyle()
            : base()
        {
        }
    }

    /// <summary>
    /// Represents the style for C1BulletGraph's marks.
    /// </summary>
    public abstract class BulletGraphMarkStyle : BaseStyle
    {
        /// <summary>
        /// The defaults here must match the values used by the matching Reset methods.
        /// </summary>
        internal BulletGraphMarkStyle()
        {
            Color =  Color.Black;
            Thickness = 1;
            Width = 6;
        }
        /// <summary>
        /// Width becomes the mark's length and Thickness becomes the mark's width. Types other than
        /// a single mark or a collection of marks are ignored.
        /// </summary>
        internal void CopyStyle(object range)
        {
            var single = range as CynoLioSingleMark;
            if (single != null)
            {
                single.Filling.Color = Color;
                single.Length = Width;
                single.Width = Thickness;
                return;
            }
            var mark = range as CynoLioMarks;
            if (mark != null)
            {
                mark.Filling.Color = Color;
                mark.Length = Width;
                mark.Width = Thickness;
                return;
            }
        }

        /// <summary>
        /// Gets or sets the color of the <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("Style.Color", "Gets or sets the color of the C1BulletGraph element.")]
        public Color Color
        {
            get { return (Color)GetProperty("Color"); }
            set
            {
                SetProperty(value, "Color");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            return !IsDefaultProperty("Color"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetColor()
        {
            ResetProperty("Color", Color.Black);
        }

        /// <summary>
        /// Gets or sets the thickness of the <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("Style.Thickness", "Gets or sets the thickness of the C1BulletGraph element.")]
        public double Thickness
        {
            get { return (double)GetProperty("Thickness"); }
            set
            {
                SetProperty(value, "Thickness");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeThickness()
        {
            return !IsDefaultProperty("Thickness"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetThickness()
        {
            // The reset default must match the value set in the constructor.
            ResetProperty("Thickness", 1d);
        }

        /// <summary>
        /// Gets or sets the width of the <see cref="C1BulletGraph"/> element.
        /// </summary>
        [C1Description("Style.Width", "Gets or sets the width of the C1BulletGraph element.")]
        public double Width
        {
            get { return (double)GetProperty("Width"); }
            set
            {
                SetProperty(value, "Width");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property should be serialized.
        /// </summary>
        protected bool ShouldSerializeWidth()
        {
            return !IsDefaultProperty("Width"); // if it returns false - the value would be filtered out, and not serialized
        }

        /// <summary>
        /// Internal method. Resets specified property.
        /// </summary>
        protected void ResetWidth()
        {
            ResetProperty("Width", 6d);
        }
    }
}
