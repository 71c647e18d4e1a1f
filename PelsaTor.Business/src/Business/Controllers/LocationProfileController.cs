/*
 * Singleton controller for location profiles that turns service notifications into activation and
 * deactivation callbacks. LocationChangedEvent and DeActivateLocationEvent notifications raise
 * LocationDeActivated, and ActivateLocationEvent raises LocationActivated; each handler gets a
 * location ID and a ProfileState. The active location comes from the base class's active profile
 * list, and the profile list is reloaded when the controller initializes.
 */
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
	/// <summary>
	/// Represents location profile controller.
	/// </summary>
	internal class LocationProfileController : ProfileController<LocationProfile>
	{
		#region Fields

		/// <summary>
		/// Stores reference to the LocationDeActivated event handler.
		/// </summary>
		private ProfileStateCommandEventHandler _locationDeActivated;


		/// <summary>
		/// Stores reference to the LocationActivated event handler.
		/// </summary>
		private ProfileStateCommandEventHandler _locationActivated;

		#endregion

		#region Events


		/// <summary>
		/// Raised when location deactivated.
		/// </summary>
		public event ProfileStateCommandEventHandler LocationDeActivated
		{
			add { _locationDeActivated += value; }
			remove { _locationDeActivated -= value; }
		}
		/// <summary>
		/// Raised when location activated.
		/// </summary>
		public event ProfileStateCommandEventHandler LocationActivated
		{
			add { _locationActivated += value; }
			remove { _locationActivated -= value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes new instance of the <see cref="LocationProfileController"/>.
		/// </summary>
		private LocationProfileController()
		{
		}

		#endregion

		#region Singleton Instance

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static LocationProfileController _instance = null;

		/// <summary>
		/// Gets singleton instance.
		/// </summary>
		internal static LocationProfileController Instance
		{
			get
			{
				// The instance is created on first access; the private constructor makes this the
				// only way to obtain one.
				if (_instance == null) _instance = new LocationProfileController();
				return _instance;
			}
		}

		#endregion

		/// <summary>
		/// Gets active location id.
		/// </summary>
		public string ActiveProfile
		{
			// Each use of GetActiveProfiles sends a fresh read request. An empty list gives null;
			// otherwise the first ID is returned.
			get { return GetActiveProfiles.Count == 0 ? null : GetActiveProfiles[0]; }
		}

		#region Controller Overrides

		protected override List<MessageType> GetSupportedNotifications()
		{
			// These are the three notification types handled in ProcessServiceNotification below.
			return new List<MessageType>{MessageType.LocationChanged, MessageType.ActivateLocation, MessageType.DeactivateLocation};
		}

		protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
		{
			SMApplicationNotification notification = notificationMessage.Notification;
			if (notification is LocationChangedEvent)
			{
				string prevLocationID = (notification as LocationChangedEvent).PreviousLocationID;
				// A location change only reports the previous location as deactivated, and only
				// when its ID is non-empty and a handler is attached.
				if ((_locationDeActivated != null) && !string.IsNullOrEmpty(prevLocationID))
				{
					_locationDeActivated(new ProfileStateCommandEventArgs((notification as LocationChangedEvent).PreviousLocationID, ProfileState.Deactivated));
				}
			}
			else if (notification is ActivateLocationEvent)
			{
				if (_locationActivated != null)
				{
					_locationActivated(new ProfileStateCommandEventArgs((notification as ActivateLocationEvent).LocationID, ProfileState.Active));
				}
			}
			else if (notification is DeActivateLocationEvent)
			{
				if (_locationDeActivated != null)
				{
					// Explicit deactivation goes through the same handler as a location change.
					_locationDeActivated(new ProfileStateCommandEventArgs((notification as DeActivateLocationEvent).LocationID, ProfileState.Deactivated));
				}
			}
		}

		protected override void Close()
		{
		}

		protected override void OnInitialize()
		{
			// Passing true re-reads the profile list from the service even if an earlier read
			// succeeded.
			EnsureProfileList(true);
		}

		protected override void SubscribeForEvents()
		{
		}

		protected override void UnscribeFromEvents()
		{
		}

		#endregion
	}
}
