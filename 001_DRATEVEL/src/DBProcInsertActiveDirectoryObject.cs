/*
 * Defines InsertActiveDirectoryObject, which assigns a directory object to a security group. If a
 * row for the object id already exists, its group id is updated; otherwise a new row is inserted.
 */
using System;

namespace DRATEVEL
{
    public class DBProcInsertActiveDirectoryObject : DatabaseProcedure
    {
        public DBProcInsertActiveDirectoryObject()
            : base(
            "InsertActiveDirectoryObject",
            new DBColumn_objectId(),
            new DBColumn_idSecurityGroup()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The existence test looks only at the object id, so each call either changes the
            // group of the existing row or adds one new row. For example, if object X is stored
            // with group 3, calling with X and 5 updates that row to group 5, while calling with Y
            // and 5 inserts the row (Y, 5). The INSERT has no column list, so the table's columns
            // must be in the order object id, then group id.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " IF (\n" +
                        "\tSELECT  COUNT(*) FROM " + DBTables.ActiveDirectoryObjects.DBName + "\n" +
                        "\t\tWHERE \n" +
                        "\t\t\t" + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + "\n" +
                    "\t) > 0 \n" +
                    " BEGIN \n" +
                        "\tUPDATE " + DBTables.ActiveDirectoryObjects.DBName + " SET \n" +
                        "\t\t" + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "\n" +
                        "\tWHERE \n" +
                        "\t\t" + DBTables.ActiveDirectoryObjects.ObjectId.Name + " = " + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + ";\n" +
                    " END \n" +
                    " ELSE \n" +
                        "\tINSERT INTO " + DBTables.ActiveDirectoryObjects.DBName + " VALUES (\n" +
                        "\t" + DBTables.ActiveDirectoryObjects.ObjectId.ParameterName + ", \n" +
                        "\t" + DBTables.ActiveDirectoryObjects.IdSecurityGroup.ParameterName + "); \n" +
                this.EndProcedureBody();
        }
    }
}
