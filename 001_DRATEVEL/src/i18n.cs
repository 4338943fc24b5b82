namespace DRATEVEL
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using System.Xml;

	/// <summary>
	/// Translations of texts loaded from language files.
	/// </summary>
	public static class i18n
	{
		#region Private Fields
		/// <summary>
		/// Null means no language is selected. CurrentLanguage then reports English without any
		/// translations being loaded.
		/// </summary>
		private static CultureInfo _currentCulture;						// Currently selected language
		private static Hashtable _languages;								// Available languages
		private static Hashtable _files = new Hashtable();				// Loaded translations per language
		private static string _languagesFolder = "Languages";			// Folder with language files
		#endregion Private Fields

		#region Public Properties
		public static CultureInfo CurrentLanguage
		{
			get
			{
				if (_currentCulture != null)
				{
					return _currentCulture;
				}
				// A new English culture is created on each read while no language is selected.
				return new CultureInfo("en");
			}
			set
			{
				// Only the two-letter name is used, so "en-US" and "en-GB" both select the "en"
				// entry.
				SetLanguage(value.TwoLetterISOLanguageName);
			}
		}

		public static Hashtable Languages
		{
			get
			{
				return GetLanguages();
			}
		}
		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Sets the language of the installed UI culture, or English if it is not available.
		/// </summary>
		public static void SetLanguage(SNAPI Dratevel)
		{
			// The parameter is not used. Any failure, including an unsupported language or a
			// broken file, falls back to English, and that fallback can throw too.
			try
			{
				SetLanguage(CultureInfo.InstalledUICulture.TwoLetterISOLanguageName);
			}
			catch
			{
				SetLanguage("en");
			}
		}

		/// <summary>
		/// Sets the current language and loads its translations.
		/// </summary>
		/// <param name="language">Two letter ISO language name</param>
		public static void SetLanguage(string language)
		{
			// Cleared first, so after an unsupported language throws, no language stays selected.
			_currentCulture = null;
			foreach (CultureInfo _culture in Languages.Values)
			{
				if (_culture.TwoLetterISOLanguageName == language)
				{
					_currentCulture = _culture;
					break;
				}
			}

			if (_currentCulture == null)
			{
				throw new SNException(SNException.Modules.i18n, SNException.ErrorCodes.LanguageIsNotSupported);
			}

			// Each language is loaded once and then cached in _files for the life of the process.
			if (!_files.ContainsKey(_currentCulture.TwoLetterISOLanguageName))
			{
				Load(_currentCulture);
			}
		}

		/// <summary>
		/// Loads the translations of the given language from its file.
		/// </summary>
		/// <param name="language">Language to load</param>
		public static void Load(CultureInfo language)
		{
			if (_files.ContainsKey(language.TwoLetterISOLanguageName))
			{
				return;
			}

			XmlDocument _doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			_doc.XmlResolver = null;
			// The path is relative, so it resolves against the current working directory.
			_doc.Load(_languagesFolder + "\\" + language.TwoLetterISOLanguageName + ".xml");

			Hashtable _translations = new Hashtable();

			XmlNode _node = _doc.DocumentElement;
			if (_node.Name != "language")
			{
				SNException _exception = new SNException(SNException.Modules.i18n, SNException.ErrorCodes.InvalidXMLFormat);
				_exception.Data["Expected_node"] = "language";
				_exception.Data["Found_node"] = _node.Name;
				throw _exception;
			}

			_node = _node["translations"];
			if (_node == null)
			{
				SNException _exception = new SNException(SNException.Modules.i18n, SNException.ErrorCodes.InvalidXMLFormat);
				_exception.Data["message"] = "The node 'translation' has not been found";
				throw _exception;
			}

			for (_node = _node.FirstChild; _node != null; _node = _node.NextSibling)
			{
				XmlNode _name = _node["name"];
				XmlNode _value = _node["value"];

				if (_name == null)
				{
					SNException _exception = new SNException(SNException.Modules.i18n, SNException.ErrorCodes.InvalidXMLFormat);
					_exception.Data["message"] = "The node 'name' has not been found";
					throw _exception;
				}

				if (_value == null)
				{
					SNException _exception = new SNException(SNException.Modules.i18n, SNException.ErrorCodes.InvalidXMLFormat);
					_exception.Data["message"] = "The node 'value' has not been found";
					throw _exception;
				}

				// A duplicate name anywhere in the file aborts the load with InvalidXMLFormat.
				if (_translations.ContainsKey(_name.FirstChild.Value))
				{
					SNException _exception = new SNException(SNException.Modules.i18n, SNException.ErrorCodes.InvalidXMLFormat);
					_exception.Data["message"] = "The key '" + _name.FirstChild.Value + "' is already there.";
					throw _exception;
				}

				_translations[_name.FirstChild.Value] = _value.FirstChild.Value;
			}

			// Registered only once the whole file has been read, so a file that fails to parse is
			// read again by the next load.
			_files[language.TwoLetterISOLanguageName] = _translations;
		}

		/// <summary>
		/// Returns the language with the given name and loads its translations.
		/// </summary>
		/// <param name="language">Two letter ISO language name</param>
		/// <returns>Language or null if it is not available</returns>
		public static CultureInfo GetLanguage(string language)
		{
			if (language == null)
			{
				return null;
			}

			if (Languages.ContainsKey(language))
			{
				CultureInfo _culture = Languages[language] as CultureInfo;
				if (!_files.ContainsKey(_culture.TwoLetterISOLanguageName))
				{
					Load(_culture);
				}
				return _culture;
			}
			return null;
		}

		/// <summary>
		/// Translates the text to the given language.
		/// </summary>
		/// <param name="text">Text to translate</param>
		/// <param name="language">Target language</param>
		/// <returns>Translated text, or the text itself if there is no translation</returns>
		public static string GetText(string text, CultureInfo language)
		{
			// A null language means no translation, and the text is returned unchanged.
			if (language == null)
			{
				return text;
			}

			Hashtable _translations = null;
			if (_files.ContainsKey(language.TwoLetterISOLanguageName))
			{
				_translations = _files[language.TwoLetterISOLanguageName] as Hashtable;
			}

			if (_translations == null)
			{
				return text;
			}

			if (_translations.ContainsKey(text))
			{
				return _translations[text].ToString();
			}
			return text;
		}

		/// <summary>
		/// Translates the text to the current language.
		/// </summary>
		/// <param name="text">Text to translate</param>
		/// <returns>Translated text</returns>
		public static string GetText(string text)
		{
			return GetText(text, _currentCulture);
		}
		#endregion Public Methods

		#region Private Methods
		private static Hashtable GetLanguages()
		{
			if (_languages != null)
			{
				return _languages;
			}

			_languages = new Hashtable();
			// The languages list is built once. Files added to the folder later are not noticed.
			string[] _fileNames = Directory.GetFiles(_languagesFolder, "*.xml");
			CultureInfo _culture;

			foreach (string _fileName in _fileNames)
			{
				_culture = null;
				try
				{
					// The culture name is the file name without folder and extension, for example
					// "Languages/de.xml" gives "de". Names that are not cultures are skipped.
					_culture = new CultureInfo(Path.GetFileNameWithoutExtension(_fileName));
				}
				catch
				{
					continue;
				}
				// Entries are keyed by two-letter name, so "de-AT.xml" and "de.xml" share one key
				// and the later file wins.
				_languages[_culture.TwoLetterISOLanguageName] = _culture;
			}
			return _languages;
		}
		#endregion Private Methods
	}
}
