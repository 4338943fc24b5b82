/*
 * Stores the non-null text column flags as an encrypted string through the base helper and
 * decrypts it on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_flags : DBColumn {
        public DBColumn_flags() :
            base("@flags", "flags", "text", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand,
                                                object value,
                                                params object[] pars) {
            // value must be a string, and pars must hold the entropy string followed by the
            // DataProtectionScope.
            return this.CreateCryptedStringDbParameter(
                sqlCommand,
                value,
                pars
            );
        }

        public string FromDb(
                        SqlDataReader reader,
                        string entropy, 
                        DataProtectionScope dataProtectionScope) {
            // Decryption must use the entropy and scope given when the value was written; a DBNull
            // becomes null through the as cast.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy,
                                        dataProtectionScope);
        }
    }
}
