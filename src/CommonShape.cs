using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.CynoLio.Localization;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Describes the common characteristics of any shape.
	/// </summary>
	public class CommonShape : CommonItem
	{
        #region Public Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="CommonShape"/> class.
		/// </summary>
		public CommonShape()
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Each value goes through its public setter, so a value in the XML that the setter rejects
		/// is dropped and the current value stays. For example, startAngle="95" leaves StartAngle
		/// unchanged. Each accepted change also raises OnChanged, so one load can raise it
		/// several times.
		/// </summary>
		internal override void Read(XmlNode node)
		{
			Name = XmlUtil.Read(node, "name", String.Empty);
			ScaleStartRadius = XmlUtil.Read(node, "scaleStartRadius", true);
			ScaleEndRadius = XmlUtil.Read(node, "scaleEndRadius", true);
			// The fallback values here must stay equal to the field initializers, the DefaultValue
			// attributes and the defaults passed in Write. If one of them changes, all of them
			// must change together.
			StartAngle = XmlUtil.Read(node, "startAngle", 0d);
			StartRadius = XmlUtil.Read(node, "startRadius", 0d);
			StartWidth = XmlUtil.Read(node, "startWidth", 5d);
			EndAngle = XmlUtil.Read(node, "endAngle", 0d);
			EndRadius = XmlUtil.Read(node, "endRadius", 0d);
			EndWidth = XmlUtil.Read(node, "endWidth", 5d);
			StartSwellAngle = XmlUtil.Read(node, "startSwellAngle", 0d);
			StartSwellLength = XmlUtil.Read(node, "startSwellLength", 0d);
			StartSwellWidth = XmlUtil.Read(node, "startSwellWidth", 0d);
			EndSwellAngle = XmlUtil.Read(node, "endSwellAngle", 0d);
			EndSwellLength = XmlUtil.Read(node, "endSwellLength", 0d);
			EndSwellWidth = XmlUtil.Read(node, "endSwellWidth", 0d);
		}

		/// <summary>
		/// Each attribute is written with the same default that Read reads it back with.
		/// Keep the attribute names and defaults in step between the two methods so a saved shape
		/// loads back with the same values.
		/// </summary>
		internal override void Write(XmlWriter writer)
		{
			writer.WriteStartElement("commonShape");
			XmlUtil.Write(writer, "name", Name, String.Empty);
			XmlUtil.Write(writer, "scaleStartRadius", ScaleStartRadius, true);
			XmlUtil.Write(writer, "scaleEndRadius", ScaleEndRadius, true);
			XmlUtil.Write(writer, "startAngle", StartAngle, 0d);
			XmlUtil.Write(writer, "startRadius", StartRadius, 0d);
			XmlUtil.Write(writer, "startWidth", StartWidth, 5d);
			XmlUtil.Write(writer, "endAngle", EndAngle, 0d);
			XmlUtil.Write(writer, "endRadius", EndRadius, 0d);
			XmlUtil.Write(writer, "endWidth", EndWidth, 5d);
			XmlUtil.Write(writer, "startSwellAngle", StartSwellAngle, 0d);
			XmlUtil.Write(writer, "startSwellLength", StartSwellLength, 0d);
			XmlUtil.Write(writer, "startSwellWidth", StartSwellWidth, 0d);
			XmlUtil.Write(writer, "endSwellAngle", EndSwellAngle, 0d);
			XmlUtil.Write(writer, "endSwellLength", EndSwellLength, 0d);
			XmlUtil.Write(writer, "endSwellWidth", EndSwellWidth, 0d);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The new instance starts with the field initializer values, not with the values of this
		/// instance.
		/// </summary>
		internal override CommonItem CreateInstance()
		{
			return new CommonShape();
		}

		/// <summary>
		/// This copies the fields directly and skips the property setters. Values are not
		/// range-checked and OnChanged is not raised. The cast throws InvalidCastException if
		/// source is not a CommonShape. Name is not part of this copy.
		/// </summary>
		internal override void CopyFrom(CommonItem source)
		{
			CommonShape shapeSource = (CommonShape) source;
			_scaleStartRadius = shapeSource._scaleStartRadius;
			_scaleEndRadius = shapeSource._scaleEndRadius;
			_startAngle = shapeSource._startAngle;
			_startRadius = shapeSource._startRadius;
			_startWidth = shapeSource._startWidth;
			_endAngle = shapeSource._endAngle;
			_endRadius = shapeSource._endRadius;
			_endWidth = shapeSource._endWidth;
			_startSwellAngle = shapeSource._startSwellAngle;
			_startSwellLength = shapeSource._startSwellLength;
			_startSwellWidth = shapeSource._startSwellWidth;
			_endSwellAngle = shapeSource._endSwellAngle;
			_endSwellLength = shapeSource._endSwellLength;
			_endSwellWidth = shapeSource._endSwellWidth;
		}

		#endregion

        #region Public Members

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates whether the value of the <see cref="CommonShape.StartRadius"/> property 
        /// should be scaled.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(true)]
        [C1Description("CommonShape.ScaleStartRadius", "Indicates whether the value of the StartRadius property should be scaled.")]
        public bool ScaleStartRadius
        {
            get { return _scaleStartRadius; }
            set { _scaleStartRadius = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the value of the <see cref="CommonShape.EndRadius"/> property 
        /// should be scaled.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(true)]
        [C1Description("CommonShape.ScaleEndRadius", "Indicates whether the value of the EndRadius property should be scaled.")]
        public bool ScaleEndRadius
        {
            get { return _scaleEndRadius; }
            set { _scaleEndRadius = value; }
        }

        /// <summary>
        /// Gets or sets the angle of the start cap (between -90 and 90).
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.StartAngle", "Specifies the angle of the start cap (between -90 and 90).")]
        public double StartAngle
        {
            get { return _startAngle; }
            set
            {
                // Both bounds are exclusive, so -90 and 90 themselves are rejected, as is NaN. An
                // out-of-range value is ignored without an exception and the old angle is kept. A
                // value equal to the current one raises no change notification.
                if (_startAngle != value && value > -90 && value < 90)
                {
                    _startAngle = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical radius of the start cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.StartRadius", "Specifies the logical radius of the start cap.")]
        public double StartRadius
        {
            get { return _startRadius; }
            set
            {
                // Only NaN is rejected. Negative values and infinities are accepted as they are.
                if (_startRadius != value && !double.IsNaN(value))
                {
                    _startRadius = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical width of the start cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(5d)]
        [C1Description("CommonShape.StartWidth", "Specifies the logical width of the start cap.")]
        public double StartWidth
        {
            get { return _startWidth; }
            set
            {
                // Zero is allowed and negative values are ignored. NaN also fails the comparison,
                // so it is ignored as well.
                if (_startWidth != value && value >= 0)
                {
                    _startWidth = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the end cap (between -90 and 90).
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.EndAngle", "Specifies the angle of the end cap (between -90 and 90).")]
        public double EndAngle
        {
            get { return _endAngle; }
            set
            {
                // Same exclusive -90 to 90 rule as StartAngle. Values outside the range and NaN
                // are ignored, and the old angle is kept.
                if (_endAngle != value && value > -90 && value < 90)
                {
                    _endAngle = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical radius of the end cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.EndRadius", "Specifies the logical radius of the end cap.")]
        public double EndRadius
        {
            get { return _endRadius; }
            set
            {
                // Only NaN is rejected, just as for StartRadius. Any other value, including a
                // negative one, is stored.
                if (_endRadius != value && !double.IsNaN(value))
                {
                    _endRadius = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical width of the end cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(5d)]
        [C1Description("CommonShape.EndWidth", "Specifies the logical width of the end cap.")]
        public double EndWidth
        {
            get { return _endWidth; }
            set
            {
                // Values below zero and NaN fail this test, so the previous width is kept.
                if (_endWidth != value && value >= 0)
                {
                    _endWidth = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the swell on the start cap (between -90 and 90).
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.StartSwellAngle", "Specifies the angle of the swell on the start cap (between -90 and 90).")]
        public double StartSwellAngle
        {
            get { return _startSwellAngle; }
            set
            {
                // Exclusive -90 to 90 range. For example, 89.9 is stored, but 90 is ignored
                // without an error.
                if (_startSwellAngle != value && value > -90 && value < 90)
                {
                    _startSwellAngle = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the swell on the end cap (between -90 and 90).
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.EndSwellAngle", "Specifies the angle of the swell on the end cap (between -90 and 90).")]
        public double EndSwellAngle
        {
            get { return _endSwellAngle; }
            set
            {
                // Exclusive -90 to 90 range. Values outside it and NaN are ignored.
                if (_endSwellAngle != value && value > -90 && value < 90)
                {
                    _endSwellAngle = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical length of the swell on the start cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.StartSwellLength", "Specifies the logical length of the swell on the start cap.")]
        public double StartSwellLength
        {
            get { return _startSwellLength; }
            set
            {
                // A length of zero is accepted. Negative values and NaN are ignored.
                if (_startSwellLength != value && value >= 0)
                {
                    _startSwellLength = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical length of the swell on the end cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.EndSwellLength", "Specifies the logical length of the swell on the end cap.")]
        public double EndSwellLength
        {
            get { return _endSwellLength; }
            set
            {
                // A length of zero is accepted. Negative values and NaN are ignored.
                if (_endSwellLength != value && value >= 0)
                {
                    _endSwellLength = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical width of the swell on the start cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.StartSwellWidth", "Specifies the logical width of the swell on the start cap.")]
        public double StartSwellWidth
        {
            get { return _startSwellWidth; }
            set
            {
                // Negative values and NaN are ignored. Zero is accepted and is the default.
                if (_startSwellWidth != value && value >= 0)
                {
                    _startSwellWidth = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logical width of the swell on the end cap.
        /// </summary>
        [C1Category("Shape")]
        [DefaultValue(0d)]
        [C1Description("CommonShape.EndSwellWidth", "Specifies the logical width of the swell on the end cap.")]
        public double EndSwellWidth
        {
            get { return _endSwellWidth; }
            set
            {
                // Negative values and NaN are ignored. Zero is accepted and is the default.
                if (_endSwellWidth != value && value >= 0)
                {
                    _endSwellWidth = value;
                    OnChanged();
                }
            }
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// These initial values must match the DefaultValue attributes and the XML defaults. Both
        /// widths start at 5, both Scale flags start at true, and everything else starts at 0.
        /// </summary>
        private double _startAngle = 0;
		private double _startRadius = 0;
		private double _startWidth = 5;
		private double _endAngle = 0;
		private double _endRadius = 0;
		private double _endWidth = 5;
		private bool _scaleStartRadius = true;
		private bool _scaleEndRadius = true;
		private double _startSwellAngle = 0;
		private double _startSwellLength = 0;
		private double _startSwellWidth = 0;
		private double _endSwellAngle = 0;
		private double _endSwellLength = 0;
        private double _endSwellWidth = 0;

        #endregion
	}
}
