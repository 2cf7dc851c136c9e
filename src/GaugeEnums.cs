using System;

namespace C1.Win.CynoLio
{
	#region CynoLioAlignment
	/// <summary>
	/// Specifies where an element is placed relative to its reference line (for example, the axis
	/// of a linear gauge or the arc of a radial gauge).
	/// </summary>
	public enum CynoLioAlignment
	{
		/// <summary>
		/// The element lies inside (toward the center of a radial gauge).
		/// </summary>
		In,
		/// <summary>
		/// The element is centered on the reference line.
		/// </summary>
		Center,
		/// <summary>
		/// The element lies outside (away from the center of a radial gauge).
		/// </summary>
		Out
	}
	#endregion

	#region CynoLioBorderStyle
	/// <summary>
	/// Specifies the style of lines drawn with a border.
	/// </summary>
	/// <remarks>
	/// Every member except <see cref="None"/> corresponds to the
	/// <see cref="System.Drawing.Drawing2D.DashStyle"/> member of the same name.
	/// </remarks>
	public enum CynoLioBorderStyle
	{
		/// <summary>
		/// No border is drawn.
		/// </summary>
		None,
		/// <summary>
		/// A solid line.
		/// </summary>
		Solid,
		/// <summary>
		/// A line consisting of dashes.
		/// </summary>
		Dash,
		/// <summary>
		/// A line consisting of dots.
		/// </summary>
		Dot,
		/// <summary>
		/// A line consisting of a repeating dash-dot pattern.
		/// </summary>
		DashDot,
		/// <summary>
		/// A line consisting of a repeating dash-dot-dot pattern.
		/// </summary>
		DashDotDot
	}
	#endregion

	#region CynoLioBrushType
	/// <summary>
	/// Specifies the type of brush used to fill an element.
	/// </summary>
	public enum CynoLioBrushType
	{
		/// <summary>
		/// A brush of a single color.
		/// </summary>
		SolidColor,
		/// <summary>
		/// A gradient brush blending two colors.
		/// </summary>
		Gradient,
		/// <summary>
		/// A hatch brush with a foreground and a background color.
		/// </summary>
		Hatch,
		/// <summary>
		/// A brush that tiles a texture image.
		/// </summary>
		Texture
	}
	#endregion

	#region CynoLioClipOperation
	/// <summary>
	/// Specifies how a clipping shape is combined with the current clipping region.
	/// </summary>
	public enum CynoLioClipOperation
	{
		/// <summary>
		/// The clipping is ignored.
		/// </summary>
		None,
		/// <summary>
		/// The clipping region is replaced with the shape.
		/// </summary>
		Replace,
		/// <summary>
		/// The clipping region is intersected with the shape.
		/// </summary>
		Intersect,
		/// <summary>
		/// The clipping region is united with the shape.
		/// </summary>
		Union,
		/// <summary>
		/// The shape is excluded from the clipping region.
		/// </summary>
		Exclude,
		/// <summary>
		/// The clipping region becomes the area covered by either the region or the shape, but not both.
		/// </summary>
		Xor,
		/// <summary>
		/// The clipping region becomes the part of the shape that is outside the current region.
		/// </summary>
		Complement
	}
	#endregion

	#region CynoLioGradientDirection
	/// <summary>
	/// Specifies the direction of a gradient.
	/// </summary>
	public enum CynoLioGradientDirection
	{
		/// <summary>
		/// A gradient from left to right.
		/// </summary>
		Horizontal,
		/// <summary>
		/// A gradient from top to bottom.
		/// </summary>
		Vertical,
		/// <summary>
		/// A gradient from upper left to lower right.
		/// </summary>
		ForwardDiagonal,
		/// <summary>
		/// A gradient from upper right to lower left.
		/// </summary>
		BackwardDiagonal,
		/// <summary>
		/// A radial gradient whose ellipse is inscribed in the bounds.
		/// </summary>
		RadialInner,
		/// <summary>
		/// A radial gradient whose ellipse passes through the corners of the bounds.
		/// </summary>
		RadialOuter,
		/// <summary>
		/// A gradient from the center point toward the edges and corners of the bounds.
		/// </summary>
		CornerRay
	}
	#endregion

	#region CynoLioGradientFalloff
	/// <summary>
	/// Specifies how the colors of a gradient are distributed.
	/// </summary>
	public enum CynoLioGradientFalloff
	{
		/// <summary>
		/// An even transition from the first to the second color.
		/// </summary>
		Plain,
		/// <summary>
		/// A linear transition to the second color at the focus and back to the first color.
		/// </summary>
		Triangular,
		/// <summary>
		/// A transition based on a bell-shaped curve with its peak at the focus.
		/// </summary>
		SigmaBell
	}
	#endregion

	#region CynoLioHatchStyle
	/// <summary>
	/// Specifies the pattern of a hatch brush.
	/// </summary>
	/// <remarks>
	/// Each member has the same value as the <see cref="System.Drawing.Drawing2D.HatchStyle"/> member
	/// of the same name, so a value can be cast from one enumeration to the other.
	/// </remarks>
	public enum CynoLioHatchStyle
	{
		/// <summary>A pattern of horizontal lines.</summary>
		Horizontal = 0,
		/// <summary>A pattern of vertical lines.</summary>
		Vertical = 1,
		/// <summary>A pattern of lines on a diagonal from upper left to lower right.</summary>
		ForwardDiagonal = 2,
		/// <summary>A pattern of lines on a diagonal from upper right to lower left.</summary>
		BackwardDiagonal = 3,
		/// <summary>Horizontal and vertical lines that cross.</summary>
		Cross = 4,
		/// <summary>Forward and backward diagonal lines that cross.</summary>
		DiagonalCross = 5,
		/// <summary>A 5-percent hatch.</summary>
		Percent05 = 6,
		/// <summary>A 10-percent hatch.</summary>
		Percent10 = 7,
		/// <summary>A 20-percent hatch.</summary>
		Percent20 = 8,
		/// <summary>A 25-percent hatch.</summary>
		Percent25 = 9,
		/// <summary>A 30-percent hatch.</summary>
		Percent30 = 10,
		/// <summary>A 40-percent hatch.</summary>
		Percent40 = 11,
		/// <summary>A 50-percent hatch.</summary>
		Percent50 = 12,
		/// <summary>A 60-percent hatch.</summary>
		Percent60 = 13,
		/// <summary>A 70-percent hatch.</summary>
		Percent70 = 14,
		/// <summary>A 75-percent hatch.</summary>
		Percent75 = 15,
		/// <summary>An 80-percent hatch.</summary>
		Percent80 = 16,
		/// <summary>A 90-percent hatch.</summary>
		Percent90 = 17,
		/// <summary>Thin diagonal lines that slant to the right from top points to bottom points.</summary>
		LightDownwardDiagonal = 18,
		/// <summary>Thin diagonal lines that slant to the left from top points to bottom points.</summary>
		LightUpwardDiagonal = 19,
		/// <summary>Thick diagonal lines that slant to the right from top points to bottom points.</summary>
		DarkDownwardDiagonal = 20,
		/// <summary>Thick diagonal lines that slant to the left from top points to bottom points.</summary>
		DarkUpwardDiagonal = 21,
		/// <summary>Wide diagonal lines that slant to the right from top points to bottom points.</summary>
		WideDownwardDiagonal = 22,
		/// <summary>Wide diagonal lines that slant to the left from top points to bottom points.</summary>
		WideUpwardDiagonal = 23,
		/// <summary>Vertical lines that are spaced closer together than in <see cref="Vertical"/>.</summary>
		LightVertical = 24,
		/// <summary>Horizontal lines that are spaced closer together than in <see cref="Horizontal"/>.</summary>
		LightHorizontal = 25,
		/// <summary>Vertical lines spaced closer together than in <see cref="LightVertical"/>.</summary>
		NarrowVertical = 26,
		/// <summary>Horizontal lines spaced closer together than in <see cref="LightHorizontal"/>.</summary>
		NarrowHorizontal = 27,
		/// <summary>Thick vertical lines spaced closer together than in <see cref="Vertical"/>.</summary>
		DarkVertical = 28,
		/// <summary>Thick horizontal lines spaced closer together than in <see cref="Horizontal"/>.</summary>
		DarkHorizontal = 29,
		/// <summary>Dashed diagonal lines that slant to the right from top points to bottom points.</summary>
		DashedDownwardDiagonal = 30,
		/// <summary>Dashed diagonal lines that slant to the left from top points to bottom points.</summary>
		DashedUpwardDiagonal = 31,
		/// <summary>Dashed horizontal lines.</summary>
		DashedHorizontal = 32,
		/// <summary>Dashed vertical lines.</summary>
		DashedVertical = 33,
		/// <summary>A hatch that has the appearance of small confetti.</summary>
		SmallConfetti = 34,
		/// <summary>A hatch that has the appearance of large confetti.</summary>
		LargeConfetti = 35,
		/// <summary>Horizontal lines composed of zigzags.</summary>
		ZigZag = 36,
		/// <summary>Horizontal lines composed of tildes.</summary>
		Wave = 37,
		/// <summary>A layered-brick pattern that slants to the left from top points to bottom points.</summary>
		DiagonalBrick = 38,
		/// <summary>Horizontally layered bricks.</summary>
		HorizontalBrick = 39,
		/// <summary>A hatch that has the appearance of a woven material.</summary>
		Weave = 40,
		/// <summary>A hatch that has the appearance of a plaid material.</summary>
		Plaid = 41,
		/// <summary>A hatch that has the appearance of divots.</summary>
		Divot = 42,
		/// <summary>Horizontal and vertical lines made of dots that cross.</summary>
		DottedGrid = 43,
		/// <summary>Forward and backward diagonal lines made of dots that cross.</summary>
		DottedDiamond = 44,
		/// <summary>A hatch that has the appearance of diagonally layered shingles.</summary>
		Shingle = 45,
		/// <summary>A hatch that has the appearance of a trellis.</summary>
		Trellis = 46,
		/// <summary>A hatch that has the appearance of spheres laid adjacent to one another.</summary>
		Sphere = 47,
		/// <summary>Horizontal and vertical lines that cross, spaced closer together than in <see cref="Cross"/>.</summary>
		SmallGrid = 48,
		/// <summary>A hatch that has the appearance of a small checkerboard.</summary>
		SmallCheckerBoard = 49,
		/// <summary>A hatch that has the appearance of a large checkerboard.</summary>
		LargeCheckerBoard = 50,
		/// <summary>Forward and backward diagonal lines that cross but are not antialiased.</summary>
		OutlinedDiamond = 51,
		/// <summary>A hatch that has the appearance of a checkerboard placed diagonally.</summary>
		SolidDiamond = 52
	}
	#endregion

	#region CynoLioImageLayout
	/// <summary>
	/// Specifies the position of a background image.
	/// </summary>
	/// <remarks>
	/// Each member has the same value as the <see cref="System.Windows.Forms.ImageLayout"/> member
	/// of the same name, so a value can be cast from one enumeration to the other.
	/// </remarks>
	public enum CynoLioImageLayout
	{
		/// <summary>
		/// The image is left-aligned at the top of the client rectangle.
		/// </summary>
		None = 0,
		/// <summary>
		/// The image is tiled across the client rectangle.
		/// </summary>
		Tile = 1,
		/// <summary>
		/// The image is centered within the client rectangle.
		/// </summary>
		Center = 2,
		/// <summary>
		/// The image is stretched across the client rectangle.
		/// </summary>
		Stretch = 3,
		/// <summary>
		/// The image is enlarged within the client rectangle, keeping its aspect ratio.
		/// </summary>
		Zoom = 4
	}
	#endregion

	#region CynoLioMarkShape
	/// <summary>
	/// Specifies the shape of tick marks.
	/// </summary>
	public enum CynoLioMarkShape
	{
		/// <summary>
		/// A rectangle.
		/// </summary>
		Rectangle,
		/// <summary>
		/// An ellipse.
		/// </summary>
		Round,
		/// <summary>
		/// A triangle.
		/// </summary>
		Triangle,
		/// <summary>
		/// A shape defined by the custom shape settings.
		/// </summary>
		Custom
	}
	#endregion

	#region CynoLioPointerShape
	/// <summary>
	/// Specifies the shape of a pointer.
	/// </summary>
	public enum CynoLioPointerShape
	{
		/// <summary>
		/// A thumb-like pointer.
		/// </summary>
		Thumb,
		/// <summary>
		/// The first arrow-like pointer.
		/// </summary>
		Arrow1,
		/// <summary>
		/// The second arrow-like pointer.
		/// </summary>
		Arrow2,
		/// <summary>
		/// The third arrow-like pointer.
		/// </summary>
		Arrow3,
		/// <summary>
		/// A rectangle.
		/// </summary>
		Rectangle,
		/// <summary>
		/// An ellipse.
		/// </summary>
		Round,
		/// <summary>
		/// A triangle.
		/// </summary>
		Triangle,
		/// <summary>
		/// A shape defined by the custom shape settings.
		/// </summary>
		Custom
	}
	#endregion

	#region CynoLioRangeAntiAliasing
	/// <summary>
	/// Specifies the anti-aliasing method for a range filling.
	/// </summary>
	public enum CynoLioRangeAntiAliasing
	{
		/// <summary>
		/// No anti-aliasing.
		/// </summary>
		None,
		/// <summary>
		/// The range is rendered at twice the size and scaled down.
		/// </summary>
		LowQuality,
		/// <summary>
		/// The range is rendered at four times the size and scaled down.
		/// </summary>
		HighQuality
	}
	#endregion

	#region CynoLioRotateFlipType
	/// <summary>
	/// Specifies the direction of an image's rotation and the axis used to flip the image.
	/// </summary>
	/// <remarks>
	/// Unlike <see cref="System.Drawing.RotateFlipType"/>, every member has its own value, so
	/// equivalent combinations (such as <see cref="Rotate180FlipXY"/> and <see cref="RotateNoneFlipNone"/>)
	/// remain distinct. The first eight members have the values of their
	/// <see cref="System.Drawing.RotateFlipType"/> counterparts.
	/// </remarks>
	public enum CynoLioRotateFlipType
	{
		/// <summary>No rotation and no flipping.</summary>
		RotateNoneFlipNone = 0,
		/// <summary>A 90-degree clockwise rotation without flipping.</summary>
		Rotate90FlipNone = 1,
		/// <summary>A 180-degree clockwise rotation without flipping.</summary>
		Rotate180FlipNone = 2,
		/// <summary>A 270-degree clockwise rotation without flipping.</summary>
		Rotate270FlipNone = 3,
		/// <summary>No rotation followed by a horizontal flip.</summary>
		RotateNoneFlipX = 4,
		/// <summary>A 90-degree clockwise rotation followed by a horizontal flip.</summary>
		Rotate90FlipX = 5,
		/// <summary>A 180-degree clockwise rotation followed by a horizontal flip.</summary>
		Rotate180FlipX = 6,
		/// <summary>A 270-degree clockwise rotation followed by a horizontal flip.</summary>
		Rotate270FlipX = 7,
		/// <summary>No rotation followed by a vertical flip.</summary>
		RotateNoneFlipY = 8,
		/// <summary>A 90-degree clockwise rotation followed by a vertical flip.</summary>
		Rotate90FlipY = 9,
		/// <summary>A 180-degree clockwise rotation followed by a vertical flip.</summary>
		Rotate180FlipY = 10,
		/// <summary>A 270-degree clockwise rotation followed by a vertical flip.</summary>
		Rotate270FlipY = 11,
		/// <summary>No rotation followed by a horizontal and a vertical flip.</summary>
		RotateNoneFlipXY = 12,
		/// <summary>A 90-degree clockwise rotation followed by a horizontal and a vertical flip.</summary>
		Rotate90FlipXY = 13,
		/// <summary>A 180-degree clockwise rotation followed by a horizontal and a vertical flip.</summary>
		Rotate180FlipXY = 14,
		/// <summary>A 270-degree clockwise rotation followed by a horizontal and a vertical flip.</summary>
		Rotate270FlipXY = 15
	}
	#endregion

	#region CynoLioValueColorFalloff
	/// <summary>
	/// Specifies how colors change between the values of a value-color list.
	/// </summary>
	public enum CynoLioValueColorFalloff
	{
		/// <summary>
		/// The color changes gradually from one value to the next.
		/// </summary>
		Linear,
		/// <summary>
		/// The color of a value is kept until the next value.
		/// </summary>
		None
	}
	#endregion

	#region BulletGraphCaptionPosition
	/// <summary>
	/// Specifies the position of the bullet graph caption.
	/// </summary>
	public enum BulletGraphCaptionPosition
	{
		/// <summary>
		/// Above the graph.
		/// </summary>
		Top,
		/// <summary>
		/// Below the graph.
		/// </summary>
		Bottom,
		/// <summary>
		/// To the left of the graph.
		/// </summary>
		Left,
		/// <summary>
		/// To the right of the graph.
		/// </summary>
		Right
	}
	#endregion

	#region StageIndex
	/// <summary>
	/// Identifies the painting stage whose hot spots are stored or restored.
	/// </summary>
	internal enum StageIndex
	{
		/// <summary>
		/// The background (face shapes) of the control.
		/// </summary>
		Back,
		/// <summary>
		/// The gauges.
		/// </summary>
		Content,
		/// <summary>
		/// The foreground (cover shapes) of the control.
		/// </summary>
		Fore,
		/// <summary>
		/// The end of painting.
		/// </summary>
		Last
	}
	#endregion
}
