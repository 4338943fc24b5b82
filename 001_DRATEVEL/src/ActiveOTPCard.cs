/*
 * Handles password changes for an OTP card, where every change issues a new challenge cell. The
 * user's password moves from the value at the last recorded cell to the value at the new one. The
 * last cell is kept as XML in the card's Flags and saved through the cards manager and the
 * active-cards manager after each change. Only the overload with column and row does this work.
 */
using System;
using System.Xml;

namespace DRATEVEL
{
    public class ActiveOTPCard : ActiveCardWithGina
    {
        public ActiveOTPCard(string readingMethod, string securePhrase, int logins, string startingPositions)
            : base(readingMethod, securePhrase, logins, startingPositions)
        {
        }
        public ActiveOTPCard()
        {
        }
        public override void ChangePassword(SNAPI Dratevel, ADUser user)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public override void ChangePassword(SNAPI Dratevel, ADUser user, ref int column, ref int row)
        {
            if (ShouldExpire())
            {
                Dratevel.CardsManager.ExpireCard(CurrentCard);
            }
            GetChallenge(ref column, ref row);
            string passwordToMatch = GetPassword(column, row);
            int lastColumn = -1;
            int lastRow = -1;
            // Any failure in this block falls back to setting the new password on its own. That
            // covers Flags that are not XML, a missing LSP, column or row element, a non-numeric
            // value, or the two-argument SetPassword throwing.
            try
            {
                XmlDocument flagsXml = new XmlDocument();
                flagsXml.XmlResolver = null;
                flagsXml.LoadXml(user.ActiveCard.CurrentCard.Flags);
                lastColumn = Convert.ToInt32(flagsXml["flags"]["LSP"]["column"].InnerText);
                lastRow = Convert.ToInt32(flagsXml["flags"]["LSP"]["row"].InnerText);
                string currentPassword = GetPassword(lastColumn, lastRow);
                user.SetPassword(currentPassword, passwordToMatch);
            }
            catch (Exception)
            {
                user.SetPassword(passwordToMatch);
            }
            // The cell just challenged becomes the last cell for the next change. It is written
            // before Update so that it is stored.
            user.ActiveCard.CurrentCard.Flags = "<flags><LSP><column>" + column + "</column><row>" + row + "</row></LSP></flags>";
            Dratevel.CardsManager.Update(user.ActiveCard.CurrentCard);
            Debug.Write("Password changed.");
            Dratevel.ActiveCardsManager.UpdateActiveCard(this);
        }
    }
}
