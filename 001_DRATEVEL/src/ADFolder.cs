/*
 * Loads a directory container and its child users, groups and nested containers into Children. The
 * tree is built recursively, because each child container is itself constructed and loads its own
 * children. A static cache keyed by Path lets GetFolder return an existing folder instead of
 * loading it again, and ClearFolders empties that cache before a new tree is built. The provider
 * chooses LDAP or WinNT loading, and errors go to Exceptions.HandleException instead of
 * propagating.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.DirectoryServices;
using ActiveDs;

namespace DRATEVEL
{
	public class ADFolder : ADItem
	{
		#region Private variables
		/// <summary>
		/// Direct children gathered by Load; AddItemToList keeps any Path from appearing in it
		/// twice.
		/// </summary>
		private ArrayList _children;
		/// <summary>
		/// Shared by all folders and created on the first GetFolder call. A new folder joins it
		/// only after its constructor, and so its whole subtree load, has finished.
		/// </summary>
		private static ArrayList _folders = null;
		#endregion

        public override string GetTreeNodeImageKey()
        {
            return ClassName + ".ico";
        }

		/// <summary>
		/// Linear search by exact Path string, so a path that differs only in letter case builds a
		/// second folder.
		/// </summary>
		public static ADFolder GetFolder(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo)
		{
			if (_folders == null)
				_folders = new ArrayList();
            
			foreach (ADFolder folder in _folders)
			{
				if (folder.Path == Path)
				{
					return folder;
				}
			}
					
			ADFolder newFolder = new ADFolder(Dratevel, Path, listView, Provider, AdditionalInfo);
			_folders.Add(newFolder);

			return newFolder;
		}
		
		public static void ClearFolders()
		{
			if (_folders != null)
				_folders.Clear();
		}

		#region Public properties
		public ArrayList Children
		{
			get { return _children; }
			private set { _children = value; }
		}
		#endregion

		/// <summary>
		/// The base constructor first reads the entry's own properties through ADItem's Load. This
		/// body then loads the children through ADFolder's Load, which hides the base one.
		/// </summary>
		public ADFolder(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo) : base(Dratevel, Path,  ItemType.Folder, Provider, listView, AdditionalInfo)
		{
			Children = new ArrayList();
			Load();
		}

		/// <summary>
		/// Re-reads the folder's properties, then its children. Children already in the list stay,
		/// because AddItemToList skips paths it already holds.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			Load();
		}

		protected void Load()
		{
			try
			{
				switch (Provider)
				{
					case ProviderType.LDAP:
					LoadLDAP();
					break;
					case ProviderType.WinNT:
					LoadWinNT();
					break;
				}
			}
			catch (Exception e)
			{
				Exceptions.HandleException(e);
			}
		}

		protected void LoadWinNT()
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				// WinNT children are limited to the user schema class, which this provider names
				// "User" with a capital letter.
				adEntry.Children.SchemaFilter.Add("user");
				foreach (DirectoryEntry e in adEntry.Children)
				{
					ADItem child = null;
					switch (e.SchemaClassName)
					{
						case "User":
							child = ADUser.GetUser(Dratevel, e.Path, ListView, Provider, AdditionalInfo);
						break;
					}
					if (child != null)
						ADItem.AddItemToList(ref _children, child, true);
				}
			}
		}

		protected void LoadLDAP()
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				foreach (DirectoryEntry e in adEntry.Children)
				{
					// AdditionalInfo must be a boxed bool that says whether advanced-view objects
					// are shown. Anything else throws on the first child, and Load reports the
					// error; a folder with no children never reaches this check.
					if (!(AdditionalInfo is bool))
						throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.InvalidParametersForLDAPProvider);
					// With advanced view off, an entry whose showInAdvancedViewOnly parses as true
					// is skipped; bool.Parse ignores letter case.
					if (!(bool)AdditionalInfo && e.Properties.Contains("showInAdvancedViewOnly"))
					{
						if (bool.Parse(e.Properties["showInAdvancedViewOnly"][0].ToString()))
							continue;
					}
					ADItem child = null;
					// Schema classes not listed here leave child null and are not added.
					switch (e.SchemaClassName)
					{
						case "builtinDomain":
						case "container":
						case "organizationalUnit":
							child = ADFolder.GetFolder(Dratevel, e.Path, ListView, Provider, AdditionalInfo);
						break;
						case "group":
							child = ADGroup.GetGroup(Dratevel, e.Path, ListView, Provider, AdditionalInfo);
							// Only groups are added to the list view here, once each. Users add
							// themselves in their constructor when they get a list view, and
							// folders are never added.
							if (child.ListViewItem == null)
								child.AddItemToListView(ListView, child.Name, child.GetTreeNodeImageKey());
						break;
						case "user":
							child = ADUser.GetUser(Dratevel, e.Path, ListView, Provider, AdditionalInfo);
						break;
					}
					if (child != null)
						ADItem.AddItemToList(ref _children, child, true);
				}
			}
		}
	}
}
