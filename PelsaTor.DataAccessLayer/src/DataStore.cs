/*
 * Runs raw SQL text against the pooled database connections. Each Execute method borrows a
 * connection from the shared DatabaseConnectionManager, runs the command inside a transaction that
 * it commits, and gives the connection back to the pool when the using block disposes it. Errors
 * caught inside each method give null or 0, the same result as when no open pooled connection is
 * available.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace PelsaTor.DataAccessLayer
{
    internal class DataStore : IDataStore, IDisposable
    {
        /// <summary>
        /// Appended by ExecuteScalar to every command, so an insert passed in is followed by a
        /// query for the id of the row it just created; non-insert commands such as the message
        /// count get it too.
        /// </summary>
        private const string ExecuteScalarQueryAdd = "; SELECT last_insert_rowid() AS ID;";

        private DatabaseConnectionManager _databaseConnectionManager;

        public DataStore(string dbPath)
        {

            // All DataStore instances share the single manager; the path only matters for the
            // first one created, or the first after the manager was disposed.
            _databaseConnectionManager = DatabaseConnectionManager.Singleton(dbPath);
        }

        public DataTable ExecuteReader(string sqlCommand)
        {
            DataTable result = null;

            // GetConnection moves a connection from the free queue to the in-use list; disposing
            // it at the end of this using block returns it to the queue rather than closing it.
            using (BaseDatabaseConnection connection = _databaseConnectionManager.GetConnection)
            {
                if (connection != null && connection.IsOpen)
                {
                    using (DbCommand queryCommand = (DbCommand)connection.ActiveConnection.CreateCommand())
                    {
                        queryCommand.CommandText = sqlCommand;
                        using (IDbTransaction transaction = connection.ActiveConnection.BeginTransaction())
                        {
                            using (DbDataReader reader = queryCommand.ExecuteReader())
                            {
                                try
                                {
                                    result = new DataTable();
                                    result.Load(reader);
                                }
                                catch (Exception)
                                {
                                    // If loading fails the result is null instead of a partly
                                    // filled table.
                                    result = null;
                                }
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            return result;
        }

        public Object ExecuteScalar(string sqlCommand)
        {
            object result = null;
            using (BaseDatabaseConnection connection = _databaseConnectionManager.GetConnection)
            {
                // The connection is null when all pooled connections are in use.
                if (connection != null && connection.IsOpen)
                {
                    using (DbCommand queryCommand = (DbCommand)connection.ActiveConnection.CreateCommand())
                    {
                        queryCommand.CommandText = sqlCommand + ExecuteScalarQueryAdd;
                        using (IDbTransaction transaction = connection.ActiveConnection.BeginTransaction())
                        {
                            try
                            {
                                result = queryCommand.ExecuteScalar();
                            }
                            catch (Exception)
                            {
                                result = null;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            
            return result;
        }

        public int ExecuteNoneQuery(string sqlCommand)
        {
            int result = 0;
            using (BaseDatabaseConnection connection = _databaseConnectionManager.GetConnection)
            {
                if (connection != null && connection.IsOpen)
                {
                    using (DbCommand queryCommand = (DbCommand)connection.ActiveConnection.CreateCommand())
                    {
                        queryCommand.CommandText = sqlCommand;
                        using (IDbTransaction transaction = connection.ActiveConnection.BeginTransaction())
                        {
                            try
                            {
                                // Returns the affected row count, or 0 when the command fails or
                                // no open connection was available, so 0 does not tell a failure
                                // apart from a statement that matched nothing.
                                result = queryCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                result = 0;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }


            return result;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Disposes the manager shared by every DataStore, which closes all pooled connections
            // and clears the manager singleton.
            _databaseConnectionManager.Dispose();
        }

        #endregion
    }
}
