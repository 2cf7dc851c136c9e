using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace C1.Win.CynoLio.Design
{
	/// <summary>
	/// Designer glyph that keeps the hot-element highlight of the gauge control up to date. The
	/// SelectionGlyph hit test hands the element under the mouse to the control (SetHotItem and
	/// HotElement), and the control paints that element with its HotBrush. Outside the designer
	/// the control repaints itself on mouse moves, but in the designer the mouse goes to the
	/// adorner window, so this glyph repaints the control whenever the hot element changes,
	/// including when status is suppressed and the highlight is cleared.
	/// </summary>
	internal class HotElementGlyph : Glyph
	{
		private GaugeDesignHost _designHost;

		public HotElementGlyph(GaugeDesignHost designHost) : base(null)
		{
			_designHost = designHost;
			_designHost.Gauge.HotElementChanged += new EventHandler(Gauge_HotElementChanged);
		}

		/// <summary>
		/// The glyph draws nothing of its own, so it has no area.
		/// </summary>
		public override Rectangle Bounds
		{
			get { return Rectangle.Empty; }
		}

		/// <summary>
		/// Returning null lets mouse input pass through to the other glyphs and the designer.
		/// </summary>
		public override Cursor GetHitTest(Point p)
		{
			return null;
		}

		public override void Paint(PaintEventArgs pe)
		{
			// The highlight itself is painted by the control (CynoLio.OnPaint with the HotBrush).
		}

		private void Gauge_HotElementChanged(object sender, EventArgs e)
		{
			CynoLio c = _designHost.Gauge;
			if (!c.IsDisposed)
				c.Invalidate();
		}
	}
}
