/*
 * Generates a stored procedure that removes an MTP security group together with the directory
 * objects assigned to it.
 */
namespace DRATEVEL
{
	public class DBProcDeleteMTPSecurityGroup : DatabaseProcedure
	{
		public DBProcDeleteMTPSecurityGroup() : base("DeleteMTPSecurityGroup", new DBColumn[] { new DBColumn_idSecurityGroup()})
		{
		}

                /// <summary>
                /// Steps run from the most dependent rows outward: first the ActiveDirectoryObjects
                /// rows carrying the group id, then the MTPSecurityGroups row, then the shared
                /// SecurityGroups row, so the base row goes only after the rows that point at it.
                /// Active cards that reference the group are not touched here.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " DELETE FROM " + DBTables.ActiveDirectoryObjects.DBName + " WHERE " + DBTables.ActiveDirectoryObjects.IdSecurityGroup.Name + " = " + DBTables.ActiveDirectoryObjects.IdSecurityGroup.ParameterName + "; \n"
                                + " DELETE FROM " + DBTables.MTPSecurityGroups.DBName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n\n"
                                + " DELETE FROM " + DBTables.SecurityGroups.DBName + " \n"
                                + " WHERE\n\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n"
                                + EndProcedureBody();
                }
	}
}
