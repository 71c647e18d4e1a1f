/*
 * Base for operations whose outcome arrives as a notification of type TEventArgs rather than from
 * a command reply. Subclasses supply the subscribe, unsubscribe and evaluate steps.
 * Communicator_Notification records every notification but evaluates only while the result is
 * still Processing. The subscription lasts from construction until BeforeProcessResults or
 * ClearReference, with the finalizer as a last resort.
 */
using System;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;


namespace PelsaTor.Business
{
    public abstract class WaitForNotificationAsyncOperation<TEventArgs> : AsyncCommunicatorOperation
        where TEventArgs : class
    {
        protected TEventArgs notificationArgs;

        private bool _disposed = false;

        protected WaitForNotificationAsyncOperation(Controller controller, bool showProgressWindow, object owner)
            : base(controller, showProgressWindow, owner)
        {
            // This is a virtual call from the constructor: the override runs before the derived
            // constructor body, so it must not rely on fields set there.
            SubscribeToNotification();
        }

        /// <summary>
        /// A destructor is only appropriate for classes that use 
        /// unmanaged resources.
        /// </summary>
        ~WaitForNotificationAsyncOperation()
        {
            ClearReference(false);
        }

        protected abstract void SubscribeToNotification();
        protected abstract void UnsubscribeFromNotification();
        protected abstract void CheckOperationStatus(TEventArgs newStatus);

        public TEventArgs NotificationArgs
        {
            get { return notificationArgs; }
        }

        protected void Communicator_Notification(object sender, GenericEventArgs<TEventArgs> e)
        {
            notificationArgs = e.Message;
            if (OperationResult != OperationResults.Processing) return;

            CheckOperationStatus(notificationArgs);
        }

        protected override void CheckOperationStatus(object newStatus)
        {
            // A value of another type becomes null through the as cast.
            CheckOperationStatus(newStatus as TEventArgs);
        }

        protected override void BeforeProcessResults()
        {
            UnsubscribeFromNotification();
            base.BeforeProcessResults();
        }

        public void ClearReference()
        {
            ClearReference(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void ClearReference(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                }

                UnsubscribeFromNotification();
                _disposed = true;
            }
        }
    }
}
