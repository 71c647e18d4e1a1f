/*
 * Routed event arguments reporting a selected item together with the kind of user input behind the
 * selection; both values are set once in a constructor and exposed through read-only properties.
 */
using System.Windows;
using PelsaTor.Common;

namespace hp.BRANEREX.UI.Controls
{
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        private object _selectedItem;
        private UserInputType _inputType;

        #region Properties

        public object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }
        public UserInputType InputType
        {
            get
            {
                return _inputType;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Callers that give no input kind get UserInputType.Undefined by chaining to the
        /// three-argument constructor.
        /// </summary>
        public SelectionChangedEventArgs(RoutedEvent id, object selectedItem)
            : this(id, selectedItem, UserInputType.Undefined)
        {

        }
        public SelectionChangedEventArgs(RoutedEvent id, object selectedItem, UserInputType inputType)
        {
            RoutedEvent = id;
            _selectedItem = selectedItem;
            _inputType = inputType;
        }

        #endregion
       
    }
}
