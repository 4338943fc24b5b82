/*
 * Generates a stored procedure that stores the RowAlerted value for an active MTP card, given the
 * card id and the new value.
 */
namespace DRATEVEL
{
	public class DBProcUpdateActiveMTPCardAlertUser : DatabaseProcedure
	{
		public DBProcUpdateActiveMTPCardAlertUser() : base("UpdateActiveMTPCardAlertUser", new DBColumn[] {
			new DBColumn_cardId(),
			new DBColumn_rowAlerted() })
		{
		}

                /// <summary>
                /// Only RowAlerted changes. Unlike DBProcActiveMTPCardPasswordChanged, CurrentRow
                /// and PasswordChanged are left as they are, and a card id with no ActiveMTPCards
                /// row updates nothing.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + "UPDATE " + DBTables.ActiveMTPCards.DBName + " \n"
                                + " SET " + DBTables.ActiveMTPCards.RowAlerted.Name + "=" + DBTables.ActiveMTPCards.RowAlerted.ParameterName + " \n"
                                + " WHERE " + DBTables.ActiveMTPCards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + ";\n"
                                + EndProcedureBody();
                }
	}
}
