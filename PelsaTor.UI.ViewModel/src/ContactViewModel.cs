/*
 * Presents one contact's name and number for binding, lets the owning code show or hide it through
 * SetVisible, and turns each run of SelectCommand into a Selected event that carries this instance
 * as sender. Name and number are fixed at construction; only Visible changes afterwards, and it
 * starts as Visible.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PelsaTor.UI.ViewModel
{
    public class ContactViewModel : ViewModelBase
    {
        #region Private Fields

        #region Events

        /// <summary>
        /// Raised each time SelectCommand runs; when no handler is attached, running the command
        /// does nothing.
        /// </summary>
        public event ContactSelectedEventHandler Selected;

        #endregion Events

        RelayCommand _selectCommand;

        #endregion Private Fields

        #region Public Properties

        public string ContactName { get; private set; }

        public string ContactNumber { get; private set; }

        public Visibility Visible { get; private set; }

        #endregion Public Properties

        #region Constructors

        public ContactViewModel(string name, string number)
        {
            this.ContactName = name;
            this.ContactNumber = number;
            this.Visible = Visibility.Visible;
        }

        /// <summary>
        /// Maps true to Visible and false to Collapsed, which frees the item's layout space, unlike
        /// Hidden. It raises a Visible change notification only when the value actually differs, so
        /// repeated calls with the same flag cause no rebinding.
        /// </summary>
        internal void SetVisible(bool isVisible)
        {
            Visibility previousVisibility = this.Visible;

            if (isVisible)
            {
                this.Visible = Visibility.Visible;
            }
            else
            {
                this.Visible = Visibility.Collapsed;
            }

            if (previousVisibility != this.Visible)
            {
                this.OnPropertyChanged("Visible");
            }
        }

        #endregion Constructors

        #region Public Methods

        public ICommand SelectCommand
        {
            get
            {
                // Created on first access and then reused, so every binding shares one command
                // instance.
                if (null == _selectCommand)
                {
                    _selectCommand = new RelayCommand(x => SelectCommandImpl());
                }

                return _selectCommand;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void SelectCommandImpl()
        {
            if (this.Selected != null)
            {
                this.Selected(this, new EventArgs());
            }
        }

        #endregion Private Methods

        #region ContactSelectedEventHandler Delegate

        public delegate void ContactSelectedEventHandler(ContactViewModel sened, EventArgs args);

        #endregion ContactSelectedEventHandler Delegate
    }
}
