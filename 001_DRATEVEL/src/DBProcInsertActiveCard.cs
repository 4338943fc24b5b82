/*
 * Defines InsertActiveCard, which adds one ActiveCards row from a card id, a security group id, a
 * reading method and a secure phrase.
 */
using System;

namespace DRATEVEL
{
    public class DBProcInsertActiveCard : DatabaseProcedure
    {
        public DBProcInsertActiveCard()
            : base(
            "InsertActiveCard",
            new DBColumn_cardId(),
            new DBColumn_idSecurityGroup(),
            new DBColumn_readingMethod(),
            new DBColumn_securePhrase()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The INSERT has no column list, so the four values fill the table's columns by
            // position. The column order of ActiveCards must be card id, group id, reading method,
            // secure phrase, and it must have no other columns. InsertActiveMTPCard and
            // InsertActiveOTPCard run this procedure by name.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " INSERT INTO " + DBTables.ActiveCards.DBName + " VALUES (\n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.IdSecurityGroup.ParameterName + ", \n  " +
                        DBTables.ActiveCards.ReadingMethod.ParameterName + ", \n  " +
                        DBTables.ActiveCards.SecurePhrase.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
}
