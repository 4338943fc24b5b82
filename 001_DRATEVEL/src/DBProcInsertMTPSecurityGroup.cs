using System;

namespace DRATEVEL
{
    /// <summary>
    /// Creates a security group with a maximum password age. It writes one row to the shared groups
    /// table and one linked row to the MTP groups table, then returns the new group id in a column
    /// named 'identity'.
    /// </summary>
    public class DBProcInsertMTPSecurityGroup : DatabaseProcedure
    {
        public DBProcInsertMTPSecurityGroup()
            : base(
            "InsertMTPSecurityGroup",
            new DBColumn_name(),
            new DBColumn_description(),
            new DBColumn_color(),
            new DBColumn_cardType(),
            new DBColumn_useSecureCode(),
            new DBColumn_useSecurePhrase(),
            new DBColumn_maxPasswordAge())
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // The base group row has to be inserted before the MTP row, because @@Identity is read
            // right after the EXEC and kept in @identity, which the MTP row takes as its key and
            // which is returned. @@Identity is the last identity made in the session in any scope,
            // so an identity-generating trigger on the inserted table would change this value.
            return
                this.ProcedureHeader() +
                this.BeginProcedureBody() +
                    " EXEC " + new DBProcInsertSecurityGroup().Name + " \n  " +
                        DBTables.SecurityGroups.Name.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Description.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.Color.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.CardType.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecureCode.ParameterName + ", \n  " +
                        DBTables.SecurityGroups.UseSecurePhrase.ParameterName + "; \n" +
                    " DECLARE @identity int; \n SET @identity = @@Identity; \n" +
                    " INSERT INTO " + DBTables.MTPSecurityGroups.DBName + " VALUES( \n" +
                        "  @identity, \n" +
                        "  " + DBTables.MTPSecurityGroups.MaxPasswordAge.ParameterName + "); \n" +
                    " SELECT @identity AS 'identity'; \n" +
                this.EndProcedureBody();
        }
    }
}
