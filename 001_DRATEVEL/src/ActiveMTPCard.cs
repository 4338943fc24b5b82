using System;

namespace DRATEVEL
{
    /// <summary>
    /// MTP card used through the logon client: the password read at a challenged cell stays until
    /// it is older than the group's MaxPasswordAge days.
    /// </summary>
    public class ActiveMTPCard : ActiveCardWithGina
    {
        private DateTime _passwordChanged;
        private int _currentStartingPoint;
        public int CurrentStartingPoint
        {
            get { return _currentStartingPoint; }
            set { _currentStartingPoint = value; }
        }

        public DateTime PasswordChanged
        {
            get { return _passwordChanged; }
            set { _passwordChanged = value; }
        }

        /// <summary>
        /// The password read at CurrentStartingPoint (cell = row × columns + column).
        /// </summary>
        public string GetPassword()
        {
            return GetPassword(CurrentStartingPoint % CurrentCard.Matrix.Columns, CurrentStartingPoint / CurrentCard.Matrix.Columns);
        }

        public ActiveMTPCard(string readingMethod, string securePhrase, int logins, string startingPositions, int currentStartingPoint, DateTime passwordChanged) : base(readingMethod, securePhrase, logins, startingPositions)
        {
            PasswordChanged = passwordChanged;
            CurrentStartingPoint = currentStartingPoint;
        }
        /// <summary>
        /// Starts with the database's null date, meaning the password has not been changed yet.
        /// </summary>
        public ActiveMTPCard()
        {
            PasswordChanged = Database.NullDateTime();
        }
        public override void ChangePassword(SNAPI Dratevel, ADUser user)
        {
            user.SetPassword(GetPassword());
        }
        /// <summary>
        /// Picks a new cell and sets the user's password to it when no password was set yet or it
        /// is older than MaxPasswordAge days; otherwise gives the stored cell back.
        /// </summary>
        public override void ChangePassword(SNAPI Dratevel, ADUser user, ref int column, ref int row)
        {
            if (ShouldExpire())
            {
                Dratevel.CardsManager.ExpireCard(CurrentCard);
            }
            if (PasswordChanged == Database.NullDateTime() || PasswordChanged.AddDays((SecurityGrp as SecurityGroupMTP).MaxPasswordAge) < DateTime.Now)
            {
                GetChallenge(ref column, ref row);
                CurrentStartingPoint = row * CurrentCard.Matrix.Columns + column;
                PasswordChanged = DateTime.Now;
                user.SetPassword(GetPassword());
            }
            else
            {
                column = CurrentStartingPoint % CurrentCard.Matrix.Columns;
                row = CurrentStartingPoint / CurrentCard.Matrix.Columns;
            }
        }
        public override bool IsValid()
        {
            if (!base.IsValid())
            {
                return false;
            }
            return true;
        }
        public override int? LoginsRemaining()
        {
            return null;
        }
        public override TimeSpan? TimeRemaining()
        {
            return null;
        }
    }
}
