/*
 * Maps the non-null int column logins to an Int32 parameter named @logins and reads it back as an
 * int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_logins : DBColumn {
        public DBColumn_logins() :
            base("@logins", "logins", "int", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand,
                                            object value, 
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed int, not null and not another numeric type, or the unboxing
            // cast throws.
            par.Value = (int)value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // Throws InvalidCastException if the row holds anything but an Int32, DBNull included.
            return (int)reader[Name];
        }
    }

}
