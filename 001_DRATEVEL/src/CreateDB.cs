/*
 * Rebuilds the database schema. CreateDbTables drops eight tables and creates them again, and
 * CreateStoredProcedures drops and recreates each procedure object in _DBProcedures. Both methods
 * open their own connection, run every statement through one reused SqlCommand, and close the
 * connection in a finally block.
 */
namespace DRATEVEL
{
	using System.Data.SqlClient;

	public class CreateDB
	{
		#region Private fields
		
		private string _connectionString;
		/// <summary>
		/// CreateStoredProcedures walks this array in order, so a procedure earlier in the list is
		/// created before the later ones.
		/// </summary>
		private DatabaseProcedure[] _DBProcedures = { 
			new DBProcGetActiveCard(),
			new DBProcInsertActiveCard(),
			new DBProcInsertSecurityGroup(), 
			new DBProcInsertMTPSecurityGroup(), 
			new DBProcInsertOTPSecurityGroup(), 
			new DBProcGetSecurityGroupFromADObject(),
			new DBProcInsertActiveDirectoryObject(),
			new DBProcInsertCard(),
			new DBProcInsertActiveMTPCard(),
			new DBProcInsertActiveOTPCard(),
			new DBProcGetCardByCardId(),
			new DBProcGetCardByUserId(),
			new DBProcGetCompleteActiveCard(),
			new DBProcUpdateCard(),
			new DBProcUpdateMTPActiveCard(),
			new DBProcUpdateOTPActiveCard(),
			new DBProcGetSecurityGroups(),
			new DBProcGetSecurityGroup(),
			new DBProcGetMTPSecurityGroups(),
			new DBProcGetOTPSecurityGroups(),
			new DBProcUpdateMTPSecurityGroup(),
			new DBProcUpdateOTPSecurityGroup(),
			new DBProcDeleteMTPSecurityGroup(),
			new DBProcDeleteOTPSecurityGroup(),
			new DBProcGetActiveDirectoryObject(),
			new DBProcGetUndeletedCards(),
			new DBProcGetDeletedCards(),
			new DBProcDeleteCard(),
			new DBProcDeleteActiveCard(),
			new DBProcIncrementPrintedCnt(),
			new DBProcDeleteActiveDirectoryObject(),
			new DBProcGetCompleteSecurityGroup(),
			new DBProcActiveMTPCardPasswordChanged(),
			new DBProcGetActiveMTPCardToChangePassword(),
			new DBProcGetCompleteActiveCard2(),
			new DBProcExpireCard(),
			new DBProcGetActiveMTPCardToAlertUser(),
			new DBProcUpdateActiveMTPCardAlertUser(),
		};
		#endregion Private fields
		
		#region C'tor
		public CreateDB(string connectionString)
		{
			_connectionString = connectionString;
		}
		#endregion C'tor
		
		#region Private Methods
		private void DropTables(SqlCommand dropTableCommand)
		{
			// ActiveCards, created last, is dropped first, and SecurityGroups, created first, is
			// dropped last.
			DBTables.ActiveCards.DropTable(dropTableCommand);
			DBTables.ActiveOTPCards.DropTable(dropTableCommand);
			DBTables.ActiveMTPCards.DropTable(dropTableCommand);
			DBTables.OTPSecurityGroups.DropTable(dropTableCommand);
			DBTables.MTPSecurityGroups.DropTable(dropTableCommand);
			DBTables.ActiveDirectoryObjects.DropTable(dropTableCommand);
			DBTables.Cards.DropTable(dropTableCommand);
			DBTables.SecurityGroups.DropTable(dropTableCommand);
		}
		#endregion Private Methods
		

		#region Public Methods
		public void CreateDbTables()
		{
			SqlConnection _conn = new SqlConnection(Database.GetConnectionString());
			SqlCommand _cmd = new SqlCommand();
			
			// No transaction wraps the drops and creates. An exception part way through leaves the
			// tables dropped so far missing and the rest not created.
			try
			{
				// If Open throws, the finally block still runs, and Close on a connection that
				// never opened does nothing.
				_conn.Open();
				_cmd.Connection = _conn;

				// Drop the tables
				DropTables(_cmd);

				// Create the tables
				DBTables.SecurityGroups.CreateTable(_cmd);
				DBTables.ActiveDirectoryObjects.CreateTable(_cmd);
				DBTables.OTPSecurityGroups.CreateTable(_cmd);
				DBTables.MTPSecurityGroups.CreateTable(_cmd);
				DBTables.Cards.CreateTable(_cmd);
				DBTables.ActiveOTPCards.CreateTable(_cmd);
				DBTables.ActiveMTPCards.CreateTable(_cmd);
				DBTables.ActiveCards.CreateTable(_cmd);
			}
			finally
			{
				_conn.Close();
			}

		}
		public void CreateStoredProcedures()
		{
			SqlConnection _conn = new SqlConnection(Database.GetConnectionString());
			SqlCommand _cmd = new SqlCommand();
			
			try
			{
				_conn.Open();
				_cmd.Connection = _conn;

				foreach(DatabaseProcedure _proc in _DBProcedures)
				{
					// Each procedure is dropped just before it is created. If a step throws, the
					// loop stops with the earlier entries already handled and the later ones
					// untouched.
					_proc.Drop(_cmd, true);
					_proc.Create(_cmd);
				}
			}
			finally
			{
				_conn.Close();
			}
		}
		#endregion Public Methods
	}
}
