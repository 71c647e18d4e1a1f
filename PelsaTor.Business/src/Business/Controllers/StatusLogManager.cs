/*
 * Reads a status log file whose path comes from the registry and presents its records as
 * DataTables, one per status type plus All, for a viewer to page through. Each manager opens two
 * read streams. A background updater thread scans backward from the end of the file to fill the
 * tables for the current date filter, and a FileSystemWatcher reads records appended later and
 * inserts them at the top, so rows run from the latest record backward. SetFilter drives the
 * updater through startUpdateSignal. Static state (path, header, the open-manager list, the abort
 * flag and the thread counter) lets ClearStatusLog and StopLogWaiting reach every manager at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PelsaTor.Common;
using Microsoft.Win32;
using System.Configuration;
using System.IO;
using System.Data;
using PelsaTor.Business;

namespace PelsaTor.Business.Controllers
{
    public class StatusLogManager : IDisposable
    {
        /// <summary>
        /// Read once in the static constructor; it stays null if the registry key or its StatusFile
        /// value is missing.
        /// </summary>
        static string statusLogPath = null;
        FileStream updaterFileStream;
        FileStream watcherFileStream;
        /// <summary>
        /// Parsed file header. It supplies HeaderLength and StatusRecordSize, which every offset
        /// calculation in this class depends on.
        /// </summary>
        static StatusLogHeader statusLogHeader = null;
        FileSystemWatcher statusLogWatcher = null;

        /// <summary>
        /// Becomes true only through the StatusLoggingEnabled getter, and is set back to false when
        /// the file is deleted.
        /// </summary>
        static bool statusLoggingEnabled = false;
        StatusRecord.StatusTypes requestedStatusType = StatusRecord.StatusTypes.All;
        DateTime? requestedStartDate, requestedEndDate;
        /// <summary>
        /// Keyed by status type. The updater thread creates one table per enum value, including
        /// All, before adding rows, and AddRow writes each record to both its own type's table and
        /// All.
        /// </summary>
        Dictionary<StatusRecord.StatusTypes, DataTable> statusTables = new Dictionary<StatusRecord.StatusTypes, DataTable>();
        /// <summary>
        /// Starts signaled, so the first updater thread scans as soon as it runs; being auto-reset,
        /// each Set releases exactly one scan.
        /// </summary>
        AutoResetEvent startUpdateSignal = new AutoResetEvent(true);

        /// <summary>
        /// Guards statusTables between the updater thread, the watcher callback and GetRow.
        /// </summary>
        object updateTableSync = new object();
        Thread updateThread = null;

        /// <summary>
        /// Set by SetFilter when the dates change; it interrupts a backward scan in progress so
        /// that the next signaled pass restarts with the new range.
        /// </summary>
        bool filterChanged = false;
        /// <summary>
        /// Per-instance stop request from Dispose; the static abortUpdate stops every instance
        /// instead.
        /// </summary>
        bool stopUpdate = false;
        /// <summary>
        /// Upper bound for the updater's scan, while requestedEndDate bounds what the watcher adds.
        /// </summary>
        DateTime updatingEndDate;

        private EventHandler<RowCountChangedEventArgs> filteredRowCountChanged;

        private EventHandler<EventArgs> logFileCreated;

        /// <summary>
        /// Each instance adds itself in the constructor and is removed in Dispose; static members
        /// walk this list to reach every manager.
        /// </summary>
        static List<StatusLogManager> openManagers = new List<StatusLogManager>();

        /// <summary>
        /// Manual-reset, so one Set wakes every waiting updater thread; ClearStatusLog resets it
        /// afterwards.
        /// </summary>
        static ManualResetEvent abortSignal = new ManualResetEvent(false);
        static bool abortUpdate = false;
        /// <summary>
        /// Number of updater threads still running; ClearStatusLog waits for it to reach zero
        /// before deleting the file.
        /// </summary>
        static int activeUpdaterCount = 0;
        /// <summary>
        /// Errors are traced and not rethrown, so a bad registry entry leaves logging disabled
        /// instead of making the type unusable.
        /// </summary>
        static StatusLogManager()
        {
            try
            {
                InitialzeStatusLog();
            }
            catch (Exception ex)
            {
                SMTraceUtility.Trace(TraceLevel.TRACE_LOG_ERRORS, ex);
            }
        }

        /// <summary>
        /// Records the file path from the registry subkey Software\PelsaTor\ followed by the
        /// ProductKey app setting, and parses the header if the file exists. Enabling logging is
        /// left to the StatusLoggingEnabled getter.
        /// </summary>
        private static void InitialzeStatusLog()
        {
            SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, "StatusLogManager.InitializeStatusLog started");
            
            statusLoggingEnabled = false;
            string productKey = ConfigurationManager.AppSettings["ProductKey"];
            // If the key is absent, statusLogPath stays null and the later File.Exists checks
            // report no file.
            RegistryKey statusLogKey = Registry.LocalMachine.OpenSubKey("Software\\PelsaTor\\" + productKey);
            if (null != statusLogKey)
            {
                statusLogPath = statusLogKey.GetValue("StatusFile") as string;
                if (null != statusLogPath)
                {
                    SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, string.Format("StatusLog Path read : {0}", statusLogPath));

                    // Trying to read the StatusLog header to validate the StatusLog version
                    try
                    {
                        if (File.Exists(statusLogPath))
                        {
                            using (FileStream fs = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                statusLogHeader = new StatusLogHeader(fs);
                            }
                        }
                    }
                    catch (StatusLogHeaderInvalidException ex)
                    {
                        SMTraceUtility.Trace(TraceLevel.TRACE_LOG_ERRORS, string.Format("StatusLog File does not exist or it's header is wrong. Exception : {0}", SMTraceUtility.FormatException(ex)));
                        // A file whose header fails validation is deleted through the service,
                        // which also marks logging as disabled.
                        if (File.Exists(statusLogPath))
                            DeleteStatusLogFile();
                    }
                }
                statusLogKey.Close();
            }
            SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, "StatusLogManager.InitializeStatusLog finished");
        }

        /// <summary>
        /// Private; instances come from GetNewInstance. Registering here is what makes each
        /// instance reachable from StatusLoggingEnabled, ClearStatusLog and StopLogWaiting.
        /// </summary>
        private StatusLogManager() 
        {
            openManagers.Add(this);
        }
        /// <summary>
        /// Creates a new instance of the StatusLogManager class and registers it with the open managers.
        /// </summary>
        /// <returns>A new instance of the StatusLogManager class</returns>
        public static StatusLogManager GetNewInstance()
        {
            return new StatusLogManager();
        }

        /// <summary>
        /// Needs statusLogPath to name an existing file, because both streams open with
        /// FileMode.Open. FileShare.ReadWrite lets the writer keep appending while they read, and
        /// the watcher reacts only to size changes of this one file.
        /// </summary>
        void InitializeReaderStreams()
        {
            statusLogWatcher = new FileSystemWatcher(Path.GetDirectoryName(statusLogPath));
            statusLogWatcher.Filter = Path.GetFileName(statusLogPath);
            statusLogWatcher.NotifyFilter = NotifyFilters.Size;
            statusLogWatcher.Changed += new FileSystemEventHandler(statusLogWatcher_Changed);

            updaterFileStream = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            watcherFileStream = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The watcher stream starts at the end so it reads only records appended after this
            // point; SetFilter repositions it later.
            watcherFileStream.Seek(0, SeekOrigin.End);
            // Starts the updater thread, which scans whenever startUpdateSignal is set.
            UpdateTable();

            if (logFileCreated != null)
                logFileCreated(this, EventArgs.Empty);
        }

        /// <summary>
        /// use this method to stop the updator thread which is reading from the file. It is needed
        /// because the file does not close while updator thread is reading the file otherwise
        /// another application can not clear the file.
        /// It also ensures that the updator thread is release before our application is exiting
        /// </summary>
        public static void StopLogWaiting()
        {
            // Iterates a copy because Dispose removes each manager from openManagers.
            StatusLogManager[] managers = openManagers.ToArray();
            foreach (StatusLogManager manager in managers)
            {
                manager.Dispose();
            }
        }
        /// <summary>
        /// This property returns true if the status log file exists. When the file is found for the first time,
        /// the reader streams of all open managers are initialized.
        /// </summary>
        public static bool StatusLoggingEnabled
        {
            get
            {
                // While logging is off, every read re-checks the file, so a log that appears after
                // startup is picked up the next time any member asks.
                if (!statusLoggingEnabled)
                {
                    statusLoggingEnabled = File.Exists(statusLogPath);
                    // The header is read here only if the static constructor did not already read
                    // it.
                    if (statusLoggingEnabled && null == statusLogHeader)
                    {
                        try
                        {
                            using (FileStream fs = new FileStream(statusLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                statusLogHeader = new StatusLogHeader(fs);
                            }
                        }
                        catch (StatusLogHeaderInvalidException ex)
                        {
                            SMTraceUtility.Trace(TraceLevel.TRACE_LOG_ERRORS, ex);
                            statusLoggingEnabled = false;
                        }
                    }
                    if (statusLoggingEnabled)
                    {
                        // Opens readers and starts an updater for every registered manager at the
                        // moment the file is first found.
                        foreach (StatusLogManager instance in openManagers)
                            instance.InitializeReaderStreams();
                    }
                }
                return statusLoggingEnabled;
            }
        }

        /// <summary>
        /// This is an event to identify when the filtered rowCount has changed. It compares the row count of the selected types
        /// Because of the way the filtering is implemented, this event also is raised when a new set of recent records are read from the file 
        /// (trigerred by the FileChanged FileSystemWatcher event)
        /// </summary>
        public event EventHandler<RowCountChangedEventArgs> FilteredRowCountChanged
        {
            add
            {
                filteredRowCountChanged += value;
            }
            remove
            {
                filteredRowCountChanged -= value;
            }
        }

        public event EventHandler<EventArgs> LogFileCreated
        {
            add
            {
                logFileCreated += value;
            }
            remove
            {
                logFileCreated -= value;
            }
        }

        public int RowsCount
        {
            get
            {
                if (StatusLoggingEnabled)
                {
                    // A type's table exists only after the updater's first pass, so before then
                    // the count is 0.
                    if (statusTables.ContainsKey(requestedStatusType))
                        return statusTables[requestedStatusType].Rows.Count;
                    else
                        return 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Runs on a watcher thread each time the file size changes.
        /// </summary>
        void statusLogWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (StatusLoggingEnabled)
            {
                try
                {
                    FileInfo info = new FileInfo(statusLogPath);
                    if (openManagers.Count == 0)
                        return;
                    // Counts only whole records between the watcher stream's position and the end
                    // of the file. For example, position 80, length 150 and record size 32 give 70
                    // / 32 = 2 records, leaving a 6-byte tail for the next event.
                    long newRecordCount = (info.Length - this.watcherFileStream.Position) / statusLogHeader.StatusRecordSize;
                    for (int index = 0; index < newRecordCount; index++)
                    {
                        StatusRecord record = new StatusRecord(this.watcherFileStream, this.watcherFileStream.Position, false, statusLogHeader.StatusRecordSize);
                        // A record past the requested end date stops the read and turns off
                        // further change events for this manager.
                        if (record.TimeStamp > this.requestedEndDate)
                        {
                            this.statusLogWatcher.EnableRaisingEvents = false;
                            break;
                        }
                        // Passing false inserts at row 0, keeping newly appended records above the
                        // rows the updater added.
                        AddRow(record, false);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates a new updater thread unless the current one has not been started yet, then
        /// starts it. The thread loops: it waits for a signal, rebuilds every table, and scans the
        /// file for the current range.
        /// </summary>
        void UpdateTable()
        {
            // A finished Thread cannot be restarted, so it is replaced with a new one.
            if (updateThread == null || updateThread.ThreadState != ThreadState.Unstarted)
            {
                this.updateThread = new Thread(() => 
                {
                    activeUpdaterCount++;
                    while (!abortUpdate && !stopUpdate)
                    {
                        // Index 0 is the global stop event and index 1 is the static abortSignal.
                        // Both end this thread, and setting abortUpdate makes every other updater
                        // leave its loop too. Index 2 is a scan request.
                        int idx = WaitHandle.WaitAny(new WaitHandle[] {ThreadingHelper.GlobalStopEvent, abortSignal, startUpdateSignal});
                        // Clearing the flag before the scan means a SetFilter call during the scan
                        // sets it again and cuts the scan short.
                        filterChanged = false;
                        if (idx < 2) // stop the thread (this method will be called again if needed)
                        {
                            abortUpdate = true;
                            break;
                        }
                        if (abortUpdate || stopUpdate)
                        {
                            break;
                        }
                        // A template with three columns, which AddRow fills in order with the
                        // timestamp, the status type as a byte and the details; each missing table
                        // gets a copy of its schema.
                        DataTable initialTable = new DataTable();
                        initialTable.Columns.AddRange(new DataColumn[] 
                    { 
                        new DataColumn("Column1"), 
                        new DataColumn("Column2"),
                        new DataColumn("Column3") 
                    });
                        lock (updateTableSync)
                        {
                            // Existing tables are emptied rather than replaced, and a table is
                            // made for every enum value, so AddRow always finds both the record's
                            // table and All.
                            foreach (StatusRecord.StatusTypes type in Enum.GetValues(typeof(StatusRecord.StatusTypes)))
                            {
                                if (statusTables.ContainsKey(type))
                                    statusTables[type].Clear();
                                else
                                {
                                    DataTable table = initialTable.Clone();
                                    statusTables.Add(type, table);
                                }
                            }
                        }

                        // Starts at the last complete record: the aligned end of the file minus
                        // one record size. With a 16-byte header and 32-byte records, length 150
                        // aligns to 144, so records are read at 112, 80, 48 and 16, and the loop
                        // then ends below the header.
                        long i = GetRecordAlignedOffset(this.updaterFileStream.Length) - statusLogHeader.StatusRecordSize;
                        DateTime timestamp = this.updatingEndDate;
                        while ((!filterChanged) && i >= statusLogHeader.HeaderLength && !abortUpdate && !stopUpdate)
                        {
                            StatusRecord record = new StatusRecord(this.updaterFileStream, i, false, statusLogHeader.StatusRecordSize);
                            timestamp = record.TimeStamp;
                            // Every record down to the header is read, but only those between the
                            // requested start and updatingEndDate are appended, so the tables fill
                            // from the end of the file backward.
                            if (timestamp >= this.requestedStartDate && timestamp <= this.updatingEndDate)
                                AddRow(record, true);
                            i -= statusLogHeader.StatusRecordSize;
                        }
                    }
                    // On exit the thread closes and drops both streams and clears updateThread, so
                    // the next SetFilter finds no live thread and calls InitializeReaderStreams
                    // again.
                    activeUpdaterCount--;
                    updaterFileStream.Close();
                    watcherFileStream.Close();
                    updaterFileStream = null;
                    watcherFileStream = null;
                    updateThread = null;
                });
                updateThread.Name = "StatusLogUpdate";
            }
            updateThread.Start();
        }

        /// <summary>
        /// The Public method used by the viewer side to retrieve a specific row index
        /// </summary>
        /// <param name="rowIndex">Index of the requested row</param>
        /// <returns>If the rowIndex is valid returns the content of the requested row, otherwise null</returns>
        public DataRow GetRow(int rowIndex)
        {
            // An index at or beyond the current type's row count gives null after a warning trace,
            // and so does a missing log.
            if (StatusLoggingEnabled)
            {
                lock (updateTableSync)
                {
                    DataTable table = statusTables[this.requestedStatusType];
                    int rc = table.Rows.Count;
                    if (rc > rowIndex)
                        return statusTables[this.requestedStatusType].Rows[rowIndex];
                }
                SMTraceUtility.Trace(TraceLevel.TRACE_LOG_WARNINGS, new StatusLogIvalidRowException());
                return null;
            }
            else
            {
                SMTraceUtility.Trace(TraceLevel.TRACE_LOG_WARNINGS, new StatusLogDoesnExistException());
                return null;
            }
        }


        #region Filter Methods

        /// <summary>
        /// With updaterIsAdding true, rows are appended as the backward scan reaches older records;
        /// with false, new records from the watcher are inserted at the top. Tables for the
        /// record's type and for All must already exist.
        /// </summary>
        void AddRow(StatusRecord statusRecord, bool updaterIsAdding)
        {
            bool countChanged;
            lock (updateTableSync)
            {
                object[] allItems = new object[] { statusRecord.TimeStamp, (byte)statusRecord.StatusType, statusRecord.Details };
                DataRow thisTypeRow = statusTables[statusRecord.StatusType].NewRow();
                thisTypeRow.ItemArray = allItems;

                DataRow allRow = statusTables[StatusRecord.StatusTypes.All].NewRow();
                allRow.ItemArray = allItems;

                if (updaterIsAdding)
                {
                    statusTables[StatusRecord.StatusTypes.All].Rows.Add(allRow);
                    statusTables[statusRecord.StatusType].Rows.Add(thisTypeRow);
                }
                else
                {
                    statusTables[StatusRecord.StatusTypes.All].Rows.InsertAt(allRow, 0);
                    statusTables[statusRecord.StatusType].Rows.InsertAt(thisTypeRow, 0);
                }
                // The count the viewer sees changes only if the record belongs to the table it is
                // showing: either All or the record's own type.
                countChanged = this.requestedStatusType == StatusRecord.StatusTypes.All || statusRecord.StatusType == this.requestedStatusType;
            }
            // Raised outside the lock, so a handler that reads rows through GetRow on another
            // thread cannot deadlock.
            if (countChanged && null != this.filteredRowCountChanged)
                this.filteredRowCountChanged(this, new RowCountChangedEventArgs(this.RowsCount));
        }

        /// <summary>
        /// Rounds a file offset down to a record boundary after the header; offsets inside the
        /// header give HeaderLength. With a 16-byte header and 32-byte records, offset 85 leaves 69
        /// record bytes with remainder 5, so 80 is returned, and offset 16 returns 16.
        /// </summary>
        long GetRecordAlignedOffset(long offset)
        {
            long positionInFile=0;
            if (offset < statusLogHeader.HeaderLength)
                positionInFile = statusLogHeader.HeaderLength;
            else
            {
                long recordsTotalSize = offset - statusLogHeader.HeaderLength;
                long remainder = recordsTotalSize % statusLogHeader.StatusRecordSize;
                long alignedSize = recordsTotalSize - remainder;
                positionInFile = (offset > statusLogHeader.HeaderLength) ? offset - remainder : statusLogHeader.HeaderLength;
            }
            return positionInFile;
        }

        /// <summary>
        /// Binary search over the file. It returns the last record's offset on an exact match with
        /// that record, or the aligned offset whose record is later than timeStamp while the
        /// preceding record is earlier. It returns -1 when the file holds no records or no such
        /// boundary is found.
        /// </summary>
        long FindOffsetForDateTime(DateTime timeStamp)
        {
            FileInfo info = new FileInfo(statusLogPath);
            long lowerBound = 0;
            long upperBound = info.Length;
            if (upperBound <= statusLogHeader.HeaderLength) return -1;
            long fileEnd = GetRecordAlignedOffset(upperBound) - statusLogHeader.StatusRecordSize;
            StatusRecord record = new StatusRecord(updaterFileStream, fileEnd, true, statusLogHeader.StatusRecordSize);
            if (timeStamp == record.TimeStamp) return fileEnd;
            // Each pass halves the byte range and compares the records on both sides of the
            // aligned midpoint.
            while (lowerBound < upperBound - statusLogHeader.StatusRecordSize)
            {
                long middle = (lowerBound + upperBound) / 2;
                long lowerBoundAligned = GetRecordAlignedOffset(lowerBound);
                long midAligned = GetRecordAlignedOffset(middle);
                if (midAligned < statusLogHeader.StatusRecordSize)
                {
                    break;
                }
                StatusRecord midStartRecord = new StatusRecord(updaterFileStream, midAligned, true, statusLogHeader.StatusRecordSize);
                StatusRecord midEndRecord = new StatusRecord(updaterFileStream, midAligned - statusLogHeader.StatusRecordSize,
                    true, statusLogHeader.StatusRecordSize);
                if (midStartRecord.TimeStamp > timeStamp && midEndRecord.TimeStamp < timeStamp) return midAligned;
                if (timeStamp > midStartRecord.TimeStamp) lowerBound = middle;
                else upperBound = middle;
            }
            return -1;
        }

        /// <summary>
        /// Applies a status type and an optional date range. It reopens the readers if the updater
        /// has ended, fixes the bounds for both the scan and the watcher, and wakes the updater
        /// only when the dates changed.
        /// </summary>
        public void SetFilter(StatusRecord.StatusTypes statusType, DateTime? startDate, DateTime? endDate)
        {
            if (StatusLoggingEnabled)
            {
                if (null == this.updateThread || !updateThread.IsAlive)
                    InitializeReaderStreams();

                // A scan is requested when either date is open or differs from the current one.
                // Changing only the type needs no scan, because every type's table already holds
                // the same date range.
                this.filterChanged = (!startDate.HasValue || !endDate.HasValue ||
                    (startDate != this.requestedStartDate) || (endDate != this.requestedEndDate)); 

                StatusRecord firstRecord = null;
                if (this.updaterFileStream.Length > statusLogHeader.HeaderLength)
                {
                    firstRecord = new StatusRecord(this.updaterFileStream, statusLogHeader.HeaderLength, true, statusLogHeader.StatusRecordSize);
                    // The start is clamped to the first record's time; an empty file gives
                    // DateTime.MaxValue, so no record can pass the start test.
                    if (startDate.HasValue)
                        this.requestedStartDate = (startDate.Value > firstRecord.TimeStamp) ? startDate : firstRecord.TimeStamp;
                    else
                        this.requestedStartDate = firstRecord.TimeStamp;

                }
                else
                    this.requestedStartDate = DateTime.MaxValue;

                this.requestedStatusType = statusType;

                long nextRecordOffset = GetRecordAlignedOffset(this.updaterFileStream.Length);
                StatusRecord lastSavedRecord = null;
                if (this.updaterFileStream.Length > statusLogHeader.HeaderLength)
                {
                    this.updaterFileStream.Seek(statusLogHeader.StatusRecordSize, SeekOrigin.End);
                    lastSavedRecord = new StatusRecord(this.updaterFileStream,
                        GetRecordAlignedOffset(this.updaterFileStream.Length) - statusLogHeader.StatusRecordSize,
                        true, statusLogHeader.StatusRecordSize);
                    this.updatingEndDate = lastSavedRecord.TimeStamp;
                }
                // updatingEndDate becomes the earlier of endDate and the last record's time, or
                // DateTime.MinValue when the file holds no records.
                if (null != lastSavedRecord)
                {
                    if (endDate == null || (endDate != null && endDate.Value > lastSavedRecord.TimeStamp))
                        this.updatingEndDate = lastSavedRecord.TimeStamp;
                    else
                        this.updatingEndDate = endDate.Value;
                }
                else
                    this.updatingEndDate = DateTime.MinValue;

                // The watcher resumes from the aligned end of the records present at this moment.
                this.watcherFileStream.Seek(nextRecordOffset, SeekOrigin.Begin);

                // An open end keeps change events on. A fixed end keeps them on only while it lies
                // after the last record, or after the current time when the file is empty.
                if (null == endDate)
                {
                    this.statusLogWatcher.EnableRaisingEvents = true;
                    this.requestedEndDate = DateTime.MaxValue;
                }
                else
                {
                    this.requestedEndDate = endDate.Value;
                    this.statusLogWatcher.EnableRaisingEvents = (null != lastSavedRecord && this.requestedEndDate > lastSavedRecord.TimeStamp ||
                        null == lastSavedRecord && this.requestedEndDate > DateTime.Now);
                }

                // Only a changed date range wakes the updater.
                if (filterChanged)
                    startUpdateSignal.Set();
            }
            else
            {
                SMTraceUtility.Trace(TraceLevel.TRACE_LOG_WARNINGS, new StatusLogDoesnExistException());
            }
        }
        #endregion

        /// <summary>
        /// Records are written by ServiceController, not through this class's streams.
        /// </summary>
        public static void WriteStatusRecord(StatusRecord.StatusTypes statusType, string details)
        {
            ServiceController.Instance.WriteStatusRecord(statusType, details);
        }

        public static void WriteStatusRecord(DateTime timeStamp, StatusRecord.StatusTypes statusType, string details)
        {
        }

        /// <summary>
        /// Stops every updater through the static abort flag and signal, and waits up to 10 polls
        /// of 100 ms (about one second) for all of them to exit. Only then does it empty every
        /// manager's tables and delete the file through the service; if an updater is still running
        /// after that, nothing is cleared.
        /// </summary>
        public static void ClearStatusLog()
        {
            if (StatusLoggingEnabled)
            {
                abortUpdate = true;
                abortSignal.Set();
                int waitCounter = 0;
                while (waitCounter++ < 10 && activeUpdaterCount > 0)
                    Thread.Sleep(100);
                if (activeUpdaterCount == 0)
                {
                    foreach (StatusLogManager manager in openManagers)
                        manager.ClearStatusTables();

                    DeleteStatusLogFile();
                    // Resets the abort state so updater threads created afterwards run normally.
                    abortSignal.Reset();
                    abortUpdate = false;
                }
            }
            else
            {
                SMTraceUtility.Trace(TraceLevel.TRACE_LOG_WARNINGS, new StatusLogDoesnExistException());
            }
        }
        /// <summary>
        /// Clearing statusLoggingEnabled makes the next StatusLoggingEnabled read look for the file
        /// again and reopen the readers when it reappears.
        /// </summary>
        private static void DeleteStatusLogFile()
        {
            ServiceController.Instance.ClearStatusLog();
            statusLoggingEnabled = false;
        }
        /// <summary>
        /// Empties the rows but keeps the tables and their columns, so AddRow can keep writing to
        /// them.
        /// </summary>
        public void ClearStatusTables()
        {
            foreach (DataTable table in statusTables.Values)
                table.Clear();
        }

        #region IDisposable Members
        /// <summary>
        /// Asks this manager's updater to stop, after which the thread closes both streams.
        /// Removing the manager from openManagers keeps the static members from reaching it.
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
        #endregion
    }
}
