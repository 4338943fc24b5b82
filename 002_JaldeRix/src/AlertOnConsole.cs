/*
 * Reports a pending password change by writing the card owner's name and the days left to the
 * DRATEVEL debug output; it accepts every card and reads no settings.
 */
using System.Diagnostics;
using System.Xml;

using DRATEVEL;

namespace JaldeRix
{
	public class AlertOnConsole : AlertUser
	{
		public AlertOnConsole(SNAPI Dratevel) : base(Dratevel)
		{
		}

		public override void Alert(ActiveCard card)
		{
			ADUser aduser = GetADUser(card);
			// GetDaysToGo reads the MTP card's password-change date and its security group's
			// maximum password age.
			int days = GetDaysToGo(card as ActiveMTPCard);

			DRATEVEL.Debug.Write("The password for " + aduser.Name + " will be changed in " + days + " day(s).");

		}

		/// <summary>
		/// Always true.
		/// </summary>
		/// <param name="card">Ignored</param>
		/// <returns>Always true</returns>
		public override bool CanAlertUser(ActiveCard card)
		{
			return true;
		}

		public override void LoadSettings(XmlNode settings)
		{
		}
	}
}
