/*
 * Holds a set of table records and saves or deletes them as a batch.
 */
using System.Collections.Generic;

namespace DRATEVEL
{
	public class SNDataCollection : System.Collections.Generic.List<SNTableRecord>
	{
		private bool _modified;
		public bool Modified
		{
			get
			{
				return _modified;
			}
			private set
			{
				_modified = value;
			}
		}

		public void Save()
		{
			foreach (SNTableRecord record in this)
			{
				// Unmodified records are skipped; each saved record inserts or updates according
				// to its own SaveInsert flag.
				if (record.Modified == true)
				{
					record.Save();
				}
			}
		}

		public void Delete()
		{
			foreach (SNTableRecord record in this)
			{
				record.Delete();
			}
		}
	}
}
