using System;

namespace DRATEVEL
{
    /// <summary>
    /// Establishes a connection to the SQL server from the configuration and provides the table objects
    /// of the database, which can also create the tables.
    /// </summary>
    public class SNTables : DratevelObject
    {
        #region Properties

        /// <summary>
        /// Our SQL DataBase object. This communicates with the database server, executes queries and so on.
        /// </summary>
        private SNDatabase _database;

        /// <summary>
        /// Table with the currently active cards. 
        /// </summary>
        private SNActiveCardsTable _activeCards;

        /// <summary>
        /// Table with the currently active MTP cards. 
        /// </summary>
        private SNActiveMTPCardsTable _activeMTPCards;

        /// <summary>
        /// Table with the currently active OTP cards. 
        /// </summary>
        private SNActiveOTPCardsTable _activeOTPCards;

        /// <summary>
        /// Table of objects, that have assigned the security group.
        /// </summary>
        private SNAssignedObjectsTable _assignedObjects;

        /// <summary>
        /// Table with all cards.
        /// </summary>
        private SNCardsTable _cardsTable;

        /// <summary>
        /// Table with security groups.
        /// </summary>
        private SNSecurityGroupsTable _securityGroups;

        /// <summary>
        /// table of the MTP security groups. 
        /// </summary>
        private SNSecurityMTPGroupsTable _securityMTPGroups;

        /// <summary>
        /// Table of the OTP security groups
        /// </summary>
        private SNSecurityOTPGroupsTable _securityOTPGroups;

        /// <summary>
        /// Table of hidden users.
        /// </summary>
        private SNHiddenUsers _hiddenUsers;

        /// <summary>
        /// Our SQL DataBase object. This communicates with the database server, executes queries and so on.
        /// </summary>
        internal SNDatabase Database
        {
            get { return _database; }
            set { _database = value; }
        }

        /// <summary>
        /// Table with the currently active cards. 
        /// </summary>
        internal SNActiveCardsTable ActiveCards
        {
            get { return _activeCards; }
            private set { _activeCards = value; }
        }

        /// <summary>
        /// Table with the currently active MTP cards. 
        /// </summary>
        internal SNActiveMTPCardsTable ActiveMTPCards
        {
            get { return _activeMTPCards; }
            private set { _activeMTPCards = value; }
        }

        /// <summary>
        /// Table with the currently active OTP cards. 
        /// </summary>
        internal SNActiveOTPCardsTable ActiveOTPCards
        {
            get { return _activeOTPCards; }
            private set { _activeOTPCards = value; }
        }

        /// <summary>
        /// Table of the assigned objects. 
        /// </summary>
        internal SNAssignedObjectsTable AssignedObjects
        {
            get { return _assignedObjects; }
            private set { _assignedObjects = value; }
        }

        /// <summary>
        /// Table with all cards.
        /// </summary>
        internal SNCardsTable CardsTable
        {
            get { return _cardsTable; }
            private set { _cardsTable = value; }
        }

        /// <summary>
        /// Table with security groups.
        /// </summary>
        internal SNSecurityGroupsTable SecurityGroups
        {
            get { return _securityGroups; }
            private set { _securityGroups = value; }
        }

        /// <summary>
        /// Table with security MTP groups.
        /// </summary>
        internal SNSecurityMTPGroupsTable SecurityMTPGroups
        {
            get { return _securityMTPGroups; }
            private set { _securityMTPGroups = value; }
        }

        /// <summary>
        /// Table with security OTP groups.
        /// </summary>
        internal SNSecurityOTPGroupsTable SecurityOTPGroups
        {
            get { return _securityOTPGroups; }
            private set { _securityOTPGroups = value; }
        }

        /// <summary>
        /// Table of hidden users. 
        /// </summary>
        internal SNHiddenUsers HiddenUsers
        {
            get { return _hiddenUsers; }
            private set { _hiddenUsers = value; }
        }
        #endregion

        /// <summary>
        /// By using the main database settings, we create a ConnectionString.
        /// </summary>
        private string GetConnectionString()
        {
            SNConfiguration conf = Dratevel.Configuration;
            System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder();

            string serverName = conf["settings"]["main"]["database"]["server_name"].InnerText;
            string serverType = conf["settings"]["main"]["database"]["server_type"].InnerText;
            if (SNDatabase.IsIPAddress(serverName))
            {
                builder.DataSource = serverName.Replace(':', ',');
            }
            else
            {
                // A host name is treated as a named instance, written as server\instance, with
                // server_type used as the instance name.
                builder.DataSource = serverName + "\\" + serverType;
            }
            // The catalog name is fixed and does not come from configuration.
            builder.InitialCatalog = "DRATEVEL_NIM";
            // Windows integrated security is used, so the connection runs as the process account
            // and no credentials are stored.
            builder.IntegratedSecurity = true;
            // Pooling is off, so a reconnect after a settings change opens a new physical
            // connection instead of reusing a pooled one with the old settings.
            builder.Pooling = false;

            return builder.ConnectionString;
        }

        /// <summary>
        /// Using the server name and type, changes the dratevel configuration and attempts to reconnect.
        /// </summary>
        public void ChangeDBConnectionSettings(string serverName, string serverType)
        {
            var conf = Dratevel.Configuration;
            // The new values are written into the configuration before Reconnect, because
            // GetConnectionString reads them back from there.
            conf["settings"]["main"]["database"]["server_name"].InnerText = serverName;
            conf["settings"]["main"]["database"]["server_type"].InnerText = serverType;
            Reconnect();
        }

        /// <summary>
        /// Reconnects the database with the configured settings.
        /// </summary>
        protected void Reconnect()
        {
            Database.Reconnect(GetConnectionString());
        }

        /// <summary>
        /// Creates the database object (without a connection string on the first run) and the table objects.
        /// </summary>
        internal SNTables(SNAPI dratevel) : base(dratevel)
        {
            // On the first run there are no server settings yet, so the database object is created
            // without a connection string. GetConnectionString would fail to read the missing
            // entries.
            if (dratevel.IsFirstRun())
            {
                this.Database = new SNDatabase(null);
            }
            else
            {
                this.Database = new SNDatabase(GetConnectionString());
            }
            // The order matters. SecurityGroups must be created before SecurityMTPGroups and
            // SecurityOTPGroups, whose constructors link foreign keys to it.
            CardsTable = new SNCardsTable(this, this.Database);
            ActiveCards = new SNActiveCardsTable(this, this.Database);
            ActiveMTPCards = new SNActiveMTPCardsTable(this, this.Database);
            ActiveOTPCards = new SNActiveOTPCardsTable(this, this.Database);
            SecurityGroups = new SNSecurityGroupsTable(this, this.Database);
            AssignedObjects = new SNAssignedObjectsTable(this, this.Database);
            SecurityMTPGroups = new SNSecurityMTPGroupsTable(this, this.Database);
            SecurityOTPGroups = new SNSecurityOTPGroupsTable(this, this.Database);
            HiddenUsers = new SNHiddenUsers(this, this.Database);
        }

        /// <summary>
        /// create tables for.
        /// 
        /// The Cards database.
        /// The ActiveCards database
        /// The ActiveMTPCards database
        /// The ActiveOTPCards database
        /// The SecurityGroups database
        /// The AssignedObjects database
        /// The SecurityMTPGroups database
        /// The SecurityOTPGroups database
        /// The HiddenUsers Database
        /// 
        /// </summary>
        public void CreateDBTables()
        {
            // The tables are created in a fixed order. The MTP and OTP group tables come after
            // SecurityGroups, which their foreign keys reference.
            CardsTable.CreateSQLTable();
            ActiveCards.CreateSQLTable();
            ActiveMTPCards.CreateSQLTable();
            ActiveOTPCards.CreateSQLTable();
            SecurityGroups.CreateSQLTable();
            AssignedObjects.CreateSQLTable();
            SecurityMTPGroups.CreateSQLTable();
            SecurityOTPGroups.CreateSQLTable();
            HiddenUsers.CreateSQLTable();
        }
    }
}
