/*
 * Generates a stored procedure that saves an edited OTP security group, writing the shared fields
 * to SecurityGroups and the login limit to OTPSecurityGroups, both keyed by the group id.
 */
namespace DRATEVEL
{
	public class DBProcUpdateOTPSecurityGroup : DatabaseProcedure
	{
		public DBProcUpdateOTPSecurityGroup() : base("UpdateOTPSecurityGroup", new DBColumn[] {
			new DBColumn_idSecurityGroup(),
			new DBColumn_name(),
			new DBColumn_description(),
			new DBColumn_color(),
			new DBColumn_cardType(),
			new DBColumn_useSecureCode(),
			new DBColumn_useSecurePhrase(),
			new DBColumn_maxLogins() })
		{
		}

                /// <summary>
                /// Name, Description, Color, UseSecureCode and UseSecurePhrase are overwritten
                /// together, so a caller must pass current values for fields it does not mean to
                /// change. The two UPDATEs run one after the other with no check between them. An
                /// id whose group has no OTPSecurityGroups row, such as an MTP group, gets only its
                /// shared fields updated while the second statement matches nothing. Neither
                /// statement changes the group's id or card type, so this procedure cannot move a
                /// group between the MTP and OTP kinds.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " UPDATE " + DBTables.SecurityGroups.DBName + " SET \n\t" + DBTables.SecurityGroups.Name.Name + " = " + DBTables.SecurityGroups.Name.ParameterName + ", \n\t"
                                + DBTables.SecurityGroups.Description.Name + " = " + DBTables.SecurityGroups.Description.ParameterName + ", \n\t"
                                + DBTables.SecurityGroups.Color.Name + " = " + DBTables.SecurityGroups.Color.ParameterName + ", \n\t"
                                + DBTables.SecurityGroups.UseSecureCode.Name + " = " + DBTables.SecurityGroups.UseSecureCode.ParameterName + ", \n\t"
                                + DBTables.SecurityGroups.UseSecurePhrase.Name + " = " + DBTables.SecurityGroups.UseSecurePhrase.ParameterName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n\n"

                                + " UPDATE " + DBTables.OTPSecurityGroups.DBName + " SET \n\t" + DBTables.OTPSecurityGroups.MaxLogins.Name + " = " + DBTables.OTPSecurityGroups.MaxLogins.ParameterName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n"
                                + EndProcedureBody();
                }
	}
}
