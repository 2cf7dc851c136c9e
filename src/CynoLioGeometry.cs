using System;
using System.Collections.Generic;

namespace C1.Win.CynoLio
{
	#region CynoLioGeometry
	/// <summary>
	/// The pixel layout of a gauge, worked out from the gauge's projection (its bounds in the
	/// control) and its own properties. A gauge creates one with CreateGeometry and refreshes it
	/// before each paint; decorators, pointers and caps read it back through
	/// <see cref="CynoLioBase.InternalState"/>.
	/// </summary>
	internal abstract class CynoLioGeometry
	{
		#region fields

		private double _scaleFactor;

		// Values already taken by the scale decorators of each sequence number during the
		// current paint. Labels and marks keep separate lists, so a label and a mark of the same
		// sequence can share a value while two marks cannot.
		private Dictionary<int, List<double>> _sequenceValues = new Dictionary<int, List<double>>();
		private Dictionary<int, List<double>> _values = new Dictionary<int, List<double>>();
		// The lists of the normal pass while a shadow pass records its values apart.
		private Dictionary<int, List<double>> _savedSequenceValues;
		private Dictionary<int, List<double>> _savedValues;
		// The lists as they were when the cached background was painted.
		private Dictionary<int, List<double>> _cachedSequenceValues;
		private Dictionary<int, List<double>> _cachedValues;

		#endregion fields

		/// <summary>
		/// Pixels per logical unit of the gauge: locations, radii and offsets given in logical
		/// units are multiplied by it. On a linear gauge it is signed (negative when the
		/// transversal axis is inverted); on a radial gauge it is the dial radius divided by 100.
		/// </summary>
		internal double ScaleFactor
		{
			get { return _scaleFactor; }
			set { _scaleFactor = value; }
		}

		/// <summary>
		/// Returns the list of values that labels of sequence <paramref name="sequence"/> have
		/// already used in this paint. A negative sequence shares nothing: it gets a new empty list.
		/// </summary>
		internal List<double> GetSequenceValues(int sequence)
		{
			return GetList(_sequenceValues, sequence);
		}

		/// <summary>
		/// Returns the list of values that marks of sequence <paramref name="sequence"/> have
		/// already used in this paint. A negative sequence shares nothing: it gets a new empty list.
		/// </summary>
		internal List<double> GetValues(int sequence)
		{
			return GetList(_values, sequence);
		}

		private static List<double> GetList(Dictionary<int, List<double>> lists, int sequence)
		{
			if (sequence < 0)
				return new List<double>();
			List<double> list;
			if (!lists.TryGetValue(sequence, out list))
			{
				list = new List<double>();
				lists.Add(sequence, list);
			}
			return list;
		}

		/// <summary>
		/// Forgets the values used by all sequences; called once at the start of each paint.
		/// </summary>
		internal void ResetSequences()
		{
			_sequenceValues = new Dictionary<int, List<double>>();
			_values = new Dictionary<int, List<double>>();
			_savedSequenceValues = null;
			_savedValues = null;
		}

		/// <summary>
		/// Starts a pass (the shadow pass) whose used values are kept apart from those of the
		/// normal pass. It starts from a copy of the values used so far.
		/// </summary>
		internal void BeginSeparatePass()
		{
			if (_savedValues != null)
				return;
			_savedSequenceValues = _sequenceValues;
			_savedValues = _values;
			_sequenceValues = Copy(_savedSequenceValues);
			_values = Copy(_savedValues);
		}

		/// <summary>
		/// Ends the pass started by <see cref="BeginSeparatePass"/>: its values are dropped and the
		/// values of the normal pass are in use again.
		/// </summary>
		internal void EndSeparatePass()
		{
			if (_savedValues == null)
				return;
			_sequenceValues = _savedSequenceValues;
			_values = _savedValues;
			_savedSequenceValues = null;
			_savedValues = null;
		}

		/// <summary>
		/// Stores the values used so far, those of the decorators painted into the cached
		/// background.
		/// </summary>
		internal void StoreSequences()
		{
			_cachedSequenceValues = Copy(_sequenceValues);
			_cachedValues = Copy(_values);
		}

		/// <summary>
		/// Gives back the values stored by <see cref="StoreSequences"/>, for a paint that reuses the
		/// cached background without painting its decorators again.
		/// </summary>
		internal void RestoreSequences()
		{
			if (_cachedValues == null)
				return;
			_sequenceValues = Copy(_cachedSequenceValues);
			_values = Copy(_cachedValues);
		}

		private static Dictionary<int, List<double>> Copy(Dictionary<int, List<double>> lists)
		{
			Dictionary<int, List<double>> copy = new Dictionary<int, List<double>>();
			foreach (KeyValuePair<int, List<double>> pair in lists)
				copy.Add(pair.Key, new List<double>(pair.Value));
			return copy;
		}

		/// <summary>
		/// Recomputes the layout for a gauge projected onto the pixel rectangle
		/// (<paramref name="x"/>, <paramref name="y"/>, <paramref name="width"/>, <paramref name="height"/>).
		/// </summary>
		internal abstract void Update(double x, double y, double width, double height);
	}
	#endregion CynoLioGeometry

	#region CynoLioGeometryLinear
	/// <summary>
	/// The pixel layout of a <see cref="C1LinearGauge"/>. The longitudinal (value) axis runs along
	/// X for a horizontal gauge and along Y for a vertical one; the transversal axis is the other
	/// one. Fractions of the gauge properties are measured from the left or top edge.
	/// </summary>
	internal sealed class CynoLioGeometryLinear : CynoLioGeometry
	{
		private C1LinearGauge _linear;
		private double _pixelFactor;
		private double _axisStart;
		private double _axisLength;
		private double _crossOrigin;
		private double _offPosition = double.NaN;
		private bool _vertical;

		internal CynoLioGeometryLinear(C1LinearGauge gauge)
		{
			_linear = gauge;
		}

		/// <summary>
		/// Pixels per logical unit for sizes (lengths, widths, borders, images): the magnitude of
		/// <see cref="CynoLioGeometry.ScaleFactor"/>, never negative.
		/// </summary>
		internal double PixelFactor
		{
			get { return _pixelFactor; }
			set { _pixelFactor = value; }
		}

		/// <summary>
		/// Pixel coordinate on the longitudinal axis where the relative value 0 lies. The pixel of
		/// a relative value r is AxisLength * r + AxisStart.
		/// </summary>
		internal double AxisStart
		{
			get { return _axisStart; }
			set { _axisStart = value; }
		}

		/// <summary>
		/// Signed length in pixels of the longitudinal axis (relative value 0 to 1). It is negative
		/// when the axis runs toward smaller coordinates (negative AxisLength or IsReversed).
		/// </summary>
		internal double AxisLength
		{
			get { return _axisLength; }
			set { _axisLength = value; }
		}

		/// <summary>
		/// Pixel coordinate on the transversal axis where the logical offset 0 lies. The pixel of a
		/// logical offset o is o * ScaleFactor + CrossOrigin.
		/// </summary>
		internal double CrossOrigin
		{
			get { return _crossOrigin; }
			set { _crossOrigin = value; }
		}

		/// <summary>
		/// Pixel coordinate on the longitudinal axis used for a NaN value, or NaN when the gauge
		/// has no off position.
		/// </summary>
		internal double OffPosition
		{
			get { return _offPosition; }
			set { _offPosition = value; }
		}

		/// <summary>
		/// True when the value axis is vertical.
		/// </summary>
		internal bool Vertical
		{
			get { return _vertical; }
			set { _vertical = value; }
		}

		/// <summary>
		/// True when the transversal axis is inverted (negative BaseFactor): alignment offsets are
		/// negated, In and Out swap sides and shapes are turned the other way round.
		/// </summary>
		internal bool Mirrored
		{
			get { return ScaleFactor < 0; }
		}

		/// <summary>
		/// True when the value axis runs toward smaller coordinates: orthogonal offsets (along the
		/// value axis) are negated.
		/// </summary>
		internal bool Reversed
		{
			get { return _axisLength < 0; }
		}

		/// <summary>
		/// True when a band drawn along the value axis must be turned by half a turn to follow it,
		/// which is the case exactly when the value axis runs toward smaller coordinates.
		/// </summary>
		internal bool InsideIn
		{
			get { return _axisLength < 0; }
		}

		/// <summary>
		/// Example: a horizontal gauge projected on (10, 20, 200, 100) with the defaults (AxisStart
		/// 0.05, AxisLength 0.9, BaseOrigin 0.09, BaseFactor 0.82) gets AxisStart 20, AxisLength
		/// 180, CrossOrigin 29 and ScaleFactor 0.82.
		/// </summary>
		internal override void Update(double x, double y, double width, double height)
		{
			C1LinearGauge gauge = _linear;
			_vertical = gauge.Orientation == CynoLioOrientation.Vertical;

			double alongStart = _vertical ? y : x;
			double alongSize = _vertical ? height : width;
			double crossStart = _vertical ? x : y;
			double crossSize = _vertical ? width : height;

			// IsReversed swaps the ends of the axis in fraction space, as IsValueOff does.
			double start = gauge.AxisStart;
			double length = gauge.AxisLength;
			if (gauge.IsReversed)
			{
				start += length;
				length = -length;
			}

			_axisStart = alongStart + start * alongSize;
			_axisLength = length * alongSize;

			double off = gauge.OffPosition;
			_offPosition = double.IsNaN(off) ? double.NaN : alongStart + off * alongSize;

			_crossOrigin = crossStart + gauge.BaseOrigin * crossSize;
			// BaseFactor spans 100 logical units.
			ScaleFactor = gauge.BaseFactor * crossSize / 100.0;
			_pixelFactor = Math.Abs(ScaleFactor);
		}
	}
	#endregion CynoLioGeometryLinear

	#region CynoLioGeometryRadial
	/// <summary>
	/// The pixel layout of a <see cref="C1RadialGauge"/>. Angles are in degrees, clockwise on the
	/// screen, with 0 pointing right (the +X axis), as used by Math.Cos/Math.Sin in device space.
	/// </summary>
	internal sealed class CynoLioGeometryRadial : CynoLioGeometry
	{
		private C1RadialGauge _radial;
		private double _centerX;
		private double _centerY;
		private double _startAngle;
		private double _sweepAngle;
		private double _offAngle = double.NaN;

		internal CynoLioGeometryRadial(C1RadialGauge gauge)
		{
			_radial = gauge;
		}

		/// <summary>
		/// X coordinate (pixels) of the pointer origin, the centre of the dial.
		/// </summary>
		internal double CenterX
		{
			get { return _centerX; }
			set { _centerX = value; }
		}

		/// <summary>
		/// Y coordinate (pixels) of the pointer origin, the centre of the dial.
		/// </summary>
		internal double CenterY
		{
			get { return _centerY; }
			set { _centerY = value; }
		}

		/// <summary>
		/// Device angle (degrees) of the relative value 0. The angle of a relative value r is
		/// SweepAngle * r + StartAngle.
		/// </summary>
		internal double StartAngle
		{
			get { return _startAngle; }
			set { _startAngle = value; }
		}

		/// <summary>
		/// Signed sweep (degrees) from relative value 0 to 1; negative runs counter-clockwise.
		/// </summary>
		internal double SweepAngle
		{
			get { return _sweepAngle; }
			set { _sweepAngle = value; }
		}

		/// <summary>
		/// Device angle (degrees) of the pointer when the value is NaN, or NaN when the gauge has
		/// no off angle.
		/// </summary>
		internal double OffAngle
		{
			get { return _offAngle; }
			set { _offAngle = value; }
		}

		/// <summary>
		/// Example: a gauge projected on (0, 0, 200, 100) with the defaults (PointerOriginX/Y 0.5,
		/// Radius 0.5, StartAngle -135, SweepAngle 270) gets the centre (100, 50), ScaleFactor 0.5,
		/// StartAngle -225 (pointing down-left) and SweepAngle 270.
		/// </summary>
		internal override void Update(double x, double y, double width, double height)
		{
			C1RadialGauge gauge = _radial;
			_centerX = x + gauge.PointerOriginX * width;
			_centerY = y + gauge.PointerOriginY * height;
			// The dial radius is 100 logical units.
			ScaleFactor = gauge.Radius * Math.Min(width, height) / 100.0;

			// The public angles count from the top (12 o'clock); device angles from the right.
			double start = gauge.StartAngle - 90.0;
			double sweep = gauge.SweepAngle;
			if (gauge.IsReversed)
			{
				start += sweep;
				sweep = -sweep;
			}
			_startAngle = start;
			_sweepAngle = sweep;

			double off = gauge.OffAngle;
			_offAngle = double.IsNaN(off) ? double.NaN : off - 90.0;
		}
	}
	#endregion CynoLioGeometryRadial
}
