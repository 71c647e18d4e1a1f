/*
 * Converts rows of the Message table into SmsDbMessage objects by column name. Empty columns fall
 * back to defaults, and the result is an empty list for a null or empty table, or null when any
 * row fails to convert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PelsaTor.BusinessObjects;

namespace PelsaTor.DataAccessLayer
{
    public class SmsMessageFactory
    {
        public static List<SmsDbMessage> CreateMessages(DataTable table)
        {
            List<SmsDbMessage> messages = new List<SmsDbMessage>();
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                SmsDbMessage message;
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        message = new SmsDbMessage();
                        // The id column must hold a boxed long; any other type, including DBNull,
                        // throws and fails the row.
                        message.MessageId = (int)((long)row[MessageId]);
                        // A NULL column converts to an empty string, so missing values get the
                        // defaults Incoming, Read, Normal and Inbox. Numbers outside an enum's
                        // declared values are cast as they are, without checking.
                        message.MessageType = (SmsMessageType)(row[MessageTypeId].ToString() != string.Empty ? int.Parse(row[MessageTypeId].ToString()) : (int)(SmsMessageType.Incoming));
                        message.MessageStatus = (SmsMessageStatus)(row[MessageStatusId].ToString() != string.Empty ? int.Parse(row[MessageStatusId].ToString()) : (int)(SmsMessageStatus.Read));
                        message.Priority = (SMSSendPriority)(row[PriorityId].ToString() != string.Empty ? int.Parse(row[PriorityId].ToString()) : (int)(SMSSendPriority.Normal));
                        message.Folder = (SmsMessageFolder)(row[FolderId].ToString() != string.Empty ? int.Parse(row[FolderId].ToString()) : (int)(SmsMessageFolder.Inbox));
                        // The body must be a string; a NULL body throws and fails the row.
                        message.Text = (string)row[BodyText];
                        message.DestinationMDNs = new List<string>();
                        message.DestinationMDNs.Add(row[Destination].ToString());
                        // An empty source becomes null, and missing timestamps below become the
                        // current local time.
                        message.SourceMDN = row[Source].ToString() != string.Empty ? (string)row[Source] : null;
                        message.LocalTimestamp = row[LocalTimestamp].ToString() != string.Empty ? DateTime.Parse(row[LocalTimestamp].ToString()) : DateTime.Now;
                        message.NetworkTimestamp = row[NetworkTimestamp].ToString() != string.Empty ? DateTime.Parse(row[NetworkTimestamp].ToString()) : DateTime.Now;

                        messages.Add(message);
                    }
                    catch (Exception)
                    {
                        // Later rows also end up here, since Add on the null list throws, so the
                        // whole call returns null.
                        messages = null;
                    }
                }
            }

            return messages;
        }

        private const string MessageId = "MessageId";
        private const string MessageTypeId = "MessageTypeId";
        private const string MessageStatusId = "MessageStatusId";
        private const string PriorityId = "PriorityId";
        private const string FolderId = "FolderId";
        private const string BodyText = "BodyText";
        private const string Destination = "Destination";
        private const string Source = "Source";
        private const string LocalTimestamp = "LocalTimestamp";
        private const string NetworkTimestamp = "NetworkTimestamp";
    }
}
