/*
 * Maps the datetime column passwordChanged to a DateTime parameter named @passwordChanged and
 * reads it back as a DateTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_passwordChanged : DBColumn {
        public DBColumn_passwordChanged() :
            base("@passwordChanged", "passwordChanged", "datetime", 
                                                Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand, 
                                                object value,
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed DateTime; null throws NullReferenceException on unboxing.
            par.Value = (DateTime)value;
            par.DbType = DbType.DateTime;

            return par;
        }

        public DateTime FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // No DBNull check is made, so a row with a null passwordChanged throws
            // InvalidCastException rather than returning Database.NullDateTime.
            return (DateTime)reader[Name];
        }
    }
}
