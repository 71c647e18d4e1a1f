/*
 * Backs a WPF status-log window: it shows rows from a StatusLogManager, re-queries them when the
 * date range or connection filter changes, clears them, and exports them to a text file after a
 * system report. The constructor creates the manager and subscribes to its FilteredRowCountChanged
 * event, and the handler copies the manager's last row into the observable LogRecords collection
 * on the window's dispatcher. Filter empties that collection and gives the manager a new status
 * type and time window, so rows come back only through that handler. Export joins the static
 * GetLogHeader report, built from ApplicationManager device and profile data, with GetCSV, which
 * reads rows straight from the manager. Dispose unsubscribes and disposes the manager, and the
 * finalizer calls it as a fallback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// The base class holds the window and the filter settings read here (IsDateRanged, FromDate,
    /// ToDate, ConnectionType, IsFilteredConnections), and this class turns them into
    /// StatusLogManager queries.
    /// </summary>
    public class StatusLogViewModel : LogBaseViewModel<StatusRecord>
    {
        /// <summary>
        /// Each command is created the first time its property is read and then reused, so bindings
        /// keep getting the same instance.
        /// </summary>
        private RelayCommand _clearCommand;
        private RelayCommand _exportCommand;

        /// <summary>
        /// Null when GetNewInstance throws StatusLogDoesnExistException in the constructor; Filter,
        /// GetCSV and Dispose check for that case before touching it.
        /// </summary>
        private readonly StatusLogManager logManager;
        /// <summary>
        /// The collection LogRecords returns; only the row-count handler adds to it, while Filter
        /// and Clear empty it.
        /// </summary>
        private ObservableCollection<StatusRecord> _logs = new ObservableCollection<StatusRecord>();
        /// <summary>
        /// Kept for the object's lifetime, so a later export opens the dialog with the file name
        /// chosen last time still set.
        /// </summary>
        SaveFileDialog saveFileDialog = new SaveFileDialog();

        /// <summary>
        /// Set once Dispose has released the manager, so that a second call, explicit or from the
        /// finalizer, does nothing.
        /// </summary>
        private bool _isDisposed;

        public StatusLogViewModel(Window window) : base(window)
        {
            SMTraceUtility.Info((int)LogModuleId.U_CONTROL, "ControlStatusLog creating");

            SMTraceUtility.Info((int)LogModuleId.U_CONTROL, "StatusLogManager initializing");
            try
            {
                logManager = StatusLogManager.GetNewInstance();
                // Subscribing before SetFilter lets row-count changes raised by the initial 'All'
                // query reach the handler.
                logManager.FilteredRowCountChanged += new EventHandler<RowCountChangedEventArgs>(logManager_FilteredRowCountChanged);
                SMTraceUtility.Info((int)LogModuleId.U_CONTROL, string.Format("StatusLogManager.StatusLoggingEnabled = {0}", StatusLogManager.StatusLoggingEnabled));
                // When status logging is disabled no filter is set, so no rows are requested at
                // construction.
                if(StatusLogManager.StatusLoggingEnabled)
                {
                    logManager.SetFilter(StatusRecord.StatusTypes.All, null, null);
                }
                SMTraceUtility.Info((int)LogModuleId.U_CONTROL, string.Format("StatusLogManager.RowsCount with filter 'All' = {0}", logManager.RowsCount));
            }
            catch (StatusLogDoesnExistException ex)
            {
                // A missing status log is only traced; the view model stays usable with an empty
                // list, and logManager stays null if the exception came from GetNewInstance.
                SMTraceUtility.Trace(0, string.Format("ControlStatusLog initialization exception: {0}", SMTraceUtility.FormatException(ex)));
            }
        }

        /// <summary>
        /// Runs only if Dispose has not already suppressed finalization, and goes through the same
        /// guarded path.
        /// </summary>
        ~StatusLogViewModel()
        {
            Dispose();
        }

        public override void Dispose()
        {
            // When logManager is null nothing is released and _isDisposed stays false, so
            // finalization is not suppressed and the finalizer later repeats this same check with
            // no effect.
            if (!_isDisposed && logManager != null)
            {
                // Removing a newly built delegate works because delegates compare equal on method
                // and target, so this detaches the one added in the constructor.
                logManager.FilteredRowCountChanged -= new EventHandler<RowCountChangedEventArgs>(logManager_FilteredRowCountChanged);
                logManager.Dispose();
                _isDisposed = true;
                // Finalization is suppressed only after the manager has been disposed.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// With the default ANSI character set the runtime binds this to GetVersionExA, which fills
        /// the struct below and returns nonzero on success.
        /// </summary>
        [DllImport("kernel32.Dll")]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        /// <summary>
        /// Mirrors the Win32 OSVERSIONINFO layout, since structs are laid out sequentially by
        /// default. The caller must put its marshaled size in dwOSVersionInfoSize before the call:
        /// five 4-byte ints plus a 128-character ANSI buffer give 148 bytes.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// A fixed 128-character inline buffer, marshaled back as a string that ends at the
            /// first null; GetServicePack reads it as the service pack text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        /// <summary>
        /// Always the same instance, so refiltering clears and refills it rather than replacing it,
        /// and bindings stay attached.
        /// </summary>
        public override ObservableCollection<StatusRecord> LogRecords
        {
            get { return _logs; }
        }

        public override string LogCaption
        {
            get { return "Status Log"; ; }
        }

        /// <summary>
        /// This and the three overrides below store the new value in the base class before calling
        /// Filter, which reads it back through these getters, so each change to a filter setting
        /// re-queries the manager.
        /// </summary>
        public override bool IsDateRanged
        {
            get
            {
                return base.IsDateRanged;
            }
            set
            {
                base.IsDateRanged = value;
                Filter();
            }
        }

        public override TechnologyType ConnectionType
        {
            get
            {
                return base.ConnectionType;
            }
            set
            {
                base.ConnectionType = value;
                Filter();
            }
        }

        public override DateTime FromDate
        {
            get
            {
                return base.FromDate;
            }
            set
            {
                base.FromDate = value;
                Filter();
            }
        }

        public override DateTime ToDate
        {
            get
            {
                return base.ToDate;
            }
            set
            {
                base.ToDate = value;
                Filter();
            }
        }

        /// <summary>
        /// Each event appends exactly one record, built from the row at index RowsCount - 1, which
        /// is the manager's last row under the current filter.
        /// </summary>
        void logManager_FilteredRowCountChanged(object sender, RowCountChangedEventArgs e)
        {
            // Dispatcher.Invoke runs the delegate synchronously on the window's thread, where WPF
            // expects changes to a bound ObservableCollection; the handler waits until the row has
            // been added.
            _window.Dispatcher.Invoke(new ThreadStart(delegate()
            {
                DataRow row = logManager.GetRow(logManager.RowsCount - 1);
                // When GetRow returns null the delegate just returns, and the property-change
                // notice below is still raised.
                if (row == null)
                {
                    return;
                }
                // Column 0 is parsed as a date under the current culture, column 1 as the integer
                // value of StatusTypes and column 2 is the message text; a value that fails to
                // parse throws, and Invoke passes the exception back to this handler.
                _logs.Add(new StatusRecord(DateTime.Parse(row[0].ToString()),
                      (StatusRecord.StatusTypes)(int.Parse(row[1].ToString())),
                      row[2].ToString()));
            }));
            // Raised on the thread that fired the event, after the dispatcher call has returned.
            OnPropertyChanged("LogRecords");
        }

        #region Commands

        public ICommand ClearCommand
        {
            get
            {
                // The second lambda is the can-execute check and reads CanClear; the command is
                // built once and cached in _clearCommand.
                return _clearCommand ?? (_clearCommand = new RelayCommand(param => this.Clear(), param => this.CanClear));
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                // Built once in the same way; its can-execute check reads CanExport.
                return _exportCommand ?? (_exportCommand = new RelayCommand(param => this.Export(), param => this.CanExport));
            }
        }

        private void Clear()
        {
            // Clears the stored log through the static manager call first, then the displayed
            // list. Nothing refilters afterwards, so the list stays empty until new rows raise the
            // row-count event.
            StatusLogManager.ClearStatusLog();
            _logs.Clear();
        }

        private bool CanClear
        {
            get
            {
                // LogRecords never returns null here, so the check comes down to the list being
                // non-empty. CanExport uses the same rule, even though GetCSV reads its rows from
                // the manager and not from this list.
                return LogRecords != null && LogRecords.Count > 0;
            }
        }

        private void Export()
        {
            // The filter text comes from the SR_VM resources and is applied before every show.
            saveFileDialog.Filter = SR_VM.GetString("SaveFile_Filter_TxtAll");
            DialogResult result = saveFileDialog.ShowDialog();
            // Any result other than OK, such as Cancel, writes nothing.
            if (result == DialogResult.OK)
            {
                // FileMode.Create truncates an existing file of that name or creates a new one.
                System.IO.FileStream fs = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
                // The file holds the system report, one line break, then the CSV. StreamWriter
                // writes UTF-8 by default, and closing the writer also closes fs.
                sw.Write(string.Format("{0}{1}{2}", GetLogHeader(), Environment.NewLine, GetCSV()));
                sw.Close();
            }
        }

        private bool CanExport
        {
            get
            {
                return LogRecords != null && LogRecords.Count > 0;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the view. It clears the displayed list, then gives the manager one of four
        /// filter combinations chosen from IsFilteredConnections and IsDateRanged, and rows come
        /// back only through logManager_FilteredRowCountChanged. With no manager the list is simply
        /// left empty.
        /// </summary>
        private void Filter()
        {
            _logs.Clear();
            if (logManager == null)
            {
                return;
            }
            if (IsFilteredConnections && IsDateRanged)
            {
                // The upper bound is moved to the last millisecond of ToDate's day so the range
                // includes that whole day: a ToDate at 00:00:00.000 becomes 23:59:59.999 of the
                // same day. If ToDate carried a later time of day, the bound would move into the
                // next day by the same amount.
                logManager.SetFilter(MapTechnologyTypeToStatusType(ConnectionType),
                    FromDate, ToDate.AddDays(1).AddMilliseconds(-1));
                return;
            }
            if (!IsFilteredConnections && IsDateRanged)
            {
                logManager.SetFilter(StatusRecord.StatusTypes.All, FromDate, ToDate.AddDays(1).AddMilliseconds(-1));
                return;
            }
            if (IsFilteredConnections && !IsDateRanged)
            {
                // Without a date range both bounds are passed as null, as the constructor does for
                // its first unrestricted query.
                logManager.SetFilter(MapTechnologyTypeToStatusType(ConnectionType), null, null);
                return;
            }
            // With neither filter active this always asks for every status type, because
            // TechnologyType.unknown maps to All.
            logManager.SetFilter(MapTechnologyTypeToStatusType(TechnologyType.unknown), null, null);
        }
        #endregion

        #region Log Exporting Support Methods
        /// <summary>
        /// Builds a plain-text system report in five sections, each framed by asterisk rules:
        /// Version, Hardware, Configured Locations, Configured Networks and Link Status. It reads
        /// only static state (Environment, the calling assembly and ApplicationManager's device and
        /// profile managers), so it runs without an instance.
        /// </summary>
        public static string GetLogHeader()
        {
            StringBuilder sbHeader = new StringBuilder();
            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}{0}Version{0}{0}", Environment.NewLine));
            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}Operation System Installed\t{1}", Environment.NewLine, Environment.OSVersion));
            sbHeader.Append(string.Format("{0}Operating System Service Pack\t{1}", Environment.NewLine, GetServicePack()));
            // GetCallingAssembly names the assembly whose method called GetLogHeader; when Export
            // calls it, that is the assembly holding this class.
            sbHeader.Append(string.Format("{0}Application Software Version\t{1}", Environment.NewLine, Assembly.GetCallingAssembly().GetName().Version));
            // The date is the PE link timestamp read from the file by GetAssemblyBuildDate, which
            // is counted in UTC, hence the label.
            sbHeader.Append(string.Format("{0}Application Software Date\t{1} UTC", Environment.NewLine, GetAssemblyBuildDate(Assembly.GetCallingAssembly())));
            sbHeader.Append(Environment.NewLine);
            sbHeader.Append(Environment.NewLine);

            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}{0}Hardware{0}{0}", Environment.NewLine));
            sbHeader.Append("***********************************************************************");
            // Stays true until a present device is found, and controls the spacing lines below.
            bool bnoneDevicesPresent = true;
            foreach (DeviceController device in ApplicationManager.DeviceManager.NetworkDevices)
            {
                if (device.Present)
                {
                    // A present device without DeviceInfo prints no lines but still counts as
                    // present.
                    if (device.DeviceInfo != null)
                    {
                        sbHeader.Append(string.Format("{0}Board Description\t\t{1}", Environment.NewLine, device.DeviceInfo.DeviceName));
                        sbHeader.Append(string.Format("{0}Chipset Type\t\t{1}", Environment.NewLine, device.DeviceInfo.Chipset));
                    }
                    // Each present device after the first is followed by one extra line break;
                    // when no device is present, a single line break is written instead.
                    if (!bnoneDevicesPresent)
                    {
                        sbHeader.Append(Environment.NewLine);
                    }
                    bnoneDevicesPresent = false;
                }
            }
            if (bnoneDevicesPresent)
            {
                sbHeader.Append(Environment.NewLine);
            }

            // Technology profiles are gathered here but printed later under Configured Networks,
            // where the same array also supplies the network count.
            List<TechnologyProfile> techProfiles = new List<TechnologyProfile>();
            foreach (ProfileItem item in ApplicationManager.ProfileManager.AllTechnologyProfileItems)
            {
                techProfiles.Add(item.Profile as TechnologyProfile);
            }
            var techProfileArray = techProfiles.ToArray();

            sbHeader.Append(Environment.NewLine);
            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}{0}Configured Locations{0}{0}", Environment.NewLine));
            sbHeader.Append("***********************************************************************");

            List<LocationProfile> locProfiles = new List<LocationProfile>();
            foreach (ProfileItem item in ApplicationManager.ProfileManager.AllLocationProfileItems)
            {
                locProfiles.Add(item.Profile as LocationProfile);
            }
            // This array serves both this section and AppendAttachedLocationProfiles, which uses
            // it to find the locations that include each network.
            var locProfileArray = locProfiles.ToArray();
            sbHeader.Append(string.Format("{0}Total Locations\t\t\t{1}", Environment.NewLine, locProfileArray.Length));
            foreach (LocationProfile locProfile in locProfileArray)
            {
                sbHeader.Append(string.Format("{0}{0}Location Name\t\t\t{1}", Environment.NewLine, locProfile.ID));
                sbHeader.Append(string.Format("{0}Network Technologies Included\t", Environment.NewLine));
                if (locProfile.TechnologyProfiles.Count == 0)
                {
                    sbHeader.Append(string.Format("None configured"));
                }
                else
                {
                    for (int i = 0; i < locProfile.TechnologyProfiles.Count; i++)
                    {
                        // Each TechnologyProfiles entry is a profile ID, looked up through
                        // ProfileManager so that its type can be printed next to it.
                        TechnologyProfile certainTechProfile = ApplicationManager.ProfileManager.GetTechnologyProfile(locProfile.TechnologyProfiles[i]);
                        // An ID with no matching profile is logged as a warning and skipped.
                        if (certainTechProfile == null)
                        {
                            SMTraceUtility.Info((int)LogModuleId.U_CONTROL, string.Format("WARNING!!! Fantom technology profile [{0}] is in the list of tech. profiles of location profile [{1}].",
                                locProfile.TechnologyProfiles[i], locProfile.ID));
                            continue;
                        }
                        string sConnectionType = certainTechProfile.Type.ToString();
                        string sAppending = string.Empty;
                        // The entry at index 0 stays on the label's line and later ones start a
                        // new line indented with four tabs, e.g. IDs Office and Cell give 'Office
                        // (Wlan)' and then an indented 'Cell (Wwan)'. The choice goes by index, so
                        // if entry 0 was skipped, the first printed entry starts on a new line.
                        if (i == 0)
                        {
                            sAppending = string.Format("{0} ({1})", locProfile.TechnologyProfiles[i], sConnectionType);
                        }
                        else
                        {
                            sAppending = string.Format("\r\n\t\t\t\t{0} ({1})", locProfile.TechnologyProfiles[i], sConnectionType);
                        }
                        sbHeader.Append(sAppending);
                    }
                }
                sbHeader.Append(string.Format("{0}Internet Home page\t\t{1}", Environment.NewLine, locProfile.HomePage));
                if (locProfile.UseProxy)
                {
                    sbHeader.Append(string.Format("{0}Use Proxy for LAN settings?\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Use Proxy for LAN settings?\tNo", Environment.NewLine));
                }
                if (locProfile.BypassProxyForLocalAddresses)
                {
                    sbHeader.Append(string.Format("{0}Bypass Proxy Server?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Bypass Proxy Server?\t\tNo", Environment.NewLine));
                }
                sbHeader.Append(string.Format("{0}Launch Applications\t\t", Environment.NewLine));
                // Launch applications and shared folders use the same layout: the first item on
                // the label's line, each further item on its own tab-indented line, or fixed text
                // when the list is empty.
                if (locProfile.LaunchApps.Count == 0)
                {
                    sbHeader.Append(string.Format("None selected"));
                }
                else
                {
                    sbHeader.Append(locProfile.LaunchApps[0]);
                    for (int j = 1; j < locProfile.LaunchApps.Count; j++)
                    {
                        sbHeader.Append(string.Format("{1}\t\t\t\t{0}", locProfile.LaunchApps[j], Environment.NewLine));
                    }
                }
                sbHeader.Append(string.Format("{0}Shared Folders\t\t\t", Environment.NewLine));
                if (locProfile.FolderShares.Count == 0)
                {
                    sbHeader.Append(string.Format("None configured"));
                }
                else
                {
                    sbHeader.Append(locProfile.FolderShares[0]);
                    for (int j = 1; j < locProfile.FolderShares.Count; j++)
                    {
                        sbHeader.Append(string.Format("{1}\t\t\t\t\t{0}", locProfile.FolderShares[j], Environment.NewLine));
                    }
                }
                // For the default printer and VPN only whether a value is set is reported, not the
                // value; the firewall, Bluetooth and UWB lines report boolean flags.
                if (string.IsNullOrEmpty(locProfile.DefaultPrinter))
                {
                    sbHeader.Append(string.Format("{0}Enable Default Printer?\t\tNo", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Enable Default Printer?\t\tYes", Environment.NewLine));
                }
                if (!locProfile.FirewallClientApp)
                {
                    sbHeader.Append(string.Format("{0}Enable Firewall?\t\tNo", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Enable Firewall?\t\tYes", Environment.NewLine));
                }
                if (string.IsNullOrEmpty(locProfile.VPNClientApp))
                {
                    sbHeader.Append(string.Format("{0}Launch VPN?\t\t\tNo", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Launch VPN?\t\t\tYes", Environment.NewLine));
                }
                if (!locProfile.EnableBT)
                {
                    sbHeader.Append(string.Format("{0}Bluetooth Radio?\t\tNo", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Bluetooth Radio?\t\tYes", Environment.NewLine));
                }
                if (!locProfile.EnableUWB)
                {
                    sbHeader.Append(string.Format("{0}UWB Radio?\t\t\tNo", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}UWB Radio?\t\t\tYes", Environment.NewLine));
                }
            }

            sbHeader.Append(Environment.NewLine);
            sbHeader.Append(Environment.NewLine);
            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}{0}Configured Networks{0}{0}", Environment.NewLine));
            sbHeader.Append("***********************************************************************");
            // The count covers every technology profile, but the switch below prints details only
            // for Wwan, Wlan and Wan; profiles of other types, such as Lan, are counted but not
            // listed.
            sbHeader.Append(string.Format("{0}Total Networks\t\t\t{1}", Environment.NewLine, techProfileArray.Length));

            foreach (TechnologyProfile technologyProfile in techProfileArray)
            {
                switch (technologyProfile.Type)
                {
                    case TechnologyType.Wwan:
                        // The casts rely on Type matching the profile's concrete class; a mismatch
                        // would throw InvalidCastException.
                        AppendWwanProfile((WwanTechnologyProfile)technologyProfile,
                            ref sbHeader, locProfileArray);
                        break;
                    case TechnologyType.Wlan:
                        AppendWlanProfile((WlanTechnologyProfile)technologyProfile,
                            ref sbHeader, locProfileArray);
                        break;
                    case TechnologyType.Wan:
                        AppendWanProfile((WanTechnologyProfile)technologyProfile,
                            ref sbHeader, locProfileArray);
                        break;
                    default:
                        break;
                }
            }
            sbHeader.Append(Environment.NewLine);
            sbHeader.Append("***********************************************************************");
            sbHeader.Append(string.Format("{0}{0}Link Status{0}{0}", Environment.NewLine));
            sbHeader.Append("***********************************************************************");
            foreach (DeviceController device in ApplicationManager.DeviceManager.NetworkDevices)
            {
                // Only devices whose current physical state is Connected appear under Link Status.
                if (device.DeviceState.State != PhysicalState.Connected)
                    continue;
                // The is checks choose the AppendCurrentState overload for the controller's type;
                // controllers of any other type add nothing.
                if (device is WwanDeviceController)
                {
                    AppendCurrentState(device as WwanDeviceController, ref sbHeader);
                    continue;
                }
                if (device is WlanDeviceController)
                {
                    AppendCurrentState(device as WlanDeviceController, ref sbHeader);
                    continue;
                }
                if (device is WanDeviceController)
                {
                    AppendCurrentState(device as WanDeviceController, ref sbHeader);
                    continue;
                }
            }           
            return sbHeader.ToString();
        }

        /// <summary>
        /// Returns the Windows service pack text from GetVersionEx, or a fixed message when that
        /// field comes back empty.
        /// </summary>
        public static string GetServicePack()
        {
            OSVERSIONINFO o;
            o = new OSVERSIONINFO();
            // GetVersionEx uses this size field to tell which structure it was given, so the field
            // must be set before the call.
            o.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref o);
            if (o.szCSDVersion == "")
            {
                return "No Service Pack Installed";
            }
            else
            {
                return o.szCSDVersion;
            }
        }

        /// <summary>
        /// Reads the link timestamp from the assembly file's PE header. Offset 60 (0x3C) of the DOS
        /// header holds the offset of the PE signature, and the COFF TimeDateStamp lies 8 bytes
        /// past it, after the 4-byte signature, 2-byte machine field and 2-byte section count; e.g.
        /// a value of 128 at offset 60 means the timestamp is read at offset 136.
        /// </summary>
        private static DateTime GetAssemblyBuildDate(Assembly assembly)
        {
            const int peHeaderOffset = 60;
            const int linkTimeOffset = 8;

            // Only the first 2048 bytes are read, so both offsets must fall inside this buffer or
            // BitConverter throws; the stream is closed in finally even if reading fails.
            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(assembly.Location, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

            int linkTimeHeaderOffset = BitConverter.ToInt32(b, peHeaderOffset) + linkTimeOffset;
            int linkTime = BitConverter.ToInt32(b, linkTimeHeaderOffset);
            // The timestamp counts seconds since the Unix epoch, so adding it to that epoch gives
            // the UTC build time; e.g. 86400 yields exactly one day after the epoch.
            return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(linkTime);
        }

        /// <summary>
        /// Writes the manager's current rows as delimited text, with a header row and then the
        /// date/time and details of each row; column 1, the status type, is left out.
        /// </summary>
        private string GetCSV()
        {
            if (logManager == null)
            {
                return string.Empty;
            }
            // The separator follows the current culture, e.g. a comma under en-US and a semicolon
            // under de-DE.
            string sListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("Date/Time{0}Details{1}", sListSeparator, Environment.NewLine));
            //from the newest to the oldest
            for (int i = logManager.RowsCount - 1; i >= 0; i--)
            {
                // Rows that GetRow returns as null are skipped.
                DataRow row = logManager.GetRow(i);
                if (row == null)
                {
                    continue;
                }
                sb.Append(String.Format("{0}{1}{2}{3}", row[0], sListSeparator, row[2], Environment.NewLine));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes one WLAN network entry: name, infrastructure flag, security, pre-logon
        /// authentication, authentication mode text and the locations that include it.
        /// </summary>
        private static void AppendWlanProfile(WlanTechnologyProfile techProfileFull, ref StringBuilder sbHeader, LocationProfile[] locProfiles)
        {
            sbHeader.Append(string.Format("{0}{0}Network Name\t\t\t{1}", Environment.NewLine, techProfileFull.ID));
            if (techProfileFull.Infrastructure)
            {
                sbHeader.Append(string.Format("{0}Connection Type\t\t\tInfrastucture", Environment.NewLine));
            }
            else
            {
                sbHeader.Append(string.Format("{0}Connection Type\t\t\tNot Infrastucture", Environment.NewLine));
            }
            // AuthenticationMode is a string here, so it is compared with the enum member's name;
            // any other text prints Secure as Yes.
            if (techProfileFull.AuthenticationMode == AuthenticationMode.Unsecured.ToString())
            {
                sbHeader.Append(string.Format("{0}Secure\t\t\t\tNo", Environment.NewLine));
            }
            else
            {
                sbHeader.Append(string.Format("{0}Secure\t\t\t\tYes", Environment.NewLine));
            }
            if (techProfileFull.PreLogon)
            {
                sbHeader.Append(string.Format("{0}Authenticate Prior to Logon\tYes", Environment.NewLine));
            }
            else
            {
                sbHeader.Append(string.Format("{0}Authenticate Prior to Logon\tNo", Environment.NewLine));
            }
            sbHeader.Append(string.Format("{0}Network Authentication\t\t{1}", Environment.NewLine, techProfileFull.AuthenticationMode));

            AppendAttachedLocationProfiles(locProfiles, ref sbHeader, techProfileFull);
        }

        /// <summary>
        /// WWAN and WAN entries print only the network name and the locations that include it.
        /// </summary>
        private static void AppendWwanProfile(WwanTechnologyProfile wwanTechnologyProfile, ref StringBuilder sbHeader, LocationProfile[] locProfiles)
        {
            sbHeader.Append(string.Format("{0}{0}Network Name\t\t{1}", Environment.NewLine, wwanTechnologyProfile.ID));
            AppendAttachedLocationProfiles(locProfiles, ref sbHeader, wwanTechnologyProfile);
        }

        private static void AppendWanProfile(WanTechnologyProfile wanTechnologyProfile, ref StringBuilder sbHeader, LocationProfile[] locProfiles)
        {
            sbHeader.Append(string.Format("{0}{0}Network Name\t\t{1}", Environment.NewLine, wanTechnologyProfile.ID));
            AppendAttachedLocationProfiles(locProfiles, ref sbHeader, wanTechnologyProfile);
        }

        /// <summary>
        /// Lists every location whose TechnologyProfiles contains this profile's ID, matched as a
        /// string. The first goes on the label's line and each further one on a new line after five
        /// tabs, e.g. locations Home and Office give 'Home' then an indented 'Office'; with no
        /// match it writes None.
        /// </summary>
        private static void AppendAttachedLocationProfiles(LocationProfile[] locProfiles, ref StringBuilder sbHeader, IProfile techProfileFull)
        {
            sbHeader.Append(string.Format("{0}Attached to Location\t\t", Environment.NewLine));
            List<string> listLocationProfiles = new List<string>();
            foreach (LocationProfile locProfile in locProfiles)
            {
                if (locProfile.TechnologyProfiles.Contains(techProfileFull.ID))
                {
                    listLocationProfiles.Add(locProfile.ID);
                }
            }
            if (listLocationProfiles.Count == 0)
            {
                sbHeader.Append(string.Format("None"));
            }
            else
            {
                sbHeader.Append(listLocationProfiles[0]);
                for (int i = 1; i < listLocationProfiles.Count; i++)
                {
                    sbHeader.Append(string.Format("{1}\t\t\t\t\t{0}", listLocationProfiles[i], Environment.NewLine));
                }
            }
        }

        /// <summary>
        /// Each AppendCurrentState overload looks the stored profile up by the device state's
        /// Alias, and when none exists or it is of another type the device adds no lines. This
        /// overload mixes live DeviceState values (carrier, flags, speed, addresses, signal) with
        /// Phone, SMSC and APN from the stored profile.
        /// </summary>
        private static void AppendCurrentState(WwanDeviceController deviceWWAN, ref StringBuilder sbHeader)
        {
            WwanTechnologyProfile updateProfile = ApplicationManager.ProfileManager.GetTechnologyProfile(deviceWWAN.DeviceState.Alias) as WwanTechnologyProfile;
            if (updateProfile != null)
            {
                sbHeader.Append(string.Format("{0}Carrier\t\t{1} Mbps", Environment.NewLine, deviceWWAN.DeviceState.Carrier));
                sbHeader.Append(string.Format("{0}Phone\t\t{1}", Environment.NewLine, updateProfile.Phone));
                sbHeader.Append(string.Format("{0}SMSC\t\t{1}", Environment.NewLine, updateProfile.SMSC));
                sbHeader.Append(string.Format("{0}APN\t\t{1}", Environment.NewLine, updateProfile.APN));
                if (deviceWWAN.DeviceState.Activated)
                {
                    sbHeader.Append(string.Format("{0}Activated?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Activated?\t\tNo", Environment.NewLine));
                }
                if (deviceWWAN.DeviceState.Roaming)
                {
                    sbHeader.Append(string.Format("{0}Roaming?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Roaming?\t\tNo", Environment.NewLine));
                }
                if (deviceWWAN.DeviceState.Doze)
                {
                    sbHeader.Append(string.Format("{0}Doze?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Doze?\t\tNo", Environment.NewLine));
                }
                if (deviceWWAN.DeviceState.ENS)
                {
                    sbHeader.Append(string.Format("{0}ENS?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}ENS?\t\tNo", Environment.NewLine));
                }
                sbHeader.Append(string.Format("{0}Link Speed\t\t{1} Mbps", Environment.NewLine, deviceWWAN.DeviceState.Mbps));
                sbHeader.Append(string.Format("{0}Protocol\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.Protocol));
                sbHeader.Append(string.Format("{0}Service Provider\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.ServiceProvider));
                sbHeader.Append(string.Format("{0}Client MAC Address\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.MACAddress));
                sbHeader.Append(string.Format("{0}Client IP Address\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.IP));
                sbHeader.Append(string.Format("{0}Client IPv6 Address\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.IPv6));
                sbHeader.Append(string.Format("{0}Gateway IP Address\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.Gateway));
                sbHeader.Append(string.Format("{0}Signal Percentage\t\t{1}", Environment.NewLine, deviceWWAN.DeviceState.SignalLevel));
            }
        }

        /// <summary>
        /// The phone number, speed and addresses come from DeviceState, while the call-waiting,
        /// digital-detection and caller-ID flags come from the stored profile; link speed is given
        /// in Kbps, not Mbps.
        /// </summary>
        private static void AppendCurrentState(WanDeviceController deviceWAN, ref StringBuilder sbHeader)
        {
            WanTechnologyProfile updateProfile = ApplicationManager.ProfileManager.GetTechnologyProfile(deviceWAN.DeviceState.Alias) as WanTechnologyProfile;
            if (updateProfile != null)
            {
                sbHeader.Append(string.Format("{0}Phone\t\t{1}", Environment.NewLine, deviceWAN.DeviceState.PhoneNo));
                sbHeader.Append(string.Format("{0}Link Speed\t\t{1} Kbps", Environment.NewLine, deviceWAN.DeviceState.Kbps));
                sbHeader.Append(string.Format("{0}Client MAC Address\t\t{1}", Environment.NewLine, deviceWAN.DeviceState.MACAddress));
                sbHeader.Append(string.Format("{0}Client IP Address\t\t{1}", Environment.NewLine, deviceWAN.DeviceState.IP));
                sbHeader.Append(string.Format("{0}Client IPv6 Address\t\t{1}", Environment.NewLine, deviceWAN.DeviceState.IPv6));
                sbHeader.Append(string.Format("{0}Gateway IP Address\t\t{1}", Environment.NewLine, deviceWAN.DeviceState.Gateway));
                if (updateProfile.EnableCallWaiting)
                {
                    sbHeader.Append(string.Format("{0}Call Waiting Enabled?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Call Waiting Enabled?\t\tNo", Environment.NewLine));
                }
                if (updateProfile.DetectDigital)
                {
                    sbHeader.Append(string.Format("{0}Detect Digital Enabled?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Detect Digital Enabled?\t\tNo", Environment.NewLine));
                }
                if (updateProfile.EnableCallerID)
                {
                    sbHeader.Append(string.Format("{0}Caller ID Enabled?\t\tYes", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Caller ID Enabled?\t\tNo", Environment.NewLine));
                }
            }
        }

        /// <summary>
        /// Starts with an extra blank line. SSID and radio details come from DeviceState, and
        /// encryption method and infrastructure flag from the stored profile.
        /// </summary>
        private static void AppendCurrentState(WlanDeviceController deviceWLAN, ref StringBuilder sbHeader)
        {
            WlanTechnologyProfile updateProfile = ApplicationManager.ProfileManager.GetTechnologyProfile(deviceWLAN.DeviceState.Alias) as WlanTechnologyProfile;
            if (updateProfile != null)
            {
                sbHeader.Append(Environment.NewLine);
                sbHeader.Append(string.Format("{0}Network Name (SSID)\t\t{1}", Environment.NewLine, deviceWLAN.DeviceState.SSID));
                sbHeader.Append(string.Format("{0}Encryption Type\t\t{1}", Environment.NewLine, updateProfile.EncryptionMethod));
                if (updateProfile.Infrastructure)
                {
                    sbHeader.Append(string.Format("{0}Connection Type\t\tInfrastucture", Environment.NewLine));
                }
                else
                {
                    sbHeader.Append(string.Format("{0}Connection Type\t\tNot Infrastucture", Environment.NewLine));
                }
                sbHeader.Append(string.Format("{0}Link Speed\t\t{1} Mbps", Environment.NewLine, deviceWLAN.DeviceState.Mbps));
                sbHeader.Append(string.Format("{0}Channel\t\t\t{1}", Environment.NewLine, deviceWLAN.DeviceState.Channel));
                sbHeader.Append(string.Format("{0}Radio Streams\t\t{1}", Environment.NewLine, deviceWLAN.DeviceState.RadioStreams));
                sbHeader.Append(string.Format("{0}Client MAC Address\t{1}", Environment.NewLine, deviceWLAN.DeviceState.MACAddress));
                sbHeader.Append(string.Format("{0}Client IP Address\t{1}", Environment.NewLine, deviceWLAN.DeviceState.IP));
                sbHeader.Append(string.Format("{0}Client IPv6 Address\t{1}", Environment.NewLine, deviceWLAN.DeviceState.IPv6));
                sbHeader.Append(string.Format("{0}Gateway IP Address\t{1}", Environment.NewLine, deviceWLAN.DeviceState.Gateway));
                sbHeader.Append(string.Format("{0}Signal Percentage\t{1}", Environment.NewLine, deviceWLAN.DeviceState.SignalLevel));
            }
        }

        /// <summary>
        /// Maps a connection type to the status-log filter type: unknown means All, Wwan, Lan and
        /// Wlan map to their counterparts, and any other value, Wan included, falls through to
        /// Other.
        /// </summary>
        private static StatusRecord.StatusTypes MapTechnologyTypeToStatusType(TechnologyType techType)
        {
            switch (techType)
            {
                case TechnologyType.unknown:
                    return StatusRecord.StatusTypes.All;
                case TechnologyType.Wwan:
                    return StatusRecord.StatusTypes.WWAN;
                case TechnologyType.Lan:
                    return StatusRecord.StatusTypes.LAN;
                case TechnologyType.Wlan:
                    return StatusRecord.StatusTypes.WLAN;
            }
            return StatusRecord.StatusTypes.Other;
        }
        #endregion
    }
}
