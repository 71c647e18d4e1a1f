/*
 * Holds one status log entry (time stamp, status type and detail text) and converts it to and from
 * a fixed-size byte record. The Data property encodes the record. The stream constructor decodes a
 * record at a given offset, or only its first 8 time-stamp bytes. Most fields are stored with 100
 * added, and the year is stored with 1900 taken off. A first byte of 0 or 0xff marks an empty
 * slot.
 */
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Represents a status record
    /// </summary>
    public class StatusRecord
    {
        /// <summary>
        /// Total bytes per encoded record: 11 header bytes plus up to 489 bytes of detail text.
        /// </summary>
        internal const int StatusRecordSize = 500;

        public enum StatusTypes
        {
            Lan=0,
            Wan,
            WiFi,
            Wwan,
            All,
            Other,
            BT,
            Uwb,
            SmartCard,
            GPS,
            Error,
            DiagnosticsDigital,
            DiagnosticsWLAN,
            DiagnosticsLAN,
            DiagnosticsWwan,
            DiagnosticsWan,
            StartupTest,
            MbbStatus,
            /// <summary>
            /// These aliases share the numbers of the names above, so a decoded value such as 3
            /// comes back as Wwan.
            /// </summary>
            WWAN = Wwan, LAN = Lan, WLAN = WiFi, Wifi = WiFi, Mbb = Wwan,
        }

        /// <summary>
        /// Construct a status record from the given values
        /// </summary>
        /// <param name="timeStamp">current timestamp</param>
        /// <param name="statusType">status type</param>
        /// <param name="details">status details</param>
        public StatusRecord(DateTime timeStamp, StatusTypes statusType, string details)
        {
            this.timeStamp = timeStamp;
            this.statusType = statusType;
            this.details = details;
        }

        /// <summary>
        /// Construct a status recored from the data entry located on the file stream
        /// at the given offset
        /// </summary>
        /// <param name="fileStream">log file stream</param>
        public StatusRecord(FileStream fileStream, long offset, bool encodeDateTimeOnly, int statusRecordSize)
        {
            try
            {
                // The lock makes the seek and the read one step for threads that share this
                // stream.
                lock (fileStream)
                {
                    fileStream.Seek(offset, SeekOrigin.Begin);

                    // read a full record
                    int dataLength = encodeDateTimeOnly ? 8 : statusRecordSize;
                    byte[] data = new byte[dataLength];

                    fileStream.Read(data, 0, dataLength);

                    // check if a valid entry
                    if (data[0] == 0xff || data[0] == 0)
                        return;

                    // store the decoded values
                    timeStamp = new DateTime(
                        data[0] + 1900,	// year
                        data[1] - 100 + 1,	// month
                        data[2] - 100,		// day
                        data[3] - 100,		// hours
                        data[4] - 100,		// minutes
                        data[5] - 100,		// seconds
                        (data[6] - 100) * 100 + data[7] - 100 // milliseconds
                        );
                    if (!encodeDateTimeOnly)
                    {
                        statusType = (StatusTypes)(data[8] - 100);
                        // The length is held in two base-100 digits; bytes 102 and 150 give
                        // (2)*100+50 = 250.
                        ushort nMessageLength = (ushort)((data[9] - 100) * 100 + data[10] - 100);
                        details = Encoding.UTF8.GetString(data, 11, nMessageLength);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Current timestamp
        /// </summary>
        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        /// <summary>
        /// status cause/reason
        /// </summary>
        public StatusTypes StatusType
        {
            get { return statusType; }
            set { statusType = value; }
        }

        /// <summary>
        /// status details
        /// </summary>
        public string Details
        {
            get { return details; }
            set { details = value; }
        }

        /// <summary>
        /// Returns the status data encoded for file storage
        /// </summary>
        public byte[] Data
        {
            get
            {
                byte[] data = new byte[StatusRecordSize];

                data[0] = (byte)(timeStamp.Year - 1900);
                // The month is stored zero-based: March is stored as 2+100 = 102, and the decoder
                // adds 1 back.
                data[1] = (byte)(timeStamp.Month - 1 + 100);
                data[2] = (byte)(timeStamp.Day + 100);
                data[3] = (byte)(timeStamp.Hour + 100);
                data[4] = (byte)(timeStamp.Minute + 100);
                data[5] = (byte)(timeStamp.Second + 100);
                // The milliseconds are split into two base-100 digits; 456 ms becomes 104 and 156.
                data[6] = (byte)(timeStamp.Millisecond / 100 + 100);
                data[7] = (byte)(timeStamp.Millisecond % 100 + 100);
                data[8] = (byte)(statusType + 100);
                // The stored length is capped at 489, so the two length bytes never exceed 104 and
                // 189.
                int storedLength = Math.Min(details.Length, StatusRecordSize - 11);
                data[9] = (byte)(storedLength / 100 + 100);
                data[10] = (byte)(storedLength % 100 + 100);
                // The text is encoded as ASCII, while the stream constructor decodes it as UTF8.
                byte[] messsageBytes = new ASCIIEncoding().GetBytes(details);
                Array.Copy(messsageBytes, 0, data, 11, Math.Min(StatusRecordSize - 11, messsageBytes.Length));

                return data;
            }
        }

        DateTime timeStamp;
        StatusTypes statusType = StatusTypes.All;
        string details = "";
    }
}
