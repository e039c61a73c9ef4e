/*
 * Installer that registers this assembly for COM on install and unregisters it on uninstall, each
 * after the base installer step. It throws InstallException when either registration call returns
 * false.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.InteropServices;
namespace DTMEjaServicePA
{
    [RunInstaller(true),ComVisible(false)]
    public class InstallHelper : Installer
    {
        public InstallHelper()
        {
        }
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            RegistrationServices regSvc=new RegistrationServices();
            // SetCodeBase records the assembly's file location in the registration, so COM clients
            // can load it from where it is installed.
            if(! regSvc.RegisterAssembly(this.GetType().Assembly,AssemblyRegistrationFlags.SetCodeBase))
            {
                throw new InstallException("Failed To Register for COM");
            }
        }
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);
            RegistrationServices regSvc=new RegistrationServices();
            if(!regSvc.UnregisterAssembly(this.GetType().Assembly))
            {
                throw new InstallException("Failed To Unregister for COM");
            }
        }
    }
}
