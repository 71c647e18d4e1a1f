/*
 * Builds a list of localized label and value pairs that describe the WWAN device for a display
 * panel. The constructor captures the creating thread's dispatcher, looks up the device
 * controller, subscribes to two of its change events and fills the list once. Each handler
 * rebuilds the list synchronously on the captured dispatcher, then raises a change notification
 * for the collection property. The rows come from pass-through properties that read the
 * controller's DeviceInfo on every access. A second constructor stores an action that the close
 * command runs, and Dispose removes the event subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Collections.Generic;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.Resources.WPF;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    public class WWanDeviceInfoPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Looked up once in the constructor; the event subscriptions are made only when this is
        /// non-null.
        /// </summary>
        readonly WwanDeviceController _wwanDevice;
        /// <summary>
        /// Dispatcher of the thread that built the view model; rebuilds are marshalled onto it
        /// because the collection feeds bound UI.
        /// </summary>
        Dispatcher _dispatcher;
        bool _isDisposed;
        private ObservableCollection<KeyValuePair<string, string>> _deviceInfoCollection;

        public WWanDeviceInfoPanelViewModel()
        {
            // The constructor must run on the UI thread, since CurrentDispatcher returns the
            // dispatcher of the calling thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            if (_wwanDevice != null)
            {
                _wwanDevice.DeviceDataUpdated += WwanDevice_DeviceDataUpdated;
                _wwanDevice.DeviceInfoChanged += _wwanDevice_DeviceInfoChanged;
            }
            // The collection is created before UpdateInfoList runs, because that method does
            // nothing while the field is null.
            _deviceInfoCollection = new ObservableCollection<KeyValuePair<string, string>>();
            UpdateInfoList();
        }

        void _wwanDevice_DeviceInfoChanged(object sender, EventArgs e)
        {
            // Invoke blocks the raising thread until the rebuild finishes on the dispatcher
            // thread, so the notification below follows a complete list.
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateInfoList));
            // The collection instance is unchanged; this notification prompts bindings to re-read
            // the property.
            OnPropertyChanged("DeviceInfoCollection");
        }


        void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateInfoList));

            OnPropertyChanged("DeviceInfoCollection");

        }

        public override void Dispose()
        {
            if (!_isDisposed)
            {
                // Unsubscribing drops the controller's references to these handlers.
                _wwanDevice.DeviceDataUpdated -= WwanDevice_DeviceDataUpdated;
                _wwanDevice.DeviceInfoChanged -= _wwanDevice_DeviceInfoChanged;

                // The flag makes repeated Dispose calls do nothing.
                _isDisposed = true;
            }
        }

        void WWanDevice_FirmwareChanged(object sender, GenericEventArgs<WWANImageInfo> e)
        {
            _dispatcher.Invoke(DispatcherPriority.Normal, new Action(UpdateInfoList));
            OnPropertyChanged("DeviceInfoCollection");

        }

        public ObservableCollection<KeyValuePair<string, string>> DeviceInfoCollection
        {
            get
            {
                return _deviceInfoCollection;
            }
        }

        /// <summary>
        /// Clears the list, then refills it in a fixed display order, adding each row only when its
        /// value is non-empty; a device reporting only Manufacturer and IMEI yields exactly two
        /// rows. Labels come from the localized resource table.
        /// </summary>
        public void UpdateInfoList()
        {
            if (_deviceInfoCollection != null)
            {
                _deviceInfoCollection.Clear();
                // The Board value is shown under the device-type label here and again under the
                // board label further down, so a non-empty Board produces two rows.
                if (!String.IsNullOrEmpty(Board))
                {
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_DeviceType"), Board ?? string.Empty));
                }

                if (!String.IsNullOrEmpty(Manufacturer))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_Manufacturer"), Manufacturer ?? string.Empty));

                if (!String.IsNullOrEmpty(MEID))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_MEID"), MEID ?? string.Empty));

                if (!String.IsNullOrEmpty(DriverVersion))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_DriverVersion"), DriverVersion ?? string.Empty));

                if (!String.IsNullOrEmpty(DeviceModel))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_DeviceModel"), DeviceModel ?? string.Empty));

                if (!String.IsNullOrEmpty(Technology))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_Technology"), Technology ?? string.Empty));

                if (!String.IsNullOrEmpty(Imsi))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_IMSI"), Imsi ?? string.Empty));

                if (!String.IsNullOrEmpty(Smsc))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_SMSC"), Smsc ?? string.Empty));

                if (!String.IsNullOrEmpty(Imei))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_IMEI"), Imei ?? string.Empty));

                if (!String.IsNullOrEmpty(MobileNumber))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_MobileNumber"), MobileNumber ?? string.Empty));

                if (!String.IsNullOrEmpty(FirmwareVersion))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_Firmware"), FirmwareVersion ?? string.Empty));

                if (!String.IsNullOrEmpty(Board))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_Board"), Board ?? string.Empty));

                if (!String.IsNullOrEmpty(Iccid))
                    _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_ICCID"), Iccid ?? string.Empty));

                // PRL and MIN rows are added only when the controller does not report GSM
                // technology, that is, when it reports CDMA support.
                if (!IsGSMTechnology)
                {
                    if (!String.IsNullOrEmpty(PRL))
                        _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_PRL"), PRL ?? string.Empty));

                    if (!String.IsNullOrEmpty(MIN))
                        _deviceInfoCollection.Add(new KeyValuePair<string, string>(SR_VM.GetString("DeviceInfo_MIN_MSID"), MIN ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Set only by the second constructor and invoked by the close command.
        /// </summary>
        Action _closeAction;

        /// <summary>
        /// Chains to the parameterless constructor, so the dispatcher, the subscriptions and the
        /// initial list are in place before the close action is stored.
        /// </summary>
        public WWanDeviceInfoPanelViewModel(Action close)
            : this()
        {
            _closeAction = close;
        }

        RelayCommand _closeCommand;
        public RelayCommand CloseCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                if (_closeCommand == null)
                    this._closeCommand = new RelayCommand(
                        (param) =>
                        {
                            _closeAction.Invoke();
                        });
                return this._closeCommand;
            }
        }

        /// <summary>
        /// Returns the device name; like the other getters here, it queries the controller's
        /// DeviceInfo on every access, so each rebuild sees current values.
        /// </summary>
        public string Board
        {
            get
            {
                return _wwanDevice.DeviceInfo.DeviceName;
            }
        }

        /// <summary>
        /// UpdateInfoList does not read this property; its device-type row shows Board instead.
        /// </summary>
        public string DeviceType
        {
            get
            {
                return _wwanDevice.DeviceInfo.DeviceType;
            }

        }

        public string Manufacturer
        {
            get
            {
                return _wwanDevice.DeviceInfo.Manufacturer;
            }
        }

        public string Technology
        {
            get
            {
                // The technology mask is turned into display text by TechnologyMaskConverter
                // before it is listed.
                return TechnologyMaskConverter.GetString(_wwanDevice.DeviceInfo.Technology);
            }
        }

        public string DeviceModel
        {
            get
            {
                return _wwanDevice.DeviceInfo.Model;
            }
        }

        public string DriverVersion
        {
            get
            {
                return _wwanDevice.DeviceInfo.Driver;
            }
        }

        public string MEID
        {
            get
            {
                return _wwanDevice.DeviceInfo.MEID;
            }
        }
        public string MobileNumber
        {
            get
            {
                return _wwanDevice.DeviceInfo.MobileNo;
            }
        }

        public string Imei
        {
            get
            {
                return _wwanDevice.DeviceInfo.IMEI;
            }
        }

        public string Smsc
        {
            get
            {
                return _wwanDevice.DeviceInfo.SMSC;
            }
        }

        public string Imsi
        {
            get
            {
                return _wwanDevice.DeviceInfo.IMSI;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _wwanDevice.DeviceInfo.Firmware;
            }
        }

        public string Iccid
        {
            get
            {
                return _wwanDevice.DeviceInfo.ICCID;
            }
        }

        public string PRL
        {
            get
            {
                return _wwanDevice.DeviceInfo.PRL;
            }
        }

        public string MIN
        {
            get
            {
                return _wwanDevice.DeviceInfo.MIN;
            }
        }

        /// <summary>
        /// True whenever the controller does not report CDMA support, which also covers a device
        /// that supports neither technology.
        /// </summary>
        public bool IsGSMTechnology { get { return !_wwanDevice.SupportTechnology(TechnologyMask.CDMA); } }
    }
}
