/*
 * Installs the program as a Windows service named JaldeRix that runs as LocalSystem and starts
 * automatically; RunInstaller(true) lets installer tools find this class.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using DRATEVEL;

namespace JaldeRix
{
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private System.ComponentModel.IContainer components;
		private ServiceProcessInstaller jaldeRixProcessInstaller;
		private ServiceInstaller jaldeRixInstaller;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This name matches the ServiceName that the JaldeRix service class sets for itself.
		/// </summary>
		private void InitializeComponent()
		{
			this.jaldeRixProcessInstaller = new ServiceProcessInstaller();
			this.jaldeRixInstaller = new ServiceInstaller();
			// 
			// jaldeRixProcessInstaller
			// 
			this.jaldeRixProcessInstaller.Account = ServiceAccount.LocalSystem;
			this.jaldeRixProcessInstaller.Password = null;
			this.jaldeRixProcessInstaller.Username = null;
			// 
			// jaldeRixInstaller
			// 
			this.jaldeRixInstaller.ServiceName = "JaldeRix";
			this.jaldeRixInstaller.StartType = ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new Installer[] {
				this.jaldeRixProcessInstaller,
				this.jaldeRixInstaller});
		}
	}
}
