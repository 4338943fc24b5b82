/*
 * Stores a Card.CardStatus as its int value in the non-null column status and casts it back to the
 * enum on read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_status : DBColumn {
        public DBColumn_status() :
            base("@status", "status", "int", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(SqlCommand sqlCommand,
                                                     object value,
                                                     params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // Casting to CardStatus and then to int stores the enum's underlying number; for
            // example, a member with value 2 is written as 2.
            par.Value = (int)((Card.CardStatus)value);
            par.DbType = DbType.Int32;

            return par;
        }

        public Card.CardStatus FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // Any stored int is accepted, including values with no named member.
            return (Card.CardStatus)((int)reader[Name]);
        }
    }
}
