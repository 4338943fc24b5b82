/*
 * Maps the alert_before int column to an Int32 parameter named @alertBefore.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DRATEVEL {
    public class DBColumn_alertBeforeParameter : DBColumn {
        public DBColumn_alertBeforeParameter() :
            base("@alertBefore", "alert_before", "int", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand, 
                                                object value, 
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed int. Null throws NullReferenceException, and any other boxed
            // type, even a long or short, throws InvalidCastException.
            par.Value = (int) value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            return 0;
        }
    }
}
