using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using C1.Win.CynoLio.Localization;
using C1.Framework;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// Represents a customized shape using in gauges.
	/// </summary>
	public class CynoLioCustomShape
	{
		private ShapeOwner _owner;
		private double _startWidth = 5.0;
		private double _startAngle;
		private double _startRadius;
		private double _endWidth = 5.0;
		private double _endAngle;
		private double _endRadius;
		private double _startSwellAngle;
		private double _startSwellLength;
		private double _startSwellWidth;
		private double _endSwellAngle;
		private double _endSwellLength;
		private double _endSwellWidth;
		private string _commonShapeName = string.Empty;
		private bool _scaleStartRadius = true;
		private bool _scaleEndRadius = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="CynoLioCustomShape"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CynoLioCustomShape()
		{
		}

		internal CynoLioCustomShape(ShapeOwner owner)
		{
			_owner = owner;
		}

		#region API

		/// <summary>
		/// Assigning through the setters locks the owner on the first line. Setters also silently
		/// ignore out-of-range values: angles outside the open range (-90, 90), negative widths or
		/// lengths, and NaN radii. The field then keeps its prior value.
		/// </summary>
		internal void ReadXml(XmlNode node)
		{
			CommonShapeName = XmlUtil.Read(node, "commonShapeName", string.Empty);
			ScaleStartRadius = XmlUtil.Read(node, "scaleStartRadius", true);
			ScaleEndRadius = XmlUtil.Read(node, "scaleEndRadius", true);
			StartAngle = XmlUtil.Read(node, "startAngle", 0.0);
			StartRadius = XmlUtil.Read(node, "startRadius", 0.0);
			StartWidth = XmlUtil.Read(node, "startWidth", 5.0);
			EndAngle = XmlUtil.Read(node, "endAngle", 0.0);
			EndRadius = XmlUtil.Read(node, "endRadius", 0.0);
			EndWidth = XmlUtil.Read(node, "endWidth", 5.0);
			StartSwellAngle = XmlUtil.Read(node, "startSwellAngle", 0.0);
			StartSwellLength = XmlUtil.Read(node, "startSwellLength", 0.0);
			StartSwellWidth = XmlUtil.Read(node, "startSwellWidth", 0.0);
			EndSwellAngle = XmlUtil.Read(node, "endSwellAngle", 0.0);
			EndSwellLength = XmlUtil.Read(node, "endSwellLength", 0.0);
			EndSwellWidth = XmlUtil.Read(node, "endSwellWidth", 0.0);
		}

		/// <summary>
		/// Every value is written with the same default that ReadXml uses. The two methods must
		/// stay paired so that a round trip reproduces the shape.
		/// </summary>
		internal void WriteXml(XmlWriter writer, string rootName)
		{
			writer.WriteStartElement(rootName);
			XmlUtil.Write(writer, "commonShapeName", CommonShapeName, string.Empty);
			XmlUtil.Write(writer, "scaleStartRadius", ScaleStartRadius, true);
			XmlUtil.Write(writer, "scaleEndRadius", ScaleEndRadius, true);
			XmlUtil.Write(writer, "startAngle", StartAngle, 0.0);
			XmlUtil.Write(writer, "startRadius", StartRadius, 0.0);
			XmlUtil.Write(writer, "startWidth", StartWidth, 5.0);
			XmlUtil.Write(writer, "endAngle", EndAngle, 0.0);
			XmlUtil.Write(writer, "endRadius", EndRadius, 0.0);
			XmlUtil.Write(writer, "endWidth", EndWidth, 5.0);
			XmlUtil.Write(writer, "startSwellAngle", StartSwellAngle, 0.0);
			XmlUtil.Write(writer, "startSwellLength", StartSwellLength, 0.0);
			XmlUtil.Write(writer, "startSwellWidth", StartSwellWidth, 0.0);
			XmlUtil.Write(writer, "endSwellAngle", EndSwellAngle, 0.0);
			XmlUtil.Write(writer, "endSwellLength", EndSwellLength, 0.0);
			XmlUtil.Write(writer, "endSwellWidth", EndSwellWidth, 0.0);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies fields directly, so Lock() is not called and no change notification is raised.
		/// </summary>
		internal void Assign(CynoLioCustomShape value)
		{
			_commonShapeName = value._commonShapeName;
			_scaleStartRadius = value._scaleStartRadius;
			_scaleEndRadius = value._scaleEndRadius;
			_startAngle = value._startAngle;
			_startRadius = value._startRadius;
			_startWidth = value._startWidth;
			_endAngle = value._endAngle;
			_endRadius = value._endRadius;
			_endWidth = value._endWidth;
			_startSwellAngle = value._startSwellAngle;
			_startSwellLength = value._startSwellLength;
			_startSwellWidth = value._startSwellWidth;
			_endSwellAngle = value._endSwellAngle;
			_endSwellLength = value._endSwellLength;
			_endSwellWidth = value._endSwellWidth;
		}

		/// <summary>
		/// Thickness is the larger of the two cap widths. Swell widths do not count.
		/// </summary>
		internal double Thickness
		{
			get
			{
				return Math.Max(_startWidth, _endWidth);
			}

			set
			{
				// Read before any change, because ScaleAll needs the old value for its ratio.
				double curThickness = Thickness;

				// Negative values and unchanged values are ignored and raise no change
				// notification.
				if (curThickness != value && value >= 0)
				{
					// A zero on either side would give a ratio of 0 or infinity. Instead both
					// widths are set straight to the new value, and swells and radii stay as they
					// are.
					if (curThickness == 0 || value == 0)
					{
						_startWidth = value;
						_endWidth = value;
					}
					else
						ScaleAll(value / curThickness);

					OnChange();
				}
			}
		}

		#endregion

		#region Xml Serialization

		#region Property CommonShapeName

		/// <summary>
		/// Gets or sets the name of the common shape to use for pointer drawing.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(""),
		]
		public string CommonShapeName
		{
			get
			{
				return _commonShapeName;
			}

			set
			{
				Lock();

				// Null is stored as the empty string. CreatePath tests the name's Length and
				// relies on it never being null.
				if (value == null)
					value = string.Empty;

				if (_commonShapeName != value)
				{
					_commonShapeName = value;
					OnChange();
				}
			}
		}

		#endregion

		#region Property ScaleStartRadius

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="StartRadius"/> property should be scaled.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.ScaleStartRadius", "Indicates whether the value of the StartRadius property should be scaled."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public bool ScaleStartRadius
		{
			get
			{
				return _scaleStartRadius;
			}

			set
			{
				Lock();
				_scaleStartRadius = value;
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="ScaleStartRadius"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="ScaleStartRadius"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeScaleStartRadius()
		{
			// Values are persisted only once the owner is locked. Before that, the shape is
			// treated as defaults and nothing is written.
			return _owner.IsCustomShape && ScaleStartRadius != true;
		}

		/// <summary>
		/// Resets the <see cref="ScaleStartRadius"/> property to its default value.
		/// </summary>
		protected void ResetScaleStartRadius()
		{
			ScaleStartRadius = true;
		}
		#endregion

		#region Property ScaleEndRadius

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="EndRadius"/> property should be scaled.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.ScaleEndRadius", "Indicates whether the value of the EndRadius property should be scaled."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public bool ScaleEndRadius
		{
			get
			{
				return _scaleEndRadius;
			}

			set
			{
				Lock();
				_scaleEndRadius = value;
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="ScaleEndRadius"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="ScaleEndRadius"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeScaleEndRadius()
		{
			return _owner.IsCustomShape && ScaleEndRadius != true;
		}

		/// <summary>
		/// Resets the <see cref="ScaleEndRadius"/> property to its default value.
		/// </summary>
		protected void ResetScaleEndRadius()
		{
			ScaleEndRadius = true;
		}
		#endregion

		#region Property StartAngle

		/// <summary>
		/// Gets or sets the angle of the start cap (between -90 and 90).
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartAngle", "Specifies the angle of the start cap (between -90 and 90)."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartAngle
		{
			get
			{
				return _startAngle;
			}

			set
			{
				Lock();

				// The bounds are exclusive. Exactly ±90 would make the tangent used in CreatePath
				// unbounded.
				if (_startAngle != value && value > -90 && value < 90)
				{
					_startAngle = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartAngle"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartAngle"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartAngle()
		{
			return _owner.IsCustomShape && StartAngle != 0;
		}

		/// <summary>
		/// Resets the <see cref="StartAngle"/> property to its default value.
		/// </summary>
		protected void ResetStartAngle()
		{
			StartAngle = 0;
		}

		#endregion
		
		#region Property StartRadius

		/// <summary>
		/// Gets or sets the logical radius of the start cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartRadius", "Specifies the logical radius of the start cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartRadius
		{
			get
			{
				return _startRadius;
			}

			set
			{
				Lock();

				// Radii may be negative. CreatePath treats a negative radius with a zero cap angle
				// as a curved cap, so only NaN is rejected.
				if (_startRadius != value && !double.IsNaN(value))
				{
					_startRadius = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartRadius"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartRadius"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartRadius()
		{
			return _owner.IsCustomShape && StartRadius != 0;
		}

		/// <summary>
		/// Resets the <see cref="StartRadius"/> property to its default value.
		/// </summary>
		protected void ResetStartRadius()
		{
			StartRadius = 0;
		}

		#endregion

		#region Property StartWidth

		/// <summary>
		/// Gets or sets the logical width of the start cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartWidth", "Specifies the logical width of the start cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartWidth
		{
			get
			{
				return _startWidth;
			}

			set
			{
				Lock();

				if (_startWidth != value && value >= 0)
				{
					_startWidth = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartWidth"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartWidth"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartWidth()
		{
			return _owner.IsCustomShape && StartWidth != 5;
		}

		/// <summary>
		/// Resets the <see cref="StartWidth"/> property to its default value.
		/// </summary>
		protected void ResetStartWidth()
		{
			StartWidth = 5;
		}

		#endregion

		#region Property EndAngle

		/// <summary>
		/// Gets or sets the angle of the end cap (between -90 and 90).
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndAngle", "Specifies the angle of the end cap (between -90 and 90)."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndAngle
		{
			get
			{
				return _endAngle;
			}

			set
			{
				Lock();

				if (_endAngle != value && value > -90 && value < 90)
				{
					_endAngle = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndAngle"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndAngle"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndAngle()
		{
			return _owner.IsCustomShape && EndAngle != 0;
		}

		/// <summary>
		/// Resets the <see cref="EndAngle"/> property to its default value.
		/// </summary>
		protected void ResetEndAngle()
		{
			EndAngle = 0;
		}

		#endregion

		#region Property EndRadius

		/// <summary>
		/// Gets or sets the logical radius of the end cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndRadius", "Specifies the logical radius of the end cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndRadius
		{
			get
			{
				return _endRadius;
			}

			set
			{
				Lock();

				if (_endRadius != value && !double.IsNaN(value))
				{
					_endRadius = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndRadius"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndRadius"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndRadius()
		{
			return _owner.IsCustomShape && EndRadius != 0;
		}

		/// <summary>
		/// Resets the <see cref="EndRadius"/> property to its default value.
		/// </summary>
		protected void ResetEndRadius()
		{
			EndRadius = 0;
		}

		#endregion

		#region Property EndWidth

		/// <summary>
		/// Gets or sets the logical width of the end cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndWidth", "Specifies the logical width of the end cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndWidth
		{
			get
			{
				return _endWidth;
			}

			set
			{
				Lock();

				if (_endWidth != value && value >= 0)
				{
					_endWidth = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndWidth"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndWidth"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndWidth()
		{
			return _owner.IsCustomShape && EndWidth != 5;
		}

		/// <summary>
		/// Resets the <see cref="EndWidth"/> property to its default value.
		/// </summary>
		protected void ResetEndWidth()
		{
			EndWidth = 5;
		}

		#endregion

		#region Property StartSwellAngle

		/// <summary>
		/// Gets or sets the angle of the swell on the start cap (between -90 and 90).
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartSwellAngle", "Specifies the angle of the swell on the start cap (between -90 and 90)."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartSwellAngle
		{
			get
			{
				return _startSwellAngle;
			}

			set
			{
				Lock();

				if (_startSwellAngle != value && value > -90 && value < 90)
				{
					_startSwellAngle = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartSwellAngle"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartSwellAngle"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartSwellAngle()
		{
			return _owner.IsCustomShape && StartSwellAngle != 0;
		}

		/// <summary>
		/// Resets the <see cref="StartSwellAngle"/> property to its default value.
		/// </summary>
		protected void ResetStartSwellAngle()
		{
			StartSwellAngle = 0;
		}

		#endregion

		#region Property EndSwellAngle

		/// <summary>
		/// Gets or sets the angle of the swell on the end cap (between -90 and 90).
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndSwellAngle", "Specifies the angle of the swell on the end cap (between -90 and 90)."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndSwellAngle
		{
			get
			{
				return _endSwellAngle;
			}

			set
			{
				Lock();

				if (_endSwellAngle != value && value > -90 && value < 90)
				{
					_endSwellAngle = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndSwellAngle"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndSwellAngle"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndSwellAngle()
		{
			return _owner.IsCustomShape && EndSwellAngle != 0;
		}

		/// <summary>
		/// Resets the <see cref="EndSwellAngle"/> property to its default value.
		/// </summary>
		protected void ResetEndSwellAngle()
		{
			EndSwellAngle = 0;
		}

		#endregion

		#region Property StartSwellLength

		/// <summary>
		/// Gets or sets the logical length of the swell on the start cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartSwellLength", "Specifies the logical length of the swell on the start cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartSwellLength
		{
			get
			{
				return _startSwellLength;
			}

			set
			{
				Lock();

				if (_startSwellLength != value && value >= 0)
				{
					_startSwellLength = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartSwellLength"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartSwellLength"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartSwellLength()
		{
			return _owner.IsCustomShape && StartSwellLength != 0;
		}

		/// <summary>
		/// Resets the <see cref="StartSwellLength"/> property to its default value.
		/// </summary>
		protected void ResetStartSwellLength()
		{
			StartSwellLength = 0;
		}

		#endregion

		#region Property EndSwellLength

		/// <summary>
		/// Gets or sets the logical length of the swell on the end cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndSwellLength", "Specifies the logical length of the swell on the end cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndSwellLength
		{
			get
			{
				return _endSwellLength;
			}

			set
			{
				Lock();

				if (_endSwellLength != value && value >= 0)
				{
					_endSwellLength = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndSwellLength"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndSwellLength"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndSwellLength()
		{
			return _owner.IsCustomShape && EndSwellLength != 0;
		}

		/// <summary>
		/// Resets the <see cref="EndSwellLength"/> property to its default value.
		/// </summary>
		protected void ResetEndSwellLength()
		{
			EndSwellLength = 0;
		}

		#endregion

		#region Property StartSwellWidth

		/// <summary>
		/// Gets or sets the logical width of the swell on the start cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.StartSwellWidth", "Specifies the logical width of the swell on the start cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double StartSwellWidth
		{
			get
			{
				return _startSwellWidth;
			}

			set
			{
				Lock();

				if (_startSwellWidth != value && value >= 0)
				{
					_startSwellWidth = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="StartSwellWidth"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="StartSwellWidth"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeStartSwellWidth()
		{
			return _owner.IsCustomShape && StartSwellWidth != 0;
		}

		/// <summary>
		/// Resets the <see cref="StartSwellWidth"/> property to its default value.
		/// </summary>
		protected void ResetStartSwellWidth()
		{
			StartSwellWidth = 0;
		}

		#endregion

		#region Property EndSwellWidth

		/// <summary>
		/// Gets or sets the logical width of the swell on the end cap.
		/// </summary>
		[
		C1Description("CynoLioCustomShape.EndSwellWidth", "Specifies the logical width of the swell on the end cap."),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public double EndSwellWidth
		{
			get
			{
				return _endSwellWidth;
			}

			set
			{
				Lock();

				if (_endSwellWidth != value && value >= 0)
				{
					_endSwellWidth = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="EndSwellWidth"/>
		/// property should be persisted.
		/// </summary>
		/// <returns><b>True</b> if the value of the <see cref="EndSwellWidth"/> should be serialized, otherwise <b>false</b>.</returns>
		protected bool ShouldSerializeEndSwellWidth()
		{
			return _owner.IsCustomShape && EndSwellWidth != 0;
		}

		/// <summary>
		/// Resets the <see cref="EndSwellWidth"/> property to its default value.
		/// </summary>
		protected void ResetEndSwellWidth()
		{
			EndSwellWidth = 0;
		}

		#endregion

		#endregion

		#region Internals

		internal IGaugeElementOwner GaugeElementOwner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// The first change to any property marks the owner as locked. If the container is missing
		/// or uses defaults, the values are also reset, so the one edited value is applied on top
		/// of a default shape.
		/// </summary>
		internal void Lock()
		{
			// UnlockValues runs only on the unlocked-to-locked transition. Later edits keep
			// whatever values are already set. Shapes built without an owner never lock or reset.
			if (_owner != null && !_owner.IsCustomShape)
			{
				_owner.IsCustomShape = true;
				UnlockValues();
			}
		}

		private void OnChange()
		{
			if (_owner != null)
				_owner.Invalidate(true);
		}

		/// <summary>
		/// This reads _owner without a null check, so it relies on Lock() having checked _owner
		/// first. The defaults here must match the ReadXml/WriteXml defaults and the
		/// DefaultValue/Reset methods: widths 5, everything else 0, both radius flags true, empty
		/// name.
		/// </summary>
		internal void UnlockValues()
		{
			GaugeContainer container = _owner.GaugeContainer;
			if (container == null || container.UseDefaults)
			{
				_scaleStartRadius = true;
				_scaleEndRadius = true;
				_startAngle = 0;
				_startRadius = 0;
				_startWidth = 5;
				_endAngle = 0;
				_endRadius = 0;
				_endWidth = 5;
				_startSwellAngle = 0;
				_startSwellLength = 0;
				_startSwellWidth = 0;
				_endSwellAngle = 0;
				_endSwellLength = 0;
				_endSwellWidth = 0;
				_commonShapeName = string.Empty;
			}
		}

		/// <summary>
		/// Every field is cleared first, so a preset never inherits swells or radii from the
		/// previous shape. The width defaults of 5 are not used here: both widths start at 0 and
		/// the preset sets them.
		/// </summary>
		internal void InitFromPointerShape(CynoLioPointerShape shape)
		{
			// Captured before the clear so that the preset can be rescaled to the thickness the
			// shape already had.
			double thickness = Thickness;
			_startAngle = 0;
			_startRadius = 0;
			_startWidth = 0;
			_endAngle = 0;
			_endRadius = 0;
			_endWidth = 0;
			_commonShapeName = string.Empty;
			_scaleStartRadius = true;
			_scaleEndRadius = true;
			_startSwellAngle = 0;
			_startSwellLength = 0;
			_startSwellWidth = 0;
			_endSwellAngle = 0;
			_endSwellLength = 0;
			_endSwellWidth = 0;

			switch (shape)
			{
				case CynoLioPointerShape.Arrow1:
					_startWidth = 4;
					_endAngle = 70;
					_endWidth = 4;
					_endSwellWidth = 2;
					break;
				case CynoLioPointerShape.Arrow2:
					_startWidth = 4;
					_endAngle = 70;
					_endRadius = 4;
					_endWidth = 4;
					_endSwellAngle = -45;
					_endSwellWidth = 2;
					break;
				case CynoLioPointerShape.Arrow3:
					_startAngle = -55;
					_startSwellAngle = -60;
					_startSwellLength = 10;
					_startSwellWidth = 3;
					_startWidth = 4;
					_endAngle = 70;
					_endSwellAngle = 60;
					_endSwellLength = 5;
					_endSwellWidth = 3;
					_endWidth = 4;
					break;
				case CynoLioPointerShape.Rectangle:
					_startWidth = 6;
					_endWidth = 6;
					break;
				case CynoLioPointerShape.Round:
					_startRadius = 3.0;
					_startWidth = 6;
					_endRadius = 3.0;
					_endWidth = 6;
					break;
				case CynoLioPointerShape.Thumb:
					_startRadius = 2;
					_startWidth = 9;
					_endAngle = 60;
					_endWidth = 9;
					break;
				// Only the start width is set, so the end width stays 0. A zero half-width drops
				// the radius and collapses that end to a point in CreatePath.
				case CynoLioPointerShape.Triangle:
					_startWidth = 12;
					break;
			}

			// Example: the Arrow1 preset has thickness 4. With an old thickness of 10 the ratio is
			// 2.5, so the widths become 10 and the end swell becomes 5. An old thickness of 0
			// keeps the preset's own sizes.
			if (thickness > 0 && thickness != Thickness)
				ScaleAll(thickness / Thickness);
		}

		/// <summary>
		/// Same reset-then-preset-then-rescale sequence as InitFromPointerShape, but for tick-mark
		/// presets.
		/// </summary>
		internal void InitFromMarkShape(CynoLioMarkShape shape)
		{
			double thickness = Thickness;
			_startAngle = 0;
			_startRadius = 0;
			_startWidth = 0;
			_endAngle = 0;
			_endRadius = 0;
			_endWidth = 0;
			_commonShapeName = string.Empty;
			_scaleStartRadius = true;
			_scaleEndRadius = true;
			_startSwellAngle = 0;
			_startSwellLength = 0;
			_startSwellWidth = 0;
			_endSwellAngle = 0;
			_endSwellLength = 0;
			_endSwellWidth = 0;

			switch (shape)
			{
				case CynoLioMarkShape.Rectangle:
					_startWidth = 5;
					_endWidth = 5;
					break;
				case CynoLioMarkShape.Round:
					_startRadius = 2.5;
					_startWidth = 5;
					_endRadius = 2.5;
					_endWidth = 5;
					break;
				case CynoLioMarkShape.Triangle:
					_startWidth = 5;
					break;
			}

			if (thickness > 0 && thickness != Thickness)
				ScaleAll(thickness / Thickness);
		}

		/// <summary>
		/// Lengths, widths, swells and the flagged radii scale by the ratio. Angles are never
		/// scaled, so the outline keeps its proportions. Rounding to 12 digits stops repeated
		/// rescaling from piling up float noise such as 5.000000000001.
		/// </summary>
		private void ScaleAll(double ratio)
		{
			int digits = 12;
			_startWidth = Math.Round(_startWidth * ratio, digits);
			_startSwellLength = Math.Round(_startSwellLength * ratio, digits);
			_startSwellWidth = Math.Round(_startSwellWidth * ratio, digits);
			// With ScaleStartRadius false, the start radius keeps its absolute size when the
			// thickness changes.
			if (ScaleStartRadius)
				_startRadius = Math.Round(_startRadius * ratio, digits);
			_endWidth = Math.Round(_endWidth * ratio, digits);
			_endSwellLength = Math.Round(_endSwellLength * ratio, digits);
			_endSwellWidth = Math.Round(_endSwellWidth * ratio, digits);
			if (ScaleEndRadius)
				_endRadius = Math.Round(_endRadius * ratio, digits);
		}

		/// <summary>
		/// Builds the outline in a local frame. Ang acts as the horizontal offset across the shape
		/// and Dist as the position along it; distances grow more negative toward the end cap. The
		/// right side, end cap, left side and start cap are added in that order by mirroring Ang.
		/// The path is returned closed, and the caller owns and must dispose it.
		/// </summary>
		internal GraphicsPath CreatePath(ElementBounds info, double position, double length, double scale)
		{
			CommonShape cs = null;
			string commonShapeName = CommonShapeName;
			// The gauge's own named shapes take precedence over the container defaults. An unknown
			// name falls back to this shape's own values.
			if (commonShapeName.Length > 0)
			{
				CynoLioBase gauge = _owner.Gauge;
				if (gauge != null)
					cs = gauge.CommonShapes[commonShapeName];
				if (cs == null)
					cs = _owner.GaugeContainer.CommonShapes[commonShapeName];
			}

			SectorData s = new SectorData();
			if (cs != null)
			{
				s.W0 = cs.StartWidth;
				s.W1 = cs.EndWidth;
				s.A0 = cs.StartAngle;
				s.A1 = cs.EndAngle;
				s.R0 = cs.StartRadius;
				s.R1 = cs.EndRadius;
				s.SA0 = cs.StartSwellAngle;
				s.SA1 = cs.EndSwellAngle;
				s.SW0 = cs.StartSwellWidth;
				s.SW1 = cs.EndSwellWidth;
				s.SL0 = cs.StartSwellLength;
				s.SL1 = cs.EndSwellLength;
				// A named common shape is rescaled to this shape's thickness, so only its
				// proportions are used.
				s.ScaleMatrix(Thickness, cs);
			}
			else
			{
				s.W0 = StartWidth;
				s.W1 = EndWidth;
				s.A0 = StartAngle;
				s.A1 = EndAngle;
				s.R0 = StartRadius;
				s.R1 = EndRadius;
				s.SA0 = StartSwellAngle;
				s.SA1 = EndSwellAngle;
				s.SW0 = StartSwellWidth;
				s.SW1 = EndSwellWidth;
				s.SL0 = StartSwellLength;
				s.SL1 = EndSwellLength;
			}

			// Width values are full widths and are halved here. Radii and swell sizes are not
			// halved.
			double halfStartWidth = s.W0 * scale * 0.5;
			double halfEndWidth = s.W1 * scale * 0.5;
			double startAngle = s.A0 * DegreesToRadians;
			double endAngle = s.A1 * DegreesToRadians;
			double startRadius = s.R0 * scale;
			double endRadius = s.R1 * scale;
			double startSwellAngle = s.SA0 * DegreesToRadians;
			double endSwellAngle = s.SA1 * DegreesToRadians;
			double startSwellWidth = s.SW0 * scale;
			double endSwellWidth = s.SW1 * scale;
			double startSwellLength = s.SL0 * scale;
			double endSwellLength = s.SL1 * scale;

			// Swell widths are added outside the half-width, so each side widens by the full swell
			// width.
			halfStartWidth += startSwellWidth;
			halfEndWidth += endSwellWidth;

			// On circular gauges start and end are exchanged. halfStart/halfEnd are already
			// swapped, so the later code works on the exchanged sides.
			if (_owner.FlipShape)
			{
				// swap start and end
				CynoLioCustomShape.Swap(ref halfStartWidth, ref halfEndWidth);
				CynoLioCustomShape.Swap(ref endAngle, ref startAngle);
				CynoLioCustomShape.Swap(ref endRadius, ref startRadius);
				CynoLioCustomShape.Swap(ref endSwellAngle, ref startSwellAngle);
				CynoLioCustomShape.Swap(ref endSwellWidth, ref startSwellWidth);
				CynoLioCustomShape.Swap(ref endSwellLength, ref startSwellLength);
			}

			// adjust swells
			if (endSwellWidth > halfEndWidth)
			{
				endSwellWidth = halfEndWidth;
			}
			if (startSwellWidth > halfStartWidth)
			{
				startSwellWidth = halfStartWidth;
			}

			// validate angles
			if (endSwellWidth == 0)
				endSwellLength = 0;
			else if (endSwellLength == 0 && endSwellAngle >= endAngle)
			{
				halfEndWidth -= endSwellWidth;
				endSwellWidth = 0;
				endSwellAngle = 0;
			}
			if (startSwellWidth == 0)
				startSwellLength = 0;
			else if (startSwellLength == 0 && startSwellAngle >= startAngle)
			{
				halfStartWidth -= startSwellWidth;
				startSwellWidth = 0;
				startSwellAngle = 0;
			}

			// A point-sized cap cannot hold a rounded corner.
			if (halfEndWidth == 0)
				endRadius = 0;
			if (halfStartWidth == 0)
				startRadius = 0;

			double xMax = halfStartWidth < halfEndWidth ? halfEndWidth : halfStartWidth;
			// Below this length a corner is treated as degenerate and left unrounded. This avoids
			// dividing by a near-zero tangent length.
			const double radiusMin = 1e-11;

			// compute geometry
			double endPos = -length - position;
			double startPos = -position;
			Position pos1 = new Position(-halfStartWidth, startPos);
			Position pos0 = new Position(-halfEndWidth, endPos);
			Position pis0 = new Position(0, pos0.Dist);
			Position ori1 = new Position(0, pos1.Dist);

			double delta;
			// test edges
			if (endAngle == 0 && endRadius < 0 && -endRadius >= halfEndWidth)
			{
				delta = -endRadius - Math.Sqrt(endRadius * endRadius - halfEndWidth * halfEndWidth);
				length += delta;
				pos0.Dist -= delta;
				endPos -= delta;
			}
			else if (endAngle < 0)
			{
				delta = Math.Abs(Math.Tan(endAngle) * halfEndWidth);
				length += delta;
				pos0.Dist -= delta;
				endPos -= delta;
			}
			if (startAngle == 0 && startRadius < 0 && -startRadius >= halfStartWidth)
			{
				delta = -startRadius - Math.Sqrt(startRadius * startRadius - halfStartWidth * halfStartWidth);
				length += delta;
				pos1.Dist += delta;
				startPos += delta;
			}
			else if (startAngle < 0)
			{
				delta = Math.Abs(Math.Tan(startAngle) * halfStartWidth);
				length += delta;
				pos1.Dist += delta;
				startPos += delta;
			}

			// test swell angles and update length
			if (endSwellAngle > 0 && endSwellWidth > 0)
				length += Math.Tan(endSwellAngle) * endSwellWidth;
			if (startSwellAngle > 0 && startSwellWidth > 0)
				length += Math.Tan(startSwellAngle) * startSwellWidth;

			// update shape's bounds
			info.X = -xMax;
			info.Height = xMax + xMax;
			info.Y = endPos;
			info.Width = startPos - endPos;

			// update tips
			if (endAngle > 0)
			{
				delta = halfEndWidth * Math.Tan(endAngle);
				if (delta > length)
				{
					delta = length;
					endAngle = Math.Atan(delta / halfEndWidth);
				}
				length -= delta;
				pos0.Dist += delta;
			}
			if (startAngle > 0)
			{
				delta = halfStartWidth * Math.Tan(startAngle);
				if (delta > length)
				{
					delta = length;
					startAngle = Math.Atan(delta / halfStartWidth);
				}
				length -= delta;
				pos1.Dist -= delta;
			}

			// Negative swell angles consume length the same way and are flattened when they
			// overrun it.
			if (endSwellAngle < 0 && endSwellWidth > 0)
			{
				delta = -endSwellWidth * Math.Tan(endSwellAngle);
				if (delta > length)
				{
					delta = length;
					endSwellAngle = -Math.Atan(delta / endSwellWidth);
				}
				length -= delta;
			}

			if (startSwellAngle < 0 && startSwellWidth > 0)
			{
				delta = -startSwellWidth * Math.Tan(startSwellAngle);
				if (delta > length)
				{
					delta = length;
					startSwellAngle = -Math.Atan(delta / startSwellWidth);
				}
				length -= delta;
			}

			// The end swell gets first claim on what remains, and the start swell gets whatever is
			// left after it.
			if (endSwellLength > length)
			{
				endSwellLength = length;
			}
			length -= endSwellLength;

			if (startSwellLength > length)
			{
				startSwellLength = length;
			}

			// Eight copies of the corner points. a–d are around the end cap and e–h around the
			// start cap, and each one is moved separately below.
			Position pos0a = new Position(pos0.Ang, pos0.Dist);
			Position pos0b = new Position(pos0.Ang, pos0.Dist);
			Position pos0c = new Position(pos0.Ang, pos0.Dist);
			Position pos0d = new Position(pos0.Ang, pos0.Dist);
			Position pos0e = new Position(pos1.Ang, pos1.Dist);
			Position pos0f = new Position(pos1.Ang, pos1.Dist);
			Position pos0g = new Position(pos1.Ang, pos1.Dist);
			Position pos0h = new Position(pos1.Ang, pos1.Dist);
			if (endSwellWidth > 0)
			{
				pos0c.Dist += endSwellLength;
				pos0d.Ang += endSwellWidth;
				pos0d.Dist = pos0c.Dist - endSwellWidth * Math.Tan(endSwellAngle);
			}

			if (startSwellWidth > 0)
			{
				pos0g.Dist -= startSwellLength;
				pos0h.Ang += startSwellWidth;
				pos0h.Dist = pos0g.Dist + startSwellWidth * Math.Tan(startSwellAngle);
			}

			double cornerAngle;
			double tanHalf;
			double tangentLength;
			double limit;
			double factor;
			double sweep;

			// end cap
			double endArcAngle;
			// These cases pick the edge that meets the cap: the side line to the opposite corner,
			// the slanted swell edge, or the straight swell run. That edge gives the corner angle,
			// and length caps the tangent.
			if (endSwellWidth == 0)
			{
				length = pos0.Calc(pos0h);
				endArcAngle = HalfPI - Math.Asin((pos0.Ang - pos0h.Ang) / length);
			}
			else if (endSwellLength == 0)
			{
				length = pos0c.Calc(pos0d);
				endArcAngle = endSwellAngle + Math.PI;
			}
			else
			{
				length = endSwellLength;
				endArcAngle = HalfPI;
			}

			Position endArcCenter = new Position();
			bool endOnArc = false;
			cornerAngle = Math.Abs(endArcAngle - endAngle);

			// Curved-cap case. The arc replaces the tip entirely, and its angles are converted to
			// degrees for GDI+.
			if (endRadius < 0 && -endRadius >= halfEndWidth && endAngle == 0)
			{
				endRadius = -endRadius;
				endArcAngle = Math.Asin(halfEndWidth / endRadius) * RadiansToDegrees;
				endAngle = endArcAngle * -2;
				endArcAngle += 90;
				endArcCenter.Ang = 0;
				endArcCenter.Dist = pos0.Dist - Math.Sqrt(endRadius * endRadius - halfEndWidth * halfEndWidth);
				endOnArc = true;
			}
			else if (length < radiusMin || cornerAngle == 0 || cornerAngle >= Math.PI)
				endRadius = 0;
			else if (endRadius > 0)
			{
				tanHalf = Math.Tan(cornerAngle * 0.5);
				limit = pis0.Calc(pos0);
				tangentLength = tanHalf * endRadius;
				// The rounding would overshoot the centre line on a flat cap. Instead the corner
				// becomes a single arc centred on the axis, and the side is cut where it meets
				// that arc.
				if (endAngle == 0 && tangentLength > limit)
				{
					double sinCos = Math.Sin(endArcAngle) * endRadius - Math.Cos(endArcAngle) * halfEndWidth;
					factor = sinCos - Math.Sqrt(sinCos * sinCos - halfEndWidth * halfEndWidth);
					if (factor <= length)
					{
						pos0a.Ang -= Math.Cos(endArcAngle) * factor;
						factor *= Math.Sin(endArcAngle);
						pos0a.Dist += factor;

						endArcAngle = Math.Acos((endRadius - factor) / endRadius) * RadiansToDegrees;
						endAngle = endArcAngle + endArcAngle;
						endArcAngle = 270 - endArcAngle;
						endArcCenter.Ang = 0;
						endArcCenter.Dist = pos0.Dist + endRadius;
						endOnArc = true;
					}
				}
				if (!endOnArc)
				{
					// The tangent is clamped to both the available edge length and the half-cap.
					// The radius shrinks to match, so the arc stays tangent to both edges.
					if (length < limit)
						limit = length;
					if (tangentLength > limit)
					{
						tangentLength = limit;
						endRadius = tangentLength / tanHalf;
					}

					pos0a.Ang -= tangentLength * Math.Cos(endArcAngle);
					pos0a.Dist += tangentLength * Math.Sin(endArcAngle);
					pos0b.Ang += tangentLength * Math.Cos(endAngle);
					pos0b.Dist -= tangentLength * Math.Sin(endAngle);

					// The sign of the sweep decides which side of the corner the arc centre lies
					// on. The result is stored in degrees because AddArc takes degrees.
					sweep = endArcAngle - endAngle;
					if (sweep > 0)
					{
						endArcCenter.Ang = pos0a.Ang + endRadius * Math.Cos(HalfPI - endArcAngle);
						endArcCenter.Dist = pos0a.Dist + endRadius * Math.Sin(HalfPI - endArcAngle);
					}
					else
					{
						endArcCenter.Ang = pos0a.Ang - endRadius * Math.Cos(HalfPI - endArcAngle);
						endArcCenter.Dist = pos0a.Dist - endRadius * Math.Sin(HalfPI - endArcAngle);
					}

					endAngle = sweep * RadiansToDegrees;
					endArcAngle = 270 - endArcAngle * RadiansToDegrees;
					if (sweep < 0)
						endArcAngle -= 180;
				}
			}

			// start cap
			double startArcAngle;
			if (startSwellWidth == 0)
			{
				if (endSwellWidth == 0)
				{
					length = pos1.Calc(pos0a);
					startArcAngle = HalfPI - Math.Asin((pos1.Ang - pos0a.Ang) / length);
				}
				else
				{
					length = pos1.Calc(pos0d);
					startArcAngle = HalfPI - Math.Asin((pos1.Ang - pos0d.Ang) / length);
				}
			}
			else if (startSwellLength == 0)
			{
				length = pos0g.Calc(pos0h);
				startArcAngle = startSwellAngle + Math.PI;
			}
			else
			{
				length = startSwellLength;
				startArcAngle = HalfPI;
			}

			// The start-cap corners are mirrored so that the start geometry below can use the same
			// formulas as the end cap.
			pos0e.Ang = -pos0e.Ang;
			pos0f.Ang = -pos0f.Ang;
			pos0g.Ang = -pos0g.Ang;
			pos0h.Ang = -pos0h.Ang;

			Position startArcCenter = new Position();
			bool startOnArc = false;
			cornerAngle = Math.Abs(startArcAngle - startAngle);
			if (startRadius < 0 && -startRadius >= halfStartWidth && startAngle == 0)
			{
				startRadius = -startRadius;
				startArcAngle = Math.Asin(halfStartWidth / startRadius) * RadiansToDegrees;
				startAngle = startArcAngle * -2;
				startArcAngle += 270;
				startArcCenter.Ang = 0;
				startArcCenter.Dist = Math.Sqrt(startRadius * startRadius - halfStartWidth * halfStartWidth) + pos1.Dist;
				startOnArc = true;
			}
			else if (length < radiusMin || cornerAngle == 0 || cornerAngle >= Math.PI)
				startRadius = 0;
			else if (startRadius > 0)
			{
				tanHalf = Math.Tan(cornerAngle * 0.5);
				limit = ori1.Calc(pos1);
				tangentLength = tanHalf * startRadius;
				if (startAngle == 0 && tangentLength > limit)
				{
					double sinCos = Math.Sin(startArcAngle) * startRadius - Math.Cos(startArcAngle) * halfStartWidth;
					factor = sinCos - Math.Sqrt(sinCos * sinCos - halfStartWidth * halfStartWidth);
					if (factor <= length)
					{
						pos0e.Ang += factor * Math.Cos(startArcAngle);
						factor *= Math.Sin(startArcAngle);
						pos0e.Dist -= factor;

						startArcAngle = Math.Acos((startRadius - factor) / startRadius) * RadiansToDegrees;
						startAngle = startArcAngle + startArcAngle;
						startArcAngle = 90 - startArcAngle;
						startArcCenter.Ang = 0;
						startArcCenter.Dist = pos1.Dist - startRadius;
						startOnArc = true;
					}
				}

				if (!startOnArc)
				{
					if (length < limit)
						limit = length;
					if (tangentLength > limit)
					{
						tangentLength = limit;
						startRadius = tangentLength / tanHalf;
					}

					pos0e.Ang += tangentLength * Math.Cos(startArcAngle);
					pos0e.Dist -= tangentLength * Math.Sin(startArcAngle);
					pos0f.Ang -= tangentLength * Math.Cos(startAngle);
					pos0f.Dist += tangentLength * Math.Sin(startAngle);

					sweep = startArcAngle - startAngle;
					if (sweep > 0)
					{
						startArcCenter.Ang = pos0e.Ang - startRadius * Math.Cos(HalfPI - startArcAngle);
						startArcCenter.Dist = pos0e.Dist - startRadius * Math.Sin(HalfPI - startArcAngle);
					}
					else
					{
						startArcCenter.Ang = pos0e.Ang + startRadius * Math.Cos(HalfPI - startArcAngle);
						startArcCenter.Dist = pos0e.Dist + startRadius * Math.Sin(HalfPI - startArcAngle);
					}

					startAngle = sweep * RadiansToDegrees;
					startArcAngle = 90 - startArcAngle * RadiansToDegrees;
					if (sweep < 0)
						startArcAngle += 180;
				}
			}

			// Initialize path
			GraphicsPath path = new GraphicsPath();

			// The path begins at the start corner on the right side: the rounded start corner, or
			// the swell corner if there is a swell.
			if (startSwellWidth == 0)
			{
				pos1.Ang = -pos0e.Ang;
				pos1.Dist = pos0e.Dist;
			}
			else
			{
				pos1.Ang = -pos0h.Ang;
				pos1.Dist = pos0h.Dist;
			}

			// right side up to the end cap
			if (endSwellWidth == 0)
			{
				path.AddLine(pos1.ToPoint(), pos0a.ToPoint());
			}
			else if (endSwellLength == 0)
			{
				path.AddLine(pos1.ToPoint(), pos0d.ToPoint());
				path.AddLine(pos0d.ToPoint(), pos0a.ToPoint());

				// Points are mirrored after use so that the left side can be drawn with the same
				// points in reverse order.
				pos0d.Ang = -pos0d.Ang;
			}
			else
			{
				path.AddLine(pos1.ToPoint(), pos0d.ToPoint());
				path.AddLine(pos0d.ToPoint(), pos0c.ToPoint());
				path.AddLine(pos0c.ToPoint(), pos0a.ToPoint());

				pos0d.Ang = -pos0d.Ang;
				pos0c.Ang = -pos0c.Ang;
			}

			// end cap
			if (halfEndWidth > 0)
			{
				if (endRadius > 0)
				{
					path.AddArc(
						(float)(endArcCenter.Ang - endRadius),
						(float)(endArcCenter.Dist - endRadius),
						(float)(endRadius + endRadius),
						(float)(endRadius + endRadius),
						(float)endArcAngle,
						(float)endAngle);
				}

				// On a curved cap the single arc already spans both sides. Otherwise the tip lines
				// meet at pis0, and a mirrored second arc rounds the other corner.
				if (!endOnArc)
				{
					path.AddLine(pos0b.ToPoint(), pis0.ToPoint());
					pos0b.Ang = -pos0b.Ang;
					path.AddLine(pis0.ToPoint(), pos0b.ToPoint());
					if (endRadius > 0)
					{
						endArcCenter.Ang = -endArcCenter.Ang;
						// Reflects the arc across the axis: the start angle becomes 180 - start -
						// sweep with the same sweep.
						endArcAngle = 180 - endArcAngle - endAngle;
						path.AddArc(
							(float)(endArcCenter.Ang - endRadius),
							(float)(endArcCenter.Dist - endRadius),
							(float)(endRadius + endRadius),
							(float)(endRadius + endRadius),
							(float)endArcAngle,
							(float)endAngle);
					}
				}
				pos0a.Ang = -pos0a.Ang;
			}

			pos1.Ang = -pos1.Ang;

			// left side back to the start cap
			if (endSwellWidth == 0)
			{
				path.AddLine(pos0a.ToPoint(), pos1.ToPoint());
			}
			else if (endSwellLength == 0)
			{
				path.AddLine(pos0a.ToPoint(), pos0d.ToPoint());
				path.AddLine(pos0d.ToPoint(), pos1.ToPoint());
			}
			else
			{
				path.AddLine(pos0a.ToPoint(), pos0c.ToPoint());
				path.AddLine(pos0c.ToPoint(), pos0d.ToPoint());
				path.AddLine(pos0d.ToPoint(), pos1.ToPoint());
			}

			if (startSwellWidth > 0)
			{
				if (startSwellLength == 0)
				{
					path.AddLine(pos0h.ToPoint(), pos0e.ToPoint());
					pos0h.Ang = -pos0h.Ang;
				}
				else
				{
					path.AddLine(pos0h.ToPoint(), pos0g.ToPoint());
					path.AddLine(pos0g.ToPoint(), pos0e.ToPoint());
					pos0h.Ang = -pos0h.Ang;
					pos0g.Ang = -pos0g.Ang;
				}
			}

			// start cap
			if (halfStartWidth > 0)
			{
				if (startRadius > 0)
				{
					path.AddArc(
						(float)(startArcCenter.Ang - startRadius),
						(float)(startArcCenter.Dist - startRadius),
						(float)(startRadius + startRadius),
						(float)(startRadius + startRadius),
						(float)startArcAngle,
						(float)startAngle);
				}

				if (!startOnArc)
				{
					path.AddLine(pos0f.ToPoint(), ori1.ToPoint());
					pos0f.Ang = -pos0f.Ang;
					path.AddLine(ori1.ToPoint(), pos0f.ToPoint());
					if (startRadius > 0)
					{
						startArcCenter.Ang = -startArcCenter.Ang;
						startArcAngle = 180 - startArcAngle - startAngle;
						path.AddArc(
							(float)(startArcCenter.Ang - startRadius),
							(float)(startArcCenter.Dist - startRadius),
							(float)(startRadius + startRadius),
							(float)(startRadius + startRadius),
							(float)startArcAngle,
							(float)startAngle);
					}
				}
				pos0e.Ang = -pos0e.Ang;
			}

			// Closes the start swell back toward the first point. The figure is closed after
			// this.
			if (startSwellWidth > 0)
			{
				if (startSwellLength == 0)
					path.AddLine(pos0e.ToPoint(), pos0h.ToPoint());
				else
				{
					path.AddLine(pos0e.ToPoint(), pos0g.ToPoint());
					path.AddLine(pos0g.ToPoint(), pos0h.ToPoint());
				}
			}
			path.CloseFigure();

			return path;
		}

		private static void Swap(ref double a, ref double b)
		{
			double swap = a;
			a = b;
			b = swap;
		}

		/// <summary>
		/// Working copy of a shape's values. W is width, A is angle, R is radius, and SA, SW and SL
		/// are the swell angle, width and length. Suffix 0 is start and 1 is end.
		/// </summary>
		private struct SectorData
		{
			internal double W0, W1, A0, A1, R0, R1, SA0, SA1, SW0, SW1, SL0, SL1;

			/// <summary>
			/// Same rule as the Thickness setter, but unrounded and on a copy, so the common shape
			/// itself is never changed.
			/// </summary>
			internal void ScaleMatrix(double thickness, CommonShape cs)
			{
				double curThickness = Math.Max(W0, W1);
				if (curThickness != thickness)
				{
					if (curThickness == 0 || thickness == 0)
					{
						W0 = thickness;
						W1 = thickness;
					}
					else
					{
						double ratio = thickness / curThickness;

						// scale w, sw
						W0 *= ratio;
						SL0 *= ratio;
						SW0 *= ratio;
						if (cs.ScaleStartRadius)
						{
							// scale r
							R0 *= ratio;
						}

						// scale w, sw
						W1 *= ratio;
						SL1 *= ratio;
						SW1 *= ratio;
						if (cs.ScaleEndRadius)
						{
							// scale r
							R1 *= ratio;
						}
					}
				}
			}
		}

		/// <summary>
		/// Preset and property angles are in degrees. The geometry uses radians, and AddArc takes
		/// degrees again.
		/// </summary>
		private const double DegreesToRadians = Math.PI / 180;
		private const double RadiansToDegrees = 180 / Math.PI;
		private const double HalfPI = Math.PI * 0.5;

		#endregion

	}
}
