/*
 * SQLite variant of the pooled connection: it creates and opens a SQLiteConnection from the
 * path-filled connection string and sets IsOpen only if opening succeeds, swallowing any exception
 * so a failed open leaves IsOpen false.
 */
using System;
using System.Data.SQLite;

namespace PelsaTor.DataAccessLayer
{
    internal class SM_SQLiteConnection : BaseDatabaseConnection
    {
        internal SM_SQLiteConnection()
            :base()
        {
            throw new Exception();
        }

        internal SM_SQLiteConnection(DatabaseConnectionManager manager)
            : base(manager)
        {
            InitConnection();
        }

        ~SM_SQLiteConnection()
        {
        }


        protected override void InitConnection()
        {
            try
            {
                _connection = new SQLiteConnection(_connectionString);
                _connection.Open();
                base.InitConnection();
            }
            catch (Exception)
            {
            }
        }


        protected override string ConnectionStringFormat
        {
            // The base constructor fills {0} with DatabasePath, and only when that file exists.
            get { return "Data Source={0};Version=3;New=False"; }
        }
    }
}
