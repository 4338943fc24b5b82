/*
 * Defines GetCompleteActiveCard, which returns a user's active card in one row set. The card is
 * joined with its Cards row, its security group and the card-type-specific card and group tables.
 * The procedure first reads the card type of the group linked to the active card. When that type
 * is 0 it joins the MTP tables (ActiveMTPCards, MTPSecurityGroups); for any other value it joins
 * the OTP tables (ActiveOTPCards, OTPSecurityGroups).
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetCompleteActiveCard : DatabaseProcedure
    {
        /// <summary>
        /// The single user-id parameter is used three times: in the IF test and in each branch.
        /// Every use is a LIKE, so wildcards in it widen all three matches.
        /// </summary>
        public DBProcGetCompleteActiveCard()
            : base(
            "GetCompleteActiveCard",
            new DBColumn_userId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The IF subquery has to produce one value. If the user id reaches several active
            // cards, SQL Server raises an error at the comparison. If it reaches none, the
            // subquery is NULL, NULL = 0 is not true, and the OTP branch runs and returns an empty
            // set. For example, a user whose active card sits in a group with card type 0 gets the
            // MTP columns, and a type of 1 gives the OTP columns. The tables are joined by comma
            // lists with WHERE conditions, which act as inner joins. So a card lacking its
            // type-specific card row or group row produces no row at all, rather than NULL
            // columns. Selecting table.* from five tables repeats some column names. The card id,
            // for instance, appears once each for ActiveCards, the type-specific card table and
            // Cards. Code that reads the result by column name has to cope with these duplicates.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " IF ( \n" +
                    "\tSELECT " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.CardType.Name + " FROM \n" +
                    "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                    "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                    "\t\t" + DBTables.Cards.DBName + " \n" +
                    "\tWHERE \n" +
                    "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                    "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                    "\t\t" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " \n" +
                    "     ) = 0 \n" +
                    " BEGIN \n" +
                        "\tSELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.Cards.DBName + ".*, \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ".*, \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + ".* \n" +
                        "\tFROM \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + ", \n" +
                        "\t\t" + DBTables.Cards.DBName + ", \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + " \n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveMTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                        "\t\t" + DBTables.MTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                    " END \n" +
                    " ELSE \n" +
                    "  BEGIN \n" +
                        " \tSELECT " + DBTables.ActiveCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + ".*, \n" +
                        "\t\t" + DBTables.Cards.DBName + ".*, \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ".*, \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + ".* \n" +
                        "\tFROM \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + ", \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + ", \n" +
                        "\t\t" + DBTables.Cards.DBName + ", \n" +
                        "\t\t" + DBTables.SecurityGroups.DBName + ", \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + " \n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.UserId.Name + " LIKE " + DBTables.Cards.UserId.ParameterName + " AND \n" +
                        "\t\t" + DBTables.Cards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveOTPCards.DBName + "." + DBTables.Cards.CardId.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.Cards.CardId.Name + " AND \n" +
                        "\t\t" + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " AND \n" +
                        "\t\t" + DBTables.OTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.ActiveCards.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + "; \n" +
                    " END \n" +
                this.EndProcedureBody();
        }
    }
}
