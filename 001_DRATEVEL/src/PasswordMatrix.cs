namespace DRATEVEL
{
	using System;

	/// <summary>
	/// Password matrix with its content.
	/// </summary>
	public class PasswordMatrix
	{
		#region Private Fields
		private PasswordMatrixDefinition _matrix;
		private string _content;
		#endregion Private Fields

		#region Public Properties
		public PasswordMatrixDefinition Matrix
		{
			get
			{
				return _matrix;
			}
			set
			{
				_matrix = value;
			}
		}

		public string Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
			}
		}
		#endregion Public Properties

		#region C'tor
		public PasswordMatrix(PasswordMatrixDefinition matrix)
		{
			Matrix = matrix;
		}
		#endregion C'tor

		#region Public Methods
		/// <summary>
		/// Reads the password from the matrix.
		/// </summary>
		/// <param name="readingMethod">Offsets "column,row" separated by ':'</param>
		/// <param name="column">Starting column</param>
		/// <param name="row">Starting row</param>
		/// <param name="useSecureCode">Whether the secure code is added</param>
		/// <param name="secureCodePosition">Where the secure code is added</param>
		/// <param name="securePhrase">Phrase appended to the read characters</param>
		/// <returns>Password</returns>
		public string GetPassword(string readingMethod, int column, int row, bool useSecureCode, SecurityGroup.TypeOfSecureCodePosition secureCodePosition, string securePhrase)
		{
			string _password = "";
			// Cells are numbered row by row. For example, column 3, row 2 on a 22-column matrix
			// gives 2 × 22 + 3 = 47.
			int _start = row * Matrix.Columns + column;
			string[] _steps = readingMethod.Split(':');

			// The part after the last separator is ignored
			for (int _i = 0; _i < _steps.Length - 1; _i++)
			{
				string[] _offsets = _steps[_i].Split(',');
				int _columnOffset = int.Parse(_offsets[0]);
				int _rowOffset = int.Parse(_offsets[1]);
				// Every step is offset from the same starting cell, not from the cell read before
				// it.
				int _position = _start + _rowOffset * Matrix.Columns;

				// Wrap around rows
				if (_position < 0)
				{
					// Only one wrap is applied, so a row offset must stay within one matrix height
					// or Content is indexed out of range.
					_position += Matrix.Cells;
				}
				else if (_position >= Matrix.Cells)
				{
					_position -= Matrix.Cells;
				}

				// Wrap around columns
				if (_position % Matrix.Columns + _columnOffset < 0)
				{
					// A column wrap stays on the same row. For example, column 20 with offset +3
					// on 22 columns moves back 22, then forward 3, and lands on column 1.
					_position += Matrix.Columns;
				}
				else if (_position % Matrix.Columns + _columnOffset >= Matrix.Columns)
				{
					_position -= Matrix.Columns;
				}

				_position += _columnOffset;
				// Content must hold at least Cells characters.
				_password += Content[_position];
			}

			// The secure phrase always follows the read characters, so an "AtEnd" secure code
			// comes after the phrase.
			_password += securePhrase;

			// The secure code is added only for BasicDratevelPasswordMatrix. Other matrix types
			// ignore useSecureCode.
			if (useSecureCode && Matrix is BasicDratevelPasswordMatrix)
			{
				switch (secureCodePosition)
				{
					case SecurityGroup.TypeOfSecureCodePosition.InFront:
						_password = (Matrix as BasicDratevelPasswordMatrix).SecureCode + _password;
						break;
					case SecurityGroup.TypeOfSecureCodePosition.AtEnd:
						_password += (Matrix as BasicDratevelPasswordMatrix).SecureCode;
						break;
					default:
						throw new Exception("Unknown SecureCode position.");
				}
			}
			return _password;
		}
		#endregion Public Methods
	}
}
