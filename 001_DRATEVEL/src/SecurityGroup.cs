namespace DRATEVEL
{
	/// <summary>
	/// A security group: the rules a user's card follows. The kind of card follows from the class.
	/// </summary>
	public abstract class SecurityGroup
	{
		#region Public Types
		/// <summary>
		/// Stored as numbers in card_type, so the order must stay.
		/// </summary>
		public enum TypeOfCard
		{
			MTP_GINA,
			OTP_GINA,
		}

		/// <summary>
		/// Where the card's secure code goes in the password; stored as numbers.
		/// </summary>
		public enum TypeOfSecureCodePosition
		{
			InFront,
			AtEnd,
		}
		#endregion Public Types

		#region Private Fields
		private int _idSecurityGroup;
		private string _name;
		private string _description;
		private string _color;
		private bool _useSecureCode;
		private bool _useSecurePhrase;
		private bool _cardOnScreenDuringActivation;
		private TypeOfSecureCodePosition _secureCodePosition;
		private bool _sampleReadingMethodEnabled;
		private bool _difficultReadingMethodEnabled;
		#endregion Private Fields

		#region Public Properties
		/// <summary>
		/// 0 until the group is saved; the database assigns it.
		/// </summary>
		public int IdSecurityGroup
		{
			get { return _idSecurityGroup; }
			set { _idSecurityGroup = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public string Color
		{
			get { return _color; }
			set { _color = value; }
		}

		public bool UseSecureCode
		{
			get { return _useSecureCode; }
			set { _useSecureCode = value; }
		}

		public bool UseSecurePhrase
		{
			get { return _useSecurePhrase; }
			set { _useSecurePhrase = value; }
		}

		public bool CardOnScreenDuringActivation
		{
			get { return _cardOnScreenDuringActivation; }
			set { _cardOnScreenDuringActivation = value; }
		}

		public TypeOfSecureCodePosition SecureCodePosition
		{
			get { return _secureCodePosition; }
			set { _secureCodePosition = value; }
		}

		/// <summary>
		/// When set, the sample reading methods and other too simple ones are refused.
		/// </summary>
		public bool SampleReadingMethodEnabled
		{
			get { return _sampleReadingMethodEnabled; }
			set { _sampleReadingMethodEnabled = value; }
		}

		/// <summary>
		/// When set, reading methods that jump between cells are refused.
		/// </summary>
		public bool DifficultReadingMethodEnabled
		{
			get { return _difficultReadingMethodEnabled; }
			set { _difficultReadingMethodEnabled = value; }
		}

		public abstract TypeOfCard CardType
		{
			get;
		}
		#endregion Public Properties

		#region C'tor
		protected SecurityGroup(string name, string description, string color, bool useSecureCode, bool useSecurePhrase, bool cardOnScreenDuringActivation, TypeOfSecureCodePosition secureCodePosition, bool sampleReadingMethodEnabled, bool difficultReadingMethodEnabled)
		{
			Name = name;
			Description = description;
			Color = color;
			UseSecureCode = useSecureCode;
			UseSecurePhrase = useSecurePhrase;
			CardOnScreenDuringActivation = cardOnScreenDuringActivation;
			SecureCodePosition = secureCodePosition;
			SampleReadingMethodEnabled = sampleReadingMethodEnabled;
			DifficultReadingMethodEnabled = difficultReadingMethodEnabled;
		}
		#endregion C'tor
	}

	/// <summary>
	/// A group whose cards are used through the logon client, with limits on logins and time.
	/// </summary>
	public abstract class SecurityGroupWithGina : SecurityGroup
	{
		#region Private Fields
		private int _maxLogins;
		private int _maxTimePeriod;
		private bool _cardOnScreen;
		#endregion Private Fields

		#region Public Properties
		/// <summary>
		/// Logins a card allows; below zero means no limit.
		/// </summary>
		public int MaxLogins
		{
			get { return _maxLogins; }
			set { _maxLogins = value; }
		}

		/// <summary>
		/// Days a card lasts from its activation; below zero means no limit.
		/// </summary>
		public int MaxTimePeriod
		{
			get { return _maxTimePeriod; }
			set { _maxTimePeriod = value; }
		}

		/// <summary>
		/// Whether the logon client shows the card on the screen.
		/// </summary>
		public bool CardOnScreen
		{
			get { return _cardOnScreen; }
			set { _cardOnScreen = value; }
		}
		#endregion Public Properties

		#region C'tor
		protected SecurityGroupWithGina(string name, string description, string color, bool useSecureCode, bool useSecurePhrase, int maxLogins, int maxTimePeriod, bool cardOnScreen, bool cardOnScreenDuringActivation, TypeOfSecureCodePosition secureCodePosition, bool sampleReadingMethodEnabled, bool difficultReadingMethodEnabled)
			: base(name, description, color, useSecureCode, useSecurePhrase, cardOnScreenDuringActivation, secureCodePosition, sampleReadingMethodEnabled, difficultReadingMethodEnabled)
		{
			MaxLogins = maxLogins;
			MaxTimePeriod = maxTimePeriod;
			CardOnScreen = cardOnScreen;
		}
		#endregion C'tor
	}

	/// <summary>
	/// Group of MTP cards, whose password stays until it is MaxPasswordAge days old.
	/// </summary>
	public class SecurityGroupMTP : SecurityGroupWithGina
	{
		#region Private Fields
		private int _maxPasswordAge;
		private int _maxPasswordLogins;
		#endregion Private Fields

		#region Public Properties
		/// <summary>
		/// Days a password lasts before the card gives a new one.
		/// </summary>
		public int MaxPasswordAge
		{
			get { return _maxPasswordAge; }
			set { _maxPasswordAge = value; }
		}

		public int MaxPasswordLogins
		{
			get { return _maxPasswordLogins; }
			set { _maxPasswordLogins = value; }
		}

		public override TypeOfCard CardType
		{
			get { return TypeOfCard.MTP_GINA; }
		}
		#endregion Public Properties

		#region C'tor
		public SecurityGroupMTP(string name, string description, string color, bool useSecureCode, bool useSecurePhrase, int maxLogins, int maxTimePeriod, bool cardOnScreen, bool cardOnScreenDuringActivation, TypeOfSecureCodePosition secureCodePosition, bool sampleReadingMethodEnabled, bool difficultReadingMethodEnabled, int maxPasswordAge, int maxPasswordLogins)
			: base(name, description, color, useSecureCode, useSecurePhrase, maxLogins, maxTimePeriod, cardOnScreen, cardOnScreenDuringActivation, secureCodePosition, sampleReadingMethodEnabled, difficultReadingMethodEnabled)
		{
			MaxPasswordAge = maxPasswordAge;
			MaxPasswordLogins = maxPasswordLogins;
		}
		#endregion C'tor
	}

	/// <summary>
	/// Group of OTP cards, whose password changes at every logon.
	/// </summary>
	public class SecurityGroupOTP : SecurityGroupWithGina
	{
		#region Public Properties
		public override TypeOfCard CardType
		{
			get { return TypeOfCard.OTP_GINA; }
		}
		#endregion Public Properties

		#region C'tor
		public SecurityGroupOTP(string name, string description, string color, bool useSecureCode, bool useSecurePhrase, int maxLogins, int maxTimePeriod, bool cardOnScreen, bool cardOnScreenDuringActivation, TypeOfSecureCodePosition secureCodePosition, bool sampleReadingMethodEnabled, bool difficultReadingMethodEnabled)
			: base(name, description, color, useSecureCode, useSecurePhrase, maxLogins, maxTimePeriod, cardOnScreen, cardOnScreenDuringActivation, secureCodePosition, sampleReadingMethodEnabled, difficultReadingMethodEnabled)
		{
		}
		#endregion C'tor
	}
}
