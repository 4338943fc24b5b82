/*
 * Stores the non-null text column content as an encrypted string through the base helper and
 * decrypts it on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_content : DBColumn {
        public DBColumn_content() :
            base("@content", "content", "text", Constraints.NotNull) { }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value,
                                            params object[] pars) {
            // value must be a string, and pars must supply the entropy string and
            // DataProtectionScope that the base helper expects.
            return this.CreateCryptedStringDbParameter(
                sqlCommand,
                value,
                pars
            );
        }

        public string FromDb(SqlDataReader reader,
                             string entropy, 
                             DataProtectionScope dataProtectionScope) {
            // Reading needs the same entropy and scope that were used for writing. The as cast
            // turns a DBNull into null before Decrypt sees it.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy, 
                                        dataProtectionScope);
        }
    }
}
