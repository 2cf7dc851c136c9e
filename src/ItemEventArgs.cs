using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.CynoLio
{
  /// <summary>
  /// Provides data for the item events of the <see cref="CynoLio"/> control, such as
  /// <see cref="CynoLio.ItemClick"/> and <see cref="CynoLio.ItemMouseEnter"/>.
  /// </summary>
  public class ItemEventArgs : EventArgs
  {
    private object _item;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemEventArgs"/> class.
    /// </summary>
    /// <param name="item">The Gauge item (pointer, decorator, cap or shape) the event is about.</param>
    public ItemEventArgs(object item)
    {
      _item = item;
    }

    /// <summary>
    /// Gets the Gauge item the event is about.
    /// </summary>
    public object Item
    {
      get { return _item; }
    }
  }

  /// <summary>
  /// Provides data for the item mouse events of the <see cref="CynoLio"/> control, such as
  /// <see cref="CynoLio.ItemMouseDown"/> and <see cref="CynoLio.ItemMouseMove"/>.
  /// </summary>
  public class ItemMouseEventArgs : MouseEventArgs
  {
    private object _item;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemMouseEventArgs"/> class.
    /// </summary>
    /// <param name="item">The Gauge item the event is about.</param>
    /// <param name="e">The mouse event data of the control.</param>
    public ItemMouseEventArgs(object item, MouseEventArgs e)
      : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
    {
      _item = item;
    }

    /// <summary>
    /// Gets the Gauge item the event is about.
    /// </summary>
    public object Item
    {
      get { return _item; }
    }
  }

  /// <summary>
  /// Represents the method that handles the <see cref="CynoLio.DrawFocus"/> event.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">A <see cref="DrawFocusEventArgs"/> that contains the event data.</param>
  public delegate void DrawFocusEventHandler(object sender, DrawFocusEventArgs e);

  /// <summary>
  /// Provides data for the <see cref="CynoLio.DrawFocus"/> event.
  /// </summary>
  public class DrawFocusEventArgs : EventArgs
  {
    private Graphics _graphics;
    private Rectangle _focusRectangle;
    private bool _handled;

    /// <summary>
    /// Initializes a new instance of the <see cref="DrawFocusEventArgs"/> class.
    /// </summary>
    /// <param name="g">The graphics used to paint the control.</param>
    /// <param name="focusRect">The rectangle of the default focus frame.</param>
    public DrawFocusEventArgs(Graphics g, Rectangle focusRect)
    {
      _graphics = g;
      _focusRectangle = focusRect;
    }

    /// <summary>
    /// Gets the graphics used to paint the control.
    /// </summary>
    public Graphics Graphics
    {
      get { return _graphics; }
    }

    /// <summary>
    /// Gets or sets the rectangle in which the default focus frame is drawn.
    /// </summary>
    public Rectangle FocusRectangle
    {
      get { return _focusRectangle; }
      set { _focusRectangle = value; }
    }

    /// <summary>
    /// Gets or sets whether the handler has drawn the focus itself, so that the default focus
    /// frame is not drawn.
    /// </summary>
    public bool Handled
    {
      get { return _handled; }
      set { _handled = value; }
    }
  }
}
