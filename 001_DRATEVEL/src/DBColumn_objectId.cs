/*
 * Stores a byte-array identifier as Base64 text in the varchar(50) primary-key column id_object
 * and decodes it on read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_objectId : DBColumn {
        public DBColumn_objectId() :
            base("@idObject", "id_object", "varchar(50)", 
                                        Constraints.PrimaryKey) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                    SqlCommand sqlCommand,
                                                    object value,
                                                    params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;

            // Base64 takes 4 characters per 3 bytes; for example, {1,2,3} becomes "AQID". So 36
            // bytes give 48 characters, and 37 bytes give 52, more than varchar(50) holds.
            par.Value = Convert.ToBase64String((byte[]) value);
            
            par.DbType = DbType.StringFixedLength;

            return par;
        }

        public byte[] FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // A DBNull becomes null through the as cast, and FromBase64String then throws
            // ArgumentNullException.
            return Convert.FromBase64String(reader[Name] as string);
        }
    }
}
