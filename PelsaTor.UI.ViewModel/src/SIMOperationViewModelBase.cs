/*
 * Abstract base for workspace view models that run SIM operations. The WWAN controller is fetched
 * lazily through WwanDevice, and that property is read at construction and at dispose. Completion
 * is reported through SimOperationCompleted, whose handlers sit in a protected field so derived
 * classes can raise it with a SimOperationResultType. It also holds a PIN that outside code can
 * set but only derived code can read, plus a numeric check for input.
 */
using System;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    public abstract class SIMOperationViewModelBase : WorkspaceViewModel
    {
        protected EventHandler<GenericEventArgs<SimOperationResultType>> _simOperationCompleted;

        WwanDeviceController _wwanDevice;

        protected SIMOperationViewModelBase()
        {
            // Reading WwanDevice triggers and caches the controller lookup. GC.KeepAlive takes the
            // returned value.
            GC.KeepAlive(this.WwanDevice);
        }

        protected override void OnDispose()
        {
            // The same read on dispose performs the lookup at that point if it has not already
            // happened.
            GC.KeepAlive(this.WwanDevice);
            base.OnDispose();
        }

        public event EventHandler<GenericEventArgs<SimOperationResultType>> SimOperationCompleted
        {
            add
            {
                // The public event writes into the protected delegate field, so derived classes
                // can invoke it directly.
                _simOperationCompleted += value;
            }
            remove
            {
                _simOperationCompleted -= value;
            }
        }

        protected WwanDeviceController WwanDevice
        {
            get
            {
                if (_wwanDevice == null)
                {
                    _wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                }
                return _wwanDevice;
            }
        }

        public string CurrentPIN
        {
            // Any caller may set the PIN, but only this class and derived classes can read it.
            protected get;
            set;
        }

        public static bool IsNumeric(System.Object Expression)
        {
            bool IsNumericRet;
            double result;

            // Convert.ToString turns null into an empty string, which TryParse rejects.
            // NumberStyles.Any with invariant culture accepts padded or formatted text, so " 12 ",
            // "-4.5", "1,000" and "1e3" all count as numeric.
            IsNumericRet = double.TryParse(Convert.ToString(Expression),
                System.Globalization.NumberStyles.Any,
                System.Globalization.NumberFormatInfo.InvariantInfo,
                out result);
            return IsNumericRet;
        }
    }
}
