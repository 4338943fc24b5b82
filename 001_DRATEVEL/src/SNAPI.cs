namespace DRATEVEL
{
	/// <summary>
	/// The library's root object: the configuration, the database tables and the managers that
	/// keep the security groups, cards, active cards, assigned objects and hidden users.
	/// </summary>
	public class SNAPI
	{
		#region Private Fields
		private static ActionProgress _actionProgress = new EmptyActionProgress();
		private SNConfiguration _configuration;
		private SNTables _dbTables;
		private SecurityGroupsManager _securityGroupsManager;
		private CardsManager _cardsManager;
		private ActiveCardsManager _activeCardsManager;
		private AssignedObjectsManager _assignedObjectsManager;
		private HiddenUsersManager _hiddenUsersManager;
		#endregion Private Fields

		#region Public Properties
		/// <summary>
		/// Progress display for long actions; shows nothing until a program sets its own.
		/// </summary>
		public static ActionProgress ActionProgress
		{
			get { return _actionProgress; }
			set { _actionProgress = value; }
		}

		public SNConfiguration Configuration
		{
			get { return _configuration; }
			private set { _configuration = value; }
		}

		public SNTables DBTables
		{
			get { return _dbTables; }
			private set { _dbTables = value; }
		}

		public SecurityGroupsManager SecurityGroupsManager
		{
			get { return _securityGroupsManager; }
			private set { _securityGroupsManager = value; }
		}

		public CardsManager CardsManager
		{
			get { return _cardsManager; }
			private set { _cardsManager = value; }
		}

		public ActiveCardsManager ActiveCardsManager
		{
			get { return _activeCardsManager; }
			private set { _activeCardsManager = value; }
		}

		public AssignedObjectsManager AssignedObjectsManager
		{
			get { return _assignedObjectsManager; }
			private set { _assignedObjectsManager = value; }
		}

		public HiddenUsersManager HiddenUsersManager
		{
			get { return _hiddenUsersManager; }
			private set { _hiddenUsersManager = value; }
		}
		#endregion Public Properties

		#region C'tor
		/// <summary>
		/// Loads the configuration and connects to the database; the data is loaded only once the
		/// configuration names a database server.
		/// </summary>
		public SNAPI(string configurationFileName)
		{
			Configuration = new SNConfiguration(configurationFileName);
			DBTables = new SNTables(this);
			if (!IsFirstRun())
			{
				ReInitData();
			}
		}
		#endregion C'tor

		#region Public Methods
		/// <summary>
		/// True while the configuration names no database server.
		/// </summary>
		public bool IsFirstRun()
		{
			return Configuration["settings"]["main"]["database"]["server_name"].InnerText == "";
		}

		/// <summary>
		/// Drops the cached data and loads it again from the database. Active cards look up their
		/// security groups and cards, and hidden users are built with their cards and groups, so
		/// those managers come first.
		/// </summary>
		public void ReInitData()
		{
			SecurityGroupsManager = new SecurityGroupsManager(this);
			SecurityGroupsManager.LoadAllSecurityGroups();
			CardsManager = new CardsManager(this);
			AssignedObjectsManager = new AssignedObjectsManager(this);
			ActiveCardsManager = new ActiveCardsManager(this);
			HiddenUsersManager = new HiddenUsersManager(this);
		}

		public void BeginTransaction()
		{
			DBTables.Database.BeginTransaction();
		}

		public void Commit()
		{
			DBTables.Database.Commit();
		}

		public void Rollback()
		{
			DBTables.Database.Rollback();
		}
		#endregion Public Methods
	}
}
