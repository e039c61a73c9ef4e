/*
 * Installer that registers the assembly's types for COM when setup runs and unregisters them on
 * uninstall; if either call returns false, the step fails with an InstallException.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.InteropServices;

namespace DTMAxfServicePA
{
  [RunInstaller(true), ComVisible(false)]
  public class InstallHelper : Installer
  {
    public InstallHelper()
    {}

    public override void Install(System.Collections.IDictionary stateSaver)
    {
      base.Install(stateSaver);
      RegistrationServices regsrv = new RegistrationServices();
      // SetCodeBase records the assembly's file location in the registration.
      if (!regsrv.RegisterAssembly(this.GetType().Assembly, AssemblyRegistrationFlags.SetCodeBase))
	throw new InstallException("Failed To Register for COM");
    }

    public override void Uninstall(System.Collections.IDictionary savedState)
    {
      base.Uninstall(savedState);
      RegistrationServices regsrv = new RegistrationServices();
      if (!regsrv.UnregisterAssembly(this.GetType().Assembly))
	throw new InstallException("Failed To Unregister for COM");
    }
  }//EOC
}
