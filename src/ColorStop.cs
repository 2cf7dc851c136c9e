using System;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/// <summary>
	/// A color at a position on a scale: one stop of a value-color list. The color at a point
	/// between two stops is found with <see cref="Blend"/>.
	/// </summary>
	/// <remarks>
	/// It is a class, so that a variable can hold null before the first stop is known.
	/// </remarks>
	internal class ColorStop
	{
		private int _color;
		private float _position;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorStop"/> class.
		/// </summary>
		/// <param name="color">The color of the stop.</param>
		/// <param name="position">The position of the stop (a value, pixel or angle, as the caller chooses).</param>
		internal ColorStop(Color color, float position)
		{
			_color = color.ToArgb();
			_position = position;
		}

		/// <summary>
		/// Gets the color of the stop as a 32-bit ARGB value.
		/// </summary>
		internal int Color
		{
			get { return _color; }
		}

		/// <summary>
		/// Gets the position of the stop.
		/// </summary>
		internal float Position
		{
			get { return _position; }
		}

		/// <summary>
		/// Returns the color at a point between this stop and the next one.
		/// </summary>
		/// <param name="position">
		/// The relative position of the point between this stop (0) and <paramref name="next"/> (1).
		/// Values outside that range are clamped.
		/// </param>
		/// <param name="next">The next stop. If it is null, the color of this stop is returned.</param>
		/// <param name="falloff">
		/// <see cref="CynoLioValueColorFalloff.Linear"/> blends each of the alpha, red, green and blue
		/// components linearly; <see cref="CynoLioValueColorFalloff.None"/> keeps the color of this stop.
		/// </param>
		/// <returns>The color as a 32-bit ARGB value.</returns>
		/// <remarks>
		/// For example, halfway from opaque black (FF000000) to opaque white (FFFFFFFF) gives FF808080:
		/// each component is rounded to the nearest integer.
		/// </remarks>
		internal int Blend(float position, ColorStop next, CynoLioValueColorFalloff falloff)
		{
			if (falloff == CynoLioValueColorFalloff.None || next == null)
				return _color;
			// NaN fails both tests below and is treated as 0.
			float t = position;
			if (!(t > 0f))
				return _color;
			if (t >= 1f)
				return next._color;
			int c1 = _color;
			int c2 = next._color;
			int result = 0;
			// Each 8-bit component is blended on its own, from the lowest byte (blue) up to alpha.
			for (int shift = 0; shift < 32; shift += 8)
			{
				int v1 = (c1 >> shift) & 0xFF;
				int v2 = (c2 >> shift) & 0xFF;
				int v = (int)Math.Round(v1 + (v2 - v1) * (double)t, MidpointRounding.AwayFromZero);
				result |= (v & 0xFF) << shift;
			}
			return result;
		}
	}
}
