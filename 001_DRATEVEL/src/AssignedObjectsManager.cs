/*
 * Links users, identified by their SID bytes, to security groups through the AssignedObjects
 * table. Its records are read once at construction and kept in step on every insert and delete.
 * SIDs are compared by their Base64 text, which is equal exactly when the byte arrays hold the
 * same bytes. Group lookups go through the SecurityGroupsManager on the shared SNAPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRATEVEL
{
    public class AssignedObjectsManager
    {
        private SNAPI _dratevel;
        private SNDataCollection _dbAssignedObjects;

        public SNAPI Dratevel
        {
            get { return _dratevel; }
            set { _dratevel = value; }
        }

        protected SNDataCollection DBAssignedObjects
        {
            get { return _dbAssignedObjects; }
            set { _dbAssignedObjects = value; }
        }
        public AssignedObjectsManager(SNAPI dratevel)
        {
            Dratevel = dratevel;
            LoadAllAssignedObjects();
        }

        public void LoadAllAssignedObjects()
        {
            DBAssignedObjects = Dratevel.DBTables.AssignedObjects.Select();
        }
        public int Count
        {
            get { return _dbAssignedObjects.Count; }
        }
        /// <summary>
        /// Returns the group of the first record whose object id equals the user's SID, or null
        /// when the user has none.
        /// </summary>
        public SecurityGroup GetSecurityGroup(ADUser user)
        {
            foreach (SNTableRecord record in DBAssignedObjects)
            {
                if (Convert.ToBase64String(user.SID) == Convert.ToBase64String(record["id_object"].ToByteArray()))
                {
                    return Dratevel.SecurityGroupsManager.GetSecurityGroup(record["id_securitygroup"].ToInt());
                }
            }
            return null;
        }
        /// <summary>
        /// Deletes only the first record linked to the group, first from the database and then from
        /// the cache; any other records for the group stay.
        /// </summary>
        public void DeleteObject(SecurityGroup securityGroup)
        {
            for (int i = 0; i < DBAssignedObjects.Count; i++)
            {
                if (DBAssignedObjects[i]["id_securitygroup"].ToInt() == securityGroup.IdSecurityGroup)
                {
                    DBAssignedObjects[i].Delete();
                    DBAssignedObjects.Remove(DBAssignedObjects[i]);
                    break;
                }
            }
        }
        public void DeleteObject(ADUser user)
        {
            for (int i = 0; i < DBAssignedObjects.Count; i++)
            {
                if (Convert.ToBase64String(DBAssignedObjects[i]["id_object"].ToByteArray()) == Convert.ToBase64String(user.SID))
                {
                    DBAssignedObjects[i].Delete();
                    DBAssignedObjects.Remove(DBAssignedObjects[i]);
                    break;
                }
            }
        }
        /// <summary>
        /// Saves the record and then appends it to the cache. No check is made for a user who is
        /// already assigned, so a second insert adds a second record and GetSecurityGroup returns
        /// the first.
        /// </summary>
        public void InsertObject(SecurityGroup securityGroup, ADUser user)
        {
            SNTableRecord record = Dratevel.DBTables.AssignedObjects.NewRecord();
            record["id_object"].Value = user.SID;
            record["id_securitygroup"].Value = securityGroup.IdSecurityGroup;
            record.Save();
            DBAssignedObjects.Add(record);
        }

        /// <summary>
        /// True when any cached record refers to the group.
        /// </summary>
        internal bool IsAssigned(SecurityGroup securityGroup)
        {
            foreach (SNTableRecord record in DBAssignedObjects)
            {
                if (record["id_securitygroup"].ToInt() == securityGroup.IdSecurityGroup)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
