/*
 * Generates a stored procedure that removes an OTP security group's detail row and then its
 * SecurityGroups row.
 */
namespace DRATEVEL
{
	public class DBProcDeleteOTPSecurityGroup : DatabaseProcedure
	{
		public DBProcDeleteOTPSecurityGroup() : base("DeleteOTPSecurityGroup", new DBColumn[] { new DBColumn_idSecurityGroup()})
		{
		}

                /// <summary>
                /// The OTPSecurityGroups row is deleted before the SecurityGroups row with the same
                /// id. Unlike the MTP variant, no ActiveDirectoryObjects rows are removed, and an
                /// unknown id deletes nothing.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " DELETE FROM " + DBTables.OTPSecurityGroups.DBName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n\n"
                                + " DELETE FROM " + DBTables.SecurityGroups.DBName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n"
                                + EndProcedureBody();
                }
	}
}
