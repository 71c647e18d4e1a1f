/*
 * Turns device, power and VPN events into bubble notifications in the app UI. A single instance is
 * created through the private constructor. Initialize stores the main window, runs the SIM-lock
 * and unread-SMS checks once, then subscribes handlers to power-mode, WWAN device and VPN
 * controller events. Each handler picks a localized string and a numeric category ID and hands
 * them to BubbleWindowsController, moving to the main window's dispatcher thread when the event
 * arrives on another thread. Several paths show nothing when the program settings disable
 * notifications or the screen saver check reports true.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Resources.WPF;
using PelsaTor.UI.Models;
using PelsaTor.UI.ViewModel;
using Action = System.Action;

namespace PelsaTor.SharedUI.WPF
{
	/// <summary>
	/// Handles notifications in app UI.
	/// </summary>
	public class NotificationController
	{
		/// <summary>
		/// Sole instance; the constructor is private, so every caller shares this object and the
		/// window stored by Initialize.
		/// </summary>
		public static readonly NotificationController Instance = new NotificationController();
		private readonly static object _lockObject = new Object();

		#region private member variables

		/// <summary>
		/// Set by Initialize; every path that touches the UI goes through this window's Dispatcher
		/// or resources, so no handler may run before it is set.
		/// </summary>
		private System.Windows.Window _mainForm = null;

		#endregion

		private NotificationController()
		{
		}

		#region resources messages

		private static readonly string UNKNOWN_ERROR = SR.GetString("Global_CM_ERROR_CM_ERROR_UNKNOWN");

		#endregion

		#region radio state notification

		/// <summary>
		/// Each category has its own ID passed to BubbleWindowsController; the radio and connection
		/// paths look up an open window by this ID and replace its content instead of adding
		/// another.
		/// </summary>
		private static uint ID_RADIO_NOTIFICATIONS = 3;

		private static readonly string RADIO_ON = SR.GetString("TechnologyTypeText_RadioOn");
		private static readonly string RADIO_OFF = SR.GetString("TechnologyTypeText_RadioOff");

		#endregion

		#region network state notification

		/// <summary>
		/// Shared by network-change and connection-state bubbles, so a connection bubble can reuse
		/// a window opened for a network change.
		/// </summary>
		private static uint ID_NETWORK_NOTIFICATIONS = 4;

		private static readonly string CONNECTED = SR.GetString("TechnologyTypeText_Connected");
		private static readonly string DISCONNECTED = SR.GetString("TechnologyTypeText_Disconnected");
		private static readonly string WWAN_NETWORK_CHANGED = SR.GetString("NotificationController_NetworkChanged");
		private static readonly string WWAN_NETWORK_NOT_REGISTERED = SR.GetString("NotificationController_NetworkNotRegistered");
		private static readonly string WWAN_CONNECTION_STRING_FORMAT = SR.GetString("NotificationController_WwanConnectionStringFormat");
		private static readonly string GLOBAL_YES = SR.GetString("Global_Yes");
		private static readonly string GLOBAL_NO = SR.GetString("Global_No");

		#endregion

		#region firmware change notification

		private static uint ID_FIRMWARE_NOTIFICATIONS = 5;

		private static readonly string ACTIVATION_NEEDED = SR.GetString("NotificationController_Sim_ActivationNeeded");
		private static readonly string WWAN_FIRMWARE_CHANGE_FORMAT = SR.GetString("NotificationController_WwanFirmwareChangeFormat");
		private static readonly string WWAN_FIRMWARE_CHANGE_FAILED = SR.GetString("NotificationController_FirmwareChangeFailed");

		#endregion

		#region sms notification

		private static uint ID_SMS_NOTIFICATIONS = 6;

		private static readonly string NEW_SMS = SR.GetString("NotificationController_Sms_NewReceived");
		private static readonly string SMS_SENT = SR.GetString("NotificationController_Sms_Sent");
		private static readonly string SMS_ERROR = SR.GetString("NotificationController_Sms_NotSent");

		#endregion

		#region wwan sim notifications

		/// <summary>
		/// Used for lock and block reminders and for unlock and unblock results alike.
		/// </summary>
		private static uint ID_SIM_NOTIFICATIONS = 7;

		private static readonly string SIM_LOCKED = SR.GetString("NotificationController_SimLocked");
		private static readonly string SIM_BLOCKED = SR.GetString("SimSecurity_SIM_Blocked");
		
		#endregion

		#region pin check notifications

		private static uint ID_PIN_NOTIFICATIONS = 8;

		private static readonly string PIN_CHECK_ENABLED = SR.GetString("NotificationController_PinCheckEnabled");
		private static readonly string PIN_CHECK_DISABLED = SR.GetString("NotificationController_PinCheckDisabled");
		private static readonly string PIN_CHECK_ENABLE_FAILED = SR.GetString("NotificationController_PinCheckEnableFailed");
		private static readonly string PIN_CHECK_DISABLE_FAILED = SR.GetString("NotificationController_PinCheckDisableFailed");
		
		private static readonly string PIN_UNLOCK = SR.GetString("NotificationController_PinUnlocked");
		private static readonly string PIN_UNLOCK_FAILED = SR.GetString("NotificationController_PinUnlockFailed");
		private static readonly string PIN_UNBLOCK = SR.GetString("NotificationController_PinUnblocked");
		private static readonly string PIN_UNBLOCK_FAILED = SR.GetString("NotificationController_PinUnblockFailed");

		#endregion

		#region vpn notifications

		private static uint ID_VPN_NOTIFICATIONS = 9;

		private static readonly string VPN_CONNECTION_FAILED = SR.GetString("NotificationController_VpnConnectionFailed");
		private static readonly string VPN_CONNECTION_SUCCEDED = SR.GetString("NotificationController_VpnConnectionSucceeded");

		#endregion

		#region Constructors

		/// <summary>
		/// Throws ArgumentException for a null window. The window is stored first because both
		/// startup checks reach _mainForm.Dispatcher; the checks run before subscribing, so a SIM
		/// already locked or messages already unread at startup are reported too.
		/// </summary>
		public void Initialize(System.Windows.Window form)
		{
			if (form == null)
				throw new ArgumentException("Passed argument cannot be null", "form");

			_mainForm = form;

			CheckSIMUnlockUnblock();
			CheckForUnreadSMS();

            SubscribeNotifications();
		}

        #endregion

        #region Event subscription

        private void SubscribeNotifications()
        {
            // Resolves the WWAN device controller once; the handlers below attach to it or to its
            // RadioProperties, NetworkProperties and SMS members, besides the system power event
            // and the VPN controller singleton.
            var wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

            // wwan radio properties notifications
            wwanDevice.RadioProperties.RadioStateChanged += wwanRadioProperties_RadioStateChanged;

            // wwan network properties notification
            wwanDevice.NetworkChanged += wwanDevice_NetworkChanged;
            wwanDevice.NetworkProperties.ConnectionStateChanged += WwanNetworkProperties_ConnectionStateChanged;

            // firmware change notification
            wwanDevice.ActivationReminder += wwanDevice_ActivationReminder;
            wwanDevice.FirmwareChangeSucceeded += wwanDevice_FirmwareChangeSucceeded;
            wwanDevice.FirmwareChangeFailed += wwanDevice_FirmwareChangeFailed;

            // sms notifications
            wwanDevice.SMS.SmsSent += wwanDevice_SendSmsResponse;
            wwanDevice.SMS.HaveUnreadMessages += SMS_HaveUnreadMessages;

            //wwan sim notifications
            wwanDevice.SimLocked += wwanDevice_SimBlockedLocked;
            wwanDevice.SimUnlocked += wwanDevice_SimUnlocked;
            wwanDevice.SimUnlockFailed += wwanDevice_SimUnlockFailed;

            wwanDevice.SimBlocked += wwanDevice_SimBlockedLocked;
            wwanDevice.SimUnblocked += wwanDevice_SimUnblocked;
            wwanDevice.SimUnblockFailed += wwanDevice_SimUnblockFailed;

            // pin control notifications
            wwanDevice.PinCheckEnabled += wwanDevice_PinCheckEnabled;
            wwanDevice.PinCheckEnableFailed += wwanDevice_PinCheckEnableFailed;
            wwanDevice.PinCheckDisabled += wwanDevice_PinCheckDisabled;
            wwanDevice.PinCheckDisableFailed += wwanDevice_PinCheckDisableFailed;

            //vpn notifications
            VpnController.Instance.ConnectionOperationFinished += Instance_ConnectionOperationFinished;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                // After resume the SIM state is checked again; other power modes are ignored.
                case PowerModes.Resume:
                    CheckSIMUnlockUnblock();
                    break;
			}
		}

		#endregion

		#region Radio state notfiications
		
		private void wwanRadioProperties_RadioStateChanged(object sender, RadioStateChangedEventArgs e)
		{
			// Disabled and Aborting produce no bubble; any state other than On is shown with the
			// off text.
			if (e.RadioState == RadioState.Disabled || e.RadioState == RadioState.Aborting)
				return;

			delShowNotification showHandler = new delShowNotification(ShowRadioStateNotification);
			// On the UI thread the method is called directly; otherwise Dispatcher.Invoke runs it
			// synchronously on that thread, passing the bool and the format through the
			// delShowNotification delegate.
			if (_mainForm.Dispatcher.CheckAccess())
				ShowRadioStateNotification(e.RadioState == RadioState.On, WWAN_CONNECTION_STRING_FORMAT);
			else
				_mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, showHandler, (e.RadioState == RadioState.On), WWAN_CONNECTION_STRING_FORMAT);
		}

		private void ShowRadioStateNotification(bool radioOn, string format)
		{
			if (DisableNotifications() || ScreenSaverActive)
				return;

			// If a radio bubble is still open, its content is replaced through
			// UpdateHostedControl; otherwise a new bubble is added. Example: RadioState.On formats
			// the connection format string with the radio-on text.
			BubbleWindow wnd = BubbleWindowsController.Instance.FindFormByID(ID_RADIO_NOTIFICATIONS);
			if (wnd != null)
				UpdateHostedControl(wnd, new ControlBubblePageInfo(string.Format(format, radioOn ? RADIO_ON : RADIO_OFF), null));
			else
				BubbleWindowsController.Instance.AddBubbleWindow(ID_RADIO_NOTIFICATIONS, string.Format(format, radioOn ? RADIO_ON : RADIO_OFF), null, -1);
		}

		#endregion

        #region Network state notifications

		private void wwanDevice_NetworkChanged(object sender, WwanNetworkChangedEventArgs e)
		{
			// NoService and CoverageNotAvailable only write a trace line. Idle shows the
			// not-registered text; any other state shows a bubble only when the network has a
			// name, e.g. a roaming network named X formats WWAN_NETWORK_CHANGED with X and the
			// localized yes.
			if (e.Network.State != NetworkStatus.NoService && e.Network.State != NetworkStatus.CoverageNotAvailable)
			{
				if (e.Network.State == NetworkStatus.Idle)
					ShowInfoBubble(ID_NETWORK_NOTIFICATIONS, WWAN_NETWORK_NOT_REGISTERED, null, -1);
				else if (!String.IsNullOrEmpty(e.Network.NetworkName))
					ShowInfoBubble(ID_NETWORK_NOTIFICATIONS, string.Format(WWAN_NETWORK_CHANGED, e.Network.NetworkName, e.Network.IsRoaming ? GLOBAL_YES : GLOBAL_NO), null, -1);
			}
			else
				SMTraceUtility.Info(TraceSource.MBB, string.Format("WWAN Network changed to the network with empty name!"));
		}
        
		private void WwanNetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
		{
            // Only the two settled states produce a bubble; intermediate connection states return
            // before tracing.
            if(e.ConnectionState != ConnectionState.Connected && e.ConnectionState != ConnectionState.Disconnected)
                return;

			SMTraceUtility.Trace(TraceSource.Toaster, string.Format("[TOASTER] : Network connection changed to '{0}'", e.ConnectionState));

			delShowNotification showHandler = new delShowNotification(ShowConnectionStateNotification);
			if (_mainForm.Dispatcher.CheckAccess())
				ShowConnectionStateNotification(e.ConnectionState == ConnectionState.Connected, WWAN_CONNECTION_STRING_FORMAT);
			else
				_mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, showHandler, (e.ConnectionState == ConnectionState.Connected), WWAN_CONNECTION_STRING_FORMAT);
		}

		private void ShowConnectionStateNotification(bool bConnected, string format)
		{
			if (DisableNotifications() || ScreenSaverActive)
				return;

			// Same reuse-or-add logic as the radio bubble, under the network ID.
			BubbleWindow wnd = BubbleWindowsController.Instance.FindFormByID(ID_NETWORK_NOTIFICATIONS);
			if (wnd != null)
                UpdateHostedControl(wnd, new ControlBubblePageInfo(string.Format(format, bConnected ? CONNECTED : DISCONNECTED), null));
			else
                BubbleWindowsController.Instance.AddBubbleWindow(ID_NETWORK_NOTIFICATIONS, string.Format(format, bConnected ? CONNECTED : DISCONNECTED), null, -1);
		}
        
        #endregion

        #region Firmware change notifications

		private void wwanDevice_ActivationReminder(object sender, GenericEventArgs<BroadbandActivationInfo> e)
		{
			// A forced activation starts automatic activation and shows nothing, and it runs
			// regardless of the notification setting or the screen saver.
			if (e.Message.ForceRunActivationAgent == true)
			{
				WWanActivationModel.Instance.ActivateAutomatically();
			}
			else
			{
				if (DisableNotifications() || ScreenSaverActive)
					return;

				// FindResource is called through the dispatcher because the window may only be
				// touched on its own thread; the as-cast yields null if the resource is not a
				// BitmapImage, and the bubble is then shown with a null image.
				var imageSource = _mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
					new Func<object>(() => _mainForm.FindResource("MBB_RadioOff_Icon"))) as System.Windows.Media.Imaging.BitmapImage;
                ShowInfoBubble(ID_FIRMWARE_NOTIFICATIONS, string.Format(WWAN_CONNECTION_STRING_FORMAT, ACTIVATION_NEEDED), imageSource, -1);
			}
		}
	
		private void wwanDevice_FirmwareChangeSucceeded(object sender, GenericEventArgs<WWANImageInfo> e)
		{
			// The carrier name shown comes from a CarrierInfo built from the reported image info.
			CarrierInfo carrier = new CarrierInfo(e.Message);
            ShowInfoBubble(ID_FIRMWARE_NOTIFICATIONS, string.Format(WWAN_FIRMWARE_CHANGE_FORMAT, carrier.CarrierNameText), null, -1);
		}

        private void wwanDevice_FirmwareChangeFailed(object sender, EventArgs e)
        {
            ShowInfoBubble(ID_FIRMWARE_NOTIFICATIONS, WWAN_FIRMWARE_CHANGE_FAILED, null, -1);
        }

		#endregion

        #region SMS notifications

		private void wwanDevice_SendSmsResponse(object sender, GenericEventArgs<BroadbandSendSMSResponse> e)
		{
            // Only the screen saver is checked here; the notification setting is not.
            if (ScreenSaverActive)
                return;

			// A NetworkErrorCode of 0 counts as sent; any other code shows the not-sent text
			// followed by the generic unknown-error text, and this bubble passes 3000 as its
			// interval instead of -1.
			string msg = e.Message.NetworkErrorCode == 0 ? SMS_SENT : (SMS_ERROR + " " + UNKNOWN_ERROR);
            ShowInfoBubble(ID_SMS_NOTIFICATIONS , msg, null, 3000);
		}

		private void SMS_HaveUnreadMessages(object sender, EventArgs e)
		{
			ShowNewSmsNotification();
		}

		private void CheckForUnreadSMS()
		{
			var wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
			// Stops at the first unread message, so any number of unread messages yields at most
			// one bubble.
			foreach (SmsMessage sms in wwanDevice.SMS.Messages)
			{
				if (sms.MessageStatus == SmsMessageStatus.RECEIVED_UNREAD)
				{
					ShowNewSmsNotification();
					break;
				}
			}
		}

		private void ShowNewSmsNotification()
		{
			if (ScreenSaverActive)
				return;

			// Always marshals through Dispatcher.Invoke, and adds a new bubble without looking up
			// an open SMS window.
			_mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
				new Action(() => BubbleWindowsController.Instance.AddBubbleWindow(ID_SMS_NOTIFICATIONS, NEW_SMS, null, 3000)));
		}

		#endregion

        #region Sim lock/unlock/block/undlock notifications

		private void wwanDevice_SimUnlocked(object sender, EventArgs e)
		{
		    ShowSimUnlockNotification(true);
		}

		private void wwanDevice_SimUnlockFailed(object sender, GenericEventArgs<CM_ERROR> e)
		{
            ShowSimUnlockNotification(false);
		}

        private void ShowSimUnlockNotification(bool succeeded)
        {
            if (succeeded)
                ShowInfoBubble(ID_SIM_NOTIFICATIONS, PIN_UNLOCK, null, -1);
            else
                ShowInfoBubble(ID_SIM_NOTIFICATIONS, PIN_UNLOCK_FAILED, null, -1);
        }
        
		private void wwanDevice_SimUnblocked(object sender, EventArgs e)
		{
			ShowSimUnblockNotification(true);
        }

		private void wwanDevice_SimUnblockFailed(object sender, GenericEventArgs<CM_ERROR> e)
		{
			ShowSimUnblockNotification(false);
        }

		private void ShowSimUnblockNotification(bool succeeded)
		{
			if (succeeded)
				ShowInfoBubble(ID_SIM_NOTIFICATIONS, PIN_UNBLOCK, null, -1);
			else
				ShowInfoBubble(ID_SIM_NOTIFICATIONS, PIN_UNBLOCK_FAILED, null, -1);
		}

		private void wwanDevice_SimBlockedLocked(object sender, EventArgs e)
		{
			CheckSIMUnlockUnblock();
		}

		private void CheckSIMUnlockUnblock()
		{
			// Shared by Initialize, power resume, the lock and block events and the delayed timer
			// path, so the setting and screen saver gates apply to all of them.
			if (DisableNotifications() || ScreenSaverActive)
				return;

			var wwanDevice = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            // When both flags are set the locked text wins; e.g. IsSimLocked false and
            // IsSimBlocked true shows SIM_BLOCKED inside the connection format string. Neither
            // flag set shows nothing.
            if (wwanDevice.IsSimLocked || wwanDevice.IsSimBlocked)
            {
                var imageSource = _mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Func<object>(()=> _mainForm.FindResource("MBB_Locked_Icon")))
                                                     as System.Windows.Media.Imaging.BitmapImage;
                                                     
                ShowInfoBubble(ID_SIM_NOTIFICATIONS, string.Format(WWAN_CONNECTION_STRING_FORMAT, wwanDevice.IsSimLocked ? SIM_LOCKED : SIM_BLOCKED), imageSource, -1);
            }
		}

		private void CheckSIMUnlockUnblockByTimer()
		{
            // A one-shot delay: after 30 seconds the Elapsed handler stops and disposes the timer,
            // then runs the SIM check. System.Timers.Timer raises Elapsed on a thread-pool thread,
            // and CheckSIMUnlockUnblock reaches the window only through the dispatcher.
            Timer timer = new Timer();
            timer.Interval = 30000; // 30 sec
			timer.Elapsed += (o, e) =>
			{
				timer.Stop();
				timer.Dispose();
				this.CheckSIMUnlockUnblock();
			};
			timer.Start();
		}

		#endregion
        
        #region Pin Control notifications

        private void wwanDevice_PinCheckEnabled(object sender, EventArgs e)
        {
            ShowPinEnableToggleNotification(true);
        }

        private void wwanDevice_PinCheckEnableFailed(object sender, GenericEventArgs<CM_ERROR> e)
        {
            // The flag tells which operation failed: true for enabling, false for disabling.
            ShowPinEnableToggleFailNotification(true);
        }

        private void wwanDevice_PinCheckDisabled(object sender, EventArgs e)
        {
            ShowPinEnableToggleNotification(false);
        }

        private void wwanDevice_PinCheckDisableFailed(object sender, GenericEventArgs<CM_ERROR> e)
        {
            ShowPinEnableToggleFailNotification(false);
        }
        private void ShowPinEnableToggleNotification(bool enabled)
        {
            if (enabled)
                ShowInfoBubble(ID_PIN_NOTIFICATIONS, PIN_CHECK_ENABLED, null, -1);
            else
                ShowInfoBubble(ID_PIN_NOTIFICATIONS, PIN_CHECK_DISABLED, null, -1);
        }

        private void ShowPinEnableToggleFailNotification(bool enabled)
        {
            if (enabled)
                ShowInfoBubble(ID_PIN_NOTIFICATIONS, PIN_CHECK_ENABLE_FAILED, null, -1);
            else
                ShowInfoBubble(ID_PIN_NOTIFICATIONS, PIN_CHECK_DISABLE_FAILED, null, -1);
        }
        #endregion
        
        #region VPN notifications

        private void Instance_ConnectionOperationFinished(object sender, GenericEventArgs<OperationResults> e)
        {
            // Only Failed and Succeeded produce a bubble; any other result is ignored.
            switch (e.Message)
            {
                case OperationResults.Failed:
                    ShowInfoBubble(ID_VPN_NOTIFICATIONS, VPN_CONNECTION_FAILED, null, -1);
                    break;
                case OperationResults.Succeeded:
                    ShowInfoBubble(ID_VPN_NOTIFICATIONS, VPN_CONNECTION_SUCCEDED, null, -1);
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a bubble on the UI thread, calling directly when already there and otherwise
        /// blocking on Dispatcher.Invoke. It checks neither the notification setting nor the screen
        /// saver, so callers that need those gates check them first; the firmware, SIM result, PIN
        /// and VPN handlers do not.
        /// </summary>
        private void ShowInfoBubble(uint notifyId, string info, ImageSource image, int interval)
        {
			Action doWork = () => BubbleWindowsController.Instance.AddBubbleWindow(notifyId, info, image, interval);

            if (this._mainForm.Dispatcher.CheckAccess())
            {
                BubbleWindowsController.Instance.AddBubbleWindow(notifyId, info, image, interval);                
            }
            else
            {
				_mainForm.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, doWork);
            }
        }
        
        private static void UpdateHostedControl(BubbleWindow wnd, System.Windows.UIElement content)
        {
            // Stops the window's timer before swapping the content and starts it again afterwards.
            wnd.StopTimer();
            wnd.HostedControl = content;
            wnd.StartTimer();
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SystemParametersInfo(int action, int param, ref int retval, int updini);

        private static bool DisableNotifications()
        {
            ProgramSettings programSettings = ApplicationManager.SettingsController.GetProgramSettings();
            // Missing settings count as disabled, so no gated notification is shown until settings
            // are available.
            return (programSettings == null || programSettings.DisableNotifications);
        }

        private static bool ScreenSaverActive
        {
            get
            {
                // retval starts at 1, so if the call leaves it unchanged the property reports true
                // and gated notifications are suppressed; the call's return value is not checked.
                int retval = 1;
                SystemParametersInfo(0x0072, 0, ref retval, 0);
                return (retval == 1);
            }
        }

        #endregion

        /// <summary>
        /// Signature matches both ShowRadioStateNotification and ShowConnectionStateNotification,
        /// so either can be passed to Dispatcher.Invoke with a bool and a format string.
        /// </summary>
        private delegate void delShowNotification(bool radioOn, string format);
    }
}
