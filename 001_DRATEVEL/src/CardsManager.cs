/*
 * Keeps an in-memory view of the cards table: the raw rows in DBCards, and one Card object per row
 * in Cards, both filled by LoadAllCards from the constructor. Lookups and filters read the Card
 * list. Changes find the matching row by id_card, write and save it, and then copy the same values
 * onto the Card object so that both views agree. New cards come either from a signed, encrypted
 * file of XML card elements or one at a time from a web service, and Import appends each one to
 * the table and to both lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Data;
using System.Threading;
using System.Net;

namespace DRATEVEL
{
    public class CardsManager
    {
        private SNAPI _dratevel;

        public SNAPI Dratevel
        {
            get { return _dratevel; }
            protected set { _dratevel = value; }
        }


        private SNDataCollection _dbCards;
        protected SNDataCollection DBCards
        {
            get { return _dbCards; }
            set { _dbCards = value; }
        }

        private List<Card> _cards;
        protected List<Card> Cards
        {
            get { return _cards; }
            set { _cards = value; }
        }

        public CardsManager(SNAPI dratevel)
        {
            Dratevel = dratevel;
            LoadAllCards();
        }

        /// <summary>
        /// Reuses the existing list instance instead of replacing it, so a list obtained earlier
        /// from GetAllCards sees the reloaded cards.
        /// </summary>
        public void LoadAllCards()
        {
            DBCards = Dratevel.DBTables.CardsTable.Select();

            if (Cards == null)
                Cards = new List<Card>();

            Cards.Clear();

            foreach (SNTableRecord record in DBCards)
            {
                Cards.Add(CreateCard(record));
            }
        }

        /// <summary>
        /// Maps one row to a Card, column by column; every card gets its own new
        /// BasicDratevelPasswordMatrix.
        /// </summary>
        protected Card CreateCard(SNTableRecord record)
        {
            return new Card(
                Dratevel,
                record["id_card"].ToInt(),
                record["id_user"].ToByteArray(),
                record["content"].ToString(),
                record["secure_code"].ToString(),
                record["flags"].ToString(),
                record["status"].ToCardStatus(),
                record["imported"].ToDateTime(),
                record["assigned"].ToDateTime(),
                record["activated"].ToDateTime(),
                record["expired"].ToDateTime(),
                record["printed_count"].ToInt(), new BasicDratevelPasswordMatrix());
        }

        /// <summary>
        /// Linear search of the cached rows, not the database; returns null when no row has the id,
        /// and each caller decides whether that throws.
        /// </summary>
        private SNTableRecord GetTableRecord(int id)
        {
            foreach (SNTableRecord record in DBCards)
            {
                if (record["id_card"].ToInt() == id)
                    return record;
            }
            return null;
        }

        /// <summary>
        /// Returns the internal list itself, so adding to it or removing from it changes the
        /// manager's state.
        /// </summary>
        public List<Card> GetAllCards()
        {
            return Cards;
        }

        /// <summary>
        /// With deleted false, cards in Deleted status are left out; with true, every card is
        /// returned. The result is always a new list.
        /// </summary>
        public List<Card> GetCards(bool deleted)
        {
            List<Card> cards = new List<Card>();

            foreach (Card card in GetAllCards())
            {
                if (deleted || card.Status != Card.CardStatus.Deleted)
                    cards.Add(card);
            }

            return cards;
        }

        /// <summary>
        /// Soft delete: only the status changes, and the card stays in Cards and in the table.
        /// </summary>
        public void DeleteCard(Card card)
        {
            SNTableRecord record = GetTableRecord(card.ID);
            if (record != null)
            {
                record["status"].Value = Card.CardStatus.Deleted;
                record.Save();

                card.Status = Card.CardStatus.Deleted;
            }
            else
                throw new Exception("Card was not found.");
        }

        public Card GetCard(int card_id)
        {
            foreach (Card card in Cards)
            {
                if (card.ID == card_id)
                    return card;
            }
            return null;
        }

        /// <summary>
        /// SIDs are compared through their Base64 text, which is equal exactly when the byte arrays
        /// are equal; cards of any status match.
        /// </summary>
        public List<Card> GetCards(ADUser user)
        {
            List<Card> cards = new List<Card>();

            foreach (Card card in Cards)
            {
                if (System.Convert.ToBase64String(card.IdUser) == System.Convert.ToBase64String(user.SID))
                {
                    cards.Add(card);
                }
            }

            return cards;
        }

        /// <summary>
        /// The card must be in Cards as List.IndexOf finds it, and its row must exist. The stored
        /// count is raised from the row's own value and the card's count separately, so each grows
        /// by one.
        /// </summary>
        public void IncrementPrintedCounter(Card card)
        {
            if (Cards.IndexOf(card) == -1)
                throw new Exception("The card is not found in the inner database.");

            SNTableRecord record = GetTableRecord(card.ID);
            if (record != null)
            {
                record["printed_count"].Value = record["printed_count"].ToInt() + 1;
                record.Save();
                card.PrintedCount++;
            }
            else
                throw new Exception("Card was not found.");
        }

        public void ExpireCard(Card card)
        {
            SNTableRecord record = GetTableRecord(card.ID);
            if (record != null)
            {
                // One timestamp is taken so that the row and the card record the same expiry time.
                DateTime now = DateTime.Now;

                record["status"].Value = Card.CardStatus.Expired;
                record["expired"].Value = now;
                record.Save();

                card.Status = Card.CardStatus.Expired;
                card.Expired = now;
            }
            else
                throw new Exception("Card was not found.");



        }

        protected bool IsValid(Card card)
        {
            foreach (SNTableRecord record in DBCards)
            {
                if (record["id_card"].ToInt() == card.ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes every field except the ID to the card's row; an ID with no cached row throws.
        /// </summary>
        public void Update(Card card)
        {
            foreach (SNTableRecord record in DBCards)
            {
                if (record["id_card"].ToInt() == card.ID)
                {
                    record["id_user"].Value = card.IdUser;
                    record["content"].Value = card.PasswordMatrix.Content;
                    record["secure_code"].Value = card.SecureCode;
                    record["flags"].Value = card.Flags;
                    record["status"].Value = card.Status;
                    record["imported"].Value = card.Imported;
                    record["assigned"].Value = card.Assigned;
                    record["activated"].Value = card.Activated;
                    record["expired"].Value = card.Expired;
                    record["printed_count"].Value = card.PrintedCount;

                    record.Save();

                    return;
                }
            }
            throw new Exception("The card is invalid.");
        }

        /// <summary>
        /// The row is saved before either list is extended, so a failed save leaves both lists
        /// unchanged.
        /// </summary>
        public void Import(Card card)
        {
            SNTableRecord record = Dratevel.DBTables.CardsTable.NewRecord();

            record["id_card"].Value = card.ID;
            record["id_user"].Value = card.IdUser;
            record["content"].Value = card.PasswordMatrix.Content;
            record["secure_code"].Value = card.SecureCode;
            record["flags"].Value = card.Flags;
            record["status"].Value = card.Status;
            record["imported"].Value = card.Imported;
            record["assigned"].Value = card.Assigned;
            record["activated"].Value = card.Activated;
            record["expired"].Value = card.Expired;
            record["printed_count"].Value = card.PrintedCount;

            record.Save();

            DBCards.Add(record);
            Cards.Add(card);
        }

        /// <summary>
        /// Binds the card to the user's SID and marks it Activated at the current time; the row is
        /// saved before the card object changes.
        /// </summary>
        public void ActivateCard(Card card, ADUser user)
        {
            SNTableRecord record = GetTableRecord(card.ID);
            DateTime now = DateTime.Now;

            record["id_user"].Value = user.SID;
            record["status"].Value = Card.CardStatus.Activated;
            record["activated"].Value = now;
            record.Save();

            card.IdUser = user.SID;
            card.Status = Card.CardStatus.Activated;
            card.Activated = now;
        }

        /// <summary>
        /// Sets the SID and Assigned status but leaves the activated time as it was.
        /// </summary>
        public void AssignUser(Card card, ADUser user)
        {
            SNTableRecord record = GetTableRecord(card.ID);

            record["id_user"].Value = user.SID;
            record["status"].Value = Card.CardStatus.Assigned;
            record.Save();

            card.IdUser = user.SID;
            card.Status = Card.CardStatus.Assigned;
        }

        /// <summary>
        /// Returns the card to the pool: an empty SID and Imported status make it count again in
        /// GetAvailableCardsCount and GetFirstAvailableCard.
        /// </summary>
        public void UnassignUser(Card card)
        {
            SNTableRecord record = GetTableRecord(card.ID);

            record["id_user"].Value = new byte[0];
            record["status"].Value = Card.CardStatus.Imported;
            record.Save();

            card.IdUser = new byte[0];
            card.Status = Card.CardStatus.Imported;
        }

        /// <summary>
        /// Compares lengths, then SIDs byte by byte. Only a card in Assigned status is returned, so
        /// an Activated card of the same user gives null. The first match in list order wins.
        /// </summary>
        public Card GetAssignedCard(ADUser user)
        {
            bool sameSid;
            int j;
            foreach (Card card in Cards)
            {
                if (user.SID.Length == card.IdUser.Length)
                {
                    sameSid = true;
                    for (j = 0; j < user.SID.Length; j++)
                    {
                        if (user.SID[j] != card.IdUser[j])
                        {
                            sameSid = false;
                            break;
                        }
                    }
                    if (sameSid && card.Status == Card.CardStatus.Assigned)
                        return card;
                }
            }

            return null;
        }

        /// <summary>
        /// A card counts as available only in Imported status.
        /// </summary>
        public int GetAvailableCardsCount()
        {
            int count = 0;

            foreach (Card card in Cards)
            {
                if (card.Status == Card.CardStatus.Imported)
                {
                    count++;
                }
            }

            return count;
        }

        public Card GetFirstAvailableCard()
        {
            foreach (Card card in Cards)
            {
                if (card.Status == Card.CardStatus.Imported)
                {
                    return card;
                }
            }

            return null;
        }

        /// <summary>
        /// The file is read only when its signature verifies; otherwise the method returns without
        /// importing anything or reporting.
        /// </summary>
        public void ImportCards(string fileName)
        {
            if (Cryptography.VerifyDigitalSignature(fileName))
            {
                byte[] data;
                byte[] key;
                byte[] iv;
                // Opened for reading only, and closed even when reading fails.
                using (FileStream si = File.OpenRead(fileName))
                {
                    // Layout read here: the encrypted data, then a 32-byte key, then 32 bytes of
                    // IV, with 512 bytes at the end left unread. A 1000-byte file gives 1000 - 576
                    // = 424 bytes of data.
                    data = new byte[si.Length - 512 - 32 - 32];
                    key = new byte[32];
                    iv = new byte[32];

                    si.Read(data, 0, data.Length);
                    si.Read(key, 0, key.Length);
                    si.Read(iv, 0, iv.Length);
                }

                MemoryStream outstream = Cryptography.Decrypt(data, key, iv);

                XmlTextReader reader = new XmlTextReader(outstream);
                // Without a resolver, the reader fetches no external resources named in the
                // decrypted XML.
                reader.XmlResolver = null;
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "VirtualCard")
                        {
                            // The VirtualCard element's text is the card id. The next three
                            // elements, read in order, give the matrix content with every "\n\n"
                            // removed, the secure code and the flags. Each card starts as Imported
                            // at the current time, with null assigned, activated and expired
                            // dates.
                            int cardId = Convert.ToInt32(reader.ReadElementString());
                            SNAPI.ActionProgress.AddAction(null, String.Format(i18n.GetText("Importing card: {0}"), cardId.ToString()));
                            Card card = new Card(Dratevel, cardId, new byte[0], reader.ReadElementString().Replace("\n\n", ""),
                            reader.ReadElementString(),
                            reader.ReadElementString(),
                            Card.CardStatus.Imported, DateTime.Now, Database.NullDateTime(),
                            Database.NullDateTime(), Database.NullDateTime(), 0, new BasicDratevelPasswordMatrix());
                            // Each card is imported as soon as it is read, so cards before an
                            // element that fails stay imported.
                            Dratevel.CardsManager.Import(card);
                        }
                    }
                }
                finally
                {
                    reader.Close();
                    outstream.Close();
                }
            }
        }

        public void DownloadCard()
        {
            WebRequest wr = WebRequest.Create("https://cards.dratevel.example/ssomobile/downloadcard/");
            string content;
            using (WebResponse resp = wr.GetResponse())
            using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
            {
                content = reader.ReadToEnd();
            }
            // The reply splits on semicolons into a status, the id, the matrix content and the
            // secure code. The last two lose their first and last character, so a field [abc]
            // becomes abc.
            string[] values = content.Split(';');
            // Any first field other than OK throws, and no card is added.
            if (values[0] == "OK")
            {
                int id = Convert.ToInt32(values[1]);
                string matrixContent = values[2];
                matrixContent = matrixContent.Substring(1, matrixContent.Length - 2);
                string secureCode = values[3];
                secureCode = secureCode.Substring(1, secureCode.Length - 2);

                // Every downloaded card gets the same fixed flags text.
                Card card = new Card(Dratevel, id, new byte[0], matrixContent,
                secureCode, "SecureLogin my PC",
                Card.CardStatus.Imported, DateTime.Now, Database.NullDateTime(),
                Database.NullDateTime(), Database.NullDateTime(), 0, new BasicDratevelPasswordMatrix());
                Import(card);
            }
            else
            {
                throw (new Exception(i18n.GetText("Cannot download a card from the Internet.")));
            }
        }

        /// <summary>
        /// Downloads one card per pass and then waits 15 seconds, after the last pass as well. An
        /// exception from DownloadCard ends the loop and keeps the cards already imported.
        /// </summary>
        public void DownloadCards(int count)
        {
            for (int i = 0; i < count; i++)
            {
                DownloadCard();
                Thread.Sleep(15000);
            }
        }
    }
}
