/*
 * Maps the non-null int column printed_count, with parameter name @printedCnt, to an Int32
 * parameter and reads it back as an int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_printedCnt : DBColumn {
        public DBColumn_printedCnt() :
            base("@printedCnt", "printed_count", "int", Constraints.NotNull){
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

            // Unboxing requires an Int32 in the row; DBNull throws InvalidCastException.
            return (int)reader[Name];
        }
    }
}
