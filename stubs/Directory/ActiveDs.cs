// Stand-in for ActiveDs, the Windows ADSI COM library: the interfaces and flags the library
// calls, served by ADsObject over directory.xml (System.DirectoryServices.DirectoryStore).
namespace ActiveDs
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.DirectoryServices;
	using System.Xml;

	public interface IADs
	{
		string Name { get; }
		string Class { get; }
		string ADsPath { get; }
		object Get(string bstrName);
		void Put(string bstrName, object vProp);
		void SetInfo();
	}

	public interface IADsUser : IADs
	{
		bool AccountDisabled { get; set; }
		string EmailAddress { get; }
		bool IsAccountLocked { get; }
		void SetPassword(string NewPassword);
	}

	public interface IADsGroup : IADs
	{
		IEnumerable Members();
	}

	public interface IADsSecurityDescriptor
	{
		object DiscretionaryAcl { get; }
	}

	public interface IADsAccessControlList : IEnumerable
	{
	}

	public interface IADsAccessControlEntry
	{
		int AceType { get; }
		string ObjectType { get; }
		string Trustee { get; }
	}

	/// <summary>
	/// Flags of userFlags (WinNT) and userAccountControl (LDAP), with Windows' values.
	/// </summary>
	[Flags]
	public enum ADS_USER_FLAG
	{
		ADS_UF_ACCOUNTDISABLE = 0x2,
		ADS_UF_LOCKOUT = 0x10,
		ADS_UF_PASSWD_CANT_CHANGE = 0x40,
		ADS_UF_NORMAL_ACCOUNT = 0x200,
		ADS_UF_DONT_EXPIRE_PASSWD = 0x10000,
	}

	public enum ADS_ACETYPE_ENUM
	{
		ADS_ACETYPE_ACCESS_DENIED_OBJECT = 6,
	}

	/// <summary>
	/// One directory object (user, group, container or the computer), read and written through
	/// the attributes of its element in directory.xml.
	/// </summary>
	internal class ADsObject : IADsUser, IADsGroup
	{
		private XmlElement _element;
		private string _server;

		internal ADsObject(XmlElement element, string server)
		{
			_element = element;
			_server = server;
		}

		private bool IsLocal
		{
			get { return DirectoryStore.IsLocal(_element); }
		}

		/// <summary>
		/// WinNT keeps the account flags in userFlags, LDAP in userAccountControl.
		/// </summary>
		private string FlagsAttribute
		{
			get { return IsLocal ? "userFlags" : "userAccountControl"; }
		}

		private int Flags
		{
			get { return DirectoryStore.FindAttribute(_element, FlagsAttribute) == null ? 0 : Convert.ToInt32(DirectoryStore.GetAttribute(_element, FlagsAttribute)); }
		}

		/// <summary>
		/// WinNT names are account names; LDAP names are relative distinguished names (CN=...).
		/// </summary>
		public string Name
		{
			get { return _element == DirectoryStore.Computer ? Environment.MachineName : IsLocal ? _element.GetAttribute("name") : DirectoryStore.GetDN(_element).Split(',')[0]; }
		}

		public string Class
		{
			get { return DirectoryStore.GetClass(_element); }
		}

		public string ADsPath
		{
			get { return DirectoryStore.GetPath(_element, _server); }
		}

		public object Get(string bstrName)
		{
			if (bstrName.Equals("ntSecurityDescriptor", StringComparison.OrdinalIgnoreCase))
			{
				return GetSecurityDescriptor();
			}
			string value = DirectoryStore.GetAttribute(_element, bstrName);
			switch (bstrName.ToLowerInvariant())
			{
				case "objectsid":
					return DirectoryStore.ParseSid(value);
				case "userflags":
				case "useraccountcontrol":
					return Convert.ToInt32(value);
				default:
					return value;
			}
		}

		/// <summary>
		/// ntSecurityDescriptor is built from the object's ace elements.
		/// </summary>
		private object GetSecurityDescriptor()
		{
			// Each ace element yields only a type, an object type and a trustee; real ADSI entries
			// also carry an access mask and flags, which these stub entries lack.
			List<AccessControlEntry> entries = new List<AccessControlEntry>();
			foreach (XmlElement ace in _element.SelectNodes("ace"))
			{
				entries.Add(new AccessControlEntry(Convert.ToInt32(ace.GetAttribute("aceType")), ace.GetAttribute("objectType"), ace.GetAttribute("trustee")));
			}
			return new SecurityDescriptor(new AccessControlList(entries));
		}

		public void Put(string bstrName, object vProp)
		{
			DirectoryStore.SetAttribute(_element, bstrName, vProp is Enum ? Convert.ToInt32(vProp).ToString() : Convert.ToString(vProp));
		}

		public void SetInfo()
		{
			DirectoryStore.Save(_element);
		}

		public bool AccountDisabled
		{
			get { return (Flags & (int)ADS_USER_FLAG.ADS_UF_ACCOUNTDISABLE) != 0; }
			set
			{
				int flags = value ? Flags | (int)ADS_USER_FLAG.ADS_UF_ACCOUNTDISABLE : Flags & ~(int)ADS_USER_FLAG.ADS_UF_ACCOUNTDISABLE;
				DirectoryStore.SetAttribute(_element, FlagsAttribute, flags.ToString());
			}
		}

		public string EmailAddress
		{
			get { return DirectoryStore.GetAttribute(_element, "mail"); }
		}

		/// <summary>
		/// LDAP users carry lockout; local accounts the lockout flag of userFlags.
		/// </summary>
		public bool IsAccountLocked
		{
			get
			{
				// Reads a lockout attribute of the element, where Active Directory derives the
				// locked state from lockoutTime instead.
				if (DirectoryStore.FindAttribute(_element, "lockout") != null)
				{
					return Convert.ToBoolean(DirectoryStore.GetAttribute(_element, "lockout"));
				}
				return (Flags & (int)ADS_USER_FLAG.ADS_UF_LOCKOUT) != 0;
			}
		}

		/// <summary>
		/// Takes effect at once, as on Windows.
		/// </summary>
		public void SetPassword(string NewPassword)
		{
			DirectoryStore.SetAttribute(_element, "password", NewPassword);
			DirectoryStore.Save(_element);
		}

		/// <summary>
		/// Gives a plain List of IADs objects, where ADSI returns an IADsMembers collection; member
		/// elements whose dn names no element are left out.
		/// </summary>
		public IEnumerable Members()
		{
			List<IADs> members = new List<IADs>();
			foreach (XmlElement member in _element.SelectNodes("member"))
			{
				XmlElement element = DirectoryStore.FindByDN(member.GetAttribute("dn"));
				if (element != null)
				{
					members.Add(new ADsObject(element, _server));
				}
			}
			return members;
		}
	}

	internal class SecurityDescriptor : IADsSecurityDescriptor
	{
		private object _discretionaryAcl;

		internal SecurityDescriptor(object discretionaryAcl)
		{
			_discretionaryAcl = discretionaryAcl;
		}

		public object DiscretionaryAcl
		{
			get { return _discretionaryAcl; }
		}
	}

	internal class AccessControlList : IADsAccessControlList
	{
		private List<AccessControlEntry> _entries;

		internal AccessControlList(List<AccessControlEntry> entries)
		{
			_entries = entries;
		}

		public IEnumerator GetEnumerator()
		{
			return _entries.GetEnumerator();
		}
	}

	internal class AccessControlEntry : IADsAccessControlEntry
	{
		private int _aceType;
		private string _objectType;
		private string _trustee;

		internal AccessControlEntry(int aceType, string objectType, string trustee)
		{
			_aceType = aceType;
			_objectType = objectType;
			_trustee = trustee;
		}

		public int AceType
		{
			get { return _aceType; }
		}

		public string ObjectType
		{
			get { return _objectType; }
		}

		public string Trustee
		{
			get { return _trustee; }
		}
	}
}
