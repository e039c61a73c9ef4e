using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// A label whose background runs from BackColor on the left to GradientColorTwo on the right.
	/// </summary>
	public class SCLabelGradient : Label
	{
		private Color gradientColorTwo = Color.White;

		public SCLabelGradient()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>Colour at the right end of the background.</summary>
		public Color GradientColorTwo
		{
			get { return gradientColorTwo; }
			set { gradientColorTwo = value; Invalidate(); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;
			// A see-through start or end colour lets the parent show through.
			if (BackColor.A < 255 || gradientColorTwo.A < 255 || r.Width <= 0 || r.Height <= 0)
				base.OnPaintBackground(e);
			if (r.Width <= 0 || r.Height <= 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(r, BackColor, gradientColorTwo, LinearGradientMode.Horizontal))
				e.Graphics.FillRectangle(brush, r);
		}
	}
}
