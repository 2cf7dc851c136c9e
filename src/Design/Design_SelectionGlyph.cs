/*
 * Draws selection handles for gauges on the design surface and tracks which gauge or element lies
 * under the mouse. GetHitTest, which the behavior service calls as the mouse moves, finds the
 * topmost visible sited gauge and the element under the live cursor. It then updates the host's
 * SelectedGauge, the control's hot item, HotElement and status text, and repaints gauges whose
 * highlight changed. Paint draws handles for each gauge in the host's Items and a plain frame for
 * a hovered gauge outside them. SelectionBehavior reads the same SelectedGauge and HotElement to
 * choose what to select on mouse down or up, and a double-click launches the editor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using C1.Util.Win;
using C1.Win.CynoLio;
using C1.Win.CynoLio.Design;

namespace C1.Win.CynoLio.Design
{
	internal class SelectionGlyph : Glyph
	{
		/// <summary>
		/// Window query codes and style flags used by the Win32 GetWindow and GetWindowLong calls
		/// in GetHitTest.
		/// </summary>
		private const uint GW_HWNDFIRST = 0;
		private const uint GW_HWNDNEXT = 2;
		private const uint GW_OWNER = 4;
		private const int GWL_STYLE = -16;
		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TOOLWINDOW = 0x8;

		/// <summary>
		/// Shared host that supplies the control, the Items list, SelectedGauge and GlyphOrigin;
		/// the SelectionBehavior created in the constructor holds the same host.
		/// </summary>
		private GaugeDesignHost _behaviorModule;

		public SelectionGlyph(GaugeDesignHost behaviorModule) : base(new SelectionBehavior(behaviorModule))
		{
			_behaviorModule = behaviorModule;
		}
		
		public override void Paint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			bool ok = false;
			// Each gauge in Items gets handles; ok records whether the hovered SelectedGauge is
			// among them, so it is not framed a second time.
			for (int i = 0; i < _behaviorModule.Items.Count; i++)
			{
				CynoLioBase item = _behaviorModule.Items[i];
				PaintHandle(g, item, false);
				if (item == _behaviorModule.SelectedGauge)
					ok = true;
			}

			// A hovered gauge that is not in Items gets only the focus frame, because isHot is
			// true.
			if (!ok && _behaviorModule.SelectedGauge != null)
			{
				PaintHandle(g, _behaviorModule.SelectedGauge, true);
			}
		}
		
		private void PaintHandle(Graphics g, CynoLioBase component, bool isHot)
		{
			// Only visible gauges owned by this host's control are drawn, and gauges with empty
			// bounds are skipped.
			if (object.Equals(component.Owner, _behaviorModule.Gauge) && component.Visible)
			{
				Rectangle r = component.Bounds;
				if (!r.IsEmpty)
				{
					// Bounds are in control coordinates, so GlyphOrigin moves them onto the glyph
					// surface, and the 2-pixel inflate keeps the frame just outside the gauge.
					Point offset = _behaviorModule.GlyphOrigin;
					r.Offset(offset.X, offset.Y);
					r.Inflate(2, 2);
					ControlPaint.DrawFocusRectangle(g, r);
					if (!isHot)
					{
						DrawSelectionBorder(g, r);
					}
				}
			}
		}

		void DrawSelectionBorder(Graphics g, Rectangle r)
		{
			// Example: a frame at (10,10) sized 100x50 gives X=Y=9, w=50, h=25, width 99 and
			// height 49, so the 3x3 squares sit at x 9, 59, 108 and y 9, 34, 58 (corners and edge
			// midpoints).
			r.X -= 1;
			r.Y -= 1;
			int w = r.Width / 2;
			int h = r.Height / 2;
			r.Width -= 1;
			r.Height -= 1;

			Brush fb = SystemBrushes.Window;
			g.FillRectangle(fb, r.X, r.Y , 3, 3);
			g.FillRectangle(fb, r.X + w, r.Y , 3, 3);
			g.FillRectangle(fb, r.X + r.Width, r.Y, 3, 3);
			g.FillRectangle(fb, r.X + r.Width, r.Y + h, 3, 3);
			g.FillRectangle(fb, r.X + r.Width, r.Y + r.Height, 3, 3);
			g.FillRectangle(fb, r.X + w, r.Y + r.Height, 3, 3);
			g.FillRectangle(fb, r.X, r.Y + r.Height, 3, 3);
			g.FillRectangle(fb, r.X, r.Y + h, 3, 3);

			// The outlines shift one more pixel up and left and span 4x4, so they enclose the 3x3
			// fills.
			r.X -= 1;
			r.Y -= 1;
			Pen fp = SystemPens.WindowFrame;
			g.DrawRectangle(fp, r.X, r.Y , 4, 4);
			g.DrawRectangle(fp, r.X + w, r.Y , 4, 4);
			g.DrawRectangle(fp, r.X + r.Width, r.Y, 4, 4);
			g.DrawRectangle(fp, r.X + r.Width, r.Y + h, 4, 4);
			g.DrawRectangle(fp, r.X + r.Width, r.Y + r.Height, 4, 4);
			g.DrawRectangle(fp, r.X + w, r.Y + r.Height, 4, 4);
			g.DrawRectangle(fp, r.X, r.Y + r.Height, 4, 4);
			g.DrawRectangle(fp, r.X, r.Y + h, 4, 4);
		}
		
		public override Cursor GetHitTest(Point p)
		{
			// While the control's SuppressStatus is set, no cursor is returned and no hot state is
			// updated.
			if (_behaviorModule.Gauge.SuppressStatus)
				return null;
			
			IntPtr ch = Win32.GetActiveWindow();
			if (ch != IntPtr.Zero)
			{
				// This walks the windows ahead of the active window in z-order. If one is owned by
				// the active window and has the tested style bits plus the tool-window extended
				// style, hit testing is skipped.
				for (IntPtr cw = Win32.GetWindow(ch, GW_HWNDFIRST); ((cw != IntPtr.Zero) && (cw != ch)); cw = Win32.GetWindow(cw, GW_HWNDNEXT))
				{
					if (Win32.GetWindow(cw, GW_OWNER) == ch)
					{
						int szW = Win32.GetWindowLong(cw, GWL_STYLE);
						int exStyle = Win32.GetWindowLong(cw, GWL_EXSTYLE);
						if (((szW & 0x80000000) == 0x80000000) && ((szW & 0x2000000) == 0x2000000) && ((exStyle & WS_EX_TOOLWINDOW) == WS_EX_TOOLWINDOW))
						{
							return null;
						}
					}
				}
			}

			Cursor cursor = null;
			CynoLioBase c0, c2 = null;
			CynoLio c = _behaviorModule.Gauge;
			string status = null;
			object elt = null;
			Point offset = _behaviorModule.GlyphOrigin;
			c0 = _behaviorModule.SelectedGauge;
			// The point passed in is ignored, and the live cursor position is used instead. It is
			// shifted by GlyphOrigin for IsPointUncovered, then shifted back for gauge bounds and GetItemAt.
			p = c.PointToClient(Cursor.Position);
			p.X += offset.X;
			p.Y += offset.Y;
			if (_behaviorModule.IsPointUncovered(p))
			{
				p.X -= offset.X;
				p.Y -= offset.Y;
				GaugeCollection gauges = c.Gauges;
				// Gauges are scanned from the last index down, and the first visible, sited gauge
				// whose bounds contain the point wins.
				for (int i = gauges.Count - 1; i >= 0; i--)
				{
					CynoLioBase gbi = gauges[i];
					if (gbi.Visible && gbi.Site != null)
					{
						if (gbi.Bounds.Contains(p.X, p.Y))
						{
							status = gbi.ToString();
							c2 = gbi;
							cursor = Cursors.Arrow;
							break;
						}
					}
				}
				if (c.ClientRectangle.Contains(p.X, p.Y))
				{
					// An element found here overrides the gauge found above: its owning gauge
					// becomes c2 and its text becomes the status. With neither an element nor a
					// gauge, the status is the host's display name.
					elt = c.GetItemAt(p.X, p.Y);
					if (elt != null)
					{
						if (elt is CynoLioBaseShape)
							c2 = ((CynoLioBaseShape)elt).Owner as CynoLioBase;
						else if (elt is CynoLioDecorator)
							c2 = ((CynoLioDecorator)elt).Owner;
						else if (elt is CynoLioPointer)
							c2 = ((CynoLioPointer)elt).Owner;
						else if (elt is CynoLioCap)
							c2 = ((CynoLioCap)elt).Owner;
						status = elt.ToString();
						cursor = Cursors.Arrow;
					}
					else if (c2 == null)
					{
						status = _behaviorModule.GetDisplayName();
					}
				}
			}
			// When the hovered gauge changes, a gauge is invalidated only if it is not in Items,
			// since gauges in Items keep their handles either way.
			if (c2 != c0)
			{
				bool b0 = false, b2 = false;
				for (int i = 0; i < _behaviorModule.Items.Count; i++)
				{
					if (_behaviorModule.Items[i] == c0)
					{
						b0 = true;
					}
					if (_behaviorModule.Items[i] == c2)
					{
						b2 = true;
					}
				}
				_behaviorModule.SelectedGauge = c2;
				if (c0 != null && !b0)
				{
					_behaviorModule.InvalidateItem(c0);
				}
				if (c2 != null && !b2)
				{
					_behaviorModule.InvalidateItem(c2);
				}
			}
			
			c.SetHotItem(elt);
			_behaviorModule.SetStatusText(status);
			// HotElement falls back to the hovered gauge, or to the control itself when only the
			// control was hit; with no status it becomes null.
			if (elt == null)
			{
				if (c2 != null)
					elt = c2;
				else if (status != null)
					elt = c;
			}
			c.HotElement = elt;
			
			return cursor;
		}
	}

	internal class SelectionBehavior : Behavior
	{
		private GaugeDesignHost _behaviorModule;
		/// <summary>
		/// Component selected at mouse down, or null; OnMouseUp selects only when this is null, so
		/// a single click never selects twice.
		/// </summary>
		private object _mouseDown;

		public SelectionBehavior(GaugeDesignHost behaviorModule)
		{
			_behaviorModule = behaviorModule;
		}
		
		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			_mouseDown = null;
			Keys mks = Control.ModifierKeys;
			bool ctrl = ((mks & Keys.Control) == Keys.Control);
			bool shft = ((mks & Keys.Shift) == Keys.Shift);
			bool left = ((button & MouseButtons.Left) == MouseButtons.Left);
			bool right = ((button & MouseButtons.Right) == MouseButtons.Right);
			CynoLioBase h = _behaviorModule.SelectedGauge;
			if (h != null)
			{
				bool s = _behaviorModule.ContainsItem(h);
				// A left click with Ctrl or Shift, or on a gauge for which ContainsItem is false,
				// selects it at once. A plain left click on a contained gauge waits for mouse up,
				// and a right click selects only gauges that are not contained.
				if ((left && ((ctrl | shft) || !s)) || (right && !s))
				{
					_behaviorModule.SelectionService.SetSelectedComponents(new IComponent[] { h }, SelectionTypes.Auto);
					_mouseDown = h;
				}
			}
			else if (_behaviorModule.Gauge.HotElement != null)
			{
				// The same rule applies to the control itself. When IsEditing is set, a plain left
				// click selects the control only at mouse-up, and a right click then leaves the
				// selection unchanged.
				if ((left && (ctrl | shft || !_behaviorModule.IsEditing)) || (right && !_behaviorModule.IsEditing))
				{
					_behaviorModule.SelectionService.SetSelectedComponents(new IComponent[] { _behaviorModule.Gauge }, SelectionTypes.Auto);
					_mouseDown = _behaviorModule.Gauge;
				}
			}
			return base.OnMouseDown(g, button, mouseLoc);
		}
		
		public override bool OnMouseUp(Glyph g, MouseButtons button)
		{
			CynoLioBase h = _behaviorModule.SelectedGauge;
			// Completes the deferred plain left click from OnMouseDown, selecting the contained
			// gauge or, in editing mode, the control.
			if ((_mouseDown == null) && ((button & MouseButtons.Left) == MouseButtons.Left))
			{
				if (h != null)
				{
					bool s = _behaviorModule.ContainsItem(h);
					if (s)
					{
						_behaviorModule.SelectionService.SetSelectedComponents(new IComponent[] { h }, SelectionTypes.Auto);
					}
				}
				else if (_behaviorModule.Gauge.HotElement != null && _behaviorModule.IsEditing)
				{
					_behaviorModule.SelectionService.SetSelectedComponents(new IComponent[] { _behaviorModule.Gauge }, SelectionTypes.Auto);
				}
			}
			_mouseDown = null;
			return base.OnMouseUp(g, button);
		}
		
		public override bool OnMouseDoubleClick(Glyph g, MouseButtons button, Point mouseLoc)
		{
			// A left double-click over any hot element opens the editor and returns true, so the
			// base behavior is not run.
			if (((button & MouseButtons.Left) == MouseButtons.Left) && _behaviorModule.Gauge.HotElement != null)
			{
				_behaviorModule.Gauge.OnLaunchEditor();
				return true;
			}
			else
				return base.OnMouseDoubleClick(g, button, mouseLoc);
		}
	}
}
