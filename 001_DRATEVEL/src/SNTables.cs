using System;

namespace DRATEVEL
{
	/// <summary>
	/// Active card rows share id_card with tblCards as both primary and foreign key.
	/// </summary>
	public class SNActiveCardsTable : SNDataTable
	{
		public static string tableName = "tblActiveCards";
		public static string cnIdCard = SNCardsTable.cnIdCard;
		public static string cnIdSecurityGroup = "id_securitygroup";
		public static string cnReadingMethod = "reading_method";
		public static string cnSecurePhrase = "secure_phrase";
		public static string cnLogins = "logins";

		public SNTableColumn IdCard;
		public SNTableColumn IdSecurityGroup;
		public SNTableColumn ReadingMethod;
		public SNTableColumn SecurePhrase;
		public SNTableColumn Logins;

		public SNActiveCardsTable(SNTables tables, SNDatabase database)
			: base(tableName, database)
		{
			// Must be built after tables.CardsTable exists, since the foreign key copies that
			// column.
			IdCard = Columns.AddForeignKey(this, tables.CardsTable.IdCard, null);
			IdCard.PrimaryKey = true;
			Columns.Add(IdSecurityGroup = new SNTableColumn(this, cnIdSecurityGroup, SNTableColumn.Type.Int, null));
			Columns.Add(ReadingMethod = new SNTableColumn(this, cnReadingMethod, SNTableColumn.Type.CryptedString, null));
			Columns.Add(SecurePhrase = new SNTableColumn(this, cnSecurePhrase, SNTableColumn.Type.CryptedString, null));
			Columns.Add(Logins = new SNTableColumn(this, cnLogins, SNTableColumn.Type.Int, null));
		}
	};

	/// <summary>
	/// id_card here is a foreign key but not a primary key, so updates and deletes match on id_card
	/// alone.
	/// </summary>
	public class SNActiveMTPCardsTable : SNDataTable
	{
		public SNTableColumn IdCard;
		public SNTableColumn PasswordChanged;
		public SNTableColumn CurrentStartingPoint;
		public SNTableColumn StartingPositions;

		public SNActiveMTPCardsTable(SNTables tables, SNDatabase database)
			: base("tblActiveMTPCards", database)
		{
			Columns.Add(IdCard = new SNTableColumn(this, "id_card", SNTableColumn.Type.Int, null));
			IdCard.ForeignKey = tables.CardsTable.IdCard;
			Columns.Add(PasswordChanged = new SNTableColumn(this, "passwordChanged", SNTableColumn.Type.DateTime, null));
			// Stored encrypted, so the database column is text and values round-trip through Value
			// as an int.
			Columns.Add(CurrentStartingPoint = new SNTableColumn(this, "current_starting_point", SNTableColumn.Type.CryptedInt, null));
			Columns.Add(StartingPositions = new SNTableColumn(this, "starting_positions", SNTableColumn.Type.CryptedString, null));
		}
	};

	public class SNActiveOTPCardsTable : SNDataTable
	{
		public static string cnIdCard = "id_card";
		public static string cnStartingPositions = "starting_positions";

		public SNTableColumn IdCard;
		public SNTableColumn StartingPositions;

		public SNActiveOTPCardsTable(SNTables tables, SNDatabase database)
			: base("tblActiveOTPCards", database)
		{
			Columns.Add(IdCard = new SNTableColumn(this, cnIdCard, SNTableColumn.Type.Int, null));
			IdCard.ForeignKey = tables.CardsTable.IdCard;
			Columns.Add(StartingPositions = new SNTableColumn(this, cnStartingPositions, SNTableColumn.Type.CryptedString, null));
		}
	};

	public class SNAssignedObjectsTable : SNDataTable
	{
		public SNTableColumn IdObject;
		public SNTableColumn IdSecurityGroup;

		public SNAssignedObjectsTable(SNTables tables, SNDatabase database)
			: base("tblObjects", database)
		{
			// Object id is a byte array stored as Base64 text; CreateSQLTable gives it no PRIMARY
			// KEY clause.
			Columns.Add(IdObject = new SNTableColumn(this, "id_object", SNTableColumn.Type.ByteArray, null));
			IdObject.PrimaryKey = true;
			Columns.Add(IdSecurityGroup = new SNTableColumn(this, "id_securitygroup", SNTableColumn.Type.Int, null));
		}
	};

	/// <summary>
	/// Root card table; other card tables reference its id_card column.
	/// </summary>
	public class SNCardsTable : SNDataTable
	{
		public static string tableName = "tblCards";

		public static string cnIdCard = "id_card";
		public static string cnIdUser = "id_user";
		public static string cnContent = "content";
		public static string cnSecureCode = "secure_code";
		public static string cnFlags = "flags";
		public static string cnStatus = "status";
		public static string cnImported = "imported";
		public static string cnAssigned = "assigned";
		public static string cnActivated = "activated";
		public static string cnExpired = "expired";
		public static string cnPrintedCount = "printed_count";

		public SNTableColumn IdCard;
		public SNTableColumn IdUser;
		public SNTableColumn Content;
		public SNTableColumn SecureCode;
		public SNTableColumn Flags;
		public SNTableColumn Status;
		public SNTableColumn Imported;
		public SNTableColumn Assigned;
		public SNTableColumn Activated;
		public SNTableColumn Expired;
		public SNTableColumn PrintedCount;

		public SNCardsTable(SNTables tables, SNDatabase database)
			: base(tableName, database)
		{
			Columns.Add(IdCard = new SNTableColumn(this, cnIdCard, SNTableColumn.Type.Int, null));
			IdCard.PrimaryKey = true;
			// User id is a byte array stored as Base64 text.
			Columns.Add(IdUser = new SNTableColumn(this, cnIdUser, SNTableColumn.Type.ByteArray, null));
			Columns.Add(Content = new SNTableColumn(this, cnContent, SNTableColumn.Type.CryptedString, null));
			Columns.Add(SecureCode = new SNTableColumn(this, cnSecureCode, SNTableColumn.Type.CryptedString, null));
			Columns.Add(Flags = new SNTableColumn(this, cnFlags, SNTableColumn.Type.CryptedString, null));
			Columns.Add(Status = new SNTableColumn(this, cnStatus, SNTableColumn.Type.Int, null));
			Columns.Add(Imported = new SNTableColumn(this, cnImported, SNTableColumn.Type.DateTime, null));
			Columns.Add(Assigned = new SNTableColumn(this, cnAssigned, SNTableColumn.Type.DateTime, null));
			Columns.Add(Activated = new SNTableColumn(this, cnActivated, SNTableColumn.Type.DateTime, null));
			Columns.Add(Expired = new SNTableColumn(this, cnExpired, SNTableColumn.Type.DateTime, null));
			Columns.Add(PrintedCount = new SNTableColumn(this, cnPrintedCount, SNTableColumn.Type.Int, null));
		}
	};
}
