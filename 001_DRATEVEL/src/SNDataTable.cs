/*
 * Describes one database table by its name, database and column list, and turns that description
 * into records and SQL. Select and NewRecord build SNTableRecord objects with one SNTableItem per
 * listed column, marked for update or for insert respectively. CreateSQLTable joins each column's
 * definition into a CREATE TABLE statement, while Delete and Select append caller-supplied
 * condition text to their SQL.
 */
using System;
using System.Data.OleDb;
using System.Collections.Generic;

namespace DRATEVEL
{
	public class SNDataTable
	{
		public class ColumnList : System.Collections.Generic.List<SNTableColumn>
		{
			/// <summary>
			/// The new column takes its type from the referenced column and belongs to the given
			/// table; the overload without a name also reuses the referenced column's name.
			/// </summary>
			public SNTableColumn AddForeignKey(SNDataTable table, String name, SNTableColumn foreignKey, object constraint)
			{
				SNTableColumn tableColumn = new SNTableColumn(table, name, foreignKey.ColumnType, constraint);
				Add(tableColumn);

				tableColumn.ForeignKey = foreignKey;
				return tableColumn;
			}

			public SNTableColumn AddForeignKey(SNDataTable table, SNTableColumn foreignKey, object constraint)
			{
				return AddForeignKey(table, foreignKey.Name, foreignKey, constraint);
			}
		}
		private string _tableName;
		private SNDatabase _database;
		private ColumnList _columns;

		public ColumnList Columns
		{
			get
			{
				return _columns;
			}
			protected set
			{
				_columns = value;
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
		public SNDatabase Database
		{
			get
			{
				return _database;
			}
			set
			{
				_database = value;
			}
		}

		public SNDataTable(String tableName, SNDatabase database)
		{
			Columns = new ColumnList();
			TableName = tableName;
			Database = database;
		}

		public virtual SNTableRecord NewRecord()
		{
			// Items start with null values and the record keeps SaveInsert set, so its first Save
			// inserts a row.
			SNTableRecord tableRecord = new SNTableRecord(Database, TableName);
			foreach (SNTableColumn tableColumn in Columns)
			{
				tableRecord.Add(tableColumn.Name, new SNTableItem(tableColumn.Name, tableColumn, null));
			}

			return tableRecord;
		}

		public int Delete(String condition)
		{
			string sqlText = "DELETE FROM " + TableName;

			// A null or empty condition deletes every row of the table.
			if (condition != null && condition.Length > 0)
			{
				sqlText += " WHERE " + condition;
			}

			return Database.ExecuteNonQuery(sqlText);
		}

		public SNDataCollection Select(String tables, String columns, String condition)
		{
			SNDataCollection rs = new SNDataCollection();

			String strSQL = "select ";

			if (columns != null && columns.Length > 0)
			{
				strSQL += columns;
			}
			else
			{
				strSQL += "*";
			}

			// Extra tables join by comma: Select("Cards", "*", "x = 1") on table ActiveCards gives
			// "select * from ActiveCards,Cards where x = 1".
			strSQL += " from " + TableName;

			if (tables != null && tables.Length > 0)
			{
				strSQL += "," + tables;
			}

			if (condition != null && condition.Length > 0)
			{
				strSQL += " where " + condition;
			}

			List<Dictionary<string, object>> values = Database.Execute(strSQL);

			foreach (Dictionary<string, object> record in values)
			{
				SNTableRecord tableRecord = new SNTableRecord(Database, TableName);
				// Loaded rows already exist, so a later Save updates them rather than inserting.
				tableRecord.SaveInsert = false;

				foreach (SNTableColumn tableColumn in Columns)
				{
					// Only listed columns are copied; a listed column missing from the result
					// throws KeyNotFoundException.
					tableRecord.Add(tableColumn.Name, new SNTableItem(tableColumn.Name, tableColumn, record[tableColumn.Name]));
				}
				rs.Add(tableRecord);
			}

			return rs;
		}

		public SNDataCollection Select()
		{
			return Select(null, null, null);
		}

		public SNDataCollection Select(string condition)
		{
			return Select(null, null, condition);
		}

		public void CreateSQLTable()
		{
			string sqlText = "CREATE TABLE " + TableName + "(\n";
			foreach (SNTableColumn tableColumn in Columns)
			{
				sqlText += tableColumn.GetSQLColumnDefinition();
			}

			// Each column definition ends with a comma, so the last one is trimmed; with no
			// columns the text ends in a newline and is left as is.
			if (sqlText[sqlText.Length - 1] == ',')
			{
				sqlText = sqlText.Remove(sqlText.Length - 1, 1);
			}

			sqlText += ")\n";
			Database.Execute(sqlText);
		}

		public SNTableColumn GetColumn(String name)
		{
			foreach (SNTableColumn tableColumn in Columns)
			{
				if (tableColumn.Name == name)
				{
					return tableColumn;
				}
			}

			// Names are matched exactly and the first match wins.
			throw new Exception("Invalid column name.");
		}
	}
}
