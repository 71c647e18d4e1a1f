using System;
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// Represents set of common properties for device controllers.
	/// </summary>
	public class CommonDeviceProperties : IDeviceProperties, IDisposable
	{

		/// <summary>
		/// Stores references to device controller for which instance of CommonDeviceProperties created.
		/// </summary>
		private readonly DeviceController _controller;

		/// <summary>
		/// Initializes new instance of the CommonDeviceProperties class.
		/// </summary>
		/// <param name="controller">
		/// Controller for which properties class should be created.
		/// </param>
		internal CommonDeviceProperties(DeviceController controller)
		{
			// The controller's event keeps this instance reachable until Dispose unsubscribes. The
			// finalizer therefore cannot run while the controller lives, so call Dispose to
			// detach.
			_controller = controller;
			// Subscribe for notifications from SmartClient.
			_controller.ServiceNotificationReceived += Controller_ServiceNotificationReceived;
		}


		/// <summary>
		/// Finalizer for the CommonDeviceProperties class.
		/// </summary>
		~CommonDeviceProperties()
		{
			// Only the disposing path unsubscribes; the finalizer path releases nothing.
			Dispose(false);
		}


		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Releases unmanaged resources and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// True to release managed and unmanaged resources; false to release only unmanaged.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					UnsubscribeFromEvents();
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and rethrown. The finally block still suppresses
				// finalization, so the finalizer does not retry a failed Dispose.
				SMTraceUtility.Trace(TraceLevel.Error, ex);
				throw;
			}
			finally
			{
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Unsubscribes from events.
		/// </summary>
		protected virtual void UnsubscribeFromEvents()
		{
			_controller.ServiceNotificationReceived -= Controller_ServiceNotificationReceived;
		}

		#region Properties

		/// <summary>
		/// Gets current device state.
		/// </summary>
		protected BaseDeviceState DeviceState
		{
			get { return _controller.DeviceState; } 
		}

		/// <summary>
		/// Gets device controller instance.
		/// </summary>
		public DeviceController Controller
		{
			get { return _controller; }
		}

		/// <summary>
		/// Gets whether device is absent.
		/// </summary>
		internal bool Absent
		{
			get
			{
				// A missing device state counts as absent.
				if (_controller.DeviceState == null) return true;
				return IsAbsent(_controller.DeviceState.State);
			}
		}

		/// <summary>
		/// Gets whether device is present.
		/// </summary>
		public bool Present
		{
			get { return !Absent; }
		}


		/// <summary>
		/// Indicates whether device is enabled.
		/// </summary>
		public bool Enabled
		{
			// Unlike Absent, this reads DeviceState without a null check, so a state must be set.
			get { return IsEnabled(DeviceState.State); }
		}

		#endregion

		#region Virtual Methods

		/// <summary>
		/// Subscribes for notifications.
		/// </summary>
		/// <returns>
		/// List of notification subscription commands. <seealso cref="PelsaTor.Common.MessageType"/>
		/// </returns>
		internal virtual List<MessageType> SubscribeForNotifications()
		{
			return new List<MessageType>();
		}

		/// <summary>
		/// Coerces device state.
		/// </summary>
		/// <param name="newState">
		/// New device state.
		/// </param>
		/// <returns>
		/// True if state can be changed; otherwise returns false.
		/// </returns>
		internal virtual bool CoerceDeviceState(BaseDeviceState newState)
		{
			// By default every new state is accepted; PowerProperties overrides this to reject the
			// powering states.
			return true;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles ServiceNotificationReceived event of the parent device controller.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event arguments.</param>
		private void Controller_ServiceNotificationReceived(object sender, ServiceNotificationEventArgs e)
		{
			ProcessServiceNotification(e.Message);
		}

		/// <summary>
		/// Service notifications handler.
		/// </summary>
		/// <param name="message">Notification from SmartClient.</param>
		protected virtual void ProcessServiceNotification(SMApplicationMessage message)
		{
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Gets whether device is in absence mode.
		/// </summary>
		/// <param name="physicalState">
		/// Device physical state.
		/// </param>
		/// <returns>
		/// True if device is absent; otherwise returns false.
		/// </returns>
		public static bool IsAbsent(PhysicalState physicalState)
		{
			// INITIALIZING counts as absent along with NOT_PRESENT and NOT_SUPPORTED; every other
			// state is present.
			switch (physicalState)
			{
				case PhysicalState.NOT_PRESENT:
				case PhysicalState.NOT_SUPPORTED:
				case PhysicalState.INITIALIZING:
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Gets whether device enabled/disabled state.
		/// </summary>
		/// <param name="physicalState">
		/// Device physical state.
		/// </param>
		/// <returns>
		/// True if device enabled; otherwise returns false.
		/// </returns>
		protected bool IsEnabled(PhysicalState physicalState)
		{
			if (IsAbsent(physicalState)) return false;
			// Any present state other than DISABLED and DISABLING counts as enabled, including
			// POWERING_ON and POWERING_OFF.
			if (physicalState == PhysicalState.DISABLED || physicalState == PhysicalState.DISABLING) return false;
			return true;
		}
		#endregion
	}

}
