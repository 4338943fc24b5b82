/*
 * Stores the non-null text column secure_code, with parameter name @secure_code, as an encrypted
 * string and decrypts it on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_secureCode : DBColumn {
        public DBColumn_secureCode() :
            base("@secure_code", "secure_code", "text", Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand,
                                            object value, 
                                            params object[] pars) {
            // value must be a string, and pars must supply the entropy string followed by the
            // DataProtectionScope that the base helper casts them to.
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
            // Decrypt must get the same entropy and scope used when writing; a DBNull becomes null
            // through the as cast.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy, 
                                        dataProtectionScope);
        }
    }

}
