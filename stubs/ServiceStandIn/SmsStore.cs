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
    }
}
