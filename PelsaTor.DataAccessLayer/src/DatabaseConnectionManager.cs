/*
 * Keeps a process-wide pool of five connections to one database file. Connections wait in a queue
 * while free and sit in an in-use list while borrowed; GetConnection and ReleaseConnection move
 * them between the two under one lock, and BaseDatabaseConnection.Dispose calls ReleaseConnection.
 * Disposing the manager closes every connection and clears the singleton, so the next Singleton
 * call builds a new pool, possibly for a different path.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PelsaTor.DataAccessLayer
{
    internal class DatabaseConnectionManager : IDisposable
    {
        static DatabaseConnectionManager()
        {
        }

        private static DatabaseConnectionManager _instance;
        private bool _disposed;

        public string DatabasePath { get; private set; }

        private readonly object _lockObject = new object();


        /// <summary>
        /// Free connections; an entry is null when the factory could not create that connection.
        /// </summary>
        Queue<BaseDatabaseConnection> _avilableDatabaseConnections = new Queue<BaseDatabaseConnection>();
        /// <summary>
        /// Borrowed connections, kept so CloseAllDatabaseConnections can still reach them while
        /// they are out.
        /// </summary>
        List<BaseDatabaseConnection> _inUseDatabaseConnections = new List<BaseDatabaseConnection>();

        private DatabaseConnectionManager(string dbPath)
        {
            DatabasePath = dbPath;
            InitDatabaseConnectionManager();
        }

        private void InitDatabaseConnectionManager()
        {
          
            if (_avilableDatabaseConnections != null)
            {
                // The pool size is fixed at five, all created here, so GetConnection never makes
                // more and returns null once all five are borrowed.
                for (int i = 0; i < 5; i++)
                {
                    BaseDatabaseConnection connection = DatabaseConnectionFactory.CreateDatabaseConnection("SQLiteConnection", this);
                    _avilableDatabaseConnections.Enqueue(connection);
                }
            }
        }

        ~DatabaseConnectionManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Creates the manager on the first call and ignores dbPath on every later call until
        /// Dispose resets the instance.
        /// </summary>
        public static DatabaseConnectionManager Singleton(string dbPath)
        {
            if (_instance == null)
            {
                _instance = new DatabaseConnectionManager(dbPath);
            }
            return _instance;
        }

        public int AvailableConnectionsCount
        {
            get
            {
                int result = 0;
                if (_avilableDatabaseConnections != null)
                {
                    result = _avilableDatabaseConnections.Count;
                }
                return result;
            }
        }

        internal BaseDatabaseConnection GetConnection
        {
            get
            {
                BaseDatabaseConnection result = null;
                lock (_lockObject)
                {
                    if ((_avilableDatabaseConnections != null) && (_avilableDatabaseConnections.Count > 0))
                    {
                        // Dequeue hands out the connection that was returned earliest, and it is
                        // recorded as in use before the lock is released.
                        result = _avilableDatabaseConnections.Dequeue();
                        _inUseDatabaseConnections.Add(result);
                    }
                }
                return result;
            }
        }

        internal void ReleaseConnection(BaseDatabaseConnection connection)
        {
            // Runs under the same lock that GetConnection takes. Only a connection that is listed as
            // in use goes back to the queue, so a double Dispose does not queue it twice.
            lock (_lockObject)
            {
                if ((connection != null) && _inUseDatabaseConnections.Remove(connection))
                {
                    _avilableDatabaseConnections.Enqueue(connection);
                }
            }
        }

        internal void CloseAllDatabaseConnections()
        {
            if (_avilableDatabaseConnections != null)
            {
                // Free connections are dequeued as they are closed, leaving the queue empty;
                // borrowed ones are closed but stay in the in-use list, so releasing them later
                // puts closed connections back in the queue.
                while (_avilableDatabaseConnections.Count > 0)
                {
                    BaseDatabaseConnection connection = _avilableDatabaseConnections.Dequeue();
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }

                for (int i = 0; i < _inUseDatabaseConnections.Count; i++)
                {
                    BaseDatabaseConnection connection = _inUseDatabaseConnections[i];
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }

        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">true when called from Dispose; the connections are closed only then.</param> 
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    CloseAllDatabaseConnections();
                    // Clearing the static instance makes the next Singleton call build a fresh
                    // pool; the finalizer path skips both this and the closing step.
                    _instance = null;

                }
            }
            _disposed = true;
        }
    }
}
