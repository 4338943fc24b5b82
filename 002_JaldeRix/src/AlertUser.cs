using System;
using System.Xml;

using DRATEVEL;

namespace JaldeRix
{
	// Object inherited from AlertUser is used to tell user about 
	// forthcoming password change. There are two variants so far: AlertByMail
	// and AlertOnConsole.

	public abstract class AlertUser : DratevelObject
	{
		public AlertUser(SNAPI Dratevel) : base(Dratevel)
		{
		}

		/// <summary>
		/// Alert the user about the password change
		/// </summary>
		/// <param name="card">Active card</param>
		public abstract void Alert(ActiveCard card);

		/// <summary>
		/// Is this object eligible for notifying given user?
		/// </summary>
		/// <param name="card">Active card</param>
		/// <returns>True if can alert user, false otherwise</returns>
		public abstract bool CanAlertUser(ActiveCard card);
	
		/// <summary>
		/// Loads settings
		/// </summary>
		/// <param name="settings">Settings XML Node</param>
		public abstract void LoadSettings(XmlNode settings);

		protected ADUser GetADUser(ActiveCard card)
		{
			return ADUser.GetUser(Dratevel, card.CurrentCard.IdUser);
		}

		public int GetDaysToGo(ActiveMTPCard card)
		{
			TimeSpan timeTilChange;

			// The change date is the last password change plus the group's maximum age, so the
			// card's security group must be a SecurityGroupMTP.
			DateTime flip = card.PasswordChanged.AddDays((card.SecurityGrp as SecurityGroupMTP).MaxPasswordAge);
			timeTilChange = flip.Subtract(System.DateTime.Now);

			// The cast truncates toward zero and one is added: 2.4 days left gives 3, 0.5 gives 1,
			// and 0.5 days past the date also gives 1.
			return (int)timeTilChange.TotalDays + 1;
		}

	}
}
