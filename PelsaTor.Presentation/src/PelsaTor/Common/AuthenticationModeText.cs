/*
 * Converts between AuthenticationMode flag values and the display strings held in the constants
 * below, in both directions. GetTextFromEnum expands a flag combination into one string per set
 * flag, GetAllModes supplies the full choice list for a platform, and GetEnumFromText turns one
 * chosen string back into a single flag. The shared-key WEP variant exists only as text: both WEP
 * strings map back to the same WEP_Static_Key flag, so callers choose the variant through
 * WEPSharedFilter when going from flags to text.
 */
using System.Collections.Generic;

namespace PelsaTor.Common {
    public static class AuthenticationModeText {
        public const string CCKM = "CCKM";
        public const string Open = "Open";
        public const string WEP_802_1X = "802.1x";
        public const string WEP_Static_Key = "WEP";
        public const string WEP_Static_Key_Shared = "WEP (Shared)";
        public const string CKIP = "CKIP";
        public const string WPA = "WPA-Enterprise";
        public const string WPA2 = "WPA2-Enterprise";
        public const string WPA2PSK = "WPA2-Personal";
        public const string WPAPSK = "WPA-Personal";

        /// <summary>
        /// Chooses which WEP strings GetTextFromEnum emits when the WEP_Static_Key flag is set:
        /// plain "WEP" only, both plain and shared, or shared only.
        /// </summary>
        public enum WEPSharedFilter {
            NoShared,
            AddShared,
            OnlyShared
        }

        /// <summary>
        /// Each flag is tested separately, so a combined mode yields several strings in the fixed
        /// order Open, WEP, 802.1x, WPA-Personal, WPA-Enterprise, WPA2-Personal, WPA2-Enterprise,
        /// CCKM, CKIP; a mode with none of these flags yields an empty array.
        /// </summary>
        public static string[] GetTextFromEnum(AuthenticationMode p_mode, WEPSharedFilter p_wepSharedFilter) {
            List<string> list = new List<string>();
            if ((p_mode & AuthenticationMode.Open) != 0)
                list.Add(AuthenticationModeText.Open);
            if ((p_mode & AuthenticationMode.WEP_Static_Key) != 0)
                switch (p_wepSharedFilter) {
                    case WEPSharedFilter.NoShared:
                        list.Add(AuthenticationModeText.WEP_Static_Key);
                        break;
                    case WEPSharedFilter.AddShared:
                        list.Add(AuthenticationModeText.WEP_Static_Key);
                        list.Add(AuthenticationModeText.WEP_Static_Key_Shared);
                        break;
                    case WEPSharedFilter.OnlyShared:
                        list.Add(AuthenticationModeText.WEP_Static_Key_Shared);
                        break;
                }
            if ((p_mode & AuthenticationMode.WEP_802_1X) != 0)
                list.Add(AuthenticationModeText.WEP_802_1X);
            if ((p_mode & AuthenticationMode.WPA_Personal) != 0)
                list.Add(AuthenticationModeText.WPAPSK);
            if ((p_mode & AuthenticationMode.WPA_Enterprise) != 0)
                list.Add(AuthenticationModeText.WPA);
            if ((p_mode & AuthenticationMode.WPA2_Personal) != 0)
                list.Add(AuthenticationModeText.WPA2PSK);
            if ((p_mode & AuthenticationMode.WPA2_Enterprise) != 0)
                list.Add(AuthenticationModeText.WPA2);
            if ((p_mode & AuthenticationMode.CCKM) != 0)
                list.Add(AuthenticationModeText.CCKM);
            if ((p_mode & AuthenticationMode.CKIP) != 0)
                list.Add(AuthenticationModeText.CKIP);
            return list.ToArray();
        }

        /// <summary>
        /// Returns a fixed list in display order, which is not the order GetTextFromEnum uses, so
        /// indexes of the two results do not line up.
        /// </summary>
        public static string[] GetAllModes(bool p_isVista) {
            string[] result;

            // The Vista list has 9 entries and leaves out CKIP; the other list has 10, with CKIP
            // at index 2 between "WEP" and "WEP (Shared)", so every later index shifts by one
            // between the two branches.
            if(p_isVista) {
                result = new string[9];
                result[0] = AuthenticationModeText.Open;
                result[1] = AuthenticationModeText.WEP_Static_Key;
                result[2] = AuthenticationModeText.WEP_Static_Key_Shared;
                result[3] = AuthenticationModeText.WEP_802_1X;
                result[4] = AuthenticationModeText.WPAPSK;
                result[5] = AuthenticationModeText.WPA;
                result[6] = AuthenticationModeText.WPA2PSK;
                result[7] = AuthenticationModeText.WPA2;
                result[8] = AuthenticationModeText.CCKM;
            } else {
                result = new string[10];
                result[0] = AuthenticationModeText.Open;
                result[1] = AuthenticationModeText.WEP_Static_Key;
                result[2] = AuthenticationModeText.CKIP;
                result[3] = AuthenticationModeText.WEP_Static_Key_Shared;
                result[4] = AuthenticationModeText.WEP_802_1X;
                result[5] = AuthenticationModeText.WPAPSK;
                result[6] = AuthenticationModeText.WPA;
                result[7] = AuthenticationModeText.WPA2PSK;
                result[8] = AuthenticationModeText.WPA2;
                result[9] = AuthenticationModeText.CCKM;
            }

            return result;
        }

        /// <summary>
        /// Matches only the exact, case-sensitive strings above and returns one flag; any other
        /// text, including null, falls to the default and returns Open.
        /// </summary>
        public static AuthenticationMode GetEnumFromText(string p_string) {
            switch (p_string) {
                case AuthenticationModeText.Open:
                    return AuthenticationMode.Open;
                case AuthenticationModeText.WEP_Static_Key:
                    return AuthenticationMode.WEP_Static_Key;
                // The shared variant collapses to the same flag as plain WEP, so going from text
                // to enum and back recovers the shared choice only through the filter argument.
                case AuthenticationModeText.WEP_Static_Key_Shared:
                    return AuthenticationMode.WEP_Static_Key;
                case AuthenticationModeText.WEP_802_1X:
                    return AuthenticationMode.WEP_802_1X;
                case AuthenticationModeText.WPA:
                    return AuthenticationMode.WPA_Enterprise;
                case AuthenticationModeText.WPA2:
                    return AuthenticationMode.WPA2_Enterprise;
                case AuthenticationModeText.WPAPSK:
                    return AuthenticationMode.WPA_Personal;
                case AuthenticationModeText.WPA2PSK:
                    return AuthenticationMode.WPA2_Personal;
                case AuthenticationModeText.CKIP:
                    return AuthenticationMode.CKIP;
                case AuthenticationModeText.CCKM:
                    return AuthenticationMode.CCKM;
                default:
                    return AuthenticationMode.Open;
            }
        }
    }
}
