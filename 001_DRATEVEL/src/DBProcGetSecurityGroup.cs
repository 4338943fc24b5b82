/*
 * Defines the stored procedure GetSecurityGroup, which returns all columns of the SecurityGroups
 * rows whose group id equals its single parameter.
 */
using System;

namespace DRATEVEL
{
    public class DBProcGetSecurityGroup : DatabaseProcedure
    {
        public DBProcGetSecurityGroup()
            : base(
            "GetSecurityGroup",
            new DBColumn_idSecurityGroup()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Only the base group table is read. Type-specific settings held in MTPSecurityGroups
            // or OTPSecurityGroups, such as MaxPasswordAge or MaxLogins, are not joined here.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " SELECT * FROM " + DBTables.SecurityGroups.DBName + "\n" +
                    " WHERE \n" +
                    "  " + DBTables.SecurityGroups.IdSecurityGroup.Name + " = " + DBTables.SecurityGroups.IdSecurityGroup.ParameterName + "; \n" +
                this.EndProcedureBody();
        }
    }
}
