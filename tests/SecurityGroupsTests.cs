/*
 * Checks that security groups and per-account settings made through one SNAPI are written to the
 * database and seen again by a fresh one from folder.Open. Groups are created, updated, listed in
 * creation order and deleted. A group can be assigned to a local account once and cannot be
 * deleted while assigned. Domain accounts can be hidden, and hidden entries whose account no
 * longer resolves are dropped on load.
 */
using System.IO;
using System.Linq;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class SecurityGroupsTests
	{
		private static SecurityGroupMTP NewMTPGroup(string name)
		{
			return new SecurityGroupMTP(name, "MTP group", "Red", true, false, 50, 30, true, true, SecurityGroup.TypeOfSecureCodePosition.AtEnd, true, false, 14, 5);
		}

		private static SecurityGroupOTP NewOTPGroup(string name)
		{
			return new SecurityGroupOTP(name, "OTP group", "Blue", false, true, -1, -1, false, false, SecurityGroup.TypeOfSecureCodePosition.InFront, false, true);
		}

		[Fact]
		public void GroupsAreCreatedUpdatedListedAndDeletedAndStayForANewSNAPI()
		{
			using (TestFolder folder = new TestFolder())
			{
				SecurityGroupsManager manager = folder.Dratevel.SecurityGroupsManager;
				SecurityGroupMTP mtp = NewMTPGroup("Office");
				SecurityGroupOTP otp = NewOTPGroup("Laptops");
				manager.CreateSecurityGroup(mtp);
				manager.CreateSecurityGroup(otp);
				// Ids are given at creation, before any reload.
				Assert.NotEqual(mtp.IdSecurityGroup, otp.IdSecurityGroup);

				mtp.MaxPasswordAge = 21;
				mtp.Description = "Changed";
				manager.UpdateSecurityGroup(mtp);

				SecurityGroupsManager reopened = folder.Open().SecurityGroupsManager;
				var groups = reopened.GetAllSecurityGroups();
				// The list keeps creation order, and each group comes back as its own subclass.
				Assert.Equal(new[] { "Office", "Laptops" }, groups.Select(g => g.Name));
				SecurityGroupMTP loaded = Assert.IsType<SecurityGroupMTP>(groups[0]);
				Assert.Equal(21, loaded.MaxPasswordAge);
				Assert.Equal("Changed", loaded.Description);
				Assert.Equal(SecurityGroup.TypeOfSecureCodePosition.AtEnd, loaded.SecureCodePosition);
				Assert.True(loaded.UseSecureCode && loaded.CardOnScreen && loaded.SampleReadingMethodEnabled);
				SecurityGroupOTP loadedOtp = Assert.IsType<SecurityGroupOTP>(groups[1]);
				// The -1 given at creation is kept as it is.
				Assert.Equal(-1, loadedOtp.MaxLogins);
				Assert.True(loadedOtp.DifficultReadingMethodEnabled);

				reopened.DeleteSecurityGroup(loaded);
				Assert.Equal(new[] { "Laptops" }, folder.Open().SecurityGroupsManager.GetAllSecurityGroups().Select(g => g.Name));
			}
		}
		[Fact]
		public void AManagerThatHasNotLoadedCreatesAGroupAndADetailRowMovesWithItsChangedKey()
		{
			using (TestFolder folder = new TestFolder())
			{
				// A manager built directly, which has not loaded the groups, must still be able to
				// create one alongside the shared manager.
				new SecurityGroupsManager(folder.Dratevel).CreateSecurityGroup(NewMTPGroup("Office"));
				SecurityGroupOTP otp = NewOTPGroup("Laptops");
				folder.Dratevel.SecurityGroupsManager.CreateSecurityGroup(otp);

				SNSecurityMTPGroupsTable table = new SNSecurityMTPGroupsTable(folder.Dratevel.DBTables, new SNDatabase(""));
				// Only the MTP group has a row in this detail table.
				SNTableRecord detail = Assert.Single(table.Select());
				detail["id_securitygroup"].Value = otp.IdSecurityGroup;
				detail.Save();
				// After the key column is changed and saved, the table still holds exactly one
				// row, now under the OTP group's id, so Save updates the row rather than adding or
				// losing one.
				Assert.Equal(otp.IdSecurityGroup, Assert.Single(table.Select())["id_securitygroup"].ToInt());
			}
		}

		[Fact]
		public void AGroupIsAssignedToALocalAccountAndUnassigned()
		{
			using (TestFolder folder = new TestFolder())
			{
				SecurityGroupMTP group = NewMTPGroup("Office");
				folder.Dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
				ADUser alice = ADUser.GetUser(folder.Dratevel, "alice");
				alice.AssignSecurityGroup(group);
				// Assigning the same group twice throws, and a group in use cannot be deleted.
				Assert.Throws<SNException>(() => alice.AssignSecurityGroup(group));
				Assert.False(folder.Dratevel.SecurityGroupsManager.CanBeDeleted(group));

				SNAPI reopened = folder.Open();
				ADUser aliceAgain = ADUser.GetUser(reopened, "alice");
				Assert.Equal(group.IdSecurityGroup, aliceAgain.AssignedSecurityGroup.IdSecurityGroup);
				Assert.Null(ADUser.GetUser(reopened, "bob").AssignedSecurityGroup);

				aliceAgain.UnassignSecurityGroup();
				Assert.Null(aliceAgain.AssignedSecurityGroup);
				Assert.True(reopened.SecurityGroupsManager.CanBeDeleted(group));
				// The unassignment is written to the database and not only held on the object,
				// since a further SNAPI sees it.
				Assert.Null(ADUser.GetUser(folder.Open(), "alice").AssignedSecurityGroup);
			}
		}

		[Fact]
		public void AHiddenDomainUserStaysHiddenUntilUnhidden()
		{
			using (TestFolder folder = new TestFolder())
			{
				ADUser carol = ADUser.GetUserLDAP(folder.Dratevel, "carol");
				// Hiding twice neither throws nor undoes the first hide.
				carol.Hide();
				carol.Hide();
				Assert.True(carol.IsHidden());

				SNAPI reopened = folder.Open();
				ADUser carolAgain = ADUser.GetUserLDAP(reopened, "carol");
				Assert.True(carolAgain.IsHidden());
				Assert.False(ADUser.GetUserLDAP(reopened, "dave").IsHidden());
				carolAgain.Unhide();
				Assert.False(ADUser.GetUserLDAP(folder.Open(), "carol").IsHidden());
			}
		}

		[Fact]
		public void HiddenUsersThatNoLongerResolveAreDroppedWhenLoading()
		{
			using (TestFolder folder = new TestFolder())
			{
				ADUser.GetUserLDAP(folder.Dratevel, "carol").Hide();
				ADUser.GetUserLDAP(folder.Dratevel, "dave").Hide();
				ADUser.GetUserLDAP(folder.Dratevel, "erin").Hide();
				string directory = File.ReadAllText("directory.xml");
				// Carol keeps her name but gets another SID, so her stored hidden entry no longer
				// resolves when the next SNAPI loads.
				File.WriteAllText("directory.xml", directory.Replace("sAMAccountName=\"carol\" objectSid=\"S-1-5-21-2000000001-2000000002-2000000003-1101\"", "sAMAccountName=\"carol\" objectSid=\"S-1-5-21-9-9-9-1101\""));

				// The other hidden accounts still load as hidden.
				Assert.True(ADUser.GetUserLDAP(folder.Open(), "dave").IsHidden());
				File.WriteAllText("directory.xml", directory);
				SNAPI reopened = folder.Open();
				// Carol's entry was dropped during that load, so with her old SID back she is no
				// longer hidden, while erin stays hidden.
				Assert.False(ADUser.GetUserLDAP(reopened, "carol").IsHidden());
				Assert.True(ADUser.GetUserLDAP(reopened, "erin").IsHidden());
			}
		}
	}
}
