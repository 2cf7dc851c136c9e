/*
 * Holds the text, alignment, position and maximum size of a bullet graph caption, and raises
 * PropertyChanged whenever one of them actually changes. The internal constructor records defaults
 * for text, alignment and position, and Reset applies them. Width and height default to NaN,
 * meaning automatic size. Each property has a ShouldSerializeX and ResetX pair compared against
 * those defaults, following the pattern PropertyDescriptor recognises. ShouldSerialize is true
 * when any of the five differs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Defines bullet graph caption.
    /// </summary>
    public sealed class BulletGraphCaption : INotifyPropertyChanged
    {
        /// <summary>
        /// Each property keeps its current value and the default fixed at construction; the
        /// defaults never change afterwards.
        /// </summary>
        private string _txt, _textDef;
        private StringAlignment _align, _alignDef;
        private BulletGraphCaptionPosition _position, _positionDef;
        /// <summary>
        /// NaN means the caption size is calculated automatically.
        /// </summary>
        private double _width = double.NaN;
        private double _height = double.NaN;

        internal BulletGraphCaption(string text, StringAlignment alignment, BulletGraphCaptionPosition position)
        {
            _textDef = text;
            _alignDef = alignment;
            _positionDef = position;

            // Reset goes through the setters, but no handler can be attached yet, so no event
            // reaches anyone.
            Reset();
        }

        /// <summary>
        /// Occurs when a property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Names are passed as string literals that must match the property names.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
           PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets or sets the caption text.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BulletGraphCaption.Text", "The caption text.")]
        public string Text
        {
            get { return _txt; }
            set
            {
                // Strings compare by value, so assigning equal text raises no event.
                if (_txt != value)
                {
                    _txt = value;
                    OnPropertyChanged("Text");
                }
            }
        }
        internal bool ShouldSerializeText()
        {
            // Text is serialized only when it differs from the default given at construction.
            return !_textDef.Equals(Text);
        }
        internal void ResetText()
        {
            Text = _textDef;
        }
        /// <summary>
        /// Specifies alignment of a text string relative to its layout rectangle.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BulletGraphCaption.Alignment", "Specifies the alignment of a text string relative to its layout rectangle.")]
        public StringAlignment Alignment
        {
            get { return _align; }
            set
            {
                if (_align != value)
                {
                    _align = value;
                    OnPropertyChanged("Alignment");
                }
            }
        }
        internal bool ShouldSerializeAlignment()
        {
            return !_alignDef.Equals(Alignment);
        }
        internal void ResetAlignment()
        {
            Alignment = _alignDef;
        }
        /// <summary>
        /// Gets or sets caption position. 
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BulletGraphCaption.Position", "Determines the position of the caption relative to the graph.")]
        public BulletGraphCaptionPosition Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    OnPropertyChanged("Position");
                }
            }
        }
        internal bool ShouldSerializePosition()
        {
            return !_positionDef.Equals(Position);
        }
        internal void ResetPosition()
        {
            Position = _positionDef;
        }
        /// <summary>
        /// The maximum width of a caption. If set to Double.NaN the size is calculated automatically.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BulletGraphCaption.Width", "Specifies the width of the caption.")]
        public double Width
        {
            get { return _width; }
            set
            {
                // double.Equals treats NaN as equal to NaN, unlike ==, so assigning NaN to a NaN
                // width raises no event.
                if (!_width.Equals(value))
                {
                    _width = value;
                    OnPropertyChanged("Width");
                }
            }
        }
        internal bool ShouldSerializeWidth()
        {
            // NaN.Equals(NaN) is true, so only a numeric width such as 120 is serialized.
            return !_width.Equals(double.NaN);
        }
        internal void ResetWidth()
        {
            Width = double.NaN;
        }
        /// <summary>
        /// The maximum height of a caption. If set to Double.NaN the size is calculated automatically.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BulletGraphCaption.Height", "Specifies the height of the caption.")]
        public double Height
        {
            get { return _height; }
            set
            {
                if (!_height.Equals(value))
                {
                    _height = value;
                    OnPropertyChanged("Height");
                }
            }
        }
        internal bool ShouldSerializeHeight()
        {
            return !_height.Equals(double.NaN);
        }
        internal void ResetHeight()
        {
            Height = double.NaN;
        }
        /// <summary>
        /// Each reset raises a change only for a property that actually differs from its default.
        /// </summary>
        internal void Reset()
        {
            ResetText();
            ResetAlignment();
            ResetPosition();
            ResetWidth();
            ResetHeight();
        }
        internal bool ShouldSerialize()
        {
            // Stops at the first property that differs from its default.
            return ShouldSerializeText() || ShouldSerializeAlignment() || ShouldSerializePosition() || ShouldSerializeWidth() || ShouldSerializeHeight();
        }

    }
}
