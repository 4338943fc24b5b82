/*
 * Runs the database setup code and the nested transaction code against a Python script started as
 * a local server, which writes every batch it receives to a log file. Batches starts that script
 * on a free port and waits until it listens. It then hands the work a connection string, kills the
 * server and splits the log into batches. The first test checks the order of table drops and
 * creates, and that each procedure is dropped and created once; the second checks nested
 * transaction levels.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class SqlServerTests
	{
		/// <summary>
		/// Database with its Commit in reach, as a program building on it has.
		/// </summary>
		private class CommittingDatabase : Database
		{
			public CommittingDatabase(string connectionString) : base(connectionString)
			{
			}

			public void CommitLevel()
			{
				Commit();
			}
		}

		/// <summary>
		/// Runs work with the connection string of a fresh SQL Server stand-in and returns the
		/// batches it logged.
		/// </summary>
		private static string[] Batches(Action<string> work)
		{
			// The script writes here while it runs, and the file is read only after the process is
			// killed.
			string log = Path.GetTempFileName();
			int port = ServiceFolder.FreePort();
			string script = Path.Combine(TestFolder.Output, "..", "stubs", "SqlServer", "sqlserver.py");
			using (Process server = Process.Start(new ProcessStartInfo("python3", script + " " + port + " " + log) { UseShellExecute = false }))
			{
				try
				{
					// Waiting here keeps the work from connecting before the script accepts
					// connections.
					ServiceFolder.WaitForListener(port);
					work("Data Source=127.0.0.1," + port + ";User ID=sa;Password=Admin#2026;Initial Catalog=DRATEVEL_NIM");
				}
				finally
				{
					// Killing in finally stops the server even when the work throws, so no process
					// is left holding the port.
					server.Kill();
				}
			}

			// Splitting "A\nGO\nB\nGO\n" gives "A", "B" and a trailing "", and the filter drops
			// that empty piece.
			string[] batches = Regex.Split(File.ReadAllText(log), "\nGO\n").Where(b => b != "").ToArray();
			File.Delete(log);
			return batches;
		}

		[Fact]
		public void CreateDBDropsAndCreatesEveryTableAndProcedure()
		{
			string[] batches = Batches(connectionString =>
			{
				Database.CreateDatabase(connectionString);
				CreateDB createDB = new CreateDB(connectionString);
				createDB.CreateDbTables();
				createDB.CreateStoredProcedures();
			});
			string[] tables = { "tblActiveCards", "tblActiveOTPCards", "tblActiveMTPCards", "tblSecurityOTPGroups", "tblSecurityMTPGroups", "tblObjects", "tblCards", "tblSecurityGroups" };
			Assert.Equal(tables.Select(t => "DROP TABLE " + t + ";"), batches.Take(8));
			// Creates run with referenced tables first, so tblSecurityGroups precedes
			// tblSecurityOTPGroups, whose column references it.
			Assert.Equal(new[] { "tblSecurityGroups", "tblObjects", "tblSecurityOTPGroups", "tblSecurityMTPGroups", "tblCards", "tblActiveOTPCards", "tblActiveMTPCards", "tblActiveCards" }, batches.Skip(8).Take(8).Select(b => Regex.Match(b, @"^CREATE TABLE (\w+)\(").Groups[1].Value));
			Assert.Contains("CREATE TABLE tblSecurityOTPGroups(\nid_securitygroup int REFERENCES tblSecurityGroups(id_securitygroup),\nmax_logins int NOT NULL,\n PRIMARY KEY(id_securitygroup),);", batches);

			// Each DatabaseProcedure subclass is built with its parameterless constructor to read
			// its name, so adding a subclass changes the count checked next.
			string[] procedures = typeof(DatabaseProcedure).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(DatabaseProcedure)))
				.Select(t => ((DatabaseProcedure)Activator.CreateInstance(t)).Name).ToArray();
			Assert.Equal(38, procedures.Length);
			// This is 16 table batches plus a drop and a create for each procedure: 16 + 2 × 38 =
			// 92.
			Assert.Equal(16 + 2 * procedures.Length, batches.Length);
			foreach (string procedure in procedures)
			{
				Assert.Contains("DROP PROCEDURE " + procedure + ";", batches);
				// The trailing "\n" stops one procedure name from matching another name that
				// merely starts with it.
				Assert.Single(batches, b => b.StartsWith("CREATE PROCEDURE " + procedure + "\n"));
			}
			Assert.Contains(batches, b => b.StartsWith("CREATE PROCEDURE InsertMTPSecurityGroup\n") && b.Contains(" INSERT INTO tblSecurityMTPGroups VALUES( \n  @identity, \n  @maxPasswordAge); \n"));
		}

		[Fact]
		public void ALevelClosedWithoutCommitRollsBackWhatAnInnerLevelCommitted()
		{
			string[] batches = Batches(connectionString =>
			{
				CommittingDatabase database = new CommittingDatabase(connectionString);
				database.OpenConnection();
				database.OpenConnection();
				database.CommitLevel();
				database.CloseConnection();
				database.CloseConnection();
			});
			// Two opens sent only one BEGIN, and the inner commit sent nothing, so closing the
			// outer level without a commit rolls back everything.
			Assert.Equal(new[] { "BEGIN TRANSACTION", "ROLLBACK TRANSACTION" }, batches);

			// A server that cannot be reached is reported as such.
			Assert.Throws<SqlException>(() => new Database("Data Source=127.0.0.1," + ServiceFolder.FreePort() + ";User ID=sa;Password=Admin#2026;Connect Timeout=2").OpenConnection());
		}
	}
}
