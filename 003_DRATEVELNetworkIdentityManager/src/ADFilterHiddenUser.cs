namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// Hides users for whom IsHidden returns true; non-user items pass.
    /// </summary>
    class ADFilterHiddenUser : ADFilter
    {
        /// <summary>
        /// Filter out VIPs / hidden accounts
        /// </summary>
        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            if (!(item is ADUser))
            {
                return true;
            }

            return (!(item as ADUser).IsHidden());
        }
    }
}
