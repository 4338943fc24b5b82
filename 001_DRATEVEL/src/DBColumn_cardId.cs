/*
 * Maps the id_card int primary-key column to an Int32 parameter named @idCard and reads it back as
 * an int.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_cardId : DBColumn {
        public DBColumn_cardId() :
            base("@idCard", "id_card", "int", Constraints.PrimaryKey) {
        }

        public override IDbDataParameter CreateDbParameter(SqlCommand sqlCommand,
                                                     object value,
                                                     params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            par.Value = (int)value;
            par.DbType = DbType.Int32;

            return par;
        }

        public int FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // The unboxing cast needs the stored value to be exactly an Int32; DBNull or another
            // numeric type throws InvalidCastException.
            return (int)reader[Name];
        }
    }
}
