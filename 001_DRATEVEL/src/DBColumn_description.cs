/*
 * Maps the optional text column description to a string parameter, where null becomes a database
 * null, and reads it back as a string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_description : DBColumn {
        public DBColumn_description() :
            base("@description", "description", "text", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value, 
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // A null string is stored as a database null.
            par.Value = (object)(string)value ?? DBNull.Value;
            par.DbType = DbType.String;

            return par;
        }

        public string FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // A stored DBNull reads back as an empty string because DBNull.ToString returns "", so
            // null and empty text look the same after a round trip.
            return reader[Name].ToString();
        }
    }
}
