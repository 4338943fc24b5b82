/*
 * Defines the stored procedure that stores one active OTP card's login count and starting
 * positions, matched by card id. GetCreateCommand builds its creation SQL from the table's column
 * and parameter names.
 */
using System;

namespace DRATEVEL
{
    public class DBProcUpdateOTPActiveCard : DatabaseProcedure
    {
        public DBProcUpdateOTPActiveCard()
            : base(
            "UpdateOTPActiveCard",
            new DBColumn_cardId(),
            new DBColumn_logins(),
            new DBColumn_startingPositions()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Both columns are written together, so the caller must pass the current value of the
            // one it is not changing.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.ActiveOTPCards.DBName + " SET \n" +
                    "\t" + DBTables.ActiveOTPCards.Logins.Name + " = " + DBTables.ActiveOTPCards.Logins.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveOTPCards.StartingPositions.Name + " = " + DBTables.ActiveOTPCards.StartingPositions.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.ActiveOTPCards.CardId.Name + " = " + DBTables.ActiveOTPCards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
