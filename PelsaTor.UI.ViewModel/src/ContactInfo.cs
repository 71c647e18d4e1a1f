/*
 * Holds one contact entry for data binding: an address, a display name, an original text and a
 * selection flag. Setting Adress also raises a change for IsIncorrectAdress, because that flag has
 * no field of its own and is computed from the address. SelectionStart and SelectionLength are
 * plain values that start at -1 and raise no notifications.
 */
namespace PelsaTor.UI.ViewModel
{
    public class ContactInfo : ViewModelBase
    {
        private string _name;
        private string _adress;
        private string _original;
        private bool _isSelected;

        /// <summary>
        /// Both start at -1. Their setters raise no change notification, so a bound view does not
        /// see values assigned after it first read them.
        /// </summary>
        private int _selectionStart = -1;
        private int _selectionLength = -1;

        public ContactInfo(string adress, string name, string original)
        {
            _adress = adress;
            _name = name;
            _original = original;
        }

        public string Adress
        {
            get
            {
                return _adress;
            }
            set
            {
                _adress = value;
                OnPropertyChanged("Adress");
                // IsIncorrectAdress is computed from _adress, so it is announced here whenever the
                // address changes; without this line a bound error marker would go stale.
                OnPropertyChanged("IsIncorrectAdress");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Original
        {
            get
            {
                return _original;
            }
            set
            {
                _original = value;
                OnPropertyChanged("Original");
            }
        }

        public bool IsIncorrectAdress
        {
            get
            {
                // Only null or "" count as incorrect; an address made of spaces counts as correct.
                return string.IsNullOrEmpty(_adress);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public int SelectionStart
        {
            get
            {
                return _selectionStart;
            }
            set
            {
                _selectionStart = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return _selectionLength;
            }
            set
            {
                _selectionLength = value;
            }
        }
    }
}
