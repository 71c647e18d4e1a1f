/*
 * Shared state for VPN profile dialogs. It holds the profile fields, an error message, and a
 * device type translated to and from the index of a three-entry drop-down. Both public
 * constructors chain to a private one, which enables or disables the parameters by client type,
 * fills the drop-down texts and builds the focus commands. One public constructor then stores the
 * caller's OK and Cancel commands; the other stores the window. Only ErrorDescription and the
 * DeviceType setter raise change notifications, so bound views pick up other values only when they
 * read them.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Common;
using PelsaTor.Interop;
using PelsaTor.Resources.WPF;
using VpnWrapper = PelsaTor.Interop.VpnWrapper;

namespace PelsaTor.UI.ViewModel
{
    public class VpnProfileViewModelBase : ViewModelBase
    {
        VpnWrapper.ClientType _clientType;

        /// <summary>
        /// Set only by the window constructor, otherwise null.
        /// </summary>
        readonly Window _window;

        /// <summary>
        /// Set only by the command constructor. With the window constructor, OKCommand and
        /// CancelCommand return null.
        /// </summary>
        readonly ICommand _okCommand;

        readonly ICommand _cancelCommand;

        readonly ICommand _gotFocus;

        readonly ICommand _lostFocus;

        string _errorDescription;

        private VpnProfileViewModelBase(VpnWrapper.ClientType clientType)
        {
            _clientType = clientType;


            // IPHoneClient disables the profile parameter fields; every other client type enables
            // them.
            if (clientType == VpnWrapper.ClientType.IPHoneClient)
            {
                this.EnabledVPNProfileParameters = false;
            }
            else
            {
                this.EnabledVPNProfileParameters = true;
            }

            // The order of these entries must match the index mapping in DeviceType: 0 is default,
            // 1 is PPTP, 2 is L2TP.
            this.DeviceTypeItemSource = new Collection<string>();
            this.DeviceTypeItemSource.Add(SR.GetString("DeviceType_DefaultDevice"));
            this.DeviceTypeItemSource.Add(SR.GetString("DeviceType_PPTPOnly"));
            this.DeviceTypeItemSource.Add(SR.GetString("DeviceType_L2TPOnly"));

            // Focus events go to the virtual handlers, which are empty here for derived classes to
            // override.
            _gotFocus = new RelayCommand(OnGotFocus);
            _lostFocus = new RelayCommand(OnLostFocus);
        }

        protected virtual void OnLostFocus(object obj)
        {
        }

        protected virtual void OnGotFocus(object obj)
        {
        }

        public string ErrorDescription
        {
            get { return _errorDescription; }
            set
            {
                // A change is raised even when the new text equals the old one.
                _errorDescription = value;
                this.OnPropertyChanged("ErrorDescription");
            }
        }

        public bool EnabledVPNProfileParameters
        {
            get;
            set;
        }

        public string ProfileName
        {
            get;
            set;
        }

        public string ServerIP
        {
            get;
            set;
        }

        public string Domain
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string GroupID
        {
            get;
            set;
        }

        public string GroupIDPassword
        {
            get;
            set;
        }

        public VpnWrapper.DeviceType DeviceType
        {
            get
            {
                VpnWrapper.DeviceType deviceType = VpnWrapper.DeviceType.DefaultDevice;

                // Any index outside 0 to 2, such as -1 for no selection, reads as DefaultDevice.
                switch (this.DeviceTypeSelectedIndex)
                {
                    case 0:
                        deviceType = VpnWrapper.DeviceType.DefaultDevice;
                        break;
                    case 1:
                        deviceType = VpnWrapper.DeviceType.PPTPOnly;
                        break;
                    case 2:
                        deviceType = VpnWrapper.DeviceType.L2TPOnly;
                        break;
                    default:
                        deviceType = VpnWrapper.DeviceType.DefaultDevice;
                        break;
                }

                return deviceType;
            }

            set
            {
                // The IPSec types have no entry of their own and select index 0. For example,
                // setting IPSecOnly and then reading DeviceType gives DefaultDevice.
                if (value == VpnWrapper.DeviceType.DefaultDevice || value == VpnWrapper.DeviceType.IPSecOnly || value == VpnWrapper.DeviceType.IPSecIKEv2Only)
                {
                    value = VpnWrapper.DeviceType.DefaultDevice;
                    this.DeviceTypeSelectedIndex = 0;
                }
                else if (value == VpnWrapper.DeviceType.PPTPOnly)
                {
                    this.DeviceTypeSelectedIndex = 1;
                }
                else if (value == VpnWrapper.DeviceType.L2TPOnly)
                {
                    this.DeviceTypeSelectedIndex = 2;
                }

                // Any other value leaves the index as it was but still raises this. The change is
                // announced under DeviceTypeSelectedIndex, which holds the state; DeviceType
                // itself is not announced.
                this.OnPropertyChanged("DeviceTypeSelectedIndex");
            }
        }

        /// <summary>
        /// Setting this directly raises no notification.
        /// </summary>
        public int DeviceTypeSelectedIndex
        {
            get;
            set;
        }

        public Collection<string> DeviceTypeItemSource
        {
            get;
            private set;
        }

        public bool IsProfileNameEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The private constructor runs first, so the drop-down and focus commands exist before the
        /// dialog commands are stored.
        /// </summary>
        public VpnProfileViewModelBase(VpnWrapper.ClientType clientType, ICommand okClicked, ICommand cancelClicked)
            : this(clientType)
        {
            _okCommand = okClicked;
            _cancelCommand = cancelClicked;
        }

        public VpnProfileViewModelBase(VpnWrapper.ClientType clientType, Window window)
            : this(clientType)
        {
            _window = window;
        }

        public ICommand OKCommand
        {
            get
            {
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        public ICommand GotFocus
        {
            get
            {
                return _gotFocus;
            }
        }

        public ICommand LostFocus
        {
            get
            {
                return _lostFocus;
            }
        }
    }
}
