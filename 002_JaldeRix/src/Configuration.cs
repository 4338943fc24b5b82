using System;
using System.Collections;
using System.Xml;

using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Service configuration
	/// </summary>
	internal class Configuration : DratevelObject
	{
		private string _fileName;

		/// <summary>
		/// A list of alert users objects.
		/// </summary>
		private ArrayList _alertUsers;
		public ArrayList AlertUsers
		{
			get { return _alertUsers; }
			set { _alertUsers = value; }
		}

		/// <summary>
		/// Gets a subnode of an XML node
		/// </summary>
		/// <param name="node">XML Node to search the subnode for</param>
		/// <param name="name">Subnode's XML Node name to search for</param>
		/// <returns>An XML node named 'name' if belongs to 'node'</returns>
		public static XmlNode GetXmlSubnode(XmlNode node, string name)
		{
			// Searches direct children only and returns the first match, or null. Callers that
			// dereference the result require the element.
			for (XmlNode i = node.FirstChild; i != null; i = i.NextSibling)
			{
				if (i.Name == name)
				{
					return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Configuration's File name
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="Dratevel">Reference to Dratevel object</param>
		/// <param name="FileName">Configuration file name</param>
		public Configuration(SNAPI Dratevel, string FileName)
			: base(Dratevel)
		{
			this._alertUsers = new ArrayList();

			this.FileName = FileName;
			this.Load(FileName);
		}

		/// <summary>
		/// Loads XML config file
		/// </summary>
		/// <param name="FileName">XML Configuration file</param>
		protected void Load(string FileName)
		{
			XmlDocument mXML = new XmlDocument();
			mXML.Load(FileName);
			// The settings root and its alert_user element are required; a missing one throws.
			XmlNode settings = GetXmlSubnode(mXML, "settings");

			XmlNode AlertUser = GetXmlSubnode(settings, "alert_user");
			LoadAlertUsers(AlertUser);
		}

		private void LoadAlertUsers(XmlNode AlertUser)
		{
			// Alert objects are listed in the order they appear in the file.
			for (XmlNode i = AlertUser.FirstChild; i != null; i = i.NextSibling)
			{
				if (i.NodeType != XmlNodeType.Element)
				{
					// Comments and other non-element nodes hold no alert user
					continue;
				}

				string name = i.Name;

				XmlNode isActive = GetXmlSubnode(i, "active");
				// Every entry needs an active element. Only the exact text "false" disables it;
				// "False" or "0" leave it active.
				if (isActive.FirstChild.Value == "false")
				{
					// Alert object is not active
					continue;
				}

				// The object joins the list before its settings load, so a throwing LoadSettings
				// leaves it listed as the exception leaves the constructor.
				AlertUser alertObject = null;

				// Produce an alert user object based on its name
				switch (name)
				{
					case "console":
						alertObject = new AlertOnConsole(this.Dratevel);
						break;
						
					case "mail":
						alertObject = new AlertByMail(this.Dratevel);
						break;

					default:
						// An unknown element name aborts loading of the whole configuration.
						throw new Exception("");
				}
				// Add that alert object to the list
				this._alertUsers.Add(alertObject);

				// Load unique alert user's settings
				alertObject.LoadSettings(GetXmlSubnode(i, "settings"));
			}
		}
	}
}
