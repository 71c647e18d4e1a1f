/*
 * Builds resource keys from enum values and defines the error ids that ErrorManager and SR look up
 * by those keys.
 */
namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Class Global contains the various enumerations specific to the application
    /// </summary>
    public static class Global
    {
        public static string ToString(System.Enum IncapsulatedEnumType)
        {
            // Concatenates Global_, the enum's type name and the value's name, so
            // Errors.AsyncOperationFailure becomes Global_Errors_AsyncOperationFailure, one of
            // SR's built-in fallback keys; a value with no named member contributes its number
            // instead.
            return "Global_" + IncapsulatedEnumType.GetType().Name + "_" + IncapsulatedEnumType;
        }

        /// <summary>
        /// Error Types
        /// </summary>
        public enum Errors
        {
            /// <summary>
            /// Member names become resource keys through Global.ToString, so renaming a member
            /// changes the key looked up in resourcesData.xml and ErrorManager.xml.
            /// </summary>
            GetSMSList = 0,
            /// <summary>
            /// The unknown error
            /// </summary>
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
        } //end of enum Errors
    } //end of Class Global
}
