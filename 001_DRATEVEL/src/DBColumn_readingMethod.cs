/*
 * Stores the non-null text column reading_method as an encrypted string through the base helper
 * and decrypts it back to a string on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_readingMethod : DBColumn {
        public DBColumn_readingMethod() :
            base("@readingMethod", "reading_method", "text",
                                        Constraints.NotNull) { }

        public override IDbDataParameter CreateDbParameter(
                                                        SqlCommand sqlCommand, 
                                                        object value,
                                                        params object[] pars) {
            // value must be a string, and pars must carry the entropy string at index 0 and the
            // DataProtectionScope at index 1.
            return this.CreateCryptedStringDbParameter(
                sqlCommand,
                value,
                pars
            );
        }

        public string FromDb(SqlDataReader reader,
                             string entropy, 
                             DataProtectionScope dataProtectionScope) {
            // The entropy and scope passed here must be the ones used when the value was written.
            // A DBNull reaches Decrypt as null because of the as cast.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy, 
                                        dataProtectionScope);
        }
    }
}
