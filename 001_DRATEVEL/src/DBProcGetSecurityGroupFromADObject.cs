/*
 * Defines GetSecurityGroupFromADObject, which maps a directory object id to the security group
 * that ActiveDirectoryObjects assigns it to. Only that group's SecurityGroups columns are
 * returned.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetSecurityGroupFromADObject : DatabaseProcedure
    {
        public DBProcGetSecurityGroupFromADObject()
            : base(
            "GetSecurityGroupFromADObject",
            new DBColumn_objectId()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The join is an inner join written in the WHERE clause. It returns nothing when the
            // object id is not registered, or when the stored group id has no SecurityGroups row.
            // One row comes back for each ActiveDirectoryObjects entry holding the object id.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT " + DBTables.SecurityGroups.DBName + ".* FROM \n" +
                        "  " + DBTables.SecurityGroups.DBName + ", \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "\n" +
                        " WHERE \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "." + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + " AND \n" +
                        "  " + DBTables.ActiveDirectoryObjects.DBName + "." + DBTables.ActiveDirectoryObjects.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.DBName + "." + DBTables.SecurityGroups.IdSecurityGroup.Name + ";\n" +
                this.EndProcedureBody();
        }
    }
}
