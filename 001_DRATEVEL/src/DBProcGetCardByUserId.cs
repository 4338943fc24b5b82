/*
 * Defines the stored procedure GetCardByUserId, which returns every column of the Cards rows whose
 * user id matches its single parameter.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetCardByUserId : DatabaseProcedure
    {
        public DBProcGetCardByUserId()
            : base(
            "GetCardByUserId",
            new DBColumn_userId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The match uses LIKE, not =. A parameter containing % or _ matches a pattern and can
            // return several users' cards, while one without them behaves as an equality test.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM \n" +
                        "  " + DBTables.Cards.DBName + " \n" +
                        " WHERE \n" +
                        "  " + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
