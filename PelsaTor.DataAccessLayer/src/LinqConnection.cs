/*
 * Pooled connection variant that opens a SQL Server client connection from the base class's
 * connection string. InitConnection sets IsOpen only after Open succeeds, and any exception during
 * creation or opening is swallowed, leaving IsOpen false.
 */
using System;
using System.Data.SqlClient;

namespace PelsaTor.DataAccessLayer
{
    internal class LinqConnection : BaseDatabaseConnection
    {
        internal LinqConnection():base()
        {
            throw new Exception();
        }

        internal LinqConnection(DatabaseConnectionManager manager)
            : base(manager)
        {
            InitConnection();
        }

        ~LinqConnection()
        {
        }


        protected override void InitConnection()
        {
            try
            {
                _connection = new SqlConnection(_connectionString);
                _connection.Open();
                base.InitConnection();
            }
            catch (Exception)
            {
            }
        }


        protected override string ConnectionStringFormat
        {
            get { return null; }
        }
    }
}
