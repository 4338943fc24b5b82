/*
 * Stores the optional text column secure_phrase as an encrypted string through the base helper and
 * decrypts it on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_securePhrase : DBColumn {
        public DBColumn_securePhrase() :
            base("@securePhrase", "secure_phrase", "text", Constraints.None) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                       SqlCommand sqlCommand,
                                                       object value,
                                                       params object[] pars)
        {
            // value must be a string, and pars must hold the entropy string at index 0 and the
            // DataProtectionScope at index 1, or the base helper's casts and indexing throw.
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
            // The same entropy and scope as at write time are needed; a stored DBNull is handed to
            // Decrypt as null by the as cast.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy, 
                                        dataProtectionScope);
        }
    }
}
