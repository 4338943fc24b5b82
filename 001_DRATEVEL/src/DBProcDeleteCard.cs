/*
 * Generates a stored procedure that retires a card: its active MTP, OTP and ActiveCards rows are
 * deleted, and its Cards row is kept but given status 3.
 */
namespace DRATEVEL
{
	public class DBProcDeleteCard : DatabaseProcedure
	{
		public DBProcDeleteCard() : base("DeleteCard", new DBColumn[] { new DBColumn_cardId() })
		{
		}

                /// <summary>
                /// Status 3 is the value DBProcGetDeletedCards selects and DBProcGetUndeletedCards
                /// excludes, so after this runs the card leaves the second list and joins the
                /// first; the detail rows are removed before ActiveCards, in the same order as
                /// DBProcDeleteActiveCard.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " DELETE FROM "+DBTables.ActiveMTPCards.DBName+" WHERE "+DBTables.ActiveMTPCards.CardId.Name+" = "+DBTables.ActiveMTPCards.CardId.ParameterName+";\n"
                                + " DELETE FROM "+DBTables.ActiveOTPCards.DBName+" WHERE "+DBTables.ActiveOTPCards.CardId.Name+" = "+DBTables.ActiveOTPCards.CardId.ParameterName+";\n"
                                + " DELETE FROM "+DBTables.ActiveCards.DBName+" WHERE "+DBTables.ActiveCards.CardId.Name+" = "+DBTables.ActiveCards.CardId.ParameterName+";\n"
                                + " UPDATE "+DBTables.Cards.DBName+" SET "+DBTables.Cards.Status.Name+"=3 WHERE "+DBTables.Cards.CardId.Name+" = "+DBTables.Cards.CardId.ParameterName+";\n"
                                + EndProcedureBody();
                }
	}
}
