/*
 * Sends a password-change alert by email. LoadSettings reads the SMTP host and optional
 * credentials from a settings XML node, and must run before Alert, which uses them. CanAlertUser
 * accepts a card only when its owner's directory email is non-empty. Alert fills a MailTemplate
 * from "mail.txt" for the card and mails its From, Subject and Body to that owner. Any exception
 * while building or sending the message goes to Exceptions.HandleException instead of reaching the
 * caller.
 */
using System;
using System.Xml;
using System.Net;
using System.Net.Mail;

using DRATEVEL;

namespace JaldeRix
{
	public class AlertByMail : AlertUser
	{
		public string _host;
		/// <summary>
		/// True only when the settings contain an authorize element, in which case _username and
		/// _password are set from its children.
		/// </summary>
		public bool _authorize;
		public string _username;
		public string _password;

		public AlertByMail(SNAPI Dratevel) 
			: base(Dratevel)
		{
		}

		/// <summary>
		/// Creates the mail template for the given card
		/// </summary>
		/// <param name="card">Active card</param>
		protected MailTemplate GetMailTemplate(ActiveCard card)
		{
			return new MailTemplate(this.Dratevel, "mail.txt", card, this);
		}

		/// <summary>
		/// Alerts the user that has an active MTP card about the imminent password change
		/// </summary>
		/// <param name="card">Active card</param>
		public override void Alert(ActiveCard card)
		{
			try
			{
				MailTemplate template = GetMailTemplate(card);
				ADUser aduser = GetADUser(card);

				using (SmtpClient sc = new SmtpClient(this._host))
				{
					// Without an authorize element the client sends the message with no
					// credentials set.
					if (this._authorize)
					{
						sc.Credentials = new NetworkCredential(this._username, this._password);
					}

					MailAddress from = new MailAddress(template.From);
					MailAddress to = new MailAddress(aduser.EMail, "xxx");

					using (MailMessage msg = new MailMessage(from, to))
					{
						msg.Subject = template.Subject;
						msg.Body = template.Body;

						sc.Send(msg);
					}
				}
			} 
			catch (Exception e)
			{
				Exceptions.HandleException(e);
			}
		}

		public override bool CanAlertUser(ActiveCard card)
		{
			ADUser aduser = ADUser.GetUser(Dratevel, card.CurrentCard.IdUser);
			return aduser.EMail != "";
		}

		public override void LoadSettings(XmlNode settings)
		{
			// The host element is required: a missing one makes GetXmlSubnode return null and the
			// FirstChild access throw.
			XmlNode host = Configuration.GetXmlSubnode(settings, "host");
			this._host = host.FirstChild.Value;

			// Reset first, so loading settings without an authorize element clears a true value
			// left by an earlier load.
			this._authorize = false;
			XmlNode node_authorize = Configuration.GetXmlSubnode(settings, "authorize");
			if (node_authorize != null)
			{
				this._authorize = true;

				XmlNode username = Configuration.GetXmlSubnode(node_authorize, "username");
				this._username = username.FirstChild.Value;
				XmlNode password = Configuration.GetXmlSubnode(node_authorize, "password");
				this._password = password.FirstChild.Value;
			}
		}
	}
}
