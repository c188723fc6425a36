namespace Ellavio.ServiceAgent.Server
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Configuration.Install;
    using System.ComponentModel;
    using System.Collections;
    using System.EnterpriseServices;

    /// <summary>
    /// The CustomInstaller class for Installation
    /// </summary>
    [RunInstaller(true)]
    public class CustomInstaller : Installer
    {
        /// <summary>
        /// Holds the designer container; created in InitializeComponent and released in Dispose.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }	

        /// <summary>
        /// Overloaded Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit Dispose releases the container; a finalizer call skips it and goes
            // straight to the base.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        /// <summary>
        /// Install the Middle tier with COM+
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(IDictionary stateSaver)
        {
            // Registers this assembly in the COM+ application named below. Any failure is logged
            // and rethrown so the install is rolled back.
            try
            {				

                // Get the path to this assembly.
                string assemblyPath = GetType().Assembly.Location;

                // Install our assembly into our COM+ application.
                RegistrationHelper registrationHelper = new RegistrationHelper();
                // FindOrCreateTargetApplication reuses an existing "SoaServiceAgent" application,
                // so running the installer again does not fail because the application already
                // exists.
                RegistrationConfig registrationCfg = new RegistrationConfig();
                registrationCfg.Application = "SoaServiceAgent";
                registrationCfg.ApplicationRootDirectory = @"c:\program files\ellavio\serviceagent";
                // The path comes from the loaded assembly, so registration targets the file
                // actually being installed.
                registrationCfg.AssemblyFile = assemblyPath;
                registrationCfg.InstallationFlags = InstallationFlags.FindOrCreateTargetApplication;
                registrationHelper.InstallAssemblyFromConfig(ref registrationCfg);

                // Be sure to pass this back to uninstall.
                stateSaver.Add("AppID", registrationCfg.Application);
                // The "AppID" and "Assembly" keys must match the keys Uninstall reads back from
                // savedState.
                stateSaver.Add("Assembly", assemblyPath);
            }
            catch (System.Exception e)
            {
                // The log is opened by a relative name, so it lands in the installer's current
                // working directory and keeps growing across runs.
                StreamWriter streamWriter = File.AppendText("InstallError.log");
                streamWriter.WriteLine("Install Error: {0}", e.Message);				
                streamWriter.Close();
                // Wrapping the exception keeps the original as InnerException while giving the
                // installer a stage-specific message.
                throw new ApplicationException("Error installing the middle tier", e);
            }
        }

        /// <summary>
        /// Uninstall the Middle tier with COM+
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                // Both values come from the state Install saved; the casts expect strings under
                // exactly these keys.
                string appId = (string)savedState["AppID"];
                string assemblyPath = (string)savedState["Assembly"];	

                // Uninstall our assembly from our COM+ application.
                RegistrationHelper registrationHelper = new RegistrationHelper();
                registrationHelper.UninstallAssembly(assemblyPath, appId);
            }
            catch (System.Exception e)
            {
                // Uninstall failures go to a separate log from install failures.
                StreamWriter streamWriter = File.AppendText("UnInstallError.log");
                streamWriter.WriteLine("Install Error: {0}", e.Message);				
                streamWriter.Close();
                throw new ApplicationException("Error uninstalling the middle tier", e);
            }
        }
    }
}
