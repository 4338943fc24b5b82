namespace DRATEVEL.NetworkIdentityManager
{
    /// <summary>
    /// Keeps only users whose account is enabled; other items pass.
    /// </summary>
    public class ADFilterDisabledUser : ADFilter
    {
        /// <summary>
        /// Filter out EEs with disabled accounts
        /// </summary>
        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            if (!(item is ADUser))
            {
                return true;
            }

            return(!(item as ADUser).AccountIsDisabled);
        }
    }
}
