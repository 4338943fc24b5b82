/*
 * Describes the table that maps each object, keyed by a byte-array id, to a security group id. The
 * group id is a plain integer column with no foreign key set.
 */
using System;

namespace DRATEVEL
{
	public class SNAssignedObjectsTable : SNDataTable
	{
		public SNTableColumn IdObject;
		public SNTableColumn IdSecurityGroup;

		public SNAssignedObjectsTable(SNTables tables, SNDatabase database)
			: base("tblObjects", database)
		{
			Columns.Add(IdObject = new SNTableColumn(this, "id_object", SNTableColumn.Type.ByteArray, null));
			IdObject.PrimaryKey = true;
			Columns.Add(IdSecurityGroup = new SNTableColumn(this, "id_securitygroup", SNTableColumn.Type.Int, null));
		}
	};
}
