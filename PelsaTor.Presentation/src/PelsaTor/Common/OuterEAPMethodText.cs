/*
 * Converts between OuterEAPMethod flags and outer EAP method names such as "PEAP" or "EAP-TTLS".
 * Unlike the other text helpers, the reverse lookup has no fallback value and rejects unknown
 * names.
 */
using System;
using System.Collections.Generic;

namespace PelsaTor.Common {
    public static class OuterEAPMethodText {
        public const string EAP_FAST = "EAP-FAST";
        public const string EAP_TLS = "EAP-TLS";
        public const string EAP_TTLS = "EAP-TTLS";
        public const string LEAP = "LEAP";
        public const string PEAP = "PEAP";

        /// <summary>
        /// Emits one name per set flag in the order EAP-TLS, PEAP, EAP-FAST, EAP-TTLS, LEAP; a
        /// value with none of these flags gives an empty array.
        /// </summary>
        public static string[] GetTextFromEnum(OuterEAPMethod p_method) {
            List<string> list = new List<string>();
            if((p_method & OuterEAPMethod.EAP_TLS) != 0) {
                list.Add(OuterEAPMethodText.EAP_TLS);
            }
            if((p_method & OuterEAPMethod.PEAP) != 0) {
                list.Add(OuterEAPMethodText.PEAP);
            }
            if((p_method & OuterEAPMethod.EAP_FAST) != 0) {
                list.Add(OuterEAPMethodText.EAP_FAST);
            }
            if((p_method & OuterEAPMethod.EAP_TTLS) != 0) {
                list.Add(OuterEAPMethodText.EAP_TTLS);
            }
            if((p_method & OuterEAPMethod.LEAP) != 0) {
                list.Add(OuterEAPMethodText.LEAP);
            }

            return list.ToArray();
        }

        public static OuterEAPMethod GetEnumFromText(string p_string) {
            switch (p_string) {
                case OuterEAPMethodText.EAP_FAST:
                    return OuterEAPMethod.EAP_FAST;
                case OuterEAPMethodText.EAP_TLS:
                    return OuterEAPMethod.EAP_TLS;
                case OuterEAPMethodText.EAP_TTLS:
                    return OuterEAPMethod.EAP_TTLS;
                case OuterEAPMethodText.LEAP:
                    return OuterEAPMethod.LEAP;
                case OuterEAPMethodText.PEAP:
                    return OuterEAPMethod.PEAP;
            }
            // Reached for any string without a case, including null, so callers passing free text
            // must be ready for this exception.
            throw new Exception("OuterEAPMethod name incorect!"); 
        }
    }
}
