/*
 * Drives the ModAXFService service page in a hosted module against a device text and checks what
 * the page shows, writes and copies. Each test builds a HostedModule from parameter lines.
 * EnterService starts the normal flow and waits until the page shows a device value, so later
 * asserts see a filled page. Manager.Written is keyed by (slot, index), and the tests use it to
 * check the register written on entering and on closing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DTMAxfServicePA;
using ModuleBaseActiveX;
using Xunit;

namespace Tests
{
	public class AxfServiceTests
	{
		const string Device = @"
phys_device_id = AXF-PA
phys_tag_desc = FT-101
phys_write_locking = 2457
phys_device_ser_num = S5K812345
__DDC__BusAddress = 12
phys_blk_profile_rev = 0x301
trans1_test30 = 1
trans1_test81 = 42.5
trans1_test31 = 0x1A2B
trans1_test80 = 0x1234
";

		/// <summary>
		/// Waits on TestManager.Pump until txttrans1_test31 shows 0x1A2B, the value trans1_test31
		/// has in the device text. That value appearing is taken as the sign that the page has been
		/// filled; if it never appears, the calling test fails here.
		/// </summary>
		static HostedModule<ModAXFService> EnterService(string device = Device)
		{
			var host = new HostedModule<ModAXFService>(device);
			host.Module.InitNormalFlow(true);
			Assert.True(TestManager.Pump(() => host.Find<TextBox>("txttrans1_test31").Text == "0x1A2B"));
			return host;
		}

		[Fact]
		public void StartAsksForThePasswordAndCancelHidesThePage()
		{
			bool asked;
			// With user level 2 and the password prompt cancelled, the test expects the prompt to
			// have come, the page to stay hidden and no register to have been written.
			using (var host = HostedModule<ModAXFService>.StartAndCancelPassword("__DDC__FDTUserLevel = 2\nphys_tag_desc = FT-101 ; 3\n", out asked))
			{
				Assert.True(asked);
				Assert.False(host.Module.Controls["ctlAXFService"].Visible);
				Assert.Empty(host.Manager.Written);
			}
		}

		[Fact]
		public void ObserverUserLevelGetsAWarningAndNoPage()
		{
			// User level 0 must give exactly one message box text and a hidden page.
			using (var host = new HostedModule<ModAXFService>("__DDC__FDTUserLevel = 0\nphys_tag_desc = FT-101 ; 3\n"))
			{
				Assert.Equal("Service module is not available for current user level", host.Manager.Messages.Single());
				Assert.False(host.Module.Controls["ctlAXFService"].Visible);
			}
		}

		[Fact]
		public void EnteringServiceModeReadsAndShowsTheParameters()
		{
			using (var host = EnterService())
			{
				// Entering service mode writes 46 4D to slot 7, index 0xD2;
				// ClosingLeavesServiceMode expects 00 00 at the same address after closing.
				Assert.Equal(new byte[] { 0x46, 0x4D }, host.Manager.Written[Tuple.Create(7, 0xD2)]);
				Assert.Equal("0x1234", host.Find<TextBox>("txttrans1_test80").Text);
				// trans1_test81 = 42.5 is shown with two decimals and the unit % beside it, and
				// trans1_test30 = 1 shows as the option On.
				Assert.Equal("42.50", host.Find<TextBox>("txttrans1_test81").Text);
				Assert.Equal("%", host.Find<Label>("unittrans1_test81").Text);
				Assert.Equal("On", host.Find<ComboBox>("cmbtrans1_test30").Text);
				Assert.True(TestManager.Pump(() => "FT-101".Equals(host.Module.m_header.GetItemByID("phys_tag_desc").Value)));
			}
		}

		[Fact]
		public void EnterWritesAnEditedValueAndLeavingRestoresTheShownOne()
		{
			using (var host = EnterService())
			{
				TextBox box = host.Find<TextBox>("txttrans1_test81");
				var status = host.Find<PictureBox>("statustrans1_test81");
				var enter = typeof(ctlAXFService).GetMethod("OnEnter_Press", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				var leave = typeof(ctlAXFService).GetMethod("OnCtrl_LostFocus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				var changed = typeof(ctlAXFService).GetMethod("OnTextBox_TextChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				object page = host.Module.Controls["ctlAXFService"];
				// Text set from code leaves TextBox.Modified false, so the helper sets it itself
				// and then calls the page's private text-changed handler.
				Action<string> type = text => { box.Text = text; box.Modified = true; changed.Invoke(page, new object[] { box, EventArgs.Empty }); };

				// The value 150 must be flagged PS_INVALID, and Enter must not write it, so the
				// device value stays 42.5.
				type("150");
				var parInfo = ((ctlAXFService)page).m_DataSet.GetItemByID("trans1_test81");
				Assert.NotEqual((BelneDor.TStatusType)0, parInfo.Status & BelneDor.TStatusType.PS_INVALID);
				enter.Invoke(page, new object[] { box, new KeyPressEventArgs('\r') });
				Assert.Equal("42.5", host.Manager.Device.GetParameter("trans1_test81").Value);

				// The value 55 is accepted. The status icon turns to the edit image, Enter writes
				// 55, and once the write is done the box shows it reformatted as 55.00.
				type("55");
				Assert.Same(((ctlAXFService)page).imgEdit, status.Image);
				enter.Invoke(page, new object[] { box, new KeyPressEventArgs('\r') });
				Assert.True(TestManager.Pump(() => host.Manager.Device.GetParameter("trans1_test81").Value == "55" && box.Text == "55.00"));

				// Leaving the box with an unsent edit drops the 60 and restores the shown 55.00.
				type("60");
				leave.Invoke(page, new object[] { box, EventArgs.Empty });
				Assert.Equal("55.00", box.Text);
			}
		}

		[Fact]
		public void CopyPutsHeaderAndPageRowsOnTheClipboard()
		{
			using (var host = EnterService())
			{
				Assert.True(TestManager.Pump(() => "FT-101".Equals(host.Module.m_header.GetItemByID("phys_tag_desc").Value)));
				host.Find<Button>("btnCopy").PerformClick();
				string text = Clipboard.GetText();
				Assert.Contains("TAG                 \t, FT-101", text);
				Assert.Contains("Write Locking       \t, Off", text);
				Assert.Contains("Test Value     \t, 42.50        , %", text);
				Assert.Contains("Test 31        \t, 0x1A2B", text);
				// Header rows (TAG, Write Locking) and page rows pad the label with spaces before
				// a tab and comma, and Profile Revision must come before Test Mode in the copied
				// text.
				Assert.True(text.IndexOf("Profile Revision") < text.IndexOf("Test Mode"));
			}
		}

		[Fact]
		public void ClosingLeavesServiceMode()
		{
			var host = EnterService();
			host.Form.Close();
			// The check sits between Close and Dispose, so it sees what closing the form alone has
			// written.
			Assert.Equal(new byte[] { 0x00, 0x00 }, host.Manager.Written[Tuple.Create(7, 0xD2)]);
			host.Dispose();
		}
	}
}
