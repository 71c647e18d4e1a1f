/*
 * Holds one shared list of message sets, each with advice, success, timeout and failure text, that
 * async operations look up by AsyncOperationType. The first read of Instance builds an empty
 * instance and then calls Deserialize, which parses XML through XmlSerializer if the description
 * file exists. Because the type implements IXmlSerializable, parsing runs through ReadXml, which
 * hands each AsyncOperationsInfo element to HandleAsyncOperationsInfo. That method prefers a
 * culture-specific tag, named by GetLocalizedTagName, over the plain tag for each message, and
 * appends one AsyncOperationInfo per element. Callers then read entries through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace PelsaTor.Business
{
    public class AsyncOperations : System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Guards creation in Instance so Deserialize runs once per process; reads that find
        /// _instance already set never take the lock.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Private, so outside code reaches the object through Instance. It also sets the static
        /// XmlFilePath to the entry assembly's folder, which Deserialize then uses to find the
        /// description file.
        /// </summary>
        private AsyncOperations()
        {
            AsyncOperationsInfo = new List<AsyncOperationInfo>();
            XmlFilePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        private static AsyncOperations _instance;
        public static AsyncOperations Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        // double checked lock to prevent creating more than one instance
                        if (_instance == null)
                        {
                            // _instance is assigned before Deserialize so that callers still get
                            // this empty instance if the description file is missing; when parsing
                            // succeeds, Deserialize replaces it with the parsed object.
                            _instance = new AsyncOperations();
                            Deserialize();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the requested type, so with duplicate
        /// types the later entries are never returned; returns null when nothing matches, including
        /// when nothing was loaded.
        /// </summary>
        public AsyncOperationInfo this[AsyncOperationType operationType]
        {
            get 
            {
                foreach (AsyncOperationInfo ainfo in AsyncOperationsInfo)
                {
                    if (ainfo.OperationType == operationType)
                        return ainfo;
                }

                return null;
            }
        }

        List<AsyncOperationInfo> asyncOperationsInfo;
        /// <summary>
        /// The list that ReadXml and HandleAsyncOperationsInfo append to; the constructor starts it
        /// empty, so it is non-null unless a caller assigns null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("AsyncOperationsInfo")]
        public List<AsyncOperationInfo> AsyncOperationsInfo
        {
            get { return asyncOperationsInfo; }
            set { asyncOperationsInfo = value; }
        }

        /// <summary>
        /// Empty until the constructor sets it; when it is null or empty, Deserialize falls back to
        /// a bare file name, which resolves against the current directory.
        /// </summary>
        public static string XmlFilePath=string.Empty;
        /// <summary>
        /// Writes to AsyncOperations.xml in the current working directory, not under XmlFilePath,
        /// and serializes the static _instance rather than this object.
        /// </summary>
        public void Serialize()
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(AsyncOperations));

            using (FileStream fs = File.Create("AsyncOperations.xml"))
            {
                ser.Serialize(fs, _instance);
            }
        }

        /// <summary>
        /// Called only from Instance, inside the lock, right after the empty instance is stored.
        /// </summary>
        private static void Deserialize()
        {
            string xmlFile = "";
            if (string.IsNullOrEmpty(XmlFilePath))
                xmlFile = "AsyncOperations.xml";
            else
                xmlFile = Path.Combine(XmlFilePath, "AsyncOperations.xml");

            // A missing file is logged and leaves the empty instance in place, so the indexer
            // returns null for every type.
            if (!File.Exists(xmlFile))
            {
                PelsaTor.Common.SMTraceUtility.Info(PelsaTor.Common.SMTraceUtility.SMTraceLevel.Error,
                    "Missing Async operations description file: " + xmlFile);
                return;
            }

            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(AsyncOperations));

            // The file only has to exist: the XML parsed here is the string
            // SR_AppController.GetString returns for "AsyncOperations", encoded as UTF-8 into a
            // memory stream.
            MemoryStream tmpstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(SR_AppController.GetString("AsyncOperations")));
            // XmlSerializer builds a new object and fills it through ReadXml, and that object
            // replaces the instance created in Instance.
            _instance = ser.Deserialize(tmpstream) as AsyncOperations;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Null is the IXmlSerializable answer when no schema is supplied.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Scans every node and compares names case-insensitively. On the root element it steps one
        /// node further; each AsyncOperationsInfo start element is then consumed through its end
        /// tag by HandleAsyncOperationsInfo, which adds one entry.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
          while (reader.Read())
            {
              if (reader.IsStartElement())
              {
                if (reader.Name.ToLower() == "asyncoperations")
                  reader.Read();

                if (reader.Name.ToLower() == "AsyncOperationsInfo".ToLower())
                  HandleAsyncOperationsInfo(reader);
              }
            }
        }

        /// <summary>
        /// Writes no content, so the output of Serialize carries none of the loaded entries.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
        }

        #endregion

        /// <summary>
        /// Builds a culture-suffixed tag name from the current thread's culture. With
        /// "AdviceMessage": Chinese cultures give "AdviceMessage_zh_" followed by the three-letter
        /// Windows language name of the parent culture; nb-NO and nn-NO both give
        /// "AdviceMessage_no"; pt-BR gives "AdviceMessage_pt_br"; de-DE gives "AdviceMessage_de".
        /// Callers lower-case the result before comparing.
        /// </summary>
        static string GetLocalizedTagName(string TagName)
        {
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToLower() == "zh")
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Parent != null)
                {
                    return string.Format("{0}_{1}_{2}",
                        TagName,
                        System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName,
                        System.Threading.Thread.CurrentThread.CurrentCulture.Parent.ThreeLetterWindowsLanguageName);
                }
                else
                {
                    return string.Format("{0}_{1}_{2}",
                        TagName,
                        System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName,
                        System.Threading.Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName);
                }
            }
            else if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToLower() == "nn-no" || System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToLower() == "nb-no")
            {
                return string.Format("{0}_no", TagName);
            }
            else if (System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToLower() == "pt-br")
            {
                return string.Format("{0}_pt_br", TagName);
            }
            else
            {
                  return string.Format("{0}_{1}", TagName, System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
            }
        }

        /// <summary>
        /// Consumes one AsyncOperationsInfo element, from the node after its start tag through its
        /// end tag, and appends one AsyncOperationInfo. Message texts wait in locals until the end
        /// tag, so a localized tag wins over the plain one whichever comes first.
        /// </summary>
        private void HandleAsyncOperationsInfo(System.Xml.XmlReader reader)
        {
          string adviceMessage = null;
          string localizedAdviceMessage = null;
          string successMessage = null;
          string localizedSuccessMessage = null;
          string timeoutMessage = null;
          string localizedTimeoutMessage = null;
          string failureMessage = null;
          string localizedFailureMessage = null;
          AsyncOperationInfo ainfo = new AsyncOperationInfo();

          while (reader.Read())
          {
            // Empty elements such as <AdviceMessage/> are skipped, which leaves that message null.
            if (reader.IsStartElement() && !reader.IsEmptyElement)
            {
              if (reader.Name.ToLower() == "OperationType".ToLower())
              {
                // Steps from the start tag onto its content before reading the text.
                reader.Read();
                string operationTypeString = reader.ReadString();
                AsyncOperationType operationType = AsyncOperationType.Unknown;
                try
                {
                  // Enum.Parse is case-sensitive and also accepts numeric strings. Text that fails
                  // to parse is swallowed and leaves the type Unknown, so such an entry can only
                  // be found by looking up Unknown.
                  operationType = (AsyncOperationType)AsyncOperationType.Parse(typeof(AsyncOperationType), operationTypeString);
                }
                catch
                {
                }
                ainfo.OperationType = operationType;
              }
              else if (reader.Name.ToLower() == "AdviceMessage".ToLower())
              {
                reader.Read();
                adviceMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == GetLocalizedTagName("AdviceMessage").ToLower())
              {
                reader.Read();
                localizedAdviceMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == "SuccessMessage".ToLower())
              {
                reader.Read();
                successMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == GetLocalizedTagName("SuccessMessage").ToLower())
              {
                reader.Read();
                localizedSuccessMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == "TimeoutMessage".ToLower())
              {
                reader.Read();
                timeoutMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == GetLocalizedTagName("TimeoutMessage").ToLower())
              {
                reader.Read();
                localizedTimeoutMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == "FailureMessage".ToLower())
              {
                reader.Read();
                failureMessage = reader.ReadString();
              }
              else if (reader.Name.ToLower() == GetLocalizedTagName("FailureMessage").ToLower())
              {
                reader.Read();
                localizedFailureMessage = reader.ReadString();
              }
              
            }

            // Checked in the same pass as the start-element test; the end tag of the enclosing
            // element completes the entry. If the input ends before that tag, nothing is added.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement &&
                reader.Name.ToLower() == "AsyncOperationsInfo".ToLower())
            {
              // Localized text replaces the plain text only when its tag was present and
              // non-empty. For example, a plain "Done" with no matching localized tag stays
              // "Done".
              ainfo.AdviceMessage = (localizedAdviceMessage == null ? adviceMessage : localizedAdviceMessage);
              ainfo.SuccessMessage = (localizedSuccessMessage == null ? successMessage : localizedSuccessMessage);
              ainfo.TimeoutMessage = (localizedTimeoutMessage == null ? timeoutMessage : localizedTimeoutMessage);
              ainfo.FailureMessage = (localizedFailureMessage == null ? failureMessage : localizedFailureMessage);
              AsyncOperationsInfo.Add(ainfo);
              return;
            }
          }
        }
    }

    /// <summary>
    /// Plain holder for one operation's type and its four messages; any message missing from the
    /// XML stays null.
    /// </summary>
    public class AsyncOperationInfo
    {
        AsyncOperationType operationType;
        public AsyncOperationType OperationType
        {
            get { return operationType; }
            set { operationType = value; }
        }

        string adviceMessage;
        public string AdviceMessage
        {
            get { return adviceMessage; }
            set { adviceMessage = value; }
        }

        string successMessage;
        public string SuccessMessage
        {
            get { return successMessage; }
            set { successMessage = value; }
        }

        string timeoutMessage;
        public string TimeoutMessage
        {
            get { return timeoutMessage; }
            set { timeoutMessage = value; }
        }

        string failureMessage;
        public string FailureMessage
        {
            get { return failureMessage; }
            set { failureMessage = value; }
        }
    }
}
