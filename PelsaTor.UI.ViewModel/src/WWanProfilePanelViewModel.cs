using System;
using System.Reflection;
using System.Windows.Input;
using PelsaTor.Business;
using PelsaTor.Presentation;
using System.Windows.Controls;
using PelsaTor.Resources.WPF;
using System.Windows.Forms;
using System.Security;
using PelsaTor.Business.Controllers;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// View model for panel of copy WWan profile
    /// </summary>
    public class WWanProfilePanelViewModel : ViewModelBase, IHelpProvider, PelsaTor.Resources.WPF.IValidated
    {
        /// <summary>
        /// Bit flags combined in profile.AuthenticationMode; several may be set at once, e.g.
        /// PAP|CHAP gives 0x0003.
        /// </summary>
        int WWAN_AUTH_TYPE_PAP = 0x0001 ;
        int WWAN_AUTH_TYPE_CHAP = 0x0002 ;
        int WWAN_AUTH_TYPE_MSCHAP = 0x0004;
        int WWAN_AUTH_TYPE_MSCHAPV2 =0x0008;
       

        private PelsaTor.Presentation.WwanTechnologyProfile profile;
        string confirmPassword;

        bool _canenableuserandpasswordcontrols = false;

        /// <summary>
        /// Starts true; the Profile setter recomputes it from the DNS fields at construction.
        /// </summary>
        bool _isAutomaticDns = true;


        /// <summary>
        /// Initialize a new instance of the WWanProfilePanelViewModel
        /// </summary>
        /// <param name="profile">WWan profile</param>
        public WWanProfilePanelViewModel(PelsaTor.Presentation.WwanTechnologyProfile profile)
        {
            this.Profile = profile;
            this.CopyFromCommand = new RelayCommand(
                d => this.OnCopyFromProfile(),
                d => this.CanCopyFromProfile());

            // A singleton event holds this view model; OnDispose must detach it or the instance
            // stays reachable.
            ProfileManagerViewModel.Instance.WWanProfileIDsCollectionChanged += new Action(ProfileManagerViewModel_WWanProfileIDsCollectionChanged);
        }

        protected override void OnDispose()
        {
            // A new delegate built from the same target and method compares equal, so this removes
            // the handler added in the constructor.
            ProfileManagerViewModel.Instance.WWanProfileIDsCollectionChanged -= new Action(ProfileManagerViewModel_WWanProfileIDsCollectionChanged);
            base.OnDispose();
        }

        void ProfileManagerViewModel_WWanProfileIDsCollectionChanged()
        {
            this.OnPropertyChanged("CopyFromProfileIDs");
        }

        #region Properties

        /// <summary>
        /// Gets or sets the WWan profile
        /// </summary>
        public WwanTechnologyProfile Profile
        {
            get
            {
                return profile;
            }
            private set
            {
                profile = value;
                // The confirmation starts equal to the stored password so an unchanged profile
                // matches.
                confirmPassword =   profile.Password;
                IPAddress = profile.IPAddress;
                this.PrimaryDNSIPAddress = profile.PrimaryDNS;
                this.SecondaryDNSIPAddress = profile.SecondaryDNS;
                // Automatic DNS is inferred as on only when both DNS entries are empty; the setter
                // may still force it off if DHCP is off.
                this.IsAutomaticDnsChecked = string.IsNullOrEmpty(this.PrimaryDNSIPAddress)
                    && string.IsNullOrEmpty(this.SecondaryDNSIPAddress);

                OnPropertyChanged("ConnectionName");
                OnPropertyChanged("Password");
                OnPropertyChanged("ConfirmPassword");
                OnPropertyChanged("APN");
                OnPropertyChanged("IsIPAutoObtain");
                OnPropertyChanged("IPAddress");
                OnPropertyChanged("IsDNSAutoObtain");
                OnPropertyChanged("UserName");
                OnPropertyChanged("CanEnableUserAndPwdControls");
                OnPropertyChanged("IsPromptingOn");



            }
        }

        public bool IsReadOnly
        {
            get
            {
                return profile.PreConfigured;
            }
        }


        /// <summary>
        /// Are we allowed to edit ip settings?
        /// Not allowed to edit preconfigured profiles
        /// </summary>
        public bool CanEdit
        {
            get { return !profile.PreConfigured; }
        }

        public bool IsAutomaticDnsEnabled
        {
            get
            {
                return CanEdit && this.IsIPAutoObtain;
            }
        }

        public bool IsAutomaticDnsChecked
        {
            get
            {
                return _isAutomaticDns;
            }
            set
            {
                // Checking auto DNS clears both entries first so the check below can accept the
                // value.
                if (value)
                {
                    this.PrimaryDNSIPAddress = this.SecondaryDNSIPAddress = string.Empty;
                }
                // The regardless of the caller we should forbid auto dns if ip is not AutoObtain
                // or dns is not null
                if (!this.IsIPAutoObtain
                    || !string.IsNullOrEmpty(this.PrimaryDNSIPAddress)
                    || !string.IsNullOrEmpty(this.SecondaryDNSIPAddress))
                {
                    value = false;
                }
    
                _isAutomaticDns = value;

                // need a raise on all related properties for more integrity
                OnPropertyChanged("IsAutomaticDnsChecked");
                OnPropertyChanged("PrimaryDNSIPAddress");
                OnPropertyChanged("SecondaryDNSIPAddress");

                // When Automatic DNS is checked, [guess what!] IP address is unknown at the moment,
                // so it makes sense to force a validation
                // On the other hand, clearing DNS fields can make them invalid for some systems (according to service specs)
                // So, clearing them should force IP address re-validation as well

                this.UpdateIpValidation();
            }
        }

        /// <summary>
        /// Gets or sets the ID of WWan profile
        /// </summary>
        public string ConnectionName
        {
            get
            {
                return profile.ID;
            }
            set
            {
                if (value == profile.ID)
                    return;

                profile.ID = value;
                OnPropertyChanged("ConnectionName");
            }
        }

        /// <summary>
        /// Gets WWan profile ID list for copying
        /// </summary>
        public string[] CopyFromProfileIDs
        {
            get
            {
                return ProfileManagerViewModel.Instance.WWanProfileIDList;
            }
        }

        /// <summary>
        /// Gets or sets WWan profile ID for copying
        /// </summary>
        public string CopyFromSelectedID
        {
            get;
            set;
        }
       
        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        public string UserName
        {
            get
            {
                return this.profile.Username;
            }
            set
            {
                if (value == profile.Username)
                    return;
                profile.Username = value;
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets the password of profile
        /// </summary>
        public string Password
        {
            get
            {
                return this.profile.Password;
            }
            set
            {
                if (value == profile.Password)
                    return;

                profile.Password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets or sets the confirmed password of profile
        /// </summary>
        public string ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
            set
            {
                if (value == confirmPassword)
                    return;

                confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Gets or sets the Access point
        /// </summary>
        public string APN
        {
            get
            {
                return this.profile.APN;
            }
            set
            {
                if (value == profile.APN)
                    return;

                profile.APN = value;
                OnPropertyChanged("APN");
            }
        }

      
       public bool CanEnableUserAndPwdControls
        {
            get
            {
                return this._canenableuserandpasswordcontrols;
            }
            set
            {
                if (this._canenableuserandpasswordcontrols == value)
                {
                    return;
                }
                // No change notification is raised here; callers raise CanEnableUserAndPwdControls
                // themselves.
                this._canenableuserandpasswordcontrols = value;
            }
        }

       /// <summary>
       /// Always the inverse of IsGobi, which defaults to true.
       /// </summary>
       public bool IsErricscon
       {
           get
           {
               if (IsGobi)
               {
                   return false;              
               }
               return true;
           }
       }

       bool _bGobidevice = true;
       public bool IsGobi
       {
           get
           {
               return _bGobidevice;
           }
           set
           {
               _bGobidevice = value;
           }
       }
 


       /// <summary>
       /// Gets or sets the authentication prompt mode
       /// </summary>
       public bool IsPromptingOn
       {
           get
           {
               return this.profile.authenticationprompt;
           }
           set
           {
               if (value == profile.authenticationprompt)
                   return;

               this.profile.authenticationprompt = value;
               OnPropertyChanged("IsPromptingOn");
               // Reset authentication values if prompt button is checked
               if (value)
               {
                   // reset authentication
                   Profile.Username = "";
                   Profile.Password = "";

                   ConfirmPassword = "";

                   OnPropertyChanged("UserName");
                   OnPropertyChanged("Password");
                   OnPropertyChanged("ConfirmPassword");
                   CanEnableUserAndPwdControls = false;

               }
               else
               {
                   CanEnableUserAndPwdControls = true;
               }

               this.OnPropertyChanged("CanEnableUserAndPwdControls");
          
           }
       }

       

       public bool IsMSCHAPV2
       {
           get
           {
               // The two MS-CHAP flags read as false for a Gobi device even when their bits are
               // set in the mode.
               if (!IsGobi)
               {
                   int value = profile.AuthenticationMode & this.WWAN_AUTH_TYPE_MSCHAPV2;
                   if (value > 0)
                   {
                       return (true);
                   }
                   return (false);
               }
               return (false);
           }
           set
           {
               // Set and clear affect only this bit, e.g. mode 0x000B with this cleared becomes
               // 0x0003.
               if (value)
               {
                   profile.AuthenticationMode = profile.AuthenticationMode | this.WWAN_AUTH_TYPE_MSCHAPV2;
               }
               else
               {
                   profile.AuthenticationMode = profile.AuthenticationMode & ~this.WWAN_AUTH_TYPE_MSCHAPV2;
               }
               OnPropertyChanged("IsMSCHAPV2");
           }
       }

       public bool IsMSCHAP
       {
           get
           {
               if (!IsGobi)
               {
                   int value = profile.AuthenticationMode & this.WWAN_AUTH_TYPE_MSCHAP;
                   if (value > 0)
                   {
                       return (true);
                   }
                   return (false);
               }
               return (false);
           }
           set
           {
               if (value)
               {
                   profile.AuthenticationMode = profile.AuthenticationMode | this.WWAN_AUTH_TYPE_MSCHAP;
               }
               else
               {
                   profile.AuthenticationMode = profile.AuthenticationMode & ~this.WWAN_AUTH_TYPE_MSCHAP;
               }
               OnPropertyChanged("IsMSCHAP");
           }
       }
         public bool IsPAP
       {
           get
           {
               int value = profile.AuthenticationMode & this.WWAN_AUTH_TYPE_PAP;
               if (value > 0)
               {
                   return (true);
               }
               return (false);
           }
           set
           {
               if (value)
               {
                   profile.AuthenticationMode = profile.AuthenticationMode | this.WWAN_AUTH_TYPE_PAP;
               }
               else
               {
                   profile.AuthenticationMode = profile.AuthenticationMode & ~this.WWAN_AUTH_TYPE_PAP;
               }
               OnPropertyChanged("IsPAP");
           }
       }
        
         public bool IsCHAP
       {
           get
           {
               int value = profile.AuthenticationMode & this.WWAN_AUTH_TYPE_CHAP;
               if (value > 0)
               {
                   return (true);
               }
               return (false);
           }
           set
           {
               if (value)
               {
                   profile.AuthenticationMode = profile.AuthenticationMode | this.WWAN_AUTH_TYPE_CHAP;
               }
               else
               {
                   profile.AuthenticationMode = profile.AuthenticationMode & ~this.WWAN_AUTH_TYPE_CHAP;
               }
               OnPropertyChanged("IsCHAP");
           }
       }


        /// <summary>
        /// Gets or sets a value indicating whether to get IP automatically
        /// </summary>
        public bool IsIPAutoObtain
        {
            get
            {
                return this.profile.DHCP;
            }
            set
            {
                if (value == this.profile.DHCP)
                    return;

                // Leaving DHCP forces auto DNS off because a static IP needs explicit DNS;
                // enabling DHCP drops the static address.
                if (!value)
                {
                    // if no automatic dhcp and previous selection was automatic DNS delete auto flags
                    this.IsAutomaticDnsChecked = false;
                }
                else
                {
                    // Flag set, we can release ip address
                    this.IPAddress = string.Empty;
                }

                // Stored after the calls above, so IsAutomaticDnsChecked still sees the old DHCP
                // value when it runs; the notifications below refresh the view.
                this.profile.DHCP = value;
                OnPropertyChanged("IsIPAutoObtain");
                OnPropertyChanged("IsDNSAutoObtain");
                OnPropertyChanged("IsAutomaticDnsEnabled");
                OnPropertyChanged("IsAutomaticDnsChecked");

                // When dhcp is disabled, we can change static ip accordingly
                this.UpdateIpValidation();
            }
        }

        public bool CanEditMSCHAPxx
        {
            get
            {
                if (CanEdit)
                {
                    if (IsErricscon)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

       
        /// <summary>
        /// Gets or sets the IP address
        /// </summary>
        public string IPAddress
        {
            get
            {
                return this.profile.IPAddress;
            }
            set
            {
                if (value == this.profile.IPAddress)
                    return;
                
                profile.IPAddress = value;
                OnPropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// Gets a value indicating whether to get DNS automatically
        /// </summary>
        public bool IsDNSAutoObtain
        {
            get
            {
                // Mirrors DHCP; there is no separate DNS auto flag on the profile.
                return this.profile.DHCP;
            }
        }

        /// <summary>
        /// Gets or sets the primary value of DNS
        /// </summary>
        public string PrimaryDNSIPAddress
        {
            get
            {
                return this.profile.PrimaryDNS;
            }
            set
            {
                if (value == this.profile.PrimaryDNS)
                    return;
                profile.PrimaryDNS = value;
                OnPropertyChanged("PrimaryDNSIPAddress");
            }
        }

        /// <summary>
        /// Gets or sets the secondary value of DNS
        /// </summary>
        public string SecondaryDNSIPAddress
        {
            get
            {
                return this.profile.SecondaryDNS;
            }
            set
            {
                if (value == this.profile.SecondaryDNS)
                    return;
                
                profile.SecondaryDNS = value;
                OnPropertyChanged("SecondaryDNSIPAddress");
            }
        }
       
        /// <summary>
        /// Gets or sets the command executed when finish creating WWan profile
        /// </summary>
        public ICommand FinishCommand { get; set; }

        /// <summary>
        /// Gets or sets the command executed when cancel creating profile
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Gets the command executed when copy an existed WWan profile
        /// </summary>
        public ICommand CopyFromCommand { get; private set; }
         
        #endregion Properties

        #region CopyFrom

        /// <summary>
        /// Returns a value indicating whether we can copy from a specified WWan profile
        /// </summary>
        /// <returns></returns>
        private bool CanCopyFromProfile()
        {
            return !string.IsNullOrEmpty(this.CopyFromSelectedID);
        }

        /// <summary>
        /// Copy from a specified WWan profile
        /// </summary>
        private void OnCopyFromProfile()
        {
            // Throws if no profile has the selected ID; the indexer result is dereferenced before
            // the null check.
            var target = ApplicationManager.ProfileManager[this.CopyFromSelectedID].Profile as WwanTechnologyProfile;
            if (target == null)
                return;
            // Reflection copies every writable public property except the ID and PreConfigured, so
            // the edited profile keeps its own name and editability. A new property on the profile
            // type is copied automatically.
            PropertyInfo[] plist = typeof(WwanTechnologyProfile).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in plist)
            {
                if (property.CanWrite)
                {
                    // Name comparisons ignore case, so a property named "Id" is also excluded.
                    if (string.Compare(property.Name, "id", true) != 0 && string.Compare(property.Name, "PreConfigured", true) != 0)
                    {
                        property.SetValue(this.Profile, property.GetValue(target, null), null);
                    }
                }
            }

            // Public fields are copied too, excluding only the ID by name; a field named
            // PreConfigured would be overwritten.
            FieldInfo[] fields = typeof(WwanTechnologyProfile).GetFields(BindingFlags.Public| BindingFlags.Instance);
            foreach (FieldInfo field in fields)
            {
                if (string.Compare(field.Name, "id", true) != 0 )
                {
                    field.SetValue(this.Profile, field.GetValue(target));
                }
            }

            // If there is no connection name, create a default one
            if (string.IsNullOrEmpty(this.profile.ID))
            {
                this.profile.ID = CreateCopyProfileName(target);
            }
            // The confirmation is synced to the copied password so validation does not reject the
            // copy.
            this.ConfirmPassword = this.Profile.Password; 
            this.Password = this.Profile.Password;
            OnPropertyChanged("ConnectionName");
            OnPropertyChanged("Password");
            OnPropertyChanged("ConfirmPassword");
            OnPropertyChanged("APN");
            OnPropertyChanged("IsIPAutoObtain");
            OnPropertyChanged("IPAddress");
            OnPropertyChanged("PrimaryDNSIPAddress");
            OnPropertyChanged("SecondaryDNSIPAddress");
            // Automatic DNS follows the copied entries, as when a profile is loaded.
            this.IsAutomaticDnsChecked = string.IsNullOrEmpty(this.PrimaryDNSIPAddress)
                && string.IsNullOrEmpty(this.SecondaryDNSIPAddress);
            OnPropertyChanged("IsAutomaticDnsEnabled");
            OnPropertyChanged("IsPAP");
            OnPropertyChanged("IsCHAP");
            OnPropertyChanged("IsMSCHAP");
            OnPropertyChanged("IsMSCHAPV2");
            OnPropertyChanged("UserName");

            OnPropertyChanged("CanEnableUserAndPwdControls");
            OnPropertyChanged("IsPromptingOn");

        }

        /// <summary>
        /// Initialize a new profile based on a source profile
        /// </summary>
        /// <param name="sourceProfile">
        /// A <see cref="Profile"/> that represents source profile
        /// </param>
        /// <returns>
        /// A <see cref="System.String"/> that represents the profile name
        /// </returns>
        static string CreateCopyProfileName(IProfile sourceProfile)
        {
            // Profile name: "Copy of {0} {1}", default name: "Copy of {0}" where {0} represents source profile name
            int index = 0;
            System.String profileName;
            // Tries the base name, then appends 1, 2, 3 and so on until no profile has that name,
            // e.g. "Copy of X", then "Copy of X 1". It loops for as long as names are taken.
            do
            {
                // default profile name if there is no preconfigured name
                profileName = string.Format(SR_VM.GetString("ProfileWizards_CopyOf_Format"), sourceProfile.ID);
                // add number if a profile with previous name is existed
                if (index != 0)
                {
                    profileName += " " + index;
                }
                index++;
            } while (ApplicationManager.ProfileManager[profileName] != null);

            return profileName;               
        }

        /// <summary>
        /// Shows help for the WWan profile panel
        /// </summary>
        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Settings_WWAN_Profile);
        }

        #endregion CopyFrom
        #region IValidated
        
        public ValidationResult Validate(string propertyName)
        {
            switch (propertyName)
            {
                case "ConnectionName":
                    return ProfileNameValidationRule.Instance.Validate(this.ConnectionName, System.Windows.Forms.Application.CurrentCulture);

                case "IPAddress":
                    // A DHCP profile has no static IP to check, so any value passes.
                    if (this.IsIPAutoObtain)
                        return ValidationResult.ValidResult;
                    else
                        return IPv4ValidationRule.Instance.Validate(this.IPAddress, System.Windows.Forms.Application.CurrentCulture);

                case "PrimaryDNSIPAddress":
                    // With auto DNS both entries are empty by design, so they are not checked.
                    if (this.IsAutomaticDnsChecked)
                        return ValidationResult.ValidResult;
                    else
                        return IPv4ValidationRule.Instance.Validate(this.PrimaryDNSIPAddress, System.Windows.Forms.Application.CurrentCulture);

                case "SecondaryDNSIPAddress":
                    if (this.IsAutomaticDnsChecked)
                        return ValidationResult.ValidResult;
                    else
                        return IPv4ValidationRule.Instance.Validate(this.SecondaryDNSIPAddress, System.Windows.Forms.Application.CurrentCulture);

             
            }

            // Properties not listed are always valid.
            return ValidationResult.ValidResult;
        }

        public event Action<string> InvalidateRequared;

        private void UpdateIpValidation()
        {
            // IP address validation can be changed based on IsAutoObtain property
            if (InvalidateRequared != null)
            {
                InvalidateRequared("IPAddress");
                InvalidateRequared("PrimaryDNSIPAddress");
                InvalidateRequared("SecondaryDNSIPAddress");
            }
        }

        #endregion IValidated
    }
}
