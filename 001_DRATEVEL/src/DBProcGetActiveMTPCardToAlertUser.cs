/*
 * Generates the CREATE text for a stored procedure that finds activated multi-use cards whose
 * password is close to its maximum age. The constructor passes the procedure name and its two
 * parameter columns to the DatabaseProcedure base. GetCreateCommand splices table and column names
 * from the shared DBTables registry into the SQL, between the header and body markers that the
 * base supplies.
 */
namespace DRATEVEL {
    public class DBProcGetActiveMTPCardToAlertUser : DatabaseProcedure {
        /// <summary>
        /// Static and shared by every instance, so the parameter column passed to the base
        /// constructor is the same object whose ParameterName the query text refers to.
        /// </summary>
        static public DBColumn_alertBeforeParameter AlertBefore = new DBColumn_alertBeforeParameter();
        public DBProcGetActiveMTPCardToAlertUser()
            : base("GetActiveMTPCardToAlertUser", new DBColumn[] {new DBColumn_passwordChanged(), AlertBefore}) {
        }      

       /// <summary>
       /// Selects active multi-use cards (status Activated, group type MTP_GINA) whose password has
       /// not yet aged out at the given time but falls within the alert window before it. Example:
       /// changed at day 10, max age 30, alert 5, passed day 36: 40 &gt;= 36 and 35 &lt; 36, so the
       /// card is returned.
       /// </summary>
       protected override string GetCreateCommand(params object[] pars) {
			// The five tables are joined through WHERE equalities rather than JOIN clauses, so a
			// card lacking a row in any of the active, active-MTP or MTP group tables is dropped;
			// SELECT * returns the columns of all five tables side by side.
			return ProcedureHeader() + 
                BeginProcedureBody() +
                "	SELECT \n" +
                "		 * \n" +
                "	  FROM \n" +
                "		" + DBTables.Cards.DBName + ", \n" +
                "		" + DBTables.ActiveCards.DBName + ", \n" +
                "		" + DBTables.SecurityGroups.DBName + ", \n" +
                "		" + DBTables.ActiveMTPCards.DBName + ", \n" +
                "		" + DBTables.MTPSecurityGroups.DBName + " \n" +
                "	  WHERE \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.Status.Name + " = " + (int)Card.CardStatus.Activated + " AND \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.ActiveCards.CardId.Name + " AND \n" +
                "		" + DBTables.ActiveMTPCards.DBName + "." + DBTables.ActiveMTPCards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.ActiveCards.CardId.Name + " AND \n" +
                "		" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.ActiveCards.IdSecurityGroup.Name + " AND \n" +
                "		" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.CardType.Name + " = " + (int)SecurityGroup.TypeOfCard.MTP_GINA + " AND \n" +
                "		" + DBTables.MTPSecurityGroups.DBName + "." + DBTables.MTPSecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                "		" + DBTables.ActiveMTPCards.DBName + "." + DBTables.ActiveMTPCards.PasswordChanged.Name + " + " + DBTables.MTPSecurityGroups.DBName + "." + DBTables.MTPSecurityGroups.MaxPasswordAge.Name + " >= " + DBTables.ActiveMTPCards.PasswordChanged.ParameterName + " AND \n" +
                "		" + DBTables.ActiveMTPCards.DBName + "." + DBTables.ActiveMTPCards.PasswordChanged.Name + " + " + DBTables.MTPSecurityGroups.DBName + "." + DBTables.MTPSecurityGroups.MaxPasswordAge.Name + " - " + AlertBefore.ParameterName + " < " + DBTables.ActiveMTPCards.PasswordChanged.ParameterName + " \n" +
                EndProcedureBody();
		}
    }
}
