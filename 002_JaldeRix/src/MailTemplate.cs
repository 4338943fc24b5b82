using System;
using System.Text.RegularExpressions;
using System.IO;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Mail template used by AlertByMail
	/// </summary>
	public class MailTemplate : DratevelObject
	{
		private string _filename;
		private string _from;
		private string _subject;
		private string _body;

		private ActiveCard _card;
		private AlertByMail _alert;

		/// <summary>
		/// Name of the file
		/// </summary>
		public string FileName
		{
			get { return _filename; }
			set { _filename = value; }
		}

		/// <summary>
		/// Sender email
		/// </summary>
		public string From
		{
			get { return _from; }
			set { _from = value; }
		}

		/// <summary>
		/// Subject of the letter
		/// </summary>
		public string Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		/// <summary>
		/// Body of the letter
		/// </summary>
		public string Body
		{
			get { return _body; }
			set { _body = value; }
		}

		/// <summary>
		/// Mail template constructor
		/// </summary>
		/// <param name="Dratevel">Reference to the Dratevel object</param>
		/// <param name="FileName">Name of the file where the template's store</param>
		/// <param name="card">Active card</param>
		/// <param name="alert">Alert by mail object</param>
		public MailTemplate(SNAPI Dratevel, string FileName, ActiveCard card, AlertByMail alert)
			: base(Dratevel)
		{
			_filename = FileName;
			_alert = alert;
			_card = card;
			// Load runs last because PrepareString reads _card and _alert.
			Load(FileName);
		}

		/// <summary>
		/// Prepares text from %tags%
		/// </summary>
		/// <param name="text">Text to be prepared</param>
		/// <returns>The text</returns>
		private string PrepareString(string text)
		{
			// The user is looked up again for every prepared line.
			ADUser aduser = ADUser.GetUser(this.Dratevel, this._card.CurrentCard.IdUser);
			// Only %days% and %name% are replaced. Other tags stay as written, and a tag cannot
			// span lines.
			text = text.Replace("%days%", this._alert.GetDaysToGo(this._card as ActiveMTPCard).ToString());
			text = text.Replace("%name%", aduser.Name);
			return text;
		}

		/// <summary>
		/// Loads template from a file
		/// </summary>
		/// <param name="FileName">File name to load the template from</param>
		private void Load(string FileName)
		{
			// Read the file
			Regex mRegex = new Regex("\r\n");
			string content;
			using (StreamReader sr = new StreamReader(FileName))
			{
				content = sr.ReadToEnd();
			}
			// Lines are split on CRLF only.
			string[] lines = mRegex.Split(content);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (i == 0)
				{
					string from = "From=";
					if (line.StartsWith(from, StringComparison.Ordinal))
					{
						// The From line is not passed through PrepareString, so tags are not
						// replaced in it.
						_from = line.Substring(from.Length, line.Length - from.Length);
					}
					else
					{
						// The message quotes at most as many characters as the expected prefix
						// has.
						throw new Exception("Invalid e-mail template file format. Expected '" + from + "' at the 1st line but " + line.Substring(0, Math.Min(from.Length, line.Length)) + " has been found.");
					}
				}
				else if (i == 1)
				{
					string subject = "Subject=";
					if (line.StartsWith(subject, StringComparison.Ordinal))
					{
						_subject = line.Substring(subject.Length, line.Length - subject.Length);
						_subject = PrepareString(_subject);
					}
					else
					{
						throw new Exception("Invalid e-mail template file format. Expected '" + subject + "' at the 2nd line but " + line.Substring(0, Math.Min(subject.Length, line.Length)) + " has been found.");
					}
				}
				else
				{
					// Each body line gets CRLF back. A file ending in CRLF yields a final empty
					// line, so the body ends with two CRLFs.
					this._body += PrepareString(line) + "\r\n";
				}
			}
		}
	}
}
