/*
 * Drives the SIM phonebook dialog. The constructor asks the SMS list manager for the SIM contacts,
 * passing GetSimCommands as the callback. That handler wraps each contact in a ContactViewModel,
 * sorts them by name and adds them to Contacts on the owner window's dispatcher. The letter filter
 * (CharFilter) and the free-text filter (Filter) both change visibility on the same Contacts
 * items, and picking a contact stores its number in ResultNumber and closes the owner with a true
 * result. OnDispose unhooks and disposes every contact.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using PelsaTor.UI;
using PelsaTor.UI.Models;
using PelsaTor.Presentation;
using PelsaTor.Business.Controllers;
using System.Windows.Forms;
using Action = System.Action;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Represents a view model for A-Z Filter in Dialog Mode
    /// </summary>
    public class PhonebookItemBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// Text shown for the filter entry; for the first entry, "All" means no letter filter.
        /// </summary>
        readonly string _phonebookItemValue;

        public PhonebookItemBaseViewModel()
        {
            _phonebookItemValue = string.Empty;
        }

        public PhonebookItemBaseViewModel(string phonebookItemValue)
        {
            _phonebookItemValue = phonebookItemValue;
        }

        public string PhonebookItemValue
        {
            get { return _phonebookItemValue; }
        }
    }

    /// <summary>
    /// Pseudo PhonebookItemBaseViewModel class. Used as binding anchor property setter property for earth character selection menu item
    /// </summary>
    public class PhonebookItemEarthViewModel : PhonebookItemBaseViewModel
    {
    }

    /// <summary>
    /// Represents a view model for phonebook view in dialog mode
    /// </summary>
    public class PhonebookViewModel : ViewModelBase, IHelpProvider
    {
        #region Constructors
        public PhonebookViewModel(Window owner)
        {
            _owner = owner;
            Contacts = new ObservableCollection<ContactViewModel>();
            // Entry 0 must stay the "All" entry, because DoCharFilter treats it as "no letter
            // filter".
            A_ZFiler = new ObservableCollection<PhonebookItemBaseViewModel>()
            {
                new PhonebookItemBaseViewModel( "All" ),
                new PhonebookItemBaseViewModel( "A" ),
                new PhonebookItemBaseViewModel( "B" ),
                new PhonebookItemBaseViewModel( "C" ),
                new PhonebookItemBaseViewModel( "D" ),
                new PhonebookItemBaseViewModel( "E" ),
                new PhonebookItemBaseViewModel( "F" ),
                new PhonebookItemBaseViewModel( "G" ),
                new PhonebookItemBaseViewModel( "H" ),
                new PhonebookItemBaseViewModel( "I" ),
                new PhonebookItemBaseViewModel( "J" ),
                new PhonebookItemBaseViewModel( "K" ),
                new PhonebookItemBaseViewModel( "L" ),
                new PhonebookItemBaseViewModel( "M" ),
                new PhonebookItemBaseViewModel( "N" ),
                new PhonebookItemBaseViewModel( "O" ),
                new PhonebookItemBaseViewModel( "P" ),
                new PhonebookItemBaseViewModel( "Q" ),
                new PhonebookItemBaseViewModel( "R" ),
                new PhonebookItemBaseViewModel( "S" ),
                new PhonebookItemBaseViewModel( "T" ),
                new PhonebookItemBaseViewModel( "U" ),
                new PhonebookItemBaseViewModel( "V" ),
                new PhonebookItemBaseViewModel( "W" ),
                new PhonebookItemBaseViewModel( "X" ),
                new PhonebookItemBaseViewModel( "Y" ),
                new PhonebookItemBaseViewModel( "Z" )
            };

            // The contacts arrive later through GetSimCommands, and this view model is passed
            // along as the last argument.
            SMSListManager.Instance.GetSimContacts(true, this.GetSimCommands, false, this);
            // Set after the list is built because the setter runs DoCharFilter, which reads
            // A_ZFiler[0].
            CharFilter = A_ZFiler[0];
        }

        ~PhonebookViewModel()
        {
            // Runs Dispose from the finalizer; OnDispose suppresses finalization, so a view model
            // disposed earlier does not come back here.
            Dispose();
        }
        #endregion

        #region Pulic Properties
        /// <summary>
        /// Gets a list of contact view models
        /// </summary>
        public ObservableCollection<ContactViewModel> Contacts
        {
            get;
            private set;
        }

        /// <summary>
        /// A-Z Filter for sms phonebook
        /// </summary>
        public ObservableCollection<PhonebookItemBaseViewModel> A_ZFiler
        {
            get;
            private set;
        }

        /// <summary>
        /// Property for SMS CharFilter as A-Z Filter Value
        /// </summary>
        public PhonebookItemBaseViewModel CharFilter
        {
            get
            {
                return _charFilter;
            }
            set
            {
                // No equality check: setting the same entry again still resets visibility and
                // reapplies the letter filter.
                _charFilter = value;
                OnPropertyChanged("CharFilter");
                // Only the letter filter is applied here; the text held in Filter is not reapplied
                // until Filter is set again.
                DoCharFilter();
            }
        }
        /// <summary>
        /// Property for text string for analog Filter setting
        /// </summary>
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                OnPropertyChanged("Filter");
                // Reset and letter filter first, then the text filter hides more items, so a
                // contact stays visible only if it passes both. Example: with letter "B" and text
                // "ob", "Bob" stays, "Rob" is hidden by the prefix and "Bill" by the text.
                DoCharFilter();
                DoFilter(value);
            }
        }

        /// <summary>
        /// Property for a contact number that selected by user
        /// </summary>
        public string ResultNumber
        {
            get;
            private set;
        }

        #endregion

        #region Event Listeners
        private void GetSimCommands(object sender, GenericEventArgs<System.Collections.Generic.List<SIMContact>> e)
        {
            var simContactsList = e.Message;
            // A null list from the callback is treated as an empty one, so nothing is added.
            if (simContactsList == null)
            {
                simContactsList = new List<SIMContact>();
            }
            if (simContactsList.Count > 0)
            {
                var convertedList = simContactsList.ConvertAll(SimContactToContactViewModel);
                // String.CompareTo compares culture-sensitively, so the order follows the current
                // culture.
                convertedList.Sort((contacts1, contact2) => contacts1.ContactName.CompareTo(contact2.ContactName));
                // Contacts is a bound ObservableCollection, so it is changed through the owner
                // window's dispatcher rather than on the thread that runs the callback.
                _owner.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var c in convertedList)
                    {
                        this.Contacts.Add(c);
                    }
                }));
            }
        }

        ContactViewModel SimContactToContactViewModel(SIMContact simContact)
        {
            var model = new ContactViewModel( simContact.Name, simContact.Address );
            // Each contact's Selected event is wired here and unwired in OnDispose.
            model.Selected += new ContactViewModel.ContactSelectedEventHandler(this.ContactSelected);
            return model;
        }

        void ContactSelected( ContactViewModel sened, EventArgs args )
        {
            ResultNumber = sened.ContactNumber;
            // Setting DialogResult only works on a window opened with ShowDialog; it also makes
            // that call return true.
            _owner.DialogResult = true;
            _owner.Close();
        }
        #endregion

        #region Private Methods and Members

        private void DoCharFilter()
        {
            // Every contact is made visible again before filtering, so hiding from an earlier
            // letter or text does not pile up.
            UnFilter();
            
            // 0 is the [ALL]
            if(!CharFilter.PhonebookItemValue.Equals(A_ZFiler[0].PhonebookItemValue, StringComparison.CurrentCultureIgnoreCase))
            {
                PrefixFilter(CharFilter.PhonebookItemValue);
            }
        }

        private void PrefixFilter(string prefix)
        {
            foreach (ContactViewModel c in Contacts)
            {
                // IndexOf returns 0 only when the name starts with the prefix, ignoring case.
                // Example: prefix "b" keeps "Bob" (0) and hides "Rob" (-1) and "Abby" (1).
                if (c.ContactName.IndexOf(prefix, StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    c.SetVisible( false );
                }
            }
        }

        private void DoFilter(string filter)
        {
            foreach (ContactViewModel c in Contacts)
            {
                // Both sides are lower-cased, so the text matches anywhere in the name, ignoring
                // case.
                if (!c.ContactName.ToLower().Contains( filter.ToLower() ))
                {
                    c.SetVisible( false );
                }
            }
        }

        private void UnFilter()
        {
            foreach (ContactViewModel c in Contacts)
            {
                c.SetVisible( true );
            }
        }

        public void ShowHelp()
        {
            // Opens the contact list help topic with no parent control.
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Properties.Settings.Default.Help_Contact_List);
        }

        protected override void OnDispose()
        {
            // The flag keeps a second call, such as one from the finalizer, from unhooking and
            // disposing the contacts again.
            if(!_isDisposed)
            {
                _owner = null;
                foreach (ContactViewModel c in Contacts)
                {
                    // A new delegate for the same target and method compares equal, so this
                    // removes the handler added in SimContactToContactViewModel.
                    c.Selected -= new ContactViewModel.ContactSelectedEventHandler(this.ContactSelected);
                    c.Dispose();
                }
                GC.SuppressFinalize(this);
                base.OnDispose();
                _isDisposed = true;
            }
        }

        PhonebookItemBaseViewModel _charFilter;
        string _filter;
        Window _owner;
        bool _isDisposed;
        #endregion
    }
}
