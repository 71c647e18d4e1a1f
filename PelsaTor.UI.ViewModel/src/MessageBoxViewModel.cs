using System.Windows;
using System.Windows.Input;

using System.Windows.Interop;

using hp.BRANEREX.UI.Controls;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Custom message box; Show builds a new model and window for each call and blocks until it
    /// closes.
    /// </summary>
    public class MessageBoxViewModel : ViewModelBase
    {
        #region Private Fields

        private RelayCommand _yesCommand;
        private RelayCommand _noCommand;
        private RelayCommand _cancelCommand;
        private RelayCommand _okCommand;
        private Window _window;

        #endregion // Private Fields

        #region Statics

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text)
        {
            // The overloads fill in an empty title, OK buttons and no owner before reaching the
            // full Show.
            return Show(iconType, text, string.Empty);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="buttons">A MessageBoxButton realizable value that specifies which button or buttons are displayed.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, MessageBoxButton buttons)
        {
            return Show(iconType, text, string.Empty, buttons);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="owner">Parent window of this message box.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, Window owner)
        {
            return Show(iconType, text, string.Empty, owner);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="buttons">A MessageBoxButton realizable value that specifies which button or buttons are displayed.</param>
        /// <param name="owner">Parent window of this message box.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, MessageBoxButton buttons, Window owner)
        {
            return Show(iconType, text, string.Empty, buttons, owner);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="title">A String that specifies the title bar caption to display.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, string title)
        {
            // The null resolves to the Window overload, so this path always shows OK buttons.
            return Show(iconType, text, title, null);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="title">A String that specifies the title bar caption to display.</param>
        /// <param name="buttons">A MessageBoxButton realizable value that specifies which button or buttons are displayed.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, string title, MessageBoxButton buttons)
        {
            return Show(iconType, text, title, buttons, null);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="title">A String that specifies the title bar caption to display.</param>
        /// <param name="owner">Parent window of this message box.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, string title, Window owner)
        {
            return Show(iconType, text, title, MessageBoxButton.OK, owner);
        }

        /// <summary>
        /// Pops a dialog box, displaying message box.
        /// </summary>
        /// <param name="text">A String that specifies the text to display.</param>
        /// <param name="title">A String that specifies the title bar caption to display.</param>
        /// <param name="buttons">A MessageBoxButton realizable value that specifies which button or buttons are displayed.</param>
        /// <param name="owner">Parent window of this message box.</param>
        /// <returns>A MessageBoxResult value that specifies which button is clicked by the user.</returns>
        public static MessageBoxResult Show(MessageBoxTypeEnum iconType, string text, string title, MessageBoxButton buttons, Window owner)
        {
            // When called from a worker thread the call is re-run on the UI thread, but the owner
            // is passed as null, so the main window becomes the owner.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return (MessageBoxResult)Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new ShowDelegate(Show),
                    iconType,
                    text,
                    title,
                    buttons,
                    null);
            }

            MessageBoxViewModel model = new MessageBoxViewModel();
            model.Text = text;
            model.MessageBoxType = iconType;
            model.Buttons = buttons;
            model._window.Title = title;

            if (owner != null)
            {
                model._window.Owner = owner;
            }
            else
            {
                // With no owner given the main window is used, so the box centers over it.
                model._window.Owner = Application.Current.MainWindow;
            }
            
            // After the UI thread check above this is normally true; otherwise the dialog is shown
            // on the window's own dispatcher.
            if (model._window.Dispatcher.CheckAccess())
            {
                model._window.ShowDialog();
            }
            else
            {
                model._window.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Windows.Forms.MethodInvoker)delegate()
                {
                    model._window.ShowDialog();
                });
            }

            // Cancel if the window was closed without a button, since the constructor sets that
            // default.
            return model.Result;
        }

        #endregion // Statics

        #region CTOR

        /// <summary>
        /// Constructor.
        /// </summary>
        private MessageBoxViewModel()
        {
            this._window = new hp.BRANEREX.UI.Controls.MessageBox();
            // Closing the window by its frame leaves this value, so a dismissed box reads as
            // Cancel.
            this.Result = MessageBoxResult.Cancel;
            this.Buttons = MessageBoxButton.OK;
            // The view model is the window content, so the window's template binds the text, icon
            // and buttons to it.
            this._window.Content = this;
            this._window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            
        }

        #endregion // CTOR

        #region Command Methods

        /// <summary>
        /// OkCommand
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(param => CloseWindow(MessageBoxResult.OK));
                }

                return _okCommand;
            }
        }

        /// <summary>
        /// YesCommand
        /// </summary>
        public ICommand YesCommand
        {
            get
            {
                if (_yesCommand == null)
                {
                    _yesCommand = new RelayCommand(param => CloseWindow(MessageBoxResult.Yes));
                }

                return _yesCommand;
            }
        }

        /// <summary>
        /// NoCommand
        /// </summary>
        public ICommand NoCommand
        {
            get
            {
                if (_noCommand == null)
                {
                    _noCommand = new RelayCommand(param => CloseWindow(MessageBoxResult.No));
                }

                return _noCommand;
            }
        }

        /// <summary>
        /// CancelCommand
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(param => CloseWindow(MessageBoxResult.Cancel));
                }

                return _cancelCommand;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Closes the associated window with selected result.
        /// </summary>
        /// <param name="result">A MessageBoxResult value that is set to property Result.</param>
        private void CloseWindow(MessageBoxResult result)
        {
            // Result is set before closing because ShowDialog returns as soon as the window
            // closes.
            this.Result = result;
            this._window.Close();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Text of message to show.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Type of message.
        /// Affects on window icon.
        /// </summary>
        public MessageBoxTypeEnum MessageBoxType { get; private set; }

        /// <summary>
        /// Selected result button.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Buttons the message box contains.
        /// </summary>
        public MessageBoxButton Buttons { get; private set; }
        #endregion

        /// <summary>
        /// Matches the full Show so the call can be sent through Dispatcher.Invoke.
        /// </summary>
        private delegate MessageBoxResult ShowDelegate(MessageBoxTypeEnum iconType, string text, string title, MessageBoxButton buttons, Window owner);
    }
}
