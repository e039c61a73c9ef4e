using System;
using System.Drawing;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// A tree view that raises Paint after each normal drawing, so handlers can draw over the
	/// rows. The stock tree view draws itself without calling OnPaint; this one calls OnPaint
	/// once the paint message is handled, unless the platform already did.
	/// </summary>
	public class SCTreeView : TreeView
	{
		private const int WM_PAINT = 0x000F;
		private bool painted;

		protected override void OnPaint(PaintEventArgs e)
		{
			painted = true;
			base.OnPaint(e);
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg != WM_PAINT)
			{
				base.WndProc(ref m);
				return;
			}
			painted = false;
			base.WndProc(ref m);
			if (!painted && IsHandleCreated && Visible)
			{
				using (Graphics g = CreateGraphics())
					OnPaint(new PaintEventArgs(g, ClientRectangle));
			}
		}
	}
}
