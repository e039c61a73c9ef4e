/*
 * Exercises the device status page hosted over a simulated device described by "name = value"
 * lines. Plain sets phys_cond_status_diag to 0 and NE107 sets it to 1; each value picks a
 * different page layout. The tests find controls by name through host.Find and reach private
 * fields and handlers by reflection. Write sends a device value and pumps until no SDK request is
 * pending. The assertions cover label and value texts, alarm tree leaves, filter checkboxes,
 * tooltips, blinking images and row positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelneDor;
using ElteNex;
using SDKTYPELIBLib;
using Xunit;

namespace Tests
{
	public class DeviceStatusTests
	{
		/// <summary>
		/// With phys_diagnosis 0x05, two alarms are active and the indicator shows Error.
		/// </summary>
		const string Plain = @"
phys_cond_status_diag = 0
pv_value = 42.5
sensor_temp = 23.4
actual_mode = 0x08
phys_diagnosis = 0x05
tb_diag_ext = 0x00
";

		/// <summary>
		/// Here values carry status bytes (pv_status, sensor_temp_status), which this layout shows
		/// as an icon and caption beside the value.
		/// </summary>
		const string NE107 = @"
phys_cond_status_diag = 1
pv_value = 42.5
pv_status = 0x80
sensor_temp = 23.4
sensor_temp_status = 0xA4
actual_mode = 0x08
phys_diagnosis = 0x00
tb_diag_ext = 0x02
";

		/// <summary>
		/// Instance members that are not public: the fields and handlers the controls keep private.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// GetField returns null for an unknown name, so a renamed field fails here with a null
		/// reference, and a wrong T fails with an invalid cast.
		/// </summary>
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, Private).GetValue(o);
		}

		/// <summary>
		/// Gathers the childless nodes depth first in tree order, so assertions compare leaf texts
		/// as the tree lists them; group nodes are never included.
		/// </summary>
		static List<TreeNode> Leaves(TreeNodeCollection nodes)
		{
			var leaves = new List<TreeNode>();
			foreach (TreeNode n in nodes)
			{
				if (n.Nodes.Count == 0) leaves.Add(n);
				else leaves.AddRange(Leaves(n.Nodes));
			}
			return leaves;
		}

		/// <summary>
		/// Pumping until the SDK manager has nothing pending lets the page handle the written value
		/// before the caller asserts.
		/// </summary>
		static void Write(HostedModule<modDeviceStatus> host, string name, string value)
		{
			host.Manager.WriteValue(host.Manager.GetObjectID(enumSDKAccessType.SDKACCESS_DIRECT, name), "", value);
			TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
		}

		[Fact]
		public void PlainLayoutShowsValuesDiagnosisTextsAndActiveAlarms()
		{
			using (var host = new HostedModule<modDeviceStatus>(Plain))
			{
				Assert.Equal("Primary Value:", host.Find<Label>("lblpv_value").Text);
				Assert.Equal("42.50", host.Find<TextBox>("txtpv_value").Text);
				Assert.Equal("kPa", host.Find<Label>("unitpv_value").Text);
				Assert.Equal("Auto", host.Find<TextBox>("txtactual_mode").Text);

				var tree = host.Find<TreeView>("treStatus");
				Assert.Equal(new[] { "Hardware", "Process", "Maintenance" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
				// A negative BitIndex marks the active leaves; the same two texts are the only
				// ones left in the filter test once normal and warning leaves are hidden.
				var alarms = Leaves(tree.Nodes).Where(n => ((ActXItemID)n.Tag).BitIndex < 0).Select(n => n.Text);
				Assert.Equal(new[] { "Electronics failure", "Input out of range" }, alarms);
				// Active alarm codes are joined by a comma and a space.
				Assert.Equal("AL.01, AL.10", host.Find<TextBox>("labelErrorsDesc").Text.Trim());
				Assert.Equal("Status : Error", host.Find<Control>("lblStatusTotal").Text);
			}
		}

		[Fact]
		public void LayingTheListOutAgainKeepsEachRowInItsGroup()
		{
			using (var host = new HostedModule<modDeviceStatus>(Plain))
			{
				var mode = host.Find<TextBox>("txtactual_mode");
				Point before = mode.Location;
				// Laying the rows out again must keep the mode box at the same point and still
				// inside its parent group.
				host.Find<ctlParameterView>("ctlParameterView1").ReOrganizeViewList();
				Assert.Equal(before, mode.Location);
				Assert.True(mode.Bottom <= mode.Parent.Height);
			}
		}

		[Fact]
		public void IndicatorFollowsTheDiagnosisBitsAsTheyChange()
		{
			using (var host = new HostedModule<modDeviceStatus>(Plain))
			{
				var indicator = host.Find<Control>("lblStatusTotal");
				// 0x08 on its own gives a warning, so the indicator goes from Error to Warning;
				// 0x00 clears every code, giving Normal and an empty code box.
				Write(host, "phys_diagnosis", "0x08");
				Assert.Equal("Status : Warning", indicator.Text);
				Assert.Equal("AL.30", host.Find<TextBox>("labelErrorsDesc").Text.Trim());
				Write(host, "phys_diagnosis", "0x00");
				Assert.Equal("Status : Normal", indicator.Text);
				Assert.Equal("", host.Find<TextBox>("labelErrorsDesc").Text);
			}
		}

		[Fact]
		public void NE107LayoutShowsStatusIconsAndTheirCaptions()
		{
			using (var host = new HostedModule<modDeviceStatus>(NE107))
			{
				// This layout hides the plain status indicator.
				Assert.False(host.Find<Control>("lblStatusTotal").Visible);
				var text = host.Find<TextBox>("txtsensor_temp_status");
				var icon = host.Find<PictureBox>("unitsensor_temp_status");
				Assert.Equal("GOOD...", text.Text);
				Assert.NotNull(icon.Image);
				var view = host.Find<ctlParameterView>("ctlParameterView1");
				// The caption box shows a shortened text ending in dots, while the full text is
				// the icon's tooltip, held in the parameter view's private ToolTip.
				Assert.Equal("GOOD - maintenance required", Field<ToolTip>(view, "statusIndicatortltp").GetToolTip(icon));
				// the status item sits beside the value it belongs to: icon at the left, text at the right
				var value = host.Find<TextBox>("txtsensor_temp");
				Assert.Equal(value.Top, text.Top);
				Assert.True(icon.Right < value.Left && text.Left > value.Right);
				Assert.Equal("AL.51", host.Find<TextBox>("labelErrorsDesc").Text.Trim());
			}
		}

		[Fact]
		public void FilterLeavesOnlyActiveLeavesThenOnlyErrors()
		{
			// 0x0D is 0x05 plus the 0x08 bit, which shows as a warning in the indicator test, so a
			// third active leaf appears.
			using (var host = new HostedModule<modDeviceStatus>(Plain.Replace("phys_diagnosis = 0x05", "phys_diagnosis = 0x0D")))
			{
				var tree = host.Find<TreeView>("treStatus");
				// Unchecking Normal hides the leaves that are not active; unchecking Warning then
				// leaves only the error leaves.
				host.Find<CheckBox>("checkBoxNormal").Checked = false;
				Assert.Equal(new[] { "Electronics failure", "Input out of range", "Sensor temperature out of range" }, Leaves(tree.Nodes).Select(n => n.Text));
				host.Find<CheckBox>("checkBoxWarning").Checked = false;
				Assert.Equal(new[] { "Electronics failure", "Input out of range" }, Leaves(tree.Nodes).Select(n => n.Text));
				Assert.Equal("AL.01, AL.10", host.Find<TextBox>("labelErrorsDesc").Text.Trim());
			}
		}

		[Fact]
		public void HoveringALeafShowsItsHelpAndActiveLeavesBlink()
		{
			using (var host = new HostedModule<modDeviceStatus>(Plain))
			{
				var status = host.Find<DeviceStatus>("deviceStatus1");
				var tree = host.Find<TreeView>("treStatus");
				// Second leaf of the first group, which is not active here, so its image must stay
				// 0 while the first leaf blinks.
				TreeNode sensor = tree.Nodes[0].Nodes[1];
				// The private mouse handler is called directly with a point two pixels inside the
				// leaf, as a hover would do; the leaf's help lines are joined with
				// Environment.NewLine.
				typeof(DeviceStatus).GetMethod("onMouseMove", Private).Invoke(status, new object[] { tree, new MouseEventArgs(MouseButtons.None, 0, sensor.Bounds.X + 2, sensor.Bounds.Y + 2, 0) });
				Assert.Equal("The sensor signal is lost." + Environment.NewLine + "Check the sensor cable.", Field<ToolTip>(status, "toolTip1").GetToolTip(tree));

				var frames = new HashSet<int>();
				// Two ticks must show both blink frames, 1 and 2, on the active leaf, whatever
				// frame the first tick lands on.
				for (int i = 0; i < 2; i++)
				{
					typeof(DeviceStatus).GetMethod("OnTimer", Private).Invoke(status, new object[] { null, EventArgs.Empty });
					frames.Add(tree.Nodes[0].Nodes[0].ImageIndex);
					Assert.Equal(0, sensor.ImageIndex);
				}
				Assert.Equal(new HashSet<int> { 1, 2 }, frames);
			}
		}

		[Fact]
		public void TheStatusModelSetsThePageUpOnce()
		{
			using (var host = new HostedModule<modDeviceStatus>(Plain))
			{
				// Writing the same layout value again must not build the page a second time: the
				// indicator keeps one handler and there is only one txtpv_value.
				Write(host, "phys_cond_status_diag", "0");
				var indicator = Field<CheckErrorWarning>(host.Module, "checkErrorWarning1");
				// The invocation list of the private delegate counts the subscribed handlers.
				var handler = (Delegate)typeof(CheckErrorWarning).GetField("checkErrorWarningHandler", Private).GetValue(indicator);
				Assert.Single(handler.GetInvocationList());
				Assert.Single(host.Module.Controls.Find("txtpv_value", true));
			}
		}

		[Fact]
		public void StatusModelWithAnEmptyLabelSetsNothingUp()
		{
			// This device text has no phys_cond_status_diag line, and a hand-built ParInfo with
			// value 1 goes straight to UpdateParamDisplay; no value boxes or tree nodes may
			// appear, and the diagnosis group stays hidden.
			using (var host = new HostedModule<modDeviceStatus>("pv_value = 42.5\nphys_diagnosis = 0x05\n"))
			{
				var condStatus = Field<ctlCondStatusDiag>(host.Module, "ctlCondStatusDiag1");
				var model = new ParInfo("phys_cond_status_diag", TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE);
				model.Value = 1;
				condStatus.UpdateParamDisplay(model.NameID, model, 1);
				TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
				Assert.Empty(host.Module.Controls.Find("txtpv_value", true));
				Assert.Empty(host.Find<TreeView>("treStatus").Nodes);
				Assert.False(host.Find<Control>("DiagnosticGroupBox").Visible);
			}
		}

		[Fact]
		public void GetAllFilesGivesTheMatchingFullPathsInNameOrder()
		{
			// A unique temp folder keeps runs apart, and finally deletes it with its contents even
			// when an assertion fails.
			string dir = Path.Combine(Path.GetTempPath(), "devstatus_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				// Only DeviceStatus_A.xml and DeviceStatus_B.xml match the pattern; they must come
				// back as full paths sorted by name, even though B was created first.
				foreach (string name in new[] { "DeviceStatus_B.xml", "NE107_DeviceStatus_A.xml", "DeviceStatus_A.xml", "DeviceStatus_C.txt" })
					File.WriteAllText(Path.Combine(dir, name), "");
				ArrayList files = new ArrayList();
				modDeviceStatus.GetAllFiles(dir, "DeviceStatus_*.xml", ref files);
				Assert.Equal(new[] { Path.Combine(dir, "DeviceStatus_A.xml"), Path.Combine(dir, "DeviceStatus_B.xml") }, files.Cast<string>());
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
