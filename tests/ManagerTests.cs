/*
 * Runs the administrator's Windows Forms program inside the test and inspects its main window and
 * the trace log it leaves. RunProgram polls on a timer until the main window shows, hands it to
 * the test and then closes it; the test expects Program.Main to return after that. Afterwards it
 * releases the trace listeners and resets the shared progress reporter before the next run.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRATEVEL;
using DRATEVEL.NetworkIdentityManager;
using Xunit;

namespace Security.Tests
{
	public class ManagerTests
	{
		/// <summary>
		/// Starts the administrator's program in the current folder and hands its main window, once
		/// shown, to whileOpen before closing it.
		/// </summary>
		private static void RunProgram(Action<MainForm> whileOpen)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			// The Forms timer ticks every 100 ms on the thread running Main's message loop, so the
			// window's controls can be read directly. It stops first so that a slow or failing
			// callback is not entered again.
			timer.Tick += (sender, e) =>
			{
				MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
				if (form != null && form.Visible)
				{
					timer.Stop();
					try
					{
						whileOpen(form);
					}
					finally
					{
						// Closing in finally keeps a failed assertion from leaving the window open
						// and Main running.
						form.Close();
					}
				}
			};
			timer.Start();
			try
			{
				DRATEVEL.NetworkIdentityManager.Program.Main();
			}
			finally
			{
				// Closing the text-writer listeners flushes trace.log so that ViewLogForm can open
				// it afterwards.
				foreach (TraceListener listener in System.Diagnostics.Trace.Listeners.OfType<TextWriterTraceListener>().ToArray())
				{
					listener.Close();
					System.Diagnostics.Trace.Listeners.Remove(listener);
				}
				SNAPI.ActionProgress = new EmptyActionProgress();
			}
		}

		/// <summary>
		/// Looks only among the form's direct children; if no activeDirectoryPanel is found, the
		/// indexer throws.
		/// </summary>
		private static UserItem[] Rows(MainForm form)
		{
			return form.Controls.Find("activeDirectoryPanel", false)[0].Controls.OfType<UserItem>().ToArray();
		}

		private static string Text(UserItem row, string label)
		{
			return row.Controls.Find(label, false)[0].Text;
		}

		[Fact]
		public void TheFirstStartMakesTheDatabaseAndSavesItsSettings()
		{
			using (TestFolder folder = new TestFolder(true, false))
			{
				bool opened = false;
				RunProgram(form => opened = true);
				Assert.True(opened);
				SNAPI dratevel = folder.Open();
				Assert.False(dratevel.IsFirstRun());
				Assert.Equal(Environment.MachineName, dratevel.Configuration["settings"]["main"]["database"]["server_name"].InnerText);
				Assert.Empty(dratevel.SecurityGroupsManager.GetAllSecurityGroups());
				Assert.True(File.Exists("sndb.mdb"));
			}
		}

		[Fact]
		public void TheNextStartListsTheAccountsWithTheirGroups()
		{
			using (TestFolder folder = new TestFolder(true))
			{
				SecurityGroupOTP group = CardsTests.NewOTPGroup(folder.Dratevel);
				ADUser.GetUser(folder.Dratevel, "alice").AssignSecurityGroup(group);
				// These values are captured inside the callback and checked after Main returns.
				string[] names = null;
				string[] groups = null;
				int loadedGroups = 0;
				RunProgram(form =>
				{
					UserItem[] rows = Rows(form);
					names = rows.Select(r => Text(r, "nameLabel")).ToArray();
					groups = rows.Select(r => Text(r, "securityGroupLabel")).ToArray();
					Assert.NotEqual(rows[0].BackColor, rows[1].BackColor);
					Assert.Equal(rows[0].BackColor, rows[2].BackColor);
					loadedGroups = ((ActiveDirectoryPanel)rows[0].Parent).SecurityGroups.Count;
				});
				Assert.Equal(new[] { "Administrator", "Guest", "alice", "bob" }, names);
				Assert.Equal(new[] { "", "", "Laptops", "" }, groups);
				Assert.Equal(1, loadedGroups);

				using (ViewLogForm log = new ViewLogForm("trace.log"))
				{
					log.Show();
					ListBox entries = (ListBox)log.Controls.Find("ViewLogListBox", true)[0];
					Assert.Single(((ListBox)log.Controls.Find("logsListBox", true)[0]).Items);
					Assert.Equal(TraceLogFileItem.AppStartedString, ((TraceLogFileItem)entries.Items[0]).Content[0]);
					Assert.Equal(TraceLogFileItem.AppFinishedString, ((TraceLogFileItem)entries.Items[entries.Items.Count - 1]).Content[0]);
				}
			}
		}
	}
}
