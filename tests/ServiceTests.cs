/*
 * Tests the running service end to end through ServiceFolder's XML-RPC calls. The calls cover its
 * state and trace, user and card data, reading-method checks, card activation, and logon
 * challenges and password checks. Each test writes groups, cards and assignments through
 * service.Dratevel; the service runs in its own process and sees these only after
 * NIMServiceControl.ReInitData, which is why Prepare ends with that call. AssertError matches both
 * the Result code and the message.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class ServiceTests
	{
		/// <summary>
		/// Four cells in a 2×2 square: the start, one right, one right and down, and one down.
		/// </summary>
		private const string ReadingMethod = "0,0:1,0:1,1:0,1:";

		/// <summary>
		/// Each group made by this helper is an OTP group named Laptops with the secure code at the
		/// end; only the login limit and the two reading-method flags vary.
		/// </summary>
		private static SecurityGroupOTP OTPGroup(SNAPI dratevel, int maxLogins, bool sampleReadingMethodEnabled, bool difficultReadingMethodEnabled)
		{
			SecurityGroupOTP group = new SecurityGroupOTP("Laptops", "", "Blue", true, false, maxLogins, -1, true, true, SecurityGroup.TypeOfSecureCodePosition.AtEnd, sampleReadingMethodEnabled, difficultReadingMethodEnabled);
			dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
			return group;
		}

		/// <summary>
		/// Assigns the group to the account and, with a card, activates it; the service then loads
		/// the data again.
		/// </summary>
		private static ADUser Prepare(ServiceFolder service, string account, SecurityGroup group, Card card)
		{
			ADUser user = ADUser.GetUser(service.Dratevel, account);
			// The group is assigned before any card. The card is imported into the box before it
			// is assigned, and then it is activated with ReadingMethod.
			user.AssignSecurityGroup(group);
			if (card != null)
			{
				service.Dratevel.CardsManager.Import(card);
				user.AssignCard(card);
				user.ActivateCard(card, ReadingMethod);
			}
			Assert.Equal(0, service.Call("NIMServiceControl.ReInitData", "en")["Result"]);
			return user;
		}

		private static string Password(string account)
		{
			// The service writes the account's password into directory.xml. The account name is
			// put into the XPath unescaped, and for an unknown account the cast gives null and
			// GetAttribute throws.
			XmlDocument directory = new XmlDocument();
			directory.Load("directory.xml");
			return ((XmlElement)directory.SelectSingleNode("/directory/computer/user[@name='" + account + "']")).GetAttribute("password");
		}

		/// <summary>
		/// The expected message is taken from the Cards module, so only codes of that module fit.
		/// </summary>
		private static void AssertError(SNException.ErrorCodes code, Hashtable answer)
		{
			Assert.Equal((int)code, answer["Result"]);
			Assert.Equal(SNException.GetErrorMessage(SNException.Modules.Cards, code), answer["ErrorMessage"]);
		}

		[Fact]
		public void TheServiceAnswersItsStateAndStopsCleanly()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Hashtable state = service.Call("NIMServiceControl.GetServiceState");
				Assert.Equal(0, state["Result"]);
				Assert.Equal(1, state["State"]);
				// A MainServer built on the same SNAPI reads the port that ServiceFolder wrote
				// into the configuration.
				Assert.Equal(service.Port, new JaldeRix.MainServer(service.Dratevel).Port);
				// This call exists only to put its line into the trace checked below.
				service.Call("GinaLogin.GetChallenge", "bob", "en");
				// Stopping first lets the service write its last line before the trace is read.
				service.Stop();
				string trace = File.ReadAllText("service_trace.log");
				Assert.Contains("Service started", trace);
				Assert.Contains("GetServiceState: 1", trace);
				Assert.Contains("Get challenge: bob", trace);
				Assert.Contains("Service ended.", trace);
			}
		}

		[Fact]
		public void UserDataNeedsAKnownUserWithASecurityGroupSeenAfterReInitData()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				// An unknown name and a known account with no group fail with different codes.
				AssertError(SNException.ErrorCodes.UserNotFound, service.Call("CardActivation.GetUserData", "nobody", "en"));
				AssertError(SNException.ErrorCodes.UserIsNotUsingDratevel, service.Call("CardActivation.GetUserData", "alice", "en"));

				// The card shop can't be reached, so the card-on-screen group gets no card.
				SecurityGroupOTP group = OTPGroup(service.Dratevel, 5, false, false);
				Prepare(service, "alice", group, null);
				Hashtable data = service.Call("CardActivation.GetUserData", "alice", "en");
				Assert.Equal(0, data["Result"]);
				Hashtable securityGroup = (Hashtable)data["SecurityGroup"];
				Assert.Equal((int)SecurityGroup.TypeOfCard.OTP_GINA, securityGroup["Type"]);
				Assert.Equal(true, securityGroup["UseSecureCode"]);
				Assert.Equal(1, securityGroup["SecureCodePosition"]);
				Assert.Equal(true, securityGroup["ShowCardContent"]);
				// ReadValue turns XML-RPC nil into null, so both cards are absent.
				Assert.Null(data["AssignedCard"]);
				Assert.Null(data["ActiveCard"]);
			}
		}

		[Fact]
		public void CardDataIsGivenForFreeCardsOnly()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Card free = CardsTests.NewCard(service.Dratevel, 501);
				Card assigned = CardsTests.NewCard(service.Dratevel, 502);
				service.Dratevel.CardsManager.Import(free);
				service.Dratevel.CardsManager.Import(assigned);
				ADUser.GetUser(service.Dratevel, "bob").AssignCard(assigned);
				// This ReInitData lets the service see both imported cards and bob's assignment.
				service.Call("NIMServiceControl.ReInitData", "en");

				Hashtable card = service.Call("CardActivation.GetCardData", "alice", 501, "en");
				Assert.Equal(0, card["Result"]);
				Assert.Equal(501, card["ID"]);
				Assert.Equal(free.PasswordMatrix.Content, card["Content"]);
				Assert.Equal("X7", card["SecureCode"]);
				// The card assigned to bob is refused as unavailable, and an id never imported is
				// refused as not found.
				AssertError(SNException.ErrorCodes.CardIsNotAvailable, service.Call("CardActivation.GetCardData", "alice", 502, "en"));
				AssertError(SNException.ErrorCodes.CardNotFound, service.Call("CardActivation.GetCardData", "alice", 9999, "en"));
			}
		}

		[Fact]
		public void ReadingMethodsAreCheckedAgainstTheGroupsRules()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Prepare(service, "alice", OTPGroup(service.Dratevel, 0, true, false), null);
				SecurityGroupMTP difficultForbidden = new SecurityGroupMTP("Office", "", "Red", false, false, 0, -1, false, false, SecurityGroup.TypeOfSecureCodePosition.InFront, false, true, 30, 0);
				service.Dratevel.SecurityGroupsManager.CreateSecurityGroup(difficultForbidden);
				Prepare(service, "bob", difficultForbidden, null);

				// With alice's group, runs along a row, with or without a turn down a column, are
				// too simple wherever they start, while ReadingMethod and the spread-out
				// three-cell method pass.
				Assert.Equal(0, service.Call("CardActivation.CheckReadingMethod", "alice", ReadingMethod, "en")["Result"]);
				AssertError(SNException.ErrorCodes.ChosenReadingMethodIsTooSimple, service.Call("CardActivation.CheckReadingMethod", "alice", "0,0:1,0:2,0:3,0:3,1:3,2:3,3:3,4:", "en"));
				AssertError(SNException.ErrorCodes.ChosenReadingMethodIsTooSimple, service.Call("CardActivation.CheckReadingMethod", "alice", "0,0:1,0:2,0:3,0:", "en"));
				Assert.Equal(0, service.Call("CardActivation.CheckReadingMethod", "alice", "0,0:4,0:4,3:", "en")["Result"]);
				AssertError(SNException.ErrorCodes.ChosenReadingMethodIsTooSimple, service.Call("CardActivation.CheckReadingMethod", "alice", "5,3:6,3:7,3:8,3:", "en"));

				// Bob's group accepts the same straight runs and rejects the spread-out method as
				// too complex.
				Assert.Equal(0, service.Call("CardActivation.CheckReadingMethod", "bob", "0,0:1,0:2,0:3,0:", "en")["Result"]);
				Assert.Equal(0, service.Call("CardActivation.CheckReadingMethod", "bob", "5,3:6,3:7,3:8,3:", "en")["Result"]);
				AssertError(SNException.ErrorCodes.ChosenReadingMethodIsTooComplex, service.Call("CardActivation.CheckReadingMethod", "bob", "0,0:4,0:4,3:", "en"));
			}
		}

		[Fact]
		public void AlertSettingsMayHoldCommentsAndABadMailTemplateIsReportedAsSuch()
		{
			using (TestFolder folder = new TestFolder())
			{
				// The XML comment sits beside the console element and must not stop it from being
				// read as the only alert user.
				File.WriteAllText("alert.xml", "<settings><alert_user><!-- on the console --><console><active>true</active></console></alert_user></settings>");
				Assert.IsType<JaldeRix.AlertOnConsole>(Assert.Single(new JaldeRix.Configuration(folder.Dratevel, "alert.xml").AlertUsers));

				// One template starts with an empty line and the other has a line with no '=';
				// both are rejected.
				foreach (string template in new[] { "\r\nSubject=Card\r\n", "From=admin@example.com\r\nSubj\r\n" })
				{
					File.WriteAllText("mail.txt", template);
					// Assert.Throws matches the exact type, so the constructor must throw
					// Exception itself and not a subclass.
					Exception e = Assert.Throws<Exception>(() => new JaldeRix.MailTemplate(folder.Dratevel, "mail.txt", null, null));
					Assert.StartsWith("Invalid e-mail template file format.", e.Message);
				}
			}
		}

		[Fact]
		public void ACardFromTheBoxIsActivatedForTheUser()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Prepare(service, "alice", OTPGroup(service.Dratevel, 0, false, false), null);
				service.Dratevel.CardsManager.Import(CardsTests.NewCard(service.Dratevel, 601));
				service.Call("NIMServiceControl.ReInitData", "en");

				// An id not in the box is refused before the imported card 601 is activated.
				AssertError(SNException.ErrorCodes.CardWithThisIDNotExists, service.Call("CardActivation.ActivateCard", "alice", "", 9999, "0", ReadingMethod, "en"));
				Assert.Equal(0, service.Call("CardActivation.ActivateCard", "alice", "", 601, "0", ReadingMethod, "en")["Result"]);
				// A new SNAPI shows that the activation was written to the database, and
				// GetUserData shows that the service's own data holds it without a ReInitData.
				ADUser alice = ADUser.GetUser(service.Open(), "alice");
				Assert.Equal(601, alice.ActiveCard.IdCard);
				Assert.Equal(ReadingMethod, alice.ActiveCard.ReadingMethod);
				Assert.Equal(601, ((Hashtable)service.Call("CardActivation.GetUserData", "alice", "en")["ActiveCard"])["ID"]);
			}
		}

		[Fact]
		public void UsersWithoutACardAreToldWhatToDo()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Prepare(service, "alice", OTPGroup(service.Dratevel, 0, false, false), null);
				// Bob has no group, so he gets no card activation and the message for non-users.
				Hashtable none = service.Call("GinaLogin.GetChallenge", "bob", "en");
				Assert.Equal(0, none["CardActivation"]);
				Assert.StartsWith("You do not use", (string)((Hashtable)none["Messages"])["AfterChallenge"]);
				// A name prefixed with the machine name reaches the same local account; with a
				// group but no card, alice gets CardActivation 2 and a welcome.
				Hashtable welcome = service.Call("GinaLogin.GetChallenge", Environment.MachineName + "\\alice", "en");
				Assert.Equal(0, welcome["Result"]);
				Assert.Equal(2, welcome["CardActivation"]);
				Assert.StartsWith("Welcome", (string)((Hashtable)welcome["Messages"])["AfterChallenge"]);
			}
		}

		[Fact]
		public void AnOTPCardChallengeSetsThePasswordThatLogsOn()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Card card = CardsTests.NewCard(service.Dratevel, 701);
				Prepare(service, "alice", OTPGroup(service.Dratevel, -1, false, false), card);
				Hashtable challenge = service.Call("GinaLogin.GetChallenge", "alice", "en");
				Assert.Equal(0, challenge["Result"]);
				Assert.Equal(0, challenge["CardActivation"]);
				Assert.Null(challenge["Messages"]);
				Assert.Equal(701, ((Hashtable)challenge["Card"])["ID"]);
				int x = (int)((Hashtable)challenge["Challenge"])["X"];
				int y = (int)((Hashtable)challenge["Challenge"])["Y"];
				// The service sets the account's password when it gives the challenge. The
				// expected password is therefore built from the card at the given cell with the
				// group's settings: secure code at the end and no phrase.
				string password = card.PasswordMatrix.GetPassword(ReadingMethod, x, y, true, SecurityGroup.TypeOfSecureCodePosition.AtEnd, "");
				Assert.Equal(password, Password("alice"));

				Assert.Equal(0, service.Call("GinaLogin.CheckPassword", "alice", password, "en")["Result"]);
				// One extra character fails the logon, and an unknown user is reported as such.
				AssertError(SNException.ErrorCodes.LoginFailed, service.Call("GinaLogin.CheckPassword", "alice", password + "x", "en"));
				AssertError(SNException.ErrorCodes.UserNotFound, service.Call("GinaLogin.CheckPassword", "nobody", password, "en"));
			}
		}

		[Fact]
		public void FewLoginsLeftOfferANewCardWhenTheBoxHasOne()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Prepare(service, "alice", OTPGroup(service.Dratevel, 5, false, false), CardsTests.NewCard(service.Dratevel, 801));
				// With five logins allowed and no other card in the box, no new card is offered.
				Hashtable noneInTheBox = service.Call("GinaLogin.GetChallenge", "alice", "en");
				Assert.Equal(0, noneInTheBox["CardActivation"]);
				Assert.Equal("Your card expires after 5 logins.", ((Hashtable)noneInTheBox["Messages"])["AfterChallenge"]);

				service.Dratevel.CardsManager.Import(CardsTests.NewCard(service.Dratevel, 802));
				service.Call("NIMServiceControl.ReInitData", "en");
				Hashtable offered = service.Call("GinaLogin.GetChallenge", "alice", "en");
				// The count falls from 5 to 4 across a ReInitData, so the first challenge's login
				// was kept in the data the service reloads.
				Assert.Equal(1, offered["CardActivation"]);
				Assert.Equal("Your card expires after 4 logins.", ((Hashtable)offered["Messages"])["AfterChallenge"]);
			}
		}

		[Fact]
		public void AnMTPCardKeepsItsCellUntilThePasswordIsOld()
		{
			using (ServiceFolder service = new ServiceFolder())
			{
				Card card = CardsTests.NewCard(service.Dratevel, 901);
				SecurityGroupMTP group = new SecurityGroupMTP("Office", "", "Red", false, false, -1, -1, false, false, SecurityGroup.TypeOfSecureCodePosition.InFront, false, false, 30, 0);
				service.Dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
				Prepare(service, "bob", group, card);
				Hashtable first = (Hashtable)service.Call("GinaLogin.GetChallenge", "bob", "en")["Challenge"];
				string password = card.PasswordMatrix.GetPassword(ReadingMethod, (int)first["X"], (int)first["Y"], false, SecurityGroup.TypeOfSecureCodePosition.InFront, "");
				Assert.Equal(password, Password("bob"));

				service.Call("NIMServiceControl.ReInitData", "en");
				Hashtable again = (Hashtable)service.Call("GinaLogin.GetChallenge", "bob", "en")["Challenge"];
				// After a reload, the service gives the same cell and the account keeps the same
				// password, which still logs on.
				Assert.Equal(first["X"], again["X"]);
				Assert.Equal(first["Y"], again["Y"]);
				Assert.Equal(password, Password("bob"));
				Assert.Equal(0, service.Call("GinaLogin.CheckPassword", "bob", password, "en")["Result"]);
			}
		}
	}
}
