/*
 * Base for a card activated for a user. It pairs the card with the security group that activation
 * grants, plus a reading method and a secure phrase, and leaves password changes and expiry to
 * subclasses.
 */
namespace DRATEVEL
{
	public abstract class ActiveCard
	{
		private string _readingMethod;
		private string _securePhrase;
		private Card _card;
		private SecurityGroup _securityGrp;

		#region Properties
		public Card CurrentCard
		{
			get { return _card; }
			set { _card = value; }
		}

		public SecurityGroup SecurityGrp
		{
			get { return _securityGrp; }
			set { _securityGrp = value; }
		}

		/// <summary>
		/// Both ID properties dereference CurrentCard and SecurityGrp, so they throw
		/// NullReferenceException until those are set; neither constructor sets them.
		/// </summary>
		public int IdCard
		{
			get { return CurrentCard.ID; }
		}

		public int IdSecurityGroup
		{
			get { return SecurityGrp.IdSecurityGroup; }
		}

		public string ReadingMethod
		{
			get { return _readingMethod; }
			set { _readingMethod = value; }
		}

		public string SecurePhrase
		{
			get { return _securePhrase; }
			set { _securePhrase = value; }
		}
		#endregion

		public ActiveCard(string readingMethod, string securePhrase)
		{
			_readingMethod = readingMethod;
			_securePhrase = securePhrase;
		}

		public ActiveCard()
		{
			ReadingMethod = "";
			SecurePhrase = "";
		}

		public abstract void ChangePassword(SNAPI Dratevel, ADUser user);
		public abstract bool ShouldExpire();
	}
}
