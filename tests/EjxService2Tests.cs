/*
 * Tests the second EJX service page, which reads only when a button is pressed: Read General, Read
 * Memory for a typed address and length, and Clear for the recover count. Click presses a button
 * and pumps until no SDK request is pending and Read General is enabled again, which marks the end
 * of the pass. Written returns the last bytes the manager recorded for a slot and index. The tests
 * cover device information in 32 boxes, hex memory reads, bad input, the clear command, clipboard
 * and Shift_JIS CSV output, leaving service mode on close and a refused register.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DTMEjxEjanextService2PA;
using ModuleBaseActiveX;
using Xunit;

namespace Tests
{
	public class EjxService2Tests
	{
		/// <summary>
		/// Kept as a separate constant so the refused-register test can remove this answer line
		/// from the device text.
		/// </summary>
		const string SoftDescription = "0 49 : 50 41 20 46 57 20 52 32 2E 30 31\n";

		const string Device = @"
phys_device_id = PRESSURE-PA
phys_tag_desc = PT-201
5 180 00401124 : 00 40 11 24 04 52 44 14 AE 47 40
5 180 00402000 : 00 40 20 00 04 52 44 CD AB 89 67
5 77 : 53 31 41 31 32 33 34 35 36
5 109 : AF C8 1E 0A 0F 03 15
5 108 : 58 2D 30 30 34 32
" + SoftDescription + @"
5 176 14810096 : 43 41 50 2D 37 37 38 31 00 00 00 00 00 00 00 00 0E 05 13 00 3F A0 00 00 43 49 2D 41
5 176 14810097 : 53 4E 53 2D 35 35 32 30 00 00 00 00 00 00 00 00 1C 0A 12
5 176 14810098 : 44 52 56 2D 33 33 30 31 00 00 00 00 00 00 00 00 03 02 14
5 176 14810099 : 41 4D 50 2D 39 30 31 32 00 00 00 00 00 00 00 00 15 07 14 00 40 20 00 00 41 49 2D 42
5 175 14810064 : 42020000 41FE0000 3FC00000 C0100000 3E000000 3E800000 3F800000 40000000 40400000 3F000000 3F400000 3F900000 3FA00000 3FB00000 3FC00000
5 176 00000000 : 01
";

		static HostedModule<modEJXEJANEXTService2> Start(string device = Device)
		{
			var host = new HostedModule<modEJXEJANEXTService2>(device);
			host.Module.InitNormalFlow(true);
			return host;
		}

		/// <summary>Clicks a button of the page and runs the pass it starts to its end.</summary>
		static void Click(HostedModule<modEJXEJANEXTService2> host, string button)
		{
			host.Find<Button>(button).PerformClick();
			Assert.True(TestManager.Pump(() => SdkHost.SdkManager.Pending == 0 && host.Find<Button>("btnReadGeneral").Enabled));
		}

		static string Box(HostedModule<modEJXEJANEXTService2> host, int index)
		{
			return host.Find<TextBox>("textBox" + index).Text;
		}

		static byte[] Written(HostedModule<modEJXEJANEXTService2> host, int slot, int index)
		{
			return host.Manager.Written[Tuple.Create(slot, index)];
		}

		/// <summary>
		/// Yields every control under parent depth first, each control before its children, so
		/// nested controls in the dialog are found as well.
		/// </summary>
		static IEnumerable<Control> All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		/// <summary>Answers the save dialog once it is open: a file name and Save, or Cancel.</summary>
		static Timer AnswerSaveDialog(string fileName)
		{
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save As");
				if (dialog == null) return;
				timer.Stop();
				Control[] controls = All(dialog).ToArray();
				// The file-name box is the first combo box that accepts typed text; "&" is
				// stripped from captions so mnemonic markers don't break the match.
				if (fileName != null)
					controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
				controls.OfType<Button>().First(b => b.Text.Replace("&", "") == (fileName != null ? "Save" : "Cancel")).PerformClick();
			};
			timer.Start();
			return timer;
		}

		[Fact]
		public void StartAsksForThePasswordAndCancelHidesThePage()
		{
			bool asked;
			using (var host = HostedModule<modEJXEJANEXTService2>.StartAndCancelPassword("__DDC__FDTUserLevel = 2\nphys_tag_desc = PT-201 ; 3\n", out asked))
			{
				Assert.True(asked);
				Assert.False(host.Module.Controls["ctlEJAService"].Visible);
				Assert.Empty(host.Manager.Written);
			}
		}

		[Fact]
		public void ReadGeneralShowsTheDeviceInformation()
		{
			using (var host = Start())
			{
				Click(host, "btnReadGeneral");
				Assert.Equal("Done.", host.Find<StatusBar>("statusBar").Text);
				Assert.Equal(new byte[] { 0x46, 0x4D }, Written(host, 5, 177));
				// The last address written to index 174 is 14810064, the address of the "5 175"
				// answer line.
				Assert.Equal(new byte[] { 0x14, 0x81, 0x00, 0x64 }, Written(host, 5, 174));
				string[] expected = { "3.12", "S1A123456", "2021/03/15 10:30:45", "X-0042", "CAP-7781", "2019/05/14", "1.25", "CI-A",
					"PA FW R2.01", "SNS-5520", "2018/10/28", "DRV-3301", "2020/02/03", "AMP-9012", "2020/07/21", "2.50", "AI-B",
					"32.50", "31.75", "1.50", "-2.25", "1.00", "2.00", "3.00", "0.13", "0.25", "0.50", "1.13", "1.25", "1.38", "0.75", "1.50" };
				// Box i is textBox i, checked from textBox0 to textBox31 in order.
				Assert.Equal(expected, Enumerable.Range(0, 32).Select(i => Box(host, i)).ToArray());
			}
		}

		[Fact]
		public void ReadMemoryShowsTwoHexDigitsForEachByteRead()
		{
			using (var host = Start())
			{
				host.Find<TextBox>("textBox33").Text = "402000";
				// The answer's data bytes are CD AB 89 67; each length shows that many bytes in
				// reverse order, two hex digits each, so length 3 gives 89ABCD.
				string[] shown = { "CD", "ABCD", "89ABCD", "6789ABCD" };
				for (int length = 1; length <= 4; length++)
				{
					host.Find<TextBox>("textBox34").Text = length.ToString();
					Click(host, "btnRead4ReadMemory");
					// The typed address goes out as four bytes 00 40 20 00, then the length, then
					// 52 44.
					Assert.Equal(new byte[] { 0x00, 0x40, 0x20, 0x00, (byte)length, 0x52, 0x44 }, Written(host, 5, 180).Take(7).ToArray());
					Assert.Equal(shown[length - 1], Box(host, 35));
				}
			}
		}

		[Fact]
		public void AMemoryReadWithABadAddressOrLengthSendsNothingAndReadGeneralStillReadsTheDevice()
		{
			using (var host = Start())
			{
				// "G" is not a hex digit and an empty length cannot be parsed, so neither press
				// may write anything; the status bar shows the FormatException message.
				host.Find<TextBox>("textBox33").Text = "40200G";
				host.Find<TextBox>("textBox34").Text = "2";
				host.Find<Button>("btnRead4ReadMemory").PerformClick();
				host.Find<TextBox>("textBox33").Text = "402000";
				host.Find<TextBox>("textBox34").Text = "";
				host.Find<Button>("btnRead4ReadMemory").PerformClick();
				Assert.Empty(host.Manager.Written);
				Assert.Equal("Input string was not in a correct format.", host.Find<StatusBar>("statusBar").Text);

				// A failed memory read must not block the page: Read General still reads the
				// device.
				Click(host, "btnReadGeneral");
				Assert.Equal("3.12", Box(host, 0));
			}
		}

		[Fact]
		public void ClearResetsTheRecoverCountAndShowsTheDeviceAnswer()
		{
			using (var host = Start())
			{
				// Before any read the recover count shows "---".
				Assert.Equal("---", Box(host, 32));
				Click(host, "btnClear");
				// Clear writes 0x80 to index 21, address 00 00 00 07 to index 174 and a 100-byte
				// block to index 176 whose only nonzero byte is at offset 31; afterwards the box
				// shows 1.
				Assert.Equal(new byte[] { 0x80 }, Written(host, 5, 21));
				Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x07 }, Written(host, 5, 174));
				byte[] block = Written(host, 5, 176);
				Assert.Equal(100, block.Length);
				Assert.Equal(new[] { 31 }, Enumerable.Range(0, 100).Where(i => block[i] != 0).ToArray());
				Assert.Equal("1", Box(host, 32));
			}
		}

		[Fact]
		public void CopyPutsTheHeaderRowsThenEachItemOnTheClipboard()
		{
			using (var host = Start())
			{
				Click(host, "btnReadGeneral");
				Assert.True(TestManager.Pump(() => "PT-201".Equals(host.Module.m_header.GetItemByID("phys_tag_desc").Value)));
				host.Find<Button>("btnPrint").PerformClick();
				string text = Clipboard.GetText();
				// Header labels are padded to 20 and item labels to 15, and values are padded to
				// 13; recover_count stays "---" because Clear was never pressed.
				Assert.StartsWith("Product designation \t, PRESSURE-PA  \r\nTAG                 \t, PT-201       \r\n", text);
				Assert.Contains("\r\nStyle No.      \t, 3.12         \r\nSerial No.     \t, S1A123456    \r\n", text);
				Assert.EndsWith("SP rate        \t, 1.50         \r\nrecover_count  \t, ---          \r\n", text);
			}
		}

		[Fact]
		public void SaveToCsvWritesTheReportInShiftJisAndCancelWritesNothing()
		{
			string path = Path.Combine(Path.GetTempPath(), "ejx2-" + Guid.NewGuid().ToString("N") + ".csv");
			try
			{
				using (var host = Start())
				{
					Click(host, "btnReadGeneral");
					// Disposing the timer after the click is enough, because the modal dialog
					// keeps the click from returning until the timer has answered it.
					using (AnswerSaveDialog(null))
						host.Find<Button>("btnCSV").PerformClick();
					Assert.False(File.Exists(path));
					Assert.True(host.Find<Button>("btnCSV").Enabled);

					using (AnswerSaveDialog(path))
						host.Find<Button>("btnCSV").PerformClick();
					string text = File.ReadAllText(path, Encoding.GetEncoding("Shift_JIS"));
					// Unlike Copy, the CSV has section headings and does not pad its values.
					Assert.StartsWith(" - Diagnosis Information  ", text);
					Assert.Contains("General Data", text);
					Assert.Contains("\nStyle No.      \t, 3.12\r\n", text);
					Assert.Contains("------------ Internal Data ----", text);
					Assert.Contains("\nFc(Hz)         \t, 32.50\r\n", text);
					Assert.Contains("------------ Auto Recover Count ----", text);
					Assert.Contains("\nrecover_count  \t, ---\r\n", text);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void ClosingLeavesServiceModeOnlyWhenAJobEnteredIt()
		{
			var host = Start();
			// Closing before any job writes nothing; after Read General, closing writes the leave
			// bytes to slot 5, index 177.
			host.Form.Close();
			Assert.Empty(host.Manager.Written);
			host.Dispose();

			host = Start();
			Click(host, "btnReadGeneral");
			host.Form.Close();
			Assert.Equal(new byte[] { 0x00, 0x00 }, Written(host, 5, 177));
			host.Dispose();
		}

		[Fact]
		public void ARefusedRegisterEndsThePassWithItsErrorAndTheButtonsDoTheirOwnJob()
		{
			// Without the soft description answer, that read is refused: textBox3, filled earlier
			// in the pass, keeps its value, and textBox8 stays "---".
			using (var host = Start(Device.Replace(SoftDescription, "")))
			{
				Click(host, "btnReadGeneral");
				Assert.Equal("Transaction failed. Access error: invalid index.", host.Find<StatusBar>("statusBar").Text);
				Assert.Equal("X-0042", Box(host, 3));
				Assert.Equal("---", Box(host, 8));

				// After the failed pass, Clear still writes its command and shows the count.
				Click(host, "btnClear");
				Assert.Equal(new byte[] { 0x80 }, Written(host, 5, 21));
				Assert.Equal("1", Box(host, 32));
			}
		}
	}
}
