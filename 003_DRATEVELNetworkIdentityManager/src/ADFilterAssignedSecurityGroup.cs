using System;

namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// Filters users by assigned security group: a specific group, any group, no group, or no
    /// filtering at all.
    /// </summary>
    class ADFilterAssignedSecurityGroup: ADFilter
    {
        public enum Type
        { 
            DontCare = -1,  // Not used  
            /// <summary>
            /// Specific is 0 and the general choices are negative, so they cannot collide with a
            /// non-negative value used for a specific selection.
            /// </summary>
            Specific = 0,   // Group selected, means the == int so passing an int for direkt page assignement, be carful!
            Any = -3,       // Any not null
            No = -4,        // No group assigned
        };
        private Type _type;
        private SecurityGroup _securityGroup;
 
        public Type ShowType
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }
        public SecurityGroup SecurityGroup
        {
            get
            {
                return _securityGroup;
            }

            set
            {
                _securityGroup = value;
            }
        }
 
        public ADFilterAssignedSecurityGroup()
        {
            // No group is set here; the SecurityGroup property must be set before ShowType is
            // switched to Specific.
            ShowType = Type.DontCare;
        }
        
        /// <summary>
        /// Filter out users based on assigned Security group filter settings
        /// </summary>
        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            if (!(item is ADUser))
            {
                return true;
            }

            switch (ShowType)
            {
                case Type.DontCare:
                    return true;     // User is added by default
                case Type.Specific:
                    // Users without a group are rejected before their IdSecurityGroup is compared,
                    // so the null check has to come first.
                    if (((item as ADUser).AssignedSecurityGroup) == null)
                        return false;
                    // Groups are matched by IdSecurityGroup, not by reference, so two separate
                    // objects for the same group still match. Throws if SecurityGroup was never
                    // set.
                    return ((item as ADUser).AssignedSecurityGroup.IdSecurityGroup == SecurityGroup.IdSecurityGroup);
                case Type.Any:
                    return (((item as ADUser).AssignedSecurityGroup) != null);
                case Type.No:
                    return (((item as ADUser).AssignedSecurityGroup) == null);
                default:
                    return false;     // Shuld not happen
            }
        }
    }
}
