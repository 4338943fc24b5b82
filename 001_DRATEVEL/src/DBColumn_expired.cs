/*
 * Maps the optional datetime column expired to a DateTime parameter named @expired and reads it
 * back, with DBNull turned into Database.NullDateTime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Diagnostics;

namespace DRATEVEL {
    public class DBColumn_expired : DBColumn {
        public DBColumn_expired() :
            base("@expired", "expired", "datetime", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand, 
                                                object value,
                                                params object[] pars) {
            IDbDataParameter par = sqlCommand.CreateParameter();
            par.ParameterName = ParameterName;
            // value must be a boxed DateTime. Null throws NullReferenceException on unboxing, so
            // this method cannot write a database null.
            par.Value = (DateTime)value;
            par.DbType = DbType.DateTime;

            return par;
        }

        /// <summary>
        /// A stored placeholder date and a stored DBNull both return the same DateTime here, so
        /// callers cannot tell them apart.
        /// </summary>
        public DateTime FromDb(SqlDataReader reader) {
            Debug.Assert(reader != null);

            // This optional column can hold DBNull, which reads back as the placeholder date.
            return reader[Name] is DBNull ? Database.NullDateTime() : (DateTime)reader[Name];
        }
    }
}
