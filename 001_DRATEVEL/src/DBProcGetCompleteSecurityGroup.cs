/*
 * Generates a stored procedure that, given a group id, returns one security group joined to the
 * detail table for its kind, MTP or OTP.
 */
namespace DRATEVEL
{
	public class DBProcGetCompleteSecurityGroup : DatabaseProcedure
	{

		public DBProcGetCompleteSecurityGroup() : base("GetCompleteSecurityGroup", new DBColumn[] {new DBColumn_idSecurityGroup()})
		{
		}

               /// <summary>
               /// A card type of 0 picks the MTPSecurityGroups join, and any other value picks
               /// OTPSecurityGroups. If no SecurityGroups row has the id, the subquery yields NULL,
               /// the comparison is not true, and the ELSE branch runs and returns no rows. Each
               /// branch is an inner join, so a group whose detail row is missing from the chosen
               /// table also returns nothing; a group with type 0 but only an OTP detail row is
               /// never found. The result lists all SecurityGroups columns followed by the detail
               /// table's, so the id column appears twice.
               /// </summary>
               protected override string GetCreateCommand(params object[] pars)
               {
                       return ProcedureHeader() + BeginProcedureBody()
                               + " IF ( \n"
                               + "\tSELECT "+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.CardType.Name+" FROM \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+" \n"
                               + "\tWHERE \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.IdSecurityGroup.ParameterName+" \n"
                               + "     ) = 0 \n"
                               + " BEGIN \n"
                               + "\tSELECT "+DBTables.SecurityGroups.DBName+".*, \n"
                               + "\t\t"+DBTables.MTPSecurityGroups.DBName+".* \n"
                               + "\tFROM \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+", \n"
                               + "\t\t"+DBTables.MTPSecurityGroups.DBName+" \n"
                               + "\tWHERE \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.IdSecurityGroup.ParameterName+" AND \n"
                               + "\t\t"+DBTables.MTPSecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.IdSecurityGroup.ParameterName+"; \n"
                               + " END \n"
                               + " ELSE \n"
                               + "  BEGIN \n"
                               + " \tSELECT "+DBTables.SecurityGroups.DBName+".*, \n"
                               + "\t\t"+DBTables.OTPSecurityGroups.DBName+".* \n"
                               + "\tFROM \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+", \n"
                               + "\t\t"+DBTables.OTPSecurityGroups.DBName+" \n"
                               + "\tWHERE \n"
                               + "\t\t"+DBTables.SecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.IdSecurityGroup.ParameterName+" AND \n"
                               + "\t\t"+DBTables.OTPSecurityGroups.DBName+"."+DBTables.SecurityGroups.IdSecurityGroup.Name+" = "+DBTables.SecurityGroups.IdSecurityGroup.ParameterName+"; \n"
                               + " END \n"
                               + EndProcedureBody();
               }
	}
}
