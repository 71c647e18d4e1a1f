/*
 * Holds one connection log entry as plain settable properties. Because the constructor is
 * protected, outside code creates a record through one of two static factories, either empty or
 * fully filled. ConnectionTypeString is computed on each read from ConnectionType, so it follows
 * the current value. The class raises no change notifications, so a bound view sees edits only
 * when it reads the properties again.
 */
using System;
using System.Windows;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using System.Windows.Controls;
using PelsaTor.UI.Models;

namespace PelsaTor.UI.ViewModel
{
    public class ConnectionLogRecord
    {
        public TechnologyType ConnectionType
        {
            get;
            set;
        }
        public String ConnectionTypeString
        {
            get
            {
                return TechnologyTypeMapper.MapTechnologyEnumToText(ConnectionType);
            }
        }

        public DateTime ConnectTime
        {
            get;
            set;
        }

        public string IP
        {
            get;
            set;
        }

        public int Duration
        {
            get;
            set;
        }

        public UInt64 BytesIn
        {
            get;
            set;
        }

        public UInt64 BytesOut
        {
            get;
            set;
        }

        /// <summary>
        /// Protected so outside code goes through the factories, while subclasses can still
        /// construct.
        /// </summary>
        protected ConnectionLogRecord()
        {
            
        }

        /// <summary>
        /// Every property keeps its default: the enum's zero value, DateTime.MinValue, a null IP
        /// and zero counters.
        /// </summary>
        public static ConnectionLogRecord CreateNewConnectionLogRecord()
        {
            return new ConnectionLogRecord();
        }

        /// <summary>
        /// Copies each argument as given with no range or null checks, so a null ip or a negative
        /// duration is stored unchanged.
        /// </summary>
        public static ConnectionLogRecord CreateConnectionLogRecord(TechnologyType connectionType,
                                                                    DateTime connectTime,
                                                                    String ip,
                                                                    int duration,
                                                                    UInt64 bytesIn,
                                                                    UInt64 bytesOut)
        {
            ConnectionLogRecord record = new ConnectionLogRecord();
            record.ConnectionType = connectionType;
            record.ConnectTime = connectTime;
            record.IP = ip;
            record.Duration = duration;
            record.BytesIn = bytesIn;
            record.BytesOut = bytesOut;
            return record;
        }
    }
}
