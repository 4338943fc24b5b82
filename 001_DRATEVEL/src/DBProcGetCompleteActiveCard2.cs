/*
 * Generates a stored procedure that returns one card with its active state and security group
 * settings, reading either the multi-use or the one-time tables according to the group's card
 * type. The base receives the procedure name and the card id parameter column. GetCreateCommand
 * assembles an IF/ELSE batch from DBTables names inside the base's header and body markers. Each
 * branch yields a single result set, so a caller gets one shape of row or the other depending on
 * the card.
 */
namespace DRATEVEL {
    public class DBProcGetCompleteActiveCard2 : DatabaseProcedure {

        /// <summary>
        /// Only the card id is declared as a parameter; both branches of the body filter on it.
        /// </summary>
        public DBProcGetCompleteActiveCard2()
            : base("GetCompleteActiveCard2", new DBColumn[] {new DBColumn_cardId()}) {

      }

       /// <summary>
       /// The joins name the active-card and subtype id columns through DBTables.Cards.CardId and
       /// DBTables.SecurityGroups.IdSecurityGroup; this works because ActiveCards, ActiveMTPCards,
       /// ActiveOTPCards and the group subtype tables hold those very column objects, so the names
       /// match.
       /// </summary>
       protected override string GetCreateCommand(params object[] pars) {
            // The probe reads the card type through the active-card row; when it equals 0 the MTP
            // tables are read, otherwise the OTP ones. An unknown card id, or one with no active
            // row, makes the probe NULL, which does not equal 0, so the ELSE branch runs and
            // returns an empty set. The probe has at most one row because CardId is the primary
            // key of the active-card table. A card whose subtype row is missing also yields no
            // rows, since every table is joined by WHERE equality.
            return ProcedureHeader() +
                BeginProcedureBody() + 
                " IF ( \n" +
                "	SELECT " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.CardType.Name + " FROM \n" +
                "		" + DBTables.SecurityGroups.DBName + ", \n" + 
                "		" + DBTables.ActiveCards.DBName + ", \n" +
                "		" + DBTables.Cards.DBName + " \n" +
                "	WHERE \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + " AND \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "."  + DBTables.Cards.CardId.Name + " AND \n" +
                "		" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name  + " = " + DBTables.ActiveCards.DBName + "."  + DBTables.SecurityGroups.IdSecurityGroup.Name  + " \n" +
                "     ) = 0 \n" +
                " BEGIN \n" +
                "	SELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                "		" + DBTables.ActiveMTPCards.DBName + ".*, \n" +
                "		" + DBTables.Cards.DBName + ".*, \n" +
                "		" + DBTables.SecurityGroups.DBName + ".*, \n" +
                "		" + DBTables.MTPSecurityGroups.DBName + ".* \n" +
                "	FROM \n" +
                "		" + DBTables.ActiveCards.DBName + ", \n" +
                "		" + DBTables.ActiveMTPCards.DBName + ", \n" +
                "		" + DBTables.Cards.DBName + ", \n" +
                "		" + DBTables.SecurityGroups.DBName + ", \n" +
                "		" + DBTables.MTPSecurityGroups.DBName + " \n" +
                "	WHERE \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + " AND \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                "		" + DBTables.ActiveMTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                "		" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                "		" + DBTables.MTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                " END \n" +
                " ELSE \n" +
                "  BEGIN \n" +
                " 	SELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                "		" + DBTables.ActiveOTPCards.DBName + ".*, \n" +
                "		" + DBTables.Cards.DBName + ".*, \n" +
                "		" + DBTables.SecurityGroups.DBName + ".*, \n" +
                "		" + DBTables.OTPSecurityGroups.DBName + ".* \n" +
                "	FROM \n" +
                "		" + DBTables.ActiveCards.DBName + ", \n" +
                "		" + DBTables.ActiveOTPCards.DBName + ", \n" +
                "		" + DBTables.Cards.DBName + ", \n" +
                "		" + DBTables.SecurityGroups.DBName + ", \n" +
                "		" + DBTables.OTPSecurityGroups.DBName + " \n" +
                "	WHERE \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.Cards.CardId.ParameterName + " AND \n" +
                "		" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                "		" + DBTables.ActiveOTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                "		" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                "		" + DBTables.OTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                " END \n" +
 
                EndProcedureBody();
        }  
    }
}
