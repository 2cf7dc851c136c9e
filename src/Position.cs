using System;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// A point in the outline of a shape: <see cref="Ang"/> is the offset across the shape's axis
	/// and <see cref="Dist"/> the distance along it.
	/// </summary>
	/// <remarks>
	/// The outline is built with the axis on the y-axis, so <see cref="Ang"/> becomes the
	/// x-coordinate and <see cref="Dist"/> the y-coordinate of the point
	/// (see <see cref="ToPoint"/>).
	/// </remarks>
	internal class Position
	{
		private double _ang;
		private double _dist;

		/// <summary>
		/// Initializes a new instance of the <see cref="Position"/> class at the origin.
		/// </summary>
		internal Position()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Position"/> class.
		/// </summary>
		/// <param name="ang">The offset across the axis (the x-coordinate).</param>
		/// <param name="dist">The distance along the axis (the y-coordinate).</param>
		internal Position(double ang, double dist)
		{
			_ang = ang;
			_dist = dist;
		}

		/// <summary>
		/// Gets or sets the offset across the axis (the x-coordinate).
		/// </summary>
		internal double Ang
		{
			get { return _ang; }
			set { _ang = value; }
		}

		/// <summary>
		/// Gets or sets the distance along the axis (the y-coordinate).
		/// </summary>
		internal double Dist
		{
			get { return _dist; }
			set { _dist = value; }
		}

		/// <summary>
		/// Returns the distance between this point and another one.
		/// </summary>
		/// <param name="other">The other point.</param>
		/// <remarks>
		/// For example, (0, 0) and (3, 4) are 5 apart.
		/// </remarks>
		internal double Calc(Position other)
		{
			double dx = other._ang - _ang;
			double dy = other._dist - _dist;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Returns the point as a <see cref="PointF"/> (x = <see cref="Ang"/>, y = <see cref="Dist"/>).
		/// </summary>
		internal PointF ToPoint()
		{
			return new PointF((float)_ang, (float)_dist);
		}
	}
}
