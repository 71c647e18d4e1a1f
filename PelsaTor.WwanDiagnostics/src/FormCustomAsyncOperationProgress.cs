/*
 * Opens a top-most progress window for a hardware operation that a caller named beforehand.
 * SetNextOperation stores a title key and an advice key under a lock. The static OperationStarted
 * handler takes both keys and clears them, so each pair serves at most one started operation. It
 * opens a window only when keys were set and the event runs on a Windows Forms synchronization
 * context. Each window listens for its operation's OperationFinished. That event may arrive on
 * another thread, so the window moves ShowResult onto its own thread, and the OK button stays
 * disabled until the result is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.Controls;
using PelsaTor.Business;
using PelsaTor.Common;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Progress window of a "##" hardware operation (reset, PRL/ERI load): shows the operation's
    /// title and advice while it runs, then its result until the user closes it.
    /// </summary>
    public class FormCustomAsyncOperationProgress : HPForm
    {
        private static readonly object s_lock = new object();
        /// <summary>
        /// Set inside s_lock, so when two callers race, only the first one reaches the subscription
        /// and the static handler is added once.
        /// </summary>
        private static bool s_bSubscribed;
        /// <summary>
        /// A null key means nobody asked for a window, and the next started operation is left to
        /// the main window.
        /// </summary>
        private static string s_strNextTitleKey;
        private static string s_strNextAdviceKey;

        private readonly AsyncOperation mOperation;
        private readonly string m_strTitleKey;
        /// <summary>
        /// Set when OperationFinished arrives, even before the window has a handle, so the Shown
        /// handler can still show the result.
        /// </summary>
        private bool mbFinished;
        private HPLabel lblAdvice;
        private HPLabel lblResult;
        private ProgressBar pbProgress;
        private HPButton btnOK;

        public FormCustomAsyncOperationProgress(AsyncOperation operation, string strTitleKey, string strAdviceKey)
        {
            InitializeComponent();
            mOperation = operation;
            m_strTitleKey = strTitleKey;
            Text = SR.GetString(strTitleKey);
            lblAdvice.Text = SR.GetString(strAdviceKey);
            // The form subscribes here, and Operation_OperationFinished removes the subscription
            // the first time it runs.
            mOperation.OperationFinished += Operation_OperationFinished;
        }

        /// <summary>
        /// Shows a progress window for each "##" operation that Utility starts from now on. Called
        /// once by the main program when the business layer is up.
        /// </summary>
        public static void SubscribeToAsyncOperationsEvent()
        {
            lock (s_lock)
            {
                if (s_bSubscribed)
                    return;
                s_bSubscribed = true;
            }
            AsyncOperation.OperationStarted += AsyncOperation_OperationStarted;
        }

        /// <summary>
        /// Names the title and advice (SR keys) of the operation about to start.
        /// </summary>
        internal static void SetNextOperation(string strTitleKey, string strAdviceKey)
        {
            lock (s_lock)
            {
                s_strNextTitleKey = strTitleKey;
                s_strNextAdviceKey = strAdviceKey;
            }
        }

        private static void AsyncOperation_OperationStarted(object sender, EventArgs e)
        {
            string strTitleKey, strAdviceKey;
            lock (s_lock)
            {
                strTitleKey = s_strNextTitleKey;
                strAdviceKey = s_strNextAdviceKey;
                // Clearing both keys keeps a later operation that nobody named from reusing this
                // title and advice.
                s_strNextTitleKey = s_strNextAdviceKey = null;
            }
            AsyncOperation operation = sender as AsyncOperation;
            // Other operations (not started by Utility, or off the UI thread) are the main window's to show.
            if (operation == null || strTitleKey == null || !(System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                return;
            // Show is modeless, so the code that started the operation goes on while the window
            // stays open.
            new FormCustomAsyncOperationProgress(operation, strTitleKey, strAdviceKey).Show();
        }

        private void Operation_OperationFinished(object sender, EventArgs e)
        {
            // Unsubscribes first, so the operation no longer refers to this form and the handler
            // runs at most once.
            mOperation.OperationFinished -= Operation_OperationFinished;
            mbFinished = true;
            // BeginInvoke needs a window handle. If the operation finishes before the handle
            // exists, this step is skipped, and the Shown handler sees mbFinished and shows the
            // result instead.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new MethodInvoker(ShowResult));
        }

        private void ShowResult()
        {
            // Success maps to AsyncOperationSuccess and Timeout maps to AsyncOperationTimeout.
            // Every other result counts as AsyncOperationFailure.
            Global.Errors result = mOperation.OperationResult == OperationResults.Success ? Global.Errors.AsyncOperationSuccess :
                (mOperation.OperationResult == OperationResults.Timeout ? Global.Errors.AsyncOperationTimeout : Global.Errors.AsyncOperationFailure);
            string strPrefix = SR.GetString(SR.GetString(m_strTitleKey));
            // The text is the prefix and a space (both dropped when the prefix is empty), then the
            // result message. A non-empty ErrorDescription is appended only on failure.
            lblResult.Text = (strPrefix.Length > 0 ? strPrefix + " " : string.Empty) + SR.GetString(Global.ToString(result)) +
                (result == Global.Errors.AsyncOperationFailure && !string.IsNullOrEmpty(mOperation.ErrorDescription) ? " " + mOperation.ErrorDescription : string.Empty);
            pbProgress.Visible = false;
            btnOK.Enabled = true;
            btnOK.Focus();
            SMTraceUtility.Info(SMTraceLevel.Info, Text + ": " + lblResult.Text);
        }

        private void FormCustomAsyncOperationProgress_Shown(object sender, EventArgs e)
        {
            // Covers an operation that finished before the window was shown, when no BeginInvoke
            // could be queued.
            if (mbFinished)
                ShowResult();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window has no control box and OK starts disabled, so the form offers no close
        /// control until ShowResult enables OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAdvice = new HPLabel();
            this.pbProgress = new ProgressBar();
            this.lblResult = new HPLabel();
            this.btnOK = new HPButton();
            this.SuspendLayout();
            this.lblAdvice.Location = new Point(12, 12);
            this.lblAdvice.Size = new Size(296, 20);
            this.pbProgress.Location = new Point(12, 40);
            this.pbProgress.Size = new Size(296, 18);
            this.pbProgress.Style = ProgressBarStyle.Marquee;
            this.lblResult.Location = new Point(12, 66);
            this.lblResult.Size = new Size(296, 36);
            this.btnOK.Location = new Point(238, 108);
            this.btnOK.Size = new Size(70, 25);
            this.btnOK.Text = "&OK";
            this.btnOK.Enabled = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.ClientSize = new Size(320, 142);
            this.Controls.Add(this.lblAdvice);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnOK);
            this.ControlBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Name = "FormCustomAsyncOperationProgress";
            this.Shown += new EventHandler(this.FormCustomAsyncOperationProgress_Shown);
            this.ResumeLayout(false);
        }
    }
}
