/*
 * Draws a dotted grid with tick labels, two axes and optional titles, then plots points kept in
 * data units. The scale lives in GRAPHSTRUCT: each axis has PointsOn*Axis divisions, and its
 * labels start at StartValue and rise by Step per division. AddPoints and ClearAll edit the point
 * list. Each paint converts the points to pixels through ToScreen and draws them as a polyline or
 * as bars rising from the bottom axis, with markers when ShowPointsOnGraph is set. Every property
 * setter calls Invalidate, so a change repaints at once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DTMSignalCharacterization
{
	/// <summary>
	/// Scale of the graph: the axes run from the start value in PointsOn*Axis steps of Step*Axis.
	/// </summary>
	public struct GraphStruct
	{
		/// <summary>
		/// Number of grid divisions, so PointsOnXAxis + 1 tick labels are drawn; zero or less makes
		/// OnPaint draw nothing.
		/// </summary>
		public int PointsOnXAxis;
		public int PointsOnYAxis;
		public int StepXAxis;
		public int StepYAxis;
		public float StartValueXAxis;
		public float StartValueYAxis;
	}

	/// <summary>
	/// Draws a grid with its axes and scale, and the added points in data units (Y upward) as a
	/// line or as bars, with markers when ShowPointsOnGraph is set.
	/// </summary>
	public class GraphControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The plot area is the client size minus these margins, e.g. a 300x200 control gives a
		/// 240x152 plot at (44,12); the left and bottom margins hold the labels and the X title.
		/// </summary>
		const int MARGIN_LEFT = 44;
		const int MARGIN_RIGHT = 16;
		const int MARGIN_TOP = 12;
		const int MARGIN_BOTTOM = 36;
		const int MARKER_SIZE = 6;

		/// <summary>
		/// Writing to this field directly does not repaint; the matching properties write the same
		/// fields and call Invalidate.
		/// </summary>
		public GraphStruct GRAPHSTRUCT;

		private Color m_axesColor = Color.Black;
		private Color m_graphColor = Color.Black;
		private Color m_gridColor = Color.DarkGray;
		private Color m_textColor = Color.Black;
		private GraphType m_graphStyle = GraphType.Line;
		private string m_titleXAxis = "";
		private string m_titleYAxis = "";
		private bool m_bShowPoints = false;
		/// <summary>
		/// Holds integer Points in data units; their order is the order in which the line joins
		/// them.
		/// </summary>
		private ArrayList m_points = new ArrayList();

		public GraphControl()
		{
			// With StartValue left at 0, both axes run from 0 to 10 in steps of 1.
			GRAPHSTRUCT.PointsOnXAxis = 10;
			GRAPHSTRUCT.PointsOnYAxis = 10;
			GRAPHSTRUCT.StepXAxis = 1;
			GRAPHSTRUCT.StepYAxis = 1;
			this.BackColor = Color.White;
			// ResizeRedraw repaints the whole grid on resize, and double buffering with user
			// painting keeps that from flickering.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public Color AxesColor
		{
			get { return m_axesColor; } set { m_axesColor = value; Invalidate(); }
		}

		public Color GraphColor
		{
			get { return m_graphColor; } set { m_graphColor = value; Invalidate(); }
		}

		public Color GridColor
		{
			get { return m_gridColor; } set { m_gridColor = value; Invalidate(); }
		}

		public Color TextColor
		{
			get { return m_textColor; } set { m_textColor = value; Invalidate(); }
		}

		public GraphType GraphStyle
		{
			get { return m_graphStyle; } set { m_graphStyle = value; Invalidate(); }
		}

		public int PointsOnXAxis
		{
			get { return GRAPHSTRUCT.PointsOnXAxis; } set { GRAPHSTRUCT.PointsOnXAxis = value; Invalidate(); }
		}

		public int PointsOnYAxis
		{
			get { return GRAPHSTRUCT.PointsOnYAxis; } set { GRAPHSTRUCT.PointsOnYAxis = value; Invalidate(); }
		}

		public int StepXAxis
		{
			get { return GRAPHSTRUCT.StepXAxis; } set { GRAPHSTRUCT.StepXAxis = value; Invalidate(); }
		}

		public int StepYAxis
		{
			get { return GRAPHSTRUCT.StepYAxis; } set { GRAPHSTRUCT.StepYAxis = value; Invalidate(); }
		}

		public float StartValueXAxis
		{
			get { return GRAPHSTRUCT.StartValueXAxis; } set { GRAPHSTRUCT.StartValueXAxis = value; Invalidate(); }
		}

		public float StartValueYAxis
		{
			get { return GRAPHSTRUCT.StartValueYAxis; } set { GRAPHSTRUCT.StartValueYAxis = value; Invalidate(); }
		}

		/// <summary>
		/// Axis titles; "None" (the designer's placeholder) or an empty text draws no title.
		/// </summary>
		public string TitleXAxis
		{
			get { return m_titleXAxis; } set { m_titleXAxis = value; Invalidate(); }
		}

		public string TitleYAxis
		{
			get { return m_titleYAxis; } set { m_titleYAxis = value; Invalidate(); }
		}

		public bool ShowPointsOnGraph
		{
			get { return m_bShowPoints; } set { m_bShowPoints = value; Invalidate(); }
		}

		public void ClearAll()
		{
			m_points.Clear();
			Invalidate();
		}

		/// <summary>
		/// Appends to the stored points instead of replacing them; call ClearAll first to show a
		/// new set.
		/// </summary>
		public void AddPoints(Point[] points)
		{
			m_points.AddRange(points);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle plot = new Rectangle(MARGIN_LEFT, MARGIN_TOP,
				this.ClientSize.Width - MARGIN_LEFT - MARGIN_RIGHT, this.ClientSize.Height - MARGIN_TOP - MARGIN_BOTTOM);
			// A control too small for the margins, or a non-positive division count, draws
			// nothing; this also keeps 821 and 828 from dividing by zero.
			if (plot.Width <= 0 || plot.Height <= 0 || GRAPHSTRUCT.PointsOnXAxis <= 0 || GRAPHSTRUCT.PointsOnYAxis <= 0)
				return;

			using (Pen gridPen = new Pen(m_gridColor))
			using (Pen axesPen = new Pen(m_axesColor, 2))
			using (Brush textBrush = new SolidBrush(m_textColor))
			{
				gridPen.DashStyle = DashStyle.Dot;
				StringFormat center = new StringFormat();
				center.Alignment = StringAlignment.Center;
				StringFormat right = new StringFormat();
				right.Alignment = StringAlignment.Far;
				right.LineAlignment = StringAlignment.Center;

				for (int i = 0; i <= GRAPHSTRUCT.PointsOnXAxis; i++)
				{
					// Multiplying before dividing keeps the integer rounding to each position,
					// e.g. width 240, 10 divisions, i=3 gives 44+72=116.
					int x = plot.Left + plot.Width * i / GRAPHSTRUCT.PointsOnXAxis;
					g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
					// For example, start 0.5, step 2, i=3 gives the label 6.5.
					string text = (GRAPHSTRUCT.StartValueXAxis + i * GRAPHSTRUCT.StepXAxis).ToString();
					g.DrawString(text, this.Font, textBrush, x, plot.Bottom + 4, center);
				}
				for (int i = 0; i <= GRAPHSTRUCT.PointsOnYAxis; i++)
				{
					// i=0 is the bottom edge, so the values grow upward.
					int y = plot.Bottom - plot.Height * i / GRAPHSTRUCT.PointsOnYAxis;
					g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
					string text = (GRAPHSTRUCT.StartValueYAxis + i * GRAPHSTRUCT.StepYAxis).ToString();
					g.DrawString(text, this.Font, textBrush, plot.Left - 4, y, right);
				}
				g.DrawLine(axesPen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
				g.DrawLine(axesPen, plot.Left, plot.Top, plot.Left, plot.Bottom);

				if (m_titleXAxis != null && m_titleXAxis != "" && m_titleXAxis != "None")
				{
					g.DrawString(m_titleXAxis, this.Font, textBrush, plot.Left + plot.Width / 2, plot.Bottom + 4 + this.Font.Height, center);
				}
				if (m_titleYAxis != null && m_titleYAxis != "" && m_titleYAxis != "None")
				{
					// The Y title goes unrotated in the top-left corner, above the Y labels.
					g.DrawString(m_titleYAxis, this.Font, textBrush, 2, 0);
				}
			}

			// The grid and axes are already drawn, so an empty list still shows the scale.
			if (m_points.Count == 0)
				return;

			PointF[] screen = new PointF[m_points.Count];
			for (int i = 0; i < m_points.Count; i++)
			{
				// Only AddPoints fills the list, and it adds Points, so this cast holds.
				screen[i] = ToScreen((Point)m_points[i], plot);
			}

			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (Pen graphPen = new Pen(m_graphColor, 2))
			using (Brush graphBrush = new SolidBrush(m_graphColor))
			{
				if (m_graphStyle == GraphType.Bar)
				{
					// A quarter of a division but at least 2 px, e.g. 240 / 10 / 4 = 6 px, centred
					// on the point's X.
					float barWidth = Math.Max(2f, (float)plot.Width / GRAPHSTRUCT.PointsOnXAxis / 4);
					foreach (PointF p in screen)
					{
						// A point below the axis gets a zero-height bar rather than one hanging
						// downward.
						float top = Math.Min(p.Y, plot.Bottom);
						g.FillRectangle(graphBrush, p.X - barWidth / 2, top, barWidth, plot.Bottom - top);
					}
				}
				else if (screen.Length > 1)
				{
					// DrawLines needs two or more points, so a single point in line style shows
					// only as a marker, and only when ShowPointsOnGraph is set.
					g.DrawLines(graphPen, screen);
				}

				if (m_bShowPoints)
				{
					foreach (PointF p in screen)
					{
						// The offset of MARKER_SIZE / 2 (integer 3) centres the 6 px circle on the
						// point.
						g.FillEllipse(graphBrush, p.X - MARKER_SIZE / 2, p.Y - MARKER_SIZE / 2, MARKER_SIZE, MARKER_SIZE);
					}
				}
			}
		}

		/// <summary>
		/// Data units to pixels: the start value is the plot's left (bottom) edge and PointsOn*Axis
		/// steps its right (top) edge.
		/// </summary>
		private PointF ToScreen(Point p, Rectangle plot)
		{
			// The data span across the full plot width, e.g. 10 divisions of step 1 give 10 units.
			float rangeX = (float)GRAPHSTRUCT.PointsOnXAxis * GRAPHSTRUCT.StepXAxis;
			float rangeY = (float)GRAPHSTRUCT.PointsOnYAxis * GRAPHSTRUCT.StepYAxis;
			// Worked example with start 0 and a 240x152 plot at (44,12): p.X=5 gives 44 + 5*240/10
			// = 164.
			float x = plot.Left + (p.X - GRAPHSTRUCT.StartValueXAxis) * plot.Width / rangeX;
			// Y is flipped, so p.Y=5 gives 164 - 5*152/10 = 88, counted up from plot.Bottom = 164.
			float y = plot.Bottom - (p.Y - GRAPHSTRUCT.StartValueYAxis) * plot.Height / rangeY;
			return new PointF(x, y);
		}
	}
}
