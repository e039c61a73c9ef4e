// Stand-in for the installer's registry-key program that 007_FMCreateProcess4PROFIBUS starts:
// it writes no registry keys, it only reports that it was started and from which folder.
using System;
using System.IO;
using System.Reflection;

namespace FMAddRegistryKey4PROFIBUS
{
	class Program
	{
		static void Main(string[] args)
		{
			Console.WriteLine("FMAddRegistryKey4PROFIBUS started in " + Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
		}
	}
}
