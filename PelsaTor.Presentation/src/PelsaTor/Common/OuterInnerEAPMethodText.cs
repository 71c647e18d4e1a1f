/*
 * Lists and parses combined EAP method names that pair an outer method with an optional inner one.
 * Each combined name is the outer method text, optionally followed by a hyphen and the inner
 * method text; for example, "PEAP-MSCHAPv2" is PEAP with MSCHAPv2. GetEAPMethods supplies the
 * choice list, and GetOuterInnerEAP splits one chosen name into the two enum values through its
 * own literal string switch rather than through OuterEAPMethodText and InnerEAPMethodText.
 */
using System.Collections.Generic;

namespace PelsaTor.Common {
    public static class OuterInnerEAPMethodText {

        /// <summary>
        /// Returns 14 names; "None" is first, and "EAP-TTLS-TLS" is not included even though
        /// GetOuterInnerEAP accepts it.
        /// </summary>
        public static string[] GetEAPMethods() {
            List<string> list = new List<string>();
            list.Add("None");
            list.Add("EAP-TLS");
            list.Add("PEAP-GTC");
            list.Add("PEAP-MSCHAPv2");
            list.Add("PEAP-TLS");
            list.Add("EAP-FAST");
            list.Add("EAP-FAST-GTC");
            list.Add("EAP-FAST-MSCHAPv2");
            list.Add("EAP-FAST-TLS");
            list.Add("EAP-TTLS-PAP");
            list.Add("EAP-TTLS-CHAP");
            list.Add("EAP-TTLS-MSCHAPv1");
            list.Add("EAP-TTLS-MSCHAPv2");
            list.Add("LEAP");
            return list.ToArray();
        }

        /// <summary>
        /// Both out parameters are assigned on every path, so an unknown name never causes an
        /// exception here. Names with no inner part, such as "EAP-TLS", "EAP-FAST" and "LEAP", set
        /// the inner method to None.
        /// </summary>
        public static void GetOuterInnerEAP(string p_EAPMethodFullName, out OuterEAPMethod p_outer, out InnerEAPMethod p_inner) {
            switch(p_EAPMethodFullName){
                case "EAP-TLS":
                    p_outer = OuterEAPMethod.EAP_TLS;
                    p_inner = InnerEAPMethod.None;
                    break;
                case "PEAP-GTC":
                    p_outer = OuterEAPMethod.PEAP;
                    p_inner = InnerEAPMethod.GTC;
                    break;
                case "PEAP-MSCHAPv2":
                    p_outer = OuterEAPMethod.PEAP;
                    p_inner = InnerEAPMethod.MSCHAPv2;
                    break;
                case "PEAP-TLS":
                    p_outer = OuterEAPMethod.PEAP;
                    p_inner = InnerEAPMethod.TLS;
                    break;
                case "EAP-FAST":
                    p_outer = OuterEAPMethod.EAP_FAST;
                    p_inner = InnerEAPMethod.None;
                    break;
                case "EAP-FAST-GTC":
                    p_outer = OuterEAPMethod.EAP_FAST;
                    p_inner = InnerEAPMethod.GTC;
                    break;
                case "EAP-FAST-MSCHAPv2":
                    p_outer = OuterEAPMethod.EAP_FAST;
                    p_inner = InnerEAPMethod.MSCHAPv2;
                    break;
                case "EAP-FAST-TLS":
                    p_outer = OuterEAPMethod.EAP_FAST;
                    p_inner = InnerEAPMethod.TLS;
                    break;
                case "EAP-TTLS-PAP":
                    p_outer = OuterEAPMethod.EAP_TTLS;
                    p_inner = InnerEAPMethod.PAP;
                    break;
                case "EAP-TTLS-CHAP":
                    p_outer = OuterEAPMethod.EAP_TTLS;
                    p_inner = InnerEAPMethod.CHAP;
                    break;
                case "EAP-TTLS-MSCHAPv1":
                    p_outer = OuterEAPMethod.EAP_TTLS;
                    p_inner = InnerEAPMethod.MSCHAPv1;
                    break;
                case "EAP-TTLS-MSCHAPv2":
                    p_outer = OuterEAPMethod.EAP_TTLS;
                    p_inner = InnerEAPMethod.MSCHAPv2;
                    break;
                case "EAP-TTLS-TLS":
                    p_outer = OuterEAPMethod.EAP_TTLS;
                    p_inner = InnerEAPMethod.TLS;
                    break;
                case "LEAP":
                    p_outer = OuterEAPMethod.LEAP;
                    p_inner = InnerEAPMethod.None;
                    break;
                // Any name without a case, such as "None" from GetEAPMethods or null, yields
                // EAP_TLS with no inner method.
                default:
                    p_outer = OuterEAPMethod.EAP_TLS;
                    p_inner = InnerEAPMethod.None;
                    break;
            }
        }
    }
}
