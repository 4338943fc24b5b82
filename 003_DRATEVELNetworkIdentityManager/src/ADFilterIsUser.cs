namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// Rejects every item that is not an ADUser, so only users remain.
    /// </summary>
    class ADFilterIsUser : ADFilter
    {
        /// <summary>
        /// Filter out items that are not EE users
        /// </summary>
        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            return item is ADUser;
        }
    }
}
