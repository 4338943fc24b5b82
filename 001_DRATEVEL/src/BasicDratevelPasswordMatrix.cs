/*
 * Fixes the basic matrix at 22 column letters by 11 rows, 242 cells, and holds the secure code
 * that GetPassword can add before or after a password.
 */
namespace DRATEVEL
{
	/// <summary>
	/// Standard Dratevel password matrix.
	/// </summary>
	public class BasicDratevelPasswordMatrix : PasswordMatrixDefinition
	{
		#region Private Fields
		private string _secureCode;
		#endregion Private Fields

		#region Public Properties
		public string SecureCode
		{
			get
			{
				return _secureCode;
			}
			set
			{
				_secureCode = value;
			}
		}
		#endregion Public Properties

		#region C'tor
		public BasicDratevelPasswordMatrix() : base()
		{
			ColumnChars = "ABCDEFGHJKMNPRSTUVWXYZ";
			Rows = 11;
		}
		#endregion C'tor
	}
}
