/*
 * Defines the InsertSecurityGroup stored procedure, which inserts one row into the table named by
 * DBTables.SecurityGroups and returns the new identity value. The six columns given to the base
 * constructor supply the procedure's parameter declarations in that order.
 */
namespace DRATEVEL {
    public class DBProcInsertSecurityGroup : DatabaseProcedure {
        public DBProcInsertSecurityGroup() :
            base("InsertSecurityGroup", 
                new DBColumn_name(),
                new DBColumn_description(),
                new DBColumn_color(),
                new DBColumn_cardType(),
                new DBColumn_useSecureCode(),
                new DBColumn_useSecurePhrase()) {
        }

        /// <summary>
        /// pars is not used. The VALUES list names parameters through the DBTables.SecurityGroups
        /// columns, so their ParameterName values must match the names the constructor's columns
        /// declare in the header, or CREATE PROCEDURE fails on an undeclared variable.
        /// SCOPE_IDENTITY gives the identity created by this INSERT in this scope, and the reader
        /// from Execute exposes it as column identity.
        /// </summary>
        protected override string GetCreateCommand(params object[] pars) {

            return (ProcedureHeader() + 
                    BeginProcedureBody() +
                    " INSERT INTO " +
                        DBTables.SecurityGroups.DBName + "(\n" +
                    "  " +
                        DBTables.SecurityGroups.Name.Name + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.Description.Name + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.Color.Name + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.CardType.Name + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.UseSecureCode.Name + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.UseSecurePhrase.Name + 
                    ") \n" +
                    "    VALUES(\n" +
                    "  " +
                        DBTables.SecurityGroups.Name.ParameterName + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.Description.ParameterName + 
                            ", \n" +
                    "  " +
                        DBTables.SecurityGroups.Color.ParameterName + ", \n" +
                    "  " +
                        DBTables.SecurityGroups.CardType.ParameterName + 
                            ", \n" +
                    "  " +
                        DBTables.SecurityGroups.UseSecureCode.ParameterName + 
                            ", \n" +
                    "  " +
                        DBTables.SecurityGroups.UseSecurePhrase.ParameterName +
                    "); \n" +
                    " SELECT SCOPE_IDENTITY() AS 'identity'; \n"
                    + EndProcedureBody()
               );
        }
    }
}
