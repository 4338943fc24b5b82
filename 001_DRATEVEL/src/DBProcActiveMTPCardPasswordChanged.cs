/*
 * Builds the SQL for a stored procedure that records a password change on an active MTP card,
 * taking a card id and a new password-changed value.
 */
namespace DRATEVEL
{
	public class DBProcActiveMTPCardPasswordChanged : DatabaseProcedure
	{
		public DBProcActiveMTPCardPasswordChanged() : base("ActiveMTPCardPasswordChanged", new DBColumn[] {
			new DBColumn_cardId(),
			new DBColumn_passwordChanged() })
		{
		}

                /// <summary>
                /// Sets PasswordChanged to the passed value and, in the same statement, adds one to
                /// CurrentRow, so a row at CurrentRow 4 moves to 5; a card id with no
                /// ActiveMTPCards row updates nothing.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + "UPDATE " + DBTables.ActiveMTPCards.DBName + " \n"
                                + " SET " + DBTables.ActiveMTPCards.CurrentRow.Name + "=" + DBTables.ActiveMTPCards.CurrentRow.Name + " + 1, \n\t"
                                + DBTables.ActiveMTPCards.PasswordChanged.Name + "=" + DBTables.ActiveMTPCards.PasswordChanged.ParameterName + " \n"
                                + " WHERE " + DBTables.ActiveMTPCards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + ";\n"
                                + EndProcedureBody();
                }
	}
}
