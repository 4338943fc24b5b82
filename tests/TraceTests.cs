/*
 * Exercises trace logging and its reading back. An exception handled by Exceptions.HandleException
 * is written through a trace listener, and TraceLogFileItem then parses it into nested
 * ExceptionInfo. TraceError reaches the console while WriteToConsole is set. ViewLogForm groups a
 * trace.log by program start markers and shows an exception's details on double-click. The tests
 * share Trace.Listeners, Console.Out and static flags, so each one removes or restores what it
 * changes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class TraceTests
	{
		/// <summary>
		/// Throwing and catching fills in the stack trace, which a newly built exception lacks; the
		/// assertion that the trace contains "Thrown" depends on this.
		/// </summary>
		private static Exception Thrown(Exception e)
		{
			try
			{
				throw e;
			}
			catch (Exception caught)
			{
				return caught;
			}
		}

		private static Exception NestedException()
		{
			Exception inner = Thrown(new InvalidOperationException("inner problem"));
			Exception outer = Thrown(new ApplicationException("outer problem\nsecond line", inner));
			// This entry reads back as "user: alice", while the inner exception has no Data and
			// reads as ExceptionNoDataFoundString.
			outer.Data["user"] = "alice";
			return outer;
		}

		[Fact]
		public void AHandledExceptionIsReadBackFromItsTraceItem()
		{
			StringWriter log = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(log);
			System.Diagnostics.Trace.Listeners.Add(listener);
			Exceptions.HandleException(NestedException());
			// Removing the listener keeps later trace output out of this writer.
			System.Diagnostics.Trace.Listeners.Remove(listener);

			int index = 0;
			TraceLogFileItem item = new TraceLogFileItem(new ArrayList(log.ToString().Split('\n')), ref index);
			Assert.True(item.IsException());
			TraceLogFileItem.ExceptionInfo info = item.GenerateExceptionInfo();
			Assert.Equal(typeof(ApplicationException).FullName, info.Type);
			// The "\n" in the message comes back as "\r\n".
			Assert.Equal("outer problem\r\nsecond line", info.Message);
			Assert.Equal("user: alice", info.Data);
			Assert.Contains("Thrown", info.StackTrace);
			Assert.Equal(typeof(InvalidOperationException).FullName, info.InnerException.Type);
			Assert.Equal("inner problem", info.InnerException.Message);
			Assert.Equal(TraceLogFileItem.ExceptionNoDataFoundString, info.InnerException.Data);
			Assert.Null(info.InnerException.InnerException);
		}

		[Fact]
		public void AnErrorInPlainTextIsWrittenToTheConsole()
		{
			StringWriter console = new StringWriter();
			TextWriter previous = Console.Out;
			Console.SetOut(console);
			DRATEVEL.Trace.WriteToConsole = true;
			try
			{
				DRATEVEL.Trace.TraceError("Disk full");
			}
			finally
			{
				// WriteToConsole is static, so it is reset in finally to keep other tests off the
				// console.
				DRATEVEL.Trace.WriteToConsole = false;
				Console.SetOut(previous);
			}
			Assert.Contains("Disk full", console.ToString());
		}

		[Fact]
		public void TheLogIsShownGroupedByProgramStartAndItsExceptionInDetail()
		{
			using (TestFolder folder = new TestFolder())
			{
				TextWriterTraceListener listener = new TextWriterTraceListener("trace.log");
				System.Diagnostics.Trace.Listeners.Add(listener);
				DRATEVEL.Trace.Write(TraceLogFileItem.AppStartedString);
				DRATEVEL.Trace.TraceInfo("Loading");
				Exceptions.HandleException(NestedException());
				DRATEVEL.Trace.Write(TraceLogFileItem.AppFinishedString);
				DRATEVEL.Trace.Write(TraceLogFileItem.AppStartedString);
				DRATEVEL.Trace.TraceWarning("Second run");
				// Closing flushes trace.log before the form reads it.
				listener.Close();
				System.Diagnostics.Trace.Listeners.Remove(listener);

				using (ViewLogForm form = new ViewLogForm("trace.log"))
				{
					form.Show();
					ListBox groups = (ListBox)form.Controls.Find("logsListBox", true)[0];
					ListBox entries = (ListBox)form.Controls.Find("ViewLogListBox", true)[0];
					Assert.Equal(2, groups.Items.Count);
					// Before any selection, the list holds the second run's two entries: its start
					// marker and its warning.
					Assert.Equal(2, entries.Items.Count);
					groups.SelectedIndex = 0;
					// The first group holds the start marker, "Loading", the exception and the
					// finish marker.
					Assert.Equal(4, entries.Items.Count);
					Assert.Equal("Loading", ((TraceLogFileItem)entries.Items[1]).Content[0]);
					Assert.True(((TraceLogFileItem)entries.Items[2]).IsException());

					string shown = null;
					// This Timer ticks through the UI message loop. It finds the exception window,
					// keeps its first control's text and closes it, so shown must be set by the
					// time the double-click call returns.
					Timer timer = new Timer();
					timer.Interval = 50;
					timer.Tick += (sender, e) =>
					{
						foreach (Form open in Application.OpenForms)
						{
							if (open is ExceptionForm_debug)
							{
								shown = open.Controls[0].Text;
								timer.Stop();
								open.Close();
								return;
							}
						}
					};
					timer.Start();
					entries.SelectedIndex = 2;
					// OnDoubleClick is protected, so reflection raises the list's DoubleClick as a
					// user's double-click would.
					typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(entries, new object[] { EventArgs.Empty });
					Assert.Contains("outer problem", shown);
					Assert.Contains("inner problem", shown);

					// The root of the tree stands for no group.
					TreeView tree = (TreeView)form.Controls.Find("treeView", true)[0];
					// The root's second child is the second run's group, with its two entries.
					tree.SelectedNode = tree.Nodes[0].Nodes[1];
					Assert.Equal(2, entries.Items.Count);
					tree.SelectedNode = tree.Nodes[0];
					Assert.Empty(entries.Items);
				}
			}
		}
	}
}
