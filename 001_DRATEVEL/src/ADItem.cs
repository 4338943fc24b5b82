/*
 * Base for directory users, groups and folders. The constructor stores the caller's settings, then
 * reads the entry's ADsPath, GUID, SID, name, description and schema class through ADSI.
 * CreateTree empties the three subclass caches and the list view, then builds the root folder for
 * the chosen provider; that folder loads everything below it during construction and is stored in
 * the list view's Tag. AddItemToList and AddItemToListView are shared helpers the subclasses use
 * to avoid duplicate children and to link list rows back to items.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.DirectoryServices;
using ActiveDs;

namespace DRATEVEL
{
	public abstract class ADItem : MarshalByRefObject
	{
		#region Enum - ItemType
        public enum ItemType
        {
            User,
            Group,
            Folder
        }
        #endregion

        #region Enum - ProviderType
        public enum ProviderType
		{
			LDAP,
			WinNT
		}
		#endregion

		#region Private variable
		private SNAPI _dratevel = null;
		private string _path = "";
		private string _name = "";
		private string _className = "";
		private string _description = "";
		/// <summary>
		/// Set by AddItemToListView and null for an item that was never shown; ADFolder checks it
		/// so that a group row is added only once.
		/// </summary>
		private ListViewItem _listViewItem = null;
		private ListView _listView = null;
		private ItemType _type;
		private ProviderType _provider = ProviderType.LDAP;
		private object _additionalInfo = null;
		private string _guid;
		/// <summary>
		/// Null when objectSid cannot be read; the user and group caches compare these bytes.
		/// </summary>
		private byte[] _sid = null;
		#endregion

		/// <summary>
		/// Used by ADUser.GetUser(Dratevel, username) when it builds a user found only by name, so
		/// it has to be set before that lookup runs.
		/// </summary>
		public static ProviderType DefaultProvider;
		
		public SNAPI Dratevel
		{
			get { return _dratevel; }
			set { _dratevel = value; }
		}

		public ListViewItem ListViewItem
		{
			get { return _listViewItem; }
			set { _listViewItem = value; }
		}

		public ListView ListView
		{
			get { return _listView; }
			set { _listView = value; }
		}

		public byte[] SID
		{
			get { return _sid; }
			private set { _sid = value; }
		}

		public string Guid
		{
			get { return _guid; }
			protected set { _guid = value; }
		}

		public object AdditionalInfo
		{
			get { return _additionalInfo; }
			set { _additionalInfo = value; }
		}

		public ProviderType Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}
		
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public ItemType Type
		{
			get { return _type; }
			private set { _type = value; }
		}

		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}
		
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		public string ClassName 
		{
			get { return _className; }
			set { _className = value; }
		}
		
		/// <summary>
		/// Tag points the row back to this item and ListViewItem remembers the row. The row is
		/// appended at the end, not inserted in order.
		/// </summary>
		public void AddItemToListView(ListView listView, string Text, string ImageKey)
		{
			ListViewItem item = new ListViewItem(Text);
			item.ImageKey = ImageKey;
			item.Tag = this;
			listView.Items.Add(item);
			ListViewItem = item;
		}

		public ADItem(SNAPI Dratevel, string Path, ItemType Type, ProviderType Provider, ListView listView, object AdditionalInfo)
		{
			// Progress is reported with the path before anything is loaded.
			SNAPI.ActionProgress.AddAction(null, Path);
			this.Dratevel = Dratevel;
			this.Path = Path;
			this.Provider = Provider;
			this.AdditionalInfo = AdditionalInfo;
			this.Type = Type;
			this.ListViewItem = null;
			ListView = listView;
			// Calls ADItem's own Load. Subclasses hide Load with their own version and call it
			// from their constructors after this one returns.
			Load();
		}

		/// <summary>
		/// Reloads only the base properties; subclass overrides call this first and then their own
		/// Load.
		/// </summary>
		public virtual void Refresh()
		{
			Load();
		}

		protected void Load()
		{
			try 
			{
				switch (Provider)
				{
					case ProviderType.LDAP:
					case ProviderType.WinNT:
						LoadLDAP();
						break;
				}
			}
			catch (Exception e)
			{
				// After a failed load the item's Path is empty.
				Path = "";
				Exceptions.HandleException(e);
			}
		}
		
		private void LoadLDAP()
		{
			// Users, groups and folders all serve IADs, whose members (ADsPath, Name, Get, Class)
			// are the only ones used here.
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADs nativeObject = (IADs)adEntry.NativeObject;
				// Path is replaced by the ADsPath that ADSI reports for the entry.
				Path = nativeObject.ADsPath;
				Guid = adEntry.NativeGuid;

				// Get sid from object.
				try 
				{
					// An object without an objectSid, such as an organizational unit, gets a null
					// SID.
					SID = (byte[])nativeObject.Get("objectSid");
				}
				catch 
				{
					SID = null;
				}
				try
				{
					Name = nativeObject.Name;
				}
				catch
				{
					Name = "";
				}
				try
				{
					Description = nativeObject.Get("description").ToString();
				}
				catch
				{
					Description = "";
				}
				ClassName = nativeObject.Class;
			}
		}

        public abstract string GetTreeNodeImageKey();

		/// <summary>
		/// For LDAP, Parameters is unboxed to bool and so must be a bool; for WinNT it is ignored.
		/// </summary>
		public static void CreateTree(SNAPI Dratevel, ProviderType Provider, string ServerName, ListView ListView, object Parameters)
        {
            SNAPI.ActionProgress.AddAction(i18n.GetText("Loading domain tree..."), "");
			
			// Clear folders
			ADFolder.ClearFolders();
			
			// Clear groups
			ADGroup.ClearGroups();

			// Clear users
			ADUser.ClearUsers();

			// Clear items.
			ListView.Items.Clear();
			
			// An empty server name means the local machine.
			if (ServerName == "")
				ServerName = System.Environment.MachineName;
			switch (Provider)
			{
				case ProviderType.LDAP:
					CreateLDAPTree(Dratevel, ServerName, ListView, (bool)Parameters);
					break;
				case ProviderType.WinNT:
					CreateWinNTTree(Dratevel, ServerName, ListView);
					break;
			}
		}

		protected static void CreateWinNTTree(SNAPI Dratevel, string serverName, ListView listView)
		{
			string serverPath = "WinNT://" + serverName;
			// When the server path does not exist, nothing is built and the list view's Tag keeps
			// its old value.
			if (DirectoryEntry.Exists(serverPath))
			{
				using (DirectoryEntry adEntry = new DirectoryEntry(serverPath))
				{
					adEntry.Children.SchemaFilter.Add("user");
					string serverFriendlyName = adEntry.Properties["Name"][0].ToString();
					SNAPI.ActionProgress.AddAction(string.Format(i18n.GetText("Loading {0} tree..."), serverFriendlyName), null);
					// The root folder is built with its constructor rather than GetFolder, so it
					// is not in the folder cache. WinNT folders do not read AdditionalInfo, so
					// null is passed.
					listView.Tag = new ADFolder(Dratevel, adEntry.Path, listView, ProviderType.WinNT, null);
				}
			}
		}

		protected static void CreateLDAPTree(SNAPI Dratevel, string serverName, ListView listView, bool viewAdvancedFeatures)
		{
			string LDAPPath = "LDAP://" + serverName + "/RootDSE";
			
			// Check root
			if (DirectoryEntry.Exists(LDAPPath))
			{
				using (DirectoryEntry adEntry = new DirectoryEntry(LDAPPath))
				{
					string defaultNamingContext = adEntry.Properties["defaultNamingContext"][0].ToString();
					// As for WinNT, the root folder is kept in the ListView's Tag and loads the
					// whole tree below it.
					listView.Tag = new ADFolder(Dratevel, LDAPPath.Replace("RootDSE", defaultNamingContext), listView, ProviderType.LDAP, viewAdvancedFeatures);
				}
			}
		}
		
		/// <summary>
		/// When unique is true, an item whose Path already appears in the list is skipped.
		/// </summary>
		public static void AddItemToList(ref ArrayList list, ADItem item, bool unique)
		{
			if (!unique)
			{
				list.Add(item);
			}
			else
			{
				// Duplicate check is a linear scan by exact Path, so adding to a list of n items
				// costs up to n comparisons.
				bool isDuplicate = false;
				foreach(ADItem i in list)
				{
					if (i.Path == item.Path)
					{
						isDuplicate = true;
						break;
					}
				}
				if (!isDuplicate)
					list.Add(item);
			}
		}
	}
}
