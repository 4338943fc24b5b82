/*
 * Maps the non-null int column row_alterted, with parameter name @rowAlerted, to an Int32
 * parameter and reads it back as an int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_rowAlerted : DBColumn {
        public DBColumn_rowAlerted() :
            base("@rowAlerted", "row_alterted", "int", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                    SqlCommand sqlCommand,
                                                    object value, 
                                                    params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed int; null throws NullReferenceException, and other boxed types
            // throw InvalidCastException.
            par.Value = (int)value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // The row must hold an Int32; DBNull or another numeric type throws
            // InvalidCastException.
            return (int)reader[Name];
        }
    }
}
