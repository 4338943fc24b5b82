/*
 * Tests the user filters and card filters. An ADFilters set keeps a user only when every enabled
 * filter in it keeps the user, and an empty set keeps everyone. The single filters cover group
 * assignment, active card, logins left and time left, and CardFilterStatus keeps a card by status
 * flags. AliceWithActiveCard prepares a user whose card is active in a new OTP group.
 */
using System;
using DRATEVEL;
using DRATEVEL.NetworkIdentityManager;
using Xunit;

namespace Security.Tests
{
	public class FilterTests
	{
		/// <summary>
		/// alice with a new group, which allows 100 logins in 90 days, and a card active in it.
		/// </summary>
		private static ADUser AliceWithActiveCard(TestFolder folder, out SecurityGroupOTP group)
		{
			group = CardsTests.NewOTPGroup(folder.Dratevel);
			ADUser alice = ADUser.GetUser(folder.Dratevel, "alice");
			alice.AssignSecurityGroup(group);
			Card card = CardsTests.NewCard(folder.Dratevel, 5);
			folder.Dratevel.CardsManager.Import(card);
			alice.ActivateCard(card, "0,0:1,0:");
			return alice;
		}

		[Fact]
		public void UsersAreKeptOnlyWhenEveryEnabledFilterKeepsThem()
		{
			using (TestFolder folder = new TestFolder())
			{
				ADUser guest = ADUser.GetUser(folder.Dratevel, "Guest");
				ADUser alice = ADUser.GetUser(folder.Dratevel, "alice");
				ADFolder computer = new ADFolder(folder.Dratevel, "WinNT://" + Environment.MachineName, null, ADItem.ProviderType.WinNT, null);
				ADFilters filters = new ADFilters();
				Assert.True(filters.Filter(guest));

				filters.Add("disabled", new ADFilterDisabledUser());
				Assert.False(filters.Filter(guest));
				Assert.True(filters.Filter(alice));
				// The disabled-user filter keeps a computer folder. Only the added user filter
				// drops it.
				Assert.True(filters.Filter(computer));
				filters.Add("user", new ADFilterIsUser());
				Assert.False(filters.Filter(computer));
				// A filter switched off no longer takes part, so Guest is kept again.
				filters.GetFilter("disabled").Enabled = false;
				Assert.True(filters.Filter(guest));

				ADFilterSearchName search = (ADFilterSearchName)filters.Add("name", new ADFilterSearchName());
				// "AL" finds alice regardless of case. "alice2", which is longer than the name,
				// does not.
				search.SearchQuery = "AL";
				Assert.True(filters.Filter(alice));
				Assert.False(filters.Filter(guest));
				search.SearchQuery = "alice2";
				Assert.False(filters.Filter(alice));

				filters.Clear();
				filters.Add("hidden", new ADFilterHiddenUser());
				ADUser carol = ADUser.GetUserLDAP(folder.Dratevel, "carol");
				carol.Hide();
				// Once hidden, carol is dropped by the hidden-user filter.
				Assert.False(filters.Filter(carol));
				Assert.True(filters.Filter(alice));
			}
		}

		[Fact]
		public void UsersAreFilteredByGroupAndActiveCard()
		{
			using (TestFolder folder = new TestFolder())
			{
				SecurityGroupOTP group;
				ADUser alice = AliceWithActiveCard(folder, out group);
				SecurityGroupOTP other = CardsTests.NewOTPGroup(folder.Dratevel);
				ADUser bob = ADUser.GetUser(folder.Dratevel, "bob");
				ADUser guest = ADUser.GetUser(folder.Dratevel, "Guest");
				bob.AssignSecurityGroup(other);

				ADFilterAssignedSecurityGroup byGroup = new ADFilterAssignedSecurityGroup();
				// A new group filter keeps everyone, even Guest, who has no group.
				Assert.True(byGroup.Filter(guest));
				byGroup.SecurityGroup = group;
				// Specific keeps only members of the chosen group, Any keeps members of any group,
				// and No keeps only users without a group.
				byGroup.ShowType = ADFilterAssignedSecurityGroup.Type.Specific;
				Assert.True(byGroup.Filter(alice));
				Assert.False(byGroup.Filter(bob));
				Assert.False(byGroup.Filter(guest));
				byGroup.ShowType = ADFilterAssignedSecurityGroup.Type.Any;
				Assert.True(byGroup.Filter(bob));
				Assert.False(byGroup.Filter(guest));
				byGroup.ShowType = ADFilterAssignedSecurityGroup.Type.No;
				Assert.True(byGroup.Filter(guest));
				Assert.False(byGroup.Filter(alice));

				ADFilterActiveCard byCard = new ADFilterActiveCard();
				// A new active-card filter keeps bob, who has no card.
				Assert.True(byCard.Filter(bob));
				byCard.ShowType = ADFilterActiveCard.Type.Any;
				Assert.True(byCard.Filter(alice));
				Assert.False(byCard.Filter(bob));
				byCard.ShowType = ADFilterActiveCard.Type.No;
				Assert.False(byCard.Filter(alice));
				Assert.True(byCard.Filter(bob));
			}
		}

		[Fact]
		public void ActiveCardsAreFilteredByLoginsAndTimeLeft()
		{
			using (TestFolder folder = new TestFolder())
			{
				SecurityGroupOTP group;
				ADUser alice = AliceWithActiveCard(folder, out group);
				ADUser bob = ADUser.GetUser(folder.Dratevel, "bob");

				// A new card has 101 logins left (MaxLogins + 1), and 90 days.
				ADFilterLoginsRemaining logins = new ADFilterLoginsRemaining();
				logins.Logins = 101;
				// A user is kept only when fewer logins are left than Logins: 101 is not below
				// 101, but it is below 102. Bob, who has no card, is never kept.
				Assert.False(logins.Filter(alice));
				logins.Logins = 102;
				Assert.True(logins.Filter(alice));
				Assert.False(logins.Filter(bob));

				ADFilterTimeRemains time = new ADFilterTimeRemains();
				// At its default Time, alice is not kept. She is kept when her 90 days are under
				// Time: below 91 days, not below 89.
				Assert.False(time.Filter(alice));
				time.Time = TimeSpan.FromDays(91);
				Assert.True(time.Filter(alice));
				time.Time = TimeSpan.FromDays(89);
				Assert.False(time.Filter(alice));
				Assert.False(time.Filter(bob));
			}
		}

		[Fact]
		public void CardsAreKeptByTheirStatusFlags()
		{
			Card card = CardsTests.NewCard(null, 1);
			CardFilters filters = new CardFilters();
			CardFilterStatus status = (CardFilterStatus)filters.Add("status", new CardFilterStatus());
			// A new status filter has no flags set and keeps no card.
			Assert.False(filters.Filter(card));
			status.CurrentStatus = CardFilterStatus.Available | CardFilterStatus.Active;
			Assert.True(filters.Filter(card));
			card.Status = Card.CardStatus.Activated;
			// Imported matches Available and Activated matches Active, while Expired matches
			// neither flag. Switching the filter off keeps the card again.
			Assert.True(filters.Filter(card));
			card.Status = Card.CardStatus.Expired;
			Assert.False(filters.Filter(card));
			status.Enabled = false;
			Assert.True(filters.Filter(card));
		}
	}
}
