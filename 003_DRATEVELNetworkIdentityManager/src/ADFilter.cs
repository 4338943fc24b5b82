using System;


namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// Base for user-list filters: Filter returns true to keep an item. New filters start enabled,
    /// so adding one to ADFilters takes effect at once.
    /// </summary>
    public abstract class ADFilter
    {
        private bool _enabled;

        /// <summary>
        /// Return true to keep the item and false to hide it; non-user items must be handled too,
        /// because ADFilters passes every item to every enabled filter.
        /// </summary>
        abstract public bool Filter(ADItem item);

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                _enabled = value;
            }
        }

        public ADFilter()
        {
            // Enabled defaults to true, so a filter added to ADFilters applies until it is
            // switched off.
            Enabled = true;
        }
    }

    /// <summary>
    /// Filters users by their active card: any active card, no active card, or no filtering at
    /// all.
    /// </summary>
    class ADFilterActiveCard : ADFilter
    {
        /// <summary>
        /// The values are negative, matching the non-specific values of
        /// ADFilterAssignedSecurityGroup.Type; DontCare is the default and keeps everyone.
        /// </summary>
        public enum Type
        {
            DontCare = -1, // Not used
            Any = -2, // Active card != null
            No = -3 // No active card assigned
        };
        private Type _type;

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

        public ADFilterActiveCard() 
        {
            ShowType = Type.DontCare;
        }
         
        /// <summary>
        /// Filter out EEs with no active card
        /// </summary>
        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            if (!(item is ADUser))
            {
                // Non-user items always pass, so this filter narrows only users.
                return true;
            }

            switch (ShowType)
            {
                case Type.DontCare:
                    return true;     // User is added by default
                case Type.Any:
                    return (((item as ADUser).ActiveCard) != null);
                case Type.No:
                    return (((item as ADUser).ActiveCard) == null);
                default:
                    // Reached only for an integer cast to Type that is not a named member; such a
                    // user is hidden.
                    return false;     // Shuld not happen
            }
 
        }
    }
}
