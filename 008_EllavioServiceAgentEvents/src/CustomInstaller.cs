using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.EnterpriseServices;
using System.IO;

namespace Ellavio.ServiceAgent.Events
{
	/// <summary>
	/// InstallUtil runs this installer because of RunInstaller(true); Install and Uninstall
	/// register and unregister the assembly with COM+.
	/// </summary>
	[RunInstaller(true)]
	public class CustomInstaller : Installer
	{
		/// Required designer variable.
		private Container components = null;

		public CustomInstaller()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		/// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		public override void Install(IDictionary stateSaver)
		{
			try
			{
				string appID,tlb,dllName;
				// A null application ID and type library let RegistrationHelper pick or create the
				// target application; it fills them in through the ref parameters.
				appID = null;
				tlb = null;

				// Get the path to the DLL.
				dllName = this.GetType().Assembly.Location;

				// Specifying the COM+ options.
				InstallationFlags flags = InstallationFlags.FindOrCreateTargetApplication;
				// Register the assembly.
				RegistrationHelper helper = new RegistrationHelper();
				// FindOrCreateTargetApplication reuses an existing COM+ application, so running
				// the installer again does not add a second one.
				helper.InstallAssembly(dllName, ref appID, ref tlb, flags);

				// Store the ID of the application and the dll name.
				stateSaver.Add("AppID",appID);
				// Uninstall reads these two keys back from the saved state, so the key names must
				// match there.
				stateSaver.Add("Assembly",dllName);
			}
			catch(Exception rex)
			{
				// log the error to a file
				using (StreamWriter sw = File.AppendText("InstallError.log"))
				{
					sw.WriteLine("Install Error: {0}",rex.Message);
				}
				// Rethrowing makes the installer roll back after the message has been logged.
				throw new ApplicationException("Error installing the middle tier",rex);
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			try
			{
				// Retreive the application ID and the dll name
				string appID = (string)savedState["AppID"];
				string dllName = (string)savedState["Assembly"];
				// remove the component
				RegistrationHelper helper = new RegistrationHelper();
				// The same path and application ID stored during Install are used here to find the
				// registration.
				helper.UninstallAssembly(dllName, appID);
			}
			catch(Exception rex)
			{
				// log the error to a file
				using (StreamWriter sw = File.AppendText("UnInstallError.log"))
				{
					sw.WriteLine("Install Error: {0}",rex.Message);
				}
				throw new ApplicationException("Error uninstalling the middle tier",rex);
			}
		}

	}
}
