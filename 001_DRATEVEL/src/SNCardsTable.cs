/*
 * Describes the cards table. Each card, keyed by an integer id, holds its user's byte-array id,
 * encrypted content, secure code and flags, a status number, four dates and a print count. Its
 * IdCard column is the key the active card tables refer to.
 */
using System;

namespace DRATEVEL
{
	public class SNCardsTable : SNDataTable
	{
		public static string tableName = "tblCards";

		/// <summary>
		/// Column names are public so other tables can reuse them, as the active cards table does
		/// with cnIdCard.
		/// </summary>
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
			// The active card table constructors read this column through tables.CardsTable, so
			// this table has to be built before them.
			Columns.Add(IdCard = new SNTableColumn(this, cnIdCard, SNTableColumn.Type.Int, null));
			IdCard.PrimaryKey = true;
			Columns.Add(IdUser = new SNTableColumn(this, cnIdUser, SNTableColumn.Type.ByteArray, null));
			// Content, secure code and flags are stored as CryptedString, while status and printed
			// count stay plain integers.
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
