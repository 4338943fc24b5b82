/*
 * Generates a parameterless stored procedure that lists all OTP security groups with their shared
 * and OTP-specific columns.
 */
namespace DRATEVEL
{
	public class DBProcGetOTPSecurityGroups : DatabaseProcedure
	{
		public DBProcGetOTPSecurityGroups() : base("GetOTPSecurityGroups", new DBColumn[] {})
		{
		}

               /// <summary>
               /// The inner join drops SecurityGroups rows that have no OTPSecurityGroups row, so
               /// MTP groups are left out. Both tables contribute their id column to the output.
               /// </summary>
               protected override string GetCreateCommand(params object[] pars)
               {
                       return ProcedureHeader() + BeginProcedureBody()
                               + " SELECT " + DBTables.SecurityGroups.DBName + ".*, \n\t\t" + DBTables.OTPSecurityGroups.DBName + ".* \n"
                               + " FROM " + DBTables.SecurityGroups.DBName + " INNER JOIN \n\t\t" + DBTables.OTPSecurityGroups.DBName + " ON \n\t\t" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name
                               + " = " + DBTables.OTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + ";\n"
                               + EndProcedureBody();
               }
	}
}
