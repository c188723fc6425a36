// Stands in for COM+ registration (System.EnterpriseServices.RegistrationHelper): installing an
// assembly finds or creates its application (named in the config, else after the assembly) in
// the catalog's Applications; uninstalling removes that application.
using System.Reflection;
using NetComAdmin;

namespace System.EnterpriseServices
{
    [Flags]
    public enum InstallationFlags { FindOrCreateTargetApplication = 4 }

    public class RegistrationConfig
    {
        public string Application { get; set; }
        public string ApplicationRootDirectory { get; set; }
        public string AssemblyFile { get; set; }
        public InstallationFlags InstallationFlags { get; set; }
    }

    public class RegistrationHelper
    {
        public void InstallAssembly(string assembly, ref string application, ref string partition, InstallationFlags installFlags)
        {
            RegistrationConfig config = new RegistrationConfig { AssemblyFile = assembly, Application = application, InstallationFlags = installFlags };
            InstallAssemblyFromConfig(ref config);
            application = config.Application;
        }

        /// <summary>
        /// The real helper registers the assembly's components in COM+. This stub only finds or
        /// adds an application entry in the catalog's Applications, and it leaves the partition and
        /// flags unused.
        /// </summary>
        public void InstallAssemblyFromConfig(ref RegistrationConfig regConfig)
        {
            string name = regConfig.Application ?? AssemblyName.GetAssemblyName(regConfig.AssemblyFile).Name;
            ICatalogCollection applications = Applications();
            if (Find(applications, name) < 0)
            {
                ICatalogObject application = (ICatalogObject)applications.Add();
                application.set_Value("Name", name);
                application.set_Value("ApplicationDirectory", regConfig.ApplicationRootDirectory);
                applications.SaveChanges();
            }
            regConfig.Application = name;
        }

        public void UninstallAssembly(string assembly, string application)
        {
            ICatalogCollection applications = Applications();
            applications.Remove(Find(applications, application));
            applications.SaveChanges();
        }

        static ICatalogCollection Applications()
        {
            ICatalogCollection applications = (ICatalogCollection)new COMAdminCatalogClass().GetCollection("Applications");
            applications.Populate();
            return applications;
        }

        static int Find(ICatalogCollection applications, string name)
        {
            for (int i = 0; i < applications.Count; i++)
                if (name.Equals(((ICatalogObject)applications[i]).Name))
                    return i;
            return -1;
        }
    }
}
