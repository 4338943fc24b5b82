/*
 * Generates a stored procedure that adds one to a card's printed counter.
 */
namespace DRATEVEL
{
	public class DBProcIncrementPrintedCnt : DatabaseProcedure
	{
		public DBProcIncrementPrintedCnt() : base("IncrementPrintedCnt", new DBColumn[] { new DBColumn_cardId() })
		{
		}

                /// <summary>
                /// The increment is computed inside the UPDATE from the column's current value, so
                /// no separate read is needed. A PrintedCnt of 2 becomes 3, and an unknown card id
                /// changes nothing.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + "UPDATE " + DBTables.Cards.DBName + " SET " + DBTables.Cards.PrintedCnt.Name + "=" + DBTables.Cards.PrintedCnt.Name + "+1 WHERE " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + ";\n"
                                + EndProcedureBody();
                }
	}
}
