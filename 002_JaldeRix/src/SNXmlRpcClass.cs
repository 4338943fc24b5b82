using System;
using System.Collections;
using System.Diagnostics;
using System.Net.Sockets;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// This is a base class for all other classes
	/// with XmlRpc methods. This class provides
	/// functions to create Hashtables (map in Perl) with standardized result and optionally
	/// ErrorMessage.
	/// </summary>
	internal class SNXmlRpcClass : DratevelObject
	{
		protected enum Result
		{
			OK = 0,
			Error
		}

		protected enum SecureCodePosition
		{
			Prefix = 0,
			Postfix
		}

		private string _username;
		/// <summary>
		/// Each ParseUsername call overwrites this shared field, so it is only meaningful within
		/// one call that holds the lock.
		/// </summary>
		protected string Username
		{
			get { return this._username; }
			private set { this._username = value; }
		}

		private string _domain;
		protected string Domain
		{
			get { return this._domain; }
			private set { this._domain = value; }
		}

		public SNXmlRpcClass(SNAPI dratevel)
			: base(dratevel)
		{ }

		/// <summary>
		/// Create Hashtable with Result and ErrorMessage.
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <param name="errorMessage">Error message</param>
		/// <param name="result">Hashtable to store results in</param>
		/// <remarks>The hashtable is cleared on error. Please name your return variable you want 
		/// to pass as the Hashtable parameter 'result'.</remarks>
		protected void AddErrorToHashtable(int errorCode, string errorMessage, Hashtable result)
		{
			DRATEVEL.Debug.Write("ERROR: Result: " + errorCode + "; message: " + errorMessage);
			// Clearing drops data already written, so an error table holds only Result and
			// ErrorMessage.
			result.Clear();
			result["Result"] = errorCode;

			result["ErrorMessage"] = errorMessage;
		}


		protected void AddSecurityGroupToHashtable(SecurityGroup secGrp, Hashtable result)
		{
			// A null group leaves the table unchanged.
			if (secGrp != null)
			{
				result["Type"] = (int)secGrp.CardType;

				result["UseSecureCode"] = secGrp.UseSecureCode;
				// AtEnd maps to Postfix (1); every other position maps to Prefix (0).
				result["SecureCodePosition"] = (int)(secGrp.SecureCodePosition == SecurityGroup.TypeOfSecureCodePosition.AtEnd ? SecureCodePosition.Postfix : SecureCodePosition.Prefix);

				result["ShowCardContent"] = secGrp.CardOnScreenDuringActivation;
				// These two values are the same for every group.
				result["MinimumPasswordLength"] = 4;
				result["StartingPointIsFirstCharacterOfPassword"] =true;
			}
		}

		protected void AddCardToHashtable(Card card, Hashtable result)
		{
			if (card != null)
			{
				result["ID" ] = card.ID;
				result["Content" ] = card.PasswordMatrix.Content;
				result["SecureCode"] = card.SecureCode;
			}
		}

		protected string ParseUsername(string username)
		{
			// Splits at the first backslash: "dom\name" gives domain dom and user name. Without a
			// backslash the domain is ".".
			int pos = username.IndexOf('\\');
			if (pos < 0)
			{
				this.Username = username;
				this.Domain = ".";
			}
			else
			{
				this.Domain = username.Substring(0, pos);
				this.Username = username.Substring(pos + 1);
			}

			return this.Username;
		}

		protected void HandleException(Exception e, string language, Hashtable result)
		{
			Exceptions.HandleException(e);
			string message = e.Message;
			if (e is SNException)
			{
				// SNException messages are translated into the requested language and keep their
				// own code. Other exceptions keep the raw message and get code Error (1).
				message = i18n.GetText(message, i18n.GetLanguage(language));
				this.AddErrorToHashtable((int)(e as SNException).ErrorCode, message, result);
			}
			else
			{
				this.AddErrorToHashtable((int)Result.Error, message, result);
			}
		}

	}
}
