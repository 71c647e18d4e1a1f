/*
 * Maps a connection type name to a new pooled connection object: "SQLiteConnection" and
 * "LINQConnection" are recognised, any other name gives null, and an exception thrown while
 * constructing the connection is also turned into null rather than passed on.
 */
using System;

namespace PelsaTor.DataAccessLayer
{
    internal class DatabaseConnectionFactory
    {
        internal static BaseDatabaseConnection CreateDatabaseConnection(string connectionType,
                                                                        DatabaseConnectionManager manager)
        {
            BaseDatabaseConnection connection = null;
            try
            {
                switch (connectionType)
                {
                    case "LINQConnection":
                        connection = new LinqConnection(manager);
                        break;
                    case "SQLiteConnection":
                        connection = new SM_SQLiteConnection(manager);
                        break;

                }
            }
            catch (Exception)
            {
                connection = null;
            }
            return connection;
        }
    }
}
