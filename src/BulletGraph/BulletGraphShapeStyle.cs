using System;
using C1.Win.CynoLio.Localization;
using System.ComponentModel;
using System.Drawing;
using C1.Win.CynoLio;

namespace C1.Win.CynoLio.BulletGraph
{
    /// <summary>
	/// Stores properties corresponding to the style of C1BulletGraph block element.
	/// </summary>
    public abstract class BulletGraphShapeStyle : BaseStyle
    {
        /// <summary>
        /// Starting values are black, width 40 and a new border; ResetColor and ResetWidth fall
        /// back to these same values.
        /// </summary>
        internal BulletGraphShapeStyle()
        {
            Color = Color.Black;
            Width = 40;
            Border = new BulletGraphBorder();
        }

        /// <summary>
		/// Copies all settings from another object.
		/// </summary>
		/// <param name="prototype">The object to copy properties from.</param>
		public override void Copy(BaseStyle prototype)
        {
            // A prototype of any other style type is silently ignored, and this object is left
            // unchanged.
            BulletGraphShapeStyle r = prototype as BulletGraphShapeStyle;
            if (r != null)
            {
                // Updates are batched so that copying border, colour and width raises a single
                // change rather than three.
                BeginUpdate();

                this.Border.Copy(r.Border);
                this.Color = r.Color;
                this.Width = r.Width;

                EndUpdate();
            }
        }

        /// <summary>
        /// The theme overrides only values the user has left equal to the default style. A setting
        /// the user changed by hand is kept when a theme is loaded.
        /// </summary>
        internal override void ApplyThemeValues(ThemeApplier theme)
        {
            if (theme != null)
            {
                // With no default style of this type, nothing is loaded from the theme.
                BulletGraphShapeStyle s = DefaultStyle as BulletGraphShapeStyle;
                if (s != null)
                {
                    if (object.Equals(Color, s.Color))
                    {
                        // Theme keys are built under Root, for example Root + "\Color". A key the
                        // theme lacks keeps the current value.
                        Color = theme.GetColor(Root + @"\Color", Color);
                    }
                    if (object.Equals(Border.Color, s.Border.Color))
                    {
                        Border.Color = theme.GetColor(Root + @"\Border\Color", Border.Color);
                    }
                    if (object.Equals(Border.Thickness, s.Border.Thickness))
                    {
                        Border.Thickness = theme.GetDouble(Root + @"\Border\Thickness", Border.Thickness);
                    }
                    if (object.Equals(Border.LineStyle, s.Border.LineStyle))
                    {
                        // An enum name that is missing or cannot be parsed keeps the current line
                        // style.
                        Border.LineStyle = theme.GetEnumValue<CynoLioBorderStyle>(Root + @"\Border\LineStyle", Border.LineStyle);
                    }
                    if (object.Equals(Width, s.Width))
                    { 
                        Width = theme.GetDouble(Root + @"\Width", Width);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts either a gauge range or a single mark; any other object is ignored.
        /// </summary>
        internal void ApplyTo(object range)
        {
            CynoLioRange r = range as CynoLioRange;
            if (r != null)
            {
                r.Filling.Color = this.Color;
                r.Border.LineStyle = Border.LineStyle;
                r.Border.Thickness = Border.Thickness;
                r.Border.Color = Border.Color;
                r.Width = Width;
                return;
            }

            CynoLioSingleMark m = range as CynoLioSingleMark;
            if (m != null)
            {
                m.Filling.Color = this.Color;
                m.Border.LineStyle = Border.LineStyle;
                m.Border.Thickness = Border.Thickness;
                m.Border.Color = Border.Color;
                m.Width = Width;
                // Marks use Width for both width and length, so they come out as squares sized by
                // the style width.
                m.Length = Width;
                return;
            }

        }


        /// <summary>
        /// Gets or sets the value that encapsulates properties of a pen used to draw borders of C1BulletGraph element.
        /// </summary>
        [C1Description("BulletGraphStyle.Border", "Gets or sets the value that encapsulates properties of a pen used to draw borders of C1BulletGraph element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public  BulletGraphBorder Border
        {
            get
            {
                return (BulletGraphBorder)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }
        /// <summary>
        /// Determines whether to serialize <see cref="Border"/> property.
        /// </summary>
        /// <returns>true if <see cref="Border"/> property should be serialized; otherwise, false.</returns>

        protected  bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }
        /// <summary>
        /// Resets <see cref="Border"/> property to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            ResetProperty("Border", null);
        }
        /// <summary>
        /// Gets or sets the color of the C1BulletGraph element.
        /// </summary>
        [C1Description("Style.Color", "Gets or sets the color of the C1BulletGraph element.")]
        public Color Color
        {
            get
            {
                return (Color)GetProperty("Color");
            }
            set
            {
                SetProperty(value, "Color");
            }
        }
        /// <summary>
        /// Determines whether to serialize <see cref="Color"/> property.
        /// </summary>
        /// <returns>true if <see cref="Color"/> property should be serialized; otherwise, false.</returns>

        protected bool ShouldSerializeColor()
        {
            return !IsDefaultProperty("Color");
        }
        /// <summary>
        /// Resets <see cref="Color"/> property to its default value.
        /// </summary>
        protected void ResetColor()
        {
            // Must match the black set in the constructor, or a reset value would count as
            // non-default.
            ResetProperty("Color", System.Drawing.Color.Black);
        }
        /// <summary>
        /// Gets or sets the width of the C1BulletGraph element.
        /// </summary>
        [C1Description("Style.Width", "Gets or sets the width of the C1BulletGraph element.")]
        public double Width
        {
            get
            {
                return (double)GetProperty("Width");
            }
            set
            {
                SetProperty(value, "Width");
            }
        }
        /// <summary>
        /// Determines whether to serialize <see cref="Width"/> property.
        /// </summary>
        /// <returns>true if <see cref="Width"/> property should be serialized; otherwise, false.</returns>

        protected bool ShouldSerializeWidth()
        {
            return !IsDefaultProperty("Width");
        }
        /// <summary>
        /// Resets <see cref="Width"/> property to its default value.
        /// </summary>
        protected void ResetWidth()
        {
            // Must match the width of 40 set in the constructor.
            ResetProperty("Width", 40d);
        }
    }
}
