/*
 * Defines the stored procedure GetCardByCardId, which returns every column of the Cards rows whose
 * card id equals its single parameter.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetCardByCardId : DatabaseProcedure
    {
        public DBProcGetCardByCardId()
            : base(
            "GetCardByCardId",
            new DBColumn_cardId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The header and the body start and end come from DatabaseProcedure. Only the SELECT
            // between them is built here, from the DBTables names, so renaming a column there
            // changes the generated text.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM \n" +
                        "  " + DBTables.Cards.DBName + " \n" +
                        " WHERE \n" +
                        "  " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
