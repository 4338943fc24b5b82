/*
 * Holds one field of a table record in its stored form and converts it on the way in and out:
 * encrypted strings and integers, Base64 byte arrays, and TimeSpans kept as whole seconds. The
 * Value setter marks the item modified, and SNTableRecord uses Modified to choose the columns to
 * write and SavedValue to find the row. CreateSqlParameter turns the stored form into an OLE DB
 * parameter.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using System.Data.Common;

namespace DRATEVEL
{
	public class SNTableItem
	{
		#region Members
		private bool _modified;
		private string _name;
		private object _value;
		private object _savedValue;
		private SNTableColumn _column;

		#endregion

		#region Properties

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		/// <summary>
		/// The stored form, e.g. ciphertext for an encrypted column or seconds for a TimeSpan.
		/// </summary>
		internal object RawValue
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// The stored value as last read from or written to the database, which an update matches
		/// key fields on.
		/// </summary>
		internal object SavedValue
		{
			get
			{
				return _savedValue;
			}
			set
			{
				_savedValue = value;
			}
		}

		public virtual object Value
		{
			get
			{
				return ConvertFromValue(_value);
			}
			set
			{
				// Only a value unequal to the stored form marks the item modified; assigning null
				// to a non-null item stores null and also counts as a change.
				if (_value != value && ((_value == null) || !_value.Equals(value)))
				{
					Modified = true;
					_value = ConvertToValue(value);
				}
			}
		}

		public SNTableColumn Column
		{
			get { return _column; }
			set { _column = value; }
		}

		public bool Modified
		{
			get
			{
				return _modified;
			}
			set
			{
				_modified = value;
			}
		}

		#endregion

		#region Methods

		public DbParameter CreateSqlParameter(string parameterName)
		{
			// A null stored value is sent as DBNull, and a DateTime is sent as its string form.
			object value = DBNull.Value;
			if (RawValue != null)
			{
				if (Column.ColumnType == SNTableColumn.Type.DateTime)
				{
					value = ((DateTime)RawValue).ToString();
				}
				else
				{
					value = RawValue;
				}
			}

			DbParameter parameter = new System.Data.OleDb.OleDbParameter(parameterName, value);
			// TimeSpan has no case here, so its parameter keeps the type set from the integer
			// value.
			switch (Column.ColumnType)
			{
				case SNTableColumn.Type.Int:
					parameter.DbType = DbType.Int32;
					break;

				case SNTableColumn.Type.String:
					parameter.DbType = DbType.String;
					break;

				case SNTableColumn.Type.NVarChar:
					parameter.DbType = DbType.String;
					break;

				case SNTableColumn.Type.DateTime:
					parameter.DbType = DbType.DateTime;
					break;

				case SNTableColumn.Type.Bool:
					parameter.DbType = DbType.Int32;
					break;

				case SNTableColumn.Type.CryptedString:
					parameter.DbType = DbType.String;
					break;

				case SNTableColumn.Type.CryptedInt:
					parameter.DbType = DbType.String;
					break;

				case SNTableColumn.Type.ByteArray:
					parameter.DbType = DbType.AnsiString;
					break;
			}

			return parameter;
		}

		public SNTableItem(string name, SNTableColumn column, object value)
		{
			Name = name;
			Column = column;
			RawValue = value;
			SavedValue = value;
			Modified = false;
		}

		internal object ConvertFromValue(object value)
		{
			// The encrypted and TimeSpan cases need a non-null stored value, since ToString and
			// the int cast fail on null.
			switch (Column.ColumnType)
			{
				case SNTableColumn.Type.CryptedString:
					return Cryptography.Decrypt(value.ToString(), "", DataProtectionScope.LocalMachine);

				case SNTableColumn.Type.CryptedInt:
					return Convert.ToInt32(Cryptography.Decrypt(value.ToString(), "", DataProtectionScope.LocalMachine));

				case SNTableColumn.Type.ByteArray:
					return Convert.FromBase64String(value is DBNull ? "" : (string)value);

				case SNTableColumn.Type.TimeSpan:
					// Stored seconds become a TimeSpan, e.g. 90 becomes 00:01:30.
					return new TimeSpan(0, 0, (int)value);

				default:
					return value;
			}
		}

		internal object ConvertToValue(object value)
		{
			if (value == null)
			{
				return null;
			}

			switch (Column.ColumnType)
			{
				case SNTableColumn.Type.CryptedString:
				case SNTableColumn.Type.CryptedInt:
					// Both encrypted types encrypt the text form, so CryptedInt 42 is stored as
					// the encryption of "42" and parsed back to an int when read.
					return Cryptography.Encrypt(value.ToString(), "", DataProtectionScope.LocalMachine);

				case SNTableColumn.Type.ByteArray:
					return Convert.ToBase64String((byte[])value);

				case SNTableColumn.Type.TimeSpan:
					// Fractions of a second are dropped: 90.7 seconds is stored as 90.
					return (int)((TimeSpan)value).TotalSeconds;

				default:
					return value;
			}
		}

		public int ToInt()
		{
			return (int)Value;
		}

		public string ToString()
		{
			return (string)Value;
		}

		public bool ToBool()
		{
			if (Value is bool)
			{
				return (bool)Value;
			}
			// Accepts either a bool or an int, where any nonzero int, e.g. 2, is true.
			return !((int)Value == 0);
		}

		public byte[] ToByteArray()
		{
			return (byte[])Value;
		}

		public DateTime ToDateTime()
		{
			return (DateTime)Value;
		}

		public TimeSpan ToTimeSpan()
		{
			return (TimeSpan)Value;
		}

		public Card.CardStatus ToCardStatus()
		{
			return (Card.CardStatus)ToInt();
		}

		public SecurityGroup.TypeOfCard ToSecurityGroupType()
		{
			return (SecurityGroup.TypeOfCard)ToInt();
		}

		public SecurityGroup.TypeOfSecureCodePosition ToSecureCodePositionType()
		{
			return (SecurityGroup.TypeOfSecureCodePosition)ToInt();
		}
		#endregion
	}
}
