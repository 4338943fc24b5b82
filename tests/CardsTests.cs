/*
 * Tests the life of a card record: import into the box, assignment and activation for a user,
 * deactivation, expiry, deletion, print counting, import from a signed file, and the status
 * checks. NewCard and NewOTPGroup build the records, and FilterTests reuses both. Most tests
 * change state through one store and then check it through folder.Open(), so they test what was
 * saved as well as the objects in memory.
 */
using System;
using System.IO;
using System.Linq;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class CardsTests
	{
		/// <summary>
		/// A card record as an import makes it: in the box, with no user.
		/// </summary>
		internal static Card NewCard(SNAPI dratevel, int id)
		{
			// The content has 242 characters taken from a 32-character alphabet at (i * 7 + id) %
			// 32. Because 7 and 32 share no factor, each run of 32 positions uses every character
			// once. For id 1001, 1001 % 32 = 9, so the content starts "j", then index 16 gives
			// "s". Different ids shift the sequence, so two cards' matrices differ.
			string content = "";
			for (int i = 0; i < 242; i++)
			{
				content += "abcdefghijkmnpqrstuvwxyz23456789"[(i * 7 + id) % 32];
			}
			// The card is Imported with a print count of 0, and its three later dates are
			// Database.NullDateTime(). The expiry test checks that ExpireCard replaces one of
			// these dates.
			return new Card(dratevel, id, new byte[0], content, "X7", "", Card.CardStatus.Imported, DateTime.Now, Database.NullDateTime(), Database.NullDateTime(), Database.NullDateTime(), 0, new BasicDratevelPasswordMatrix());
		}

		internal static SecurityGroupOTP NewOTPGroup(SNAPI dratevel)
		{
			// FilterTests expects a group built this way to allow 100 logins within 90 days.
			SecurityGroupOTP group = new SecurityGroupOTP("Laptops", "", "Blue", false, false, 100, 90, false, false, SecurityGroup.TypeOfSecureCodePosition.InFront, false, false);
			dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
			return group;
		}

		[Fact]
		public void ACardIsImportedAssignedActivatedAndDeactivated()
		{
			using (TestFolder folder = new TestFolder())
			{
				SecurityGroupOTP group = NewOTPGroup(folder.Dratevel);
				ADUser alice = ADUser.GetUser(folder.Dratevel, "alice");
				alice.AssignSecurityGroup(group);
				Card card = NewCard(folder.Dratevel, 1001);
				folder.Dratevel.CardsManager.Import(card);
				// The imported card, not yet assigned to anyone, counts as available.
				Assert.Equal(1, folder.Dratevel.CardsManager.GetAvailableCardsCount());

				alice.AssignNextAvailableCard();
				Assert.Equal(Card.CardStatus.Assigned, card.Status);
				// The manager hands back the same Card instance that was imported, not a copy.
				Assert.Same(card, folder.Dratevel.CardsManager.GetAssignedCard(alice));
				alice.ActivateCard(card, "0,0:1,0:2,0:3,0:");

				// A fresh store shows that the activation, the reading method, the matrix and the
				// group were all saved.
				SNAPI reopened = folder.Open();
				ADUser aliceAgain = ADUser.GetUser(reopened, "alice");
				Assert.Equal(1001, aliceAgain.ActiveCard.IdCard);
				Assert.Equal(Card.CardStatus.Activated, aliceAgain.ActiveCard.CurrentCard.Status);
				Assert.Equal("0,0:1,0:2,0:3,0:", aliceAgain.ActiveCard.ReadingMethod);
				Assert.Equal(card.PasswordMatrix.Content, aliceAgain.ActiveCard.CurrentCard.PasswordMatrix.Content);
				Assert.Equal(group.IdSecurityGroup, aliceAgain.AssignedSecurityGroup.IdSecurityGroup);

				// Deactivation clears the active card but keeps the group. The card itself moves
				// to Expired, which a third store confirms.
				aliceAgain.DeactivateCard();
				Assert.Null(aliceAgain.ActiveCard);
				Assert.Equal(group.IdSecurityGroup, aliceAgain.AssignedSecurityGroup.IdSecurityGroup);
				SNAPI third = folder.Open();
				Assert.Equal(0, third.ActiveCardsManager.GetActiveCardsCount());
				Assert.Equal(Card.CardStatus.Expired, third.CardsManager.GetCard(1001).Status);
			}
		}

		[Fact]
		public void CardsAreExpiredDeletedAndCountTheirPrints()
		{
			using (TestFolder folder = new TestFolder())
			{
				CardsManager cards = folder.Dratevel.CardsManager;
				Card first = NewCard(folder.Dratevel, 1);
				Card second = NewCard(folder.Dratevel, 2);
				cards.Import(first);
				cards.Import(second);
				first.IncrementPrintedCnt();
				first.IncrementPrintedCnt();
				cards.ExpireCard(second);
				cards.DeleteCard(first);
				// Counting a print for a card with id 1, now deleted, through a newly built record
				// must throw.
				Assert.Throws<Exception>(() => cards.IncrementPrintedCounter(NewCard(folder.Dratevel, 1)));

				CardsManager reopened = folder.Open().CardsManager;
				Assert.Equal(2, reopened.GetCard(1).PrintedCount);
				Assert.Equal(Card.CardStatus.Deleted, reopened.GetCard(1).Status);
				Assert.Equal(Card.CardStatus.Expired, reopened.GetCard(2).Status);
				Assert.NotEqual(Database.NullDateTime(), reopened.GetCard(2).Expired);
				// GetCards(false) leaves the deleted card out and GetCards(true) includes it.
				// Neither card is in the box any more, so none is available.
				Assert.Equal(new[] { 2 }, reopened.GetCards(false).Select(c => c.ID));
				Assert.Equal(2, reopened.GetCards(true).Count);
				Assert.Equal(0, reopened.GetAvailableCardsCount());
			}
		}

		[Fact]
		public void CardsFromAFileWithoutTheVendorsSignatureAreNotImported()
		{
			using (TestFolder folder = new TestFolder())
			{
				// Seed 5 makes the 2048 random bytes the same on every run. They carry no vendor
				// signature.
				byte[] unsigned = new byte[2048];
				new Random(5).NextBytes(unsigned);
				File.WriteAllBytes("cards.dat", unsigned);
				// Another program reading the file does not stop the check.
				using (File.Open("cards.dat", FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The unsigned file imports nothing and raises no error.
					folder.Dratevel.CardsManager.ImportCards("cards.dat");
				}
				Assert.Empty(folder.Dratevel.CardsManager.GetAllCards());

				// A file shorter than a signature fails and is let go.
				File.WriteAllBytes("short.dat", new byte[100]);
				Assert.ThrowsAny<Exception>(() => folder.Dratevel.CardsManager.ImportCards("short.dat"));
				// Opening with FileShare.None throws if any handle is still open, so this line
				// shows the failed import closed the file.
				File.Open("short.dat", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
			}
		}

		[Fact]
		public void ACardActivatesOnlyFromTheBoxOrAssignedToTheUser()
		{
			using (TestFolder folder = new TestFolder())
			{
				NewOTPGroup(folder.Dratevel);
				ADUser bob = ADUser.GetUser(folder.Dratevel, "bob");
				bob.AssignSecurityGroup(folder.Dratevel.SecurityGroupsManager.GetAllSecurityGroups()[0]);
				Card expired = NewCard(folder.Dratevel, 7);
				Card inTheBox = NewCard(folder.Dratevel, 8);
				folder.Dratevel.CardsManager.Import(expired);
				folder.Dratevel.CardsManager.Import(inTheBox);
				folder.Dratevel.CardsManager.ExpireCard(expired);

				// An expired card is refused with CardIsNotAvailable, even for a user with a
				// group.
				SNException refused = Assert.Throws<SNException>(() => bob.ActivateCard(expired, "0,0:1,0:"));
				Assert.Equal(SNException.ErrorCodes.CardIsNotAvailable, refused.ErrorCode);
				// A card still in the box activates directly without being assigned first. The OTP
				// group makes the active card an ActiveOTPCard.
				bob.ActivateCard(inTheBox, "0,0:1,0:");
				Assert.Equal(Card.CardStatus.Activated, inTheBox.Status);
				Assert.IsType<ActiveOTPCard>(bob.ActiveCard);
			}
		}

		[Fact]
		public void ActivatingACardTakesNoOtherCardFromTheBox()
		{
			using (TestFolder folder = new TestFolder())
			{
				// The group shows the card on screen and has logins left, so a user without a
				// card may be given one.
				SecurityGroupOTP group = new SecurityGroupOTP("Kiosks", "", "Green", false, false, 100, 90, true, false, SecurityGroup.TypeOfSecureCodePosition.InFront, false, false);
				folder.Dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
				ADUser bob = ADUser.GetUser(folder.Dratevel, "bob");
				bob.AssignSecurityGroup(group);
				Card first = NewCard(folder.Dratevel, 8);
				folder.Dratevel.CardsManager.Import(first);
				folder.Dratevel.CardsManager.Import(NewCard(folder.Dratevel, 9));

				bob.ActivateCard(first, "0,0:1,0:");
				// Card 9 is still Imported in a fresh store, so activating card 8 assigned no
				// second card to bob.
				Assert.Equal(Card.CardStatus.Imported, folder.Open().CardsManager.GetCard(9).Status);
			}
		}

		[Fact]
		public void CheckStatusNamesTheStatusThatWasExpected()
		{
			// A null store is enough, because CheckStatus only compares the status.
			Card card = NewCard(null, 3);
			card.CheckStatus(Card.CardStatus.Imported);
			// Each mismatch raises an error code named for the status that was expected, not for
			// the status the card has.
			Assert.Equal(SNException.ErrorCodes.CardIsNotActive, Assert.Throws<SNException>(() => card.CheckStatus(Card.CardStatus.Activated)).ErrorCode);
			Assert.Equal(SNException.ErrorCodes.CardIsNotExpired, Assert.Throws<SNException>(() => card.CheckStatus(Card.CardStatus.Expired)).ErrorCode);
			Assert.Equal(SNException.ErrorCodes.CardIsNotAssigned, Assert.Throws<SNException>(() => card.CheckStatus(Card.CardStatus.Assigned)).ErrorCode);
		}
	}
}
