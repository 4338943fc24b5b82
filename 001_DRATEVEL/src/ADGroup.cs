/*
 * Represents a directory group and loads its Members, which are users and groups taken from the
 * shared SID-keyed caches, so nested groups load in turn as they are created. GetGroup reads the
 * objectSid for a path and returns a cached group with the same bytes before it builds a new one.
 * ClearGroups empties that cache ahead of a new tree. Load errors are passed to
 * Exceptions.HandleException.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.DirectoryServices;
using ActiveDs;

namespace DRATEVEL
{
	public class ADGroup : ADItem
	{
		#region Private variables
		private ArrayList _members = null;
		private static ArrayList _groups = null;
		#endregion

        public override string GetTreeNodeImageKey()
        {
            return ClassName + ".ico";
        }

		#region Public methods
		public static ADGroup GetGroup(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo)
		{
			using (DirectoryEntry group = new DirectoryEntry(Path))
			{
				// The SID is read through ADSI before the cache is checked, so every lookup opens
				// the directory entry, even when the group is already cached.
				IADs nativeObject = (IADs)group.NativeObject;
				byte[] sid = (byte[])nativeObject.Get("objectSid");
				if (_groups == null)
					_groups = new ArrayList();
				foreach (ADGroup i in _groups)
				{
					// Byte-by-byte comparison after a length check, so a 28-byte SID never matches
					// a 24-byte one.
					if (sid.Length == i.SID.Length)
					{
						bool isEqual = true;
						for (int j = 0; j < sid.Length; j++)
							if (sid[j] != i.SID[j])
							{
								isEqual = false;
								break;
							}
						if (isEqual)
							return i;
					}
				}
					
				// The group is not added to the cache here, because the constructor adds itself.
				return new ADGroup(Dratevel, Path, listView, Provider, AdditionalInfo);
			}
		}
		
		public static void ClearGroups()
		{
			if (_groups != null)
				_groups.Clear();
		}
		#endregion

		#region Public Properties
		public ArrayList Members
		{
			get { return _members; }
			private set { _members = value; }
		}
		#endregion


		public ADGroup(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo) : base(Dratevel, Path, ItemType.Group, Provider, listView, AdditionalInfo)
		{
			// Cached before its members load, so a group that is a member of itself, directly or
			// through a chain of groups, finds this instance instead of building another.
			_groups.Add(this);
			Load();
		}

		public override void Refresh()
		{
			base.Refresh();
			Load();
		}

		protected void Load()
		{
			try
			{
				LoadLDAPWinNT();
			}
			catch (Exception e)
			{
				Exceptions.HandleException(e);
			}
		}

		protected void LoadLDAPWinNT()
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADsGroup nativeObject = (IADsGroup)adEntry.NativeObject;
				// Members is replaced on each load, so Refresh yields the current membership
				// instead of adding to the old list.
				Members = new ArrayList();
				// Schema class names differ in letter case between the two providers.
				string userClass = Provider == ProviderType.LDAP ? "user" : "User";
				string groupClass = Provider == ProviderType.LDAP ? "group" : "Group";

				foreach (IADs e in nativeObject.Members())
				{
					try
					{
						// A member is skipped only when Exists throws for its path; the returned
						// value is not used.
						DirectoryEntry.Exists(e.ADsPath);
					}
					catch 
					{
						continue;
					}
					if (e.Class == userClass)
					{
						Members.Add(ADUser.GetUser(Dratevel, e.ADsPath, ListView, Provider, AdditionalInfo));
					}
					else
						if (e.Class == groupClass)
					{
						Members.Add(ADGroup.GetGroup(Dratevel, e.ADsPath, ListView, Provider, AdditionalInfo));
					}
				}
			}
		}
	}
}
