using System;
using System.Threading;
using System.Windows.Forms;
using SDKTYPELIBLib;
using SdkHost;
using System.Collections.Generic;
using System.Linq;

namespace Tests
{
	/// <summary>
	/// Runs the host stand-in's manager on the test thread: completions are posted to a WinForms
	/// message loop that Pump drives.
	/// </summary>
	public class TestManager : SdkManager
	{
		public TestManager(string deviceText) : base(DeviceFile.Parse(deviceText), System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"))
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

namespace Tests
{
	/// <summary>Starts a module the way the host stand-in does and closes it at the end.</summary>
	public class HostedModule<T> : IDisposable where T : Control, ISDKModule, new()
	{
		public readonly TestManager Manager;
		public readonly T Module;
		public readonly HostForm Form;

		public HostedModule(string deviceText)
		{
			Manager = new TestManager(deviceText);
			Module = new T();
			Form = new HostForm(Module, Manager);
			Form.Show();
			TestManager.Pump(() => SdkHost.SdkManager.Pending == 0);
		}

		/// <summary>
		/// Starts the module while a timer answers the service password dialog with Cancel;
		/// asked tells whether the dialog appeared.
		/// </summary>
		public static HostedModule<T> StartAndCancelPassword(string deviceText, out bool asked)
		{
			bool shown = false;
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.OfType<ModuleBaseActiveX.baseServicePassword>().FirstOrDefault();
				if (dialog == null) return;
				shown = true;
				dialog.DialogResult = DialogResult.Cancel;
			};
			timer.Start();
			var host = new HostedModule<T>(deviceText);
			timer.Stop();
			asked = shown;
			return host;
		}

		public C Find<C>(string name) where C : Control
		{
			return (C)Module.Controls.Find(name, true)[0];
		}

		public void Dispose()
		{
			if (!Form.IsDisposed)
				Form.Close();
			Form.Dispose();
		}
	}
}
