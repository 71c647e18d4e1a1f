/*
 * Shows a modal progress dialog for each AsyncOperation that asks for one, and keeps the dialog in
 * step with that operation. SubscribeToAsyncOperationsEvent stores a fallback owner and hooks the
 * static OperationStarted event. Each qualifying start is posted to the owner's dispatcher, which
 * builds the dialog and blocks in ShowDialog. While the operation runs, the _canClose flag refuses
 * every close unless both cancelling and closing are allowed, and the action button cancels the
 * operation. When OperationFinished arrives, the dialog either closes or, for a result that should
 * be shown, turns into a message with an OK button.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using hp.BRANEREX.UI.Controls;
using PelsaTor.Business;
using AsyncOperation = PelsaTor.Business.AsyncOperation;
using PelsaTor.UI.ViewModel;

namespace PelsaTor.SharedUI.WPF
{
    /// <summary>
    /// this class used to subscribe AsyncCommand.OperationStarted event, and show a progress dialog when a new AsyncCommand object is initialized
    /// </summary>
    public partial class ProgressWindow : EndeavorBaseWindow
    {
        #region Private Fields
        /// <summary>
        /// The operation this dialog tracks; it is null only after the parameterless constructor,
        /// and then Closing never refuses a close.
        /// </summary>
        private readonly AsyncOperation asyncCommand;
        #endregion

        #region Constructor
        public ProgressWindow()
        {
            InitializeComponent();
        }
        public ProgressWindow(AsyncOperation asyncCommand)
            : this()
        {

            this.asyncCommand = asyncCommand;
            this.asyncCommand.OperationFinished += AsyncCommand_OperationFinished;

            // Builds the message from two parts. For example, resource "Working" with no advisory
            // text gives "Working...", and with advisory "Keep plugged in" gives "Working.\nKeep
            // plugged in". With no resource only the advisory text is shown, and with neither part
            // the text block is collapsed.
            string message = System.Windows.Application.Current.Resources["progressMessage"] as string;
            if (string.IsNullOrEmpty(asyncCommand.AddtionalAdvisaryMessage))
            {
                if (string.IsNullOrEmpty(message))
                {
                    _txtUserMessage.Visibility = Visibility.Collapsed;

                }
                else
                {
                    _txtUserMessage.Text = message + "...";

                }
             }
            else
            {
                if (string.IsNullOrEmpty(message))
                {
                    _txtUserMessage.Text = asyncCommand.AddtionalAdvisaryMessage;

                }
                else
                {
                    _txtUserMessage.Text = message + ".\n" + asyncCommand.AddtionalAdvisaryMessage;

                }
            }
            // An operation that cannot be cancelled gets no visible button, and its dialog cannot
            // be closed until the operation finishes.
            if (asyncCommand.CancelAllowed)
            {
                //by default _btnAction is hidden and disabled, we need to eanble it here
                _btnAction.Visibility = Visibility.Visible;
            }
            else
            {
                _btnAction.Visibility = Visibility.Hidden;
                IsCloseButtonEnabled = false;
                _canClose = false;
                
            }
            // A dialog that may not be closed also stays open until OnOperationDone resets
            // _canClose, even when cancelling is allowed.
            if (!this.asyncCommand.CloseDialogAllowed)
            {
                IsCloseButtonEnabled = false;
                _canClose = false;
            }

            this.Closing += new CancelEventHandler(ProgressWindow_Closing);
        }

        /// <summary>
        /// While _canClose is false every close is refused. Once closing is allowed, closing the
        /// window cancels a cancellable operation, and this also happens when OnOperationDone
        /// closes the dialog.
        /// </summary>
        private void ProgressWindow_Closing(object sender, CancelEventArgs e)
        {
            //close this window, will cause the asyncCommand's cancel be called
            if (asyncCommand != null)
            {
                if (!_canClose)
                {
                    e.Cancel = true;
                }
                else
                {
                    if (asyncCommand.CancelAllowed)
                    {
                        asyncCommand.Cancel();
                    }
                }
            }
        }
        #endregion

        #region Public shared method

        /// <summary>
        /// Must run before any operation starts so that OwnerWindow is set; each call adds another
        /// handler, so a second call opens two dialogs per operation.
        /// </summary>
        public static void SubscribeToAsyncOperationsEvent(Window ownerWindow)
        {
            ProgressWindow.OwnerWindow = ownerWindow;
            AsyncOperation.OperationStarted += AsyncOperation_OperationStarted;
        }

        private static Window OwnerWindow { get; set; }
        #endregion
        #region Private Static Method
        /// <summary>
        /// BeginInvoke queues the dialog on the owner's UI thread without blocking the thread that
        /// raised the event, because ShowDialog does not return until the dialog closes.
        /// </summary>
        static void AsyncOperation_OperationStarted(object sender, EventArgs e)
        {
            AsyncOperation asyncOp = sender as AsyncOperation;
            if (asyncOp != null && asyncOp.ShowProgressWindow)
            {
                OwnerWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<AsyncOperation>(ShowProgressDialog), asyncOp);
            }
        }

        /// <summary>
        /// Uses the operation's own Owner when it is a Window and otherwise the stored OwnerWindow;
        /// the dialog is disposed once ShowDialog returns.
        /// </summary>
        private static void ShowProgressDialog(AsyncOperation asyncOp)
        {
            using (ProgressWindow dialog = new ProgressWindow(asyncOp))
            {
                //set owner for dialog
                if (asyncOp.Owner != null && asyncOp.Owner is Window)
                    dialog.Owner = asyncOp.Owner as Window;
                else
                    dialog.Owner = OwnerWindow;

                dialog.ShowDialog();
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Starts as true; the constructor clears it for operations that cannot be cancelled or
        /// closed, and OnOperationDone sets it back.
        /// </summary>
        private bool _canClose = true;
        #endregion

        #region Events
        /// <summary>
        /// Off the UI thread the update goes through a blocking Invoke, so the finishing thread
        /// waits until the dialog has been updated or closed.
        /// </summary>
        private void AsyncCommand_OperationFinished(object sender, EventArgs e)
        {
            //update the progress dialog to reflect that the operation has completed
            if (Dispatcher.CheckAccess())
            {
                AsyncOperation operation = sender as AsyncOperation;
                if (operation != null)
                {

                    OnOperationDone(operation);
                }
            }
            else
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action<AsyncOperation>(OnOperationDone), sender);
        }

        /// <summary>
        /// Shows a result only when ShowResults is set and the result is neither NotApplicable nor
        /// Successful. In that case an empty ResultMessage falls back to the OperationFinished
        /// resource, the progress bar is stopped and hidden, and the button becomes OK. Every other
        /// outcome closes the dialog at once.
        /// </summary>
        void OnOperationDone(AsyncOperation operation)
        {
            _canClose = true;
            IsCloseButtonEnabled = true;

            if (operation.ShowResults && (operation.OperationResult != OperationResults.NotApplicable) && (operation.OperationResult != OperationResults.Successful))
            {
                if (!string.IsNullOrEmpty(operation.ResultMessage))
                    _txtUserMessage.Text = operation.ResultMessage;
                else
                    _txtUserMessage.Text = System.Windows.Application.Current.Resources["OperationFinished"] as string;

                if (string.IsNullOrEmpty(_txtUserMessage.Text))
                {
                    _txtUserMessage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _txtUserMessage.Visibility = Visibility.Visible;
                }

                Cursor = Cursors.Arrow;


                _progressBar.Value = 100;
                _progressBar.IsIndeterminate = false;
                _progressBar.Visibility = Visibility.Hidden;

                Title = string.Empty;

                _btnAction.Cursor = Cursors.Arrow;
                _btnAction.Content = "OK";
                _btnAction.IsEnabled = true;
                _btnAction.Visibility = Visibility.Visible;

                
            }
            else
            {
                Close();
            }
        }



        /// <summary>
        /// The button's caption tells the two states apart: "OK", set after a shown result, closes
        /// the dialog. Any other caption cancels the running operation and leaves the dialog open
        /// until OperationFinished arrives.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (_btnAction.Content.ToString() == "OK")
            {
                Close();
            }
            else
            {
                asyncCommand.Cancel();
            }
        }
        #endregion

        /// <summary>
        /// When cancelling is not allowed the button is already hidden; here it is also disabled
        /// and given a wait cursor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!asyncCommand.CancelAllowed)
            {
                _btnAction.IsEnabled = false;
                _btnAction.Cursor = Cursors.Wait;
            }
            else
            {
                _btnAction.IsEnabled = true;
                _btnAction.Cursor = Cursors.Arrow;
            }
        }
    }
}
