/*
 * Runs the installed bootstrap executable as a child process and checks its captured standard
 * output for the message that it started the registry-key program in the install folder.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
	public class BootstrapTests
	{
		[Fact]
		public void InstalledBootstrapStartsTheRegistryKeyProgramBesideItsFolder()
		{
			// Four parent steps from the test assembly's folder lead to build/install, and
			// GetFullPath resolves the ".." parts so the string can be compared with the printed
			// path.
			string install = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(BootstrapTests).Assembly.Location), "..", "..", "..", "..", "build", "install"));
			var info = new ProcessStartInfo(Path.Combine(install, "Bootstrap", "FMCreateProcess4PROFIBUS.exe"));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process p = Process.Start(info))
			{
				// Output is read to the end before waiting, so the child cannot stall on a full
				// redirected pipe while the test waits for it to exit.
				string output = p.StandardOutput.ReadToEnd();
				Assert.True(p.WaitForExit(30000));
				// The expected folder is the parent of the Bootstrap folder that holds the
				// executable.
				Assert.Contains("FMAddRegistryKey4PROFIBUS started in " + install, output);
			}
		}
	}
}
