/*
 * Generates a stored procedure that removes every active-card record for one card id, leaving the
 * Cards row itself in place.
 */
namespace DRATEVEL
{
	public class DBProcDeleteActiveCard : DatabaseProcedure
	{
		public DBProcDeleteActiveCard() : base("DeleteActiveCard", new DBColumn[] { new DBColumn_cardId() })
		{
		}

                /// <summary>
                /// The MTP and OTP detail rows go first and the ActiveCards row last, so no detail
                /// row outlives its ActiveCards entry; a card id with no row in one of these tables
                /// simply deletes nothing there.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " DELETE FROM "+DBTables.ActiveMTPCards.DBName+" WHERE "+DBTables.ActiveMTPCards.CardId.Name+" = "+DBTables.ActiveMTPCards.CardId.ParameterName+";\n"
                                + " DELETE FROM "+DBTables.ActiveOTPCards.DBName+" WHERE "+DBTables.ActiveOTPCards.CardId.Name+" = "+DBTables.ActiveOTPCards.CardId.ParameterName+";\n"
                                + " DELETE FROM "+DBTables.ActiveCards.DBName+" WHERE "+DBTables.ActiveCards.CardId.Name+" = "+DBTables.ActiveCards.CardId.ParameterName+";\n"
                                + EndProcedureBody();
                }
	}
}
