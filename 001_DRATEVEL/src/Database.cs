/*
 * Holds one process-wide Database, created once from a connection string, that wraps a single
 * SqlConnection and one SqlCommand sharing one transaction. OpenConnection and CloseConnection
 * calls nest: the first open starts the connection and transaction, and later opens reuse them and
 * raise a depth counter. Each level must call Commit before its CloseConnection. A level that
 * closes without committing rolls the whole transaction back and closes the connection, after
 * which further Commit and nested open calls throw TransactionRolledBack. Only the outermost close
 * actually commits.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class Database {
        private SqlConnection _dbconnection;
        private SqlCommand _sqlCommand;
        /// <summary>
        /// Nesting depth: -1 when nothing is open, 0 for the outermost open, and one higher for
        /// each nested open.
        /// </summary>
        private int _innerConnectionsCount;
        private enum TransactionAction { None, Commit, RollBack };
        /// <summary>
        /// Holds what the current level has asked for: None after each open, Commit after Commit,
        /// and RollBack once any level has rolled back.
        /// </summary>
        private TransactionAction _transactionAction;
        private static Database _database;
        private static string _connectionString;

        public static string GetConnectionString() {
            return _connectionString;
        }

        /// <summary>
        /// Passes straight through to DatabaseProcedure.Execute with the given command and
        /// parameters.
        /// </summary>
        private SqlDataReader ExecuteProcedure(DatabaseProcedure proc,
                                                    SqlCommand sqlCommand,
                                                    params IDbDataParameter[] pars) {
            return proc.Execute(sqlCommand, pars);
        }

        /// <summary>
        /// Only the first call with a non-null string creates the instance. Later calls ignore
        /// their argument and return that instance, and a null string before any creation returns
        /// null.
        /// </summary>
        public static Database CreateDatabase(string connectionString) {
            if (_database == null && connectionString != null) {
                _database = new Database(connectionString);
                _connectionString = connectionString;
            }

            return _database;
        }

        public static Database GetDatabase() {
            return _database;
        }

        private DataProtectionScope _dataProtectionScope = DataProtectionScope.LocalMachine;

        public Database(string connectionString) {
            this._dbconnection = new SqlConnection(connectionString);
            this._sqlCommand = null;
            this._innerConnectionsCount = -1;
            this._transactionAction = TransactionAction.None;
        }

        public SqlCommand OpenConnection() {
            // With no command and no open level, leftover state from an earlier rolled-back
            // transaction is cleared so that a fresh open can start over.
            if (this._sqlCommand == null && this._innerConnectionsCount < 0 ) {
                this._transactionAction = TransactionAction.None;
                this._innerConnectionsCount = -1;
            }

            if (this._transactionAction == TransactionAction.RollBack) {
                // The count is still raised, so the caller's matching CloseConnection lowers it
                // again.
                this._innerConnectionsCount++;
                throw new SNException(
                    SNException.Modules.Database,
                     SNException.ErrorCodes.TransactionRolledBack);
            }

            if (this._innerConnectionsCount < 0) {
                this._dbconnection.Open();

                this._sqlCommand = this._dbconnection.CreateCommand();

                this.StartTransaction();
            }

            this._transactionAction = TransactionAction.None;
            // Example: the first open moves the count from -1 to 0 and opens the connection; a
            // nested open moves it to 1 and reuses the same command and transaction.
            this._innerConnectionsCount++;

            return this._sqlCommand;
        }

        public void CloseConnection() {
            if (this._innerConnectionsCount < 0) {
                this._innerConnectionsCount--;
                throw new SNException(
                    SNException.Modules.Database,
                     SNException.ErrorCodes.TransactionNotOpened);
            }

            try {
                if (this._transactionAction == TransactionAction.None) {
                    this.RollBack();
                }

                // Trace: open, open, Commit, Close leaves the transaction open at depth 0; a
                // further Commit, Close then commits, closes the connection and ends at -1.
                if (this._innerConnectionsCount == 0 || 
                    this._transactionAction == TransactionAction.RollBack) {

                    // Only a Commit made at the outermost level reaches the database. The
                    // connection is closed even when that commit fails.
                    try {
                        if (this._transactionAction == TransactionAction.Commit) {
                            this._sqlCommand.Transaction.Commit();
                        }
                    } finally {
                        this._dbconnection.Close();
                        this._sqlCommand = null;
                    }
                } else {
                    // The enclosing level has not committed yet; it must call Commit on its own.
                    this._transactionAction = TransactionAction.None;
                }
            } finally {
                this._innerConnectionsCount--;
            }
        }

        protected void StartTransaction() {
            this._sqlCommand.Transaction = this._dbconnection.BeginTransaction();
        }

        /// <summary>
        /// Only records the request; the transaction itself is committed by the outermost
        /// CloseConnection.
        /// </summary>
        protected void Commit() {
            if (this._transactionAction == TransactionAction.RollBack) {
                throw new SNException(
                    SNException.Modules.Database,
                     SNException.ErrorCodes.TransactionRolledBack);
            }

            this._transactionAction = TransactionAction.Commit;
        }

        /// <summary>
        /// Rolls back the shared transaction at once, undoing the work of every level, and marks
        /// the state so that later Commit and OpenConnection calls throw.
        /// </summary>
        protected void RollBack() {
            this._sqlCommand.Transaction.Rollback();
            this._transactionAction = TransactionAction.RollBack;
        }

        private void CloseReader(SqlDataReader reader) {
            if (reader != null && !reader.IsClosed) {
                reader.Close();
            }
        }

        /// <summary>
        /// The placeholder date that the activated and expired columns return when the stored value
        /// is DBNull.
        /// </summary>
        public static DateTime NullDateTime() {
            return new DateTime(1990, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Returns cells zeros; for example, 3 gives "000", and zero or a negative count gives an
        /// empty string.
        /// </summary>
        public static string NullStartingPositions(int cells) {
            string str = "";
            for (int i = 0; i < cells; i++) {
                str += "0";
            }

            return str;
        }
    }
}
