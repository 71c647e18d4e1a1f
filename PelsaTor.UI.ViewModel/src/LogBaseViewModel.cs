/*
 * Abstract base for log windows that show records of type TLogRecord. It holds the filter state
 * that derived classes read when building LogRecords: a from/to date pair, a connection
 * technology, and two on/off flags. Every filter setter skips unchanged values, stores the new
 * one, and raises its own change plus "LogRecords", so bound views fetch the abstract list again.
 * The technology is exposed both as the enum and as display text through TechnologyTypeMapper. The
 * class also offers a command that closes the given window and a WWAN controller that is looked up
 * when first needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Resources.WPF;

namespace PelsaTor.UI.ViewModel
{
    public abstract class LogBaseViewModel<TLogRecord> : ViewModelBase
    {
        /// <summary>
        /// Stays null until WwanDevice is first read.
        /// </summary>
        WwanDeviceController _wwanDevice;

        protected DateTime _fromDate;
        protected DateTime _toDate;

        protected TechnologyType _connectionType;

        protected bool _isFilteredConnections;
        protected bool _isDateRanged;

        protected Window _window;

        RelayCommand _closeCommand;

        public abstract String LogCaption { get; }

        public abstract ObservableCollection<TLogRecord> LogRecords { get; }

        /// <summary>
        /// IsFilteredConnections and ConnectionType are virtual, so a derived override runs here
        /// before the derived constructor's own body has run.
        /// </summary>
        protected LogBaseViewModel(Window window)
        {
            this.IsFilteredConnections = true;
            this.ConnectionType = TechnologyType.WWAN;
            // May be null; CloseCommand then does nothing.
            _window = window;
        }


        /// <summary>
        /// Represents the FromDate bind to UI
        /// </summary>
        public virtual DateTime FromDate
        {
            get
            {
                // new DateTime(1, 1, 1) equals DateTime.MinValue, the default of an unset field.
                // The first read replaces it with the current local time and stores that, so later
                // reads return the same moment.
                if (_fromDate.Equals(new DateTime(1, 1, 1)))
                    _fromDate = DateTime.Now;

                return _fromDate;
            }
            set
            {
                // The comparison is against the raw field, so assigning MinValue while the field
                // is still unset returns here and raises nothing.
                if (value == _fromDate)
                {
                    return;
                }

                // A MinValue assignment is stored as the current time, so the field never keeps
                // the unset marker after a real change.
                if (value.Equals(new DateTime(1, 1, 1)))
                    _fromDate = DateTime.Now;
                else
                    _fromDate = value;

                base.OnPropertyChanged("FromDate");
                // LogRecords depends on the date, so bound views are told to read it again.
                base.OnPropertyChanged("LogRecords");
            }
        }

        /// <summary>
        /// Represents the ToDate bind to UI
        /// </summary>
        public virtual DateTime ToDate
        {
            get
            {
                // Same lazy default as FromDate: an unset end date becomes the time of the first
                // read.
                if (_toDate.Equals(new DateTime(1, 1, 1)))
                    _toDate = DateTime.Now;

                return _toDate;
            }
            set
            {
                if (value == _toDate)
                {
                    return;
                }

                if (value.Equals(new DateTime(1, 1, 1)))
                    _toDate = DateTime.Now;
                else
                    _toDate = value;

                base.OnPropertyChanged("ToDate");
                base.OnPropertyChanged("LogRecords");
            }
        }

        public string ConnectionTypeString
        {
            // The setter goes through ConnectionType, so text input gets the same unchanged-value
            // check and the same three notifications.
            get { return TechnologyTypeMapper.MapTechnologyEnumToText(_connectionType); }
            set { this.ConnectionType = TechnologyTypeMapper.MapTechnologyTextToEnum(value); }
        }

        /// <summary>
        /// Represents the ConnectionType bind to UI
        /// </summary>
        public virtual TechnologyType ConnectionType
        {
            get { return _connectionType; }
            set
            {
                if (value == _connectionType)
                {
                    return;
                }

                _connectionType = value;

                // The text form is derived from _connectionType, so it has to be announced along
                // with the enum.
                OnPropertyChanged("ConnectionTypeString");

                base.OnPropertyChanged("ConnectionType");
                base.OnPropertyChanged("LogRecords");
            }
        }

        /// <summary>
        /// Represents the IsFilteredConnections bind to UI
        /// </summary>
        public virtual bool IsFilteredConnections
        {
            get { return _isFilteredConnections; }
            set
            {
                if (value == _isFilteredConnections)
                {
                    return;
                }

                // Same pattern as the other filters: store, then notify the flag and LogRecords.
                _isFilteredConnections = value;
                base.OnPropertyChanged("IsFilteredConnections");
                base.OnPropertyChanged("LogRecords");
            }
        }

        public virtual bool IsDateRanged
        {
            get { return _isDateRanged; }
            set
            {
                if (value == _isDateRanged)
                {
                    return;
                }

                // Toggling the date range also refreshes LogRecords, since it changes which
                // records are included.
                _isDateRanged = value;
                base.OnPropertyChanged("IsDateRanged");
                base.OnPropertyChanged("LogRecords");
            }
        }

        public List<string> ConnectionTypeList
        {
            // The list is rebuilt on every read, so it follows whether a WIMAX controller is
            // present at that moment.
            get { return GetConnectionTypeList(); }
        }

        private static List<string> GetConnectionTypeList()
        {
            List<string> list = new List<string>();
            DeviceController wifiDevice = ApplicationManager.DeviceManager[TechnologyType.WIFI];

            // Enum order decides list order, so WWAN comes before WIMAX if it is declared first.
            // Each value is taken once (the enum has several names per value), and WIMAX only
            // when a WIMAX controller exists: only WWAN and GPS controllers are created.
            foreach (int techTypeValue in Enum.GetValues(typeof(TechnologyType)).Cast<int>().Distinct())
            {
                // The null test comes before Present, so a missing WIMAX controller is skipped
                // instead of throwing. The result holds two texts when WIMAX is present and only
                // the WWAN text otherwise.
                if (techTypeValue == (int)TechnologyType.WWAN ||
                    (techTypeValue == (int)TechnologyType.WIMAX && ApplicationManager.DeviceManager[TechnologyType.WIMAX] != null && ApplicationManager.DeviceManager[TechnologyType.WIMAX].Present))
                    list.Add(TechnologyTypeMapper.MapTechnologyEnumToText((TechnologyType)techTypeValue));
            }

            return list;
        }

        public ICommand CloseCommand
        {
            get
            {
                // Created once and reused, so every binding gets the same command instance.
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param =>
                        {
                            if (_window != null)
                                _window.Close();
                        });
                }
                return _closeCommand;
            }
        }

        protected WwanDeviceController WwanDevice
        {
            get
            {
                // Looked up once and cached. If the lookup returns null, it is repeated on each
                // later read.
                if (_wwanDevice == null)
                {
                    _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                }
                return _wwanDevice;
            }
        }
    }
}
