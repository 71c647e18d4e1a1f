/*
 * Base for one pooled database connection owned by DatabaseConnectionManager. The manager-taking
 * constructor builds the connection string from the subclass's ConnectionStringFormat and the
 * manager's DatabasePath, then subclasses open the connection and call InitConnection to set
 * IsOpen. Dispose does not close anything: it hands the object back to the manager's pool so the
 * connection stays open for reuse, while Close shuts the underlying connection.
 */
using System;
using System.Data;
using System.IO;

namespace PelsaTor.DataAccessLayer
{
    internal abstract class BaseDatabaseConnection : MarshalByRefObject, IDisposable
    {
        private DatabaseConnectionManager _manager;
        private string _connectionName;
        protected IDbConnection _connection;
        protected string _connectionString;
        private bool _isOpen = false;

        internal BaseDatabaseConnection()
        {
            throw new Exception();
        }

        internal BaseDatabaseConnection(DatabaseConnectionManager manager)
        {
            // When the database file does not exist, both the connection string and the manager
            // stay null, so a later Dispose has no pool to return this object to.
            if (File.Exists(manager.DatabasePath))
            {
                // ConnectionStringFormat is a virtual call made from the base constructor, so the
                // override runs before the subclass constructor body and must not depend on
                // subclass fields.
                _connectionString = string.Format(ConnectionStringFormat, manager.DatabasePath);
                _manager = manager;
            }
        }

        ~BaseDatabaseConnection()
        {
            
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (_manager != null)
            {
                _manager.ReleaseConnection(this);
            }
        }

        protected abstract string ConnectionStringFormat { get; }

        public string ConnectionName
        {
            get { return _connectionName; }
            set { _connectionName = value; }
        }

        public virtual IDbConnection ActiveConnection
        {
            get { return _connection; }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
        }   

        protected virtual void InitConnection()
        {
            _isOpen = true;
        }

        public virtual void Close()
        {
            try
            {
                if (_connection != null)
                {
                    _connection.Close();
                }
            }
            catch (Exception)
            {
            }
            // IsOpen is cleared even when Close threw, because the exception is swallowed above.
            _isOpen = false;
        }
    }
}
