// Stand-in for the connection-manager service: the SMS database that the service keeps and whose path it
// hands to the client on GetSmsMessages (the client reads it through PelsaTor.DataAccessLayer).
using System.Data.SQLite;
using System.IO;

namespace PelsaTor.ServiceStandIn
{
    public static class SmsStore
    {
        private const string Schema =
            "CREATE TABLE IF NOT EXISTS Message (MessageId INTEGER PRIMARY KEY AUTOINCREMENT, MessageTypeId INTEGER, MessageStatusId INTEGER, " +
            "PriorityId INTEGER, FolderId INTEGER, BodyText TEXT, Destination TEXT, Source TEXT, LocalTimestamp DATETIME, NetworkTimestamp DATETIME);" +
            "CREATE TABLE IF NOT EXISTS Segment (MessageId INTEGER);" +
            "CREATE TABLE IF NOT EXISTS DatabaseVersion (MajVer INTEGER, MinVer INTEGER);" +
            "CREATE TABLE IF NOT EXISTS Configuration (ConfigKey TEXT, ConfigValue TEXT);";

        /// <summary>Creates the database with its tables (version 1.0) unless it exists.</summary>
        public static string Create(string path)
        {
            bool exists = File.Exists(path);
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(Schema, connection))
                    command.ExecuteNonQuery();
                if (!exists)
                    using (SQLiteCommand command = new SQLiteCommand("INSERT INTO DatabaseVersion (MajVer, MinVer) VALUES (@maj, @min)", connection))
                    {
                        command.Parameters.AddWithValue("@maj", 1);
                        command.Parameters.AddWithValue("@min", 0);
                        command.ExecuteNonQuery();
                    }
            }
            return path;
        }
            /// <summary>Stores a message (type, status and folder as the client's SmsDbMessage numbers them); returns its id.</summary>
        public static int Add(string path, int type, int status, int folder, string text, string destination, string source)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand("INSERT INTO Message (MessageTypeId, MessageStatusId, PriorityId, FolderId, BodyText, " +
                    "Destination, Source, LocalTimestamp, NetworkTimestamp) VALUES (@type, @status, 0, @folder, @text, @to, @from, @now, @now); " +
                    "SELECT last_insert_rowid();", connection))
                {
                    command.Parameters.AddWithValue("@type", type);
                    command.Parameters.AddWithValue("@status", status);
                    command.Parameters.AddWithValue("@folder", folder);
                    command.Parameters.AddWithValue("@text", text ?? string.Empty);
                    command.Parameters.AddWithValue("@to", destination);
                    command.Parameters.AddWithValue("@from", source);
                    command.Parameters.AddWithValue("@now", System.DateTime.Now);
                    return System.Convert.ToInt32(command.ExecuteScalar());
                }
            }
        }

        /// <summary>Sets a message's status; false when there is no such message.</summary>
        public static bool SetStatus(string path, int id, int status)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand("UPDATE Message SET MessageStatusId = @status WHERE MessageId = @id", connection))
                {
                    command.Parameters.AddWithValue("@status", status);
                    command.Parameters.AddWithValue("@id", id);
                    return command.ExecuteNonQuery() > 0;
                }
            }
        }
    }
}
