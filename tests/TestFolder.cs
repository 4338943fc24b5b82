using System;
using System.IO;
using System.Text.RegularExpressions;
using DRATEVEL;
using Xunit;

// Every test works in the current folder, as the programs do, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
	/// <summary>
	/// A fresh folder holding the shipped config.xml and directory.xml, or with programs the whole
	/// output folder bin/, made the current one. The database is set up as the administrator's
	/// program does on its first run.
	/// </summary>
	internal class TestFolder : IDisposable
	{
		private readonly string _previous = Directory.GetCurrentDirectory();

		/// <summary>
		/// The output folder the library, the programs and the stand-ins build into.
		/// </summary>
		public static readonly string Output = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin"));

		public string Path { get; private set; }

		public SNAPI Dratevel { get; private set; }

		public TestFolder() : this(false)
		{
		}

		public TestFolder(bool withPrograms, bool setUpDatabase = true)
		{
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(System.IO.Path.Combine(Path, "Languages"));
			foreach (string file in Directory.GetFiles(Output, "*", SearchOption.AllDirectories))
			{
				string name = file.Substring(Output.Length + 1);
				if (withPrograms && Regex.IsMatch(name, @"\.(dll|exe|config|so)$|^Languages/"))
				{
					File.Copy(file, System.IO.Path.Combine(Path, name));
				}
			}
			// The settings and the directory as they ship, whatever a program run in bin/ made of them.
			File.Copy(System.IO.Path.Combine(Output, "..", "001_DRATEVEL", "config.xml"), System.IO.Path.Combine(Path, "config.xml"));
			File.Copy(System.IO.Path.Combine(Output, "..", "stubs", "Directory", "directory.xml"), System.IO.Path.Combine(Path, "directory.xml"));
			Enter();
			ADItem.DefaultProvider = ADItem.ProviderType.WinNT;
			if (!setUpDatabase)
			{
				return;
			}
			Dratevel = Open();
			Dratevel.DBTables.ChangeDBConnectionSettings(Environment.MachineName, "SQLEXPRESS");
			Dratevel.DBTables.CreateDBTables();
			Dratevel.Configuration.Save();
			Dratevel.ReInitData();
		}

		/// <summary>
		/// Makes this folder the current one.
		/// </summary>
		public void Enter()
		{
			Directory.SetCurrentDirectory(Path);
		}

		/// <summary>
		/// A new SNAPI on this folder's files, with no users cached from an earlier one.
		/// </summary>
		public SNAPI Open()
		{
			ADUser.ClearUsers();
			return new SNAPI("config.xml");
		}

		public virtual void Dispose()
		{
			Directory.SetCurrentDirectory(_previous);
			Directory.Delete(Path, true);
		}
	}
}
