/*
 * Defines InsertActiveOTPCard, which stores a new OTP active card. It runs InsertActiveCard for
 * the shared ActiveCards row, then inserts the OTP row holding the login count and starting
 * positions under the same card id.
 */
using System;

namespace DRATEVEL
{
    public class DBProcInsertActiveOTPCard : DatabaseProcedure
    {
        public DBProcInsertActiveOTPCard()
            : base(
            "InsertActiveOTPCard",
            new DBColumn_cardId(),
            new DBColumn_idSecurityGroup(),
            new DBColumn_readingMethod(),
            new DBColumn_securePhrase(),
            new DBColumn_logins(),
            new DBColumn_startingPositions()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The shared row is inserted before the OTP row. The OTP INSERT has no column list, so
            // ActiveOTPCards must have exactly three columns, ordered card id, logins, starting
            // positions.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " EXEC " + new DBProcInsertActiveCard().Name + " \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.IdSecurityGroup.ParameterName + ", \n  " +
                        DBTables.ActiveCards.ReadingMethod.ParameterName + ", \n  " +
                        DBTables.ActiveCards.SecurePhrase.ParameterName + "; \n" +
                    " INSERT INTO " + DBTables.ActiveOTPCards.DBName + " VALUES( \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.ActiveOTPCards.Logins.ParameterName + ", \n  " +
                        DBTables.ActiveOTPCards.StartingPositions.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
}
