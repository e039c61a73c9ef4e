/*
 * Drives the EJA service page over a simulated device whose lines give plain variables and
 * register answers by slot, index and address. Start hosts the page and runs InitNormalFlow(true).
 * Read clicks btnRead and pumps until the button is enabled again and no SDK request is pending.
 * The tests check the service-mode bytes recorded by the manager, the progress texts in the status
 * bar, the formatted floats, the error-record table and counters, clipboard text, a refused
 * register and closing in the middle of a read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DTMEjaServicePA;
using ModuleBaseActiveX;
using ModuleControls;
using Xunit;

namespace Tests
{
	public class EjaServiceTests
	{
		const string Device = @"
phys_tag_desc = PT-101
phys_write_locking = 0
3 0x5E 020001B4 : 020001B4 04 5244 00509A44
3 0x5E 020001B8 : 020001B8 04 5244 00D07644
3 0x5E 020001F4 : 020001F4 04 5244 00804842
3 0x5E 020021C0 : 020021C0 04 5244 00004841
3 0x5E 020021C4 : 020021C4 04 5244 000050C0
3 0x5E 020021C8 : 020021C8 04 5244 0000E03F
3 0x5E 020021CC : 020021CC 04 5244 0000AB42
3 0x5E 020021D0 : 020021D0 04 5244 0000A2C1
3 0x5E 020021DC : 020021DC 04 5244 41040000
3 0x5E 020021DE : 020021DE 04 5244 00000000
3 0x5E 020021E0 : 020021E0 04 5244 01800000
3 0x5E 020021E2 : 020021E2 04 5244 00020000
3 0x60 : 0003 0005 0001 000C 0007 0000 012C 002A 0009 0002 0004 0006 0008 000A 000B 03E8 FFFF
";
		/// <summary>
		/// Slot 3, index 0x5B: the assertions expect 0x46 0x4D here after a read and 0x00 0x00 once
		/// service mode is left.
		/// </summary>
		static readonly Tuple<int, int> ServiceMode = Tuple.Create(3, 0x5B);

		static HostedModule<modEJAService> Start(string device = Device)
		{
			var host = new HostedModule<modEJAService>(device);
			// Nothing is written at start; the exit test relies on this.
			host.Module.InitNormalFlow(true);
			return host;
		}

		static void Read(HostedModule<modEJAService> host)
		{
			host.Find<Button>("btnRead").PerformClick();
			Assert.True(TestManager.Pump(() => host.Find<Button>("btnRead").Enabled && SdkHost.SdkManager.Pending == 0));
		}

		[Fact]
		public void StartAsksForThePasswordAndCancelHidesThePage()
		{
			bool asked;
			using (var host = HostedModule<modEJAService>.StartAndCancelPassword("__DDC__FDTUserLevel = 2\nphys_tag_desc = PT-101 ; 3\n", out asked))
			{
				Assert.True(asked);
				Assert.False(host.Module.Controls["ctlEJAService"].Visible);
				Assert.Empty(host.Manager.Written);
			}
		}

		[Fact]
		public void ReadCountsItsStepsAndShowsFloatsErrorRecordsAndCounters()
		{
			using (var host = Start())
			{
				var status = new List<string>();
				var bar = host.Find<StatusBar>("statusBar");
				bar.TextChanged += (s, e) => status.Add(bar.Text);

				host.Find<Button>("btnRead").PerformClick();
				// While the read runs, Read, Exit and Copy are all disabled, and Copy becoming
				// enabled again marks the end.
				Assert.False(host.Find<Button>("btnRead").Enabled || host.Find<Button>("btnExit").Enabled || host.Find<Button>("btnPrint").Enabled);
				Assert.True(TestManager.Pump(() => host.Find<Button>("btnPrint").Enabled));

				// Written keeps the last bytes sent for each slot and index, so a later write to
				// the same pair replaces the earlier one.
				Assert.Equal(new byte[] { 0x46, 0x4D }, host.Manager.Written[ServiceMode]);
				// The last 0x5E request carries the final register address from the device text,
				// 02 00 21 E2, then 04 52 44 as in the answer lines, then 32 zero bytes.
				Assert.Equal(new byte[] { 0x02, 0x00, 0x21, 0xE2, 0x04, 0x52, 0x44 }.Concat(new byte[32]), host.Manager.Written[Tuple.Create(3, 0x5E)]);
				// The device text has twelve 0x5E registers, so progress runs from 0/12 to 12/12
				// and is followed by Done.
				Assert.Equal("Now uploading... 0/12", status.First());
				Assert.Contains("Now uploading... 7/12", status);
				Assert.Equal("Now uploading... 12/12", status[status.Count - 2]);
				Assert.Equal("Done.", status.Last());

				Assert.Equal("1234.500", host.Find<TextBox>("textBox1").Text);
				Assert.Equal("-3.250000", host.Find<TextBox>("textBox5").Text);
				Assert.Equal("-20.2500", host.Find<TextBox>("textBox8").Text);

				var table = host.Find<SCListView>("scListView1");
				Func<int, int, Label> cell = (col, row) => (Label)table.GetEmbeddedControl(col, row);
				Assert.Equal("0x0441", cell(1, 0).Text);
				Assert.Equal(new[] { 1, 7, 10 }, Enumerable.Range(1, 15).Where(row => cell(1, row).Image != null));
				Assert.Equal(new[] { 1, 15 }, Enumerable.Range(1, 15).Where(row => cell(3, row).Image != null));
				Assert.Equal("0x0200", cell(4, 0).Text);
				// Column 4's code is 0x0200, yet every bit row shows "--".
				Assert.All(Enumerable.Range(1, 15), row => Assert.Equal("--", cell(4, row).Text));

				Assert.Equal("3", host.Find<TextBox>("textBox9").Text);
				Assert.Equal("300", host.Find<TextBox>("textBox15").Text);
				Assert.Equal("65535", host.Find<TextBox>("textBox25").Text);
			}
		}

		[Fact]
		public void ExitLeavesServiceModeOnlyAfterARead()
		{
			using (var host = Start())
			{
				// Exit before any read writes nothing, because service mode is left only after a
				// read has entered it.
				host.Find<Button>("btnExit").PerformClick();
				TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
				Assert.Empty(host.Manager.Written);

				Read(host);
				host.Find<Button>("btnExit").PerformClick();
				// Waits until the service-mode entry has been overwritten with the leave bytes.
				Assert.True(TestManager.Pump(() => host.Manager.Written[ServiceMode][0] == 0x00));
				Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[ServiceMode]);
			}
		}

		[Fact]
		public void ClosingDuringAReadAbortsItAndLeavesServiceMode()
		{
			// No using block: the form is closed by hand partway through the read and the host is
			// disposed at the end.
			var host = Start();
			host.Find<Button>("btnRead").PerformClick();
			// More than one written entry means the read is already under way when the form
			// closes.
			TestManager.Pump(() => host.Manager.Written.Count > 1);
			host.Form.Close();
			Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[ServiceMode]);
			host.Dispose();
		}

		[Fact]
		public void CopyPutsHeaderValuesAndErrorBitsOnTheClipboard()
		{
			using (var host = Start())
			{
				Read(host);
				// Copy takes the tag from the header, so the test first waits until the header
				// holds it.
				Assert.True(TestManager.Pump(() => "PT-101".Equals(host.Module.m_header.GetItemByID("phys_tag_desc").Value)));
				host.Find<Button>("btnPrint").PerformClick();
				string text = Clipboard.GetText();
				// Header labels are padded to 20 characters and item labels to 15, each followed
				// by a tab and ", "; numbers are padded to 13 before the unit, e.g. "1234.500"
				// plus 5 spaces.
				Assert.Contains("TAG                 \t, PT-101", text);
				Assert.Contains("Write Locking       \t, On", text);
				Assert.Contains("Fc             \t, 1234.500     , Hz\r\n", text);
				Assert.Contains("Error record 1 \t, 0x0441\r\n               \t  Out of zero adjustment range (AL.64), True\r\n               \t  Out of span setting range (not used), False\r\n", text);
				Assert.Contains("snd_err_cnt    \t, 65535        \r\n", text);
				Assert.True(text.IndexOf("TAG") < text.IndexOf("Fc") && text.IndexOf("Error record 4") < text.IndexOf("hw_restart_cnt"));
			}
		}

		[Fact]
		public void ARefusedRegisterEndsTheReadWithTheErrorInTheStatusBar()
		{
			// With the 020001F4 answer removed, that read is refused and the read stops: textBox2
			// keeps its value and textBox3 and textBox4 stay "---", while Exit and Copy become
			// usable again.
			using (var host = Start(Device.Replace("3 0x5E 020001F4", "# 3 0x5E 020001F4")))
			{
				Read(host);
				Assert.Equal("Transaction failed. Access error: invalid index.", host.Find<StatusBar>("statusBar").Text);
				Assert.True(host.Find<Button>("btnExit").Enabled && host.Find<Button>("btnPrint").Enabled);
				Assert.Equal("987.250", host.Find<TextBox>("textBox2").Text);
				Assert.Equal("---", host.Find<TextBox>("textBox3").Text);
				Assert.Equal("---", host.Find<TextBox>("textBox4").Text);
			}
		}
	}
}
