/*
 * Hosts the settings window's tabbed pages (general, WWan, GPS, VPN, diagnostics), each a child
 * view model created for the window. The static _curpage keeps the type name of the last page
 * shown, and that name outlives the instance, so a new window or RefreshData reopens that page.
 * Every page switch goes through SettingsCurrentPage, which first runs ApplyCommand so the page
 * being left is saved if it implements ISaveViewData. OK and the RequestClose handler both dispose
 * the children, close the window through a cached delegate and unsubscribe from the GPS
 * controller.
 */
namespace PelsaTor.UI.ViewModel {
    using System;
    using System.Windows.Input;
    using System.Windows;
    using PelsaTor.Business.Controllers;
    using PelsaTor.Common;
    using PelsaTor.Presentation;
    using System.Windows.Forms;
    using System.Windows.Threading;

    public class ApplicationSettingsContainerViewModel : WorkspaceViewModel, IHelpProvider
    {
        #region Fields

        private readonly Window _window;
        private GeneralSettingsViewModel _modelGeneral;
        private WWanSettingsContainerViewModel _modelWWan;
        private GPSSettingsViewModel _modelGPS;
        private VPNSettingsViewModel _modelVPN;
        private DiagnosticsSettingsViewModel _modelDiagnostics;

        /// <summary>
        /// The page bound to the view. ApplyCommand saves it, and the Is*SelectedTab flags are
        /// computed from its type.
        /// </summary>
        private ViewModelBase _currentPage;

        private RelayCommand _setCurPageGeneralTabCommand;
        private RelayCommand _setCurPageMBBTabCommand;
        private RelayCommand _setCurPageVPNTabCommand;
        private RelayCommand _setCurPageGPSTabCommand;
        private RelayCommand _setCurPageVDiagnosticsabCommand;
        private RelayCommand _OkCommand;
        private RelayCommand _applyCommand;
        /// <summary>
        /// Holds window.Close so that OK and the RequestClose handler close the window the same
        /// way.
        /// </summary>
        private readonly MethodInvoker _windowsCloseMethod;

        /// <summary>
        /// Static, so all instances share it. It holds the full type name of the last selected page
        /// and stays null until the first page is set, which is why the constructor needs a
        /// fallback branch.
        /// </summary>
        private static string _curpage;
        private GpsDeviceController _gps;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// The five children must exist before a page is chosen, because the branches compare
        /// _curpage with their type names. On this first assignment _currentPage is still null, so
        /// the save inside the setter finds nothing to save.
        /// </summary>
        public ApplicationSettingsContainerViewModel( Window window )
        {
            _window = window;
            _modelGeneral = new GeneralSettingsViewModel();
            _modelWWan = new WWanSettingsContainerViewModel(window);
            _modelGPS = new GPSSettingsViewModel();
            _modelVPN = new VPNSettingsViewModel(window);
            _modelDiagnostics = new DiagnosticsSettingsViewModel(window);
            // Example: if the last window was left on the VPN tab, _curpage holds
            // VPNSettingsViewModel's type name, the fourth branch picks _modelVPN, and the setter
            // calls CustomInitialize on it.
            if (_curpage == _modelGeneral.GetType().ToString())
            {
                SettingsCurrentPage = _modelGeneral;
            }
            else if (_curpage == _modelWWan.GetType().ToString())
            {
                SettingsCurrentPage = _modelWWan;
                // Only the WWan page gets this extra call after it is selected, both here and in
                // RefreshData, so keep the two branches in step.
                _modelWWan.InvalidateProperies();
            }
            else if (_curpage == _modelGPS.GetType().ToString())
            {
                SettingsCurrentPage = _modelGPS;
            }
            else if (_curpage == _modelVPN.GetType().ToString())
            {
                SettingsCurrentPage = _modelVPN;
            }
            else if (_curpage == _modelDiagnostics.GetType().ToString())
            {
                SettingsCurrentPage = _modelDiagnostics;
            }
            else  //Default, first time UI is launched
            {
                SettingsCurrentPage = _modelGeneral;
            }
            
            _curpage = _currentPage.GetType().ToString();
            // The delegate is taken here, after the page has been chosen, and is then shared by OK
            // and the RequestClose handler.
            _windowsCloseMethod = window.Close;
            // Cancel and Esc (CloseCommand) close the window as OK does, without saving.
            RequestClose += (sender, e) => { ClearData(); _windowsCloseMethod.Invoke(); OnDispose(); };
            // This subscription is undone in OnDispose. Removing a freshly built delegate there
            // still matches, because delegates compare equal by target and method.
            _gps = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();
            _gps.PhysicalStateChanged += new GenericEventHandler<EventArgs>(_gps_PhysicalStateChanged);
      }
       
        /// <summary>
        /// Disposes the current children, rebuilds all five and reselects the page named by
        /// _curpage. A constructor has already set _curpage to one of the five type names, so one
        /// branch matches and no fallback is needed.
        /// </summary>
        internal void RefreshData()
        {
            // Clear the data before populating to reclaim memory.
            ClearData();
            _modelGeneral = new GeneralSettingsViewModel();
            _modelWWan = new WWanSettingsContainerViewModel(_window);
            _modelGPS = new GPSSettingsViewModel();
            _modelVPN = new VPNSettingsViewModel(_window);
            _modelDiagnostics = new DiagnosticsSettingsViewModel(_window);
            if (_curpage == _modelGeneral.GetType().ToString())
            {
                SettingsCurrentPage = _modelGeneral;
            }
            else if (_curpage == _modelWWan.GetType().ToString())
            {
                SettingsCurrentPage = _modelWWan;
                _modelWWan.InvalidateProperies();
            }
            else if (_curpage == _modelGPS.GetType().ToString())
            {
                SettingsCurrentPage = _modelGPS;
            }
            else if (_curpage == _modelVPN.GetType().ToString())
            {
                SettingsCurrentPage = _modelVPN;
            }
            else if (_curpage == _modelDiagnostics.GetType().ToString())
            {
                SettingsCurrentPage = _modelDiagnostics;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// These flags are only computed from _currentPage's type. Only SettingsCurrentPage raises
        /// a change, so switching pages does not announce these flags.
        /// </summary>
        public bool IsGeneralSelectedTab
        {
            get
            {
                return _currentPage is GeneralSettingsViewModel;
            }
        }

        public bool IsMBBSelectedTab
        {
            get
            {
                return _currentPage is WWanSettingsContainerViewModel;
            }
        }

        public bool IsVpnSelectedTab
        {
            get
            {
                return _currentPage is VPNSettingsViewModel;
            }
        }

        public bool IsGpsSelectedTab
        {
            get
            {
                return _currentPage is GPSSettingsViewModel;
            }
        }

        public bool IsDiagnosticsSelectedTab
        {
            get
            {
                return _currentPage is DiagnosticsSettingsViewModel;
            }
        }

        public ViewModelBase SettingsCurrentPage
        {
            get
            {
                // OnActivated runs on every read, so each binding evaluation activates the page
                // again. ShowHelp reads this property twice and so activates the page twice.
                _currentPage.OnActivated();
                return _currentPage;
            }
            private set
            {
                // The order matters: ApplyCommand runs before _currentPage is replaced, so it
                // saves the page being left. Example: moving from General to VPN saves General,
                // stores VPN's type name in _curpage, then calls CustomInitialize on the VPN page.
                ApplyCommand.Execute(null);
                _currentPage = value;
                _curpage = _currentPage.GetType().ToString();
                // This is a reference comparison, so CustomInitialize runs each time the VPN page
                // instance is selected, not only the first time.
                if( value ==  _modelVPN )
                {
                    _modelVPN.CustomInitialize();
                }
                OnPropertyChanged( "SettingsCurrentPage" );
            }
        }

        public bool ShowGpsSettings
        {
            get
            {
                var showsettings = false;
                // The result is true only when a controller exists, the device is present, and its
                // state is none of the four startup or search states. Example: a present device in
                // SearchingServices gives false. Nothing here raises a change when the state
                // moves.
                if( _gps != null && _gps.Present && ( _gps.DeviceState.State != PhysicalState.SearchingServices &&
                    _gps.DeviceState.State != PhysicalState.Initializing &&
                    _gps.DeviceState.State != PhysicalState.Unknown &&
                    _gps.DeviceState.State != PhysicalState.InitializingComplete ) )
                {
                    showsettings = true;
                }

                return showsettings;
            }
        }

        #endregion Properties

        #region Commands
        public ICommand SetCurPageGeneralTabCommand
        {
            get
            {
                if( _setCurPageGeneralTabCommand == null )
                {
                    // Each tab command only assigns the page, so clicking a tab also saves the
                    // page being left.
                    _setCurPageGeneralTabCommand = new RelayCommand( param => SettingsCurrentPage = _modelGeneral ); 
                }
                return _setCurPageGeneralTabCommand;
            }
        }

        public ICommand SetCurPageMBBTabCommand
        {
            get
            {
                if( _setCurPageMBBTabCommand == null )
                {
                    _setCurPageMBBTabCommand = new RelayCommand( param => SettingsCurrentPage = _modelWWan);
                }
                return _setCurPageMBBTabCommand;
            }
        }

        public ICommand SetCurPageGPSTabCommand
        {
            get
            {
                if( _setCurPageGPSTabCommand == null )
                {
                    _setCurPageGPSTabCommand = new RelayCommand( param => SettingsCurrentPage = _modelGPS); 
                }
                return _setCurPageGPSTabCommand;
            }
        }

        public ICommand SetCurPageVPNTabCommand
        {
            get
            {
                if( _setCurPageVPNTabCommand == null )
                {
                    _setCurPageVPNTabCommand = new RelayCommand( param =>SettingsCurrentPage = _modelVPN);
                }
                return _setCurPageVPNTabCommand;
            }
        }

        public ICommand SetCurPageDiagnosticsTabCommand
        {
            get
            {
                if( _setCurPageVDiagnosticsabCommand == null )
                {
                    _setCurPageVDiagnosticsabCommand = new RelayCommand( param =>SettingsCurrentPage = _modelDiagnostics);
                }
                return _setCurPageVDiagnosticsabCommand;
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                if( _applyCommand == null )
                {
                    // Only the current page is saved. Pages edited earlier were already saved when
                    // the user switched away from them, and a page that does not implement
                    // ISaveViewData is skipped.
                    _applyCommand = new RelayCommand( param => 
                    {
                        if (_currentPage is ISaveViewData)
                        {
                            ISaveViewData data = _currentPage as ISaveViewData;
                            if (data != null)
                            {
                                data.SaveViewData();
                            }
                        }
                    } ); 
                }
                return _applyCommand;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if( _OkCommand == null )
                {
                    _OkCommand = new RelayCommand( param => 
                    {
                        // The save must come before ClearData, because ClearData disposes the page
                        // models and sets their fields to null.
                        ApplyCommand.Execute(null);
                        ClearData();
                        _windowsCloseMethod.Invoke();
                        OnDispose();
                    } ); 
                }
                return _OkCommand;
            }
        }

        #endregion Commands


        /// <summary>
        /// Each child is disposed only if its field is non-null and the field is then set to null,
        /// so calling this twice (for example RefreshData followed by OK) disposes each model once.
        /// _currentPage still points at the disposed instance afterwards.
        /// </summary>
        private void ClearData()
        {
            if (_modelGeneral != null)
            {
                _modelGeneral.Dispose();
                _modelGeneral = null;
            }
            if (_modelWWan != null)
            {
                _modelWWan.Dispose();
                _modelWWan = null;
            }
            if (_modelGPS != null)
            {
                _modelGPS.Dispose();
                _modelGPS = null;
            }
            if (_modelVPN != null)
            {
                _modelVPN.Dispose();
                _modelVPN = null;
            }
            if (_modelDiagnostics != null)
            {
                _modelDiagnostics.Dispose();
                _modelDiagnostics = null;
            }
        }

        private void _gps_PhysicalStateChanged(object sender, GenericEventArgs<EventArgs> e)
        {
        }

       
        protected override void OnDispose()
        {
            // Both OK and the RequestClose handler reach this method, so the GPS event is released
            // on either way of closing.
            _gps.PhysicalStateChanged -= new GenericEventHandler<EventArgs>(_gps_PhysicalStateChanged);
            base.OnDispose();
        }

        #region IHelpProvider Members

        public void ShowHelp()
        {
            // The value assigned here is only kept if SettingsCurrentPage is null. When the
            // current page does not implement IHelpProvider, the cast gives null and the else
            // branch shows help for the general page instead.
            IHelpProvider helpProvider = _modelGeneral;
            if (SettingsCurrentPage != null)
            {
                helpProvider = SettingsCurrentPage as IHelpProvider;
            }

            if( helpProvider != null )
            {
                helpProvider.ShowHelp();
            }
            else
            {
                _modelGeneral.ShowHelp();
            }
        }

        #endregion
    }
}
