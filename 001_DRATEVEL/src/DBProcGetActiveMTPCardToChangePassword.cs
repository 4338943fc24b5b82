/*
 * Generates a stored procedure that lists activated MTP cards whose last password change is older
 * than their group allows, with a cut-off value as its only parameter. Each row carries every
 * column of all five joined tables.
 */
namespace DRATEVEL
{
	public class DBProcGetActiveMTPCardToChangePassword : DatabaseProcedure
	{
		public DBProcGetActiveMTPCardToChangePassword() : base("GetActiveMTPCardToChangePassword", new DBColumn[] { new DBColumn_passwordChanged() })
		{
		}

                /// <summary>
                /// The FROM list with WHERE equalities acts as an inner join. A card appears only
                /// if it has Cards, ActiveCards and ActiveMTPCards rows, its group exists in both
                /// SecurityGroups and MTPSecurityGroups, its status equals
                /// Card.CardStatus.Activated, and its group's card type equals
                /// SecurityGroup.TypeOfCard.MTP_GINA. Both enum values are written into the
                /// procedure text as integers when it is generated. The last test is strict: with
                /// PasswordChanged 100 and MaxPasswordAge 30, a parameter of 131 selects the card
                /// (130 &lt; 131) but 130 does not.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + "\tSELECT \n\t\t * \n\t  FROM \n"
                                + "\t\t"+DBTables.Cards.DBName+", \n"
                                + "\t\t"+DBTables.ActiveCards.DBName+", \n"
                                + "\t\t"+DBTables.SecurityGroups.DBName+", \n"
                                + "\t\t"+DBTables.ActiveMTPCards.DBName+", \n"
                                + "\t\t"+DBTables.MTPSecurityGroups.DBName+" \n"
                                + "\t  WHERE \n"
                                + "\t\t"+DBTables.Cards.DBName+"."+DBTables.Cards.Status.Name+" = "+(int)Card.CardStatus.Activated+" AND \n"
                                + "\t\t"+DBTables.Cards.DBName+"."+DBTables.Cards.CardId.Name+" = "+DBTables.ActiveCards.DBName+"."+DBTables.ActiveCards.CardId.Name+" AND \n"
                                + "\t\t"+DBTables.ActiveMTPCards.DBName+"."+DBTables.ActiveMTPCards.CardId.Name+" = "+DBTables.ActiveCards.DBName+"."+DBTables.ActiveCards.CardId.Name+" AND \n"
                                + "\t\t"+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.ActiveCards.DBName+"."+DBTables.ActiveCards.IdSecurityGroup.Name+" AND \n"
                                + "\t\t"+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.CardType.Name+" = "+(int)SecurityGroup.TypeOfCard.MTP_GINA+" AND \n"
                                + "\t\t"+DBTables.MTPSecurityGroups.DBName+"."+DBTables.MTPSecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" AND \n"
                                + "\t\t"+DBTables.ActiveMTPCards.DBName+"."+DBTables.ActiveMTPCards.PasswordChanged.Name+" + "+DBTables.MTPSecurityGroups.DBName+"."+DBTables.MTPSecurityGroups.MaxPasswordAge.Name+" < "+DBTables.ActiveMTPCards.PasswordChanged.ParameterName+" \n"
                                + EndProcedureBody();
                }
	}
}
