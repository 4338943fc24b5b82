namespace DRATEVEL {
    /// <summary>
    /// Procedure taking a card id and an expiry value.
    /// </summary>
    public class DBProcExpireCard : DatabaseProcedure {
        public DBProcExpireCard()
            : base("ExpireCard", new DBColumn[] {new DBColumn_cardId(), new DBColumn_expired()}) {
        }      

       /// <summary>
       /// Sets the card's status to Expired and stamps the given expiry value; only the row whose
       /// id matches the parameter changes, and an unknown id updates nothing.
       /// </summary>
       protected override string GetCreateCommand(params object[] pars) {
            return ProcedureHeader() + 
                BeginProcedureBody() + 
                "UPDATE " + DBTables.Cards.DBName + "\n" +
                "	SET " + DBTables.Cards.Status.Name + " = " + (int)Card.CardStatus.Expired + ", \n" + 
                "		" + DBTables.Cards.Expired.Name + " = " + DBTables.Cards.Expired.ParameterName + " \n" +
                " WHERE " + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + ";\n" +
                EndProcedureBody();
        }
    }
}
