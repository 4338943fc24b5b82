/*
 * Defines the stored procedure that updates the row-tracking state of one active MTP card. The
 * constructor gives its name and five parameters, and GetCreateCommand returns the SQL that
 * creates it.
 */
using System;

namespace DRATEVEL
{
    public class DBProcUpdateMTPActiveCard : DatabaseProcedure
    {
        public DBProcUpdateMTPActiveCard()
            : base(
            "UpdateMTPActiveCard",
            new DBColumn_cardId(),
            new DBColumn_currentRow(),
            new DBColumn_startingColumn(),
            new DBColumn_passwordChanged(),
            new DBColumn_rowAlerted()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Sets the four state columns from their parameters and matches the row by card id
            // only. The SET list runs in a different order from the constructor's parameters, and
            // each line but the last ends with a comma.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.ActiveMTPCards.DBName + " SET \n" +
                    "\t" + DBTables.ActiveMTPCards.CurrentRow.Name + " = " + DBTables.ActiveMTPCards.CurrentRow.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.StartingColumn.Name + " = " + DBTables.ActiveMTPCards.StartingColumn.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.RowAlerted.Name + " = " + DBTables.ActiveMTPCards.RowAlerted.ParameterName + ", \n" +
                    "\t" + DBTables.ActiveMTPCards.PasswordChanged.Name + " = " + DBTables.ActiveMTPCards.PasswordChanged.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.ActiveMTPCards.CardId.Name + " = " + DBTables.ActiveMTPCards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
