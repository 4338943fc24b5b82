/*
 * Maps the non-null text column name to a string parameter named @name and reads it back as a
 * string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_name : DBColumn {
        public DBColumn_name() :
            base("@name", "name", "text", Constraints.NotNull) { }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value, 
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // A null string is passed on as a null reference, not as DBNull.Value; a non-string
            // value throws InvalidCastException.
            par.Value = (string)value;
            par.DbType = DbType.String;

            return par;
        }

        public string FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // A DBNull would read back as an empty string, since DBNull.ToString returns "".
            return reader[Name].ToString();
        }
    }
}
