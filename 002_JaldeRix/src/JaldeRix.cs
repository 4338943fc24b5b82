using System.ComponentModel;
using System.ServiceProcess;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Service shell that delegates all work to ServiceThread.
	/// </summary>
	public class JaldeRix : ServiceBase
	{
		private ServiceThread _thread;
		private System.ComponentModel.IContainer components;

		public JaldeRix()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Starts service
		/// </summary>
		/// <param name="args">Ignored</param>
		protected override void OnStart(string[] args)
		{
			// Each start builds a new ServiceThread, and with it a new SNAPI read from config.xml.
			_thread = new ServiceThread();
			_thread.Start();
		}

		/// <summary>
		/// Stops the service
		/// </summary>
		protected override void OnStop()
		{
			_thread.Stop();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// ServiceName must match the ServiceName set in ProjectInstaller.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// JaldeRix
			// 
			this.ServiceName = "JaldeRix";

		}
	}
}
