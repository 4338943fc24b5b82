// Stand-in for System.DirectoryServices (ADSI), whose WinNT provider and NativeObject Mono does
// not implement: the members the library and programs call, over directory.xml (DirectoryStore).
namespace System.DirectoryServices
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Security.Cryptography;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;
	using ActiveDs;

	public class DirectoryEntry : IDisposable
	{
		private string _path;
		private DirectoryEntries _children;

		public DirectoryEntry(string path)
		{
			_path = path;
		}

		public string Path
		{
			get { return _path; }
		}

		private bool IsRootDSE
		{
			get { return _path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) && DirectoryStore.GetLDAPName(_path).Equals("RootDSE", StringComparison.OrdinalIgnoreCase); }
		}

		internal XmlElement Element
		{
			get
			{
				XmlElement element = DirectoryStore.Resolve(_path);
				if (element == null)
				{
					// ERROR_DS_NO_SUCH_OBJECT, as ADSI reports a path that names nothing.
					throw new Runtime.InteropServices.COMException("There is no such object on the server.", unchecked((int)0x80072030));
				}
				return element;
			}
		}

		public object NativeObject
		{
			get { return new ADsObject(Element, DirectoryStore.GetServer(_path)); }
		}

		/// <summary>
		/// The object's GUID: a hash of its distinguished name or WinNT path.
		/// </summary>
		public string NativeGuid
		{
			// Computed on each read from the lowercased name, so it changes when the object is
			// renamed or moved, unlike the stored objectGUID a real directory returns.
			get
			{
				XmlElement element = Element;
				string name = DirectoryStore.IsLocal(element) ? DirectoryStore.GetPath(element, "") : DirectoryStore.GetDN(element);
				using (MD5 md5 = MD5.Create())
				{
					return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant()))).ToString("N");
				}
			}
		}

		public string SchemaClassName
		{
			get { return DirectoryStore.GetClass(Element); }
		}

		public DirectoryEntries Children
		{
			get
			{
				if (_children == null)
				{
					_children = new DirectoryEntries(this);
				}
				return _children;
			}
		}

		public PropertyCollection Properties
		{
			get
			{
				if (IsRootDSE)
				{
					// This RootDSE offers only defaultNamingContext; a real one has many more
					// attributes.
					PropertyCollection rootDSE = new PropertyCollection(null);
					rootDSE.Values["defaultNamingContext"] = DirectoryStore.GetDN(DirectoryStore.Domain);
					return rootDSE;
				}
				PropertyCollection properties = new PropertyCollection(Element);
				if (Element == DirectoryStore.Computer)
				{
					properties.Values["Name"] = Environment.MachineName;
				}
				return properties;
			}
		}

		/// <summary>
		/// Writes the changes made through NativeObject to directory.xml.
		/// </summary>
		public void CommitChanges()
		{
			// Writes every pending change in directory.xml, not only this entry's, and writes
			// nothing when no change is pending.
			DirectoryStore.Save(Element);
		}

		/// <summary>
		/// Empty in this stub; the real method releases the underlying ADSI object.
		/// </summary>
		public void Close()
		{
		}

		public void Dispose()
		{
		}

		public static bool Exists(string path)
		{
			DirectoryEntry entry = new DirectoryEntry(path);
			if (entry.IsRootDSE)
			{
				return DirectoryStore.Domain != null;
			}
			return DirectoryStore.Resolve(path) != null;
		}
	}

	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry _parent;
		private List<string> _schemaFilter = new List<string>();

		internal DirectoryEntries(DirectoryEntry parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Class names of the children to list; empty lists them all.
		/// </summary>
		public List<string> SchemaFilter
		{
			get { return _schemaFilter; }
		}

		public IEnumerator GetEnumerator()
		{
			List<DirectoryEntry> entries = new List<DirectoryEntry>();
			string server = DirectoryStore.GetServer(_parent.Path);
			foreach (XmlElement child in DirectoryStore.GetChildren(_parent.Element))
			{
				string schemaClass = DirectoryStore.GetClass(child);
				if (_schemaFilter.Count == 0 || _schemaFilter.Exists(f => string.Equals(f, schemaClass, StringComparison.OrdinalIgnoreCase)))
				{
					entries.Add(new DirectoryEntry(DirectoryStore.GetPath(child, server)));
				}
			}
			return entries.GetEnumerator();
		}
	}

	public class PropertyCollection
	{
		private XmlElement _element;
		private Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal PropertyCollection(XmlElement element)
		{
			_element = element;
		}

		/// <summary>
		/// Values that the entry has besides its element's attributes.
		/// </summary>
		internal Dictionary<string, object> Values
		{
			get { return _values; }
		}

		public bool Contains(string propertyName)
		{
			return _values.ContainsKey(propertyName) || (_element != null && DirectoryStore.FindAttribute(_element, propertyName) != null);
		}

		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				if (_values.ContainsKey(propertyName))
				{
					return new PropertyValueCollection(_values[propertyName]);
				}
				XmlAttribute attribute = _element == null ? null : DirectoryStore.FindAttribute(_element, propertyName);
				// Attribute values come back as strings here, whatever their type in the
				// directory.
				return attribute == null ? new PropertyValueCollection() : new PropertyValueCollection(attribute.Value);
			}
		}
	}

	public class PropertyValueCollection
	{
		private object[] _values;

		internal PropertyValueCollection(params object[] values)
		{
			_values = values;
		}

		public object this[int index]
		{
			get { return _values[index]; }
		}
	}

	/// <summary>
	/// Searches the domain with a filter of one (attribute=value); * in the value matches any
	/// text and \XX stands for the byte XX, as in LDAP filters.
	/// </summary>
	public class DirectorySearcher : IDisposable
	{
		private string _filter;
		private StringCollection _propertiesToLoad = new StringCollection();

		public string Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}

		public StringCollection PropertiesToLoad
		{
			get { return _propertiesToLoad; }
		}

		public SearchResult FindOne()
		{
			XmlElement domain = DirectoryStore.Domain;
			Match filter = Regex.Match(Filter, @"^\(([A-Za-z]+)=(.*)\)$");
			// Only a single (attribute=value) filter is understood here; compound filters such as
			// (&(a=b)(c=d)) return null where the real searcher evaluates them, and
			// PropertiesToLoad is never read.
			if (domain == null || !filter.Success)
			{
				return null;
			}
			string attributeName = filter.Groups[1].Value;
			string value = filter.Groups[2].Value;
			foreach (XmlElement element in DirectoryStore.GetDescendants(domain))
			{
				XmlAttribute attribute = DirectoryStore.FindAttribute(element, attributeName);
				if (attribute != null && Matches(attributeName, attribute.Value, value))
				{
					return new SearchResult(DirectoryStore.GetPath(element, DirectoryStore.DomainServer));
				}
			}
			return null;
		}

		private static bool Matches(string attributeName, string attributeValue, string filterValue)
		{
			if (attributeName.Equals("objectSid", StringComparison.OrdinalIgnoreCase))
			{
				return Convert.ToBase64String(DirectoryStore.ParseSid(attributeValue)) == Convert.ToBase64String(Unescape(filterValue));
			}
			List<string> parts = new List<string>();
			foreach (string part in filterValue.Split('*'))
			{
				parts.Add(Regex.Escape(Encoding.UTF8.GetString(Unescape(part))));
			}
			return Regex.IsMatch(attributeValue, "^" + string.Join(".*", parts) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		private static byte[] Unescape(string value)
		{
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '\\' && i + 2 < value.Length)
				{
					bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(value[i].ToString()));
				}
			}
			return bytes.ToArray();
		}

		public void Dispose()
		{
		}
	}

	public class SearchResult
	{
		private string _path;

		internal SearchResult(string path)
		{
			_path = path;
		}

		public string Path
		{
			get { return _path; }
		}
	}
}
