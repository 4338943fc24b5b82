/*
 * Accepts a card when its status matches any bit flag set in CurrentStatus. GetCardStatus maps
 * each Card.CardStatus to one flag, with Imported mapping to Available, and Filter ANDs that flag
 * with the mask. Setting several flags therefore shows several statuses at once. The default mask
 * of 0 rejects every card.
 */
namespace DRATEVEL.NetworkIdentityManager
{
    public class CardFilterStatus : CardFilter
    {
        public static int Available = 0x01;
        public static int Assigned = 0x02;  // Only for ref
        public static int Active = 0x04;
        public static int Expired = 0x08;
        public static int Deleted = 0x10;
        private int _status;

        public int CurrentStatus
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
            }
        }

        public CardFilterStatus()
        {
            CurrentStatus = 0;
        }

        protected int GetCardStatus(Card card)
        {
            switch (card.Status)
            {
                case Card.CardStatus.Imported:
                    return Available;
                case Card.CardStatus.Assigned:
                    return Assigned;
                case Card.CardStatus.Activated:
                    return Active;
                case Card.CardStatus.Expired:
                    return Expired;
                case Card.CardStatus.Deleted:
                    return Deleted;
                default:
                    // Unlisted statuses map to 0, which matches no mask.
                    return 0;
            }
        }

        public override bool Filter(Card card)
        {
            // For example, with CurrentStatus = Active | Expired (0x0C), an activated card gives
            // 0x04 & 0x0C = 0x04 and is kept, while an imported card gives 0x01 & 0x0C = 0 and is
            // rejected.
            return ((GetCardStatus(card) & CurrentStatus) != 0);
        }
    }
}
