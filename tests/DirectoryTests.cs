/*
 * Tests the directory trees built from directory.xml for the local WinNT provider and the LDAP
 * provider, finding users by account name and by SID, and writing account states back. The tests
 * read and rewrite directory.xml by a relative path inside the test folder. LocalAccount reloads
 * the file on every call, so its assertions see what the code under test wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class DirectoryTests
	{
		private static XmlElement LocalAccount(string name)
		{
			XmlDocument directory = new XmlDocument();
			directory.Load("directory.xml");
			return (XmlElement)directory.SelectSingleNode("/directory/computer/user[@name='" + name + "']");
		}

		[Fact]
		public void TheLocalTreeListsThisMachinesAccounts()
		{
			using (TestFolder folder = new TestFolder())
			{
				ListView listView = new ListView();
				ADItem.CreateTree(folder.Dratevel, ADItem.ProviderType.WinNT, "", listView, null);
				ADFolder root = Assert.IsType<ADFolder>(listView.Tag);
				// The list shows the local accounts in this order. root.Children follows the same
				// order, so index 0 is Administrator, 1 is Guest and 4 is alice.
				Assert.Equal(new[] { "Administrator", "Guest", "HelpAssistant", "SUPPORT_388945a0", "alice", "bob" }, listView.Items.Cast<ListViewItem>().Select(i => i.Text));
				ADUser guest = (ADUser)root.Children[1];
				Assert.True(guest.AccountIsDisabled);
				Assert.Equal("WinNT://" + Environment.MachineName + "/Guest", guest.Path);
				Assert.False(((ADUser)root.Children[4]).AccountIsDisabled);
				Assert.True(((ADUser)root.Children[0]).PasswordNeverExpires);
			}
		}

		[Fact]
		public void TheDomainTreeHoldsFoldersGroupsWithMembersAndUsers()
		{
			using (TestFolder folder = new TestFolder())
			{
				// Sales Managers is made a member of Sales Team and Sales Team of Sales Managers.
				string managersMember = "<member dn=\"CN=Erin Clark,OU=Support,DC=example,DC=local\" />";
				// The two groups then contain each other. The assertions below expect each group
				// to be listed once, with each one a member of the other.
				File.WriteAllText("directory.xml", File.ReadAllText("directory.xml").Replace(managersMember, managersMember + "<member dn=\"CN=Sales Team,OU=Sales,DC=example,DC=local\" />"));
				ListView listView = new ListView();
				ADItem.CreateTree(folder.Dratevel, ADItem.ProviderType.LDAP, "dc1", listView, false);
				ADFolder root = Assert.IsType<ADFolder>(listView.Tag);
				Assert.Equal(new[] { "CN=Users", "OU=Sales", "OU=Support" }, root.Children.Cast<ADItem>().Select(i => i.Name));
				Assert.Equal(new[] { "CN=Carol Jones", "CN=Dave Miller", "CN=Erin Clark", "CN=Sales Team", "CN=Sales Managers" }, listView.Items.Cast<ListViewItem>().Select(i => i.Text));

				ADUser carol = (ADUser)listView.Items[0].Tag;
				Assert.Equal("carol@example.local", carol.EMail);
				Assert.Equal("carol", carol.AccountName);
				ADUser dave = (ADUser)listView.Items[1].Tag;
				Assert.True(dave.AccountIsDisabled);
				ADGroup team = (ADGroup)listView.Items[3].Tag;
				// Dave appears in the group's members as the same ADUser instance the list holds,
				// so one object stands for each directory entry.
				Assert.Same(dave, team.Members[0]);
				ADGroup managers = Assert.IsType<ADGroup>(team.Members[1]);
				ADUser erin = Assert.IsType<ADUser>(managers.Members[0]);
				Assert.Same(team, managers.Members[1]);
				Assert.True(erin.IsLocked && erin.UserCannotChangePassword && erin.PasswordNeverExpires);
				Assert.False(carol.IsLocked || carol.UserCannotChangePassword || carol.AccountIsDisabled);
				((ADFolder)root.Children[1]).Refresh();
				Assert.Equal(5, listView.Items.Count);

				// With true as the last argument, the root also holds CN=System, which the false
				// tree above leaves out.
				ADItem.CreateTree(folder.Dratevel, ADItem.ProviderType.LDAP, "dc1", listView, true);
				Assert.Contains("CN=System", ((ADFolder)listView.Tag).Children.Cast<ADItem>().Select(i => i.Name));
			}
		}

		[Fact]
		public void DomainUsersAreFoundByAccountNameAndBySid()
		{
			using (TestFolder folder = new TestFolder())
			{
				// The account name matches even in a different case.
				ADUser dave = ADUser.GetUserLDAP(folder.Dratevel, "DAVE");
				Assert.Equal("CN=Dave Miller", dave.Name);
				// Looking up by SID returns the same instance as the name lookup.
				Assert.Same(dave, ADUser.GetUser(folder.Dratevel, dave.SID, ADItem.ProviderType.LDAP, false));
				// Filter characters in a name are matched as themselves.
				Assert.Null(ADUser.GetUserLDAP(folder.Dratevel, "da*"));
				// A SID that matches no account gives null.
				Assert.Null(ADUser.GetUser(folder.Dratevel, new byte[] { 1, 1, 0, 0, 0, 0, 0, 5, 7, 0, 0, 0 }, ADItem.ProviderType.LDAP, false));
			}
		}

		[Fact]
		public void AccountStatesAreWrittenToTheDirectory()
		{
			using (TestFolder folder = new TestFolder())
			{
				ADUser bob = ADUser.GetUser(folder.Dratevel, "bob");
				bob.AccountIsDisabled = true;
				bob.SetUserCanChangePassword(false);
				// Disabling adds 0x2 and forbidding password changes adds 0x40 to bob's 513, the
				// userFlags bits for a disabled account and a password the user can't change: 513
				// + 2 + 64 = 579.
				Assert.Equal(513 | 0x2 | 0x40, int.Parse(LocalAccount("bob").GetAttribute("userFlags")));
				bob.SetUserCanChangePassword(true);
				bob.AccountIsDisabled = false;
				// Clearing both gives exactly 513 again, so no other bits were touched.
				Assert.Equal("513", LocalAccount("bob").GetAttribute("userFlags"));
				bob.SetPassword("New#2026");
				Assert.Equal("New#2026", LocalAccount("bob").GetAttribute("password"));
			}
		}
	}
}
