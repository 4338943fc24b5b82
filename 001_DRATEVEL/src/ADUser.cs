/*
 * Represents a directory user together with its card state: the ADSI account flags it loads, its
 * assigned security group, and the cards it holds or has activated, which live in managers reached
 * through Dratevel. Users are cached by SID. The GetUser overloads find an entry by path, by local
 * account name or by an LDAP SID search, and GetUserLDAP by sAMAccountName; all of them end in the
 * path overload, so one instance is kept per SID. Construction loads account data first and card
 * state second. The card and group methods update the stores and this object together, and
 * UnassignSecurityGroup runs inside a transaction.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using ActiveDs;

namespace DRATEVEL
{
	public class ADUser : ADItem
	{
		#region Private variables
		private bool _accountIsDisabled = false;
		private bool _passwordNeverExpires = false;
		private bool _userCannotChangePassword = false;
		private bool _isLocked = false;
		private bool _normalUserAccount = false;
		private string _email;
		/// <summary>
		/// SID-keyed cache filled by GetUser; ClearUsers empties it when a new tree is built.
		/// </summary>
		private static ArrayList _users = null;
		/// <summary>
		/// Fallback used only while no card is active; otherwise AssignedSecurityGroup returns the
		/// card's group.
		/// </summary>
		private SecurityGroup _securityGroup;
		private ActiveCard _activeCard;
		/// <summary>
		/// Read directly wherever the getter's automatic card assignment must not run.
		/// </summary>
		private Card _assignedCard;
		private string _accountName;
		#endregion

		#region Public Properties
		public string EMail
		{
			get { return _email; }
			set { _email = value; }
		}

		public bool NormalUserAccount
		{
			get { return _normalUserAccount; }
			set { _normalUserAccount = value; }
		}
        #endregion

        /// <summary>
        /// Card state takes precedence over disabled state. ClassName user with a security group
        /// gives userCard.ico, a disabled user with no group gives userDisabled.ico, and any other
        /// user gives user.ico.
        /// </summary>
        public override string GetTreeNodeImageKey()
        {
            string ImageKey = ClassName;
            if (AssignedSecurityGroup != null)
            {
                ImageKey += "Card";
            }
            else
                if (AccountIsDisabled)
            {
                ImageKey += "Disabled";
            }
            ImageKey += ".ico";
            return ImageKey;
        }

		/// <summary>
		/// The SID is read from ADSI before the cache is consulted. A new user is cached only after
		/// its constructor has finished loading.
		/// </summary>
		public static ADUser GetUser(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo)
		{
            using (DirectoryEntry user = new DirectoryEntry(Path))
			{
				IADs nativeObject = (IADs)user.NativeObject;
				byte[] sid = (byte[])nativeObject.Get("objectSid");
				if (_users == null)
					_users = new ArrayList();
				foreach (ADUser i in _users)
				{
					if (sid.Length == i.SID.Length)
					{
						bool isEqual = true;
						for (int j = 0; j < sid.Length; j++)
							if (sid[j] != i.SID[j])
							{
								isEqual = false;
								break;
							}
						if (isEqual)
							return i;
					}
				}

				ADUser newUser = new ADUser(Dratevel, Path, listView, Provider, AdditionalInfo);
				
				_users.Add(newUser);
				return newUser;
			}
		}
		
		/// <summary>
		/// Cached users are matched by Name ignoring case, so "Admin" finds a cached "admin".
		/// Otherwise the name is looked up among local machine accounts only.
		/// </summary>
		public static ADUser GetUser(SNAPI Dratevel, string username)
		{
			if (_users != null)
				foreach (ADUser user in _users)
				{
					if (user.Name.ToLower() == username.ToLower())
					{
						return user;
					}
				}
			string path = GetUserPath(username);
			if (path == null)
				return null;
			// No list view is passed, so no row is added; AdditionalInfo is false and the provider
			// is DefaultProvider.
			return GetUser(Dratevel, path, null, DefaultProvider, false);
		}

		/// <summary>
		/// Win32 call that changes a password when given the old one; it returns 0 on success and
		/// an error code otherwise.
		/// </summary>
		[DllImport("netapi32.dll", CharSet=CharSet.Unicode, ExactSpelling=true, SetLastError=true)]
		internal static extern int NetUserChangePassword([MarshalAs(UnmanagedType.LPWStr)]string sDomain, [MarshalAs(UnmanagedType.LPWStr)]string userName, [MarshalAs(UnmanagedType.LPWStr)]string oldPassword, [MarshalAs(UnmanagedType.LPWStr)]string newPassword);
		
		/// <summary>
		/// The card object performs the change, then the updated active card is saved through
		/// ActiveCardsManager.
		/// </summary>
		public void ChangePassword()
		{
			if (this.ActiveCard != null)
			{
				this.ActiveCard.ChangePassword(this.Dratevel, this);
				this.Dratevel.ActiveCardsManager.UpdateActiveCard(this.ActiveCard);
			}
			else
				throw new Exception("The user don't have any card activated.");
		}

		public bool IsHidden()
		{
			return this.Dratevel.HiddenUsersManager.IsHidden(this);
		}

		public void Hide()
		{
			this.Dratevel.HiddenUsersManager.HideUser(this);
		}

		public void Unhide()
		{
			this.Dratevel.HiddenUsersManager.UnhideUser(this);
		}

		/// <summary>
		/// Walks the local WinNT users of this machine and compares names ignoring case, returning
		/// null when none match. GetUserSid below walks them the same way and returns the SID
		/// instead.
		/// </summary>
		public static string GetUserPath(string user)
		{
			using (DirectoryEntry computer = new DirectoryEntry("WinNT://" + System.Environment.MachineName))
			{
				computer.Children.SchemaFilter.Add("user");
				foreach(DirectoryEntry localUser in computer.Children)
				{
					// Each enumerated entry is disposed, including the matching one, after its
					// path string has been taken.
					using (localUser)
					{
						IADsUser ad_User = (IADsUser)localUser.NativeObject;
						if (ad_User.Name.ToLower() == user.ToLower())
						{
							return localUser.Path;
						}
					}
				}
			}
			return null;
		}
		
		public static byte[] GetUserSid(string user)
		{
			using (DirectoryEntry computer = new DirectoryEntry("WinNT://" + System.Environment.MachineName))
			{
				computer.Children.SchemaFilter.Add("user");
				foreach(DirectoryEntry localUser in computer.Children)
				{
					using (localUser)
					{
						IADsUser ad_User = (IADsUser)localUser.NativeObject;
						if (ad_User.Name.ToLower() == user.ToLower())
						{
							return (byte[])ad_User.Get("objectSid");
						}
					}
				}
			}
			return null;
		}

		private static string EscapeLdapFilterValue(string value)
		{
			if (value == null)
				return null;
			// Each filter metacharacter becomes a backslash followed by its two hex digits. The
			// backslash is replaced first, so escapes added afterwards are not escaped again; for
			// example, a*(b) becomes a\2a\28b\29.
			return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
		}

		public static ADUser GetUserLDAP(SNAPI Dratevel, string userName)
		{
			// A searcher with no root searches the domain of the current context.
			using (DirectorySearcher searcher = new DirectorySearcher())
			{
				searcher.Filter = string.Format("(SAMAccountName={0})", EscapeLdapFilterValue(userName));
				searcher.PropertiesToLoad.Add("cn"); 
				SearchResult resEnt = searcher.FindOne();
				if (resEnt != null)
				{
					// Users found through LDAP are loaded with AdditionalInfo true and no list
					// view.
					return GetUser(Dratevel, resEnt.Path, null, DefaultProvider, true);
				}
			}
			return null;
		}

		/// <summary>
		/// Each byte becomes a backslash plus two uppercase hex digits, the form an LDAP filter
		/// uses to match binary values; {0x01, 0x05} becomes \01\05, and an empty array gives an
		/// empty string.
		/// </summary>
		public static string ConvertSIDToString(byte []SID)
		{
			string escaped = "";
			foreach (byte b in SID)
			{
				escaped += "\\" + b.ToString("X2");
			}
			return escaped;
		}

		public static ADUser GetUser(SNAPI Dratevel, byte []SID, ProviderType provider, object AdditionalInfo)
		{
			using (DirectorySearcher searcher = new DirectorySearcher())
			{
				searcher.Filter = string.Format("(objectSID={0})", ConvertSIDToString(SID));
				searcher.PropertiesToLoad.Add("cn"); 
				SearchResult resEnt = searcher.FindOne();
				if (resEnt != null)
				{
					return GetUser(Dratevel, resEnt.Path, null, provider, AdditionalInfo);
				}
			}
			return null;
		}

		public static ADUser GetUser(SNAPI Dratevel, byte []SID)
		{
			// Uses DefaultProvider and AdditionalInfo false, like the lookup by name.
			return GetUser(Dratevel, SID, DefaultProvider, false);
		}

		public static void ClearUsers()
		{
			if (_users != null)
				_users.Clear();
		}

		#region Public Properties
		public bool AccountIsDisabled
		{
			get { return _accountIsDisabled; }
			// Writes straight to the directory on every set. Loading assigns the field directly
			// to avoid that write.
			set 
			{
				using (DirectoryEntry adEntry = new DirectoryEntry(Path))
				{
					IADsUser user = (IADsUser)adEntry.NativeObject;
					user.AccountDisabled = value;
					_accountIsDisabled = value;
					// The field is set before the commit, so it already holds the new value if
					// CommitChanges throws.
					adEntry.CommitChanges();
					adEntry.Close();
				}
			}
		}

		public string AccountName
		{
			get { return _accountName; }
			set {_accountName = value;}
		}

		public bool IsLocked
		{
			get { return _isLocked; }
			private set { _isLocked = value; }
		}

		public bool PasswordNeverExpires
		{
			get { return _passwordNeverExpires; }
			set { _passwordNeverExpires = value; }
		}

		public bool UserCannotChangePassword
		{
			get { return _userCannotChangePassword; }
			set { _userCannotChangePassword = value; }
		}

		public ActiveCard ActiveCard
		{
			get { return _activeCard; }
			
			set { _activeCard = value; }
		}

		public Card AssignedCard
		{
			get 
			{
				// Check if a card may be assigned automatically
				if (_assignedCard == null 
					&& AssignedSecurityGroup != null 
					&& AssignedSecurityGroup is SecurityGroupWithGina 
					&& ((SecurityGroupWithGina)AssignedSecurityGroup).CardOnScreen 
					&& ((SecurityGroupWithGina)AssignedSecurityGroup).MaxLogins > 0)
				{
					// AssignNextAvailableCard throws when no free card is left, so reading this
					// property can throw, and it can also write to the card store.
					this.AssignNextAvailableCard();
				}
				return _assignedCard;
			}

			set
			{ 
				_assignedCard = value;
			}
		}

		/// <summary>
		/// Requires an active card of type ActiveMTPCardWithoutGina; ActiveCardsManager then sets
		/// the next password for this user.
		/// </summary>
		public void IncrementCurrentRow()
		{
			if (ActiveCard == null) 
				throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.NoCardIsAssignedToUser);
            if (!(ActiveCard is ActiveMTPCardWithoutGina))
                throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.AssignedCardIsNotMTP);
			Dratevel.ActiveCardsManager.SetNewPassword(ActiveCard as ActiveMTPCardWithoutGina, this);
		}

		public SecurityGroup AssignedSecurityGroup
		{
			// While a card is active the card's group is returned, and the setter changes only the
			// fallback field.
			get
			{
				if (ActiveCard == null)
					return _securityGroup;
				return ActiveCard.SecurityGrp;
			}
			set
			{
				_securityGroup = value;
			}
		}
		#endregion

		/// <summary>
		/// The base constructor reads the common properties; this body then loads account and card
		/// state, and it adds a row only when a list view is given. Only WinNT loading sets
		/// NormalUserAccount, so under LDAP it stays false.
		/// </summary>
		public ADUser(SNAPI Dratevel, string Path, ListView listView, ProviderType Provider, object AdditionalInfo) : base(Dratevel, Path, ItemType.User, Provider, listView, AdditionalInfo)
		{
			NormalUserAccount = false;
			Load();
			if (listView != null)
				this.AddItemToListView(listView, Name, GetTreeNodeImageKey());
		}

		public void AssignCard(Card card)
		{
			// The store is updated first, so if that call throws, the user's field keeps its
			// previous card.
			Dratevel.CardsManager.AssignUser(card, this);
			this.AssignedCard = card;
		}

		public void AssignNextAvailableCard()
		{
			Card card = Dratevel.CardsManager.GetFirstAvailableCard();
			if (card != null)
			{
				this.AssignCard(card);
			}
			else
				throw new Exception("There is no available card in the database.");
		}
		
		/// <summary>
		/// Fails when a group is already assigned, either directly or through an active card. The
		/// store is written before the property.
		/// </summary>
		public void AssignSecurityGroup(SecurityGroup securityGroup)
		{
			if (AssignedSecurityGroup != null)
				throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.SecurityGroupIsAlreadyAssigned);
			Dratevel.AssignedObjectsManager.InsertObject(securityGroup, this);
			AssignedSecurityGroup = securityGroup;
		}

		/// <summary>
		/// Refused while a card is active. The group is cleared before AssignedCard is read, so the
		/// getter cannot assign a fresh card that would then be unassigned. Any error rolls back
		/// and is rethrown, and Commit runs only after the try block succeeds.
		/// </summary>
		public void UnassignSecurityGroup()
		{
			if (this.ActiveCard != null)
				throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.CardIsAssignedToUser);
			try
			{
				Dratevel.BeginTransaction();
				Dratevel.AssignedObjectsManager.DeleteObject(this);
				AssignedSecurityGroup = null;
				if (this.ActiveCard != null)
				{
					this.DeactivateCard();
				}
				if (this.AssignedCard != null)
				{
					this.UnassignCard();
				}
			}
			catch (Exception e)
			{
				Dratevel.Rollback();
				throw e;
			}
			Dratevel.Commit();
		}

		public bool CanUnassignCard
		{
			// Reads the field, so this check never triggers automatic card assignment.
			get { return (_assignedCard == null) ? false : true; }
		}

		public void UnassignCard()
		{
			this.Dratevel.CardsManager.UnassignUser(this.AssignedCard);
			this.AssignedCard = null;
		}

		/// <summary>
		/// The card's group is copied to the fallback field before ActiveCard is cleared, so
		/// AssignedSecurityGroup returns the same group afterwards.
		/// </summary>
		public void DeactivateCard()
		{
			if (this.ActiveCard == null)
				throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.NoActiveCard);
			Dratevel.CardsManager.ExpireCard(this.ActiveCard.CurrentCard);
			Dratevel.ActiveCardsManager.DeleteActiveCard(this.ActiveCard);
			AssignedSecurityGroup = this.ActiveCard.SecurityGrp;
			this.ActiveCard = null;
		}

		public void ActivateCard(Card card, string readingMethod)
		{
			// Any existing active card is deactivated first. Activation then goes ahead only if
			// none of the user's cards from CardsManager still has Activated status.
			if (this.ActiveCard != null)
				this.DeactivateCard();
			ActiveCard activeCard = null;
			System.Collections.Generic.List<Card> cards = this.Dratevel.CardsManager.GetCards(this);
			bool noCardActivated = true;
			foreach (Card chkCard in cards)
			{
				if (chkCard.Status == Card.CardStatus.Activated)
				{
					noCardActivated = false;
					break;
				}
			}
			if (noCardActivated)
			{
				activeCard = Dratevel.ActiveCardsManager.ActivateCard(this, card);
				activeCard.ReadingMethod = readingMethod;
				Dratevel.ActiveCardsManager.InsertActiveCard(activeCard);
				// The field is read, since the getter would take a free card from the store.
				if (this._assignedCard != null)
					this.AssignedCard = null;
				this.ActiveCard = activeCard;
				// The group now comes from the active card, so the fallback field is cleared.
				AssignedSecurityGroup = null;
			}
			else
				throw new SNException(SNException.Modules.ActiveDirectory, SNException.ErrorCodes.AnotherCardIsActivated);
		}

		public override void Refresh()
		{
			base.Refresh();
			Load();
		}

		/// <summary>
		/// Hides ADItem's Load. After the account data is read, an active card supplies the group
		/// if the store has one; otherwise the assigned group is fetched. The assigned card is read
		/// last, and an error is reported while the steps already done stay in place.
		/// </summary>
		protected void Load()
		{
			try
			{
				switch (Provider)
				{
					case ProviderType.LDAP:
					LoadLDAP();
					break;
					case ProviderType.WinNT:
					LoadWinNT();
					break;
				}
				ActiveCard activeCard = Dratevel.ActiveCardsManager.GetActiveCard(this);
				if (activeCard != null)
					this.ActiveCard = activeCard;
				else
				    AssignedSecurityGroup = Dratevel.AssignedObjectsManager.GetSecurityGroup(this);
				AssignedCard = Dratevel.CardsManager.GetAssignedCard(this);
			}
			catch (Exception e)
			{
				Exceptions.HandleException(e);
			}
		}

		public void SetUserCanChangePassword(bool canChange)
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADsUser user = (IADsUser)adEntry.NativeObject;
				ADS_USER_FLAG newFlags = (ADS_USER_FLAG)user.Get("userFlags");
				
				// Setting the flag stops the user from changing the password, so it is cleared
				// when changes are allowed.
				if (canChange)
					newFlags &= ~ADS_USER_FLAG.ADS_UF_PASSWD_CANT_CHANGE;
				else
					newFlags |= ADS_USER_FLAG.ADS_UF_PASSWD_CANT_CHANGE;
				// Put only stages the value and SetInfo writes it. The UserCannotChangePassword
				// property is not updated here; Reload reads it again.
				user.Put("userFlags", newFlags);
				
				user.SetInfo();
			}
		}

		protected void LoadWinNT()
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADsUser nativeObject = (IADsUser)adEntry.NativeObject;
				try
				{
					EMail = nativeObject.EmailAddress;
				}
				catch
				{
					EMail = "";
				}
				_accountIsDisabled = nativeObject.AccountDisabled;
				ADS_USER_FLAG flags = (ADS_USER_FLAG)nativeObject.Get("userFlags");
				// Bit tests: for example, flags 0x10200 has DONT_EXPIRE_PASSWD (0x10000) and
				// NORMAL_ACCOUNT (0x200) set.
				PasswordNeverExpires = ((int)flags & (int)ADS_USER_FLAG.ADS_UF_DONT_EXPIRE_PASSWD) == (int)ADS_USER_FLAG.ADS_UF_DONT_EXPIRE_PASSWD;
				UserCannotChangePassword = ((int)flags & (int)ADS_USER_FLAG.ADS_UF_PASSWD_CANT_CHANGE) == (int)ADS_USER_FLAG.ADS_UF_PASSWD_CANT_CHANGE;
				NormalUserAccount = ((int)flags & (int)ADS_USER_FLAG.ADS_UF_NORMAL_ACCOUNT) == (int)ADS_USER_FLAG.ADS_UF_NORMAL_ACCOUNT;
			}
		}

		public void SetPassword(string oldPassword, string newPassword)
		{
            // Changes the password of the local account named Name on this machine; any nonzero
            // status becomes a generic exception.
            int result = NetUserChangePassword(System.Environment.MachineName, Name, oldPassword, newPassword);
			if (result != 0)
				throw new Exception("Cannot change the password.");
		}

		public void SetPassword(string newPassword)
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADsUser nativeObject = (IADsUser)adEntry.NativeObject;
				nativeObject.SetInfo();
				// Sets the password without needing the old one, after SetInfo commits the entry's
				// cached properties.
				nativeObject.SetPassword(newPassword);
			}
		}

		protected void LoadLDAP()
		{
			using (DirectoryEntry adEntry = new DirectoryEntry(Path))
			{
				IADsUser nativeObject = (IADsUser)adEntry.NativeObject;
				try
				{
					EMail = nativeObject.EmailAddress;
				}
				catch
				{
					EMail = "";
				}
				_accountIsDisabled = nativeObject.AccountDisabled;
				IsLocked = nativeObject.IsAccountLocked;
				AccountName = (string)nativeObject.Get("SAMAccountName");

				// Under LDAP the flags come from userAccountControl. The cannot-change-password
				// state is taken from the security descriptor below, not from these flags.
				ADS_USER_FLAG flags = (ADS_USER_FLAG)nativeObject.Get("userAccountControl");
				PasswordNeverExpires = ((int)flags & (int)ADS_USER_FLAG.ADS_UF_DONT_EXPIRE_PASSWD) == (int)ADS_USER_FLAG.ADS_UF_DONT_EXPIRE_PASSWD;

                IADsSecurityDescriptor sidesc = (IADsSecurityDescriptor)nativeObject.Get("ntSecurityDescriptor");
				IADsAccessControlList acl = (IADsAccessControlList)sidesc.DiscretionaryAcl;
				
				// walk through the ACEs in the ACL
				bool changePasswordByAnyone = false;
				bool changePasswordBySelf = false;
				foreach (IADsAccessControlEntry ace in acl)
				{
					// This object type GUID is the Change Password extended right. The user counts
					// as unable to change the password only when both Everyone and SELF have a
					// deny ACE for it.
					if (ace.ObjectType == "{AB721A53-1E2F-11D0-9819-00AA0040529B}")
					{
						if (ace.Trustee == "Everyone" && ace.AceType == (int)ADS_ACETYPE_ENUM.ADS_ACETYPE_ACCESS_DENIED_OBJECT)
							changePasswordByAnyone = true;
						if (ace.Trustee == @"NT AUTHORITY\SELF" && ace.AceType == (int)ADS_ACETYPE_ENUM.ADS_ACETYPE_ACCESS_DENIED_OBJECT)
							changePasswordBySelf = true;
					}
				}
				UserCannotChangePassword = changePasswordByAnyone && changePasswordBySelf;
			}
		}

		/// <summary>
		/// Re-reads account and card state only, without the base properties that Refresh also
		/// reloads.
		/// </summary>
		public void Reload()
		{
			Load();
		}
	}
}
