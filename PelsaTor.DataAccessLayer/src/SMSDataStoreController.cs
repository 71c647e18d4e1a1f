/*
 * Turns SMS message operations into SQL text from SmsSqlStatement and runs it through an
 * IDataStore. Reads go through ExecuteReader and SmsMessageFactory, updates and deletes through
 * ExecuteNoneQuery, and the insert and count through ExecuteScalar. Id lists are joined into a
 * comma-separated string for IN clauses, and a Configuration value read once per controller
 * decides whether deleting messages also deletes their segments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PelsaTor.BusinessObjects;

namespace PelsaTor.DataAccessLayer
{
    public class SMSDataStoreController : ISMSDataStore, IDisposable
    {
        private IDataStore _dataAccessLayer;
        /// <summary>
        /// Null until the configuration is first read, then cached for the life of the controller.
        /// </summary>
        private bool? _isUIDeleteSegments = null; 
        public SMSDataStoreController(IDataStore dbAccessLayer)
        {
            _dataAccessLayer = dbAccessLayer;
        }

        /// <summary>
        /// Only the first destination is stored, so DestinationMDNs needs at least one entry. The
        /// new row id comes back from ExecuteScalar; a null result makes ToString throw, and a
        /// non-numeric one makes int.Parse throw.
        /// </summary>
        public int AddSmsMessage(SmsDbMessage message)
        {
            string strQuery = string.Format(SmsSqlStatement.InsertMessage, (int)message.MessageType, (int)message.MessageStatus,
                                                                            (int)message.Priority, (int)message.Folder, EscapeSqlText(message.Text),
                                                                             EscapeSqlText(message.DestinationMDNs[0]), EscapeSqlText(message.SourceMDN),
                                                                             message.LocalTimestamp, message.NetworkTimestamp);

            return int.Parse(_dataAccessLayer.ExecuteScalar(strQuery).ToString());
        }

        /// <summary>
        /// Doubles single quotes so the text fits inside the quoted literals of the insert, e.g.
        /// O'Neil becomes O''Neil; null stays null and string.Format writes it as an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private bool IsUIDeleteSegments
        {
            get
            {
                if (_isUIDeleteSegments == null)
                {
                    // Set to false before querying, so a failed or empty read, or an unparsable
                    // value, is cached as false and never retried; only a stored value of 1 turns
                    // it on.
                    _isUIDeleteSegments = false;
                    using (DataTable table = _dataAccessLayer.ExecuteReader(SmsSqlStatement.DeleteSegments_UI))
                    {
                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            try
                            {
                                int value = int.Parse(table.Rows[0][SmsSqlStatement.UIDeleteSegmentsRow].ToString());
                                _isUIDeleteSegments = value == 1;
                            }
                            catch (Exception)
                            {
                                //ignore this exception for now
                            }
                        }
                    }
                }

                return _isUIDeleteSegments.Value;
            }
        }

        #region ISMSDataStore Members

        public List<SmsDbMessage> ReadAllSmsMessages()
        {
            List<SmsDbMessage> messages = null;
            using (DataTable table = _dataAccessLayer.ExecuteReader(SmsSqlStatement.ReadAllSmsMessages))
            {
                // A failed read gives a null table, which the factory turns into an empty list;
                // null comes back only when a row fails to convert.
                messages = SmsMessageFactory.CreateMessages(table);   
            }

            return messages;
        }

        public SmsDbMessage ReadSmsMessage(int messageId)
        {
            SmsDbMessage message = null;

            string queryString = string.Format(SmsSqlStatement.ReadSmsMessage, messageId);
            using(DataTable table = _dataAccessLayer.ExecuteReader(queryString))
            {
                List<SmsDbMessage> messages = SmsMessageFactory.CreateMessages(table);
                // Exactly one row must match; any other count, or a conversion failure, gives
                // null.
                if(messages != null && messages.Count == 1)
                {
                    message = messages[0];
                }
            }
            return message;
        }

        public List<SmsDbMessage> ReadSmsMessages(List<int> messageIds)
        {
            List<SmsDbMessage> messages = null;

            // The ids fill the IN clause, e.g. [3, 7] gives "in(3,7)"; an empty list gives "in()".
            string queryString = string.Format(SmsSqlStatement.ReadSmsMessages, ConstructQueryForMultiIdsCommaDelimited(messageIds));
            using(DataTable table = _dataAccessLayer.ExecuteReader(queryString))
            {
                messages = SmsMessageFactory.CreateMessages(table);
            }
            return messages;
        }

        public List<SmsDbMessage> ReadSmsMessagesByStatus(SmsMessageStatus messageStatus)
        {
            List<SmsDbMessage> messages = null;

            string queryString = string.Format(SmsSqlStatement.ReadSmsMessagesByStatus, (int)messageStatus);
            using(DataTable table = _dataAccessLayer.ExecuteReader(queryString))
            {
                messages = SmsMessageFactory.CreateMessages(table);
            }
            return messages;
        }

        public void DeleteSmsMessage(int messageIds)
        { 
            // Segments are deleted before the message row when the configuration asks for it; the
            // two statements run as separate commands, each in its own transaction.
            if(IsUIDeleteSegments)
            {
                string deleteSegments = string.Format(SmsSqlStatement.DeleteMessageSegments, messageIds);
                _dataAccessLayer.ExecuteNoneQuery(deleteSegments);               
            }
            
            string queryString = string.Format(SmsSqlStatement.DeleteSmsMessage, messageIds);
            _dataAccessLayer.ExecuteNoneQuery(queryString);
        }

        public void DeleteSmsMessages(List<int> messageIds)
        {
            if (IsUIDeleteSegments)
            {
                string deleteSegments = string.Format(SmsSqlStatement.DeleteMessageSegments, ConstructQueryForMultiIdsCommaDelimited(messageIds));
                _dataAccessLayer.ExecuteNoneQuery(deleteSegments);
            }

            string queryString = string.Format(SmsSqlStatement.DeleteSmsMessages, ConstructQueryForMultiIdsCommaDelimited(messageIds));
            _dataAccessLayer.ExecuteNoneQuery(queryString);
        }

        public void SetSmsMessageStatus(List<int> messageIds, SmsMessageStatus messageStatus)
        {
            // The status goes in as its integer, e.g. Read is 2, giving "Set MessageStatusId = 2
            // where MessageId in(...)".
            string queryString = string.Format(SmsSqlStatement.SetSmsMessageStatus, (int)messageStatus, ConstructQueryForMultiIdsCommaDelimited(messageIds));
            _dataAccessLayer.ExecuteNoneQuery(queryString);
        }

        public int Count
        {
            get 
            {
                int count = 0;
                // The scalar suffix from DataStore is appended to this query too; a null or
                // non-numeric result leaves the count at 0.
                object objCount = _dataAccessLayer.ExecuteScalar(SmsSqlStatement.GetSmsMessagesCount);
                if(objCount != null)
                {
                    try
                    {
                        count = int.Parse(objCount.ToString());
                    }
                    catch(Exception)
                    {
                    }
                }
                return count;
            }
        }

        public string Version
        {
            get 
            {
                string version = string.Empty;
                try
                {
                    using (DataTable table = _dataAccessLayer.ExecuteReader(SmsSqlStatement.GetVersion))
                    {
                        // Requires exactly one version row; its MajVer and Minver columns, e.g. 1
                        // and 0, give "1.0", the string DataStoreController compares. Any other
                        // row count or an error leaves the empty string.
                        if (table != null && table.Rows != null && table.Rows.Count == 1)
                        {
                            DataRow result = table.Rows[0];
                            string maj = result["MajVer"].ToString();
                            string min = result["Minver"].ToString();
                            version = string.Format("{0}.{1}", maj, min);
                        }
                    }
                }
                catch (Exception)
                {                    
                }

                
                return version;
            }
        }

        #endregion

        /// <summary>
        /// Joins the ids with commas and no spaces, e.g. [3, 7, 9] gives "3,7,9"; an empty list
        /// returns null, which string.Format renders as nothing.
        /// </summary>
        private string ConstructQueryForMultiIdsCommaDelimited(List<int> messageIds)
        {
            string result = null;
            string tmp = null;
            for (int i = 0; i < messageIds.Count; i++)
            {
                tmp = string.Format("{0}", messageIds[i]);
                result += (i == messageIds.Count - 1) ? tmp : tmp + ",";
            }

            return result;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Disposes the store, which in turn disposes the shared connection manager; clearing
            // the field means any later call on this controller throws.
            _dataAccessLayer.Dispose();
            _dataAccessLayer = null;
        }

        #endregion
    }
}
