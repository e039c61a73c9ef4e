/*
 * Drives the signal characterization page in a hosted module built from device text, checking how
 * cells, the point count and the AL60 label react to device values, edits, downloads and refresh.
 * Private DrawGraph handlers are invoked by reflection with the arguments WinForms would pass, and
 * the curve is read from GraphControl's private point list. Each test opens its own host and
 * disposes it at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DTMSignalCharacterization;
using Xunit;

namespace Tests
{
	public class SignalCharacterizationTests
	{
		// Three points on the page; the registers that Refresh reads hold four others.
		const string Device = @"
__DDC__FDTUserLevel = 2
sc_enable = 0
trans1_tab_entry = 3
trans1_tab_actual_number = 3
trans1_table_value_x_1 = 0
trans1_table_value_y_1 = 0
trans1_table_value_x_2 = 0.5
trans1_table_value_y_2 = 0.25
trans1_table_value_x_3 = 1
trans1_table_value_y_3 = 1
write_protect = 0
xmtr_specific_status_6 = 0x08
trans1_target_mode = 0x80
trans1_tab_op_code = 0
trans1_tab_x_value = 0
trans1_tab_y_value = 0
5 157 : 00000000 3E99999A 3F333333 3F800000
5 158 : 00000000 3F000000 3F19999A 3F800000
5 54 : 04
";

		/// <summary>
		/// Blocks until the third Y cell reads 100.00, which is trans1_table_value_y_3 = 1 shown
		/// times 100, so tests start on a loaded table; a Pump timeout fails the assertion.
		/// </summary>
		static HostedModule<modSignalCharacterization> Open(string device = Device)
		{
			var host = new HostedModule<modSignalCharacterization>(device);
			Assert.True(TestManager.Pump(() => host.Find<TextBox>("ctrlTextY3").Text == "100.00"));
			return host;
		}

		/// <summary>
		/// Looks up the handler by name among non-public instance methods; a misspelled name gives
		/// a null method and a NullReferenceException on Invoke.
		/// </summary>
		static object Call(HostedModule<modSignalCharacterization> host, string handler, params object[] args)
		{
			DrawGraph page = host.Find<DrawGraph>("drawGraph");
			return typeof(DrawGraph).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, args);
		}

		/// <summary>
		/// Imitates typing by setting the text, marking the box Modified and invoking the change
		/// handler directly; ctrlGraph2, the count box, goes to textBox_Changed_num and every other
		/// box to textBox_Changed.
		/// </summary>
		static void Type(HostedModule<modSignalCharacterization> host, string box, string text)
		{
			TextBox b = host.Find<TextBox>(box);
			b.Text = text;
			b.Modified = true;
			Call(host, box == "ctrlGraph2" ? "textBox_Changed_num" : "textBox_Changed", b, EventArgs.Empty);
		}

		/// <summary>
		/// Copies GraphControl's private m_points ArrayList into a Point array, so tests compare
		/// the points handed to the graph rather than pixels.
		/// </summary>
		static Point[] Curve(HostedModule<modSignalCharacterization> host)
		{
			var points = (System.Collections.ArrayList)typeof(GraphControl).GetField("m_points", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.Find<GraphControl>("graphControl"));
			return (Point[])points.ToArray(typeof(Point));
		}

		[Fact]
		public void OpenShowsTheDeviceTableCountAndCurve()
		{
			using (var host = Open())
			{
				// Cells show values times 100 with two decimals: x_2 = 0.5 becomes 50.00 and y_2 =
				// 0.25 becomes 25.00.
				Assert.Equal("50.00", host.Find<TextBox>("ctrlTextX2").Text);
				Assert.Equal("25.00", host.Find<TextBox>("ctrlTextY2").Text);
				Assert.Equal("3", host.Find<TextBox>("ctrlGraph2").Text);
				Assert.Equal("3", host.Find<TextBox>("ctrlGraph7").Text);
				// The expected curve has an extra (0, 0) before row 1 and ends with a point at x =
				// 100 carrying the last row's Y; row 3 already sits at x = 100, so (100, 100)
				// appears twice.
				Assert.Equal(new[] { new Point(0, 0), new Point(0, 0), new Point(50, 25), new Point(100, 100), new Point(100, 100) }, Curve(host));
				Assert.True(host.Find<TextBox>("ctrlTextX3").Enabled);
				// Only rows up to the count are editable, so row 4 is off while row 3 is on.
				Assert.False(host.Find<TextBox>("ctrlTextX4").Enabled);
				Assert.Equal("Disabled", host.Find<ComboBox>("ctrlGraph1").SelectedItem);
				Assert.False(host.Find<Label>("lblAL60").Visible);
			}
		}

		/// <summary>
		/// Setting __DDC__FDTUserLevel to 0 or write_protect to 1 disables the cells and the count
		/// box alike.
		/// </summary>
		[Theory]
		[InlineData("__DDC__FDTUserLevel = 2", "__DDC__FDTUserLevel = 0")]
		[InlineData("write_protect = 0", "write_protect = 1")]
		public void ObserverLevelOrWriteProtectLocksTheTable(string line, string locked)
		{
			using (var host = Open(Device.Replace(line, locked)))
			{
				Assert.False(host.Find<TextBox>("ctrlTextX1").Enabled);
				Assert.False(host.Find<TextBox>("ctrlTextY3").Enabled);
				Assert.False(host.Find<TextBox>("ctrlGraph2").Enabled);
			}
		}

		[Fact]
		public void EnabledCharacterizationWithStatusBitShowsAL60AndLocksTheCount()
		{
			// With sc_enable = 1 and xmtr_specific_status_6 left at 0x08, the AL60 label appears
			// and both cells and count are locked.
			using (var host = Open(Device.Replace("sc_enable = 0", "sc_enable = 1")))
			{
				Assert.Equal("Enabled", host.Find<ComboBox>("ctrlGraph1").SelectedItem);
				Assert.True(host.Find<Label>("lblAL60").Visible);
				Assert.False(host.Find<TextBox>("ctrlGraph2").Enabled);
				Assert.False(host.Find<TextBox>("ctrlTextX2").Enabled);
			}
		}

		[Fact]
		public void EditsCommitWithEnterLeavingDiscardsAndTheCurveFollows()
		{
			using (var host = Open())
			{
				DrawGraph page = host.Find<DrawGraph>("drawGraph");
				TextBox x2 = host.Find<TextBox>("ctrlTextX2");
				var parList = (BelneDor.SdkActXParList)typeof(DrawGraph).GetField("m_ParCollection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
				BelneDor.ParInfo par = parList.GetItemByID("trans1_table_value_x_2");

				// 150 is refused: the cell shows the invalid image and Enter leaves the parameter
				// at 0.5.
				Type(host, "ctrlTextX2", "150");
				Assert.Same(page.imgInvalid, host.Find<PictureBox>("pictureBoxX2").Image);
				Call(host, "textBox_KeyPress", x2, new KeyPressEventArgs('\r'));
				Assert.Equal(0.5f, par.Value);

				// A valid edit moves the curve at once, before Enter; the parameter becomes 0.4,
				// the typed 40 divided by 100, only when Enter commits it.
				Type(host, "ctrlTextX2", "40");
				Assert.Same(page.imgEdit, host.Find<PictureBox>("pictureBoxX2").Image);
				Assert.Contains(new Point(40, 25), Curve(host));
				Call(host, "textBox_KeyPress", x2, new KeyPressEventArgs('\r'));
				Assert.Equal(0.4f, par.Value);
				Assert.Same(page.imgValid, host.Find<PictureBox>("pictureBoxX2").Image);

				// Leaving without Enter discards the typed 60 and restores the last committed
				// 40.00.
				Type(host, "ctrlTextX2", "60");
				Call(host, "TextBox_LostFocus", x2, EventArgs.Empty);
				Assert.Equal("40.00", x2.Text);

				// A count of 1 is refused; 2 cuts the curve to two rows plus the end point (100,
				// 25) at row 2's Y and disables row 3.
				Type(host, "ctrlGraph2", "1");
				Assert.Same(page.imgInvalid, host.Find<PictureBox>("pictureBox2").Image);
				Type(host, "ctrlGraph2", "2");
				Assert.Equal(new[] { new Point(0, 0), new Point(0, 0), new Point(40, 25), new Point(100, 25) }, Curve(host));
				Assert.False(host.Find<TextBox>("ctrlTextX3").Enabled);
			}
		}

		[Fact]
		public void LeavingACellCommittedBlankPutsTheBlankBack()
		{
			using (var host = Open())
			{
				TextBox y3 = host.Find<TextBox>("ctrlTextY3");
				// Enter commits the blank, so the later uncommitted 150 reverts to the blank on
				// leaving, not to the loaded 100.00.
				Type(host, "ctrlTextY3", "");
				Call(host, "textBox_KeyPress", y3, new KeyPressEventArgs('\r'));
				Type(host, "ctrlTextY3", "150");
				Call(host, "TextBox_LostFocus", y3, EventArgs.Empty);
				Assert.Equal("", y3.Text);
			}
		}

		[Fact]
		public void DownloadWithFewerThanTwoCompleteRowsIsRefused()
		{
			using (var host = Open())
			{
				// Blanking Y2 and X3 leaves only row 1 with both values, so download stops with a
				// message and trans1_tab_op_code stays 0.
				Type(host, "ctrlTextY2", "");
				Type(host, "ctrlTextX3", "");
				host.Find<Button>("ctrlButton1").PerformClick();
				Assert.Equal("Entry is lack.", host.Find<Label>("lblAL60").Text);
				Assert.Equal("0", host.Manager.Device.GetParameter("trans1_tab_op_code").Value);
			}
		}

		[Fact]
		public void DownloadWritesTheTableBetweenOpCodesOneAndThree()
		{
			using (var host = Open())
			{
				// Device writes appear as lines on Console.Out, so output is captured; finally
				// restores the console even if the click throws.
				TextWriter console = Console.Out;
				var log = new StringWriter();
				Console.SetOut(log);
				try
				{
					host.Find<Button>("ctrlButton1").PerformClick();
				}
				finally
				{
					Console.SetOut(console);
				}
				// Keeps the text between the "write " prefix and " (" of each line, so "write
				// trans1_tab_entry = 1 (...)" yields "trans1_tab_entry = 1".
				string[] writes = log.ToString().Split('\n').Where(l => l.StartsWith("write ")).Select(l => l.Substring(6, l.IndexOf(" (") - 6)).ToArray();
				// Values go out in raw device units, 0.5 rather than 50.00, as an entry, x, y
				// triple per row between op codes 1 and 3.
				Assert.Equal(new[] {
					"trans1_tab_op_code = 1",
					"trans1_tab_entry = 1", "trans1_tab_x_value = 0", "trans1_tab_y_value = 0",
					"trans1_tab_entry = 2", "trans1_tab_x_value = 0.5", "trans1_tab_y_value = 0.25",
					"trans1_tab_entry = 3", "trans1_tab_x_value = 1", "trans1_tab_y_value = 1",
					"trans1_tab_op_code = 3" }, writes);
				// Once the queued writes finish, the cells are cleared and Download is disabled.
				Assert.True(TestManager.Pump(() => SdkHost.SdkManager.Pending == 0));
				Assert.Equal("3", host.Manager.Device.GetParameter("trans1_tab_op_code").Value);
				Assert.Equal("", host.Find<TextBox>("ctrlTextX1").Text);
				Assert.False(host.Find<Control>("ctrlButton1").Enabled);
			}
		}

		[Fact]
		public void DownloadInAutoModeIsRefused()
		{
			// With trans1_target_mode at 0x08 instead of 0x80, download is refused before any
			// write and the cells keep their values.
			using (var host = Open(Device.Replace("trans1_target_mode = 0x80", "trans1_target_mode = 0x08")))
			{
				host.Find<Button>("ctrlButton1").PerformClick();
				TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
				Assert.Equal("Please change target mode to O/S.", host.Find<Label>("lblAL60").Text);
				Assert.Equal("0", host.Manager.Device.GetParameter("trans1_tab_op_code").Value);
				Assert.Equal("50.00", host.Find<TextBox>("ctrlTextX2").Text);

				// A host-side write of 0.75 still shows as 75.00, so after the refusal the page
				// keeps following device changes.
				host.Manager.WriteValue(host.Manager.GetObjectID(SDKTYPELIBLib.enumSDKAccessType.SDKACCESS_DIRECT, "trans1_table_value_x_2"), "", "0.75");
				Assert.True(TestManager.Pump(() => host.Find<TextBox>("ctrlTextX2").Text == "75.00"));
			}
		}

		/// <summary>
		/// An out-of-range cell, an empty count and a count with a trailing space give the same
		/// message; "3 " is refused although "3" is the current count.
		/// </summary>
		[Theory]
		[InlineData("ctrlTextX2", "150")]
		[InlineData("ctrlGraph2", "")]
		[InlineData("ctrlGraph2", "3 ")]
		public void DownloadWithAnInvalidCountOrCellIsRefused(string box, string text)
		{
			using (var host = Open())
			{
				Type(host, box, text);
				host.Find<Button>("ctrlButton1").PerformClick();
				TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
				Assert.Equal("Entry is out of range.", host.Find<Label>("lblAL60").Text);
				Assert.Equal("0", host.Manager.Device.GetParameter("trans1_tab_op_code").Value);
			}
		}

		[Fact]
		public void RefreshAfterADownloadShowsTheTableReadBack()
		{
			using (var host = Open())
			{
				host.Find<Button>("ctrlButton1").PerformClick();
				TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
				Assert.False(host.Find<Control>("ctrlButton2").Enabled);
				// The stand-in device only echoes the entries written; a device ends a download by
				// reporting entry 2 and then 1 twice, which enables Refresh.
				var entry = host.Manager.GetObjectID(SDKTYPELIBLib.enumSDKAccessType.SDKACCESS_DIRECT, "trans1_tab_entry");
				foreach (byte reported in new byte[] { 2, 1, 1 })
					host.Manager.WriteValue(entry, "", reported);
				Assert.True(TestManager.Pump(() => host.Find<Control>("ctrlButton2").Enabled));
				Assert.Equal("Finish downloading. Push Refresh button.", host.Find<Label>("lblAL60").Text);
				// Refresh replaces the table with the four points read back: the count becomes 4,
				// row 4 turns editable and Download is enabled again.
				host.Find<Button>("ctrlButton2").PerformClick();
				Assert.True(TestManager.Pump(() => host.Find<TextBox>("ctrlTextY4").Text == "100.00" && host.Find<TextBox>("ctrlGraph2").Text == "4"));
				Assert.Equal("30.00", host.Find<TextBox>("ctrlTextX2").Text);
				Assert.Equal("60.00", host.Find<TextBox>("ctrlTextY3").Text);
				Assert.True(host.Find<TextBox>("ctrlTextX4").Enabled);
				Assert.Contains(new Point(70, 60), Curve(host));
				Assert.True(host.Find<Control>("ctrlButton1").Enabled);
			}
		}

		[Fact]
		public void GraphDrawsPointsInDataUnitsWithYUpward()
		{
			// A bare GraphControl with 10-unit axis steps is drawn off screen through
			// DrawToBitmap; a horizontal line at Y = 100 shows which way Y runs.
			var graph = new GraphControl { Size = new Size(160, 148), GraphColor = Color.Red, GridColor = Color.White, AxesColor = Color.White, TextColor = Color.White, StepXAxis = 10, StepYAxis = 10 };
			graph.AddPoints(new[] { new Point(0, 100), new Point(100, 100) });
			using (var bmp = new Bitmap(160, 148))
			{
				graph.DrawToBitmap(bmp, new Rectangle(0, 0, 160, 148));
				// The plot spans x 44..144 and y 12..112: Y = 100 is the top edge.
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(94, 12).ToArgb());
				// Pixel column 94 is midway across the plot; row 110 sits near its bottom, where
				// the line would fall if Y grew downward.
				Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(94, 110).ToArgb());
			}
		}
	}
}
