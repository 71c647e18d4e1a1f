/*
 * Converts between InnerEAPMethod values and the names of the inner authentication used inside an
 * outer EAP method. GetTextFromEnum lists the name of each set flag, and GetEnumFromText returns
 * one value for a single name, defaulting to None.
 */
using System.Collections.Generic;

namespace PelsaTor.Common {
    public static class InnerEAPMethodText {
        public const string CHAP = "CHAP";
        public const string GTC = "GTC";
        public const string MSCHAPv1 = "MSCHAPv1";
        public const string MSCHAPv2 = "MSCHAPv2";
        public const string None = "None";
        public const string PAP = "PAP";
        public const string TLS = "TLS";

        public static string[] GetTextFromEnum(InnerEAPMethod p_method) {
            List<string> list = new List<string>();
            // None is matched by equality instead of a bit test, so "None" appears only when the
            // value is exactly None and never alongside other names.
            if(p_method == InnerEAPMethod.None) {
                list.Add(InnerEAPMethodText.None);
            } else {
                // Each remaining flag is tested on its own, producing names in the fixed order
                // CHAP, GTC, MSCHAPv1, MSCHAPv2, PAP, TLS.
                if((p_method & InnerEAPMethod.CHAP) != 0) {
                    list.Add(InnerEAPMethodText.CHAP);
                }
                if((p_method & InnerEAPMethod.GTC) != 0) {
                    list.Add(InnerEAPMethodText.GTC);
                }
                if((p_method & InnerEAPMethod.MSCHAPv1) != 0) {
                    list.Add(InnerEAPMethodText.MSCHAPv1);
                }
                if((p_method & InnerEAPMethod.MSCHAPv2) != 0) {
                    list.Add(InnerEAPMethodText.MSCHAPv2);
                }
                if((p_method & InnerEAPMethod.PAP) != 0) {
                    list.Add(InnerEAPMethodText.PAP);
                }
                if((p_method & InnerEAPMethod.TLS) != 0) {
                    list.Add(InnerEAPMethodText.TLS);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only the exact, case-sensitive names are recognized; anything else, including null,
        /// returns None rather than throwing, unlike OuterEAPMethodText.GetEnumFromText.
        /// </summary>
        public static InnerEAPMethod GetEnumFromText(string p_string) {
            switch(p_string) {
                case InnerEAPMethodText.None:
                    return InnerEAPMethod.None;
                case InnerEAPMethodText.CHAP:
                    return InnerEAPMethod.CHAP;
                case InnerEAPMethodText.GTC:
                    return InnerEAPMethod.GTC;
                case InnerEAPMethodText.MSCHAPv1:
                    return InnerEAPMethod.MSCHAPv1;
                case InnerEAPMethodText.MSCHAPv2:
                    return InnerEAPMethod.MSCHAPv2;
                case InnerEAPMethodText.PAP:
                    return InnerEAPMethod.PAP;
                case InnerEAPMethodText.TLS:
                    return InnerEAPMethod.TLS;
            }
            return InnerEAPMethod.None;
        }
    }
}
