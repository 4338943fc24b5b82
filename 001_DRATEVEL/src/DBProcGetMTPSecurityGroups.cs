/*
 * Generates a parameterless stored procedure that lists all MTP security groups with their shared
 * and MTP-specific columns.
 */
namespace DRATEVEL
{
	public class DBProcGetMTPSecurityGroups : DatabaseProcedure
	{
		public DBProcGetMTPSecurityGroups() : base("GetMTPSecurityGroups", new DBColumn[] {})
		{
		}

               /// <summary>
               /// The inner join drops SecurityGroups rows that have no MTPSecurityGroups row, so
               /// OTP groups are left out. Both tables contribute their id column to the output.
               /// </summary>
               protected override string GetCreateCommand(params object[] pars)
               {
                       return ProcedureHeader() + BeginProcedureBody()
                               + " SELECT " + DBTables.SecurityGroups.DBName + ".*, \n\t\t" + DBTables.MTPSecurityGroups.DBName + ".* \n"
                               + " FROM " + DBTables.SecurityGroups.DBName + " INNER JOIN \n\t\t" + DBTables.MTPSecurityGroups.DBName + " ON \n\t\t" + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name
                               + " = " + DBTables.MTPSecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + ";\n"
                               + EndProcedureBody();
               }
	}
}
