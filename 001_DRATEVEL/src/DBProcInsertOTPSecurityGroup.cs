using System;

namespace DRATEVEL
{
    /// <summary>
    /// Creates a security group with a maximum number of logins. It writes one row to the shared
    /// groups table and one linked row to the OTP groups table, then returns the new group id in a
    /// column named 'identity'.
    /// </summary>
    public class DBProcInsertOTPSecurityGroup : DatabaseProcedure
    {
        public DBProcInsertOTPSecurityGroup()
            : base(
            "InsertOTPSecurityGroup",
            new DBColumn_name(),
            new DBColumn_description(),
            new DBColumn_color(),
            new DBColumn_cardType(),
            new DBColumn_useSecureCode(),
            new DBColumn_useSecurePhrase(),
            new DBColumn_maxLogins()
            )
        { }
        /// <summary>
        /// Returns the creation command for this procedure
        /// </summary>
        protected override string GetCreateCommand(params object[] pars)
        {
            // Same order as the MTP group procedure: the base group goes in first so that
            // @@Identity holds its new key, kept in @identity for the OTP row with the login limit
            // and for the returned id.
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
                    " INSERT INTO " + DBTables.OTPSecurityGroups.DBName + " VALUES( \n" +
                        "  @identity, \n" +
                        "  " + DBTables.OTPSecurityGroups.MaxLogins.ParameterName + "); \n" +
                    " SELECT @identity AS 'identity'; \n" +
                this.EndProcedureBody();
        }
    }
}
