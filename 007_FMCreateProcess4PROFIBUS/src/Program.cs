/*
 * Launches FMAddRegistryKey4PROFIBUS.exe from the folder above this executable's Bootstrap folder,
 * with no window, and exits without waiting.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace FMCreateProcess4PROFIBUS
{
	class Program
	{
		static void Main( string[] args )
		{
			var me_path = Assembly.GetEntryAssembly().Location;
			// For example, X\Bootstrap\FMCreateProcess4PROFIBUS.exe becomes
			// X\FMAddRegistryKey4PROFIBUS.exe.
			me_path = me_path.Replace(System.IO.Path.Combine("Bootstrap", "FMCreateProcess4PROFIBUS.exe"),@"FMAddRegistryKey4PROFIBUS.exe");
			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = me_path;
			info.CreateNoWindow = true;
			// CreateNoWindow only takes effect when UseShellExecute is false.
			info.UseShellExecute = false;
			Process.Start( info );
		}
	}
}
