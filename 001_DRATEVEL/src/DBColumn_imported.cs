/*
 * Maps the datetime column imported to a DateTime parameter named @imported and reads it back as a
 * DateTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_imported : DBColumn {
        public DBColumn_imported() :
            base("@imported", "imported", "datetime", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                    SqlCommand sqlCommand, 
                                                    object value,
                                                    params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // Unboxing null throws NullReferenceException, so value must be a DateTime.
            par.Value = (DateTime)value;
            par.DbType = DbType.DateTime;

            return par;
        }

        public DateTime FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // No DBNull check is made here, unlike activated and expired; a stored null throws
            // InvalidCastException.
            return (DateTime)reader[Name];
        }
    }
}
