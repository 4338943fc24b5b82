// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which Mono does not implement.
// Compiled into the library's assembly, where these types win over System.Data's. The same SQL
// runs on an SQLite file through Mono.Data.Sqlite:
// - "Data Source=<file>" of the connection string names the SQLite file;
// - a column type AUTOINCREMENT(1,1) becomes SQLite's integer key;
// - SELECT @@IDENTITY gives the key the connection's last INSERT generated, or NULL when that
//   table generates none;
// - @parameterN bind in order; integers read back as Int32, datetime columns as DateTime.
namespace System.Data.OleDb
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	internal sealed class OleDbConnection : DbConnection
	{
		private SqliteConnection _inner;
		private string _connectionString;

		/// <summary>
		/// Table of the last INSERT run on this connection, for SELECT @@IDENTITY.
		/// </summary>
		internal string LastInsertTable;

		internal SqliteConnection Inner
		{
			get { return _inner; }
		}

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		public override string DataSource
		{
			get { return Regex.Match(ConnectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value; }
		}

		public override string Database
		{
			get { return DataSource; }
		}

		public override string ServerVersion
		{
			get { return _inner.ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return _inner == null ? ConnectionState.Closed : _inner.State; }
		}

		public override void Open()
		{
			_inner = new SqliteConnection("Data Source=" + DataSource);
			_inner.Open();
		}

		public override void Close()
		{
			_inner.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return _inner.BeginTransaction();
		}

		protected override DbCommand CreateDbCommand()
		{
			OleDbCommand command = new OleDbCommand();
			command.Connection = this;
			return command;
		}
	}

	internal sealed class OleDbCommand : DbCommand
	{
		private string _commandText;
		private OleDbConnection _connection;
		private DbTransaction _transaction;
		private OleDbParameterCollection _parameters = new OleDbParameterCollection();

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText)
		{
			CommandText = commandText;
		}

		public override string CommandText
		{
			get { return _commandText; }
			set { _commandText = value; }
		}

		public override int CommandTimeout { get; set; }

		public override CommandType CommandType { get; set; }

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection
		{
			get { return _connection; }
			set { _connection = (OleDbConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return _parameters; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return _transaction; }
			set { _transaction = value; }
		}

		public override void Cancel()
		{
		}

		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		/// <summary>
		/// The SQLite command for this text: Jet's counter type and @@IDENTITY are turned into
		/// SQLite's, and the parameters the text names are bound.
		/// </summary>
		private SqliteCommand CreateSqliteCommand()
		{
			string text = CommandText.Replace("AUTOINCREMENT(1,1)", "INTEGER");
			SqliteCommand command = new SqliteCommand();
			command.Connection = _connection.Inner;
			command.Transaction = (SqliteTransaction)_transaction;
			if (text.IndexOf("@@IDENTITY", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// A table generates keys only through an INTEGER PRIMARY KEY column.
				text = Regex.Replace(text, "@@IDENTITY", "(SELECT last_insert_rowid() WHERE EXISTS (SELECT 1 FROM pragma_table_info(@identityTable) WHERE pk > 0 AND upper(type) = 'INTEGER'))", RegexOptions.IgnoreCase);
				command.Parameters.Add(new SqliteParameter("@identityTable", (object)_connection.LastInsertTable ?? DBNull.Value));
			}
			foreach (OleDbParameter parameter in _parameters)
			{
				string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
				if (Regex.IsMatch(text, Regex.Escape(name) + @"\b"))
				{
					SqliteParameter sqliteParameter = new SqliteParameter(name, parameter.Value);
					sqliteParameter.DbType = parameter.DbType;
					command.Parameters.Add(sqliteParameter);
				}
			}
			command.CommandText = text;
			return command;
		}

		/// <summary>
		/// Remembers the table an INSERT wrote to.
		/// </summary>
		private void NoteInsert()
		{
			Match insert = Regex.Match(CommandText, @"^\s*insert\s+into\s+(\w+)", RegexOptions.IgnoreCase);
			if (insert.Success)
			{
				_connection.LastInsertTable = insert.Groups[1].Value;
			}
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand command = CreateSqliteCommand())
			{
				int rows = command.ExecuteNonQuery();
				NoteInsert();
				return rows;
			}
		}

		public override object ExecuteScalar()
		{
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
			{
				return reader.Read() ? reader[0] : null;
			}
		}

		/// <summary>
		/// Reads the whole result into a table, so integers come back as Int32 as from Jet.
		/// </summary>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			DataTable table = new DataTable();
			using (SqliteCommand command = CreateSqliteCommand())
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				for (int i = 0; i < reader.FieldCount; i++)
				{
					table.Columns.Add(reader.GetName(i), typeof(object));
				}
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					for (int i = 0; i < values.Length; i++)
					{
						values[i] = reader[i] is long ? (object)Convert.ToInt32(reader[i]) : reader[i];
					}
					table.Rows.Add(values);
				}
			}
			NoteInsert();
			return table.CreateDataReader();
		}
	}

	internal sealed class OleDbParameter : DbParameter
	{
		public OleDbParameter()
		{
		}

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public override DbType DbType { get; set; }

		public override ParameterDirection Direction { get; set; }

		public override bool IsNullable { get; set; }

		public override string ParameterName { get; set; }

		public override int Size { get; set; }

		public override string SourceColumn { get; set; }

		public override bool SourceColumnNullMapping { get; set; }

		public override DataRowVersion SourceVersion { get; set; }

		public override object Value { get; set; }

		public override void ResetDbType()
		{
			DbType = DbType.String;
		}
	}

	/// <summary>
	/// The parameters of an OleDbCommand, in the order they were added.
	/// </summary>
	internal sealed class OleDbParameterCollection : DbParameterCollection
	{
		private List<DbParameter> _items = new List<DbParameter>();

		public override int Count
		{
			get { return _items.Count; }
		}

		public override object SyncRoot
		{
			get { return _items; }
		}

		public override int Add(object value)
		{
			_items.Add((DbParameter)value);
			return _items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
			{
				Add(value);
			}
		}

		public override void Clear()
		{
			_items.Clear();
		}

		public override bool Contains(object value)
		{
			return _items.Contains((DbParameter)value);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)_items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			return _items.IndexOf((DbParameter)value);
		}

		public override int IndexOf(string parameterName)
		{
			return _items.FindIndex(p => p.ParameterName == parameterName);
		}

		public override void Insert(int index, object value)
		{
			_items.Insert(index, (DbParameter)value);
		}

		public override void Remove(object value)
		{
			_items.Remove((DbParameter)value);
		}

		public override void RemoveAt(int index)
		{
			_items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			_items.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index)
		{
			return _items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return _items[IndexOf(parameterName)];
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			_items[index] = value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			_items[IndexOf(parameterName)] = value;
		}
	}
}
