/*
 * Exception that carries a module and an error code, storing both in the base Exception.Data
 * dictionary under "Module" and "ErrorCode". The message is fixed in the base constructor call by
 * GetErrorMessage. That method passes the English text to i18n.GetText with a null language, so
 * the text comes back untranslated. Callers may add further Data entries, as i18n.Load does with
 * "message" and the expected and found node names.
 */
namespace DRATEVEL
{
	using System;

	/// <summary>
	/// The Dratevel Exception.
	/// </summary>
	public class SNException : Exception
	{
		#region Public Types
		
		/// <summary>
		///     Contains all modules
		/// </summary>
		public enum Modules
		{
			/// <summary>
			/// Members serve only as labels here, and GetModuleName turns each one into the
			/// identical string.
			/// </summary>
			ActiveDirectory,
			CardManager,
			Cards,
			Cryptography,
			Database,
			Diagnostics,
			Exceptions,
			i18n,
			PasswordMatrix,
			Printing,
			Resources,
			SecurityGroups,
			Settings,
			NIMService,
		}
		
		/// <summary>
		///     Contains error codes
		/// </summary>
		public enum ErrorCodes
		{
			/// <summary>
			/// Codes count up from 1, so LoginFailed is 2 and UserIsNotUsingDratevel is 32. Zero
			/// has no name, and inserting a member in the middle renumbers every later one.
			/// </summary>
			UnknownError = 1,
			LoginFailed,
			UserIsLocked,
			InvalidParametersForLDAPProvider,
			NoCardIsAssignedToUser,
			AssignedCardIsNotMTP,
			SecurityGroupIsAlreadyAssigned,
			CardIsAssignedToUser,
			CardIsNotExpired,
			CardIsNotDeleted,
			CardIsNotAssigned,
			CardIsNotImported,
			AnotherCardIsActivated,
			StartingPositionOutOfRange,
			UserIsUsingLastRow,
			TransactionRolledBack,
			TransactionNotOpened,
			LanguageIsNotSupported,
			LanguageFileIsAlreadyLoaded,
			LanguageKeyIsAlreadyThere,
			InvalidXMLFormat,
			CardIsNotActive,
			UserNotFound,
			CardIsNotAvailable,
			CardExpired,
			NoActiveCard,
			CardWithThisIDNotExists,
			CardWasAlreadyUsed,
			CardNotFound,
			ChosenReadingMethodIsTooSimple,
			ChosenReadingMethodIsTooComplex,
			UserIsNotUsingDratevel,
		}
		
		#endregion Public Types
		
		#region Public Properties
		
		/// <summary>
		///     Module where the exception occured
		/// </summary>
		public Modules Module
		{
			get
			{
				// A missing key would make this unboxing cast fail, but both constructors go
				// through the one that sets Module.
				return (Modules)Data["Module"];
			}
			protected set
			{
				// Data.Add throws ArgumentException for a key already present, so Module can be
				// set only once per instance, and the constructor already does that.
				Data.Add("Module", value);
			}
		}
		
		/// <summary>
		///     Error code
		/// </summary>
		public ErrorCodes ErrorCode
		{
			get
			{
				return (ErrorCodes)Data["ErrorCode"];
			}
			protected set
			{
				// The same single-set rule as Module applies: a second set of ErrorCode throws.
				Data.Add("ErrorCode", value);
			}
		}
		
		#endregion Public Properties
		
		#region Construction
		
		/// <summary>
		/// GetErrorMessage runs in the base initializer, before Module and ErrorCode exist in Data.
		/// It is therefore static and takes both as arguments, and the text depends on errorCode
		/// alone.
		/// </summary>
		public SNException(Modules module, ErrorCodes errorCode, Exception innerException)
			: base(GetErrorMessage(module, errorCode), innerException)
		{
			Module = module;
			ErrorCode = errorCode;
		}
		
		/// <summary>
		/// Same as the three-argument constructor, with no inner exception.
		/// </summary>
		public SNException(Modules module, ErrorCodes errorCode)
			: this(module, errorCode, null)
		{
		}
		#endregion Construction
		
		#region Protected Methods
		
		/// <summary>
		///     Method which returns the module name
		/// </summary>
		/// <returns>module name</returns>
		protected string GetModuleName()
		{
			// The default branch covers numbers cast to Modules that match no member.
			switch(Module)
			{
				case Modules.ActiveDirectory:
					return "ActiveDirectory";
				case Modules.CardManager:
					return "CardManager";
				case Modules.Cards:
					return "Cards";
				case Modules.Cryptography:
					return "Cryptography";
				case Modules.Database:
					return "Database";
				case Modules.Diagnostics:
					return "Diagnostics";
				case Modules.Exceptions:
					return "Exceptions";
				case Modules.i18n:
					return "i18n";
				case Modules.PasswordMatrix:
					return "PasswordMatrix";
				case Modules.Printing:
					return "Printing";
				case Modules.Resources:
					return "Resources";
				case Modules.SecurityGroups:
					return "SecurityGroups";
				case Modules.Settings:
					return "Settings";
				case Modules.NIMService:
					return "NIMService";
				default:
					return "Unknown module";
			}
		}
		
		#endregion Protected Methods

		#region Public Static Methods
		
		/// <summary>
		///     Returns error messages for defined errors and modules.
		/// </summary>
		/// <param name="module">Module</param>
		/// <param name="errorCode">Error code</param>
		/// <returns>Translated error message</returns>
		public static string GetErrorMessage(Modules module, ErrorCodes errorCode)
		{
			// UnknownError and LanguageKeyIsAlreadyThere have no case here, so they, like any
			// unnamed number, fall to the default "Unknown error.".
			switch(errorCode)
			{
				case ErrorCodes.InvalidParametersForLDAPProvider:
					// With a null language, i18n.GetText returns the text as given, so every
					// message here keeps this English wording. The same string is the key a
					// language file would use.
					return i18n.GetText("The parameters for LDAP provider are invalid!", null);
				case ErrorCodes.NoCardIsAssignedToUser:
					return i18n.GetText("No card is assigned to this user.", null);
				case ErrorCodes.AssignedCardIsNotMTP:
					return i18n.GetText("Assigned card is not MTP.", null);
				case ErrorCodes.SecurityGroupIsAlreadyAssigned:
					return i18n.GetText("Security group is already assigned.", null);
				case ErrorCodes.CardIsAssignedToUser:
					return i18n.GetText("The card is assigned to the user.", null);
				case ErrorCodes.AnotherCardIsActivated:
					return i18n.GetText("Another card is activated to the user.", null);
				case ErrorCodes.StartingPositionOutOfRange:
					return i18n.GetText("Starting position is out of range.", null);
				case ErrorCodes.UserIsUsingLastRow:
					return i18n.GetText("The user is using last row.", null);
				case ErrorCodes.TransactionRolledBack:
					return i18n.GetText("The transaction was rolled back.", null);
				case ErrorCodes.TransactionNotOpened:
					return i18n.GetText("The transaction is not opened.", null);
				case ErrorCodes.LanguageIsNotSupported:
					return i18n.GetText("Chosen language is not supported.", null);
				case ErrorCodes.LanguageFileIsAlreadyLoaded:
					return i18n.GetText("The language file is already loaded.", null);
				case ErrorCodes.InvalidXMLFormat:
					return i18n.GetText("Invalid XML format.", null);
				case ErrorCodes.CardIsNotActive:
					return i18n.GetText("The Card is not active.", null);
				case ErrorCodes.CardIsNotExpired:
					return i18n.GetText("The Card is not expired.", null);
				case ErrorCodes.CardIsNotDeleted:
					return i18n.GetText("The Card is not deleted.", null);
				case ErrorCodes.CardIsNotAssigned:
					return i18n.GetText("The Card is not assigned.", null);
				case ErrorCodes.CardIsNotImported:
					return i18n.GetText("The Card is not imported.", null);
				case ErrorCodes.UserNotFound:
					return i18n.GetText("The user not found.", null);
				case ErrorCodes.CardIsNotAvailable:
					return i18n.GetText("The Card is not available.", null);
				case ErrorCodes.CardExpired:
					return i18n.GetText("The card expired.", null);
				case ErrorCodes.NoActiveCard:
					return i18n.GetText("There is no active card for this user.", null);
				case ErrorCodes.UserIsLocked:
					return i18n.GetText("The user is locked.", null);
				case ErrorCodes.LoginFailed:
					return i18n.GetText("The user cannot be logged in.", null);
				case ErrorCodes.CardWithThisIDNotExists:
					return i18n.GetText("The card with this ID does not exist.", null);
				case ErrorCodes.CardWasAlreadyUsed:
					return i18n.GetText("This card was already used, so it cannot be activated.", null);
				case ErrorCodes.CardNotFound:
					return i18n.GetText("Card is not found.", null);
				case ErrorCodes.ChosenReadingMethodIsTooSimple:
					return i18n.GetText("Chosen reading method is too simple. Choose another one please.", null);
				case ErrorCodes.ChosenReadingMethodIsTooComplex:
					return i18n.GetText("Chosen reading method is too complex. Choose another one please.", null);
				case ErrorCodes.UserIsNotUsingDratevel:
					return i18n.GetText("The user doesn't use Dratevel cards.", null);
				default:
					// Also reached for codes added to ErrorCodes without a matching case.
					return i18n.GetText("Unknown error.", null);
			}
		}
		
		#endregion Public Static Methods		
	}
}
