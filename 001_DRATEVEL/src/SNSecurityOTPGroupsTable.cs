using System;

namespace DRATEVEL
{/// <summary>
 /// Provides quick access to the SecurityOTPGroups table through collections of records and quick, single and record-based access to values
 /// within categories and the SecurityOTPGroups table.
 /// </summary>
    public class SNSecurityOTPGroupsTable : SNDataTable
    {
        #region Table columns declaration

        /// <summary>
        /// The column, or catergory, in the SecurityOTPGroups table titled IdSecurityGroup.
        /// </summary>
        public SNTableColumn IdSecurityGroup;


        #endregion

        #region Constructor

        /// <summary>
        /// Populates the catergories that the SecurityOTPGroups table uses.
        /// 
        /// The IdSecurityGroup column is a foreign key to the SecurityGroups table.
        /// 
        /// </summary>
        public SNSecurityOTPGroupsTable(SNTables tables, SNDatabase database) : base("tblSecurityOTPgroups", database)
        {
            // The only column is the group id. A group's row here marks it as an OTP group, with
            // no extra settings.
            Columns.Add(IdSecurityGroup = new SNTableColumn(this, "id_securitygroup", SNTableColumn.Type.Int));
            // As with the MTP table, SecurityGroups must already exist when this constructor runs.
            IdSecurityGroup.ForeignKey = tables.SecurityGroups.IdSecurityGroup;
        }

        #endregion
    }
}
