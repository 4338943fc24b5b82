/*
 * Describes the database schema in code and turns it into CREATE TABLE and DROP TABLE statements.
 * DBTables holds one static instance of each table. Each table subclass creates its column objects
 * as fields and registers them with AddColumn, and a column object already owned by another table
 * is reused to express a foreign key. CreateTable writes the column definitions, then the primary
 * key clauses, into the supplied SqlCommand and executes it.
 */
namespace DRATEVEL {
    using System;
    using System.Collections;
    using System.Data.SqlClient;

    /// <summary>
    /// Static fields initialise in textual order, and the later tables read DBTables.Cards and
    /// DBTables.SecurityGroups while they are being built; moving those two below any table that
    /// uses them would make its field initialisers dereference null, so the type initialiser would
    /// fail.
    /// </summary>
    public static class DBTables {
        public static DatabaseCards Cards = new DatabaseCards();
        public static DatabaseSecurityGroups SecurityGroups = new DatabaseSecurityGroups();
        public static DatabaseOTPSecurityGroups OTPSecurityGroups = new DatabaseOTPSecurityGroups();
        public static DatabaseMTPSecurityGroups MTPSecurityGroups = new DatabaseMTPSecurityGroups();
        public static DatabaseActiveDirectoryObjects ActiveDirectoryObjects = new DatabaseActiveDirectoryObjects();
        public static DatabaseActiveCards ActiveCards = new DatabaseActiveCards();
        public static DatabaseActiveOTPCards ActiveOTPCards = new DatabaseActiveOTPCards();
        public static DatabaseActiveMTPCards ActiveMTPCards = new DatabaseActiveMTPCards();
    }

    public abstract class DatabaseTable {
        private string dbName;
        private ArrayList columns;
        private ArrayList primaryKeys;

        /// <summary>
        /// Columns listed here get a PRIMARY KEY clause in CreateTable; the list can also be
        /// replaced from outside.
        /// </summary>
        public ArrayList PrimaryKeys {
            get {
                return primaryKeys;
            }
            set {
                primaryKeys = value;
            }
        }
        
        public string DBName {
            get {
                return dbName;
            }
            set {
                dbName = value;
            }
        }

        /// <summary>
        /// Starts with empty column and key lists; subclass constructors fill them through
        /// AddColumn.
        /// </summary>
        public DatabaseTable(string DBName) {
            this.DBName = DBName;
            columns = new ArrayList();
            PrimaryKeys = new ArrayList();
        }

        /// <summary>
        /// The first table to add a column becomes its owner and keeps it: shared objects such as
        /// Cards.CardId are later added by other tables, and the BelongsTo check leaves the owner
        /// unchanged. Columns are kept in call order, which is their order in CREATE TABLE.
        /// </summary>
        protected void AddColumn(DBColumn column, bool isPrimaryKey) {
            if (column.BelongsTo == null) {
                column.BelongsTo = this;
            }

            if (isPrimaryKey) {
                PrimaryKeys.Add(column);
            }
            
            columns.Add(column);
        }

        private string GetColumnString( DBColumn column) {
            string tempString = "";

            // Owned columns get their type plus NOT NULL or IDENTITY from the constraint flags; a
            // column owned elsewhere is written as a reference to the owner table's column of the
            // same name and carries none of those flags. For example, tblActiveCards writes its
            // card id with REFERENCES tblCards and its group id with REFERENCES tblSecurityGroups.
            if (column.BelongsTo == this) {

                tempString += column.Name + " " + column.SQLDataType;

                if ((column.ColumnConstraints & DBColumn.Constraints.NotNull) != 0) {
                    tempString += " NOT NULL";
                }
                if ((column.ColumnConstraints & DBColumn.Constraints.Identity) != 0) {
                    tempString += " IDENTITY";
                }
            }
            else {
                tempString += column.Name + " " + column.SQLDataType + " REFERENCES " + column.BelongsTo.DBName + "(" + column.Name + ")";
            }

            // Every definition ends in a comma and newline, so the primary key clauses can follow
            // directly.
            tempString += ",\n";

            return tempString;
        }

        private string GetEndingConstraintString(DBColumn column) {
            string tempString = "";

            // Emits a separate PRIMARY KEY clause for each primary key column, matched by
            // reference; a column not in PrimaryKeys yields an empty string.
            foreach (DBColumn pkcolumn in PrimaryKeys) {
                if (column == pkcolumn) {
                    tempString += " PRIMARY KEY(" + column.Name + "),";
                }
            }

            return tempString;
        }

        /// <summary>
        /// Overwrites the command's text and executes it at once, so the command must already be
        /// tied to an open connection. All column definitions are written before any primary key
        /// clause.
        /// </summary>
        public void CreateTable(SqlCommand sqlCommand) {
            sqlCommand.CommandText = "CREATE TABLE " + DBName + "(\n";

            foreach (DBColumn column in columns) {
                sqlCommand.CommandText += GetColumnString(column);
            }

            foreach (DBColumn column in columns) {
                sqlCommand.CommandText += GetEndingConstraintString(column);
            }

            sqlCommand.CommandText += ");";
            sqlCommand.ExecuteNonQuery();
        }

        public void DropTable(SqlCommand sqlCommand) {
            // Any failure, including a table that does not exist yet, is caught and ignored, so
            // callers cannot tell whether the table was dropped.
            try {
                sqlCommand.CommandText = "DROP TABLE " + DBName + ";";
                sqlCommand.ExecuteNonQuery();
            } catch {
            }
        }
    }

    /// <summary>
    /// Owns the card id column that the active-card tables reference; it has to be built before
    /// them, which the field order in DBTables ensures.
    /// </summary>
    public class DatabaseCards : DatabaseTable {
        public DatabaseCards()
            : base("tblCards") {

            AddColumn(CardId, true);
            AddColumn(UserId, false);
            AddColumn(Content, false);
            AddColumn(SecureCode, false);
            AddColumn(Flags, false);
            AddColumn(Status, false);
            AddColumn(Imported, false);
            AddColumn(Activated, false);
            AddColumn(Expired, false);
            AddColumn(PrintedCnt, false);
        }

        public DBColumn_cardId CardId = new DBColumn_cardId();
        public DBColumn_userId UserId = new DBColumn_userId();
        public DBColumn_content Content = new DBColumn_content();
        public DBColumn_secureCode SecureCode = new DBColumn_secureCode();
        public DBColumn_flags Flags = new DBColumn_flags();
        public DBColumn_status Status = new DBColumn_status();
        public DBColumn_imported Imported = new DBColumn_imported();
        public DBColumn_activated Activated = new DBColumn_activated();
        public DBColumn_expired Expired = new DBColumn_expired();
        public DBColumn_printedCnt PrintedCnt = new DBColumn_printedCnt();
    }

    /// <summary>
    /// Owns the security group id column that the OTP, MTP, object and active-card tables share.
    /// </summary>
    public class DatabaseSecurityGroups : DatabaseTable {

        public DatabaseSecurityGroups()
            : base("tblSecurityGroups") {
            AddColumn(IdSecurityGroup, true);
            AddColumn(Name, false);
            AddColumn(Description, false);
            AddColumn(Color, false);
            AddColumn(CardType, false);
            AddColumn(UseSecureCode, false);
            AddColumn(UseSecurePhrase, false);
        }

        public DBColumn_idSecurityGroup IdSecurityGroup = new DBColumn_idSecurityGroup();
        public DBColumn_name Name = new DBColumn_name();
        public DBColumn_description Description = new DBColumn_description();
        public DBColumn_color Color = new DBColumn_color();
        public DBColumn_cardType CardType = new DBColumn_cardType();
        public DBColumn_useSecureCode UseSecureCode = new DBColumn_useSecureCode();
        public DBColumn_useSecurePhrase UseSecurePhrase = new DBColumn_useSecurePhrase();
    }

    public class DatabaseOTPSecurityGroups : DatabaseTable {
        
        public DatabaseOTPSecurityGroups()
            : base("tblSecurityOTPGroups") {
            AddColumn(IdSecurityGroup, true);
            AddColumn(MaxLogins, false);
        }

        /// <summary>
        /// The same column object as in tblSecurityGroups, so here it is both this table's primary
        /// key and a reference to that table.
        /// </summary>
        public DBColumn_idSecurityGroup IdSecurityGroup = DBTables.SecurityGroups.IdSecurityGroup;
        public DBColumn_maxLogins MaxLogins = new DBColumn_maxLogins();

    }

    public class DatabaseMTPSecurityGroups : DatabaseTable {
        
        public DatabaseMTPSecurityGroups()
            : base("tblSecurityMTPGroups") {
            AddColumn(IdSecurityGroup, true);
            AddColumn(MaxPasswordAge, false);
        }

        public DBColumn_idSecurityGroup IdSecurityGroup = DBTables.SecurityGroups.IdSecurityGroup;
        public DBColumn_maxPasswordAge MaxPasswordAge = new DBColumn_maxPasswordAge();

    }
 
    public class DatabaseActiveDirectoryObjects : DatabaseTable {

        public DatabaseActiveDirectoryObjects()
            : base("tblObjects") {
            AddColumn(ObjectId, true);
            AddColumn(IdSecurityGroup, false);
        }

        public DBColumn_objectId ObjectId = new DBColumn_objectId();
        public DBColumn_idSecurityGroup IdSecurityGroup = DBTables.SecurityGroups.IdSecurityGroup;
    }

    public class DatabaseActiveCards : DatabaseTable {
        
        public DatabaseActiveCards()
            : base("tblActiveCards") {
            AddColumn(CardId, true);
            AddColumn(IdSecurityGroup, false);
            AddColumn(ReadingMethod, false);
            AddColumn(SecurePhrase, false);
        }

        /// <summary>
        /// Both ids are borrowed column objects, so this table's CREATE statement references
        /// tblCards and tblSecurityGroups.
        /// </summary>
        public DBColumn_cardId CardId = DBTables.Cards.CardId;
        public DBColumn_idSecurityGroup IdSecurityGroup = DBTables.SecurityGroups.IdSecurityGroup;
        public DBColumn_readingMethod ReadingMethod = new DBColumn_readingMethod();
        public DBColumn_securePhrase SecurePhrase = new DBColumn_securePhrase();

    }

    public class DatabaseActiveOTPCards : DatabaseTable {
        
        public DatabaseActiveOTPCards() 
            : base("tblActiveOTPCards") {
            AddColumn(CardId, true);
            AddColumn(Logins, false);
            AddColumn(StartingPositions, false);
        }

        public DBColumn_cardId CardId = DBTables.Cards.CardId;
        public DBColumn_logins Logins = new DBColumn_logins();
        public DBColumn_startingPositions StartingPositions = new DBColumn_startingPositions();

    }

    public class DatabaseActiveMTPCards : DatabaseTable {
        
        /// <summary>
        /// AddColumn order, not field declaration order, fixes the column order in the created
        /// table, so PasswordChanged comes before RowAlerted.
        /// </summary>
        public DatabaseActiveMTPCards()
            : base("tblActiveMTPCards") {
            AddColumn(CardId, true);
            AddColumn(StartingColumn, false);
            AddColumn(CurrentRow, false);
            AddColumn(PasswordChanged, false);
            AddColumn(RowAlerted, false);
        }

        public DBColumn_cardId CardId = DBTables.Cards.CardId;
        public DBColumn_startingColumn StartingColumn = new DBColumn_startingColumn();
        public DBColumn_currentRow CurrentRow = new DBColumn_currentRow();
        public DBColumn_rowAlerted RowAlerted = new DBColumn_rowAlerted();
        public DBColumn_passwordChanged PasswordChanged = new DBColumn_passwordChanged();
       
    }
}
