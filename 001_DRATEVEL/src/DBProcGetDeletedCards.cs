/*
 * Generates a parameterless stored procedure that returns every Cards row, with all columns, whose
 * status is 3, the value DBProcDeleteCard assigns.
 */
namespace DRATEVEL
{
	public class DBProcGetDeletedCards : DatabaseProcedure
	{
		public DBProcGetDeletedCards() : base("GetDeletedCards", new DBColumn[] {})
		{
		}

                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                 + " SELECT * FROM \n"
                                 + "  "+DBTables.Cards.DBName +" WHERE "+DBTables.Cards.Status.Name+" = 3;\n"
                                 + EndProcedureBody();
                }
	}
}
