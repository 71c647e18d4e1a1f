/*
 * Holds the header of a status log file, which stores the record size and the format version as
 * XML ahead of the records. The FileStream constructor reads bytes one at a time until the closing
 * tag or 500 characters, then deserialises them with XmlSerializer and copies StatusRecordSize and
 * Version. If anything fails, the defaults 500 and 1 remain. WriteHeaderToFile serialises the
 * current values as ASCII at the stream's position, and HeaderLength reports the byte count of the
 * header last read or written.
 */
using System;
using PelsaTor.Common;
using Presentation = PelsaTor.Presentation;
using Interop = PelsaTor.Interop;
using Microsoft.Win32;

namespace PelsaTor.Business.Controllers
{
    [Serializable]
    public class StatusLogHeader
    {
        const int maxHeaderLength = 500;
        /// <summary>
        /// The closing tag of the root element that XmlSerializer writes for this class by default,
        /// so the search for it ends exactly at the end of the header.
        /// </summary>
        const string headerSeparator = "</StatusLogHeader>";

        int statusRecordSize = 500;
        int version = 1;
        bool headerIsValid = true;
        int headerLength = 500;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; deserialisation creates the
        /// instance through it and then sets StatusRecordSize and Version.
        /// </summary>
        public StatusLogHeader()
        {
        }

        public StatusLogHeader(System.IO.FileStream fileStream) 
        {
            if (fileStream.CanRead)
            {
                string headerBuffer = "";
                // Each byte is taken as one character, matching the ASCII used when writing.
                // Reading leaves the stream just after the separator.
                while (headerBuffer.IndexOf(headerSeparator) < 0 && headerBuffer.Length < maxHeaderLength)
                {
                    headerBuffer += (char)fileStream.ReadByte();
                }

                // Reaching 500 characters marks the header invalid and keeps the default values
                // and header length.
                if (headerBuffer.Length == maxHeaderLength)
                {
                    headerIsValid = false;
                    SMTraceUtility.Info(TraceLevel.Error, "[StatusLogHeader]: Cannot find Header in Status Log File");
                    SMTraceUtility.Trace(TraceLevel.Error, new StatusLogHeaderInvalidException());                
                }
                else
                {
                    headerLength = headerBuffer.Length;
                    System.Text.ASCIIEncoding coding = new System.Text.ASCIIEncoding();
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(coding.GetBytes(headerBuffer));

                    StatusLogHeader header = null;
                    System.Xml.Serialization.XmlSerializer serializer = null;

                    // Creating the serializer is tried up to three times, with a 2-second sleep
                    // after each failure. If all three fail, serializer stays null and the
                    // defaults are kept.
                    for (int i = 0; i < 3; i++)
                    {
                        try
                        {
                            serializer = new System.Xml.Serialization.XmlSerializer(GetType());
                        }
                        catch (Exception e)
                        {
                            SMTraceUtility.Trace(TraceLevel.Error, e);
                            System.Threading.Thread.Sleep(2000);
                            continue;
                        }
                        break;
                    }

                    if (null != serializer)
                    {
                        try
                        {
                            header = (StatusLogHeader)serializer.Deserialize(memoryStream);
                        }
                        catch (Exception e)
                        {
                            SMTraceUtility.Trace(TraceLevel.Error, e);
                        }
                    }

                    // Only the two serialised values are taken; the fields marked XmlIgnore are
                    // not part of the XML.
                    if (null != header)
                    {
                        statusRecordSize = header.StatusRecordSize;
                        version = header.Version;
                    }
                }
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.Error, "[StatusLogHeader]: Cannot read Status Log File");
                SMTraceUtility.Trace(TraceLevel.Error, new StatusLogHeaderInvalidException());                
            }

        }

        public int StatusRecordSize
        {
            get
            {
                return statusRecordSize;
            }
            set
            {
                statusRecordSize = value;
            }
        }

        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps these computed values out of the header XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool HeaderIsValid
        {
            get
            {
                return headerIsValid;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int HeaderLength
        {
            get
            {
                return headerLength;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string HeaderXml
        {
            get
            {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(GetType());
                serializer.Serialize(memoryStream, this);

                System.Text.ASCIIEncoding coding = new System.Text.ASCIIEncoding();
                // GetBuffer returns the whole internal buffer, which can be longer than the
                // written data; only the written length is decoded.
                return coding.GetString(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
            }
        }

        public void WriteHeaderToFile(System.IO.FileStream fileStream)
        {
            System.Text.ASCIIEncoding coding = new System.Text.ASCIIEncoding();
            byte[] buffer = coding.GetBytes(HeaderXml);
            fileStream.Write(buffer, 0, buffer.Length);
            // headerLength becomes the number of bytes just written.
            headerLength = buffer.Length;
            fileStream.Flush();

        }
    }

}
