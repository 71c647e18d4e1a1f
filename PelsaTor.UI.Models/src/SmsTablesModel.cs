namespace PelsaTor.UI.Models
{
    /// <summary>
    /// A enum-type that is used to find SMS's detail table type(GSM7bit or SingleShift or LockingShift or Unicode)
    /// </summary>
    public enum SMSTableTypes
    {
        GSM7bitTable,
        SingleShiftTable,
        LockingShiftTable,
        UnicodeTable
    }

    /// <summary>
    /// A enum-type that is used to differentiate a general SMS 's all tables
    /// </summary>
    public enum SMSTablesGeneral
    {
        GSM7bitDefaultAlphabetTable,
        GSM7bitDefaultAlphabetExtensionTable,
        SSTurkishTable,
        SSSpanishTable,
        SSPortugueseTable,
        LSTurkishTable,
        LSPortugueseTable,
        UnicodeTable,
        GSMNoMap
    }
}
