/*
 * Manages an active card that walks its password matrix row by row from a fixed starting column,
 * reading the password at StartingColumn and CurrentRow, and expires once the row runs past the
 * matrix.
 */
using System;

namespace DRATEVEL
{
	public class ActiveMTPCardWithoutGina : ActiveCard
	{
		#region Boiler Plate Code
		private int _startingColumn;
		private int _currentRow;
		private int _rowAlerted;
		private DateTime _passwordChanged;

		//Properties
		public DateTime PasswordChanged
		{
			get
			{
				return _passwordChanged;
			}
			set
			{
				_passwordChanged = value;
			}
		}

		public Int32 RowAlerted
		{
			get
			{
				return _rowAlerted;
			}
			set
			{
				_rowAlerted = value;
			}
		}

		public Int32 CurrentRow
		{
			get
			{
				return _currentRow;
			}
			set
			{
				_currentRow = value;
			}
		}

		public Int32 StartingColumn
		{
			get
			{
				return _startingColumn;
			}
			set
			{
				_startingColumn = value;
			}
		}
		#endregion

		#region Class Features
		public String GetPassword()
		{
			return CurrentCard.PasswordMatrix.GetPassword(
				ReadingMethod,
				StartingColumn,
				CurrentRow,
				SecurityGrp.UseSecureCode,
				SecurityGrp.SecureCodePosition,
				SecurityGrp.UseSecurePhrase ? SecurePhrase : "");

		}

		public ActiveMTPCardWithoutGina(
			string readingMethod,
			string securePhrase,
			int startingColumn,
			int currentRow,
			DateTime passwordChanged,
			int rowAlerted)
			: base(readingMethod, securePhrase)
		{
			StartingColumn = startingColumn;
			CurrentRow = currentRow;
			PasswordChanged = passwordChanged;
			RowAlerted = rowAlerted;
		}

		/// <summary>
		/// A new card starts at column 0, row 0, with no row alerted.
		/// </summary>
		public ActiveMTPCardWithoutGina()
		{
			StartingColumn = 0;
			CurrentRow = 0;
			RowAlerted = 0;
			PasswordChanged = Database.NullDateTime();
		}

		#endregion

		#region abstract function overrides

		public override void ChangePassword(
			SNAPI Dratevel,
			ADUser user)
		{
			// GetPassword reads StartingColumn and CurrentRow at call time, so the new password
			// comes from whatever row IncrementCurrentRow has left in place.
			Dratevel.ActiveCardsManager.IncrementCurrentRow(this);
			user.SetPassword(GetPassword());
		}

		public override bool ShouldExpire()
		{
			// With a 10-row matrix, CurrentRow 10 or higher expires the card.
			return (CurrentRow >= CurrentCard.Matrix.Rows);
		}
		#endregion
	}
}
