/*
 * Keeps only users whose active card is an ActiveCardWithGina and reports a remaining time at or
 * below the Time threshold. Non-users, users with no card or another card type, and cards that
 * return no time are rejected.
 */
using System;

namespace DRATEVEL.NetworkIdentityManager
{
    class ADFilterTimeRemains : ADFilter
    {
        private TimeSpan _time;

        public TimeSpan Time
        {
            get
            {
                return _time;
            }

            set
            {
                _time = value;
            }
        }

        public ADFilterTimeRemains()
        {
            // TimeSpan.MinValue is the smallest possible TimeSpan, so until Time is set only a
            // remaining time exactly equal to it passes.
            Time = TimeSpan.MinValue;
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
            TimeSpan? timespan = ((ActiveCardWithGina)user.ActiveCard).TimeRemaining();
                
            if (!timespan.HasValue)
            {
                return false;
            }

            // CompareTo gives 0 or less when the remaining time is not greater, so the bound is
            // inclusive: with Time set to 1 hour, exactly 1 hour passes.
            return (timespan.Value.CompareTo(Time) <= 0);
        }
    }
}
