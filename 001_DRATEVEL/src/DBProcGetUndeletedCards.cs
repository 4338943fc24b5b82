/*
 * Generates a parameterless stored procedure returning every Cards row whose status is not 3, the
 * value DBProcDeleteCard sets. A NULL status is excluded too, since the comparison is not true for
 * NULL.
 */
namespace DRATEVEL
{
	public class DBProcGetUndeletedCards : DatabaseProcedure
	{
		public DBProcGetUndeletedCards() : base("GetUndeletedCards", new DBColumn[] {})
		{
		}

                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                 + " SELECT * FROM \n"
                                 + "  "+DBTables.Cards.DBName +" WHERE "+DBTables.Cards.Status.Name+" != 3;\n"
                                 + EndProcedureBody();
                }
	}
}
