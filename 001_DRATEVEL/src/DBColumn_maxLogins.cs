/*
 * Maps the non-null int column max_logins to an Int32 parameter named @maxLogins and reads it back
 * as an int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_maxLogins : DBColumn {
        public DBColumn_maxLogins() :
            base("@maxLogins", "max_logins", "int", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                    SqlCommand sqlCommand, 
                                                    object value, 
                                                    params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed int; null throws NullReferenceException, and a long or short
            // throws InvalidCastException.
            par.Value = (int)value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // The unboxing cast requires an Int32 in the row; DBNull throws InvalidCastException.
            return (int)reader[Name];
        }
    }
}
