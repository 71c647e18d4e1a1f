/*
 * Hands out one process-wide SMSDataStoreController backed by a SQLite DataStore, and declares the
 * interfaces the controller and store implement. The first call with a non-empty path creates the
 * controller under a lock and checks the database version; later calls return that same instance
 * whatever path they pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PelsaTor.BusinessObjects;

namespace PelsaTor.DataAccessLayer
{
    public enum DalType
    {
        SqLite = 0
    }

    public class DataStoreController
    {
        public static readonly string SupportedDbVersion = "1.0";

        private static DalType _dalType = DalType.SqLite;
        private static SMSDataStoreController _instance = null;
        private static object _locker = new object();
        /// <summary>
        /// Returns null when no instance exists yet and dbPath is null or empty. The second null
        /// check inside the lock keeps two threads that both saw null from each creating a
        /// controller.
        /// </summary>
        public static SMSDataStoreController SmsDataStoreController(string dbPath)
        { 
            if (_instance == null && !string.IsNullOrEmpty(dbPath))
            {
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        switch(_dalType)
                        {
                            case DalType.SqLite:
                                _instance = new SMSDataStoreController(new DataStore(dbPath));
                                // A version that was read and is not "1.0" discards the controller
                                // and leaves null to be returned; an empty version, which is what
                                // Version gives when it cannot be read, is accepted.
                                if (_instance.Version != SupportedDbVersion
                                    && !string.IsNullOrEmpty(_instance.Version))
                                {
                                    _instance.Dispose();
                                    _instance = null;
                                }
                                break;
                            default:
                                throw (new ArgumentOutOfRangeException("_dalType"));
                        }
                    }
                }
            }

            return _instance;
        }

    }
    
    //interfaces
    public interface IDataStore
    {
        DataTable ExecuteReader(string sqlCommand);

        Object ExecuteScalar(string sqlCommand);

        int ExecuteNoneQuery(string sqlCommand);

        void Dispose();
    }

    public interface ISMSDataStore
    {
        SmsDbMessage ReadSmsMessage(int messageId);
        List<SmsDbMessage> ReadSmsMessages(List<int> messageIds);
        List<SmsDbMessage> ReadSmsMessagesByStatus(SmsMessageStatus messageStatus);
        List<SmsDbMessage> ReadAllSmsMessages();
        void DeleteSmsMessage(int messageIds);
        void DeleteSmsMessages(List<int> messageIds);
        void SetSmsMessageStatus(List<int> messageIds, SmsMessageStatus messageStatus);
        int Count { get; }
    }
}
