/*
 * Tests the first EJX service page, which uploads as soon as it starts. Upload hosts the page,
 * runs InitNormalFlow(true) and pumps until the status bar shows the expected final text. The
 * device lines give answers per slot and index, some of them for one address. The tests check the
 * service-mode write at slot 5, index 177, the decoded report and raw table in the rich text box,
 * Copy and Save, closing during and after the upload, a refused register and a disconnect after a
 * failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DTMEjxEjanextService1PA;
using ModuleBaseActiveX;
using Xunit;

namespace Tests
{
	public class EjxService1Tests
	{
		const string Device = @"
0 18 : 50 54 2D 31 30 31
5 77 : 53 31 41 32 33
5 109 : 00 00 1E 0A 0F 03 15
0 24 : 52 33 2E 30 31
5 199 : 00 78 00 05 00 0C
5 200 : 00 0F 42 40 00 0D BB A0
5 196 : 02 01 05
5 176 : 00 00 00 00 00 00 00 00
5 176 14810001 : 00 80 00 00 00 00 00 00
5 176 14810002 : 00 00 00 80 00 01 00 00
5 176 1481000C : 10 8E
5 175 1481006E : 41 48 00 00 C0 50 00 00
5 180 : 00 00 00 00 00 00 00 00 00 00 00
5 180 020010C4 : 02 00 10 C4 04 52 44 00 00 C8 42
5 180 0040012C : 00 40 01 2C 02 52 44 03 00
";

		/// <summary>
		/// Tests that expect a failure pass its error text as the final status instead of "Done.".
		/// </summary>
		static HostedModule<modEJXEJANEXTService1> Upload(string device = Device, string status = "Done.")
		{
			var host = new HostedModule<modEJXEJANEXTService1>(device);
			host.Module.InitNormalFlow(true);
			Assert.True(TestManager.Pump(() => host.Find<StatusBar>("statusBar").Text == status));
			return host;
		}

		/// <summary>
		/// Report rows pad the label to 35 characters, then add a tab and ", "; "TAG" gets 32
		/// trailing spaces.
		/// </summary>
		static string Row(string label, string value)
		{
			return label.PadRight(35) + "\t, " + value;
		}

		/// <summary>Answers the save dialog once it is open: a file name and Save, or Cancel.</summary>
		static Timer AnswerSaveDialog(string fileName)
		{
			// The Save dialog is modal and PerformClick on btnCSV does not return until it is
			// answered, so a Forms timer ticking inside the dialog's message loop gives the
			// answer.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// Until a window titled "Save As" is open, each tick returns without doing
				// anything.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save As");
				if (dialog == null) return;
				// Stopping first means each timer answers only one dialog.
				timer.Stop();
				Control[] controls = dialog.Controls.Cast<Control>().ToArray();
				// The file-name box is taken as the first combo box with empty text.
				if (fileName != null)
					controls.OfType<ComboBox>().First(c => c.Text == "").Text = fileName;
				controls.OfType<Button>().First(b => b.Text == (fileName != null ? "Save" : "Cancel")).PerformClick();
			};
			timer.Start();
			return timer;
		}

		[Fact]
		public void CancelOnThePasswordHidesThePageAndUploadsNothing()
		{
			bool asked;
			using (var host = HostedModule<modEJXEJANEXTService1>.StartAndCancelPassword("__DDC__FDTUserLevel = 2\nphys_tag_desc = PT-101 ; 3\n" + Device, out asked))
			{
				Assert.True(asked);
				Assert.False(host.Module.Controls["ctlEJXEJANEXTService1"].Visible);
				Assert.Empty(host.Manager.Written);
			}
		}

		[Fact]
		public void UploadShowsTheDecodedReportAndTheRawTable()
		{
			using (var host = Upload())
			{
				// Service-mode entry bytes at slot 5, index 177 show the upload entered service
				// mode.
				Assert.Equal(new byte[] { 0x46, 0x4D }, host.Manager.Written[Tuple.Create(5, 177)]);
				string text = host.Find<RichTextBox>("rTxtMessage").Text;
				Assert.Contains(Row("TAG", "PT-101"), text);
				Assert.Contains(Row("Manufacture Date", "2021/03/15 10:30:00"), text);
				// Decoded report lines end with \n, while the raw table rows end with \r\n.
				Assert.Contains("Runtime \t\t\t: 11day 13hour 46min 40sec\nRuntime@Error(latest) \t: 10day 10hour 0min 0sec", text);
				Assert.Contains("Record 1 (latest):\n  Time interval (now->1): 1day 3hour 46min 40sec\n  AL.10 Input pressure is out of limit\n", text);
				Assert.Contains("Record 2:\n  Time interval (1->2): 1hour 0min 0sec\n  AL.01 C sensor frequency(fc) is out of range\n  AL.79 Displayed value is out of range\n", text);
				Assert.Contains("Record 3:\n  Time interval (2->3): 0sec (with Turn-off)\n  No Error\n", text);
				Assert.Contains(Row("ErrRec ", "5"), text);
				Assert.Contains(Row("Fc Unosc", "3"), text);
				Assert.Contains(Row("Total Out", "5"), text);
				Assert.Contains(Row("DP Max Range", "100\n"), text);
				Assert.Contains(Row("DPcomp Min", "-3.25"), text);
				// Raw table rows are labelled with a two-digit number and the register name, and
				// show the bytes as hex.
				Assert.Contains(Row("05, DP Max Range", "42C80000"), text);
				Assert.Contains(Row("27, ErrRec 8B", "00000000"), text);
				Assert.Contains(Row("29, Interval 2", "8E10"), text);
				Assert.EndsWith(Row("42, Total Out Count", "05\r\n"), text);
			}
		}

		[Fact]
		public void CopyPutsTheReportOnTheClipboard()
		{
			using (var host = Upload())
			{
				host.Find<Button>("btnPrint").PerformClick();
				Assert.Equal(host.Find<RichTextBox>("rTxtMessage").Text, Clipboard.GetText());
			}
		}

		[Fact]
		public void SaveWritesTheReportInShiftJisAndCancelWritesNothing()
		{
			string file = Path.Combine(Path.GetTempPath(), "ejx1-" + Guid.NewGuid().ToString("N") + ".csv");
			using (var host = Upload())
			{
				// The first Save is cancelled and must create no file; the second gives the path,
				// and its text must equal the report when read as Shift_JIS.
				AnswerSaveDialog(null);
				host.Find<Button>("btnCSV").PerformClick();
				Assert.False(File.Exists(file));

				AnswerSaveDialog(file);
				host.Find<Button>("btnCSV").PerformClick();
				Assert.Equal(host.Find<RichTextBox>("rTxtMessage").Text, File.ReadAllText(file, Encoding.GetEncoding("Shift_JIS")));
				Assert.True(host.Find<Button>("btnCSV").Enabled);
				File.Delete(file);
			}
		}

		[Fact]
		public void ClosingLeavesServiceMode()
		{
			var host = Upload();
			// Closing after a finished upload writes the leave bytes to slot 5, index 177.
			host.Form.Close();
			Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[Tuple.Create(5, 177)]);
			host.Dispose();
		}

		[Fact]
		public void ClosingDuringTheUploadAbortsItAndLeavesServiceMode()
		{
			var host = new HostedModule<modEJXEJANEXTService1>(Device);
			host.Module.InitNormalFlow(true);
			// The form is closed right after start with no pumping. Single shows that no register
			// request was recorded: only the service-mode entry exists, and it holds the leave
			// bytes.
			host.Form.Close();
			Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[Tuple.Create(5, 177)]);
			Assert.Single(host.Manager.Written);
			host.Dispose();
		}

		[Fact]
		public void ARefusedRegisterEndsTheUploadWithTheErrorAndUsableButtons()
		{
			// With the 1481006E answer removed, that read is refused. The report stays empty but
			// Copy and Save stay usable, and the last slot 5, index 180 request begins with 0x02.
			using (var host = Upload(Device.Replace("5 175 1481006E", "# 5 175"), "Transaction failed. Access error: invalid index."))
			{
				Assert.Equal("", host.Find<RichTextBox>("rTxtMessage").Text);
				Assert.True(host.Find<Button>("btnPrint").Enabled && host.Find<Button>("btnCSV").Enabled);
				Assert.Equal(0x02, host.Manager.Written[Tuple.Create(5, 180)][0]);
			}
		}

		[Fact]
		public void DisconnectAfterAFailedUploadLeavesServiceModeAndFreesTheButtons()
		{
			using (var host = Upload(Device.Replace("5 175 1481006E", "# 5 175"), "Transaction failed. Access error: invalid index."))
			{
				// A disconnect after the failed upload writes the leave bytes and enables Read
				// again, and the report stays empty.
				host.Module.OnConnectionStatusChange("bus", SDKTYPELIBLib.enumSDKConnectionState.csDISCONNECTED);
				Assert.True(TestManager.Pump(() => SdkHost.SdkManager.Pending == 0 && host.Find<Button>("btnRead").Enabled));
				Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[Tuple.Create(5, 177)]);
				Assert.Equal("", host.Find<RichTextBox>("rTxtMessage").Text);
			}
		}
	}
}
