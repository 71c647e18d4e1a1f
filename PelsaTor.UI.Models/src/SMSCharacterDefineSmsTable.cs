/*
 * Finds the SMS character table that holds a character, starting from a data coding combination.
 * If neither of that combination's two tables contains the character, it recurses to the next
 * combination until it reaches LastDcc, which yields the Unicode table. The out parameter reports
 * the combination where the search stopped. Both predicates run the same search and test the table
 * found.
 */
namespace PelsaTor.UI.Models
{
    static public class SMSCharacterDefineSmsTable
    {
        public static SMSTablesGeneral DefineSmsTable(char c, SMSDataCodingCombinations.SMSDataCodingCombinationsEnum dcc, out SMSDataCodingCombinations.SMSDataCodingCombinationsEnum newDcc)
        {
            newDcc = dcc;
            // At LastDcc the Unicode table is returned without checking the character, and newDcc
            // keeps the input value.
            if (dcc == SMSDataCodingCombinations.LastDcc)
            {
                return SMSTablesGeneral.UnicodeTable;
            }
            else
            {
                SMSTablesGeneral table, table1, table2;
                SMSDataCodingCombinations.GetTablesByDCC(dcc, out table1, out table2);

                // table1 is tried first, so a character present in both tables resolves to table1.
                if (CheckTable(c, table1))
                {
                    table = table1;
                }
                else if (CheckTable(c, table2))
                {
                    table = table2;
                }
                else
                {
                    // The deeper call overwrites newDcc with the combination where the character
                    // was finally placed.
                    table = DefineSmsTable(c, SMSDataCodingCombinations.GetNextDcc(dcc), out newDcc);
                }
                return table;
            }
        }

        public static bool IsGSMDefaultExtensionChar(char c, SMSDataCodingCombinations.SMSDataCodingCombinationsEnum dcc)
        {
            SMSDataCodingCombinations.SMSDataCodingCombinationsEnum newDcc;
            SMSTablesGeneral one = DefineSmsTable(c, dcc, out newDcc);
            if (one == SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable)
                return true;
            return false;

        }

        public static bool IsSingleShiftChar(char c, SMSDataCodingCombinations.SMSDataCodingCombinationsEnum dcc)
        {
            SMSDataCodingCombinations.SMSDataCodingCombinationsEnum newDcc;
            SMSTablesGeneral one = DefineSmsTable(c, dcc, out newDcc);
            if (SMSTables.GetSMSTableType(one) == SMSTableTypes.SingleShiftTable)
                return true;
            return false;

        }

        static private bool CheckTable(char c, SMSTablesGeneral table)
        {
            char[] array = SMSTables.GetTable(table);
            // This is a linear scan that returns at the first match.
            foreach(char one in array)
            {
                if (one == c)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
