using System;

namespace DRATEVEL
{/// <summary>
 /// Provides quick access to the SecurityGroups table through collections of records and quick, single and record-based access to values
 /// within categories and the SecurityGroups table.
 /// </summary>
    public class SNSecurityGroupsTable : SNDataTable
    {
        #region Static columns names

        /// <summary>
        /// The name of the SQL table. 
        /// </summary>
        public static string tableName = "tblSecurityGroups";

        /// <summary>
        /// The name of the SQL column for the ID. 
        /// </summary>
        public static string cnIdSecurityGroup = "id_securitygroup";

        /// <summary>
        /// The name of the SQL column for the Name. 
        /// </summary>
        public static string cnName = "name";


        /// <summary>
        /// The name of the SQL column for the Description. 
        /// </summary>
        public static string cnDescription = "description";

        /// <summary>
        /// The name of the SQL column for the Color. 
        /// </summary>
        public static string cnColor = "color";


        /// <summary>
        /// The name of the SQL column for the Card Type. 
        /// </summary>
        public static string cnCardType = "card_type";

        /// <summary>
        /// The name of the SQL column for the Use Secure Code. 
        /// </summary>
        public static string cnUseSecureCode = "use_secure_code";

        /// <summary>
        /// The name of the SQL column for the Use Secure Phrase. 
        /// </summary>
        public static string cnUseSecurePhrase = "use_secure_phrase";

        /// <summary>
        /// The name of the SQL column for the Logins. 
        /// </summary>
        public static string cnMaxLogins = "max_logins";

        /// <summary>
        /// The name of the SQL column for the Max Time Period.
        /// </summary>
        public static string cnMaxTimePeriod = "max_time_period";

        /// <summary>
        /// The name of the catergory, or column, titled CardOnScreen
        /// </summary>
        public static string cnCardOnScreen = "card_on_screen";

        /// <summary>
        /// The name of the SQL column for the CardOnScreenDuringActivation. 
        /// </summary>
        public static string cnCardOnScreenDuringActivation = "card_on_screen_during_activation";

        /// <summary>
        /// The name of the catergory or column, titled SecureCodePosition.
        /// </summary>
        public static string cnSecureCodePosition = "secure_code_position";
        /// <summary>
        /// the name of the catergory or column, titled cnSampleReadingMethodEnabled.
        /// </summary>
        public static string cnSampleReadingMethodEnabled = "sample_reading_methods_enabled";
        /// <summary>
        /// the name of the catergory or column, titled cnDifficultReadingMethodEnabled.
        /// </summary>
        public static string cnDifficultReadingMethodEnabled = "difficult_reading_methods_enabled";

        #endregion


        #region Table columns declaration

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled IdSecurityGroup.
        /// </summary>
        public SNTableColumn IdSecurityGroup;


        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled Name.
        /// </summary>
        public SNTableColumn Name;


        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled Description.
        /// </summary>
        public SNTableColumn Description;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled Color.
        /// </summary>
        public SNTableColumn Color;


        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled CardType.
        /// </summary>
        public SNTableColumn CardType;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled UseSecureCode.
        /// </summary>
        public SNTableColumn UseSecureCode;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled UseSecurePhrase.
        /// </summary>
        public SNTableColumn UseSecurePhrase;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled MaxLogins.
        /// </summary>
        public SNTableColumn MaxLogins;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled MaxTimePeriod.
        /// </summary>
        public SNTableColumn MaxTimePeriod;


        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled CardOnScreen.
        /// </summary>
        public SNTableColumn CardOnScreen;

        /// <summary>
        /// The column, or category, in the Security Groups table titled CardOnScreenActivation.
        /// </summary>
        public SNTableColumn CardOnScreenDuringActivation;


        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled SecurceCodePosition.
        /// </summary>
        public SNTableColumn SecureCodePosition;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled SampleReadingMethodEnabled.
        /// </summary>
        public SNTableColumn SampleReadingMethodEnabled;

        /// <summary>
        /// The column, or catergory, in the SecurityGroups table titled DifficultReadingMethodEnabled.
        /// </summary>
        public SNTableColumn DifficultReadingMethodEnabled;

        #endregion

        #region Constructor

        /// <summary>
        /// Populates the catergories that the SecurityGroups table uses.
        /// 
        /// Sets the IdSecurityGroup column as the primary key and sets it as an integer and tells it to auto increment.
        /// The Name is set as a string.
        /// The Description is set as a string.
        /// The Color is set as a string.
        /// The CardType is set as an integer.
        /// The UseSecureCode is set as a bool, or true or false.
        /// The UseSecurePhrase is set as a bol, or true or false.
        /// The MaxLogins is set as an integer.
        /// The MaxTimePeriod is set as an integer.
        /// The CardOnScreen is set as a bool, or true or false.
        /// The CardOnScreenDuringActiviation is set as a bool, or true or false.
        /// 
        /// </summary>
        public SNSecurityGroupsTable(SNTables tables, SNDatabase database) : base(tableName, database)
        {
            // IdSecurityGroup is the auto-incremented primary key. The MTP and OTP group tables
            // point their foreign keys at this column object, so it must exist before those tables
            // are built.
            Columns.Add(IdSecurityGroup = new SNTableColumn(this, cnIdSecurityGroup, SNTableColumn.Type.Int));
            IdSecurityGroup.PrimaryKey = true;
            IdSecurityGroup.AutoIncrement = true;
            // Name, Description and Color are free text. Nothing here limits their length or
            // requires them to be unique.
            Columns.Add(Name = new SNTableColumn(this, cnName, SNTableColumn.Type.String));
            Columns.Add(Description = new SNTableColumn(this, cnDescription, SNTableColumn.Type.String));
            Columns.Add(Color = new SNTableColumn(this, cnColor, SNTableColumn.Type.String));
            // CardType is stored as an integer. The managers compare it with
            // SecurityGroup.TypeOfCard values (MTP_GINA, OTP_GINA), so stored numbers must keep
            // matching that enum.
            Columns.Add(CardType = new SNTableColumn(this, cnCardType, SNTableColumn.Type.Int));
            // UseSecureCode and UseSecurePhrase decide whether SetNewPassword passes the secure
            // code position and the user's secure phrase into password generation. When
            // UseSecurePhrase is false, an empty phrase is passed instead.
            Columns.Add(UseSecureCode = new SNTableColumn(this, cnUseSecureCode, SNTableColumn.Type.Bool));
            Columns.Add(UseSecurePhrase = new SNTableColumn(this, cnUseSecurePhrase, SNTableColumn.Type.Bool));
            // MaxLogins and MaxTimePeriod are plain integers. Their units and any zero meaning are
            // defined by the code that reads them, not here.
            Columns.Add(MaxLogins = new SNTableColumn(this, cnMaxLogins, SNTableColumn.Type.Int));
            Columns.Add(MaxTimePeriod = new SNTableColumn(this, cnMaxTimePeriod, SNTableColumn.Type.Int));
            // CardOnScreen and CardOnScreenDuringActivation are separate flags, so showing the
            // card can be allowed at activation time but not afterwards, or the other way round.
            Columns.Add(CardOnScreen = new SNTableColumn(this, cnCardOnScreen, SNTableColumn.Type.Bool));
            Columns.Add(CardOnScreenDuringActivation = new SNTableColumn(this, cnCardOnScreenDuringActivation, SNTableColumn.Type.Bool));
            // SecureCodePosition is passed straight to PasswordMatrix.GetPassword together with
            // UseSecureCode.
            Columns.Add(SecureCodePosition = new SNTableColumn(this, cnSecureCodePosition, SNTableColumn.Type.Int));
            // The SQL names here are plural ("reading_methods"), while the field names are
            // singular. The string constants, not the field names, must match the database.
            Columns.Add(SampleReadingMethodEnabled = new SNTableColumn(this, cnSampleReadingMethodEnabled, SNTableColumn.Type.Bool));
            Columns.Add(DifficultReadingMethodEnabled = new SNTableColumn(this, cnDifficultReadingMethodEnabled, SNTableColumn.Type.Bool));
        }

        #endregion
    }
}
