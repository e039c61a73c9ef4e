// Part of the stand-in for the frame application and SDK engine: the entry point of the host
// (SdkHost.exe <ProgId or full type name> <device file>).
using System;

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

			string module = args[0];
			DeviceFile device;
			try
			{
				device = DeviceFile.Load(args[1]);
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is FormatException || ex is UnauthorizedAccessException)
			{
				Console.Error.WriteLine("SdkHost: " + ex.Message);
				return 1;
			}

			Console.WriteLine("SdkHost: module {0}, device file {1} ({2} parameters, {3} registers)",
				module, args[1], device.Parameters.Count, device.Registers.Count);
			Console.Error.WriteLine("SdkHost: loading a module is not written yet.");
			return 0;
		}
	}
}
