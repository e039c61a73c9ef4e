using System;
using System.Threading;
using System.Windows.Forms;
using SDKTYPELIBLib;
using SdkHost;

namespace Tests
{
	/// <summary>
	/// Runs the host stand-in's manager on the test thread: completions are posted to a WinForms
	/// message loop that Pump drives.
	/// </summary>
	public class TestManager : SdkManager
	{
		public TestManager(string deviceText) : base(DeviceFile.Parse(deviceText), AppDomain.CurrentDomain.BaseDirectory + "data")
		{
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
		}

		public override void MessageBox(string moduleID, string text, enumSDKMessageBoxTypes type, enumSDKMessageBoxButtonGroup buttons, enumSDKMessageBoxButton defaultButton)
		{
			Messages.Add(text);
		}

		public static bool Pump(Func<bool> done, int milliseconds = 10000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(1);
			}
			Application.DoEvents();
			return done();
		}
	}
}
