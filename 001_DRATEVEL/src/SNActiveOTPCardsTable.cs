/*
 * Describes the active OTP cards table: a card reference plus its encrypted starting positions.
 * The card id is a foreign key to the cards table, which must be built before this one.
 */
using System;

namespace DRATEVEL
{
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
}
