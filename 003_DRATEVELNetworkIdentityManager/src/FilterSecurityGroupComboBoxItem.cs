/*
 * Represents one entry of a security-group filter choice. The entry is either a specific
 * SecurityGroup, shown by its own name, or one of the general choices (no filter, any group, no
 * group), shown with localized labels. The two constructors keep Type and Group consistent. The
 * SecurityGroup constructor always sets Specific, while the Type constructor rejects Specific and
 * leaves Group null.
 */
using System;

namespace DRATEVEL.NetworkIdentityManager
{
    class FilterSecurityGroupComboBoxItem
    {
        private ADFilterAssignedSecurityGroup.Type _type;
        private SecurityGroup _group;

        public string Name
        {
            get
            {
                switch (Type)
                {
                    case ADFilterAssignedSecurityGroup.Type.DontCare:
                        return i18n.GetText("(no filter)");
                    case ADFilterAssignedSecurityGroup.Type.Specific:
                        // A specific group's name is shown as stored, without passing through
                        // i18n.
                        return _group.Name;
                    case ADFilterAssignedSecurityGroup.Type.Any:
                        return i18n.GetText("(any Security group)");
                    case ADFilterAssignedSecurityGroup.Type.No:
                        return i18n.GetText("(no Security group)");
                    default:
                        return i18n.GetText("error");
                }
            }
        }
        public ADFilterAssignedSecurityGroup.Type Type
        {
            get { return _type; }
            private set { _type = value; }
        }
        public SecurityGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public FilterSecurityGroupComboBoxItem(SecurityGroup group)
        {
            Group = group;
            Type = ADFilterAssignedSecurityGroup.Type.Specific;
        }
         
        public FilterSecurityGroupComboBoxItem(ADFilterAssignedSecurityGroup.Type type)
        {
            if (type == ADFilterAssignedSecurityGroup.Type.Specific)
            {
                // Specific needs a group both to name and to compare against, so it can only be
                // created through the SecurityGroup constructor.
                throw new Exception("Can't use type specfic for this contructor.");
            }

            Group = null;
            Type = type;
        }
    }
}
