using System;
using DRATEVEL;

namespace DRATEVEL
{/// <summary>
 /// Provides quick access to the HiddenUsers table through collections of records and quick, single and record-based access to values
 /// within categories and the HiddenUsers table.
 /// </summary>
    public class SNHiddenUsers : SNDataTable
    {/// <summary>
     /// The name of the catergory, or column, titled Id
     /// </summary>
        public static string cnId = "id";/// <summary>
        /// The name of the catergory, or column, titled IdUser.
        /// </summary>
        public static string cnIdUser = "id_user";

        /// <summary>
        /// The column, or catergory, in the HiddenUsers table titled Id.
        /// </summary>
        public SNTableColumn Id;
        /// <summary>
        /// The column, or catergory, in the HiddenUsers table titled IdUser.
        /// </summary>
        public SNTableColumn IdUser;

        /// <summary>
        /// Populates the catergories that the HiddenUsers table uses.
        /// 
        /// Sets the Id column as the primary key and sets it as an integer and tells it to auto increment.
        /// The IdUser is set as a byte array.
        /// 
        /// </summary>
        public SNHiddenUsers(SNTables tables, SNDatabase database) : base("tblHiddenUsers", database)
        {
            // Id is the auto-incremented primary key, so new records leave it unset and the
            // database assigns it.
            Columns.Add(Id = new SNTableColumn(this, cnId, SNTableColumn.Type.Int));
            Id.PrimaryKey = true;
            Id.AutoIncrement = true;
            // IdUser holds the raw bytes of a user SID, the same form that the active card and
            // assigned object code compare byte by byte.
            Columns.Add(IdUser = new SNTableColumn(this, cnIdUser, SNTableColumn.Type.ByteArray));
        }
    }
}
