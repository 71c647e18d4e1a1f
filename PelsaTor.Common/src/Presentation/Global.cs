/*
 * Holds presentation-layer identifiers: enums for errors, dialog captions, labels, pages and
 * windows, plus two profile ID constants. ToString turns any enum value into a prefixed string
 * name.
 */
using System;
namespace PelsaTor.Presentation
{
	public static class Global
	{
		public enum Errors
		{
			GetSMSList,
			UnknownError,
			ApplicationError,
			SMS100,
			SMS104,
			SMS105,
			SMS111,
			SMS800,
			SMS806,
			DeleteSMS,
			SendSMS,
			SaveSMS,
			SendSMSNetworkError,
			SMSTextIsEmpty,
			PhoneNumberOrEmailIsIncorrect,
			MobileBroadbandActivation,
			MobileBroadbandActivationInfo,
			AddMapDrive,
			FolderDoesNotExist,
			MapDiskIsNotChosen,
			FieldIsEmpty,
			NoPhoneNumberForTheContact,
			IncorrectPIN,
			IncorrectPUK,
			PUKRequired,
			ApplyOrder,
			MaxNetworksToSearchNumberReached,
			SSIDIsAlreadyInTheList,
			IsNotConfiguredTechProfile,
			WwanError,
			TechnologyTypeMissing,
			ExportFailed,
			ExportSuccessful,
			ImportFailed,
			ImportSkipped,
			ImportSuccessful,
			NoProfilesToExport,
			CantUndoConnectedProfileExport,
			CantReadManufacturer,
			SMManagerNotRunning,
			AsyncOperationFailure,
			AsyncOperationTimeout,
			AsyncOperationSuccess,
			NoDialTone,
			MapDiskIsNotValid,
			GobiFirmwareFileNotFound
		}

		public enum Dialog
		{
			ErrorCaption,
			InfoCaption,
			WarningCaption,
			QuestionCaption
		}

		public enum Labels
		{
			ConnectionStatus,
			Connected,
			Disconnected
		}

		public enum UcmPage
		{
			/// <summary>
			/// None is -1, outside the page range 1 to 4, so it cannot be mistaken for a real page.
			/// </summary>
			None = -1,
			Networks = 1,
			Profiles = 2,
			TroubleShooting = 3,
			Connections = 4
		}

		/// <summary>
		/// A location with no selection falls back to the system profile under this ID.
		/// </summary>
		public const string DefaultLocationProfileID = "_default_"; // if location is not selected system profile active

		public const string GPSProfileID = "gps_ucm";

		public enum UcmWindow
		{
			ProfileWizard = 1,
			AvailableNetworks = 2
		}

		/// <summary>
		/// Joins the prefix, the enum's short type name and the member name; for example,
		/// Errors.SMS100 gives "Global_Errors_SMS100", while an undefined value such as (Errors)99
		/// gives "Global_Errors_99". Renaming a member therefore changes its string.
		/// </summary>
		public static string ToString(Enum IncapsulatedEnumType)
		{
			return "Global_" + IncapsulatedEnumType.GetType().Name + "_" + IncapsulatedEnumType;
		}
	}
}
