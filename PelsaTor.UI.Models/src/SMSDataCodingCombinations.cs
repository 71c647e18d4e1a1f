/*
 * Holds a fixed order of nine SMS coding choices, running from the GSM 7-bit default alphabet
 * through Turkish, Spanish and Portuguese shift-table pairs to Unicode. The static constructor
 * fills the order list, and FirstDcc, LastDcc and GetNextDcc read it to step from one choice to
 * the next. GetTablesByDCC turns a choice into the base and extension character tables it uses.
 */
using System;
using System.Collections.ObjectModel;

namespace PelsaTor.UI.Models
{
    public static class SMSDataCodingCombinations
    {
        /// <summary>
        /// Declaration order here differs from the stepping order: Unicode is declared first but is
        /// placed last in SMSDataCodingCombinationsOrder, so the enum's numeric values say nothing
        /// about sequence.
        /// </summary>
        public enum SMSDataCodingCombinationsEnum
        {
            Unicode,
            SmsDefaultDcc,
            SmsLockingShiftTurkishDefaultExtensionDcc,
            SmsLockingShiftSingleShiftTurkishDcc,
            SmsDefaultSingleShiftTurkishDcc,
            SmsDefaultSingleShiftSpanishDcc,
            SmsLockingShiftPortugueseDefaultExtensionDcc,
            SmsLockingShiftSingleShiftPortugueseDcc,
            SmsDefaultSingleShiftPortugueseDcc
        }

        /// <summary>
        /// The readonly modifier fixes only the reference; the contents can still be changed by any
        /// caller, and FirstDcc, LastDcc and GetNextDcc all read this list directly.
        /// </summary>
        public static readonly Collection<SMSDataCodingCombinationsEnum> SMSDataCodingCombinationsOrder =
            new Collection<SMSDataCodingCombinationsEnum>();

        /// <summary>
        /// With the order set up by the static constructor, this returns SmsDefaultDcc.
        /// </summary>
        public static SMSDataCodingCombinationsEnum FirstDcc
        {
            get { return SMSDataCodingCombinationsOrder[0]; }
        }

        /// <summary>
        /// With the order set up by the static constructor, this returns Unicode.
        /// </summary>
        public static SMSDataCodingCombinationsEnum LastDcc
        {
            get
            {
                return SMSDataCodingCombinationsOrder[SMSDataCodingCombinationsOrder.Count - 1];
            }
        }

        /// <summary>
        /// Runs before any member is used, so the order list is full before FirstDcc, LastDcc or
        /// GetNextDcc index into it.
        /// </summary>
        static SMSDataCodingCombinations()
        {
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsDefaultDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsLockingShiftTurkishDefaultExtensionDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsLockingShiftSingleShiftTurkishDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftTurkishDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftSpanishDcc);
            SMSDataCodingCombinationsOrder.Add(
                SMSDataCodingCombinationsEnum.SmsLockingShiftPortugueseDefaultExtensionDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsLockingShiftSingleShiftPortugueseDcc);
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftPortugueseDcc);
            // Unicode is added last so that GetNextDcc reaches it only after every 7-bit
            // combination has been passed.
            SMSDataCodingCombinationsOrder.Add(SMSDataCodingCombinationsEnum.Unicode);
        }

        /// <summary>
        /// Returns the combination after the given one in the order list, and stops at the last
        /// entry. For example, SmsDefaultDcc at index 0 gives
        /// SmsLockingShiftTurkishDefaultExtensionDcc, and Unicode gives Unicode again.
        /// </summary>
        public static SMSDataCodingCombinationsEnum GetNextDcc(SMSDataCodingCombinationsEnum dcc)
        {
            // IndexOf gives -1 for a value that is not in the list, such as an undefined cast.
            // Then index + 1 is 0 and the first entry is returned.
            var index = SMSDataCodingCombinationsOrder.IndexOf(dcc);
            if (SMSDataCodingCombinationsOrder.Count > index + 1)
            {
                return SMSDataCodingCombinationsOrder[index + 1];
            }
            // Reached only for the last entry. With nine entries, Unicode is at index 8 and 9 > 9
            // is false, so Unicode maps to itself.
            return SMSDataCodingCombinationsOrder[SMSDataCodingCombinationsOrder.Count - 1];
        }

        /// <summary>
        /// Sets both out parameters on every branch that does not throw. The first is the base
        /// table and the second is the extension table used with it.
        /// </summary>
        public static void GetTablesByDCC(SMSDataCodingCombinationsEnum dcc, out SMSTablesGeneral baseTable,
            out SMSTablesGeneral extensialTable)
        {
            switch (dcc)
            {
                    #region " UnicodeTable "

                case SMSDataCodingCombinationsEnum.Unicode:
                    // Both outputs refer to the same GSMNoMap table, so for Unicode the two tables
                    // are not separate.
                    baseTable = extensialTable = SMSTablesGeneral.GSMNoMap;
                    break;

                    #endregion

                    #region " SMS.DEFAULT_DCC "

                case SMSDataCodingCombinationsEnum.SmsDefaultDcc:
                    baseTable = SMSTablesGeneral.GSM7bitDefaultAlphabetTable;
                    extensialTable = SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable;
                    break;

                    #endregion

                    #region " SMS.LOCKING_SHIFT_TURKISH_DEFAULT_EXTENSION_DCC "

                // Locking-shift choices change the base table. Here the default extension table is
                // kept.
                case SMSDataCodingCombinationsEnum.SmsLockingShiftTurkishDefaultExtensionDcc:
                    baseTable = SMSTablesGeneral.LSTurkishTable;
                    extensialTable = SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable;
                    break;

                    #endregion

                    #region " SMS.LOCKING_SHIFT_SINGLE_SHIFT_TURKISH_DCC "

                case SMSDataCodingCombinationsEnum.SmsLockingShiftSingleShiftTurkishDcc:
                    baseTable = SMSTablesGeneral.LSTurkishTable;
                    extensialTable = SMSTablesGeneral.SSTurkishTable;
                    break;

                    #endregion

                    #region " SMS.DEFAULT_SINGLE_SHIFT_TURKISH_DCC "

                case SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftTurkishDcc:
                    baseTable = SMSTablesGeneral.GSM7bitDefaultAlphabetTable;
                    extensialTable = SMSTablesGeneral.SSTurkishTable;
                    break;

                    #endregion

                    #region " SMS.DEFAULT_SINGLE_SHIFT_SPANISH_DCC "

                case SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftSpanishDcc:
                    baseTable = SMSTablesGeneral.GSM7bitDefaultAlphabetTable;
                    extensialTable = SMSTablesGeneral.SSSpanishTable;
                    break;

                    #endregion

                    #region " SMS.LOCKING_SHIFT_PORTUGUESE_DEFAULT_EXTENSION_DCC "

                case SMSDataCodingCombinationsEnum.SmsLockingShiftPortugueseDefaultExtensionDcc:
                    baseTable = SMSTablesGeneral.LSPortugueseTable;
                    extensialTable = SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable;
                    break;

                    #endregion

                    #region " SMS.LOCKING_SHIFT_SINGLE_SHIFT_PORTUGUESE_DCC "

                case SMSDataCodingCombinationsEnum.SmsLockingShiftSingleShiftPortugueseDcc:
                    baseTable = SMSTablesGeneral.LSPortugueseTable;
                    extensialTable = SMSTablesGeneral.SSPortugueseTable;
                    break;

                    #endregion

                    #region " SMS.DEFAULT_SINGLE_SHIFT_PORTUGUESE_DCC "

                case SMSDataCodingCombinationsEnum.SmsDefaultSingleShiftPortugueseDcc:
                    baseTable = SMSTablesGeneral.GSM7bitDefaultAlphabetTable;
                    extensialTable = SMSTablesGeneral.SSPortugueseTable;
                    break;

                // Reached only for values outside the nine named members, such as an undefined
                // cast; no tables are set in that case.
                default:
                    throw new ArgumentOutOfRangeException("dcc");

                    #endregion
            }
        }
    }
}
