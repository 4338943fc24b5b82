/*
 * Stores an int as its decimal text, encrypted, in the non-null text column starting_column, and
 * turns it back into an int on read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace DRATEVEL {
    public class DBColumn_startingColumn : DBColumn {
        public DBColumn_startingColumn() :
            base("@startingColumn", "starting_column", "text", 
                                                    Constraints.NotNull) { }

        public override IDbDataParameter CreateDbParameter(
                                            SqlCommand sqlCommand, 
                                            object value, 
                                            params object[] pars) {
            // For example, value 7 is encrypted as the string "7". Only pars[0] and pars[1] are
            // forwarded, so any further items are dropped, and fewer than two throw
            // IndexOutOfRangeException.
            return this.CreateCryptedStringDbParameter(
                sqlCommand,
                ((int)value).ToString(),
                pars.GetValue(0),
                pars.GetValue(1)
            );
        }

        public int FromDb(
                        SqlDataReader reader,
                        string entropy, 
                        DataProtectionScope dataProtectionScope) {
            string str = Cryptography.Decrypt(reader[Name] as string,
                                                entropy,
                                                dataProtectionScope);

            // Convert.ToInt32 throws FormatException if the decrypted text is not a decimal
            // integer.
            return Convert.ToInt32(str);
        }
    }
}
