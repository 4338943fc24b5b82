/*
 * Wraps one database connection plus an optional current transaction. Every command run through
 * ExecuteNonQuery or Execute is bound to both, so statements issued between BeginTransaction and
 * Commit or Rollback share that transaction. Once either call ends it, later commands run without
 * one.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;

namespace DRATEVEL
{
	public class SNDatabase
	{
		#region members
		private DbConnection _connection;
		private DbTransaction _transaction;
		#endregion

		#region properties

		public DbConnection Connection
		{
			get
			{
				return _connection;
			}
			set
			{
				_connection = value;
			}
		}

		private DbTransaction Transaction
		{
			get
			{
				return _transaction;
			}
			set
			{
				_transaction = value;
			}
		}

		#endregion

		#region Constructors
		public SNDatabase(string connectionString)
		{
			// A null connection string leaves Connection unset, so commands cannot run until
			// Reconnect is called.
			if (connectionString != null)
			{
				Reconnect(connectionString);
			}
		}

		#endregion

		#region Private functions
		internal void Reconnect(string connectionString)
		{
			connectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sndb.mdb";
			Connection = new OleDbConnection(connectionString);
			Connection.Open();

			// A transaction begun on an earlier connection is no longer tracked.
			Transaction = null;
		}
		#endregion

		#region Global functions

		public static bool IsIPAddress(string str)
		{
			string[] splitValues = str.Split(':');
			System.Text.RegularExpressions.Regex ipAddressRegex = new System.Text.RegularExpressions.Regex(@"^([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])$");
			System.Text.RegularExpressions.Regex portRegex = new System.Text.RegularExpressions.Regex(@"\d");

			return (splitValues.Length == 2 && (ipAddressRegex.IsMatch(splitValues[0])) && (portRegex.IsMatch(splitValues[1])));
		}

		public void BeginTransaction()
		{
			Transaction = Connection.BeginTransaction();
		}

		/// <summary>
		/// Calling Commit or Rollback without BeginTransaction throws NullReferenceException, since
		/// Transaction is null.
		/// </summary>
		public void Commit()
		{
			Transaction.Commit();
			Transaction = null;
		}

		public void Rollback()
		{
			Transaction.Rollback();
			Transaction = null;
		}

		public int ExecuteNonQuery(DbCommand dbCommand)
		{
			dbCommand.Connection = Connection;
			dbCommand.Transaction = Transaction;
			return dbCommand.ExecuteNonQuery();
		}

		public int ExecuteNonQuery(String sqlText)
		{
			return ExecuteNonQuery(new OleDbCommand(sqlText));
		}

		public List<Dictionary<string, object>> Execute(DbCommand dbCommand)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			DbDataReader dbReader = null;
			try
			{
				dbCommand.Connection = Connection;
				dbCommand.Transaction = Transaction;
				dbReader = dbCommand.ExecuteReader();
				if (dbReader == null)
				{
					return list;
				}

				// Each row becomes a dictionary keyed by column name; a repeated name keeps the
				// later column's value, and database nulls stay as DBNull.Value.
				while (dbReader.Read())
				{
					Dictionary<string, object> values = new Dictionary<string, object>();

					for (int i = 0; i != dbReader.FieldCount; ++i)
					{
						values[dbReader.GetName(i)] = dbReader[i];
					}

					list.Add(values);
				}
			}
			finally
			{
				// The reader is closed even when reading throws, leaving the connection free for
				// the next command.
				if (dbReader != null)
				{
					dbReader.Close();
				}
			}

			return list;
		}

		public List<Dictionary<string, object>> Execute(String sqlText)
		{
			return Execute(new OleDbCommand(sqlText));
		}
		#endregion
	}
}
