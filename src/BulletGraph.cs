/*
 * Builds and draws a bullet graph out of a linear gauge held in a GaugeContainer: the constructor
 * creates the theme provider and an empty caption, InitDecorators adds the ranges, marks, pointer,
 * labels and caption to one gauge, and UpdateStyles copies the theme's colours and sizes onto
 * them. Public properties pass values to that gauge or its decorators. Changes to Minimum, Maximum
 * or From recheck whether the scale pointer and the value range are shown. UpdateCaption places
 * the caption. It either lays it over the main gauge or gives it a second gauge with its own
 * viewport beside the first. Drawing and GetImage both go through the container's Paint.
 * StyleComparer adds field-by-field equality tests for fillings and borders.
 */
using C1.Win.CynoLio.BulletGraph;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Subscribes to the caption's and the theme provider's PropertyChanged in its constructor.
    /// Dispose unsubscribes and disposes the theme provider, so call it when the renderer is no
    /// longer used.
    /// </summary>
    internal class BulletGraphRenderer : IDisposable
    {
        #region Fields
        // our Gauge
        private GaugeContainer _container;

        // decorators:
        // bullet
        private C1LinearGauge _bullet;
        /// <summary>
        /// A second gauge whose own pointer is hidden. It is in the container only while the
        /// caption sits in its own viewport band, and in that state it carries the caption as a
        /// face shape.
        /// </summary>
        private C1LinearGauge _bullet2;
        private BulletGraphRange _barRange;
        /// <summary>
        /// The value range runs from 0 to pointer index 1. UpdateBackgroundVisible shows either
        /// this range or the two line marks, never both.
        /// </summary>
        private BulletGraphRange _valueRange;
        private CynoLioSingleMark _targetMark;
        private CynoLioSingleMark _valueMark;
        /// <summary>
        /// Two marks at pointer index 1 with shape angles of 45 and -45. They are shown in place of
        /// the value range when the scale does not start at zero.
        /// </summary>
        private CynoLioSingleMark _lineMark;
        private CynoLioSingleMark _lineMark2;
        private CynoLioSingleLabel _valueLabel;
        private CynoLioCaption _captionLabel;

        /// <summary>
        /// Supplies CurrentTheme. Its PropertyChanged event reruns UpdateStyles through
        /// OnStyleChanged.
        /// </summary>
        private BulletGraphThemeProvider _styleManager;

        /// <summary>
        /// Starts false, matching the value mark and value label, which are both created hidden.
        /// </summary>
        private bool _showValue;

        /// <summary>
        /// SetRotateAngle adds these three constants to the theme's GraphOffset plus a per-position
        /// offset. The first gives the Location of every range, mark, the pointer and the value
        /// label; the second gives Scale.Marks; the third gives Scale.Labels.
        /// </summary>
        private const double SCALE_MARK_ANGLE = 45;
        private const double SCALE_LABEL_POSITION = 81;
        private const double VALUE_LABEL_POSITION = 98;

        /// <summary>
        /// Starting bounds for the good range (80) and the bad range (25), and the starting target
        /// value (75), all on the default 0 to 100 scale.
        /// </summary>
        private const double currentGoodFrom = 80d;

        private const double currentBadTo = 25d;

        private const double currentTargetValue = 75d;

        /// <summary>
        /// Holds the scale pointer, which marks From, plus the scale marks and the scale labels,
        /// all added to the main gauge's decorators.
        /// </summary>
        private BulletGraphScale _bulletScale;

        private BulletGraphRange _goodRange2;

        private BulletGraphRange _badRange2;

        /// <summary>
        /// UpdateCaption reruns through OnNotifyPropertyChanged whenever this caption raises
        /// PropertyChanged.
        /// </summary>
        private BulletGraphCaption _caption;
        #endregion

        #region Ctor
        /// <summary>
        /// The order matters. The theme provider must exist before InitDecorators reads
        /// CurrentTheme. Caption must be set before InitDecorators, because its final UpdateStyles
        /// call reaches UpdateCaption and reads Caption.Text. AddEvents runs last because it
        /// subscribes to _caption. The direct cast throws InvalidCastException if GaugeHost is not
        /// a Control.
        /// </summary>
        public BulletGraphRenderer(GaugeContainer container)
        {
            _container = container;
            _styleManager = new BulletGraphThemeProvider((Control)_container.GaugeHost);
            // Empty text makes UpdateCaption take its hidden-caption branch until a caption is
            // set.
            Caption = new BulletGraphCaption("", StringAlignment.Near, BulletGraphCaptionPosition.Top);
            InitDecorators();
            AddEvents();
        }
        #endregion

        #region Properties
        /// <summary>
        /// A direct cast, so it throws if the provider holds a theme of another type.
        /// </summary>
        public BulletGraphTheme CurrentTheme
        {
            get
            {
                return (BulletGraphTheme)_styleManager.CurrentTheme;
            }
        }

        public BulletGraphThemeProvider StyleManager
        {
            get
            {
                return _styleManager;
            }
        }

        /// <summary>
        /// Reads and writes the host control's own Font.
        /// </summary>
        public Font Font
        {
            get
            {
                return _styleManager.Control.Font;
            }
            set
            {
                _styleManager.Control.Font = value;
            }
        }

        public bool IsReversed
        {
            get
            {
                return _bullet.IsReversed;
            }
            set
            {
                _bullet.IsReversed = value;
            }
        }

        /// <summary>
        /// Caption placement depends on orientation, so a real change reruns UpdateCaption to
        /// rebuild the viewports and angles.
        /// </summary>
        public CynoLioOrientation Orientation
        {
            get
            {
                return _bullet.Orientation;
            }

            set
            {
                if (_bullet.Orientation != value)
                {
                    _bullet.Orientation = value;
                    UpdateCaption();
                }
            }
        }

        /// <summary>
        /// After the bound changes, the scale pointer's visibility and the choice between the value
        /// range and the line marks are both rechecked.
        /// </summary>
        public double Minimum
        {
            get
            {
                return _bullet.Minimum;
            }
            set
            {
                if (_bullet.Minimum != value)
                {
                    _bullet.Minimum = value;
                    UpdateStateRanges();
                    UpdateBackgroundVisible();
                }
            }
        }

        public double Maximum
        {
            get
            {
                return _bullet.Maximum;
            }
            set
            {
                if (_bullet.Maximum != value)
                {
                    _bullet.Maximum = value;
                    UpdateStateRanges();
                    UpdateBackgroundVisible();
                }
            }
        }

        public BulletGraphScale Scale
        {
            get
            {
                return _bulletScale;
            }
            private set
            {
                _bulletScale = value;
            }
        }

        /// <summary>
        /// Created once in InitDecorators. The setter is private so the object stays the one whose
        /// Range was added to the gauge's decorators; swapping it would leave the drawn range
        /// behind.
        /// </summary>
        public BulletGraphRange GoodRange
        {
            get
            {
                return _goodRange2;
            }
            private set
            {
                _goodRange2 = value;
            }
        }

        public BulletGraphRange BadRange
        {
            get
            {
                return _badRange2;
            }
            private set
            {
                _badRange2 = value;
            }
        }

        /// <summary>
        /// Stored directly on the target mark, with no check against Minimum or Maximum.
        /// </summary>
        public double TargetValue
        {
            get
            {
                return _targetMark.Value;
            }
            set
            {
                _targetMark.Value = value;
            }
        }

        public double Value
        {
            get
            {
                return _bullet.Value;
            }
            set
            {
                _bullet.Value = value;
            }
        }

        /// <summary>
        /// Stored both as the value range's start and as the scale pointer's value. The pointer is
        /// then hidden unless From lies strictly between Minimum and Maximum.
        /// </summary>
        public double From
        {
            get
            {
                return _valueRange.From;
            }
            set
            {
                if (_valueRange.From != value)
                {
                    _valueRange.From = value;
                    _bulletScale.Pointer.Value = value;
                    UpdateStateRanges();
                    UpdateBackgroundVisible();
                }
            }
        }

        /// <summary>
        /// Shows or hides the value mark and the value label together.
        /// </summary>
        public bool ShowValue
        {
            get
            {
                return _showValue;
            }
            set
            {
                if (_showValue != value)
                {
                    _showValue = value;
                    _valueMark.Visible = value;
                    _valueLabel.Visible = value;
                }
            }
        }

        public BulletGraphCaption Caption
        {
            get
            {
                return _caption;
            }
            private set
            {
                _caption = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws into a new bitmap with inverted set to true and disposes the Graphics; the caller
        /// owns the returned image. Graphics.FromImage throws for indexed pixel formats, so format
        /// must be a non-indexed one.
        /// </summary>
        public Image GetImage(int width, int height, PixelFormat format, Image bcImage = null, ImageLayout imglayout = ImageLayout.None)
        {
            Bitmap img = new Bitmap(width, height, format);
            Graphics g = Graphics.FromImage(img);

            Draw(g, width, height, true, bcImage, imglayout);

            g.Dispose();

            return img;
        }

        /// <summary>
        /// Draws at origin 0,0 of g.
        /// </summary>
        public void Draw(Graphics g, int width, int height, bool inverted = false, Image bcImage = null, ImageLayout imglayout = ImageLayout.None)
        {
            Draw(g, 0, 0, width, height, inverted, bcImage, imglayout);
        }

        public void Draw(Graphics g, int x, int y, int width, int height, bool inverted = false, Image bcImage = null, ImageLayout imglayout = ImageLayout.None)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            // The WinForms ImageLayout is converted to CynoLioImageLayout by its numeric value.
            _container.Paint(g, x, y, width, height, inverted, bcImage, (CynoLioImageLayout)imglayout);
        }
        /// <summary>
        /// Passes the theme to the provider. If the provider then raises PropertyChanged,
        /// OnStyleChanged reruns UpdateStyles.
        /// </summary>
        public void ApplyTheme(object theme)
        {
            _styleManager.ApplyTheme(theme);
        }
        /// <summary>
        /// The BeginUpdate and EndUpdate pair batches every decorator change into one update.
        /// UpdateCaption runs first, so the caption's host gauge and its locations are set before
        /// the theme's label style is copied onto it.
        /// </summary>
        public void UpdateStyles()
        {
            _container.BeginUpdate();

            UpdateCaption();

            BulletGraphTheme theme = CurrentTheme;

            _ = theme.Common;
            var ranges = theme.Ranges;
            ranges.Bar.ApplyTo(_barRange.Range);
            ranges.Good.ApplyTo(GoodRange.Range);
            ranges.Bad.ApplyTo(BadRange.Range);
            ranges.Value.ApplyTo(_valueRange.Range);

            var marks = theme.Marks;
            marks.Target.CopyStyle(_targetMark);
            marks.Scale.CopyStyle(_bulletScale.Marks);
            marks.Value.ApplyTo(_valueMark);
            // The line marks take the target's shape style and are then recoloured. That recolour
            // and the pointer fill give them the value range's colour, so they stand in for the
            // hidden value range. The pointer's width comes from the scale mark thickness and its
            // length from the bar width.
            marks.Target.CopyStyle(_lineMark);
            marks.Target.CopyStyle(_lineMark2);
            _lineMark2.Filling.Color = ranges.Value.Color;
            _lineMark.Filling.Color = ranges.Value.Color;
            _bulletScale.Pointer.Filling.Color = ranges.Value.Color;
            _bulletScale.Pointer.Width = marks.Scale.Thickness;
            _bulletScale.Pointer.Length = ranges.Bar.Width;

            var labels = theme.Labels;
            labels.Caption.CopyStyle(_captionLabel);
            labels.Scale.CopyStyle(_bulletScale.Labels);
            labels.Value.CopyStyle(_valueLabel);

            _container.EndUpdate();
        }
        /// <summary>
        /// When the caption sits at either end of the bar's axis, it gets its own band on the
        /// second gauge: Left or Right for a horizontal bar, Top or Bottom for a vertical one. When
        /// it sits beside the bar, it stays on the main gauge's face: Top or Bottom for horizontal,
        /// Left or Right (as vertical text) for vertical. Any other position value changes nothing.
        /// </summary>
        public void UpdateCaption()
        {
            _container.BeginUpdate();

            if (!string.IsNullOrEmpty(Caption.Text))
            {
                _captionLabel.Visible = true;
                _captionLabel.Text = Caption.Text;
                _captionLabel.Alignment = Caption.Alignment;

                switch (Caption.Position)
                {
                    case BulletGraphCaptionPosition.Left:
                        if (Orientation == CynoLioOrientation.Horizontal)
                        {
                            SetCaptionToDefaultPos();
                            DrawInViewportLeftPosition();
                        }
                        else
                        {
                            SetCaptionToOutOfDefaultPos();
                            DrawInLeftPosition();
                        }
                        break;
                    case BulletGraphCaptionPosition.Right:
                        if (Orientation == CynoLioOrientation.Horizontal)
                        {
                            SetCaptionToDefaultPos();
                            DrawInViewportRightPosition();
                        }
                        else
                        {
                            SetCaptionToOutOfDefaultPos();
                            DrawInRightPosition();
                        }
                        break;
                    case BulletGraphCaptionPosition.Top:
                        if (Orientation == CynoLioOrientation.Horizontal)
                        {
                            SetCaptionToOutOfDefaultPos();
                            DrawInTopPosition();
                        }
                        else
                        {
                            SetCaptionToDefaultPos();
                            DrawInViewportTpoPosition();
                        }
                        break;
                    case BulletGraphCaptionPosition.Bottom:
                        if (Orientation == CynoLioOrientation.Horizontal)
                        {
                            SetCaptionToOutOfDefaultPos();
                            DrawInBottomPosition();
                        }
                        else
                        {
                            SetCaptionToDefaultPos();
                            DrawInViewportBottomPosition();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With no text, the caption goes back onto the main gauge, the second gauge is
                // removed and the viewport resets. The locations return to the theme's GraphOffset
                // with no extra angle.
                _captionLabel.Visible = false;
                SetCaptionToOutOfDefaultPos();
                SetRotateAngle(0);
            }

            _container.EndUpdate();
        }
        
        #endregion

        #region EventHandlers
        private void OnNotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCaption();
        }

        private void OnStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateStyles();
        }
        #endregion

        #region Event functions
        /// <summary>
        /// The pointer shows only strictly inside Minimum to Maximum. For example, with Minimum 0,
        /// Maximum 100 and From 0 it is hidden, while From 10 shows it.
        /// </summary>
        private void UpdateStateRanges()
        {
            double value = _bulletScale.Pointer.Value;
            _bulletScale.Pointer.Visible = Minimum < value && Maximum > value && value != double.NaN;
        }

        /// <summary>
        /// The value range is shown only when Minimum is 0, or when From is 0 and zero lies
        /// strictly inside the scale. For example, Minimum -50, Maximum 50 and From 0 show the
        /// range; Minimum 10 hides it and shows the two line marks instead.
        /// </summary>
        private void UpdateBackgroundVisible()
        {
            if (Minimum != 0 && (From != 0 || Minimum >= 0 || Maximum <= 0))
            {
                _valueRange.Range.Visible = false;
                _lineMark2.Visible = true;
                _lineMark.Visible = true;
            }
            else
            {
                _valueRange.Range.Visible = true;
                _lineMark2.Visible = false;
                _lineMark.Visible = false;
            }
        }

        /// <summary>
        /// Runs once from the constructor. RemoveEvents checks each source for null before
        /// unsubscribing.
        /// </summary>
        private void AddEvents()
        {
            _caption.PropertyChanged += OnNotifyPropertyChanged;
            _styleManager.PropertyChanged += OnStyleChanged;
        }

        private void RemoveEvents()
        {
            if (_caption != null)
            {
                _caption.PropertyChanged -= OnNotifyPropertyChanged;
            }

            if (_styleManager != null)
            {
                _styleManager.PropertyChanged -= OnStyleChanged;
            }
        }
        #endregion

        #region Decorator
        /// <summary>
        /// Only the main gauge joins the container here; the second gauge is added later by
        /// SetCaptionToDefaultPos when a caption needs its own band.
        /// </summary>
        private void InitDecorators()
        {
            BulletGraphTheme theme = CurrentTheme;

            var ranges = theme.Ranges;
            var marks = theme.Marks;

            _bullet = new C1LinearGauge();
            _bullet2 = new C1LinearGauge();
            _bullet2.Pointer.Visible = false;
            _container.Gauges.Add(_bullet);

            // background   
            CynoLioRange bgRange = new CynoLioRange() { Name = "Background" };
            // The background range is given NaN for both bounds.
            _barRange = new BulletGraphRange(bgRange, double.NaN, double.NaN);

            // good
            bgRange = new CynoLioRange() { Name = "Good" };
            GoodRange = new BulletGraphRange(bgRange, double.NaN, currentGoodFrom);

            // bad
            bgRange = new CynoLioRange() { Name = "Bad" };
            BadRange = new BulletGraphRange(bgRange, double.NaN, currentBadTo);

            // value
            bgRange = new CynoLioRange() { Name = "Value", From = 0, ToPointerIndex = 1 };
            // The range starts at 0 and ends at pointer index 1.
            _valueRange = new BulletGraphRange(bgRange, 0, double.NaN);

            // line marks
            _lineMark = new CynoLioSingleMark()
            {
                Border = { LineStyle = CynoLioBorderStyle.None },
                PointerIndex = 1,
                ShapeAngle = 45,
                Visible = false
            };
            // Mirrors _lineMark with the opposite shape angle.
            _lineMark2 = new CynoLioSingleMark()
            {
                Border = { LineStyle = CynoLioBorderStyle.None },
                PointerIndex = 1,
                ShapeAngle = -45,
                Visible = false
            };

            // target
            _targetMark = new CynoLioSingleMark()
            {
                Border = { LineStyle = CynoLioBorderStyle.None },
                Name = "Terget",
                Value = currentTargetValue
            };

            // value mark
            _valueMark = new CynoLioSingleMark()
            {
                PointerIndex = 1,
                Shape = CynoLioMarkShape.Round,
                Visible = false
            };

            //value label
            _valueLabel = new CynoLioSingleLabel()
            {
                PointerIndex = 1,
                AlignmentOffset = 2,
                Visible = false,
            };

            // From reads _valueRange, so the value range must be built before this line; the
            // pointer starts at 0.
            Scale = new BulletGraphScale();
            Scale.Pointer.Value = From;

            // Add decorators
            _bullet.Decorators.AddRange(new CynoLioDecorator[]{
                _barRange.Range,
                GoodRange.Range,
                BadRange.Range,
                _valueRange.Range,
                _lineMark,
                _lineMark2,
                Scale.Pointer,
                _targetMark,
                _valueMark,
                _valueLabel,
                Scale.Marks,
                Scale.Labels,

            });

            // The caption begins hidden on the main gauge's face shapes.
            _captionLabel = new CynoLioCaption()
            {
                Text = "",
                Visible = false
            };
            _bullet.FaceShapes.AddRange(new CynoLioBaseShape[] {
                _captionLabel
            });

            // These values are set directly on the gauge, not through the Minimum and Maximum
            // properties, so UpdateStateRanges and UpdateBackgroundVisible do not run here.
            _bullet.Minimum = 0;
            _bullet.Maximum = 100;
            _bullet.Pointer.Visible = false;
            _bullet.Value = 0;
            _bullet.Name = "Bullet";

            // Applies the theme. Through UpdateCaption, with the empty caption, this also sets
            // every decorator Location through SetRotateAngle(0).
            UpdateStyles();
        }

        

        #endregion

        #region Captions
        /// <summary>
        /// BulletsBarWidthInPercent treats a viewport side of 0 as the full image side, so zeroing
        /// all four values makes the main gauge use the whole image.
        /// </summary>
        private void DrawInDefaultPosition()
        {
            _bullet.Viewport.X = 0;
            _bullet.Viewport.Y = 0;
            _bullet.Viewport.Width = 0;
            _bullet.Viewport.Height = 0;
        }

        /// <summary>
        /// Resets the caption to centred, horizontal and unrotated before a band layout sizes it.
        /// </summary>
        private void InitCaption()
        {
            _captionLabel.CenterPointY = 0.5;
            _captionLabel.CenterPointX = 0.5;
            _captionLabel.DirectionVertical = false;
            _captionLabel.RotateAngle = 0;
        }

        /// <summary>
        /// SetCaptionRotation may centre the caption or align it. Setting CenterPointX afterwards
        /// overrides that and pins the caption to the left edge.
        /// </summary>
        private void DrawInLeftPosition()
        {
            SetCaptionRotation(CynoLioOrientation.Vertical);
            _captionLabel.CenterPointX = 0;
            SetRotateAngle(0);
        }

        /// <summary>
        /// The -20 offset moves every decorator location 20 below the Left case. For example, with
        /// GraphOffset 0 the marks move from 45 to 25.
        /// </summary>
        private void DrawInRightPosition()
        {
            SetCaptionRotation(CynoLioOrientation.Vertical);
            _captionLabel.CenterPointX = 1;
            SetRotateAngle(-20);
        }

        /// <summary>
        /// Horizontal caption pinned to the top edge, with no extra angle.
        /// </summary>
        private void DrawInTopPosition()
        {
            SetCaptionRotation(CynoLioOrientation.Horizontal);
            _captionLabel.CenterPointY = 0;
            SetRotateAngle(0);
        }

        /// <summary>
        /// Horizontal caption pinned to the bottom edge, with the same -20 shift as the Right case.
        /// </summary>
        private void DrawInBottomPosition()
        {
            SetCaptionRotation(CynoLioOrientation.Horizontal);
            _captionLabel.CenterPointY = 1;
            SetRotateAngle(-20);
        }

        /// <summary>
        /// The parameter chooses horizontal text, or vertical text turned 180 degrees. Sizes are
        /// image pixels multiplied by the per-pixel unit factor. For example, a 400 x 80 image with
        /// no caption size and a factor of 2.5 gives a caption 1000 wide and 200 high. A set
        /// caption width is aligned through ApplyCaptionPosition.
        /// </summary>
        private void SetCaptionRotation(CynoLioOrientation captionTurnAngle)
        {
            DrawInDefaultPosition();

            var imgSize = ImageSize;

            double barWidthInPercent = BulletsBarWidthInPercent(_bullet);
            double barHeightInPercent = BulletsBarHeightInPercent(_bullet);

            if (captionTurnAngle == CynoLioOrientation.Horizontal)
            {
                _captionLabel.DirectionVertical = false;
                _captionLabel.RotateAngle = 0;
            }
            else
            {
                _captionLabel.DirectionVertical = true;
                _captionLabel.RotateAngle = 180;
            }
            if (IsZero(Caption.Width))
            {
                _captionLabel.Width = imgSize.Width * barWidthInPercent;
                _captionLabel.CenterPointX = 0.5;
                _captionLabel.CenterPointY = 0.5;
            }
            else
            {
                _captionLabel.Width = Caption.Width * barWidthInPercent;
                ApplyCaptionPosition(captionTurnAngle);
            }
            _captionLabel.Height = (IsZero(Caption.Height) ? imgSize.Height : Caption.Height) * barHeightInPercent;
        }

        /// <summary>
        /// With no caption width, the band is 50 pixels. The main gauge moves right by that amount,
        /// and the second gauge takes that strip at full height. The caption width then equals the
        /// second gauge's whole logical frame, because 50 times LogicalFrameSize / 50 is
        /// LogicalFrameSize whenever 50 is the strip's smaller side.
        /// </summary>
        private void DrawInViewportLeftPosition()
        {
            InitCaption();

            int height = IsZero(Caption.Height) ? ImageSize.Height : (int)Caption.Height;
            int width = IsZero(Caption.Width) ? 50 : (int)Caption.Width;

            _bullet.Viewport.X = width;
            _bullet.Viewport.Y = 0;
            _bullet.Viewport.Width = 0;
            _bullet.Viewport.Height = 0;

            _bullet2.Viewport.X = 0;
            _bullet2.Viewport.Y = 0;
            _bullet2.Viewport.Width = width;
            _bullet2.Viewport.Height = 0;

            _captionLabel.Width = width * BulletsBarWidthInPercent(_bullet2);
            _captionLabel.Height = height * BulletsBarHeightInPercent(_bullet2);
            SetRotateAngle(0);
        }

        /// <summary>
        /// axisStartX is the right margin left after the second gauge's axis ends; the main gauge
        /// gets what remains. For example, an image 400 wide, a caption band of 50, AxisStart 0.1
        /// and AxisLength 0.8 give a margin of 40. The main gauge is then 310 wide, and the band
        /// starts at x 310.
        /// </summary>
        private void DrawInViewportRightPosition()
        {
            InitCaption();
            int height = IsZero(Caption.Height) ? ImageSize.Height : (int)Caption.Height;
            int width = IsZero(Caption.Width) ? 50 : (int)Caption.Width;

            int axisStartX = (int)(ImageSize.Width * (1 - _bullet2.AxisStart - _bullet2.AxisLength));
            int bullet1Width = ImageSize.Width - width - axisStartX;

            _bullet.Viewport.X = 0;
            _bullet.Viewport.Y = 0;
            _bullet.Viewport.Width = bullet1Width;
            _bullet.Viewport.Height = 0;

            _bullet2.Viewport.X = bullet1Width;
            _bullet2.Viewport.Y = 0;
            _bullet2.Viewport.Width = width;
            _bullet2.Viewport.Height = 0;

            _captionLabel.Width = width * BulletsBarWidthInPercent(_bullet2);
            _captionLabel.Height = height * BulletsBarHeightInPercent(_bullet2);

            SetRotateAngle(0);
        }
        /// <summary>
        /// With no caption height, the band is 20 pixels. The main gauge moves down by that amount,
        /// and the second gauge takes a top strip at full width. Only a set caption width goes
        /// through alignment.
        /// </summary>
        private void DrawInViewportTpoPosition()
        {
            InitCaption();

            int width = IsZero(Caption.Width) ? ImageSize.Width : (int)Caption.Width;
            int height = IsZero(Caption.Height) ? 20 : (int)Caption.Height;

            _bullet.Viewport.X = 0;
            _bullet.Viewport.Y = height;
            _bullet.Viewport.Width = 0;
            _bullet.Viewport.Height = 0;

            _bullet2.Viewport.X = 0;
            _bullet2.Viewport.Y = 0;
            _bullet2.Viewport.Width = 0;
            _bullet2.Viewport.Height = height;
            double barWidthInPercent = BulletsBarWidthInPercent(_bullet2);
            _captionLabel.Width = width * barWidthInPercent;
            _captionLabel.Height = height * BulletsBarHeightInPercent(_bullet2);
            if (!IsZero(Caption.Width))
            {
                ApplyCaptionPosition(CynoLioOrientation.Horizontal);
            }
            SetRotateAngle(0);
        }

        /// <summary>
        /// For example, an image 400 high, a band of 20, AxisStart 0.1 and AxisLength 0.8 give a
        /// margin of 40. The main gauge is then 340 high, and the caption band starts at y 340.
        /// </summary>
        private void DrawInViewportBottomPosition()
        {
            InitCaption();

            int width = IsZero(Caption.Width) ? ImageSize.Width : (int)Caption.Width;
            int height = IsZero(Caption.Height) ? 20 : (int)Caption.Height;

            // Works out the bottom margin along the vertical axis from ImageSize.Height, as the
            // right-hand case does from the width.
            int axisStartY = (int)(ImageSize.Height * (1 - _bullet2.AxisStart - _bullet2.AxisLength));
            int bullet1Height = ImageSize.Height - height - axisStartY;

            _bullet.Viewport.X = 0;
            _bullet.Viewport.Y = 0;
            _bullet.Viewport.Width = 0;
            _bullet.Viewport.Height = bullet1Height;

            _bullet2.Viewport.X = 0;
            _bullet2.Viewport.Y = bullet1Height;
            _bullet2.Viewport.Width = 0;
            _bullet2.Viewport.Height = height;

            _captionLabel.Width = width * BulletsBarWidthInPercent(_bullet2);
            _captionLabel.Height = height * BulletsBarHeightInPercent(_bullet2);
            if (!IsZero(Caption.Width))
            {
                ApplyCaptionPosition(CynoLioOrientation.Horizontal);
            }
            SetRotateAngle(0);
        }

        /// <summary>
        /// Moves the caption onto the second gauge and adds that gauge to the container. The
        /// Contains checks make repeated UpdateCaption calls leave exactly one of each.
        /// </summary>
        private void SetCaptionToDefaultPos()
        {
            if (_bullet.FaceShapes.Contains(_captionLabel))
            {
                _bullet.FaceShapes.Remove(_captionLabel);
            }
            if (!_bullet2.FaceShapes.Contains(_captionLabel))
            {
                _bullet2.FaceShapes.Add(_captionLabel);
            }
            if (!_container.Gauges.Contains(_bullet2))
            {
                _container.Gauges.Add(_bullet2);
            }
        }

        /// <summary>
        /// Moves the caption back onto the main gauge, drops the second gauge and gives the main
        /// gauge the whole image again. The second gauge's own viewport values are left as they
        /// were.
        /// </summary>
        private void SetCaptionToOutOfDefaultPos()
        {
            if (_bullet2.FaceShapes.Contains(_captionLabel))
            {
                _bullet2.FaceShapes.Remove(_captionLabel);
            }
            if (!_bullet.FaceShapes.Contains(_captionLabel))
            {
                _bullet.FaceShapes.Add(_captionLabel);
            }
            if (_container.Gauges.Contains(_bullet2))
            {
                _container.Gauges.Remove(_bullet2);
            }
            _bullet.Viewport.Y = 0;
            _bullet.Viewport.X = 0;
            _bullet.Viewport.Width = 0;
            _bullet.Viewport.Height = 0;
        }

        /// <summary>
        /// Caption sizes of NaN or 0 both mean that no size was set.
        /// </summary>
        private bool IsZero(double val)
        {
            return Double.IsNaN(val) || val == 0;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Uses the host control's size. If the host is not a Control, it uses 100 x 100.
        /// </summary>
        private Size ImageSize
        {
            get
            {
                Control ctrl = _container.GaugeHost as Control;

                if (ctrl != null)
                {
                    return ctrl.Size;
                }

                return new Size(100, 100);
            }
        }

        /// <summary>
        /// position is half of the image width that the caption does not cover, clamped at 0. For
        /// example, an image 400 wide and a caption 200 wide give 0.25. Horizontal Near then puts
        /// the centre at X 0.25 and Far at 0.75. Vertical text mirrors this on Y: Near gives 0.75
        /// and Far gives 0.25.
        /// </summary>
        private void ApplyCaptionPosition(CynoLioOrientation captionTurnAngle)
        {
            double position = ((1 - Caption.Width / ImageSize.Width) / 2);

            if (position < 0)
            {
                position = 0;
            }

            switch (Caption.Alignment)
            {
                case StringAlignment.Center:
                    if (captionTurnAngle == CynoLioOrientation.Horizontal)
                    {
                        _captionLabel.CenterPointX = 0.5;
                    }
                    else
                    {
                        _captionLabel.CenterPointY = 0.5;
                    }
                    break;

                case StringAlignment.Near:
                    if (captionTurnAngle == CynoLioOrientation.Horizontal)
                    {
                        _captionLabel.CenterPointX = 0.5 - position;
                    }
                    else
                    {
                        _captionLabel.CenterPointY = 0.5 + position;
                    }
                    break;

                case StringAlignment.Far:
                    if (captionTurnAngle == CynoLioOrientation.Horizontal)
                    {
                        _captionLabel.CenterPointX = 0.5 + position;
                    }
                    else
                    {
                        _captionLabel.CenterPointY = 0.5 - position;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Gives the caption units in one pixel of the gauge, in both directions: a shape's unit is
        /// the smaller side of its gauge / 200, the gauge being its viewport where a size is set and
        /// otherwise the whole image. Example: a 400 x 80 image gives 2.5.
        /// </summary>
        private double BulletsBarWidthInPercent(C1LinearGauge bullet)
        {
            double currentBarWidth = Math.Min(bullet.Viewport.Width != 0 ? bullet.Viewport.Width : ImageSize.Width, bullet.Viewport.Height != 0 ? bullet.Viewport.Height : ImageSize.Height);

            return ProjectionInfo.LogicalFrameSize / currentBarWidth;
        }

        /// <summary>
        /// The unit comes from the smaller side in both directions, so height reuses the width
        /// factor.
        /// </summary>
        private double BulletsBarHeightInPercent(C1LinearGauge bullet)
        {
            return BulletsBarWidthInPercent(bullet);
        }

        /// <summary>
        /// Every range, mark, the pointer and the value label share one location. For example,
        /// GraphOffset 0 and an angle of -20 give 25 for those, 61 for Scale.Marks and 78 for
        /// Scale.Labels.
        /// </summary>
        private void SetRotateAngle(double valueDefaultAngle)
        {
            var common = CurrentTheme.Common;
            double labelAngle = common.GraphOffset + valueDefaultAngle;

            double markAngle = SCALE_MARK_ANGLE + labelAngle;

            _barRange.Range.Location = markAngle;
            _valueRange.Range.Location = markAngle;
            GoodRange.Range.Location = markAngle;
            BadRange.Range.Location = markAngle;
            _targetMark.Location = markAngle;
            _valueMark.Location = markAngle;
            _lineMark.Location = markAngle;
            _lineMark2.Location = markAngle;
            Scale.Marks.Location = SCALE_LABEL_POSITION + labelAngle;
            Scale.Pointer.Location = markAngle;
            _valueLabel.Location = markAngle;
            Scale.Labels.Location = VALUE_LABEL_POSITION + labelAngle;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// There is no finalizer, so this only does work when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveEvents();
                _styleManager?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    static class StyleComparer
    {
        /// <summary>
        /// Each field is compared with ==. For System.Drawing.Color that also compares the colour's
        /// name and state, so a named colour and the same ARGB value count as different.
        /// TextureImage is compared by reference.
        /// </summary>
        internal static bool Compare(this CynoLioFilling thiz, CynoLioFilling other)
        {
            return thiz.BrushType == other.BrushType &&
                thiz.Color == other.Color &&
                thiz.Color2 == other.Color2 &&
                thiz.CommonFillingName == other.CommonFillingName &&
                thiz.HatchStyle == other.HatchStyle &&
                thiz.Opacity == other.Opacity &&
                thiz.Opacity2 == other.Opacity2 &&
                thiz.SwapColors == other.SwapColors &&
                thiz.TextureImage == other.TextureImage &&
                thiz.WrapMode == other.WrapMode;
        }

        /// <summary>
        /// True only when colour, common border name, line style and thickness all match.
        /// </summary>
        internal static bool Compare(this CynoLioBorder thiz, CynoLioBorder other)
        {
            return thiz.Color == other.Color &&
                thiz.CommonBorderName == other.CommonBorderName &&
                thiz.LineStyle == other.LineStyle &&
                thiz.Thickness == other.Thickness;
        }
    }
}
