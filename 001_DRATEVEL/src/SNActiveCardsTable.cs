/*
 * Describes the active cards table, one row per card keyed by the card's id. Each row holds the
 * card's security group, its encrypted reading method and secure phrase, and its login count.
 */
using System;

namespace DRATEVEL
{
	public class SNActiveCardsTable : SNDataTable
	{
		public static string tableName = "tblActiveCards";
		/// <summary>
		/// Reuses the cards table's column name, so both tables name the key the same way.
		/// </summary>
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
			// Reads tables.CardsTable, so the cards table must be built first. Made primary key on
			// the next line, this column allows at most one active row per card.
			IdCard = Columns.AddForeignKey(this, tables.CardsTable.IdCard, null);
			IdCard.PrimaryKey = true;
			Columns.Add(IdSecurityGroup = new SNTableColumn(this, cnIdSecurityGroup, SNTableColumn.Type.Int, null));
			Columns.Add(ReadingMethod = new SNTableColumn(this, cnReadingMethod, SNTableColumn.Type.CryptedString, null));
			Columns.Add(SecurePhrase = new SNTableColumn(this, cnSecurePhrase, SNTableColumn.Type.CryptedString, null));
			Columns.Add(Logins = new SNTableColumn(this, cnLogins, SNTableColumn.Type.Int, null));
		}
	};
}
