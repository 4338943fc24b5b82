namespace DRATEVEL
{
	using System.Xml;

	/// <summary>
	/// The XML settings file, read node by node, e.g. conf["settings"]["main"]["tcp"]["port"].
	/// </summary>
	public class SNConfiguration : XmlDocument
	{
		#region Private Fields
		private string _fileName;
		#endregion Private Fields

		#region Public Properties
		public string FileName
		{
			get { return _fileName; }
			private set { _fileName = value; }
		}
		#endregion Public Properties

		#region C'tor
		public SNConfiguration(string fileName)
		{
			FileName = fileName;
			XmlResolver = null;
			Load(fileName);
		}
		#endregion C'tor

		#region Public Methods
		/// <summary>
		/// Writes the settings back to the file they were loaded from.
		/// </summary>
		public void Save()
		{
			Save(FileName);
		}
		#endregion Public Methods
	}
}
