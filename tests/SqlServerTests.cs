using System;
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
		[Fact]
		public void CreateDBDropsAndCreatesEveryTableAndProcedure()
		{
			string log = Path.GetTempFileName();
			int port = ServiceFolder.FreePort();
			string script = Path.Combine(TestFolder.Output, "..", "stubs", "SqlServer", "sqlserver.py");
			using (Process server = Process.Start(new ProcessStartInfo("python3", script + " " + port + " " + log) { UseShellExecute = false }))
			{
				try
				{
					ServiceFolder.WaitForListener(port);
					string connectionString = "Data Source=127.0.0.1," + port + ";User ID=sa;Password=Admin#2026;Initial Catalog=DRATEVEL_NIM";
					Database.CreateDatabase(connectionString);
					CreateDB createDB = new CreateDB(connectionString);
					createDB.CreateDbTables();
					createDB.CreateStoredProcedures();
				}
				finally
				{
					server.Kill();
				}
			}

			string[] batches = Regex.Split(File.ReadAllText(log), "\nGO\n").Where(b => b != "").ToArray();
			File.Delete(log);
			string[] tables = { "tblActiveCards", "tblActiveOTPCards", "tblActiveMTPCards", "tblSecurityOTPGroups", "tblSecurityMTPGroups", "tblObjects", "tblCards", "tblSecurityGroups" };
			Assert.Equal(tables.Select(t => "DROP TABLE " + t + ";"), batches.Take(8));
			Assert.Equal(new[] { "tblSecurityGroups", "tblObjects", "tblSecurityOTPGroups", "tblSecurityMTPGroups", "tblCards", "tblActiveOTPCards", "tblActiveMTPCards", "tblActiveCards" }, batches.Skip(8).Take(8).Select(b => Regex.Match(b, @"^CREATE TABLE (\w+)\(").Groups[1].Value));
			Assert.Contains("CREATE TABLE tblSecurityOTPGroups(\nid_securitygroup int REFERENCES tblSecurityGroups(id_securitygroup),\nmax_logins int NOT NULL,\n PRIMARY KEY(id_securitygroup),);", batches);

			string[] procedures = typeof(DatabaseProcedure).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(DatabaseProcedure)))
				.Select(t => ((DatabaseProcedure)Activator.CreateInstance(t)).Name).ToArray();
			Assert.Equal(38, procedures.Length);
			Assert.Equal(16 + 2 * procedures.Length, batches.Length);
			foreach (string procedure in procedures)
			{
				Assert.Contains("DROP PROCEDURE " + procedure + ";", batches);
				Assert.Single(batches, b => b.StartsWith("CREATE PROCEDURE " + procedure + "\n"));
			}
			Assert.Contains(batches, b => b.StartsWith("CREATE PROCEDURE InsertMTPSecurityGroup\n") && b.Contains(" INSERT INTO tblSecurityMTPGroups VALUES( \n  @@Identity, \n  @maxPasswordAge); \n"));
		}
	}
}
