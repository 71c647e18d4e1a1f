/*
 * Drives a dialog that picks a carrier image for the WWAN device. Construction builds a
 * CarrierList, asks the WWAN controller to refresh its current carrier image and preselects the
 * matching list entry. Each change of CarrierListSelectedIndex updates SelectedImageInfo and
 * enables OK only when the chosen carrier differs from the current one. OK passes the selection to
 * SetCarrierImage and closes, while Cancel only closes. The DeviceStateChanged subscription made
 * in the constructor is removed once in OnDispose.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.Common;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Carrier Fiile Select page view model
    /// </summary>
    public class SelectCarrierViewModel : ViewModelBase
    {
        #region Private Members
        private readonly WwanDeviceController _wwanController;
        /// <summary>
        /// Keeps OnDispose from detaching the event handler twice.
        /// </summary>
        private bool IsDisposed = false;
        private bool _isEnabledButtonOK = false;
        private CarrierList _carrierList;
        #endregion

        #region Public Members
        /// <summary>
        /// -1 means that no entry is selected.
        /// </summary>
        int _carrierListSelectedIndex;
        WWANImageInfo _selectedImageInfo;
        public WWANImageInfo SelectedImageInfo
        {
            get { return _selectedImageInfo; }
        }
        public bool IsEnabledButtonOK
        {
            get { return _isEnabledButtonOK; }
            private set 
            { 
                _isEnabledButtonOK = value;
                OnPropertyChanged("IsEnabledButtonOK"); 
            }
        }

        public CarrierList CarrierListItemsSource
        {
            get { return _carrierList; }
            private set
            {
                _carrierList = value;
                OnPropertyChanged("CarrierListItemsSource");
            }
        }
        public int CarrierListSelectedIndex 
        {
            get
            {
                return _carrierListSelectedIndex;
            }
            // Raises no PropertyChanged itself; InitCarrierInfoListView raises it afterwards. The
            // value is passed unchecked to the list indexer in
            // CarrierInfoListView_SelectionChanged, so it must be -1 or a valid position.
            set
            {
                _carrierListSelectedIndex = value;
                CarrierInfoListView_SelectionChanged(_carrierListSelectedIndex);
            }
        }
        #endregion

        #region Ctor

        public SelectCarrierViewModel(Action closeAction)
            : base()
        {
            _closeAction = closeAction;
            var wwanDeviceController = ApplicationManager.DeviceManager[TechnologyType.WWAN];

            wwanDeviceController.DeviceStateChanged += WwanDevice_DeviceStateChanged;
            // Must be assigned before InitCarrierInfoListView, which calls this controller.
            _wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            InitCarrierInfoListView();
        }
        #endregion

        #region Private Methods

        private void InitCarrierInfoListView()
        {
            _carrierList = new CarrierList();
            // With -1 the selection handler disables OK and clears SelectedImageInfo.
            this.CarrierListSelectedIndex = -1;
            _selectedImageInfo = null;

            bool bResultSignal = _wwanController.RefreshCurrentCarrierImageInfo();
            // If the refresh fails or yields no current image, OK is left enabled while
            // SelectedImageInfo stays null.
            if (!bResultSignal)
            {
                IsEnabledButtonOK = true;
                return;
            }
            WWANImageInfo curImageInfo = _wwanController.CurrentCarrierImageInfo;
            if (curImageInfo == null)
            {
                IsEnabledButtonOK = true;
                return;
            }
            String curCarrier = curImageInfo.Carrier;
            int curIndex = -1;
            // Takes the first entry whose carrier equals the current one; for carriers A, B, C
            // with current B, curIndex becomes 1.
            for (int i = 0; (i < _carrierList.Count); i++)
            {
                CarrierInfo carrierInfo = _carrierList[i];
                if (curCarrier == carrierInfo.ImageInfo.Carrier)
                {
                    curIndex = i;
                    break;
                }
            }
            if (curIndex > -1)
            {
                // The handler sees the selected carrier equal to the current one and disables OK.
                // The next line then replaces the list entry's image info with the controller's
                // own object.
                this.CarrierListSelectedIndex = curIndex;
                _selectedImageInfo = _wwanController.CurrentCarrierImageInfo;
            }             
            // Raised even with no match, so the view reads back either -1 or the found index.
            OnPropertyChanged("CarrierListSelectedIndex");
        }

        //This is for ListView branch or ComboBox branch
        /// <summary>
        /// This method doesn't have direct instruction
        /// It is invoked when a new carrier info ( currentImageInfo ) is selected.
        /// </summary>
        public void CarrierInfoListView_SelectionChanged(int index)
        {
            if (index > -1)
            {
                CarrierInfo newCarrierInfo = _carrierList[index];
                _selectedImageInfo = newCarrierInfo.ImageInfo;
                WWANImageInfo curImageInfo = _wwanController.CurrentCarrierImageInfo;
                // Example: with current carrier B, selecting A enables OK and selecting B again
                // disables it. With no current image, any selection enables OK.
                if ((curImageInfo == null) ||
                    _selectedImageInfo.Carrier != curImageInfo.Carrier)
                {
                    IsEnabledButtonOK = true;
                }
                else
                {
                    IsEnabledButtonOK = false;
                }
            }
            else
            { 
                IsEnabledButtonOK = false;
                _selectedImageInfo = null;
            }
        }
        #endregion

        #region EventHandler
        private void WwanDevice_DeviceStateChanged(object sender, EventArgs e)
        {
            bool present = ApplicationManager.DeviceManager[TechnologyType.WWAN].Present;
        }
        #endregion

        #region Commands

        private Action _closeAction;

        RelayCommand _buttonOK_Click;
        public ICommand ButtonOK_Click
        {
            get
            {
                // Lazily created without a CanExecute predicate, so the command itself never
                // reports being unavailable; IsEnabledButtonOK is a separate property.
                return _buttonOK_Click ??
                    (
                        _buttonOK_Click = new RelayCommand(param => this.buttonOK_Click())
                    );
            }
        }

        RelayCommand _buttonCancel_Click;
        public ICommand ButtonCancel_Click
        {
            get
            {
                return _buttonCancel_Click ??
                    (
                        _buttonCancel_Click = new RelayCommand(param => _closeAction.Invoke(),
                            param => true
                        )
                    );
            }
        }
        private void buttonOK_Click()
        {
            // The dialog closes only after SetCarrierImage returns, so an exception from it leaves
            // the dialog open.
            _wwanController.SetCarrierImage(SelectedImageInfo, null, true);
            _closeAction.Invoke();
        }

        private void buttonCancel_Click()
        {
        }


        protected override void OnDispose()
        {
            base.OnDispose();
            // base.OnDispose runs on every call, before the check. The handler is detached from
            // the same indexer lookup used in the constructor.
            if (!IsDisposed)
            {
                ApplicationManager.DeviceManager[TechnologyType.WWAN].DeviceStateChanged -= WwanDevice_DeviceStateChanged;
                IsDisposed = true;
            }
        }
        #endregion

    }
}
