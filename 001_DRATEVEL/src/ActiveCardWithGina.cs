/*
 * Manages an active card whose logins are random challenges drawn from the card's matrix, with a
 * flag string recording which cells have already been used. GetChallenge checks the card status,
 * picks an unused cell with NextCell, marks it through AddLogin and returns it as a column and
 * row, and GetPassword then reads the password at that cell. LoginsRemaining and TimeRemaining
 * read their limits from a SecurityGroupWithGina, and IsValid and ShouldExpire are built on those
 * two results.
 */
using System;
using System.Security.Cryptography;

namespace DRATEVEL
{
	public abstract class ActiveCardWithGina : ActiveCard
	{
		private int _logins;
		/// <summary>
		/// Indexed by cell number: '0' marks a cell not yet used for a login, and AddLogin writes
		/// '1' once it is.
		/// </summary>
		private string _startingPositions;

		public abstract void ChangePassword(SNAPI Dratevel, ADUser user, ref int column, ref int row);

		public String StartingPositions
		{
			get
			{
				if (_startingPositions == "" || _startingPositions == null)
				{
					if (CurrentCard != null)
					{
						StartingPositions = CurrentCard.Matrix.NullStartingPositions();
					}
				}

				return _startingPositions;
			}
			private set
			{
				_startingPositions = value;
			}
		}

		public Int32 Logins
		{
			get
			{
				return _logins;
			}
			set
			{
				_logins = value;
			}
		}

		public ActiveCardWithGina(
			string readingMethod,
			string securePhrase,
			int logins,
			string startingPositions)
			: base(readingMethod, securePhrase)
		{
			Logins = logins;
			StartingPositions = startingPositions;
		}

		public ActiveCardWithGina()
		{
			Logins = -1;

			StartingPositions = "";
		}

		public Boolean AddLogin(int startingPosition)
		{
			// Rejects a position outside the string or one already marked, so each cell is counted
			// at most once; e.g. with "0010", AddLogin(1) yields "0110" and returns true, while
			// AddLogin(2) returns false.
			if (startingPosition < 0 || startingPosition >= StartingPositions.Length)
			{
				return false;
			}

			if (StartingPositions[startingPosition] != '0')
			{
				return false;
			}

			StartingPositions = StartingPositions.Substring(0, startingPosition) + '1' + StartingPositions.Substring(startingPosition + 1);
			Logins += 1;

			return true;
		}

		protected String GetPassword(int column, int row)
		{
			return CurrentCard.PasswordMatrix.GetPassword(
				ReadingMethod,
				column,
				row,
				SecurityGrp.UseSecureCode,
				SecurityGrp.SecureCodePosition,
				SecurityGrp.UseSecurePhrase ? SecurePhrase : "");

		}

		protected void GetChallenge(ref int column, ref int row)
		{
			// An activated card passes; if that check throws, an expired card is accepted instead,
			// and an exception from the second check propagates.
			try
			{
				CurrentCard.CheckStatus(Card.CardStatus.Activated);
			}
			catch
			{
				CurrentCard.CheckStatus(Card.CardStatus.Expired);
			}

			if (StartingPositions.IndexOf('0') < 0)
			{
				throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.CardExpired);
			}

			int cell;
			using (RandomNumberGenerator rand = new RNGCryptoServiceProvider())
			{
				cell = NextCell(rand, CurrentCard.Matrix.Cells);

				// With a login limit the draw repeats until a free cell is marked; without one, a
				// used cell may be drawn again and AddLogin's result is ignored.
				if (LoginsRemaining().HasValue)
				{
					while (AddLogin(cell) == false)
					{
						cell = NextCell(rand, CurrentCard.Matrix.Cells);
					}
				}
				else
				{
					AddLogin(cell);
				}
			}

			// Cells are numbered row by row: with 8 columns, cell 19 is column 3, row 2.
			column = cell % CurrentCard.Matrix.Columns;
			row = cell / CurrentCard.Matrix.Columns;
		}

		private static int NextCell(RandomNumberGenerator rng, int maxValue)
		{
			if (maxValue <= 0)
			{
				return 0;
			}

			byte[] buffer = new byte[4];
			// Rejection sampling keeps every cell equally likely: for maxValue 10, uint.MaxValue %
			// 10 is 5, so limit is 4294967290, a multiple of 10, and the five highest draws are
			// redrawn instead of favouring the low cells.
			uint limit = uint.MaxValue - (uint.MaxValue % (uint)maxValue);
			uint value;
			do
			{
				rng.GetBytes(buffer);
				value = BitConverter.ToUInt32(buffer, 0);
			}
			while (value >= limit);

			return (int)(value % (uint)maxValue);
		}

		public virtual Boolean IsValid()
		{
			Boolean loginsValid = true, timeValid = true;

			Int32? loginsRemaining = LoginsRemaining();
			TimeSpan? timeRemaining = TimeRemaining();

			if (loginsRemaining.HasValue)
			{
				if (loginsRemaining <= 0)
				{
					loginsValid = false;
				}
			}
			if (timeRemaining.HasValue)
			{
				if (timeRemaining.Value.Ticks < 0)
				{
					timeValid = false;
				}
			}

			return (loginsValid && timeValid);

		}

		public virtual Int32? LoginsRemaining()
		{
			// A negative MaxLogins means no limit and yields null; otherwise, e.g., MaxLogins 5
			// with Logins 3 gives 3. Any other group type makes the as-cast null, so this access
			// throws.
			int MaxLogins = (SecurityGrp as SecurityGroupWithGina).MaxLogins;
			if (MaxLogins < 0)
			{
				return null;
			}
			else
			{
				return MaxLogins - Logins + 1;
			}
		}

		public virtual TimeSpan? TimeRemaining()
		{
			Int32 MaxTimePeriod = (SecurityGrp as SecurityGroupWithGina).MaxTimePeriod;
			if (MaxTimePeriod < 0)
			{
				return null;
			}
			else
			{
				return CurrentCard.Activated.AddDays(MaxTimePeriod).Subtract(DateTime.Now);
			}
		}

		public override bool ShouldExpire()
		{
			Int32? remaining = LoginsRemaining();
			if (remaining.HasValue && remaining <= 0)
			{
				return true;
			}

			TimeSpan? span = TimeRemaining();
			if (span.HasValue)
			{
				if (span.Value.Ticks <= 0)
				{

					return true;
				}
			}

			return false;
		}
	}
}
