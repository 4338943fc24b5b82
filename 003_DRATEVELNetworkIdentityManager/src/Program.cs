using System;
using System.Diagnostics;
using System.Windows.Forms;
using DRATEVEL.NetworkIdentityManager.ActionProgresses;

namespace DRATEVEL.NetworkIdentityManager
{
	/// <summary>
	/// The administrator's program: its start, its trace and the library object it works with.
	/// </summary>
	public static class Program
	{
		private static SNAPI _dratevel;

		/// <summary>
		/// The library object the program's windows work with.
		/// </summary>
		public static SNAPI Dratevel
		{
			get { return _dratevel; }
			private set { _dratevel = value; }
		}

		/// <summary>
		/// Writes trace.log, grouped by the start and end items ViewLogForm reads, loads the data
		/// behind a splash screen and shows the main window. On the first run the database
		/// settings are saved and the tables made, so the service finds them afterwards.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener("trace.log"));
			System.Diagnostics.Trace.AutoFlush = true;
			DRATEVEL.Trace.Write(TraceLogFileItem.AppStartedString);

			Application.EnableVisualStyles();
			SNAPI.ActionProgress = new SplashScreenActionProgress();
			SNAPI.ActionProgress.Create(null);
			SNAPI.ActionProgress.AddAction(i18n.GetText("Catching information from database"), "");
			Dratevel = new SNAPI("config.xml");
			if (Dratevel.IsFirstRun())
			{
				Dratevel.DBTables.ChangeDBConnectionSettings(Environment.MachineName, "SQLEXPRESS");
				Dratevel.DBTables.CreateDBTables();
				Dratevel.Configuration.Save();
				Dratevel.ReInitData();
			}

			MainForm mainForm = new MainForm();
			mainForm.Shown += delegate
			{
				SNAPI.ActionProgress.Destroy();
				SNAPI.ActionProgress = new PleaseWaitActionProgress();
			};
			Application.Run(mainForm);

			DRATEVEL.Trace.Write(TraceLogFileItem.AppFinishedString);
		}
	}
}
