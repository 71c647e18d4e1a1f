/*
 * Designer-visible user control whose status hooks are empty virtual methods for subclasses to
 * override. Its two protected helpers pass a status value, together with the setter callback that
 * applies it, to the base ThreadSafeUpdate.
 */
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    [DesignTimeVisible(true)]
    public class TorritixConnectivityMap : TorritixUserControl
    {
        // ---------------------------------------------------
        /// <summary>
        /// To subscribe the status updates
        /// </summary>
        public virtual void SubscribeNotificationEvents()
        {
        }

        /// <summary>
        /// To unsubscribe the status updates
        /// </summary>
        public virtual void UnsubscribeNotificationEvents()
        {
        }

        #region Protected methods
        /// <summary>
        /// The catch only rethrows, so any exception from ThreadSafeUpdate reaches the caller
        /// unchanged; the text variant below behaves the same way.
        /// </summary>
        protected void ThreadSafeSetBinaryStatus(bool binaryStatus, UpdateControlCallback<bool> setBinaryStatus)
        {
            try
            {
                ThreadSafeUpdate(binaryStatus, setBinaryStatus);
            }
            catch
            {
                throw;
            }
        }

        protected void ThreadSafeSetStatusByText(string textValue, UpdateControlCallback<string> setStatusAsText)
        {
            try
            {
                ThreadSafeUpdate(textValue, setStatusAsText);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region private organaizations

        /// <summary>
        /// Sets only the control name inside a suspend/resume pair; passing false to ResumeLayout
        /// forces no immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            Name = "TorritixConnectivityMap";
            ResumeLayout(false);
        }

        #endregion

    }
}
