namespace DRATEVEL
{
	/// <summary>
	/// Defines the shape of a password matrix.
	/// </summary>
	public abstract class PasswordMatrixDefinition
	{
		#region Private Fields
		/// <summary>
		/// Each character labels one column, so the number of columns is the length of this string.
		/// </summary>
		private string _columnChars;
		private int _rows;
		#endregion Private Fields

		#region Public Properties
		public string ColumnChars
		{
			get
			{
				return _columnChars;
			}
			protected set
			{
				_columnChars = value;
			}
		}

		public int Columns
		{
			get
			{
				return ColumnChars.Length;
			}
		}

		public int Rows
		{
			get
			{
				return _rows;
			}
			protected set
			{
				_rows = value;
			}
		}

		public int Cells
		{
			get
			{
				return Columns * Rows;
			}
		}
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// Returns a string of zeros, one for each cell.
		/// </summary>
		public string NullStartingPositions()
		{
			// One zero per cell. For BasicDratevelPasswordMatrix that is 22 × 11 = 242 zeros.
			string _positions = "";
			for (int _i = 0; _i < Cells; _i++)
			{
				_positions += "0";
			}
			return _positions;
		}
		#endregion Public Methods

		#region C'tor
		protected PasswordMatrixDefinition()
		{
		}
		#endregion C'tor
	}
}
