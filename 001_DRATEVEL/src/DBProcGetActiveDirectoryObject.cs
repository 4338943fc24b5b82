/*
 * Generates a stored procedure that looks up which security group a directory object belongs to.
 */
namespace DRATEVEL
{
	public class DBProcGetActiveDirectoryObject : DatabaseProcedure
	{

		public DBProcGetActiveDirectoryObject() : base("GetActiveDirectoryObject", new DBColumn[] { new DBColumn_objectId() })
		{
		}

                /// <summary>
                /// Returns the security group id column of the ActiveDirectoryObjects row for the
                /// object id. The column name is taken from SecurityGroups because both tables
                /// share it, and an unknown object id yields an empty result set.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " SELECT "+DBTables.SecurityGroups.IdSecurityGroup.Name+" FROM \n"
                                + "  "+DBTables.ActiveDirectoryObjects.DBName +" \n"
                                + " WHERE \n"
                                + "  "+DBTables.ActiveDirectoryObjects.ObjectId.Name+" = "+DBTables.ActiveDirectoryObjects.ObjectId.ParameterName+";\n"
                                + EndProcedureBody();
                }
	}
}
