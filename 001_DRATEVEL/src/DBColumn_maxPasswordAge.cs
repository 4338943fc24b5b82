/*
 * Maps the non-null int column max_password_age to an Int32 parameter named @maxPasswordAge and
 * reads it back as an int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_maxPasswordAge : DBColumn {
        public DBColumn_maxPasswordAge() :
            base("@maxPasswordAge", "max_password_age", "int", 
                                                    Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand,
                                                object value,
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed int; null throws NullReferenceException, and any other boxed
            // numeric type throws InvalidCastException.
            par.Value = (int)value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);
            // The stored value must be an Int32; DBNull or another type throws
            // InvalidCastException.
            return (int)reader[Name];
        }
    }
}
