using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// A group box drawn by hand: a frame with round corners, its inside filled with a colour or
	/// a gradient, the title (Text) with an optional image on the frame's top edge, and an
	/// optional drop shadow.
	/// </summary>
	public class SCGroupBox : GroupBox
	{
		/// <summary>Direction of the inside gradient.</summary>
		public enum GroupBoxGradientMode
		{
			/// <summary>No gradient: the inside is filled with BackgroundColor.</summary>
			None,
			/// <summary>BackgroundColor on the left to BackgroundGradientColor on the right.</summary>
			Horizontal,
			/// <summary>BackgroundColor at the top to BackgroundGradientColor at the bottom.</summary>
			Vertical
		}

		private Color backgroundColor = Color.Transparent;
		private Color backgroundGradientColor = Color.White;
		private GroupBoxGradientMode backgroundGradientMode = GroupBoxGradientMode.None;
		private Color borderColor = Color.Black;
		private float borderThickness = 1F;
		private Color customGroupBoxColor = Color.White;
		private Image groupImage;
		private string groupTitle = "";
		private bool paintGroupBox;
		private int roundCorners = 10;
		private Color shadowColor = Color.DarkGray;
		private bool shadowControl;
		private int shadowThickness = 3;
		private bool spTextBoxValue;

		public SCGroupBox()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>Fill of the inside (the start colour of a gradient).</summary>
		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; Invalidate(); }
		}

		/// <summary>End colour of the inside gradient.</summary>
		public Color BackgroundGradientColor
		{
			get { return backgroundGradientColor; }
			set { backgroundGradientColor = value; Invalidate(); }
		}

		public GroupBoxGradientMode BackgroundGradientMode
		{
			get { return backgroundGradientMode; }
			set { backgroundGradientMode = value; Invalidate(); }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; Invalidate(); }
		}

		public float BorderThickness
		{
			get { return borderThickness; }
			set { borderThickness = value < 0F ? 0F : value; Invalidate(); }
		}

		/// <summary>Fill of the inside when PaintGroupBox is true (it then wins over the background).</summary>
		public Color CustomGroupBoxColor
		{
			get { return customGroupBoxColor; }
			set { customGroupBoxColor = value; Invalidate(); }
		}

		/// <summary>Image drawn before the title, scaled to the title's height; null for none.</summary>
		public Image GroupImage
		{
			get { return groupImage; }
			set { groupImage = value; Invalidate(); }
		}

		/// <summary>
		/// Kept for the designer code that sets it; the title drawn is Text.
		/// </summary>
		public string GroupTitle
		{
			get { return groupTitle; }
			set { groupTitle = value ?? ""; }
		}

		/// <summary>True fills the inside with CustomGroupBoxColor.</summary>
		public bool PaintGroupBox
		{
			get { return paintGroupBox; }
			set { paintGroupBox = value; Invalidate(); }
		}

		/// <summary>Corner radius of the frame, in pixels.</summary>
		public int RoundCorners
		{
			get { return roundCorners; }
			set { roundCorners = value < 0 ? 0 : value; Invalidate(); }
		}

		public Color ShadowColor
		{
			get { return shadowColor; }
			set { shadowColor = value; Invalidate(); }
		}

		/// <summary>True draws a shadow ShadowThickness pixels below and right of the frame.</summary>
		public bool ShadowControl
		{
			get { return shadowControl; }
			set { shadowControl = value; Invalidate(); }
		}

		public int ShadowThickness
		{
			get { return shadowThickness; }
			set { shadowThickness = value < 0 ? 0 : value; Invalidate(); }
		}

		/// <summary>
		/// Marks a group that holds value text boxes; the owner sets it, nothing is drawn from it.
		/// </summary>
		public bool spTextBox
		{
			get { return spTextBoxValue; }
			set { spTextBoxValue = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			Invalidate();
			base.OnFontChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int shadow = shadowControl ? shadowThickness : 0;
			int titleHeight = Font.Height;
			int inset = (int)Math.Ceiling(borderThickness / 2F);

			Rectangle frame = new Rectangle(inset, titleHeight / 2 + inset,
				Width - 1 - shadow - 2 * inset, Height - 1 - titleHeight / 2 - shadow - 2 * inset);
			if (frame.Width > 1 && frame.Height > 1)
			{
				int radius = Math.Min(roundCorners, Math.Min(frame.Width, frame.Height) / 2);
				g.SmoothingMode = SmoothingMode.AntiAlias;

				if (shadow > 0)
				{
					Rectangle shadowRect = frame;
					shadowRect.Offset(shadow, shadow);
					using (GraphicsPath path = SCButton.Outline(shadowRect, radius))
					using (SolidBrush brush = new SolidBrush(shadowColor))
						g.FillPath(brush, path);
				}

				using (GraphicsPath path = SCButton.Outline(frame, radius))
				{
					using (Brush fill = InsideBrush(frame))
						g.FillPath(fill, path);

					Rectangle title = TitleBounds(titleHeight, radius);
					if (borderThickness > 0F)
					{
						GraphicsState state = g.Save();
						if (title.Width > 0)
							g.SetClip(title, CombineMode.Exclude);
						using (Pen pen = new Pen(borderColor, borderThickness))
							g.DrawPath(pen, path);
						g.Restore(state);
					}
					g.SmoothingMode = SmoothingMode.Default;

					int x = title.X + 2;
					if (groupImage != null)
					{
						g.DrawImage(groupImage, new Rectangle(x, title.Y, titleHeight, titleHeight));
						x += titleHeight + 2;
					}
					if (!string.IsNullOrEmpty(Text))
					{
						TextRenderer.DrawText(g, Text, Font,
							new Rectangle(x, title.Y, title.Right - x, titleHeight),
							Enabled ? ForeColor : SystemColors.GrayText,
							TextFormatFlags.Left | TextFormatFlags.VerticalCenter |
							TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
					}
				}
			}

			// Handlers attached to Paint still run, after the box is drawn.
			if (!PaintEventKey.Raise(Events, this, e))
				RaisePaintEvent(this, e);
		}

		/// <summary>Room on the top edge for the image and the title, with 2 pixels each side.</summary>
		private Rectangle TitleBounds(int titleHeight, int radius)
		{
			int width = 0;
			if (groupImage != null)
				width += titleHeight + 2;
			if (!string.IsNullOrEmpty(Text))
				width += TextRenderer.MeasureText(Text, Font, Size.Empty,
					TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;
			if (width == 0)
				return Rectangle.Empty;
			int x = Math.Max(radius, 4) + 2;
			width = Math.Min(width + 4, Math.Max(0, Width - x - 4));
			return new Rectangle(x, 0, width, titleHeight);
		}

		private Brush InsideBrush(Rectangle frame)
		{
			if (paintGroupBox)
				return new SolidBrush(customGroupBoxColor);
			if (backgroundGradientMode == GroupBoxGradientMode.None)
				return new SolidBrush(backgroundColor);
			return new LinearGradientBrush(
				new Rectangle(frame.X, frame.Y, frame.Width + 1, frame.Height + 1),
				backgroundColor, backgroundGradientColor,
				backgroundGradientMode == GroupBoxGradientMode.Horizontal
					? LinearGradientMode.Horizontal : LinearGradientMode.Vertical);
		}
	}
}
