/*
 * Answers logon-screen requests through the XML-RPC base class. GetChallenge looks up a directory
 * user and builds a hashtable for the client: the challenge coordinates, optional card content, a
 * message, and whether card activation is disabled, optional or mandatory. CheckPassword checks
 * the typed password against the domain through LogonUserA. Both methods lock on the shared
 * Dratevel object and call ParseUsername to fill Username and Domain. Any exception is passed to
 * HandleException, which writes into the same result table that is returned.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace JaldeRix
{
    class GinaLogin : SNXmlRpcClass
    {
        /// <summary>
        /// Values are cast to int and sent as "CardActivation", so the client receives Disabled=0,
        /// Optional=1 and Mandatory=2; reordering the members changes what is sent.
        /// </summary>
        private enum Activation
        {
            Disabled,
            Optional,
            Mandatory
        }

		/// <summary>
		/// Logon type and provider constants passed to both LogonUserA calls in CheckPassword.
		/// </summary>
		public const int LOGON32_LOGON_NETWORK = 3;
		public const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll")]
        public static extern bool LogonUserA(string lpszUserName,
            string lpszDomain,
            string lpszPassword, 
            int dwLogonType, 
            int dwLogonProvider, 
            ref IntPtr phToken);

		[ DllImport("kernel32.dll", CharSet = CharSet.Auto )]
		public static extern bool CloseHandle( IntPtr handle ); 

		[ DllImport("kernel32.dll", CharSet = CharSet.Auto )]
		public static extern int GetLastError();

		public GinaLogin(DRATEVEL.SNAPI Dratevel) : base(Dratevel)
		{
		}

		/// <summary>
		/// Fills the "Card", "Challenge", "Messages" and "CardActivation" entries of result for a
		/// user with an active card, then saves the card through ActiveCardsManager.
		/// </summary>
		private void UserHasCard(DRATEVEL.ADUser user, ref Hashtable result)
		{
			DRATEVEL.ActiveCardWithGina activeCard = user.ActiveCard as DRATEVEL.ActiveCardWithGina;


			//Change password in domain and place of password replacing
			int X = 0;
			int Y = 0;
			activeCard.ChangePassword( this.Dratevel, user, ref X, ref Y );


			//Card software must know, if and how to display card on screen
			Hashtable card = new Hashtable();
			result["Card"] = card;
			card["ID"] = activeCard.CurrentCard.ID; //for user statistics
			// Matrix content and secure code are added only when the user's security group has
			// CardOnScreen set; otherwise "Card" holds just the ID.
			if ((user.AssignedSecurityGroup as DRATEVEL.SecurityGroupWithGina).CardOnScreen)
			{
				card["Content"] = activeCard.CurrentCard.PasswordMatrix.Content;
                card["SecureCode"] = activeCard.CurrentCard.SecureCode;
			}
				


			//Needed only for software with card
			Hashtable challenge = new Hashtable();
			result["Challenge"] = challenge;
			challenge["X"] = X;
			challenge["Y"] = Y;
            DRATEVEL.Debug.Write("ChallengeX: " + X);
            DRATEVEL.Debug.Write("ChallengeY: " + Y);


			int? loginsRemaining = activeCard.LoginsRemaining(); //null => forever
			TimeSpan? expirationIn = activeCard.TimeRemaining(); //null => forever
			// Both limits are inclusive, and null means no limit, so it never warns. Days drops
			// the part-day, so 10 days 23 hours counts as 10 and triggers the warning.
			bool fewLoginsRemaining = (loginsRemaining.HasValue) && (loginsRemaining.Value <= 10);
			bool expiresSoon = (expirationIn.HasValue) && (expirationIn.Value.Days <= 10);

            // Starts as Disabled; each warning branch below raises it to Optional.
            result["CardActivation"] = (int)Activation.Disabled;

            Hashtable messages = new Hashtable();
            result["Messages"] = messages;

			//Create "expire in" textmessage
			if ((fewLoginsRemaining) && (expiresSoon))
			{
				messages["AfterChallenge"] = String.Format(DRATEVEL.i18n.GetText("Your card expires after {0} logins or in {1} days."), loginsRemaining.Value.ToString(), expirationIn.Value.Days);
                result["CardActivation"] = (int)Activation.Optional;
			}
			else if (fewLoginsRemaining)
            {
				messages["AfterChallenge"] = String.Format(DRATEVEL.i18n.GetText("Your card expires after {0} logins."), loginsRemaining.Value.ToString());
                result["CardActivation"] = (int)Activation.Optional;
			}
			else if (expiresSoon)
			{
				messages["AfterChallenge"] = String.Format(DRATEVEL.i18n.GetText("Your card expires in {0} days."), expirationIn.Value.Days.ToString());
                result["CardActivation"] = (int)Activation.Optional;
			}


			// Any exception from reading AssignedCard is swallowed and counted as no card
			// available.
			bool availableCard = false;
			try
			{
				availableCard = user.AssignedCard != null;
			}
			catch
			{ }

            // Overrides any earlier level with Mandatory at one login left or at most one whole
            // day left; for example, loginsRemaining of 1 gives Mandatory even if the time limit
            // is far off.
            if ((loginsRemaining.HasValue && loginsRemaining.Value <= 1) ||
                (expirationIn.HasValue && expirationIn.Value.Days <= 1))
			{
                result["CardActivation"] = (int)Activation.Mandatory;  //must be
			}

            // An expired card replaces any earlier warning text and forces Mandatory.
            if (activeCard.CurrentCard.Status == DRATEVEL.Card.CardStatus.Expired)
			{
				messages["AfterChallenge"] = DRATEVEL.i18n.GetText("Your card has expired. The Card activation will be provided after you log in.");
                result["CardActivation"] = (int)Activation.Mandatory;  //must be
			}

			// An empty messages table is sent as null rather than as an empty table.
			if (messages.Count == 0) //no message was assigned
				result["Messages"] = null;


			// When activation is wanted but no assigned card is available, activation is turned
			// off. The explanation replaces the message only when the level was Mandatory.
			if (((int)result["CardActivation"] != (int)Activation.Disabled) && !availableCard) //card handout is expected, but card is not available in box.
			{
                if ((int)result["CardActivation"] == (int)Activation.Mandatory)
				messages["AfterChallenge"] = DRATEVEL.i18n.GetText("The card activation is expected, but there are no available cards in the database. This computer is probably not connected to the Internet.");
                result["CardActivation"] = (int)Activation.Disabled;  //not possible
			}


			// Saves the card after ChangePassword and the checks above.
			this.Dratevel.ActiveCardsManager.UpdateActiveCard(activeCard);
		}


		/// <summary>
		/// Sets Result to OK, then picks one of three cases: an active card goes to UserHasCard; a
		/// security group without a card gives Mandatory with a welcome text; neither gives
		/// Disabled.
		/// </summary>
		public Hashtable GetChallenge(string username, string language)
		{
			// Requests in both methods are serialised on the shared Dratevel instance.
			lock (Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("Get challenge: " + username);
				DRATEVEL.Debug.Write("Language: " + language);

				Hashtable result = new Hashtable();
				// Here ParseUsername is outside the try, so its exceptions reach the caller
				// instead of HandleException; in CheckPassword it is inside.
				ParseUsername(username);
				try
				{
					result["Result"] = (int)Result.OK;
					DRATEVEL.ADUser user = DRATEVEL.ADUser.GetUser(this.Dratevel, this.Username);
					if(user == null)
						throw new DRATEVEL.SNException(DRATEVEL.SNException.Modules.NIMService, DRATEVEL.SNException.ErrorCodes.UserNotFound);
					user.Reload();

					if(user.ActiveCard != null)
						UserHasCard(user, ref result);
                    else if (user.AssignedSecurityGroup != null)
                    {
                        result["CardActivation"] = (int)Activation.Mandatory;
                        Hashtable messages = new Hashtable();
                        result["Messages"] = messages;
                        messages["AfterChallenge"] = DRATEVEL.i18n.GetText("Welcome to the Dratevel password system! Please write your old password and you will be provided by your first card activation.");
                    }
                    else //user has not card
                    {
                        result["CardActivation"] = (int)Activation.Disabled;

                        Hashtable messages = new Hashtable();
                        result["Messages"] = messages;
                        messages["AfterChallenge"] = DRATEVEL.i18n.GetText("You do not use Dratevel password system. Please write your current password to continue.");
                    }
                        

					DRATEVEL.Debug.Write("Response sent.");
				}
				catch(Exception e)
				{
					HandleException(e, language, result);
				}
				return result;
			}
		}

		/// <summary>
		/// Result is set to OK only when LogonUserA succeeds; otherwise UserIsLocked or LoginFailed
		/// is thrown and turned into error entries by HandleException.
		/// </summary>
		public Hashtable CheckPassword(string username, string password, string language)
		{
			lock (Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("Check password: " + username);
				DRATEVEL.Debug.Write("Language: " + language);

				Hashtable result = new Hashtable();
				IntPtr phToken = IntPtr.Zero;
				try
				{
					ParseUsername(username);
					DRATEVEL.ADUser user = DRATEVEL.ADUser.GetUser(this.Dratevel, this.Username);
					if(user == null)
						throw new DRATEVEL.SNException(DRATEVEL.SNException.Modules.NIMService, DRATEVEL.SNException.ErrorCodes.UserNotFound);
					user.Reload();

					// A locked account is rejected before any logon attempt is made.
					if (user.IsLocked)
						throw new DRATEVEL.SNException(DRATEVEL.SNException.Modules.NIMService, DRATEVEL.SNException.ErrorCodes.UserIsLocked);

					DRATEVEL.Debug.Write("username: " + this.Username + " domain: " + this.Domain);
					bool rtn = LogonUserA(this.Username, this.Domain, password, LOGON32_LOGON_NETWORK,
						LOGON32_PROVIDER_DEFAULT, ref phToken);
					DRATEVEL.Debug.Write("Logon result: " + rtn + " handle: " + phToken.ToInt32());
					DRATEVEL.Debug.Write("LastError: " + GetLastError());

					if (rtn)
						result["Result"] = (int)Result.OK;
					else
					{
						//reload user to avoid trigger blocked account
						user.Reload();
						// After the reload, a locked account is reported as UserIsLocked instead
						// of LoginFailed.
						if (user.IsLocked)
						{
							//one additional logon with bad password to 'confirm' last password change
							LogonUserA(this.Username, this.Domain, password, LOGON32_LOGON_NETWORK,
							   LOGON32_PROVIDER_DEFAULT, ref phToken);
							throw new DRATEVEL.SNException(DRATEVEL.SNException.Modules.NIMService, DRATEVEL.SNException.ErrorCodes.UserIsLocked);
						}

						throw new DRATEVEL.SNException(DRATEVEL.SNException.Modules.NIMService, DRATEVEL.SNException.ErrorCodes.LoginFailed);
					}
				}
				catch(Exception e)
				{
					HandleException(e, language, result);
				}
				// The token is closed after the catch, so it is released whether the logon
				// succeeded or an exception was handled.
				if (phToken != IntPtr.Zero)
					CloseHandle(phToken);

				return result;
			}
		}
	}
}
