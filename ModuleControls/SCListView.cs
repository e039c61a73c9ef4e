using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// A list view (details view) whose cells can hold controls. Each embedded control is kept
	/// on its cell, given by column and row, when the view scrolls, its columns are resized, rows
	/// are added or the view is resized; it is hidden while its row is out of view.
	/// </summary>
	public class SCListView : ListView
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;
		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_REFLECT_NOTIFY = 0x204E;

		private sealed class Embedded
		{
			public Control Control;
			public int Col;
			public int Row;
			public DockStyle Dock;
			public Size Size;
		}

		private readonly List<Embedded> embedded = new List<Embedded>();
		private bool placing;

		public SCListView()
		{
			// Where the stock list view scrolls with scroll bars of its own (Mono draws it in
			// managed code), follow them; a native list view has none and sends WM_xSCROLL.
			foreach (FieldInfo field in typeof(ListView).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (!typeof(ScrollBar).IsAssignableFrom(field.FieldType))
					continue;
				ScrollBar bar = field.GetValue(this) as ScrollBar;
				if (bar != null)
					bar.ValueChanged += delegate { PlaceEmbeddedControls(); };
			}
		}

		/// <summary>
		/// Puts a control in the cell at column col and row row. Fill fills the cell, None keeps
		/// the control's size centred in it, Top and Bottom keep its height along the cell's top
		/// or bottom edge, Left and Right keep its width along the cell's left or right edge.
		/// A control already in that cell is taken out of the view.
		/// </summary>
		public void AddEmbeddedControl(Control c, int col, int row, DockStyle dock)
		{
			if (c == null)
				throw new ArgumentNullException("c");
			if (col < 0)
				throw new ArgumentOutOfRangeException("col");
			if (row < 0)
				throw new ArgumentOutOfRangeException("row");

			Embedded old = Find(col, row);
			if (old != null && old.Control != c)
				Controls.Remove(old.Control);
			embedded.RemoveAll(delegate (Embedded e) { return e.Control == c || (e.Col == col && e.Row == row); });

			Embedded entry = new Embedded();
			entry.Control = c;
			entry.Col = col;
			entry.Row = row;
			entry.Dock = dock;
			entry.Size = c.Size;
			embedded.Add(entry);

			// The list view places it, not its own docking.
			c.Dock = DockStyle.None;
			c.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			if (c.Parent != this)
				Controls.Add(c);
			c.BringToFront();
			PlaceEmbeddedControls();
		}

		/// <summary>The control embedded in the cell at column col and row row, or null.</summary>
		public Control GetEmbeddedControl(int col, int row)
		{
			Embedded e = Find(col, row);
			return e == null ? null : e.Control;
		}

		private Embedded Find(int col, int row)
		{
			foreach (Embedded e in embedded)
			{
				if (e.Col == col && e.Row == row)
					return e;
			}
			return null;
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			if (!placing)
				embedded.RemoveAll(delegate (Embedded x) { return x.Control == e.Control; });
			base.OnControlRemoved(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			PlaceEmbeddedControls();
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			PlaceEmbeddedControls();
		}

		protected override void OnColumnReordered(ColumnReorderedEventArgs e)
		{
			base.OnColumnReordered(e);
			// The new order is in place only after the event.
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(PlaceEmbeddedControls));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			PlaceEmbeddedControls();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			PlaceEmbeddedControls();
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			PlaceEmbeddedControls();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			switch (m.Msg)
			{
				case WM_PAINT:
				case WM_KEYDOWN:
				case WM_HSCROLL:
				case WM_VSCROLL:
				case WM_MOUSEWHEEL:
				case WM_REFLECT_NOTIFY:
					PlaceEmbeddedControls();
					break;
			}
		}

		/// <summary>Moves every embedded control onto its cell, or hides it when the cell is out of view.</summary>
		private void PlaceEmbeddedControls()
		{
			if (placing || embedded.Count == 0)
				return;
			placing = true;
			try
			{
				int top = ItemAreaTop();
				foreach (Embedded e in embedded.ToArray())
				{
					Rectangle cell = CellBounds(e.Col, e.Row);
					if (cell.Width <= 0 || cell.Height <= 0 || cell.Top < top || cell.Top >= ClientSize.Height ||
						cell.Right <= 0 || cell.Left >= ClientSize.Width)
					{
						if (e.Control.Visible)
							e.Control.Visible = false;
						continue;
					}
					if (GridLines)
					{
						cell.Width -= 1;
						cell.Height -= 1;
					}
					Rectangle bounds = Docked(cell, e.Size, e.Dock);
					if (e.Control.Bounds != bounds)
						e.Control.Bounds = bounds;
					if (!e.Control.Visible)
						e.Control.Visible = true;
				}
			}
			finally
			{
				placing = false;
			}
		}

		/// <summary>Top of the rows' area: the first row shown starts there (below the header).</summary>
		private int ItemAreaTop()
		{
			if (View != View.Details || Items.Count == 0)
				return 0;
			ListViewItem first = null;
			try
			{
				first = TopItem;
			}
			catch (Exception)
			{
			}
			if (first == null)
				first = Items[0];
			return first.Bounds.Top;
		}

		/// <summary>Bounds of a cell in client coordinates, empty when there is no such cell.</summary>
		private Rectangle CellBounds(int col, int row)
		{
			if (View != View.Details || row >= Items.Count || col >= Columns.Count)
				return Rectangle.Empty;
			ListViewItem item = Items[row];
			if (col > 0 && col < item.SubItems.Count)
			{
				Rectangle sub = item.SubItems[col].Bounds;
				if (sub.Width > 0 && sub.Height > 0)
					return sub;
			}
			// Column 0's sub-item spans the whole row, and missing sub-items have no bounds:
			// add up the widths of the columns shown before this one.
			Rectangle rowBounds = item.Bounds;
			int order = Columns[col].DisplayIndex;
			int x = rowBounds.X;
			foreach (ColumnHeader h in Columns)
			{
				if (h.DisplayIndex < order)
					x += h.Width;
			}
			return new Rectangle(x, rowBounds.Y, Columns[col].Width, rowBounds.Height);
		}

		private static Rectangle Docked(Rectangle cell, Size size, DockStyle dock)
		{
			int w = Math.Min(size.Width, cell.Width);
			int h = Math.Min(size.Height, cell.Height);
			switch (dock)
			{
				case DockStyle.Top:
					return new Rectangle(cell.X, cell.Y, cell.Width, h);
				case DockStyle.Bottom:
					return new Rectangle(cell.X, cell.Bottom - h, cell.Width, h);
				case DockStyle.Left:
					return new Rectangle(cell.X, cell.Y, w, cell.Height);
				case DockStyle.Right:
					return new Rectangle(cell.Right - w, cell.Y, w, cell.Height);
				case DockStyle.None:
					return new Rectangle(cell.X + (cell.Width - w) / 2, cell.Y + (cell.Height - h) / 2, w, h);
				default:
					return cell;
			}
		}
	}
}
