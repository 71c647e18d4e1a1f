using System;
using System.IO;
using System.Text;

namespace PelsaTor.Presentation
{
    public class StatusRecord
    {
        /// <summary>
        /// Every record written by Data is exactly this many bytes, so a record's file offset is
        /// its index times this size.
        /// </summary>
        internal const int StatusRecordSize = 500; // (8 bytes timestamp+2 bytes for size of string + 480 bytes for a string + 10 additional bytes).
        
		#region Public Enums
        /// <summary>
        /// Values are stored as value plus 100 in a single byte, so they must stay below 156.
        /// </summary>
        public enum StatusTypes
        {
            Lan = 0,
            Wan,
            WiFi ,
            Wwan,
            All,
            Other,
            BT,
            Uwb,
            SmartCard,
            GPS
        }
        #endregion
        #region Constructor
        public StatusRecord(DateTime timeStamp, StatusTypes statusType, string details)
        {
            this.timeStamp = timeStamp;
            this.statusType = statusType;
            this.details = details;
        }
        #endregion
		
		#region Constructor
        /// <summary>
        /// Reads one record at offset; on any read or decode failure the fields keep their defaults
        /// instead of throwing.
        /// </summary>
        public StatusRecord(FileStream fileStream, long offset, bool encodeDateTimeOnly, int statusRecordSize)
        {
            try
            {
                // Seek and Read must run together under the lock so another reader cannot move the
                // shared stream position in between.
                lock (fileStream)
                {
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    //doing both for both optimization and memory allocation;
                    // pass encodeDateTimeOnly as false in the constructor.
                    int readSize = encodeDateTimeOnly ? 8 : statusRecordSize; 
                    byte[] buffer = new byte[readSize];
                    // A short read at the end of the file leaves the rest of the buffer zero.
                    fileStream.Read(buffer, 0, readSize);

                    //since we're  paddign the log file with 0xFFs, we
                    //just skip the records with 0xff or 0x0.
                    if (buffer[0] == 0xFF || buffer[0] == 0)
                        return ;

                    // Fields are stored plus 100 so no byte is zero or 0xFF; milliseconds are
                    // split in two, e.g. 457 ms is stored as 104 and 157.
                    timeStamp = new DateTime(buffer[0] + 1900, //Err, year is repreasented as byte offset from 1900. 
                                             buffer[1] - 100+1, //month is normally from 1 to 12. encoded from 100 to 111.
                                             buffer[2] - 100, buffer[3] - 100, buffer[4] - 100,
                                             buffer[5] - 100,
                                             (buffer[6] - 100) * 100 + (buffer[7] - 100)); // Values > 99ms most be encoded in two + bytes.


                    if (!encodeDateTimeOnly)
                    {
                        // Only the first 8 bytes are read in timestamp-only mode, so type and
                        // details are left untouched then.
                        statusType = (StatusTypes)(buffer[8] - 100);

                        //same logic regarding the Timestamp; ushort type for safty ;)
                        ushort detailsLength = (ushort)((buffer[9] - 100) * 100 + (buffer[10] - 100));
                        // A length beyond the buffer throws and is swallowed, leaving details
                        // empty.
                        details = UTF8Encoding.UTF8.GetString(buffer, 11, detailsLength);
                    }
                }
            }
            catch {
                //we need graceful fall back.
             }
        }
		#endregion
		
		#region Public Properties
        public DateTime TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }

        public StatusTypes StatusType
        {
            get
            {
                return statusType;
            }
            set
            {
                statusType = value;
            }
        }

        public string Details
        {
            get
            {
                return details;
            }
            set
            {
                details = value;
            }
        }
        
        
        /// <summary>
        /// Encodes the record in the layout the file-stream constructor reads back; the length
        /// bytes count characters while the text is written as ASCII.
        /// </summary>
        public byte[] Data
        {
            get
            {
                object byteData = new byte[StatusRecordSize];

                ((byte[])byteData)[0] = (byte)(timeStamp.Year - 1900);
                ((byte[])byteData)[1] = (byte)(timeStamp.Month - 1 + 100);
                ((byte[])byteData)[2] = (byte)(timeStamp.Day + 100);
                ((byte[])byteData)[3] = (byte)(timeStamp.Hour + 100);
                ((byte[])byteData)[4] = (byte)(timeStamp.Minute + 100);
                ((byte[])byteData)[5] = (byte)(timeStamp.Second + 100);
                ((byte[])byteData)[6] = (byte)(timeStamp.Millisecond / 100 + 100);
                ((byte[])byteData)[7] = (byte)(timeStamp.Millisecond % 100 + 100);

                ((byte[])byteData)[8] = (byte)((int)statusType + 100);

                int storedLength = Math.Min(details.Length, StatusRecordSize - 11);
                ((byte[])byteData)[9] = (byte)((storedLength / 100) + 100);
                ((byte[])byteData)[10] = (byte)((storedLength % 100) + 100);

                byte[] recordDetail = new System.Text.ASCIIEncoding().GetBytes(details);

                // Text longer than the space after the 11-byte header is cut, and the stored
                // length is reduced to match.
                Array.Copy(recordDetail, 0, (byte[])byteData, 11, Math.Min(StatusRecordSize - 11, recordDetail.Length) );

                return (byte[])byteData;
            }
        }
		#endregion
		
		#region Private Fields
        private DateTime timeStamp;
        /// <summary>
        /// Records skipped as padding keep this type and an empty text.
        /// </summary>
        private StatusTypes statusType = StatusTypes.All;
        private string details = "";
		#endregion
    }
}
