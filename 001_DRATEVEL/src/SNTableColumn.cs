/*
 * Describes one column by its name, storage type, key flags, optional size constraint and optional
 * reference to another table's column, and renders its line of a CREATE TABLE statement for
 * SNDataTable.
 */
using System;

namespace DRATEVEL
{
	public class SNTableColumn
	{
		/// <summary>
		/// Bool and TimeSpan are stored as int, and the encrypted and byte-array types as text.
		/// </summary>
		public enum Type
		{
			Int,
			String,
			NVarChar,
			Bool,
			DateTime,
			CryptedString,
			CryptedInt,
			ByteArray,
			TimeSpan
		}

		private string _name;
		private Type _columnType;
		private object _constraint;
		private bool _primaryKey;
		private bool _autoIncrement;
		private SNDataTable _owner;

		private SNTableColumn _foreignKey;

		public SNDataTable Owner
		{
			get
			{
				return _owner;
			}
			private set
			{
				_owner = value;
			}
		}

		public SNTableColumn ForeignKey
		{
			get
			{
				return _foreignKey;
			}
			set
			{
				_foreignKey = value;
			}
		}
		public bool AutoIncrement
		{
			get
			{
				return _autoIncrement;
			}
			set
			{
				_autoIncrement = value;
			}
		}
		public bool PrimaryKey
		{
			get
			{
				return _primaryKey;
			}
			set
			{
				_primaryKey = value;
			}

		}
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

		public Type ColumnType
		{
			get
			{
				return _columnType;
			}
			set
			{
				_columnType = value;
			}
		}

		private object Constraint
		{
			get
			{
				return _constraint;
			}
			set
			{
				_constraint = value;
			}
		}

		public SNTableColumn(SNDataTable owner, string name, Type columnType)
			: this(owner, name, columnType, null)
		{
		}

		public SNTableColumn(SNDataTable owner, string name, Type columnType, object constraint)
		{
			Name = name;
			PrimaryKey = false;
			AutoIncrement = false;
			ColumnType = columnType;
			Constraint = constraint;
			Owner = owner;
		}

		public string GetSQLColumnDefinition()
		{
			string sqlText = "";

			switch (ColumnType)
			{
				case Type.Int:
					sqlText = "int";
					break;

				case Type.String:
					sqlText = "text";
					break;

				case Type.NVarChar:
					// NVarChar needs a constraint: with 50 this yields "nvarchar(50)", and a null
					// constraint throws.
					sqlText = "nvarchar(" + Constraint.ToString() + ")";
					break;

				case Type.Bool:
				case Type.TimeSpan:
					sqlText = "int";
					break;

				case Type.DateTime:
					sqlText = "datetime";
					break;

				case Type.CryptedString:
				case Type.CryptedInt:
				case Type.ByteArray:
					sqlText = "text";
					break;

				default:
					throw (new Exception("Unknown db column type."));
			}

			if (AutoIncrement)
			{
				// An autoincrement column replaces the type text entirely rather than adding to
				// it.
				sqlText = "AUTOINCREMENT(1,1)";
			}

			// A ByteArray column does not get the PRIMARY KEY clause, even when it is flagged.
			if (PrimaryKey && ColumnType != Type.ByteArray)
			{
				sqlText = sqlText + " PRIMARY KEY";
			}

			if (ForeignKey != null)
			{
				sqlText = sqlText + " REFERENCES " + ForeignKey.Owner.TableName + "(" + ForeignKey.Name + ")";
			}

			// For an Int column named Id that is an autoincrement primary key this returns "  Id
			// AUTOINCREMENT(1,1) PRIMARY KEY,"; SNDataTable.CreateSQLTable strips the trailing
			// comma from the last column.
			return "  " + Name + "   " + sqlText + ",";
		}
	}
}
