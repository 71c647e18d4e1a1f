/*
 * Reads a status log file into per-status-type DataTables, newest record first. The file is a
 * header followed by records of one fixed size, read as if ordered by time. The file path comes
 * from the registry when the type loads. The header, the enabled flag and the list of open
 * managers are static and shared by every instance. Once the file exists, each manager opens two
 * read streams: a background updater thread rebuilds the tables by walking the file backwards
 * whenever SetFilter changes the dates, and a FileSystemWatcher puts later-written records at the
 * top.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelsaTor.Common;
using System.Data;
using System.Threading;
using System.Configuration;
using PelsaTor.Presentation.Profile;
using PelsaTor.Control;

namespace PelsaTor.Presentation
{
    public class StatusLogManager : IDisposable
    {
        /// <summary>
        /// Full path of the log file, read from the registry value StatusFile; it stays null when
        /// the key or value is absent.
        /// </summary>
        private static string statusLogPath;
        /// <summary>
        /// Read by the updater thread, which seeks to record offsets walking backwards from the
        /// end.
        /// </summary>
        private FileStream updaterFileStream;
        /// <summary>
        /// Read by the watcher handler, which reads forward from the end of the file as it stood at
        /// the last SetFilter.
        /// </summary>
        private FileStream watcherFileStream;
        /// <summary>
        /// Shared header that supplies HeaderLength and StatusRecordSize for every offset
        /// calculation; it is reread whenever logging becomes enabled.
        /// </summary>
        private static StatusLogHeader statusLogHeader;
        private static bool statusLoggingEnabled = false;
        /// <summary>
        /// Every manager not yet disposed; when logging becomes enabled, each of them opens its
        /// reader streams.
        /// </summary>
        private static List<StatusLogManager> openManagers = new List<StatusLogManager>();
        private FileSystemWatcher statusLogWatcher;
        private StatusRecord.StatusTypes requestedStatusType = StatusRecord.StatusTypes.All;
        private DateTime? requestedStartDate;
        private DateTime? requestedEndDate;
        /// <summary>
        /// One table per StatusTypes value, rebuilt by the updater. Every record goes into its own
        /// type's table and into the All table, so changing only the type filter needs no rebuild.
        /// </summary>
        private Dictionary<StatusRecord.StatusTypes, DataTable> statusTables = new Dictionary<StatusRecord.StatusTypes, DataTable>();

        public event EventHandler<RowCountChangedEventArgs> FilteredRowCountChanged;
        public event EventHandler<EventArgs> LogFileCreated;

        /// <summary>
        /// Upper time bound for the updater's backward walk: the earlier of the requested end date
        /// and the last record's timestamp.
        /// </summary>
        private DateTime updatingEndDate;
        private Thread updateThread;
        /// <summary>
        /// Created already signalled, so a new updater thread starts its first rebuild immediately.
        /// </summary>
        private AutoResetEvent startUpdateSignal = new AutoResetEvent(true);
        /// <summary>
        /// Static, so one Set in ClearStatusLog wakes every manager's updater at once.
        /// </summary>
        private static ManualResetEvent abortSignal = new ManualResetEvent(false);
        private bool filterChanged = false;
        private static bool abortUpdate = false;
        private bool stopUpdate = false;
        /// <summary>
        /// Updater threads still running; ClearStatusLog polls it before deleting the file.
        /// </summary>
        private static int activeUpdaterCount = 0;

        /// <summary>
        /// Guards statusTables between the updater thread, the watcher callback and callers of
        /// GetRow.
        /// </summary>
        private object updateTableSync = new object();
        
        static StatusLogManager()
        {
            InitialzeStatusLog();
        }

        /// <summary>
        /// A file whose header fails to parse is deleted here. A missing file is left alone, and
        /// logging stays disabled until StatusLoggingEnabled finds it.
        /// </summary>
        private static void InitialzeStatusLog()
        {
            SMTraceUtility.Info(TraceArea.StatusLog, "StatusLogManager.InitializeStatusLog started");
            statusLoggingEnabled = false;
            string productKey = ConfigurationManager.AppSettings["ProductKey"];
            // The subkey name ends with the ProductKey app setting; with no such key,
            // statusLogPath stays null and logging never becomes enabled.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\PelsaTor\\" + productKey))
            {
                if (key != null)
                {
                    statusLogPath = key.GetValue("StatusFile") as string;
                    if (statusLogPath != null)
                    {
                        SMTraceUtility.Info(TraceArea.StatusLog, string.Format("StatusLog Path read : {0}", statusLogPath));
                        try
                        {
                            if (File.Exists(statusLogPath))
                            {
                                using (FileStream logFile = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    statusLogHeader = new StatusLogHeader(logFile);
                                }                                
                            }
                        }
                        catch (StatusLogHeaderInvalidException slHeadInvEx)
                        {
                            SMTraceUtility.Trace(TraceArea.StatusLog, string.Format("StatusLog File does not exist or it's header is wrong. Exception : {0}",SMTraceUtility.FormatException(slHeadInvEx)));
                            if (File.Exists(statusLogPath))
                            {
                                DeleteStatusLogFile();
                            }
                        }
                    }
                }
            }
            SMTraceUtility.Info(TraceArea.StatusLog, "StatusLogManager.InitializeStatusLog finished");
        }

        public StatusLogManager()
        {
            openManagers.Add(this);
        }

        /// <summary>
        /// Called when logging first becomes enabled, or from SetFilter when no updater thread is
        /// alive. The watcher only reacts to size changes of the one log file, and it stays idle
        /// until SetFilter sets EnableRaisingEvents. The watcher stream starts at the end of the
        /// file, so existing records come only from the updater.
        /// </summary>
        private void InitializeReaderStreams()
        {
            statusLogWatcher = new FileSystemWatcher(Path.GetDirectoryName(statusLogPath));
            statusLogWatcher.Filter = Path.GetFileName(statusLogPath);
            statusLogWatcher.NotifyFilter = NotifyFilters.Size;
            statusLogWatcher.Changed += new FileSystemEventHandler(statusLogWatcher_Changed);

            updaterFileStream = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            watcherFileStream = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            watcherFileStream.Seek(0, SeekOrigin.End);

            UpdateTable();

            if (LogFileCreated != null)
                LogFileCreated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Once true, the getter returns the cached flag until DeleteStatusLogFile resets it. While
        /// false, each call checks for the file (File.Exists gives false for a null path). On
        /// finding it, the getter reads the header and then opens reader streams for every open
        /// manager.
        /// </summary>
        public static bool StatusLoggingEnabled
        {
            get 
            {
                if (statusLoggingEnabled == false)
                {
                    statusLoggingEnabled = File.Exists(StatusLogManager.statusLogPath);
                    if (statusLoggingEnabled == true)
                    {
                        try
                        {
                            using (FileStream logFile = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                statusLogHeader = new StatusLogHeader(logFile);
                            }
                        }
                        catch (Exception)
                        {
                            // A header not yet written whole is read again on the next check.
                            statusLoggingEnabled = false;
                            return false;
                        }
                        foreach (StatusLogManager manager in openManagers)
                        {
                            manager.InitializeReaderStreams();
                        }
                    }
                }
                return statusLoggingEnabled;   
            }
        }

        private void statusLogWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (StatusLogManager.StatusLoggingEnabled == true)
            {
                    try
                    {
                        FileInfo logFileInfo = new FileInfo(statusLogPath);
                        if (openManagers.Count == 0)
                            return;

                        // Integer division counts only whole new records. For example, a length of
                        // 1000, a position of 800 and a record size of 64 give 3 records, and the
                        // 8 leftover bytes wait for the next change.
                        long newRecordCount = (logFileInfo.Length - watcherFileStream.Position) / statusLogHeader.StatusRecordSize;
                        for (long i = 0; i < newRecordCount; i++)
                        {
                            StatusRecord record = new StatusRecord(watcherFileStream, watcherFileStream.Position, false, statusLogHeader.StatusRecordSize);
                            // A record past the requested end date switches the watcher off; the
                            // DateTime? comparison is false while requestedEndDate is null, so no
                            // record stops it then.
                            if (record.TimeStamp > requestedEndDate)
                            {
                                statusLogWatcher.EnableRaisingEvents = false;
                                break;
                            }
                            // Passing false puts each new record at index 0, so the newest stays
                            // first.
                            AddRow(record, false);
                        }
                    }
                    catch
                    {
                    }
            }
        }

        /// <summary>
        /// Reuses an updater thread only if it was never started; otherwise it builds a new one.
        /// The thread's loop waits for either signal, rebuilds the tables, and exits on abort or
        /// stop. On exit it closes both streams and clears updateThread, so SetFilter reopens them
        /// next time.
        /// </summary>
        private void UpdateTable()
        {
            if (updateThread == null || updateThread.ThreadState != ThreadState.Unstarted)
            {
                updateThread = new Thread(delegate()
                    {
                        activeUpdaterCount++;
                        while (abortUpdate == false && stopUpdate == false)
                        {
                            WaitHandle.WaitAny(new WaitHandle[] { abortSignal, startUpdateSignal });
                            // Cleared before the walk. A SetFilter call during the walk sets it
                            // again, ending the walk; its startUpdateSignal.Set then starts
                            // another pass.
                            filterChanged = false;
                            if (abortUpdate == true || stopUpdate == true)
                                break;
                            DataTable table = new DataTable();
                            table.Columns.AddRange(new DataColumn[] {
                                new DataColumn("Column1"), 
                                new DataColumn("Column2"), 
                                new DataColumn("Column3") });
                            // Tables are cleared in place rather than replaced, so rows already
                            // handed out by GetRow belong to the same table objects.
                            lock (updateTableSync)
                            {
                                foreach (StatusRecord.StatusTypes statusType in Enum.GetValues(typeof(StatusRecord.StatusTypes)))
                                {
                                    if (statusTables.ContainsKey(statusType))
                                        statusTables[statusType].Clear();
                                    else
                                    {
                                        DataTable clone = table.Clone();
                                        statusTables.Add(statusType, clone);
                                    }
                                }
                            }
                            // Starts at the last whole record and walks back one record size at a
                            // time to the first record after the header. Appending as it goes
                            // leaves the tables newest first.
                            long offset = GetRecordAlignedOffset(updaterFileStream.Length) - statusLogHeader.StatusRecordSize;
                            DateTime timeStamp = updatingEndDate;
                            while (filterChanged == false && offset >= statusLogHeader.HeaderLength && abortUpdate == false && stopUpdate == false)
                            {
                                StatusRecord logRecord = new StatusRecord(updaterFileStream, offset, false, statusLogHeader.StatusRecordSize);
                                timeStamp = logRecord.TimeStamp;
                                // Records outside [requestedStartDate, updatingEndDate] are
                                // skipped but still walked over, so the whole file is read on
                                // every rebuild.
                                if (timeStamp >= requestedStartDate && timeStamp <= updatingEndDate)
                                {
                                    AddRow(logRecord, true);
                                }
                                offset -= statusLogHeader.StatusRecordSize;
                            }
                        }
                        activeUpdaterCount--;

                        updaterFileStream.Close();
                        watcherFileStream.Close();

                        updaterFileStream = null;
                        watcherFileStream = null;
                        updateThread = null;
                    }
                );
                updateThread.Name = "StatusLogUpdate";
            }
            updateThread.Start();
        }

        /// <summary>
        /// Counts rows in the table for the current type filter; it returns 0 when logging is
        /// disabled or the tables are not built yet.
        /// </summary>
        public int RowsCount
        {
            get
            {
                if (StatusLoggingEnabled == true)
                {
                    if (statusTables.ContainsKey(requestedStatusType))
                        return statusTables[requestedStatusType].Rows.Count;
                    else
                        return 0;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Index 0 is the newest record. Throws StatusLogDoesnExistException when logging is
        /// disabled, and StatusLogIvalidRowException when the index is not below the current count.
        /// </summary>
        public DataRow GetRow(int rowIndex)
        {
            if (StatusLoggingEnabled == false)
            {
                throw new StatusLogDoesnExistException();
            }

            lock (updateTableSync)
            {
                DataTable table = statusTables[requestedStatusType];
                int count = table.Rows.Count;

                if (count > rowIndex)
                {
                    return statusTables[requestedStatusType].Rows[rowIndex];
                }
                else
                {
                    throw new StatusLogIvalidRowException();
                }
            }

        }


        private void AddRow(StatusRecord statusRecord, bool updaterIsAdding)
        {
            bool countChanged;
            lock (updateTableSync)
            {
                // Row values follow the three generic columns: timestamp, status type as a byte,
                // and details.
                object[] row = new object[] { statusRecord.TimeStamp, (byte)statusRecord.StatusType, statusRecord.Details };
                // Tables exist for every enum value only after the updater's first pass; before
                // that, or for a value outside the enum, this throws.
                if (statusTables.ContainsKey(statusRecord.StatusType) == false)
                {
                    SMTraceUtility.Info(TraceArea.StatusLog,"Unrecognized StatustType value. Check StatusTypes and eStatusType enums mapping");
                    throw new KeyNotFoundException();
                }
                DataRow specificRow = statusTables[statusRecord.StatusType].NewRow();
                specificRow.ItemArray = row;
                DataRow allRow = statusTables[StatusRecord.StatusTypes.All].NewRow();
                allRow.ItemArray = row;

                if (updaterIsAdding == true)
                {
                    statusTables[StatusRecord.StatusTypes.All].Rows.Add(allRow);
                    statusTables[statusRecord.StatusType].Rows.Add(specificRow);
                }
                else
                {
                    statusTables[StatusRecord.StatusTypes.All].Rows.InsertAt(allRow, 0);
                    statusTables[statusRecord.StatusType].Rows.InsertAt(specificRow, 0);
                }

                // The event fires only when the new row is visible under the current type filter.
                countChanged = this.requestedStatusType == StatusRecord.StatusTypes.All || statusRecord.StatusType == requestedStatusType;
            }
            // Raised outside the lock, so a handler that reads rows through GetRow on another
            // thread cannot deadlock.
            if (countChanged && FilteredRowCountChanged != null)
                FilteredRowCountChanged(this, new RowCountChangedEventArgs(this.RowsCount));
        }

        /// <summary>
        /// Rounds an offset down to a record boundary after the header; anything inside the header
        /// maps to the header length. With a header of 32 and records of 64, offset 200 gives 168,
        /// minus 40, plus 32, which is 160.
        /// </summary>
        private long GetRecordAlignedOffset(long offset)
        {
            long result = 0;
            if (offset < statusLogHeader.HeaderLength)
                result = statusLogHeader.HeaderLength;
            else
            {
                long difference = offset - statusLogHeader.HeaderLength;
                long arrangedDifferece = ((difference) - ((difference) % statusLogHeader.StatusRecordSize));
                result = arrangedDifferece + statusLogHeader.HeaderLength;
            }


            return result;
        }

        /// <summary>
        /// Bisects the byte range for the record whose timestamp is later than the target while the
        /// one before it is earlier. It returns the last record's offset on an exact match, and -1
        /// when the file holds no records or no such boundary is found.
        /// </summary>
        private long FindOffsetForDateTime(DateTime timeStamp)
        {
            FileInfo logfileinfo = new FileInfo(statusLogPath);
            long left = 0;
            long right = logfileinfo.Length;

            if (right <= statusLogHeader.HeaderLength)
                return -1;

            long rightOffset = GetRecordAlignedOffset(right) - statusLogHeader.StatusRecordSize;
            DateTime rightTimeStamp = new StatusRecord(updaterFileStream, rightOffset, true, statusLogHeader.StatusRecordSize).TimeStamp;
            if (timeStamp == rightTimeStamp)
                return rightOffset;

            while (left < right - statusLogHeader.StatusRecordSize)
            {
                long middle = (left + right) / 2;

                long leftOffset = GetRecordAlignedOffset(left);
                long offsetToCheck = GetRecordAlignedOffset(middle);
                if (offsetToCheck < statusLogHeader.StatusRecordSize)
                    break;

                DateTime offsetTimeStamp = new StatusRecord(updaterFileStream, offsetToCheck, true, statusLogHeader.StatusRecordSize).TimeStamp;
                DateTime offsetBeforeTimeStamp = new StatusRecord(updaterFileStream, offsetToCheck - statusLogHeader.StatusRecordSize, true, statusLogHeader.StatusRecordSize).TimeStamp;
                if (offsetTimeStamp > timeStamp && offsetBeforeTimeStamp < timeStamp)
                    return offsetToCheck;
                
                if (timeStamp > offsetTimeStamp)
                    left = middle;
                else
                    right = middle;
            }

            return -1;
        }
        

        /// <summary>
        /// Throws StatusLogDoesnExistException when logging is disabled, and reopens the streams
        /// when no updater thread is alive. It records the new range and type, positions the
        /// watcher, and signals a rebuild only when the dates changed.
        /// </summary>
        public void SetFilter(StatusRecord.StatusTypes statusType, DateTime? startDate, DateTime? endDate)
        {
            if (StatusLoggingEnabled == false)
            {
                throw new StatusLogDoesnExistException();
            }

            if (updateThread == null || updateThread.IsAlive == false)
            {
                InitializeReaderStreams();
            }

            // A rebuild is needed unless both dates are given and equal the current ones; any null
            // date always forces one.
            filterChanged = ((startDate.HasValue && endDate.HasValue) && (startDate == requestedStartDate && endDate == requestedEndDate)) == false;
            StatusRecord firstRecord = null;
            if (updaterFileStream.Length > statusLogHeader.HeaderLength)
            {                            
                firstRecord = new StatusRecord(updaterFileStream, statusLogHeader.HeaderLength, true, statusLogHeader.StatusRecordSize);
                if (startDate.HasValue)
                {
                    // The start date is raised to the first record's timestamp when it is earlier.
                    // With no records it becomes MaxValue, so the updater matches nothing.
                    this.requestedStartDate = (startDate.Value > firstRecord.TimeStamp) ? startDate.Value : this.requestedStartDate = firstRecord.TimeStamp;
                }
                else
                {
                    requestedStartDate = firstRecord.TimeStamp;
                }
            }
            else
            {
                requestedStartDate = DateTime.MaxValue;
            }

            requestedStatusType = statusType;

            long watcherSeek = GetRecordAlignedOffset(updaterFileStream.Length);
            StatusRecord lastStatusRecord = null;
            if (updaterFileStream.Length > statusLogHeader.HeaderLength)
            {
                updaterFileStream.Seek(statusLogHeader.StatusRecordSize, SeekOrigin.End);
                lastStatusRecord = new StatusRecord(updaterFileStream, GetRecordAlignedOffset(updaterFileStream.Length) - statusLogHeader.StatusRecordSize, true, statusLogHeader.StatusRecordSize);
                updatingEndDate = lastStatusRecord.TimeStamp;
            }

            if (lastStatusRecord != null)
            {
                // A missing end date, or one later than the last record, is capped at the last
                // record's timestamp; an empty file gives MinValue.
                if (endDate.HasValue == false || (endDate.HasValue == true && endDate.Value > lastStatusRecord.TimeStamp))
                {
                    updatingEndDate = lastStatusRecord.TimeStamp;
                }
                else
                {
                    updatingEndDate = endDate.Value;
                }
            }
            else
            {
                updatingEndDate = DateTime.MinValue;
            }

                // The watcher stream resumes at the last whole record boundary, so records
                // appended later reach the top of the tables and are not counted twice.
                watcherFileStream.Seek(watcherSeek, SeekOrigin.Begin);
            
            // An open-ended filter always watches. A bounded one watches only if its end lies
            // after the last record, or after the current time when the file is empty.
            if (endDate.HasValue == false)
            {
                statusLogWatcher.EnableRaisingEvents = true;
                requestedEndDate = DateTime.MaxValue;
            }
            else
            {
                requestedEndDate = endDate.Value;

                statusLogWatcher.EnableRaisingEvents = (lastStatusRecord != null && requestedEndDate > lastStatusRecord.TimeStamp) || (lastStatusRecord == null && requestedEndDate > DateTime.Now);
            }

            if (filterChanged)
                startUpdateSignal.Set();
        }

        /// <summary>
        /// Sends a LogStatus message carrying the type and details through
        /// ApplicationController.Instance; the returned status is discarded.
        /// </summary>
        public static void WriteStatusRecord(StatusRecord.StatusTypes statusType, string details)
        {
            SMApplicationMessage logWriteMessage = new SMApplicationMessage();

		    logWriteMessage.TypeId = "LogStatus";

            LogStatus logStatus = new LogStatus();
            logStatus.StatusType = (int)statusType;
            logStatus.Details = details;

            logWriteMessage.Param = logStatus;

            ApplicationController.Instance.SubmitCommand(ref logWriteMessage);
        }
        

        public static void WriteStatusRecord(DateTime timeStamp, StatusRecord.StatusTypes statusType, string details)
        {
        }

        /// <summary>
        /// Throws StatusLogDoesnExistException if logging is disabled. Otherwise it wakes every
        /// updater thread through the shared abort signal and waits up to ten 100 ms sleeps for all
        /// of them to exit. Only if none remains are the tables cleared and the file deleted. If a
        /// thread is still running it returns without clearing anything, and the abort flag stays
        /// set.
        /// </summary>
        public static void ClearStatusLog()
        {
            if (StatusLoggingEnabled)
            {
                abortUpdate = true;
                abortSignal.Set();
                int tries = 0;
                while (tries++ < 10)
                {
                    if (activeUpdaterCount == 0)
                        break;
                    Thread.Sleep(100);
                }
                if (activeUpdaterCount == 0)
                {
                    foreach (StatusLogManager manager in openManagers)
                    {
                        manager.ClearStatusTables();
                    }
                    DeleteStatusLogFile();
                    abortSignal.Reset();
                    abortUpdate = false;
                }
                return;
            }
            else
            {
                throw new StatusLogDoesnExistException();
            }

        }

        /// <summary>
        /// Deletion is handed to ApplicationController.Log. Resetting the flag makes the next
        /// StatusLoggingEnabled check look for the file and reread its header.
        /// </summary>
        private static void DeleteStatusLogFile()
        {
            ApplicationController.Log.ClearStatusLog();
            statusLoggingEnabled = false;
        }

        /// <summary>
        /// Empties every type table in place; it is called for each open manager before the file is
        /// deleted.
        /// </summary>
        public void ClearStatusTables()
        {
            foreach (DataTable table in statusTables.Values)
            {
                table.Clear();
            }
        }
        /// <summary>
        /// The updater thread is stopped only while logging is enabled; signalling it lets its wait
        /// return and see stopUpdate. Removal from openManagers keeps this instance from being
        /// reopened when logging is enabled again.
        /// </summary>
        public void Dispose()
        {
            if (StatusLoggingEnabled)
            {
                stopUpdate = true;
                startUpdateSignal.Set();
            }
            openManagers.Remove(this);
        }
    }
}
