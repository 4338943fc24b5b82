/*
 * Keeps the hidden users both as table rows holding SIDs and as resolved ADUser objects, and the
 * constructor loads both. Loading looks up each SID over LDAP and deletes the rows whose user can
 * no longer be found. Hiding and unhiding change the table and both in-memory lists together,
 * while the hidden check reads only the rows.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace DRATEVEL
{
    public class HiddenUsersManager : DratevelObject
    {
        private SNDataCollection _dbHiddenUsers;
        protected SNDataCollection DBHiddenUsers
        {
            get { return _dbHiddenUsers; }
            private set { _dbHiddenUsers = value; }
        }


        private List<ADUser> _hiddenUsers;
        protected List<ADUser> HiddenUsers
        {
            get { return _hiddenUsers; }
            private set { _hiddenUsers = value; }
        }

        public HiddenUsersManager(SNAPI Dratevel)
            : base(Dratevel)
        {
            HiddenUsers = new List<ADUser>();
            LoadAllHiddenUsers();
        }

        public void LoadAllHiddenUsers()
        {
            // The rows are replaced by a fresh select, and the user list is cleared and rebuilt
            // from them.
            DBHiddenUsers = Dratevel.DBTables.HiddenUsers.Select();
            HiddenUsers.Clear();
            ADUser user;
            foreach (SNTableRecord record in DBHiddenUsers.ToArray())
            {
                user = ADUser.GetUser(Dratevel, record[SNHiddenUsers.cnIdUser].ToByteArray(), ADItem.ProviderType.LDAP, false);
                if (user == null)
                {
                    record.Delete();
                    // The foreach walks a copy, so the row can leave the collection here.
                    DBHiddenUsers.Remove(record);
                }
                else
                    HiddenUsers.Add(user);
            }
        }

        /// <summary>
        /// Matches the SID bytes through their Base64 text, using the cached rows rather than the
        /// ADUser list.
        /// </summary>
        public bool IsHidden(ADUser user)
        {
            foreach (SNTableRecord record in DBHiddenUsers)
            {
                if(Convert.ToBase64String(record[SNHiddenUsers.cnIdUser].ToByteArray()) == Convert.ToBase64String(user.SID))
                    return true;
            }
            return false;
        }
        public void HideUser(ADUser user)
        {
            // A user who is already hidden is ignored, so this method never stores the same SID
            // twice.
            if (this.IsHidden(user))
                return;
            SNTableRecord record = Dratevel.DBTables.HiddenUsers.NewRecord();
            record[SNHiddenUsers.cnIdUser].Value = user.SID;
            record.Save();

            DBHiddenUsers.Add(record);
            HiddenUsers.Add(user);
        }

        public void UnhideUser(ADUser user)
        {
            if (!this.IsHidden(user))
                return;
            // Leaves the loop right after removing, so enumeration does not continue over the
            // collection it has just changed.
            foreach (SNTableRecord record in DBHiddenUsers)
            {
                if (Convert.ToBase64String(record[SNHiddenUsers.cnIdUser].ToByteArray()) == Convert.ToBase64String(user.SID))
                {
                    record.Delete();
                    DBHiddenUsers.Remove(record);
                    HiddenUsers.Remove(user);
                    break;
                }
            }
        }

    }
}
