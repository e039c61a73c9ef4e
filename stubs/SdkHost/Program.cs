// Part of the stand-in for the frame application and SDK engine: the entry point of the host
// (SdkHost.exe <ProgId or full type name> <device file>). It finds the module class among the
// parts beside the exe, docks it in a Form, initializes it and runs the message loop; closing the
// Form runs QueryDisconnect, lets posted completions finish, then Disconnect. Each line
// `name = value` on standard input is a report of the device (a change it makes by itself).
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDKTYPELIBLib;

namespace SdkHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: SdkHost.exe <ProgId or full type name> <device file>");
				return 2;
			}

			DeviceFile device;
			Type moduleType;
			try
			{
				device = DeviceFile.Load(args[1]);
				moduleType = FindModule(args[0]);
			}
			catch (Exception ex) when (ex is IOException || ex is FormatException || ex is UnauthorizedAccessException || ex is TypeLoadException)
			{
				Console.Error.WriteLine("SdkHost: " + ex.Message);
				return 1;
			}

			Application.EnableVisualStyles();
			var manager = new SdkManager(device);
			using (var form = new HostForm((Control)Activator.CreateInstance(moduleType), manager))
			{
				var reports = new System.Threading.Thread(() =>
				{
					string line;
					while ((line = Console.In.ReadLine()) != null)
					{
						string report = line;
						try { form.BeginInvoke((Action)(() => Report(manager, report))); }
						catch (InvalidOperationException) { return; }
					}
				}) { IsBackground = true };
				reports.Start();
				Application.Run(form);
			}
			return 0;
		}

		/// <summary>A device report: stored and posted to the parameter's value observers as a write is.</summary>
		private static void Report(SdkManager manager, string line)
		{
			try
			{
				foreach (var p in DeviceFile.Parse(line, "standard input").Parameters)
					if (!manager.WriteValue(manager.GetObjectID(enumSDKAccessType.SDKACCESS_DIRECT, p.Name), "report", p.Value))
						Console.Error.WriteLine("SdkHost: the device file holds no parameter " + p.Name);
			}
			catch (FormatException ex)
			{
				Console.Error.WriteLine("SdkHost: " + ex.Message);
			}
		}

		/// <summary>The module class of the parts beside the exe, by ProgId or full type name.</summary>
		public static Type FindModule(string name)
		{
			foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				Type[] types;
				try
				{
					types = Assembly.LoadFrom(dll).GetTypes();
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Type t in types)
				{
					var progId = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
					if (typeof(ISDKModule).IsAssignableFrom(t) && typeof(Control).IsAssignableFrom(t) &&
						(t.FullName == name || (progId != null && progId.Value == name)))
						return t;
				}
			}
			throw new TypeLoadException("no module class " + name);
		}
	}

	/// <summary>The frame's window around one module.</summary>
	public class HostForm : Form
	{
		public const string ModuleID = "module1";
		private readonly ISDKModule module;
		private readonly SdkManager manager;
		private bool closing;

		public HostForm(Control moduleControl, SdkManager manager)
		{
			this.module = (ISDKModule)moduleControl;
			this.manager = manager;
			Text = "SdkHost - " + moduleControl.GetType().FullName;
			ClientSize = moduleControl.Size;
			moduleControl.Dock = DockStyle.Fill;
			Controls.Add(moduleControl);
			CreateHandle();
			moduleControl.CreateControl();
			manager.ModuleDestroyed += id => { if (!closing) Close(); };
			module.Initialize(ModuleID, 0, "", manager);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!closing)
			{
				closing = true;
				module.QueryDisconnect();
				DateTime end = DateTime.Now.AddSeconds(5);
				while (SdkManager.Pending > 0 && DateTime.Now < end)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(1);
				}
				module.Disconnect();
			}
			base.OnFormClosing(e);
		}
	}
}
