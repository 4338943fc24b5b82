// Stand-in for the Windows directory (ADSI): the store behind the System.DirectoryServices and
// ActiveDs stand-ins in this folder. It reads and writes directory.xml in the current folder:
// <computer> holds this machine's local accounts, served as WinNT://<machine name>/<account>;
// <domain dn="DC=..."> holds one domain, served as LDAP://<any server>/<distinguished name>, with
// containers, organizational units, groups (<member dn="..."/>) and users (<ace .../> entries make
// up their ntSecurityDescriptor).
namespace System.DirectoryServices
{
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Xml;

	internal static class DirectoryStore
	{
		private static XmlDocument _document;
		private static string _loadedFile;
		private static DateTime _loadedTime;
		private static bool _modified;

		/// <summary>
		/// directory.xml of the current folder, read again when another process changed it.
		/// </summary>
		public static XmlDocument Document
		{
			get
			{
				string file = Path.GetFullPath("directory.xml");
				if (_document == null || file != _loadedFile || File.GetLastWriteTimeUtc(file) != _loadedTime)
				{
					XmlDocument document = new XmlDocument();
					document.Load(file);
					_document = document;
					_loadedFile = file;
					_loadedTime = File.GetLastWriteTimeUtc(file);
					_modified = false;
				}
				return _document;
			}
		}

		/// <summary>
		/// Sets an attribute; the change is written by the next Save.
		/// </summary>
		public static void SetAttribute(XmlElement element, string name, string value)
		{
			XmlAttribute attribute = FindAttribute(element, name);
			if (attribute == null || attribute.Value != value)
			{
				element.SetAttribute(attribute == null ? name : attribute.Name, value);
				_modified = true;
			}
		}

		/// <summary>
		/// Writes the changes made to the element's document back to its file.
		/// </summary>
		public static void Save(XmlElement element)
		{
			if (_modified && element.OwnerDocument == _document)
			{
				_document.Save(_loadedFile);
				_loadedTime = File.GetLastWriteTimeUtc(_loadedFile);
				_modified = false;
			}
		}

		/// <summary>
		/// Attribute names are compared without case, as directory attribute names are.
		/// </summary>
		public static XmlAttribute FindAttribute(XmlElement element, string name)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				if (string.Equals(attribute.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return attribute;
				}
			}
			return null;
		}

		public static string GetAttribute(XmlElement element, string name)
		{
			XmlAttribute attribute = FindAttribute(element, name);
			if (attribute == null)
			{
				// E_ADS_PROPERTY_NOT_FOUND, as ADSI reports a value the object does not have.
				throw new COMException("The directory property cannot be found in the cache.", unchecked((int)0x8000500D));
			}
			return attribute.Value;
		}

		public static XmlElement Computer
		{
			get { return (XmlElement)Document.DocumentElement.SelectSingleNode("computer"); }
		}

		public static XmlElement Domain
		{
			get { return (XmlElement)Document.DocumentElement.SelectSingleNode("domain"); }
		}

		/// <summary>
		/// The domain's DNS name, e.g. example.local for DC=example,DC=local.
		/// </summary>
		public static string DomainServer
		{
			get { return GetDN(Domain).Replace("DC=", "").Replace(",", "."); }
		}

		public static bool IsLocal(XmlElement element)
		{
			return element.ParentNode == Computer || element == Computer;
		}

		/// <summary>
		/// Directory objects among the children: every element but members and access entries.
		/// </summary>
		public static List<XmlElement> GetChildren(XmlElement element)
		{
			List<XmlElement> children = new List<XmlElement>();
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement && node.Name != "member" && node.Name != "ace")
				{
					children.Add((XmlElement)node);
				}
			}
			return children;
		}

		public static List<XmlElement> GetDescendants(XmlElement element)
		{
			List<XmlElement> descendants = new List<XmlElement>();
			foreach (XmlElement child in GetChildren(element))
			{
				descendants.Add(child);
				descendants.AddRange(GetDescendants(child));
			}
			return descendants;
		}

		/// <summary>
		/// Distinguished name: organizational units are OU=, other objects CN=, under the domain's
		/// DC= name.
		/// </summary>
		public static string GetDN(XmlElement element)
		{
			if (element.Name == "domain")
			{
				return element.GetAttribute("dn");
			}
			string prefix = element.Name == "organizationalUnit" ? "OU=" : "CN=";
			return prefix + element.GetAttribute("name") + "," + GetDN((XmlElement)element.ParentNode);
		}

		public static XmlElement FindByDN(string dn)
		{
			XmlElement domain = Domain;
			if (domain == null)
			{
				return null;
			}
			dn = NormalizeDN(dn);
			if (NormalizeDN(GetDN(domain)) == dn)
			{
				return domain;
			}
			foreach (XmlElement element in GetDescendants(domain))
			{
				if (NormalizeDN(GetDN(element)) == dn)
				{
					return element;
				}
			}
			return null;
		}

		private static string NormalizeDN(string dn)
		{
			return dn.Replace(", ", ",").ToLowerInvariant();
		}

		/// <summary>
		/// The element a WinNT:// or LDAP:// path names, or null.
		/// </summary>
		public static XmlElement Resolve(string path)
		{
			if (path.StartsWith("WinNT://", StringComparison.OrdinalIgnoreCase))
			{
				string[] parts = path.Substring(8).Split('/');
				if (!string.Equals(parts[0], Environment.MachineName, StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}
				if (parts.Length == 1)
				{
					return Computer;
				}
				foreach (XmlElement user in GetChildren(Computer))
				{
					if (string.Equals(user.GetAttribute("name"), parts[1], StringComparison.OrdinalIgnoreCase))
					{
						return user;
					}
				}
				return null;
			}
			if (path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
			{
				return FindByDN(GetLDAPName(path));
			}
			return null;
		}

		/// <summary>
		/// The part of an LDAP path after the server, e.g. RootDSE or a distinguished name.
		/// </summary>
		public static string GetLDAPName(string path)
		{
			string rest = path.Substring(7);
			int slash = rest.IndexOf('/');
			return slash < 0 ? rest : rest.Substring(slash + 1);
		}

		/// <summary>
		/// The path of an element, with the server of the path it was reached from.
		/// </summary>
		public static string GetPath(XmlElement element, string server)
		{
			if (element == Computer)
			{
				return "WinNT://" + Environment.MachineName;
			}
			if (IsLocal(element))
			{
				return "WinNT://" + Environment.MachineName + "/" + element.GetAttribute("name");
			}
			return "LDAP://" + (server == "" ? "" : server + "/") + GetDN(element);
		}

		/// <summary>
		/// The server part of an LDAP path, or "" when it names none.
		/// </summary>
		public static string GetServer(string path)
		{
			if (!path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
			{
				return "";
			}
			string rest = path.Substring(7);
			int slash = rest.IndexOf('/');
			return slash < 0 ? "" : rest.Substring(0, slash);
		}

		/// <summary>
		/// WinNT class names are capitalized, LDAP ones are the element names.
		/// </summary>
		public static string GetClass(XmlElement element)
		{
			if (element == Computer)
			{
				return "Computer";
			}
			if (IsLocal(element))
			{
				return element.Name == "group" ? "Group" : "User";
			}
			return element.Name == "domain" ? "domainDNS" : element.Name;
		}

		/// <summary>
		/// Binary form of a SID written as S-1-5-21-..., as objectSid holds it.
		/// </summary>
		public static byte[] ParseSid(string sid)
		{
			string[] parts = sid.Split('-');
			byte[] bytes = new byte[8 + 4 * (parts.Length - 3)];
			bytes[0] = byte.Parse(parts[1]);
			bytes[1] = (byte)(parts.Length - 3);
			long authority = long.Parse(parts[2]);
			for (int i = 0; i < 6; i++)
			{
				bytes[7 - i] = (byte)(authority >> (8 * i));
			}
			for (int i = 3; i < parts.Length; i++)
			{
				BitConverter.GetBytes(uint.Parse(parts[i])).CopyTo(bytes, 8 + 4 * (i - 3));
			}
			return bytes;
		}
	}
}
