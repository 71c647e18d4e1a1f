/*
 * Converts between EncryptionMethod flags and display strings, with the WEP and WEP2 bits shown
 * together as one "WEP" entry. GetTextFromEnum expands a flag value, GetAllMethods lists the
 * choices, and GetEnumFromText maps one string back.
 */
using System.Collections.Generic;

namespace PelsaTor.Common {
    public static class EncryptionMethodText {
        public const string AES = "AES";
        public const string CKIP = "CKIP";
        public const string None = "None";
        public const string TKIP = "TKIP";
        public const string WEP = "WEP";

        public static string[] GetTextFromEnum(EncryptionMethod p_method) {
            List<string> list = new List<string>();
            if((p_method & EncryptionMethod.None) != 0) {
                list.Add(EncryptionMethodText.None);
            }
            // Either WEP bit, or both, adds only a single "WEP" string, so the two bits cannot be
            // told apart in the text.
            if(((int)(p_method & (EncryptionMethod.WEP | EncryptionMethod.WEP2))) > 0) {
                list.Add(EncryptionMethodText.WEP);
            }
            if((p_method & EncryptionMethod.CKIP) != 0) {
                list.Add(EncryptionMethodText.CKIP);
            }
            if((p_method & EncryptionMethod.TKIP) != 0) {
                list.Add(EncryptionMethodText.TKIP);
            }
            if((p_method & EncryptionMethod.AES) != 0) {
                list.Add(EncryptionMethodText.AES);
            }

            return list.ToArray();
        }

        /// <summary>
        /// The order here (None, WEP, TKIP, CKIP, AES) differs from the order GetTextFromEnum
        /// emits, where CKIP comes before TKIP.
        /// </summary>
        public static string[] GetAllMethods() {
            return new string[] { EncryptionMethodText.None, EncryptionMethodText.WEP, EncryptionMethodText.TKIP, EncryptionMethodText.CKIP, EncryptionMethodText.AES };
        }

        public static EncryptionMethod GetEnumFromText(string p_string) {
            switch(p_string) {
                case EncryptionMethodText.None:
                    return EncryptionMethod.None;
                case EncryptionMethodText.AES:
                    return EncryptionMethod.AES;
                case EncryptionMethodText.CKIP:
                    return EncryptionMethod.CKIP;
                case EncryptionMethodText.TKIP:
                    return EncryptionMethod.TKIP;
                // Sets both WEP bits, so text to enum to text gives back "WEP", never a value
                // holding only one of the bits.
                case EncryptionMethodText.WEP:
                    return EncryptionMethod.WEP | EncryptionMethod.WEP2;
            }
            // Unmatched or null text yields None.
            return EncryptionMethod.None;
        }
    }
}
