/*
 * Defines the stored procedure GetActiveCard, which takes a card id and returns every column of
 * the ActiveCards rows holding that id.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetActiveCard : DatabaseProcedure
    {
        public DBProcGetActiveCard()
            : base(
            "GetActiveCard",
            new DBColumn_cardId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The filter names the Cards table's CardId column while reading ActiveCards, so both
            // tables must use the same column name.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM " + DBTables.ActiveCards.DBName + "\n" +
                    " WHERE \n" +
                    "  " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
