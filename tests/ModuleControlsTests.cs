/*
 * Checks that a Label embedded in a details-view SCListView stays inside its target subitem after
 * rows are added, the list grows and the first column widens, and that the list still returns the
 * same control for that cell.
 */
using System.Drawing;
using System.Windows.Forms;
using ModuleControls;
using Xunit;

namespace Tests
{
	public class ModuleControlsTests
	{
		[Fact]
		public void EmbeddedControlStaysOnItsCellAfterRowsAreAddedAndTheViewIsResized()
		{
			using (Form form = new Form())
			{
				form.ShowInTaskbar = false;
				form.Size = new Size(420, 320);
				SCListView list = new SCListView();
				list.View = View.Details;
				list.Size = new Size(300, 120);
				list.Columns.Add("Name", 120);
				list.Columns.Add("Value", 80);
				form.Controls.Add(list);
				for (int i = 0; i < 3; i++)
					list.Items.Add(new ListViewItem(new string[] { "row " + i, "" }));

				Label cell = new Label();
				// Arguments are column 1 then row 2, matching Items[2].SubItems[1] and
				// GetEmbeddedControl(1, 2) below.
				list.AddEmbeddedControl(cell, 1, 2, DockStyle.Fill);
				form.Show();

				for (int i = 3; i < 10; i++)
					list.Items.Add(new ListViewItem(new string[] { "row " + i, "v" }));
				list.Size = new Size(380, 260);
				list.Columns[0].Width = 150;
				// Processes pending messages so the resize and column change are applied before
				// any bounds are read.
				Application.DoEvents();

				Rectangle sub = list.Items[2].SubItems[1].Bounds;
				Assert.True(sub.Width > 0 && sub.Height > 0, "cell " + sub);
				Assert.True(cell.Visible);
				Assert.True(sub.Contains(cell.Bounds), "control " + cell.Bounds + " outside cell " + sub);
				Assert.Same(cell, list.GetEmbeddedControl(1, 2));
			}
		}
	}
}
