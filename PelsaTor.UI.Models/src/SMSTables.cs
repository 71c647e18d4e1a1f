namespace PelsaTor.UI.Models
{
    /// <summary>
    /// The GSM 7-bit character tables (3GPP TS 23.038): the default alphabet and its extension
    /// table, and the Turkish, Spanish and Portuguese national single shift and locking shift
    /// tables. A table's characters stand at their septet values; an extension or single shift
    /// table holds only the characters reached through the escape septet.
    /// </summary>
    public static class SMSTables
    {
        /// <summary>
        /// The default alphabet and the locking shift tables hold this escape at index 27 (16 +
        /// 11).
        /// </summary>
        private const char ESC = '\u001B';

        /// <summary>
        /// Each quoted piece holds 16 septets, so the array has 128 entries and a character's index
        /// is its septet value. Changing any piece's length shifts every later index.
        /// </summary>
        private static readonly char[] _gsm7bitDefaultAlphabet = (
            "@£$¥èéùìòÇ\nØø\rÅå" + "Δ_ΦΓΛΩΠΨΣΘΞ" + ESC + "ÆæßÉ" +
            " !\"#¤%&'()*+,-./" + "0123456789:;<=>?" +
            "¡ABCDEFGHIJKLMNO" + "PQRSTUVWXYZÄÖÑÜ§" +
            "¿abcdefghijklmno" + "pqrstuvwxyzäöñüà").ToCharArray();

        private static readonly char[] _gsm7bitDefaultAlphabetExtension = "\f^{}\\[~]|€".ToCharArray();

        /// <summary>
        /// This has the same 128-entry layout as the default alphabet; only some positions differ.
        /// </summary>
        private static readonly char[] _lockingShiftTurkish = (
            "@£$¥€éùıòÇ\nĞğ\rÅå" + "Δ_ΦΓΛΩΠΨΣΘΞ" + ESC + "ŞşßÉ" +
            " !\"#¤%&'()*+,-./" + "0123456789:;<=>?" +
            "İABCDEFGHIJKLMNO" + "PQRSTUVWXYZÄÖÑÜ§" +
            "çabcdefghijklmno" + "pqrstuvwxyzäöñüà").ToCharArray();

        private static readonly char[] _lockingShiftPortuguese = (
            "@£$¥êéúíóç\nÔô\rÁá" + "Δ_ªÇÀ∞^\\€Ó|" + ESC + "ÂâÊÉ" +
            " !\"#º%&'()*+,-./" + "0123456789:;<=>?" +
            "ÍABCDEFGHIJKLMNO" + "PQRSTUVWXYZÃÕÚÜ§" +
            "~abcdefghijklmno" + "pqrstuvwxyzãõ`üà").ToCharArray();

        private static readonly char[] _singleShiftTurkish = "\f^{}\\[~]|ĞİŞç€ğış".ToCharArray();

        private static readonly char[] _singleShiftSpanish = "ç\f^{}\\[~]|ÁÍÓÚá€íóú".ToCharArray();

        private static readonly char[] _singleShiftPortuguese = "êç\fÔôÁáΦΓ^ΩΠΨΣΘÊ{}\\[~]|ÀÍÓÚÃÕÂ€íóúãõâ".ToCharArray();

        /// <summary>
        /// This empty array makes every lookup against it find nothing.
        /// </summary>
        private static readonly char[] _noMap = new char[0];

        /// <summary>
        /// The characters of a table; the Unicode table and GSMNoMap map no character.
        /// </summary>
        public static char[] GetTable(SMSTablesGeneral table)
        {
            // The static arrays themselves are returned, so a caller that writes into one changes
            // it for every later caller.
            switch (table)
            {
                case SMSTablesGeneral.GSM7bitDefaultAlphabetTable:
                    return _gsm7bitDefaultAlphabet;
                case SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable:
                    return _gsm7bitDefaultAlphabetExtension;
                case SMSTablesGeneral.SSTurkishTable:
                    return _singleShiftTurkish;
                case SMSTablesGeneral.SSSpanishTable:
                    return _singleShiftSpanish;
                case SMSTablesGeneral.SSPortugueseTable:
                    return _singleShiftPortuguese;
                case SMSTablesGeneral.LSTurkishTable:
                    return _lockingShiftTurkish;
                case SMSTablesGeneral.LSPortugueseTable:
                    return _lockingShiftPortuguese;
                default:
                    return _noMap;
            }
        }

        public static SMSTableTypes GetSMSTableType(SMSTablesGeneral table)
        {
            switch (table)
            {
                case SMSTablesGeneral.GSM7bitDefaultAlphabetTable:
                case SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable:
                    return SMSTableTypes.GSM7bitTable;
                case SMSTablesGeneral.SSTurkishTable:
                case SMSTablesGeneral.SSSpanishTable:
                case SMSTablesGeneral.SSPortugueseTable:
                    return SMSTableTypes.SingleShiftTable;
                case SMSTablesGeneral.LSTurkishTable:
                case SMSTablesGeneral.LSPortugueseTable:
                    return SMSTableTypes.LockingShiftTable;
                // GSMNoMap, the Unicode table and any unlisted value all report UnicodeTable.
                default:
                    return SMSTableTypes.UnicodeTable;
            }
        }
    }
}
