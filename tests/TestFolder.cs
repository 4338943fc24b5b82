using System;
using System.IO;
using DRATEVEL;
using Xunit;

// Every test works in the current folder, as the programs do, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	/// <summary>
	/// A fresh folder holding the shipped config.xml and directory.xml, made the current one. The
	/// database is set up as the administrator's program does on its first run.
	/// </summary>
	internal sealed class TestFolder : IDisposable
	{
		private readonly string _previous = Directory.GetCurrentDirectory();

		public string Path { get; private set; }

		public SNAPI Dratevel { get; private set; }

		public TestFolder()
		{
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			string output = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in new[] { "config.xml", "directory.xml" })
			{
				File.Copy(System.IO.Path.Combine(output, file), System.IO.Path.Combine(Path, file));
			}
			Directory.SetCurrentDirectory(Path);
			ADItem.DefaultProvider = ADItem.ProviderType.WinNT;
			Dratevel = Open();
			Dratevel.DBTables.ChangeDBConnectionSettings(Environment.MachineName, "SQLEXPRESS");
			Dratevel.DBTables.CreateDBTables();
			Dratevel.Configuration.Save();
			Dratevel.ReInitData();
		}

		/// <summary>
		/// A new SNAPI on this folder's files, with no users cached from an earlier one.
		/// </summary>
		public SNAPI Open()
		{
			ADUser.ClearUsers();
			return new SNAPI("config.xml");
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(_previous);
			Directory.Delete(Path, true);
		}
	}
}
