/*
 * Represents one table row as a dictionary of items keyed by field name, and writes it back with
 * parameterised SQL. Save calls Insert while SaveInsert is set and Update after that. Both bind
 * values as @parameterN in the order they are added, then copy each item's RawValue into
 * SavedValue so that the next Update matches the row as it is now stored.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;

namespace DRATEVEL
{
	public class SNTableRecord : System.Collections.Generic.Dictionary<string, SNTableItem>
	{

		#region Members
		private SNDatabase _database;
		private string _tableName;
		private bool _saveInsert;
		#endregion

		#region Properties
		public bool SaveInsert
		{
			get
			{
				return _saveInsert;
			}
			set
			{
				_saveInsert = value;
			}
		}
        /// <summary>
        /// True as soon as any item is modified.
        /// </summary>
        public bool Modified
        {
            get
            {
                foreach (SNTableItem field in this.Values)
                {
                    if (field.Modified)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public SNDatabase Database
		{
			get
			{
				return _database;
			}
			protected set
			{
				_database = value;
			}
		}

		public string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}
		#endregion

		#region Methods

		public SNTableRecord(SNDatabase database, String tableName)
		{
			Database = database;
			TableName = tableName;
			// New records insert on their first Save; SNDataTable.Select clears this flag for
			// loaded rows.
			SaveInsert = true;
		}

		public void Insert()
		{
			int index = 0;
			OleDbCommand dbCommand = new OleDbCommand();

			string strColumns = "";
			string strValues = "";
			foreach (SNTableItem field in this.Values)
			{
				// Only modified fields are written, e.g. a modified Name and Code give "insert
				// into T(Name,Code) values (@parameter0,@parameter1);", leaving the other columns
				// to the database.
				if (field.Modified)
				{
					if (strColumns != "")
					{
						strColumns += ",";
						strValues += ",";
					}

					strColumns += field.Column.Name;
					strValues += "@parameter" + index;

					dbCommand.Parameters.Add(field.CreateSqlParameter("parameter" + index));
					++index;
				}
			}

			// With no modified field nothing is executed and SaveInsert stays set, so a later Save
			// tries the insert again.
			if (strColumns == "")
			{
				return;
			}
			string strSQL = "insert into " + TableName + "(" + strColumns + ") values (" + strValues + ");";
			dbCommand.CommandText = strSQL;
			Database.Execute(dbCommand);

			// @@IDENTITY returns the last identity value generated on this connection.
			strSQL = "SELECT @@IDENTITY as id;";
			dbCommand.CommandText = strSQL;
			List<Dictionary<string, object>> values = Database.Execute(dbCommand);
			if (values.Count > 0)
			{
				if (values[0]["id"] != DBNull.Value)
				{
					int id = Convert.ToInt32(values[0]["id"]);
					// The new id goes to the first autoincrement key field found, going by
					// dictionary order. A foreign-key field keeps the value it was given.
					foreach (SNTableItem field in this.Values)
					{
						if (field.Column.PrimaryKey && field.Column.AutoIncrement)
						{
							field.Value = id;
							break;
						}
					}
				}
			}

			// The snapshot is taken after the id is assigned, so a later Update can find the row
			// by its new key.
			foreach (SNTableItem field in this.Values)
			{
				field.SavedValue = field.RawValue;
			}

			// From here on, Save updates this row.
			SaveInsert = false;
		}

		public void Update()
		{
			int index = 0;

			string strColumnsAndValues = "";
			string strUpdateCondition = "";

			OleDbCommand dbCommand = new OleDbCommand();
			foreach (SNTableItem field in this.Values)
			{
				if (field.Modified)
				{
					// Key and autoincrement columns are not changed by an update, even when they
					// are modified.
					if (!field.Column.PrimaryKey && !field.Column.AutoIncrement)
					{
						if (strColumnsAndValues != "")
						{
							strColumnsAndValues += ",";
						}

						strColumnsAndValues += field.Column.Name + " = ";
						strColumnsAndValues += "@parameter" + index;

						dbCommand.Parameters.Add(field.CreateSqlParameter("parameter" + index));
						++index;
					}
				}
			}

			// Key fields are appended after the SET parameters, since OLE DB binds parameters by
			// position. They match the row by the values it holds in the database, so a changed
			// foreign key is found by its old value.
			foreach (SNTableItem field in this.Values)
			{
				if (field.Column.PrimaryKey || field.Column.ForeignKey != null)
				{
					if (strUpdateCondition != "")
					{
						strUpdateCondition += " AND ";
					}

					strUpdateCondition += field.Column.Name + " = @parameter" + index;
					DbParameter key = field.CreateSqlParameter("parameter" + index);
					key.Value = field.SavedValue ?? DBNull.Value;
					dbCommand.Parameters.Add(key);
					++index;
				}
			}

			// With nothing to set, no statement runs; e.g. a modified Name with key Id gives
			// "UPDATE T SET Name = @parameter0 WHERE Id = @parameter1".
			if (strColumnsAndValues == "")
			{
				return;
			}

			string strSQL = "UPDATE " + TableName + " SET " + strColumnsAndValues + " WHERE " + strUpdateCondition;

			dbCommand.CommandText = strSQL;
			Database.Execute(dbCommand);
			foreach (SNTableItem field in this.Values)
			{
				field.SavedValue = field.RawValue;
			}
		}

		public void Save()
		{
			if (SaveInsert)
			{
				Insert();
			}
			else
			{
				Update();
			}
		}

		public void Delete()
		{
			string strSQL = "DELETE FROM " + TableName + " WHERE ";
			string strCondition = "";
			int index = 0;

			OleDbCommand dbCommand = new OleDbCommand();

			// Unlike Update, the condition uses each key's current stored value, not its saved
			// one.
			foreach (SNTableItem field in this.Values)
			{
				if (field.Column.PrimaryKey || field.Column.ForeignKey != null)
				{
					if (strCondition != "")
					{
						strCondition += " AND ";
					}

					if (field.Column.ColumnType == SNTableColumn.Type.ByteArray)
					{
						// ByteArray keys, stored as Base64 text, are compared with LIKE rather
						// than =.
						strCondition += field.Column.Name + " LIKE @parameter" + index;
					}
					else
					{
						strCondition += field.Column.Name + " = @parameter" + index;
					}

					dbCommand.Parameters.Add(field.CreateSqlParameter("parameter" + index));
					++index;
				}
			}

			// A record with no key or foreign-key field cannot name its row, so this throws before
			// any SQL runs.
			if (strCondition == "")
			{
				throw (new Exception("The table doesn't have primary key!"));
			}

			dbCommand.CommandText = strSQL + strCondition;
			Database.Execute(dbCommand);
		}
		#endregion
	}
}
