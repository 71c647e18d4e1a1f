/*
 * SQL templates for the Message, Segment, Configuration and DatabaseVersion tables, filled with
 * string.Format. Placeholders inside IN take a comma-separated id string, and text values in the
 * insert sit inside single quotes, so callers escape them first.
 */
using PelsaTor.BusinessObjects;

namespace PelsaTor.DataAccessLayer
{
    public class SmsSqlStatement
    {
        public const string ReadSmsMessage = "Select * from Message where MessageId = {0}";
        public const string ReadSmsMessages = "Select * from Message where MessageId in({0})";
        public const string ReadAllSmsMessages = "Select * from Message";
        public const string ReadSmsMessagesByStatus = "Select * from Message where MessageStatusId = {0}";
        public const string DeleteSmsMessage = "Delete from Message where MessageId = {0}";
        public const string DeleteMessageSegments = "Delete from Segment where MessageId in ({0})";
        public const string DeleteSmsMessages = "Delete from Message where MessageId in ({0})";
        public const string DeleteMessagesSegments = "Delete from Message where MessageId in ({0})";
        public const string SetSmsMessageStatus = "Update Message Set MessageStatusId = {0} where MessageId in({1})";
        public const string GetSmsMessagesCount = "Select count (*) from Message";
        public const string GetVersion = "Select * from DatabaseVersion";
        public const string InsertMessage = "Insert INTO Message (MessageTypeId, MessageStatusId, PriorityId, FolderId, BodyText, Destination, Source, LocalTimestamp, NetworkTimestamp) VALUES ({0}, {1}, {2}, {3}, '{4}', '{5}', '{6}',  '2010-05-18 13:00:01.000', '2010-05-18 13:00:01.000')";

        /// <summary>
        /// Reads the setting that makes message deletes remove segments too; the controller parses
        /// ConfigValue from the first row and treats 1 as on.
        /// </summary>
        public const string DeleteSegments_UI = "Select ConfigValue from Configuration where ConfigKey = 'DeleteSegments_UI'";
        public static string UIDeleteSegmentsRow = "ConfigValue";
    }
}
