using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.CynoLio
{
	#region IGaugeElementOwner
	/// <summary>
	/// The owner of a gauge element or sub-object: it tells the element which gauge and which
	/// container it belongs to and is notified when the element changes.
	/// </summary>
	internal interface IGaugeElementOwner
	{
		/// <summary>
		/// Gets the gauge the element belongs to, or null if it belongs to the container itself.
		/// </summary>
		CynoLioBase Gauge { get; }

		/// <summary>
		/// Gets the container the element belongs to, or null if it is not attached to one.
		/// </summary>
		GaugeContainer GaugeContainer { get; }

		/// <summary>
		/// Tells the owner that the element has changed and must be repainted.
		/// </summary>
		/// <param name="clearCache">True if cached images that may contain the element must be rebuilt.</param>
		void Invalidate(bool clearCache);
	}
	#endregion

	#region GaugeElementOwner
	/// <summary>
	/// The owner of a <see cref="CynoLioFilling"/> and a <see cref="CynoLioGradient"/>: the filling
	/// reaches the gradient of the same element through it.
	/// </summary>
	internal interface GaugeElementOwner : IGaugeElementOwner
	{
		/// <summary>
		/// Gets the filling of the element.
		/// </summary>
		CynoLioFilling Filling { get; }

		/// <summary>
		/// Gets the gradient of the element.
		/// </summary>
		CynoLioGradient Gradient { get; }
	}
	#endregion

	#region ShapeOwner
	/// <summary>
	/// The owner of a <see cref="CynoLioCustomShape"/> (a pointer or marks).
	/// </summary>
	internal interface ShapeOwner : IGaugeElementOwner
	{
		/// <summary>
		/// Gets or sets whether the owner uses the custom shape. Setting it to true switches the
		/// owner's shape to Custom without resetting the custom shape settings.
		/// </summary>
		bool IsCustomShape { get; set; }

		/// <summary>
		/// Gets whether the shape is drawn flipped (its start and end swapped).
		/// </summary>
		bool FlipShape { get; }
	}
	#endregion

	#region IPainter
	/// <summary>
	/// An element that the container paints in two passes: a shadow pass and a normal pass.
	/// </summary>
	internal interface IPainter
	{
		/// <summary>
		/// Paints the element.
		/// </summary>
		/// <param name="g">The graphics to paint on.</param>
		/// <param name="shadowPass">True to paint the shadow only, false to paint the element itself.</param>
		void Paint(Graphics g, bool shadowPass);

		/// <summary>
		/// Returns whether the element is painted in the looping way: first its shadow (with
		/// <c>shadowPass</c> true), then, after the shadows of the other elements, the element itself.
		/// </summary>
		bool IsLoopingType();
	}
	#endregion

	#region IGaugeElement
	/// <summary>
	/// An element that can be found by hit testing (a decorator, pointer or cap).
	/// </summary>
	internal interface IGaugeElement
	{
		/// <summary>
		/// Returns whether the element is visible and enabled, so that it responds to the mouse.
		/// </summary>
		bool IsEnabled();

		/// <summary>
		/// Returns the gauge or container that owns the element and raises its mouse events.
		/// </summary>
		IGaugeHelper GetOwner();
	}
	#endregion

	#region IGaugeHelper
	/// <summary>
	/// A gauge or a container seen by the elements it holds: it paints and finds shapes and raises
	/// the mouse events of its elements.
	/// </summary>
	internal interface IGaugeHelper : IGaugeElementOwner
	{
		/// <summary>
		/// Returns whether the owner itself is enabled.
		/// </summary>
		bool IsInnerEnabled();

		/// <summary>
		/// Paints the visible shapes of a collection.
		/// </summary>
		/// <param name="g">The graphics to paint on.</param>
		/// <param name="shapes">The shapes to paint.</param>
		void PaintCustomShapes(Graphics g, ShapeCollection shapes);

		/// <summary>
		/// Creates the region of a shape, scaled about the shape's center.
		/// </summary>
		/// <param name="shape">The shape.</param>
		/// <param name="factor">The scale factor.</param>
		Region CreateScaledRegion(CynoLioFilledShape shape, double factor);

		/// <summary>
		/// Finds a filled shape by name among the face and cover shapes of the owner.
		/// </summary>
		/// <param name="shapeName">The name of the shape.</param>
		/// <returns>The shape, or null if there is none with that name.</returns>
		CynoLioFilledShape FindShape(string shapeName);

		/// <summary>
		/// Raises the MouseEnter event of an element.
		/// </summary>
		void OnMouseEnter(object item);

		/// <summary>
		/// Raises the MouseLeave event of an element.
		/// </summary>
		void OnMouseLeave(object item);

		/// <summary>
		/// Raises the MouseHover event of an element.
		/// </summary>
		void OnMouseHover(object item);

		/// <summary>
		/// Raises the Click event of an element.
		/// </summary>
		void OnClick(object item);

		/// <summary>
		/// Raises the MouseDown event of an element.
		/// </summary>
		void OnMouseDown(object item, MouseEventArgs e);

		/// <summary>
		/// Raises the MouseMove event of an element.
		/// </summary>
		void OnMouseMove(object item, MouseEventArgs e);

		/// <summary>
		/// Raises the MouseUp event of an element.
		/// </summary>
		void OnMouseUp(object item, MouseEventArgs e);

		/// <summary>
		/// Makes an element the hot (highlighted) item.
		/// </summary>
		void SetHotSpotHtmlItem(object item);
	}
	#endregion

	#region GaugeHost
	/// <summary>
	/// The control that hosts a <see cref="GaugeContainer"/>.
	/// </summary>
	internal interface GaugeHost
	{
		/// <summary>
		/// Gets the font of the control.
		/// </summary>
		Font Font { get; }

		/// <summary>
		/// Gets the foreground color of the control.
		/// </summary>
		Color ForeColor { get; }

		/// <summary>
		/// Gets the background color of the control.
		/// </summary>
		Color BackColor { get; }

		/// <summary>
		/// Asks the control to repaint itself.
		/// </summary>
		void RequestRedraw();
	}
	#endregion
}
