using System;

namespace DRATEVEL
{/// <summary>
 /// Provides quick access to the SecurityMTPGroups table through collections of records and quick, single and record-based access to values
 /// within categories and the SecurityMTPGroups table.
 /// </summary>
    public class SNSecurityMTPGroupsTable : SNDataTable
    {
        #region Table columns declaration

        /// <summary>
        /// The column, or catergory, in the SecurityMTPGroups table titled IdSecurityGroup.
        /// </summary>
        public SNTableColumn IdSecurityGroup;

        /// <summary>
        /// The column, or catergory, in the SecurityMTPGroups table titled MaxPasswordAge.
        /// </summary>
        public SNTableColumn MaxPasswordAge;

        /// <summary>
        /// The column, or catergory, in the SecurityMTPGroups table titled MaxPasswordLogins.
        /// </summary>
        public SNTableColumn MaxPasswordLogins;        

        #endregion

        #region Constructor

        /// <summary>
        /// Populates the catergories that the SecurityMTPGroups table uses.
        /// 
        /// The IdSecurityGroup column is a foreign key to the SecurityGroups table.
        /// The MaxPasswordAge is set as an integer.
        /// The MaxPasswordLogins is set as an integer.
        /// 
        /// </summary>
        public SNSecurityMTPGroupsTable(SNTables tables, SNDatabase database) : base("tblSecurityMTPGroups", database)
        {
            // This table has no key of its own. Each row extends a security group by its id, which
            // keeps MTP-only settings out of the shared table.
            Columns.Add(IdSecurityGroup = new SNTableColumn(this, "id_securitygroup", SNTableColumn.Type.Int));
            // The constructor reads tables.SecurityGroups, so SNTables must build SecurityGroups
            // before this table, or this line throws on null.
            IdSecurityGroup.ForeignKey = tables.SecurityGroups.IdSecurityGroup;
            // MaxPasswordAge is a number of days. GetMTPCardsToChangePassword and
            // GetMTPCardsToAlertUsers add it with AddDays to the last password change.
            Columns.Add(MaxPasswordAge = new SNTableColumn(this, "max_password_age", SNTableColumn.Type.Int));
            Columns.Add(MaxPasswordLogins = new SNTableColumn(this, "max_password_logins", SNTableColumn.Type.Int));
        }

        #endregion
    }
}
