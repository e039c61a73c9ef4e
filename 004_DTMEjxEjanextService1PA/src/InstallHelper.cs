/*
 * Installer run at install time that registers the assembly's public types for COM and unregisters
 * them on uninstall, raising InstallException when the registration services report failure.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DTMEjxEjanextService1PA
{
	[RunInstaller(true)]
	[ComVisible(false)]
	public class InstallHelper : Installer
	{
		public InstallHelper()
		{
		}

		public override void Install(IDictionary stateSaver)
		{
			//讓.NET自行建立 COM Binding。

			base.Install(stateSaver);

			RegistrationServices regSrv = new RegistrationServices();
			// SetCodeBase records the assembly's file path in the registry, so COM clients can
			// load it from where it was installed.
			if (!regSrv.RegisterAssembly(this.GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase))
			{
				throw new InstallException("Failed To Register for COM");
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			//讓.NET自行移除 COM Binding。

			base.Uninstall(savedState);

			RegistrationServices regSrv = new RegistrationServices();
			if (!regSrv.UnregisterAssembly(this.GetType().Assembly))
			{
				throw new InstallException("Failed To Unregister for COM");
			}
		}
	}
}
