/*
 * Holds one card's lifecycle data and its password matrix. The constructor builds the matrix from
 * a definition plus the content string and writes the secure code to both the card and the
 * definition. CheckStatus compares the card's status with the one a caller requires and throws a
 * Cards SNException when they differ. Printing counts are handed to Dratevel.CardsManager. ID and
 * SecureCode are set only by the constructor, while the other values stay settable afterwards.
 */
namespace DRATEVEL
{
	using System;

	/// <summary>
	/// Card class - the Dratevel Card (password matrix).
	/// </summary>
	public class Card : DratevelObject
	{
		#region Public Types

		/// <summary>
		/// CheckStatus has one error code for each member. A value outside these five that differs
		/// from Status passes CheckStatus without throwing.
		/// </summary>
		public enum CardStatus
		{
			Imported,
			Assigned,
			Activated,
			Expired,
			Deleted,
		}
		#endregion Public Types
		
		#region Private Fields

		private int _id;												// Card ID
		private byte[] _idUser;											// User id this Card belongs to
		private string _secureCode;										// Card security code
		private string _flags;											// Card flags
		private CardStatus _status;										// Active, Deleted, Expired,...
		/// <summary>
		/// CreateSampleCard fills all four dates with Database.NullDateTime().
		/// </summary>
		private DateTime _imported;										// When card was imported
		private DateTime _assigned;										// When card was assigned
		private DateTime _activated;										// When card was activated
		private DateTime _expired;										// When card expired
		private int _printedCount;										// Number of times has been card printed
		private PasswordMatrix _passwordMatrix;							// Password matrix
		
		#endregion Private Fields
		
		#region Public Properties
		public PasswordMatrix PasswordMatrix
		{
			get
			{
				return _passwordMatrix;
			}
			set
			{
				_passwordMatrix = value;
			}
		}
		
		/// <summary>
		/// Reads through PasswordMatrix, so after the constructor this is the very definition
		/// object the caller passed in.
		/// </summary>
		public PasswordMatrixDefinition Matrix
		{
			get
			{
				return PasswordMatrix.Matrix;
			}
		}
		
		public byte[] IdUser
		{
			get
			{
				return _idUser;
			}
			set
			{
				_idUser = value;
			}
		}
		#endregion Public Properties


		#region Public Methods
		
		/// <summary>
		/// Builds an activated test card with ID 0, no user, null dates and a new basic matrix. Its
		/// repeated sentence is longer than the 242 cells.
		/// </summary>
		public static Card CreateSampleCard(SNAPI dratevel)
		{
			return new Card(dratevel, 0, null, "This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card. This is a testing card.", "rr", "r", CardStatus.Activated, Database.NullDateTime(), Database.NullDateTime(), Database.NullDateTime(), Database.NullDateTime(), 0, new BasicDratevelPasswordMatrix());
		}
		
		/// <summary>
		/// matrixDefinition must be a BasicDratevelPasswordMatrix. Otherwise the cast in the last
		/// line yields null and the constructor throws. The secure code is stored both on the card
		/// and on the matrix.
		/// </summary>
		public Card(SNAPI dratevel, int id, byte[] idUser, string content, string secureCode, string flags, CardStatus status, DateTime imported, DateTime assigned, DateTime activated, DateTime expired, int printedCnt, PasswordMatrixDefinition matrixDefinition)
            : base(dratevel)
		{
			ID = id;
			IdUser = idUser;
			SecureCode = secureCode;
			Flags = flags;
			Status = status;
			Imported = imported;
			Assigned = assigned;
			Activated = activated;
			Expired = expired;
			PrintedCount = printedCnt;			
			// PasswordMatrix keeps a reference to matrixDefinition, so the secure code set two
			// lines down is written into the caller's definition object.
			PasswordMatrix = new PasswordMatrix(matrixDefinition);
			PasswordMatrix.Content = content;
			(Matrix as BasicDratevelPasswordMatrix).SecureCode = secureCode;
		}
		
		/// <summary>
		/// Passes this card to Dratevel.CardsManager. PrintedCount on this object is not changed
		/// here.
		/// </summary>
		public void IncrementPrintedCnt()
		{
			Dratevel.CardsManager.IncrementPrintedCounter(this);
		}
		
		public void CheckStatus(Card.CardStatus AllowedStatus)
		{
			// Example: AllowedStatus Activated with Status Expired skips this return and throws
			// CardIsNotActive.
			if(AllowedStatus == Status)
			{
				return;
			}
			
			switch (AllowedStatus)
			{
				case Card.CardStatus.Imported:
					// Each throw names the status that was required, not the one the card actually
					// has.
					throw new SNException(DRATEVEL.SNException.Modules.Cards, DRATEVEL.SNException.ErrorCodes.CardIsNotImported);
				case Card.CardStatus.Assigned:
					throw new SNException(DRATEVEL.SNException.Modules.Cards, DRATEVEL.SNException.ErrorCodes.CardIsNotAssigned);
				case Card.CardStatus.Activated:
					throw new SNException(DRATEVEL.SNException.Modules.Cards, DRATEVEL.SNException.ErrorCodes.CardIsNotActive);
				case Card.CardStatus.Expired:
					throw new SNException(DRATEVEL.SNException.Modules.Cards, DRATEVEL.SNException.ErrorCodes.CardIsNotExpired);
				case Card.CardStatus.Deleted:
					throw new SNException(DRATEVEL.SNException.Modules.Cards, DRATEVEL.SNException.ErrorCodes.CardIsNotDeleted);
			}
			
		}
		
		#endregion Public Methods

		#region Public Properties
		
		public int PrintedCount
		{
			get
			{
				return _printedCount;
			}
			set
			{
				_printedCount = value;
			}
		}
		
		public DateTime Assigned
		{
			get
			{
				return _assigned;
			}
			set
			{
				_assigned = value;
			}
		}
		
		public DateTime Imported
		{
			get
			{
				return _imported;
			}
			set
			{
				_imported = value;
			}
		}
		
		public DateTime Activated
		{
			get
			{
				return _activated;
			}
			set
			{
				_activated = value;
			}
		}
		
		public DateTime Expired
		{
			get
			{
				return _expired;
			}
			set
			{
				_expired = value;
			}
		}
		
		public int ID
		{
			get
			{
				return _id;
			}
			private set
			{
				_id = value;
			}
		}
		
		public String SecureCode
		{
			get
			{
				return _secureCode;
			}
			private set
			{
				_secureCode = value;
			}
		}
		
		public String Flags
		{
			get
			{
				return _flags;
			}
			set
			{
				_flags = value;
			}
		}
		/// <summary>
		/// The setter is public, so CheckStatus judges whatever value was set last, not only the
		/// constructor's.
		/// </summary>
		public CardStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}
		
		#endregion Public Properties
		
	}
}
