/*
 * Maps the optional text column color to a string parameter, where a null string becomes a
 * database null, and reads it back as a string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_color : DBColumn {
        public DBColumn_color() :
            base("@color", "color", "text", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value, 
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a string or null; null is stored as a database null.
            par.Value = (object)(string)value ?? DBNull.Value;
            par.DbType = DbType.String;

            return par;
        }

        public string FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // DBNull.ToString returns an empty string, so a color written as null reads back as ""
            // rather than null.
            return reader[Name].ToString();
        }
    }
}
