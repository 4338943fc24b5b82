/*
 * Maps the boolean setting use_secure_code to the non-null int column of that name and reads it
 * back as a bool.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_useSecureCode : DBColumn {
        public DBColumn_useSecureCode() :
            base("@useSecureCode", "use_secure_code", "int", Constraints.NotNull){
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand, 
                                                object value, 
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            
            // value must be a boxed bool. The boxed bool, not a number, goes into the parameter,
            // with DbType set to Int32.
            par.Value = (bool)value;
            
            par.DbType = DbType.Int32;

            return par;
        }

        public bool FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // Any nonzero int reads as true, so 2 gives true; DBNull throws InvalidCastException.
            return (int)reader[Name] != 0;
        }
    }
}
