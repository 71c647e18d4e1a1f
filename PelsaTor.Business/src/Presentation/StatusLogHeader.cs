/*
 * Reads and writes the ASCII XML header at the start of a status log file. The FileStream
 * constructor reads bytes until the closing tag appears, deserializes them, and copies
 * StatusRecordSize and Version. WriteHeaderToFile serializes the current values through HeaderXml
 * and writes them at the stream's current position. HeaderLength gives the byte count the header
 * takes.
 */
using System;
using System.Text;

using System.IO;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Header stored as ASCII XML at the start of a status log file, ending with the closing
    /// StatusLogHeader tag.
    /// </summary>
    [Serializable]
    public class StatusLogHeader
    {
        /// <summary>
        /// Caps the scan for the closing tag, and is also the default record size and header length
        /// for a header built with the parameterless constructor.
        /// </summary>
        private const int maxHeaderLength = 500;
        private const string headerSeparator = "</StatusLogHeader>";

        private int statusRecordSize = maxHeaderLength;
        private int version = 1;

        private bool headerIsValid = true;
        private int headerLength = maxHeaderLength;

        public StatusLogHeader()
        { }

        public StatusLogHeader(FileStream fileStream)
        {
            if (fileStream.CanRead == false)
                throw new StatusLogHeaderInvalidException();

            string header = "";
            while ((header.IndexOf(headerSeparator) < 0) && (header.Length < maxHeaderLength))
            {
                // Each byte becomes one char. At end of stream ReadByte returns -1, so the loop
                // runs on to 500 characters and throws.
                header += ((char)fileStream.ReadByte());
            }
            // Reaching 500 characters means no closing tag was found.
            if (header.Length == maxHeaderLength)
                throw new StatusLogHeaderInvalidException();

            // The number of bytes consumed, so the stream is positioned just after the header.
            this.headerLength = header.Length;

            MemoryStream memoryStream = new MemoryStream((new ASCIIEncoding()).GetBytes(header));
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            // A separate object is deserialized and only its two serialized values are copied into
            // this one.
            StatusLogHeader headerObject = (StatusLogHeader)serializer.Deserialize(memoryStream);

            this.statusRecordSize = headerObject.StatusRecordSize;
            this.version = headerObject.Version;
        }

        public int StatusRecordSize
        {
            set { this.statusRecordSize = value; }
            get { return this.statusRecordSize; }
        }

        public int Version
        {
            set { this.version = value; }
            get { return this.version; }
        }

        /// <summary>
        /// XmlIgnore keeps this property and the next two out of the serialized header XML.
        /// </summary>
        [XmlIgnore]
        public bool HeaderIsValid
        {
            get { return this.headerIsValid; }
        }

        [XmlIgnore]
        public int HeaderLength
        {
            get { return this.headerLength; }
        }

        [XmlIgnore]
        public string HeaderXml
        {
            get
            {
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, this);
                return (new ASCIIEncoding()).GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// The header is written wherever the stream is positioned, so the caller must start at
        /// offset zero for the reading constructor to find it.
        /// </summary>
        public void WriteHeaderToFile(FileStream fileStream)
        {
            byte[] headerInASCII = (new ASCIIEncoding()).GetBytes(HeaderXml);
            fileStream.Write(headerInASCII, 0, headerInASCII.Length);
            // Records the bytes written so HeaderLength matches what is in the file.
            this.headerLength = headerInASCII.Length;
            fileStream.Flush();
        }
    }
}
