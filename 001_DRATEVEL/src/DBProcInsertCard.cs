/*
 * Defines InsertCard, which adds one Cards row from ten parameters: card id, user id, content,
 * secure code, flags, status, the imported, activated and expired values, and a printed count.
 */
using System;

namespace DRATEVEL
{
    public class DBProcInsertCard : DatabaseProcedure
    {
        public DBProcInsertCard()
            : base(
            "InsertCard",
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
            // Unlike the active-card inserts, this one names its target columns. Cards may
            // therefore hold further columns, which take their defaults. The values must still
            // appear in the same order as the names: swapping two entries in only one list stores
            // values in the wrong columns, and where the types convert this raises no error.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +

                    " INSERT INTO " + DBTables.Cards.DBName + "( \n  " +
                        DBTables.Cards.CardId.Name + ",\n  " +
                        DBTables.Cards.UserId.Name + ", \n  " +
                        DBTables.Cards.Content.Name + ", \n  " +
                        DBTables.Cards.SecureCode.Name + ", \n" +
                        "  " + DBTables.Cards.Flags.Name + ", \n" +
                        "  " + DBTables.Cards.Status.Name + ", \n" +
                        "  " + DBTables.Cards.Imported.Name + ", \n" +
                        "  " + DBTables.Cards.Activated.Name + ", \n" +
                        "  " + DBTables.Cards.Expired.Name + ", \n" +
                        "  " + DBTables.Cards.PrintedCnt.Name + ") \n" +
                    "   VALUES( \n  " +
                        DBTables.Cards.CardId.ParameterName + ", \n  " +
                        DBTables.Cards.UserId.ParameterName + ", \n  " +
                        DBTables.Cards.Content.ParameterName + ", \n  " +
                        DBTables.Cards.SecureCode.ParameterName + ", \n  " +
                        DBTables.Cards.Flags.ParameterName + ", \n  " +
                        DBTables.Cards.Status.ParameterName + ", \n  " +
                        DBTables.Cards.Imported.ParameterName + ", \n  " +
                        DBTables.Cards.Activated.ParameterName + ", \n  " +
                        DBTables.Cards.Expired.ParameterName + ", \n  " +
                        DBTables.Cards.PrintedCnt.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
}
