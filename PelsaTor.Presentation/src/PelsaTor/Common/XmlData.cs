/*
 * Converts between UTF-8 XML byte buffers and SMApplicationMessage objects. Both directions go
 * through SelectXmlSerializer, which knows only the type names SMApplicationMessage and
 * SMApplicationRequest and returns null for any other name; the public methods then return false.
 * DeserializeExecute skips the bytes before the first '<', deserializes the rest, and dumps the
 * raw text to the trace on failure. SerializeExecute writes UTF-8 without a byte order mark and
 * hands back the stream's buffer. Conversion failures are traced and reported through the bool
 * result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using PelsaTor.Presentation;

namespace PelsaTor.Common
{
    public static class XmlData
    {
        // ReSharper disable InconsistentNaming
        private const string SMApplicationMessageName = "SMApplicationMessage";
        private const string SMApplicationRequestName = "SMApplicationRequest";
        // ReSharper restore InconsistentNaming


        public static void InitializeSerializers()
        {
            // Builds one serializer for each supported type. SelectXmlSerializer still constructs
            // a fresh serializer on every call.
            var xmlSerializer1 = new XmlSerializer(typeof (SMApplicationMessage));
            var xmlSerializer2 = new XmlSerializer(typeof (SMApplicationRequest));
        }

        /// <summary>
        /// Routes by the short type name, so only a Type whose Name is exactly SMApplicationMessage
        /// or SMApplicationRequest finds a serializer. A null type throws here, outside any try
        /// block.
        /// </summary>
        public static bool Deserialize(byte[] xml, Type type, out SMApplicationMessage smApplicationMessage)
        {
            return DeserializeExecute(xml, type.Name, out smApplicationMessage);
        }


        /// <summary>
        ///     Deserialize message from xml format
        /// </summary>
        /// <param name="xml">message receivied</param>
        /// <param name="typeName">name message to deserialize</param>
        /// <param name="smApplicationMessage">SMApplicationMessage to deserialize</param>
        /// <returns></returns>
        public static bool DeserializeExecute(byte[] xml, string typeName, out SMApplicationMessage smApplicationMessage)
        {
            // Stays false unless deserialization yields a non-null SMApplicationMessage; every
            // early exit returns it still false.
            var nRetValue = false;
            smApplicationMessage = null;
            MemoryStream messageStream = null;
            StreamReader sr = null;
            try
            {
                // An unknown type name gives null, which SelectXmlSerializer has already traced.
                // The method then returns false before any stream is opened.
                var xmlSerializer = SelectXmlSerializer(typeName, Direction.Deserialize);
                if (xmlSerializer == null)
                {
                    return nRetValue;
                }
                // remove leading zeroz to ensure that "<" is the first char in buffer
                var offset = Array.IndexOf(xml, Convert.ToByte('<'));

                // Starts the stream at the first '<'. For bytes 00 00 3C ..., offset is 2 and the
                // length is xml.Length - 2. If there is no '<', IndexOf gives -1, the constructor
                // throws, and the catch returns false with no dump, because messageStream is still
                // null.
                messageStream = new MemoryStream(xml, offset, xml.Length - offset);

                // The reader decodes the bytes as UTF-8 before the serializer sees any text.
                sr = new StreamReader(messageStream, Encoding.UTF8);
                // The as cast turns a root object of any other type into null, which sends control
                // to the else branch below.
                smApplicationMessage = xmlSerializer.Deserialize(sr) as SMApplicationMessage;

                if (smApplicationMessage != null)
                {
                    // Only these three location event ids are traced on success, along with the
                    // message timestamp to the millisecond.
                    if (smApplicationMessage.TypeId == "LocationChangedEvent" || smApplicationMessage.TypeId == "DeActivateLocationEvent" || smApplicationMessage.TypeId == "ActivateLocationEvent")
                    {
                        SMTraceUtility.Info(999, "##### Deserialized XML message" + smApplicationMessage.TypeId + "; Timestamp " + smApplicationMessage.Timestamp.ToString("yyyy-MM-ddTHH:mm:ss.fffzz"));
                    }


                    nRetValue = true;
                }
                else
                {
                    // Rewinds the stream so the reader can return the whole message text for the
                    // error trace.
                    messageStream.Position = 0;

                    var sMsg = "'null' is returned by deserializing XML: " + Environment.NewLine + sr.ReadToEnd();
                    SMTraceUtility.Info(TraceLevel.Error, sMsg);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML or a missing '<', is traced as fatal and
                // leaves the result false.
                SMTraceUtility.Trace(TraceLevel.Fatal, ex);
                // The raw text is dumped only if both the stream and the reader exist, that is,
                // when the failure came after the reader was created.
                if (messageStream != null && sr != null)
                {
                    messageStream.Position = 0;
                    SMTraceUtility.Info(TraceLevel.Error, sr.ReadToEnd());
                }
            }
            finally
            {
                // Reader and stream are released on every path, including early returns, because
                // finally also runs for a return.
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
                if (messageStream != null)
                {
                    messageStream.Close();
                    messageStream.Dispose();
                }
            }
            return nRetValue;
        }

        /// <summary>
        /// Maps a short type name to a new XmlSerializer. Both branches of each case build the same
        /// serializer, so dir does not change the result.
        /// </summary>
        private static XmlSerializer SelectXmlSerializer(string typeName, Direction dir)
        {
            XmlSerializer xmlSerializer = null;
            switch (typeName)
            {
                case SMApplicationMessageName:
                    {
                        if (dir == Direction.Deserialize)
                        {
                            xmlSerializer = new XmlSerializer(typeof(SMApplicationMessage));
                        }
                        else
                        { 
                            //Directon == Serialize
                            xmlSerializer = new XmlSerializer(typeof(SMApplicationMessage));
                        }
                        break;
                    }
                    case SMApplicationRequestName:
                    {
                        if (dir == Direction.Deserialize)
                        {
                            xmlSerializer = new XmlSerializer(typeof(SMApplicationRequest));
                        }
                        else
                        {
                            //Directon == Serialize
                            xmlSerializer = new XmlSerializer(typeof(SMApplicationRequest));
                        }
                        break;
                    }
                // Any other name is traced as an error and yields null, which both callers treat
                // as failure.
                default:
                    {
                        var sMsg = typeName + ": is not implemented";
                        SMTraceUtility.Trace(TraceLevel.Error, sMsg);
                        return xmlSerializer;
                    }
            }

            return xmlSerializer;
        }

        private enum Direction { Deserialize, Serialize }


        /// <summary>
        /// Routing is by the runtime type name of message, so callers do not pick a serializer
        /// themselves.
        /// </summary>
        public static bool Serialize(SMApplicationMessage message, out byte[] buffer)
        {
            return SerializeExecute(message, out buffer);
        }

        /// <summary>
        ///     Serialize message to xml format
        /// </summary>
        /// <param name="message">SMApplicationMessage to serialize</param>
        /// <param name="buffer">message serialized</param>
        /// <returns></returns>
        public static bool SerializeExecute(SMApplicationMessage message, out byte[] buffer)
        {
            var nRetValue = false;
            buffer = null;
            MemoryStream messageStream = null;
            StreamWriter sw = null;
            try
            {
                // Uses the runtime class name, so a subclass of SMApplicationMessage with any
                // other name finds no serializer and returns false. A null message throws here and
                // is caught below.
                var messageType = message.GetType().Name;
                var xmlSerializer = SelectXmlSerializer(messageType, Direction.Serialize);
                if (xmlSerializer == null)
                {
                    return nRetValue;
                }

                messageStream = new MemoryStream();

                // UTF-8 without a byte order mark. The encoder throws on invalid characters
                // instead of substituting them, and the catch blocks turn that into false.
                sw = new StreamWriter(messageStream, new UTF8Encoding(false, true));
                xmlSerializer.Serialize(sw, message);

                // Flush pushes the writer's buffered text into the stream before the bytes are
                // read; without it the buffer could be empty or cut short.
                sw.Flush();
                messageStream.Position = 0;
                buffer = messageStream.GetBuffer();

                // An empty result is traced as an error and reported as false.
                if (buffer != null && buffer.Length != 0)
                {
                    nRetValue = true;
                    // The level check avoids decoding and concatenating the whole buffer when
                    // verbose tracing is off.
                    if(SMTraceUtility.CurrentTraceLevel >= TraceLevel.Verbose)
                    { 
                        SMTraceUtility.Info(TraceLevel.Verbose, Environment.NewLine + Environment.NewLine + "[SENDING TO SERVICE]:" + Environment.NewLine + Encoding.UTF8.GetString(buffer) + Environment.NewLine);
                    }
                }
                else
                {
                    var sMsg = "No results were obtained from serializing " + message.GetType().FullName;
                    SMTraceUtility.Trace(TraceLevel.Error, sMsg);
                    return nRetValue;
                }
            }
            catch (ArgumentException ex)
            {
                // Argument errors and all other exceptions are handled the same way: traced as
                // fatal, with false returned after the finally block closes both streams.
                SMTraceUtility.Trace(TraceLevel.Fatal, ex);
                return nRetValue;
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceLevel.Fatal, ex);
                return nRetValue;
            }
            finally
            {
                // The writer is closed first, then the stream; both are released even after an
                // early return.
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
                if (messageStream != null)
                {
                    messageStream.Close();
                    messageStream.Dispose();
                }
            }
            return nRetValue;
        }
    }
}
