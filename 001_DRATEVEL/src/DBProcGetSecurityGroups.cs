/*
 * Defines GetSecurityGroups, a parameterless procedure that returns every row and column of
 * SecurityGroups with no filter or ordering.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetSecurityGroups : DatabaseProcedure
    {
        /// <summary>
        /// Only the name is passed to the base constructor, so the generated procedure declares no
        /// parameters.
        /// </summary>
        public DBProcGetSecurityGroups()
            : base(
            "GetSecurityGroups"
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                " SELECT * FROM " + DBTables.SecurityGroups.DBName + ";\n" +
                this.EndProcedureBody();
        }
    }
}
