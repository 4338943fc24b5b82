/*
 * Stores a byte-array user id as Base64 text in the optional text column id_user and decodes it on
 * read.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DRATEVEL
{
    public class DBColumn_userId : DBColumn
    {
        public DBColumn_userId() :
            base("@idUser", "id_user", "text", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand,
                                            object value,
                                            params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;

            // For example, the bytes {1,2,3} are written as "AQID"; a null array makes
            // ToBase64String throw ArgumentNullException.
            par.Value = Convert.ToBase64String((byte[]) value);

            par.DbType = DbType.String;

            return par;
        }

        public byte[] FromDb(SqlDataReader reader) {
            // A DBNull becomes null through the as cast, and FromBase64String throws
            // ArgumentNullException on null.
            return Convert.FromBase64String(reader[Name] as string);
        }
    }
}
