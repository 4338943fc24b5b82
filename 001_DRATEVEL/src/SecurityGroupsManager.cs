/*
 * Reads and writes security groups. Each group is stored as a main row plus one detail row in an
 * MTP or an OTP table, linked by id_securitygroup. Three cached row collections mirror those
 * tables: LoadAllSecurityGroups fills all of them, while GetSecurityGroup by id can fetch a single
 * group and its detail row on demand. SecurityGroup objects are rebuilt from the cached rows on
 * every request. Updates write an object back to both of its rows and save them, finding the rows
 * in the caches that the loading methods or CreateSecurityGroup set up.
 */
using System;
using System.Collections.Generic;

namespace DRATEVEL
{
    public class SecurityGroupsManager
    {
        private SNAPI _dratevel;

        public SNAPI Dratevel
        {
            get { return _dratevel; }
            protected set { _dratevel = value; }
        }
        


        private SNDataCollection _dbSecurityGroups;
        protected SNDataCollection DBSecurityGroups
        {
            get { return _dbSecurityGroups; }
            set { _dbSecurityGroups = value; }
        }

        private SNDataCollection _dbSecurityMTPGroups;
        protected SNDataCollection DBSecurityMTPGroups
        {
            get { return _dbSecurityMTPGroups; }
            set { _dbSecurityMTPGroups = value; }
        }

        private SNDataCollection _dbSecurityOTPGroups;
        protected SNDataCollection DBSecurityOTPGroups
        {
            get { return _dbSecurityOTPGroups; }
            set { _dbSecurityOTPGroups = value; }
        }

        public SecurityGroupsManager(SNAPI dratevel)
        {
            Dratevel = dratevel;
        }

        /// <summary>
        /// Replaces all three caches from the database, dropping any rows that were added on demand
        /// earlier.
        /// </summary>
        public void LoadAllSecurityGroups()
        {
            DBSecurityGroups = Dratevel.DBTables.SecurityGroups.Select();

            DBSecurityMTPGroups = Dratevel.DBTables.SecurityMTPGroups.Select();

            DBSecurityOTPGroups = Dratevel.DBTables.SecurityOTPGroups.Select();
        }

        /// <summary>
        /// MTP_GINA builds a SecurityGroupMTP with the two password limits taken from its detail
        /// row; any other card type builds a SecurityGroupOTP. The detail row must already be
        /// cached, otherwise this throws.
        /// </summary>
        protected SecurityGroup CreateSecurityGroup(SNTableRecord record)
        {
            SecurityGroup group = null;

            int groupId = record["id_securitygroup"].ToInt();

            if (record["card_type"].ToSecurityGroupType() == SecurityGroup.TypeOfCard.MTP_GINA)
            {
                SNTableRecord mtpGroup = null;

                foreach (SNTableRecord r in DBSecurityMTPGroups)
                {
                    if (r["id_securitygroup"].ToInt() == groupId)
                    {
                        mtpGroup = r;
                        break;
                    }
                }

                if (mtpGroup == null)
                    throw (new Exception("The MTP security group is not loaded. (Database inconsistency?)"));

                group = new SecurityGroupMTP(
                    record["name"].ToString(),
                    record["description"].ToString(),
                    record["color"].ToString(),
                    record["use_secure_code"].ToBool(),
                    record["use_secure_phrase"].ToBool(),
                    record["max_logins"].ToInt(),
                    record["max_time_period"].ToInt(),
                    record["card_on_screen"].ToBool(),
                    record["card_on_screen_during_activation"].ToBool(),
                    record["secure_code_position"].ToSecureCodePositionType(),
                    record["sample_reading_methods_enabled"].ToBool(),
                    record["difficult_reading_methods_enabled"].ToBool(),
                    mtpGroup["max_password_age"].ToInt(),
                    mtpGroup["max_password_logins"].ToInt()
                    );
                group.IdSecurityGroup = groupId;
            }
            else
            {
                SNTableRecord otpGroup = null;

                foreach (SNTableRecord r in DBSecurityOTPGroups)
                {
                    if (r["id_securitygroup"].ToInt() == groupId)
                    {
                        otpGroup = r;
                        break;
                    }
                }

                if (otpGroup == null)
                    throw (new Exception("The OTP security group is not loaded. (Database inconsistency?)"));

                group = new SecurityGroupOTP(
                    record["name"].ToString(),
                    record["description"].ToString(),
                    record["color"].ToString(),
                    record["use_secure_code"].ToBool(),
                    record["use_secure_phrase"].ToBool(),
                    record["max_logins"].ToInt(),
                    record["max_time_period"].ToInt(),
                    record["card_on_screen"].ToBool(),
                    record["card_on_screen_during_activation"].ToBool(),
                    record["secure_code_position"].ToSecureCodePositionType(),
                    record["sample_reading_methods_enabled"].ToBool(),
                    record["difficult_reading_methods_enabled"].ToBool()
                    );
                group.IdSecurityGroup = groupId;
            }
            return group;

        }
        /// <summary>
        /// Reloads all three tables on each call and builds one new object per group row.
        /// </summary>
        public List<SecurityGroup> GetAllSecurityGroups()
        {
            LoadAllSecurityGroups();

            List<SecurityGroup> list = new List<SecurityGroup>();
            
            foreach (SNTableRecord record in DBSecurityGroups)
            {
                list.Add(CreateSecurityGroup(record));
            }
            return list;
        }

        /// <summary>
        /// Used when a group row is not cached yet. The row is added to the cache, then its detail
        /// row is queried by id and the first result is cached, so CreateSecurityGroup can find
        /// both. When no detail row exists this throws, and the group row stays in the cache.
        /// </summary>
        protected SecurityGroup LoadRestSecurityGroup(SNTableRecord record)
        {
            DBSecurityGroups.Add(record);
            int groupId = record["id_securitygroup"].ToInt();
            if (record["card_type"].ToSecurityGroupType() == SecurityGroup.TypeOfCard.MTP_GINA)
            {
                SNDataCollection mtpGroups = Dratevel.DBTables.SecurityMTPGroups.Select("id_securitygroup=" + groupId);
                if (mtpGroups.Count > 0)
                {
                    DBSecurityMTPGroups.Add(mtpGroups[0]);
                }
                else
                    throw (new Exception("The MTP security group is not loaded. (Database inconsistency?)"));
            }
            else
            {
                SNDataCollection otpGroups = Dratevel.DBTables.SecurityOTPGroups.Select("id_securitygroup=" + groupId);
                if (otpGroups.Count > 0)
                {
                    DBSecurityOTPGroups.Add(otpGroups[0]);
                }
                else
                    throw (new Exception("The OTP security group is not loaded. (Database inconsistency?)"));

            }

            return CreateSecurityGroup(record);
        }

        public SecurityGroup GetSecurityGroup(int securityGroup_id)
        {
            // Creates empty caches when nothing has been loaded yet, so a lookup works before any
            // full load and fills the caches one group at a time.
            if (DBSecurityGroups == null)
                DBSecurityGroups = new SNDataCollection();
            if (DBSecurityMTPGroups == null)
                DBSecurityMTPGroups = new SNDataCollection();
            if (DBSecurityOTPGroups == null)
                DBSecurityOTPGroups = new SNDataCollection();

            foreach (SNTableRecord record in DBSecurityGroups)
            {
                if (record["id_securitygroup"].ToInt() == securityGroup_id)
                {
                    return CreateSecurityGroup(record);
                }
            }
            // Cache miss: queries this one id and returns null when the table has no such group.
            SNDataCollection groupRecords = Dratevel.DBTables.SecurityGroups.Select("id_securitygroup=" + securityGroup_id);
            if (groupRecords.Count > 0)
                return LoadRestSecurityGroup(groupRecords[0]);
            else
                return null;
        }

        /// <summary>
        /// Finds the group row by id and, only if it exists, the cached detail row of the given
        /// card type. The detail loop has no break, so with several matches the last one is
        /// returned. When none match, mtpotpRecord keeps the value it came in with.
        /// </summary>
        private SNTableRecord GetTableRecord(int id, SecurityGroup.TypeOfCard type, ref SNTableRecord mtpotpRecord)
        {
            SNTableRecord record = null;
            foreach (SNTableRecord r in DBSecurityGroups)
            {
                if (r["id_securitygroup"].ToInt() == id)
                {
                    record = r;
                    break;
                }
            }

            if (record != null)
            {
                SNDataCollection dc = type == SecurityGroup.TypeOfCard.MTP_GINA ? DBSecurityMTPGroups : DBSecurityOTPGroups;
                foreach (SNTableRecord r in dc)
                {
                    if (r["id_securitygroup"].ToInt() == id)
                    {
                        mtpotpRecord = r;
                    }
                }
            }

            return record;
        }


        /// <summary>
        /// Writes the common fields, the three login fields only for a SecurityGroupWithGina, and
        /// the two password limits only for MTP_GINA; OTP groups have no extra detail fields here.
        /// </summary>
        private void UpdateSecurityGroup(SNTableRecord record, SNTableRecord mtpotpRecord, SecurityGroup group)
        {
            record["name"].Value = group.Name;
            record["description"].Value = group.Description;
            record["color"].Value = group.Color;
            record["use_secure_code"].Value = group.UseSecureCode;
            record["use_secure_phrase"].Value = group.UseSecurePhrase;
            if (group is SecurityGroupWithGina)
            {
                record["max_logins"].Value = (group as SecurityGroupWithGina).MaxLogins;
                record["max_time_period"].Value = (group as SecurityGroupWithGina).MaxTimePeriod;
                record["card_on_screen"].Value = (group as SecurityGroupWithGina).CardOnScreen;
            }
            record["card_on_screen_during_activation"].Value = group.CardOnScreenDuringActivation;
            record["secure_code_position"].Value = group.SecureCodePosition;
            record["sample_reading_methods_enabled"].Value = group.SampleReadingMethodEnabled;
            record["difficult_reading_methods_enabled"].Value = group.DifficultReadingMethodEnabled;

            switch (group.CardType)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:
                    mtpotpRecord["max_password_age"].Value = (group as SecurityGroupMTP).MaxPasswordAge;
                    mtpotpRecord["max_password_logins"].Value = (group as SecurityGroupMTP).MaxPasswordLogins;
                    break;

                case SecurityGroup.TypeOfCard.OTP_GINA:

                    break;
            }

            // The group row is saved before its id is read back, and the detail row takes that id
            // before its own save, so the two rows share one id_securitygroup.
            record.Save();

            group.IdSecurityGroup = record["id_securitygroup"].ToInt();
            mtpotpRecord["id_securitygroup"].Value = record["id_securitygroup"].Value ;
            mtpotpRecord.Save();
        }

        /// <summary>
        /// Throws when the group row is not cached; the detail row is looked up by the group's
        /// current card type.
        /// </summary>
        public void UpdateSecurityGroup(SecurityGroup group)
        {
            SNTableRecord detailRecord = null;
            SNTableRecord record = GetTableRecord(group.IdSecurityGroup, group.CardType, ref detailRecord);
            if (record != null)
            {
                UpdateSecurityGroup(record, detailRecord, group);

            }
            else
                throw (new Exception("Security group not found."));
        }

        /// <summary>
        /// Both new rows join the caches before they are saved. card_type is written only here,
        /// because the private UpdateSecurityGroup never writes it, so an existing group keeps its
        /// stored type.
        /// </summary>
        public void CreateSecurityGroup(SecurityGroup group)
        {
            // A manager that has not loaded yet reads the groups first, so the caches exist.
            if (DBSecurityGroups == null)
                LoadAllSecurityGroups();
            SNTableRecord record = Dratevel.DBTables.SecurityGroups.NewRecord();
            DBSecurityGroups.Add(record);

            SNTableRecord detailRecord = null;

            switch (group.CardType)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:

                    detailRecord = Dratevel.DBTables.SecurityMTPGroups.NewRecord();
                    DBSecurityMTPGroups.Add(detailRecord);
                    break;

                case SecurityGroup.TypeOfCard.OTP_GINA:
                    detailRecord = Dratevel.DBTables.SecurityOTPGroups.NewRecord();
                    DBSecurityOTPGroups.Add(detailRecord);
                    break;
            }
            record["card_type"].Value = group.CardType;
            UpdateSecurityGroup(record, detailRecord, group);
        }

        /// <summary>
        /// The detail row goes first, then the group row. Each is deleted and dropped from its
        /// cache only if it was found, so a group with no cached rows is passed over without an
        /// error.
        /// </summary>
        public void DeleteSecurityGroup(SecurityGroup group)
        {
            SNTableRecord detailRecord = null;
            SNTableRecord record = GetTableRecord(group.IdSecurityGroup, group.CardType, ref detailRecord);
            if (detailRecord != null)
            {
                detailRecord.Delete();
                switch (group.CardType)
                {
                    case SecurityGroup.TypeOfCard.MTP_GINA:
                        DBSecurityMTPGroups.Remove(detailRecord);
                        break;

                    case SecurityGroup.TypeOfCard.OTP_GINA:
                        DBSecurityOTPGroups.Remove(detailRecord);
                        break;
                }
            }
            if (record != null)
            {
                record.Delete();
                DBSecurityGroups.Remove(record);
            }
        }

        /// <summary>
        /// A group counts as deletable only when AssignedObjectsManager reports it unassigned;
        /// DeleteSecurityGroup does not check this itself.
        /// </summary>
        public bool CanBeDeleted(SecurityGroup securityGroup)
        {
            return !Dratevel.AssignedObjectsManager.IsAssigned(securityGroup);
        }

        /// <summary>
        /// Finds the user's own group by name: SG_ followed by the SID in Base64, so SID bytes 01
        /// 02 03 give SG_AQID. Every group is reloaded and rebuilt on each call, and the result is
        /// null when no name matches.
        /// </summary>
        public SecurityGroup GetSecurityGroup(ADUser user)
        {
            List<SecurityGroup> groups = GetAllSecurityGroups();
            string groupName = "SG_" + Convert.ToBase64String(user.SID);
            foreach (SecurityGroup group in groups)
            {
                if (group.Name == groupName)
                    return group;
            }

            return null;
        }
    }
}
