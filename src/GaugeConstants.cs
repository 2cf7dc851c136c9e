/*
 * Defaults and numeric helpers shared across the gauge code. Most entries are double constants,
 * and a few are int, float or enum constants. Color is a struct that C# cannot declare const, so
 * the two colors are static readonly fields read at run time, as is the format string.
 */
using System;
using System.Drawing;

namespace C1.Win.CynoLio
{
	/*************************************************/
	internal static class GaugeConstants
	{
		internal const double default01 = 0.1;
		internal const double default02 = 10;
		internal const double default03 = 1;
		internal const double default04 = 0;
		internal const double default05 = 0;
		internal const double default06 = 0;
		internal const double default07 = 5;
		internal const double default08 = 1;
		internal const double default09 = 30;
		internal const double default10 = 10;
		internal const double default11 = 0;
		internal const double default12 = 100;
		internal const double default13 = 0;
		internal const double default14 = 0.5;
		internal const double default15 = 0.5;
		internal const double default16 = 0;
		internal const double default17 = 1;
		internal const double default18 = 0;
		internal const double default19 = 0;
		internal const double default20 = 1;
		internal const double default21 = 65;
		internal const double default22 = 0;
		internal const double default23 = 0;
		internal const double default24 = 1;
		internal const double default25 = 0;
		internal const double default26 = 0.9;
		internal const double default27 = 0.05;
		internal const double default28 = 0.82;
		internal const double default29 = 0.09;
		internal const double default30 = 0;
		internal const double default31 = 0;
		internal const double default32 = 0;
		internal const double default33 = 0;
		internal const double default34 = 0;
		internal const double default35 = 1;

		internal const double defaultRadialSpinAngle = 0;
		internal const double defaultRadialScaleRelativeLabelOffset = 9;
		internal const double default36 = 0.5;
		internal const double defaultRadialScaleRelativeSweepRadius = 0.46;
		/// <summary>
		/// -140 plus 280 is 140, so this start and sweep pair is symmetric about zero.
		/// </summary>
		internal const double defaultRadialScaleStartAngleForBand = -140;
		internal const double defaultRadialScaleSweepAngleForBand = 280;

		internal const double default37 = 45;
		internal const double default38 = 12;
		internal const double default39 = 1;
		internal const double default40 = 0;
		internal const double default41 = 10;
		internal const double default42 = 0;
		internal const double default43 = -20;
		internal const double default44 = 100;
		internal const double default45 = 0;

		/// <summary>
		/// The start of 45 plus the sweep of 270 below gives 315.
		/// </summary>
		internal const double radialScaleDefaultStartAngle = 45;
		internal const double radialScaleDefaultMin = 0;
		internal const double radialScaleDefaultMax = 100;

		/// <summary>
		/// -120 plus 240 is 120, which again gives a span symmetric about zero.
		/// </summary>
		internal const double rangeDefaultRadialStartAngle = -120;
		internal const double rangeDefaultRadialSweepAngle = 240;
		internal const double rangeDefaultRadialInnerRadius = 0.5;
		internal const double rangeDefaultLinearLength = 0;
		internal const double rangeDefaultLinearWidth = -1;
		internal const double rangeDefaultLinearOffsetX = 0;
		internal const double rangeDefaultLinearOffsetY = 0;

		internal const double defaultRadialPointerCapScale = 1;
		internal const double defaultRadialPointerOffset = 0;
		internal const double defaultRadialPointerNeedleBaseAngle = 90;
		internal const double defaultRadialPointerNeedleBaseWidth = -20;
		internal const double default46 = 20;

		internal const double defaultLinearPointerSize = 10;
		internal const double defaultLinearPointerLength = 14;
		internal const double defaultLinearPointerRelativeTail = 85;
		internal const double defaultLinearPointerRelativeSize = 5;
		internal const int	 default47 = 5;
		internal const int	 defaultLinearPointerPlacementProportion = 10000;

		internal const double radialScaleDefaultSweepAngle = 270;
		internal const double defaultDoubleMin = -1E33;
		internal const double tolerance = 1E-11;

		/// <summary>
		/// These coefficients convert between radians and degrees by multiplication. For example,
		/// RightAngle (π/2) times RadToDegCoef is 90, and 90 times DegToRadCoef gives π/2 back.
		/// TwoAngles is a full turn, 2π, which is 360 degrees.
		/// </summary>
		internal const double	RadToDegCoef = 180 / Math.PI;
		internal const double	DegToRadCoef = Math.PI / 180;
		internal const double	RightAngle = Math.PI / 2;
		internal const double	TwoAngles = 2 * Math.PI;

		/// <summary>
		/// Unlike the double constants around it, this value is a float and needs the f suffix.
		/// </summary>
		internal const float bandDefaultOffset = 0.1f;

		/// <summary>
		/// An enum member can be declared const because enums are constant types.
		/// </summary>
		internal const CynoLioHatchStyle defaultHatchStyle = CynoLioHatchStyle.Percent50;
		internal const double default48 = 0.6;

		/// <summary>
		/// Being static readonly rather than const, this string is read at run time instead of
		/// being copied into each use.
		/// </summary>
		internal static readonly string defaultFormatString = "G";
		internal static readonly Color defaultColor1 = Color.Yellow;
		internal static readonly Color defaultColor2 = Color.Fuchsia;
	}
}
