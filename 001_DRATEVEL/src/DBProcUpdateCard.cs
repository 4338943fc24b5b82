/*
 * Defines the stored procedure that rewrites one card row: the constructor gives its name and
 * parameters, and GetCreateCommand returns the SQL that creates it. That SQL is an UPDATE of the
 * cards table keyed on the card id, wrapped in the header and body parts from the base class.
 */
using System;

namespace DRATEVEL
{
    public class DBProcUpdateCard : DatabaseProcedure
    {
        /// <summary>
        /// Ten parameters: the card id that picks the row, plus one for each of the nine columns
        /// the update writes.
        /// </summary>
        public DBProcUpdateCard()
            : base(
            "UpdateCard",
            new DBColumn_cardId(),
            new DBColumn_userId(),
            new DBColumn_content(),
            new DBColumn_secureCode(),
            new DBColumn_flags(),
            new DBColumn_status(),
            new DBColumn_imported(),
            new DBColumn_activated(),
            new DBColumn_expired(),
            new DBColumn_printedCnt()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // All nine columns are overwritten, so a caller must pass every current value, not
            // only the changed ones. A card id that matches no row changes nothing. Every
            // assignment but the last ends in a comma, so a column added at the end must move the
            // comma.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " UPDATE " + DBTables.Cards.DBName + " SET \n" +
                    "\t" + DBTables.Cards.UserId.Name + " = " + DBTables.Cards.UserId.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Content.Name + " = " + DBTables.Cards.Content.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.SecureCode.Name + " = " + DBTables.Cards.SecureCode.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Flags.Name + " = " + DBTables.Cards.Flags.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Status.Name + " = " + DBTables.Cards.Status.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Imported.Name + " = " + DBTables.Cards.Imported.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Activated.Name + " = " + DBTables.Cards.Activated.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.Expired.Name + " = " + DBTables.Cards.Expired.ParameterName + ", \n" +
                    "\t" + DBTables.Cards.PrintedCnt.Name + " = " + DBTables.Cards.PrintedCnt.ParameterName + "\n" +
                " WHERE\n" +
                "\t" + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
