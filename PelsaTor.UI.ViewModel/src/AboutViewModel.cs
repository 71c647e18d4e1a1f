/*
 * Supplies the text for an About dialog: an editable about text with change notification, version
 * and build strings made by inserting fixed literals into localized format strings, and a Close
 * command that runs the action passed in by whoever opened the dialog.
 */
namespace PelsaTor.UI.ViewModel {
    using System;
    using System.Text;
    using System.Windows.Input;
    using PelsaTor.Business.Controllers;
    using Action = System.Action;

    public class AboutViewModel : ViewModelBase {

        #region Fields 
        private string _aboutText = string.Empty;
        private RelayCommand _closeCommand;
        private Action _closeAction;
        #endregion

        #region Constructor
        /// <summary>
        /// The action is stored exactly as given, and Close invokes it without a null check, so a
        /// null action makes the command throw when it runs.
        /// </summary>
        public AboutViewModel( Action closeAction ) {
            _closeAction = closeAction;
        }
        #endregion

        #region Properties

        public string AboutText {
            get {
                return _aboutText;              
            }
            set {
                // Raises the change only when the value differs, so assigning the same text again
                // leaves bindings untouched.
                if( _aboutText != value ) {
                    _aboutText = value;
                    OnPropertyChanged( "AboutText" );
                }                
            }
        }

        public string VersionText {
            get {
                // Computed on every read and never announced through change notification, because
                // nothing in this class changes it.
                return string.Format( SR_VM.GetString( "Version_String" ), "3.3.3.18" );
            }
        }

        public string BuildVersionText {
            get {
                return string.Format( SR_VM.GetString( "Build_String" ), "2602p" );
            }
        }
        #endregion

        #region Commands
        public ICommand Close {
            get {
                if( _closeCommand == null ) {
                    // The command is created on the first read and then cached, so every binding
                    // gets the same instance; its can-execute predicate always returns true.
                    _closeCommand = new RelayCommand( param => this._closeAction.Invoke(),
                         param => true
                        );
                }
                return _closeCommand;
            }
        }

        #endregion

    }
}
