/*
 * Keeps only users whose active card is an ActiveCardWithGina and reports fewer remaining logins
 * than the Logins threshold. Non-users, users with no card or another card type, and cards that
 * return no count are all rejected.
 */
namespace DRATEVEL.NetworkIdentityManager
{
    class ADFilterLoginsRemaining : ADFilter
    {
        private int _logins;

        public int Logins
        {
            get
            {
                return _logins;
            }

            set
            {
                _logins = value;
            }
        }

        public ADFilterLoginsRemaining()
        {
            Logins = 0;
        }

        public override bool Filter(ADItem item)
        {
            // Check if item is a user.
            if (!(item is ADUser))
            {
                return false;
            }

            ADUser user = item as ADUser;

            if (user.ActiveCard == null || (!(user.ActiveCard is ActiveCardWithGina)))
            {
                return false;
            }
            int? count = ((ActiveCardWithGina)user.ActiveCard).LoginsRemaining();
                
            if (!count.HasValue)
            {
                return false;
            }

            // The comparison is strict, so with the default Logins of 0 only a negative count
            // would pass.
            return (count.Value < Logins);
        }
    }
}
