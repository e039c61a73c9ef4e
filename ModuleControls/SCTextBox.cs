using System;
using System.Drawing;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// A text box with a drawn frame: a one-pixel ring in InnerBorderColor right around the box
	/// and, outside it, a ring BorderWidth pixels wide in BorderColor. A text box does not paint
	/// through OnPaint (not under Windows, not under Mono), so the frame is drawn on the parent,
	/// in the parent's Paint event, just outside the box's bounds. Meant for BorderStyle.None.
	/// A BorderWidth of 0 draws no frame.
	/// </summary>
	public class SCTextBox : TextBox
	{
		private Color borderColor = Color.RoyalBlue;
		private int borderWidth = 1;
		private Color innerBorderColor = Color.White;
		private Control painter;
		private Rectangle framed = Rectangle.Empty;

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; InvalidateFrame(); }
		}

		/// <summary>Width of the outer ring in pixels; 0 for no frame.</summary>
		public int BorderWidth
		{
			get { return borderWidth; }
			set { InvalidateFrame(); borderWidth = value < 0 ? 0 : value; InvalidateFrame(); }
		}

		public Color InnerBorderColor
		{
			get { return innerBorderColor; }
			set { innerBorderColor = value; InvalidateFrame(); }
		}

		private Rectangle FrameBounds
		{
			get { return Rectangle.Inflate(Bounds, borderWidth + 1, borderWidth + 1); }
		}

		protected override void OnParentChanged(EventArgs e)
		{
			InvalidateFrame();
			if (painter != null)
				painter.Paint -= ParentPaint;
			painter = Parent;
			if (painter != null)
				painter.Paint += ParentPaint;
			InvalidateFrame();
			base.OnParentChanged(e);
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			InvalidateFrame();
			base.OnLocationChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			InvalidateFrame();
			base.OnSizeChanged(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			InvalidateFrame();
			base.OnVisibleChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && painter != null)
			{
				painter.Paint -= ParentPaint;
				painter = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>Repaints the parent where the frame was and where it is now.</summary>
		private void InvalidateFrame()
		{
			if (painter == null)
				return;
			if (!framed.IsEmpty)
				painter.Invalidate(framed);
			framed = FrameBounds;
			painter.Invalidate(framed);
		}

		private void ParentPaint(object sender, PaintEventArgs e)
		{
			if (!Visible || borderWidth <= 0)
				return;
			Rectangle r = Bounds;
			Graphics g = e.Graphics;
			using (Pen inner = new Pen(innerBorderColor))
				g.DrawRectangle(inner, r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);
			using (Pen outer = new Pen(borderColor))
			{
				for (int i = 0; i < borderWidth; i++)
					g.DrawRectangle(outer, r.X - 2 - i, r.Y - 2 - i, r.Width + 3 + 2 * i, r.Height + 3 + 2 * i);
			}
		}
	}
}
