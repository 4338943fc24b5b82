/*
 * Describes the active MTP cards table. Each row refers to a card and holds the password change
 * time, the encrypted current starting point and the encrypted starting positions.
 */
using System;

namespace DRATEVEL
{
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
			// Unlike in the active cards table, the id is not made a primary key here.
			// tables.CardsTable must already be built.
			IdCard.ForeignKey = tables.CardsTable.IdCard;
			Columns.Add(PasswordChanged = new SNTableColumn(this, "passwordChanged", SNTableColumn.Type.DateTime, null));
			Columns.Add(CurrentStartingPoint = new SNTableColumn(this, "current_starting_point", SNTableColumn.Type.CryptedInt, null));
			Columns.Add(StartingPositions = new SNTableColumn(this, "starting_positions", SNTableColumn.Type.CryptedString, null));
		}
	};
}
