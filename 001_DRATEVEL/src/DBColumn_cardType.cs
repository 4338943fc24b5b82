/*
 * Stores a SecurityGroup.TypeOfCard in the non-null int column card_type and reads it back as that
 * enum.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_cardType : DBColumn {
        public DBColumn_cardType() :
            base("@cardType", "card_type", "int", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand, 
                                                object value, 
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            
            // The cast only checks that value is a TypeOfCard; the boxed enum itself becomes the
            // parameter value, with DbType set to Int32.
            par.Value = (SecurityGroup.TypeOfCard)value;
            
            par.DbType = DbType.Int32;

            return par;
        }

        public SecurityGroup.TypeOfCard FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // Any stored int converts, even one that has no named TypeOfCard member; DBNull throws
            // InvalidCastException.
            return (SecurityGroup.TypeOfCard) ((int) reader[Name]);
        }
    }
}
