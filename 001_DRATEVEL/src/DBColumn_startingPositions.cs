/*
 * Stores the non-null text column starting_positions as an encrypted string through the base
 * helper and decrypts it back to a string on read.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_startingPositions : DBColumn {
        public DBColumn_startingPositions() :
            base("@startingPositions", "starting_positions", "text", 
                                                    Constraints.NotNull) {
        }

        public override IDbDataParameter CreateDbParameter(
                                                SqlCommand sqlCommand,
                                                object value,
                                                params object[] pars) {
            // value must be a string, and pars must carry the entropy string and
            // DataProtectionScope in that order.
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
            // Decryption needs the entropy and scope used at write time; the as cast turns a
            // stored DBNull into null before Decrypt.
            return Cryptography.Decrypt(reader[Name] as string,
                                        entropy, 
                                        dataProtectionScope);
        }
    }
}
