/*
 * Maps the boolean setting use_secure_phrase to the non-null int column of that name and reads it
 * back as a bool.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_useSecurePhrase : DBColumn {
        public DBColumn_useSecurePhrase() :
            base("@useSecurePhrase", "use_secure_phrase", "int", 
                                                    Constraints.NotNull){
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value, 
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            
            // value must be a boxed bool, or the cast throws. The bool itself becomes the
            // parameter value, while DbType is Int32.
            par.Value = (bool)value;
            
            par.DbType = DbType.Int32;

            return par;
        }

        public bool FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // Zero reads as false and every other int as true; DBNull throws InvalidCastException.
            return (int)reader[Name] != 0;
        }
    }
}
