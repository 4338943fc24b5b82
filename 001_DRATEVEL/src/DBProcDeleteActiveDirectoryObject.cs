/*
 * Generates a stored procedure that deletes the ActiveDirectoryObjects row matching one object id.
 */
namespace DRATEVEL
{
	public class DBProcDeleteActiveDirectoryObject : DatabaseProcedure
	{

		public DBProcDeleteActiveDirectoryObject() : base("DeleteActiveDirectoryObject", new DBColumn[] { new DBColumn_objectId() })
		{
		}

                /// <summary>
                /// A single DELETE keyed on the object id parameter; an id with no matching row
                /// leaves the table unchanged and raises no error.
                /// </summary>
                protected override string GetCreateCommand(params object[] pars)
                {
                        return ProcedureHeader() + BeginProcedureBody()
                                + " DELETE FROM "+DBTables.ActiveDirectoryObjects.DBName+" WHERE "+DBTables.ActiveDirectoryObjects.ObjectId.Name+" = "+DBTables.ActiveDirectoryObjects.ObjectId.ParameterName+";\n"
                                + EndProcedureBody();
                }
	}
}
