/*
 * Loads connection history records from an XML file once, when the repository is built, and hands
 * out copies of that list. The file is read with DTD processing ignored and no resolver, and each
 * "record" under the "SMLog" root becomes a ConnectionLogRecord. Any parse failure is traced and
 * followed by a request to clear the stored connection log, and the repository then stays empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public class ConnectionLogRepository
    {
        /// <summary>
        /// Filled only by the constructor and not changed afterwards in this class.
        /// </summary>
        private List<ConnectionLogRecord> _logs;
        public ConnectionLogRepository(string logPath)
        {
            _logs = LoadLogs(logPath);
        }

        private static List<ConnectionLogRecord> LoadLogs(string logPath)
        {
            List<ConnectionLogRecord> logList = new List<ConnectionLogRecord>();

            // A missing file is not an error: the empty list created above is returned.
            if (File.Exists(logPath))
            {
                try
                {
                    using (XmlReader reader = new XmlTextReader(logPath) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
                    {
                        // A missing or malformed child in any record throws from int.Parse or an
                        // explicit XElement cast and lands in the catch, so one bad record
                        // discards the whole log.
                        IEnumerable<ConnectionLogRecord> logs
                            = from connectionLogRecord in XDocument.Load(reader).Element("SMLog").Elements("record")
                              select ConnectionLogRecord.CreateConnectionLogRecord(
                                  (TechnologyType)int.Parse((string)connectionLogRecord.Element("connectionType")),
                                   (DateTime)connectionLogRecord.Element("connectTime"),
                                   (string)connectionLogRecord.Element("IP"),
                                   (int)connectionLogRecord.Element("duration"),
                                   (ulong)connectionLogRecord.Element("bytesIn"),
                                   (ulong)connectionLogRecord.Element("bytesOut"));

                        // The query is deferred, so parsing actually runs here, still inside the
                        // try.
                        logList = logs.ToList();

                        logs = null;
                    }
                }
                catch (Exception ex)
                {
                    SMTraceUtility.Trace((int)SMTraceLevel.Error, String.Format("Error Parsing LoadLogs: {0}", SMTraceUtility.FormatException(ex)));
                    // Always clear out the log to prevent seeing this error again
                    ApplicationManager.ServiceController.ClearConnectionLog();
                }
            }

            return logList;
        }

        public List<ConnectionLogRecord> GetLogs()
        {
            // Callers get a shallow copy, so adding or removing items does not change the
            // repository's list.
            return new List<ConnectionLogRecord>(_logs);
        }
    }
}
