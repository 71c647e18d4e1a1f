/*
 * Exposes a radio on/off command for a device controller of type TDeviceController. The controller
 * and its radio properties are resolved lazily on first use. The radio properties' active command
 * text is mirrored into a dependency property. A change event keeps that text current, and the
 * update is marshalled to the owner's dispatcher thread when the event fires elsewhere.
 */
using System;
using PelsaTor.Business;
using System.Windows.Input;
using PelsaTor.Business.Controllers;
using System.Windows;
using System.Windows.Threading;

namespace PelsaTor.UI.ViewModel
{
    public class RadioDeviceCommandHandler<TDeviceController> : DependencyObject
        where TDeviceController :  DeviceController, IRadioProperties, INetworkProperties
    {
        #region [Commands]
        protected RelayCommand _switchRadioCommand;
        public ICommand SwitchRadioCommand
        {
            get
            {
                // Created on first read; later reads reuse the same command.
                if (_switchRadioCommand == null)
                {
                    _switchRadioCommand = new RelayCommand(SwitchRadio, CanSwitchRadio);
                }
                return _switchRadioCommand;
            }
        }
        #endregion


        protected static DependencyProperty SwitchRadioCommandTextProperty = DependencyProperty.Register("SwitchRadioCommandText", typeof(String), typeof(RadioDeviceCommandHandler<TDeviceController>));

        protected RadioProperties _radioProperties;
        protected RadioProperties RadioProperties
        {
            get
            {
                // Binds only after application initialization has completed and a controller
                // exists. Until then it returns null, which disables the command. Because the
                // field is set once binding succeeds, the text copy and event subscription happen
                // only once.
                if (_radioProperties == null
                    && ApplicationManager.Instance.IsInitializationCompleted
                    && ApplicationManager.DeviceManager != null
                    && DeviceController != null)
                {
                    _radioProperties = DeviceController.RadioProperties;
                    SwitchRadioCommandText = _radioProperties.ActiveStateCommand.CommandText;
                    _radioProperties.ActiveStateCommandChanged += new EventHandler(_radioProperties_DefaultCommandChanged);
                }
                return _radioProperties;
            }
        }

        private void _radioProperties_DefaultCommandChanged(object sender, EventArgs e)
        {
            // A DependencyObject's values may only be set on its owning thread, so calls from
            // other threads pass SetValue through Dispatcher.Invoke.
            if (Dispatcher.CheckAccess())
                {
                    SwitchRadioCommandText = _radioProperties.ActiveStateCommand.CommandText;
                }
                else
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action<DependencyProperty, object>(SetValue),
                        RadioDeviceCommandHandler<TDeviceController>.SwitchRadioCommandTextProperty,
                        _radioProperties.ActiveStateCommand.CommandText);
                }
        }

        protected string SwitchRadioCommandText
        {
            get
            {
                return (string)GetValue(SwitchRadioCommandTextProperty);
            }
            set
            {
                SetValue(SwitchRadioCommandTextProperty, value);
            }
        }

        TDeviceController _deviceController;
        protected TDeviceController DeviceController
        {
            get
            {
                if (_deviceController == null)
                {
                    _deviceController = ApplicationManager.DeviceManager.GetDeviceController<TDeviceController>();
                }
                return _deviceController;
            }
        }

        protected void SwitchRadio(object sender)
        {
            // Reading the property rather than the field triggers the lazy binding.
            if (RadioProperties == null)
            {
                return;
            }
                _radioProperties.ActiveStateCommand.Invoke(null);
        }

        protected bool CanSwitchRadio(object sender)
        {
            // Stays false until the radio properties can be resolved.
            bool canExecute = false;
            if (RadioProperties != null)
            {
                    canExecute = RadioProperties.CanSwitchRadio;
            }
            return canExecute;
        }
    }
}
