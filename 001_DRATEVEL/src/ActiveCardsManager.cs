/*
 * Keeps an in-memory list of active cards and writes every change back through cached table
 * records. Each card is built from an ActiveCards record plus one MTP or OTP detail record.
 * LoadAllActiveCards looks up each card's security group and card through the
 * SecurityGroupsManager and CardsManager on the shared SNAPI, so those must be able to resolve the
 * ids when this manager is constructed. ActiveCards and DBActiveCards are kept in the same order,
 * and DeleteActiveCard relies on that to find a card's base record by index. For matrix cards,
 * SetNewPassword and IncrementCurrentRow move the card through its matrix rows and expire the card
 * at the last row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRATEVEL
{
    public class ActiveCardsManager
    {
        private SNAPI _dratevel;
        /// <summary>
        /// Base table records, one per entry of _activeCards and in the same order; inserts and
        /// deletes change both lists together.
        /// </summary>
        private SNDataCollection _dbActiveCards;
        /// <summary>
        /// Detail records cached by LoadActiveCardSpec and InsertActiveCard, found by their id_card
        /// value rather than by position.
        /// </summary>
        private SNDataCollection _dbActiveMTPCards;
        private SNDataCollection _dbActiveOTPCards;
        private List<ActiveCard> _activeCards;

        public SNAPI Dratevel
        {
            get { return _dratevel; }
            protected set { _dratevel = value; }
        }

        private List<ActiveCard> ActiveCards
        {
            get { return _activeCards; }
            set { _activeCards = value; }
        }

        protected SNDataCollection DBActiveCards
        {
            get { return _dbActiveCards; }
            set { _dbActiveCards = value; }
        }

        protected SNDataCollection DBActiveMTPCards
        {
            get { return _dbActiveMTPCards; }
            set { _dbActiveMTPCards = value; }
        }

        protected SNDataCollection DBActiveOTPCards
        {
            get { return _dbActiveOTPCards; }
            set { _dbActiveOTPCards = value; }
        }
        public ActiveCardsManager(SNAPI dratevel)
        {
            Dratevel = dratevel;
            ActiveCards = new List<ActiveCard>();
            // Loading here fills the manager as soon as it exists, so a bad record makes the
            // constructor throw.
            LoadAllActiveCards();
        }

        public void LoadAllActiveCards()
        {
            // Rebuilds every cache from scratch. ActiveCard objects obtained before a reload are
            // no longer in ActiveCards, so UpdateActiveCard and DeleteActiveCard throw for them.
            DBActiveCards = Dratevel.DBTables.ActiveCards.Select();
            // The detail rows are read and cached one by one by LoadActiveCardSpec, each once.
            DBActiveMTPCards = new SNDataCollection();
            DBActiveOTPCards = new SNDataCollection();
            ActiveCards.Clear();
            foreach(SNTableRecord record in DBActiveCards)
            {
                ActiveCards.Add(CreateActiveCard(record));
            }
        }

        /// <summary>
        /// Reads the card's detail row from the MTP or OTP table chosen by the card type, caches it
        /// and returns it. Zero rows throws, and when there are several only the first is used. Any
        /// other card type returns null and caches nothing.
        /// </summary>
        private SNTableRecord LoadActiveCardSpec(SecurityGroup.TypeOfCard type, int id)
        {
            switch (type)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:
                    SNDataCollection rows = Dratevel.DBTables.ActiveMTPCards.Select("id_card=" + id);
                    if (rows.Count == 0)
                        throw new Exception("ActiveMTPCard not found. (Database inconsistency?)");
                    DBActiveMTPCards.Add(rows[0]);
                    return rows[0];
                case SecurityGroup.TypeOfCard.OTP_GINA:
                    SNDataCollection OTProws = Dratevel.DBTables.ActiveOTPCards.Select("id_card=" + id);
                    if (OTProws.Count == 0)
                        throw new Exception("ActiveOTPCard not found. (Database inconsistency?)");
                    DBActiveOTPCards.Add(OTProws[0]);
                    return OTProws[0];
            }
            return null;
        }

        /// <summary>
        /// Builds an MTP or OTP card object from a base record. It throws unless both the group and
        /// the card are known to their managers. The detail row supplies the starting positions,
        /// and for MTP cards also the current starting point and the password change time.
        /// </summary>
        protected ActiveCard CreateActiveCard(SNTableRecord record)
        {
            ActiveCard activeCard = null;
            int cardId = record["id_card"].ToInt();
            int securityGrpId = record["id_securitygroup"].ToInt();

            SecurityGroup securityGrp = Dratevel.SecurityGroupsManager.GetSecurityGroup(securityGrpId);
            Card card = Dratevel.CardsManager.GetCard(cardId);
            if (securityGrp == null)
                throw new Exception("Security group is not assigned. (Database inconsistency?)");
            if (card == null)
                throw new Exception("Card is not assigned. (Database inconsistency?)");
            
            // Load extra stuff (MTP or OTP, depends onthe group type)
            SNTableRecord specRecord = LoadActiveCardSpec(securityGrp.CardType, cardId);

            switch (securityGrp.CardType)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:
                    activeCard = new ActiveMTPCard(record["reading_method"].ToString(), record["secure_phrase"].ToString(),
                            record["logins"].ToInt(), specRecord["starting_positions"].ToString(),
                            specRecord["current_starting_point"].ToInt(), specRecord["passwordChanged"].ToDateTime());
                    break;
                case SecurityGroup.TypeOfCard.OTP_GINA:
                    activeCard = new ActiveOTPCard(
                            record["reading_method"].ToString(), record["secure_phrase"].ToString(),
                            record["logins"].ToInt(), specRecord["starting_positions"].ToString());
                    break;
            }
            // Load common stuff
            activeCard.CurrentCard = card;

            // And security group
            activeCard.SecurityGrp = securityGrp;

            return activeCard;
        }

        /// <summary>
        /// Returns the live list itself, so a caller that changes it changes the manager's state.
        /// </summary>
        public List<ActiveCard> GetAllActiveCards()
        {
            return ActiveCards;
        }

        /// <summary>
        /// Linear search by card id that returns the first match, or null if none matches.
        /// </summary>
        public ActiveCard GetActiveCard(Card card)
        {
            foreach (ActiveCard activeCard in ActiveCards)
            {
                if (activeCard.IdCard == card.ID)
                    return activeCard;
            }
            return null;
        }

        public int GetActiveCardsCount()
        {
            return ActiveCards.Count;
        }

        /// <summary>
        /// Compares the user's SID with the card owner's IdUser byte by byte. Arrays of different
        /// lengths are skipped before the loop, and the first card whose bytes all agree is
        /// returned.
        /// </summary>
        public ActiveCard GetActiveCard(ADUser user)
        {
            foreach (ActiveCard activeCard in ActiveCards)
            {
                if (user.SID.Length != activeCard.CurrentCard.IdUser.Length) continue;
                bool same = true;
                for (int i = 0; i < user.SID.Length; i++)
                {
                    if (user.SID[i] != activeCard.CurrentCard.IdUser[i])
                    {
                        same = false; break;
                    }
                }
                if (same)
                {
                    return activeCard;
                }
            }
            return null;
        }

        /// <summary>
        /// The card must be found in ActiveCards by IndexOf, and its position there is taken as the
        /// position of its base record in DBActiveCards. Database rows are deleted before the
        /// in-memory entries are removed.
        /// </summary>
        public void DeleteActiveCard(ActiveCard activeCard)
        {
            if (ActiveCards.IndexOf(activeCard) == -1)
                throw new Exception("This card is not in the the set.");

            var baseRecord = DBActiveCards[ActiveCards.IndexOf(activeCard)];

            // Delete from base
            baseRecord.Delete();
            DBActiveCards.Remove(baseRecord);

            // Delete the MTP / OTP one
            switch (activeCard.SecurityGrp.CardType)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:
                    // Only the first detail record with the card's id is deleted.
                    foreach (SNTableRecord record in DBActiveMTPCards)
                    {
                        if (record["id_card"].ToInt() == activeCard.IdCard)
                        {
                            record.Delete();
                            DBActiveMTPCards.Remove(record);
                            break;
                        }
                    }
                    break;
                case SecurityGroup.TypeOfCard.OTP_GINA:
                    foreach (SNTableRecord record in DBActiveOTPCards)
                    {
                        if (record["id_card"].ToInt() == activeCard.IdCard)
                        {
                            record.Delete();
                            DBActiveOTPCards.Remove(record);
                            break;
                        }
                    }
                    break;
            }
            ActiveCards.Remove(activeCard);
        }

        /// <summary>
        /// Copies the card's current values into every cached record with its id, saving each one
        /// straight away. The logins count is written only for ActiveCardWithGina cards. The
        /// starting-position fields go into the MTP or OTP detail row chosen by the group's card
        /// type.
        /// </summary>
        public void UpdateActiveCard(ActiveCard activeCard)
        {
            if (ActiveCards.IndexOf(activeCard) == -1)
                throw new Exception("This card is not in the the set.");

            if (activeCard is ActiveCardWithGina)
                foreach (SNTableRecord record in DBActiveCards)
                {
                    if (record["id_card"].ToInt() == activeCard.IdCard)
                    {
                        record["logins"].Value = (activeCard as ActiveCardWithGina).Logins;
                        record.Save();
                    }
                }

            switch (activeCard.SecurityGrp.CardType)
            {
                case SecurityGroup.TypeOfCard.MTP_GINA:
                    foreach (SNTableRecord record in DBActiveMTPCards)
                    {
                        if (record["id_card"].ToInt() == activeCard.IdCard)
                        {
                            record["current_starting_point"].Value = (activeCard as ActiveMTPCard).CurrentStartingPoint;
                            record["starting_positions"].Value = (activeCard as ActiveMTPCard).StartingPositions;
                            record["passwordChanged"].Value = (activeCard as ActiveMTPCard).PasswordChanged;
                            record.Save();
                        }
                    }
                    break;
                case SecurityGroup.TypeOfCard.OTP_GINA:
                    foreach (SNTableRecord record in DBActiveOTPCards)
                    {
                        if (record["id_card"].ToInt() == activeCard.IdCard)
                        {
                            record["starting_positions"].Value = (activeCard as ActiveOTPCard).StartingPositions;
                            record.Save();
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Allows a new password while the next row is still within the matrix. With 10 rows, a
        /// CurrentRow of 9 gives 10 &lt;= 10, so it is still allowed.
        /// </summary>
        public bool CanSetNewPassword(ActiveMTPCardWithoutGina card)
        {
            return card.CurrentRow + 1 <= card.CurrentCard.Matrix.Rows;
        }

        /// <summary>
        /// Generates the password from the next matrix row, sets it on the AD user, then advances
        /// the row. If SetPassword throws, the row is not advanced.
        /// </summary>
        public void SetNewPassword(ActiveMTPCardWithoutGina card, ADUser user)
        {

            if (!CanSetNewPassword(card))
            {
                throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserIsUsingLastRow);
            }
            // The secure phrase is passed only when the group uses one; otherwise an empty string
            // takes its place.
            string password = card.CurrentCard.PasswordMatrix.GetPassword(card.ReadingMethod, card.StartingColumn,
                card.CurrentRow + 1, card.SecurityGrp.UseSecureCode, card.SecurityGrp.SecureCodePosition, (card.SecurityGrp.UseSecurePhrase)? card.SecurePhrase : "");
            user.SetPassword(password);

            IncrementCurrentRow(card);
        }

        /// <summary>
        /// Returns the base record with the given card id, or null if there is none. Through
        /// mtpotpRecord it also hands back the matching detail record: from the MTP cache for
        /// MTP_GINA, from the OTP cache for any other type. If several detail records match, the
        /// last one wins; if none does, the ref value stays as it was passed in.
        /// </summary>
        private SNTableRecord GetTableRecord(int id, SecurityGroup.TypeOfCard type, ref SNTableRecord mtpotpRecord)
        {
            SNTableRecord result = null;
            foreach (SNTableRecord record in DBActiveCards)
            {
                if (record["id_card"].ToInt() == id)
                {
                    result = record;
                    break;
                }
            }
            if (result != null)
            {
                SNDataCollection c = (type == SecurityGroup.TypeOfCard.MTP_GINA) ? DBActiveMTPCards : DBActiveOTPCards;
                foreach (SNTableRecord record in c)
                {
                    if (record["id_card"].ToInt() == id)
                    {

                        mtpotpRecord = record;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves a matrix card to its next row. When the next row would reach the row count, the
        /// card is expired through CardsManager and nothing else changes. With 10 rows, a
        /// CurrentRow of 8 moves to 9, while a CurrentRow of 9 expires the card.
        /// </summary>
        public void IncrementCurrentRow(ActiveMTPCardWithoutGina card)
        {
            if (card.CurrentRow + 1 >= card.CurrentCard.Matrix.Rows)
            {
                Dratevel.CardsManager.ExpireCard(card.CurrentCard);
                return;
            }
            SNTableRecord record = null;
            GetTableRecord(card.IdCard, SecurityGroup.TypeOfCard.MTP_GINA, ref record);


            // The detail record is saved before the object is updated, so a failed save leaves the
            // object unchanged.
            record["current_row"].Value = record["current_row"].ToInt() + 1;
            record["passwordChanged"].Value = DateTime.Now;
            record.Save();

            card.CurrentRow += 1;
            // Reading the time back from the record keeps the object equal to the stored value.
            card.PasswordChanged = record["passwordChanged"].ToDateTime();
        }

        /// <summary>
        /// Collects every non-OTP card whose password is older than its group's MaxPasswordAge in
        /// days. A password changed on day 0 with an age of 30 is listed once day 30 has passed.
        /// </summary>
        public List<ActiveMTPCard> GetMTPCardsToChangePassword()
        {
            List<ActiveMTPCard> result = new List<ActiveMTPCard>();

            foreach (ActiveCard card in ActiveCards)
            {
                if (card is ActiveOTPCard)
                    continue;

                ActiveMTPCard mtp = card as ActiveMTPCard;
                DateTime t = mtp.PasswordChanged.AddDays((mtp.SecurityGrp as SecurityGroupMTP).MaxPasswordAge);
                if (t < DateTime.Now)
                    result.Add(mtp);
            }

            return result;
        }

        /// <summary>
        /// Selects only ActiveMTPCardWithoutGina cards whose password expires within the next three
        /// days. With an age of 30, a password changed 28 days ago expires in 2 days, so t is still
        /// ahead of now and t minus 3 days is behind it. Cards already past expiry are left out.
        /// </summary>
        public List<ActiveMTPCardWithoutGina> GetMTPCardsToAlertUsers()
        {
            List<ActiveMTPCardWithoutGina> result = new List<ActiveMTPCardWithoutGina>();

            foreach (ActiveCard card in ActiveCards)
            {
                if (!(card is ActiveMTPCardWithoutGina))
                    continue;

                ActiveMTPCardWithoutGina mtp = card as ActiveMTPCardWithoutGina;
                DateTime t = mtp.PasswordChanged.AddDays((mtp.SecurityGrp as SecurityGroupMTP).MaxPasswordAge);

                if (t >= DateTime.Now && t.AddDays(-3) < DateTime.Now)
                    result.Add(mtp);
            }

            return result;
        }

        /// <summary>
        /// Saves the base record first, with logins set to -1 for cards without GINA logins, then
        /// the detail record for MTP or OTP cards. Each record is appended to its cache and the
        /// card to ActiveCards, which keeps the base cache and the card list in the same order.
        /// </summary>
        public void InsertActiveCard(ActiveCard card)
        {
            SNTableRecord record = Dratevel.DBTables.ActiveCards.NewRecord();
            record["id_card"].Value = card.IdCard;
            record["id_securitygroup"].Value = card.IdSecurityGroup;
            record["reading_method"].Value = card.ReadingMethod;
            record["secure_phrase"].Value = card.SecurePhrase;
            if (card is ActiveCardWithGina)
                record["logins"].Value = (card as ActiveCardWithGina).Logins;
            else
                record["logins"].Value = (-1);

            record.Save();
            DBActiveCards.Add(record);

            if (card is ActiveMTPCard)
            {
                ActiveMTPCard mtp = card as ActiveMTPCard;
                record = Dratevel.DBTables.ActiveMTPCards.NewRecord();
                record["id_card"].Value = mtp.IdCard;
                record["starting_positions"].Value = mtp.StartingPositions;
                record["current_starting_point"].Value = mtp.CurrentStartingPoint;
                record["passwordChanged"].Value = mtp.PasswordChanged;
                record.Save();
                DBActiveMTPCards.Add(record);
            }
            else if (card is ActiveOTPCard)
            {
                ActiveOTPCard otp = card as ActiveOTPCard;
                record = Dratevel.DBTables.ActiveOTPCards.NewRecord();
                record["id_card"].Value = otp.IdCard;
                record["starting_positions"].Value = otp.StartingPositions;
                record.Save();
                DBActiveOTPCards.Add(record);
            }

            ActiveCards.Add(card);
        }

        /// <summary>
        /// Stores the row after the card's current one in the card's MTP detail record.
        /// </summary>
        public void UpdateMTPCardAlertUser(ActiveMTPCardWithoutGina card)
        {
            SNTableRecord r = null;
            GetTableRecord(card.IdCard, SecurityGroup.TypeOfCard.MTP_GINA, ref r);
            r["row_alterted"].Value = card.CurrentRow + 1;
            r.Save();
        }

        /// <summary>
        /// Activation needs a card in Imported or Assigned status and throws otherwise. A user with
        /// no assigned security group gets null before the card is touched. The card is then marked
        /// active through CardsManager. A new MTP or OTP object is returned with an empty reading
        /// method and phrase, zero logins and null starting positions; it is not stored, and
        /// InsertActiveCard is what saves it.
        /// </summary>
        public ActiveCard ActivateCard(ADUser user, Card card)
        {
            if (card.Status != Card.CardStatus.Imported && card.Status != Card.CardStatus.Assigned) 
                throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.CardIsNotAvailable);

            SecurityGroup group = Dratevel.AssignedObjectsManager.GetSecurityGroup(user);
            if (group == null)
                return null;
            if (card == null)
                return null;

            Dratevel.CardsManager.ActivateCard(card, user);

            ActiveCard activeCard = null;
            if (group is SecurityGroupMTP)
                activeCard = new ActiveMTPCard("", "", 0, card.Matrix.NullStartingPositions(), 0, Database.NullDateTime());
            else
                activeCard = new ActiveOTPCard("", "", 0, card.Matrix.NullStartingPositions());
            activeCard.CurrentCard = card;
            activeCard.SecurityGrp = group;

            return activeCard;
        }
    }
}
