/*
 * View model for editing a VPN profile. The profile name field can be edited only for the OpenVPN
 * client type. When it is built with commands, the password box is filled with a generated
 * placeholder number. Getting focus clears that placeholder, and losing focus with an empty box
 * puts it back, so the real password shows only if the user types one.
 */
using System;
using PelsaTor.Resources.WPF;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Interop;

namespace PelsaTor.UI.ViewModel
{
    public class EditVpnProfileViewModel : VpnProfileViewModelBase
    {
        private readonly string randomPassword;

        public EditVpnProfileViewModel(VpnWrapper.ClientType clientType, ICommand okClicked, ICommand cancelClicked)
            : base(clientType, okClicked, cancelClicked)
        {

            this.Init(clientType);
            // The placeholder is the text of a random non-negative integer. It is kept in the
            // readonly field so the focus handlers can tell it apart from a typed password.
            this.Password = this.randomPassword = new Random(14).Next().ToString();
        }

        public EditVpnProfileViewModel(VpnWrapper.ClientType clientType, Window window)
            : base(clientType, window)
        {

            // This path leaves randomPassword null, so the focus handlers never insert or clear a
            // placeholder.
            this.Init(clientType);
        }

        void Init(VpnWrapper.ClientType clientType)
        {
            if (clientType == VpnWrapper.ClientType.OpenVPN)
            {
                this.IsProfileNameEnabled = true;
            }
            else
            {
                this.IsProfileNameEnabled = false;
            }
        }

        protected override void OnLostFocus(object obj)
        {
            base.OnLostFocus(obj);
            // If the field was left empty, the placeholder is shown again. With the window
            // constructor, randomPassword stays null, so no placeholder is put back.
            if (this.randomPassword != null && this.Password.Length == 0)
            {
                this.Password = this.randomPassword;
                this.OnPropertyChanged("Password");
            }
        }

        protected override void OnGotFocus(object obj)
        {
            base.OnGotFocus(obj);
            // This is an exact string match, so a password the user typed stays when focus
            // returns, unless it equals the placeholder.
            if (this.randomPassword == this.Password)
            {
                this.Password = string.Empty;
                this.OnPropertyChanged("Password");
            }
        }

        public string RandomPassword
        {
            get { return randomPassword; }
        }
    }
}
