/*
 * Converts TechnologyType values to localized display text and back again. Both directions look up
 * the same SR_VM resource keys, one key per type, so text produced by MapTechnologyEnumToText maps
 * back to the same value through MapTechnologyTextToEnum. The forward map switches on the enum.
 * The reverse map compares the given text against each localized string in turn. Both throw an
 * ApplicationException for input they cannot map, rather than returning a default.
 */
using System;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
	/// TechnologyTypeMapper contains mapping from TechnologyType to string.
	/// </summary>
	internal static class TechnologyTypeMapper
	{
        /// <summary>
        /// MapTechnologyEnumToText
        /// </summary>
        /// <param name="typeEnum"></param>
        /// <returns></returns>
        public static string MapTechnologyEnumToText(PelsaTor.Common.TechnologyType typeEnum)
        {
            // Each new TechnologyType member needs a case here, or the default throws.
            switch (typeEnum)
            {
                // Each resource key here must match the key tested in MapTechnologyTextToEnum. For
                // example, WLAN yields the "TechnologyTypeText_WLAN" text, and passing that text
                // back returns WLAN. Changing a key on only one side breaks that round trip.
                case PelsaTor.Common.TechnologyType.All:
                    return SR_VM.GetString("TechnologyTypeText_All");
                case PelsaTor.Common.TechnologyType.Bluetooth:
                    return SR_VM.GetString("TechnologyTypeText_Bluetooth");
                case PelsaTor.Common.TechnologyType.GPS:
                    return SR_VM.GetString("TechnologyTypeText_GPS");
                case PelsaTor.Common.TechnologyType.LAN:
                    return SR_VM.GetString("TechnologyTypeText_LAN");
                case PelsaTor.Common.TechnologyType.WAN:
                    return SR_VM.GetString("TechnologyTypeText_WAN");
                case PelsaTor.Common.TechnologyType.WLAN:
                    return SR_VM.GetString("TechnologyTypeText_WLAN");
                case PelsaTor.Common.TechnologyType.WWAN:
                    return SR_VM.GetString("TechnologyTypeText_WWAN");
                case PelsaTor.Common.TechnologyType.UWB:
                    return SR_VM.GetString("TechnologyTypeText_UWB");
                case PelsaTor.Common.TechnologyType.SmartCard:
                    return SR_VM.GetString("TechnologyTypeText_SmartCard");
                // The enum member is lowercase unknown, but its resource key is spelled
                // "TechnologyTypeText_Unknown". Both methods must keep that same spelling.
                case PelsaTor.Common.TechnologyType.unknown:
                    return SR_VM.GetString("TechnologyTypeText_Unknown");
                default:
                    // Values outside the listed cases throw rather than return a fallback text.
                    throw new ApplicationException("TechnologyType " + typeEnum + " is not implemented");
            }
        }

        /// <summary>
        /// Compares against the localized strings for the current language, so text saved in
        /// another language will not map back.
        /// </summary>
        public static PelsaTor.Common.TechnologyType MapTechnologyTextToEnum(string typeText)
        {
            // The checks run top to bottom, and the first equal string wins. If two keys held
            // identical text in some language, the earlier type would always be returned. The ==
            // comparison is ordinal and case-sensitive, so text differing only in case does not
            // match.
            if (typeText == SR_VM.GetString("TechnologyTypeText_All"))
            {
                return PelsaTor.Common.TechnologyType.All;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_Bluetooth"))
            {
                return PelsaTor.Common.TechnologyType.Bluetooth;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_GPS"))
            {
                return PelsaTor.Common.TechnologyType.GPS;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_LAN"))
            {
                return PelsaTor.Common.TechnologyType.LAN;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_WAN"))
            {
                return PelsaTor.Common.TechnologyType.WAN;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_WLAN"))
            {
                return PelsaTor.Common.TechnologyType.WLAN;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_WWAN"))
            {
                return PelsaTor.Common.TechnologyType.WWAN;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_UWB"))
            {
                return PelsaTor.Common.TechnologyType.UWB;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_SmartCard"))
            {
                return PelsaTor.Common.TechnologyType.SmartCard;
            }
            else if (typeText == SR_VM.GetString("TechnologyTypeText_Unknown"))
            {
                return PelsaTor.Common.TechnologyType.unknown;
            }
            else
            {
                // Unmatched text throws instead of falling back to unknown. Callers should pass
                // only text produced by MapTechnologyEnumToText, or catch the exception.
                throw new ApplicationException("TechnologyType " + typeText + " is not implemented");
            }
        }
    }
}
