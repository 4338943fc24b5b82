/*
 * Describes one database column: its SQL name, its @-prefixed parameter name, its SQL type text
 * and its constraint flags, all fixed by the subclass constructor. Each subclass implements
 * CreateDbParameter to turn a value into a typed parameter on a given SqlCommand, and usually adds
 * a FromDb that reads the same column back by Name. String columns that are stored encrypted go
 * through the protected helper, which wraps Cryptography.Encrypt. DatabaseProcedure reads
 * ParameterName and SQLDataType when it writes procedure headers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public abstract class DBColumn {
        private string _parameterName;
        private string _name;
        private string _sqlDataType;
        /// <summary>
        /// Null until a caller sets BelongsTo; the constructor leaves it unset.
        /// </summary>
        private DatabaseTable _belongsTo;
        private Constraints _constraints;

        /// <summary>
        /// pars carries column-specific extras; the encrypted columns expect an entropy string at
        /// index 0 and a DataProtectionScope at index 1.
        /// </summary>
        public abstract IDbDataParameter CreateDbParameter(SqlCommand sqlCommand,
                                                     object value,
                                                     params object[] pars);

        public DatabaseTable BelongsTo {
            get {
                return _belongsTo;
            }

            set {
                _belongsTo = value;
            }
        }

        public Constraints ColumnConstraints {
            get {
                return _constraints;
            }

            private set {
                _constraints = value;
            }
        }

        public DBColumn(string parameterName,
                        string name,
                        string sqlDataType,
                        Constraints constraints) {

            this.ParameterName = parameterName;
            this.Name = name;
            this.SQLDataType = sqlDataType;
            this.ColumnConstraints = constraints;
        }

        public string ParameterName {
            get {
                return this._parameterName;
            }
            private set {
                this._parameterName = value;
            }
        }
        public string Name {
            get {
                return this._name;
            }
            private set {
                this._name = value;
            }
        }
        public string SQLDataType {
            get {
                return this._sqlDataType;
            }
            private set {
                this._sqlDataType = value;
            }
        }

        /// <summary>
        /// The values are powers of two, so they can be combined with |; for example, PrimaryKey |
        /// NotNull is 3.
        /// </summary>
        public enum Constraints : int {
            None = 0,
            PrimaryKey = 1,
            NotNull = 2,
            Identity = 4
        }

        /// <summary>
        /// value must be a string, and pars must hold at least two items: the entropy string first,
        /// then a DataProtectionScope. Fewer items throw IndexOutOfRangeException, and wrong types
        /// throw InvalidCastException from the casts.
        /// </summary>
        protected IDbDataParameter CreateCryptedStringDbParameter(
                                            SqlCommand sqlCommand,
                                            object value,
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            
            par.Value = Cryptography.Encrypt(
                (string)value,
                (string)pars.GetValue(0),
                (DataProtectionScope)(pars.GetValue(1))
            );

            par.DbType = DbType.String;

            return par;
        }
    }
}
