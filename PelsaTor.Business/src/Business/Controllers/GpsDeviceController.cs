/*
 * Tracks a GPS device on top of the shared device-controller base. It turns service notifications
 * into device-state updates and a LocationFixed event: connection-state messages trigger a state
 * refresh, and location fixes are copied into named state fields before subscribers are told.
 * Presence depends on a WWAN controller obtained in SubscribeForEvents and on the GpsSupport
 * program setting. The state is coerced to NotPresent or SIMAuthUnlockRequired from the broadband
 * provider and WWAN state. The default profile is the first GPS profile, refreshed when profiles
 * change, and StartRefreshData connects it; two small event-argument classes for VPN and row-count
 * changes follow.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Business.Properties;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public class GpsDeviceController : DeviceController, IRadioProperties, IDeviceProperties, IPowerProperties
    {
        #region Members

        private readonly RadioProperties _radioProperties;
        private readonly PowerProperties _powerProperties;

        /// <summary>
        /// Assigned in OnInitialize; while it is still null, CoerceDeviceState skips the provider's
        /// GPS-support check.
        /// </summary>
        private BroadbandProvider _broadbandProvider;
        /// <summary>
        /// Backing delegate for LocationFixed; it is null when nobody has subscribed, which is why
        /// ProcessServiceNotification checks it before invoking.
        /// </summary>
        private GenericEventHandler<GpsLocationFix> _locationFixed;
        /// <summary>
        /// Assigned in SubscribeForEvents, so Present returns false before then; UnscribeFromEvents
        /// dereferences it and so relies on SubscribeForEvents having run first.
        /// </summary>
        private WwanDeviceController _wwanDeviceController;
        /// <summary>
        /// Read once at construction; Present reads its GpsSupport flag.
        /// </summary>
        private ProgramSettings _programSettings;

        #endregion Members

        #region GpsDeviceController   

        /// <summary>
        /// create an instance of GpsDeviceController
        /// </summary>
        internal GpsDeviceController()
            : base(TechnologyType.Gps)
        {
            // Keeps a state object the base constructor may already have set and only creates a
            // GPS one when none exists.
            if (_deviceState == null)
                _deviceState = new GpsDeviceState();
            // Both helpers get this controller; their notification types are merged in
            // SubscribeForNotifications and they are disposed in Close.
            _radioProperties = new RadioProperties(this);
            _powerProperties = new PowerProperties(this);
            _programSettings = ApplicationManager.SettingsController.GetProgramSettings();
        }

        #endregion GpsDeviceController

        #region Events

        /// <summary>
        /// Event to notify locationFixed event
        /// </summary>
        public event GenericEventHandler<GpsLocationFix> LocationFixed
        {
            add
            {
                _locationFixed += value;
            }
            remove
            {
                _locationFixed -= value;
            }
        }
        #endregion

        #region IDeviceProperties

        /// <summary>
        /// Get Device Info
        /// </summary>
        public GpsDeviceInfo DeviceInfo
        {
            get
            {
                // When the base info is missing or not GPS info, a fresh empty object is returned
                // so callers never see null, but nothing written to it is stored.
                GpsDeviceInfo result = base.DeviceInfo as GpsDeviceInfo;
                if (result == null)
                {
                    result = new GpsDeviceInfo();
                }
                return result;
            }
        }

        /// <summary>
        /// Get Device State
        /// </summary>
        public GpsDeviceState DeviceState
        {
            get
            {
                // Same fallback as DeviceInfo; with no GPS state, Latitude and Longitude read the
                // defaults of a new GpsDeviceState.
                GpsDeviceState result = base.DeviceState as GpsDeviceState;
                if (result == null)
                {
                    result = new GpsDeviceState();
                }
                return result;
            }
        }

        /// <summary>
        /// Set by OnInitialize, ProfileManager_ProfileAdded and ProfileManager_ProfilesInvalidated;
        /// it stays null until a GPS profile is found, and then StartRefreshData connects nothing.
        /// </summary>
        public virtual ProfileItem DefaultProfile { get; private set; }

        // The location from Earth, which can be referred to either the cell tower or GPS satellite provider we are connected to
        private double Latitude
        {
            get
            {
                return (double)DeviceState.Latitude;
            }
        }
        public string LatitudeFormatted
        {
            get
            {
                // Double.MinValue marks a latitude with no fix and is shown as " ?? ".
                if ((Latitude == Double.MinValue))
                {
                    return " ?? ";
                }
                else
                {
                    // Example: -33.8675 truncates to -33, giving 'S' and 33 degrees; 0.8675 * 60 =
                    // 52.05 gives 52 minutes; 0.05 * 60 = 3 gives 3 seconds, so the result is
                    // "S33° 52' 03\" " with a trailing space.
                    double latTruncated = Math.Truncate(Latitude);
                    char latDirection;
                    if (Latitude < 0)
                    {
                        latDirection = 'S';
                        latTruncated = Math.Abs(latTruncated);
                    }
                    else
                    {
                        latDirection = 'N';
                    }
                    // Minutes come from the absolute fractional degrees, so the sign only affects
                    // the direction letter.
                    double lattmp = (Math.Abs(Latitude) - latTruncated) * 60;
                    double latminittmp = ((lattmp - Math.Truncate(lattmp)) * 60);
                    lattmp = Math.Truncate(lattmp);
                    latminittmp = Math.Round(latminittmp);
                    return (string.Format("{0}{1:00}° {2:00}' {3:00}\" ", latDirection, latTruncated, lattmp, latminittmp));
                }
            }
        }

        // The location from Earth, which can be referred to either the cell tower or GPS satellite provider we are connected to
        private double Longitude
        {
            get
            {
                return (double)DeviceState.Longtitude;
            }
        }
        public string LongitudeFormatted
        {
            get
            {
                // Double.MinValue marks a longitude with no fix and is shown as " ?? ".
                if ((Longitude == Double.MinValue))
                {
                    return " ?? ";
                }
                else
                {
                    // Example: -122.4194 gives 'W' and 122 degrees; 0.4194 * 60 = 25.164 gives 25
                    // minutes; 0.164 * 60 = 9.84 rounds to 10 seconds, giving "W122° 25' 10\" ";
                    // the 00 format pads but does not cut three-digit degrees.
                    double logTruncated = Math.Truncate(Longitude);
                    char longDirection;
                    if (Longitude < 0)
                    {
                        longDirection = 'W';
                        logTruncated = Math.Abs(logTruncated);
                    }
                    else
                    {
                        longDirection = 'E';
                    }
                    double logtmp = (Math.Abs(Longitude) - logTruncated) * 60;
                    double longminittmp = ((logtmp - Math.Truncate(logtmp)) * 60);
                    logtmp = Math.Truncate(logtmp);
                    longminittmp = Math.Round(longminittmp);
                    return (string.Format("{0}{1:00}° {2:00}' {3:00}\" ", longDirection, logTruncated, logtmp, longminittmp));
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the device controlled by this DeviceController is physically present or not.
        /// </summary>
        public override bool Present
        {
            get
            {
                // No WWAN controller yet, or a GOBI1 one, means no GPS; otherwise presence follows
                // the GpsSupport setting read at construction.
                if (_wwanDeviceController == null || _wwanDeviceController.IsGOBI1)
                    return false;
                return _programSettings.GpsSupport;
            }
        }

        #endregion IDeviceProperties

        #region IRadioProperties

        public RadioProperties RadioProperties
        {
            get { return _radioProperties; }
        }

        #endregion

        #region IPowerProperties

        public PowerProperties PowerProperties
        {
            get { return _powerProperties; }
        }

        #endregion

        #region DeviceController Overrides

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
            // Every notification reaches the base handler afterwards, whether or not it was a GPS
            // type handled here.
            if (notificationMessage.Notification is GpsConnectionStateChanged)
            {
                RefreshDeviceState();
            }
            else if (notificationMessage.Notification is GpsLocationFix)
            {
                // The state is updated before the event fires, so handlers that read DeviceState
                // see the new fix.
                UpdateLocationFix(notificationMessage.Notification as GpsLocationFix);
                if (_locationFixed != null)
                {
                    _locationFixed(this, new GenericEventArgs<GpsLocationFix>(notificationMessage.Notification as GpsLocationFix));
                }
            }

            base.ProcessServiceNotification(notificationMessage);
        }

        private void WwanDevice_DeviceDataUpdated(object sender, EventArgs e)
        {
            // Only a GPS device currently reported absent is re-evaluated when WWAN data changes.
            if (DeviceState.State == PhysicalState.NotPresent)
                RefreshDeviceState();
        }

        private void ProfileManager_ProfileAdded(ProfileItem profileItem)
        {
            // Any added GPS-group profile replaces the current default, whereas OnInitialize and
            // ProfileManager_ProfilesInvalidated take the first in the list.
            if (profileItem.Group == ProfileGroup.Gps)
            {
                DefaultProfile = profileItem;
            }
        }

        /// <summary>
        /// Start to update any device object or / and service object that it is associated with
        /// </summary>
        public void StartRefreshData()
        {
            SMTraceUtility.Info(TraceCategory.Internal, string.Format("[GpsDeviceController] : StartRefreshData Called. DeviceState={0}", DeviceState.State));
            // Nothing is connected while the state is Failed or Updating; otherwise the default
            // profile, if any, is connected by its ID.
            if (DeviceState.State != PhysicalState.Failed && DeviceState.State != PhysicalState.Updating)
            {
                SMTraceUtility.Info(TraceCategory.Internal, string.Format("[GpsDeviceController] : StartRefreshData; Passed first check. DefaultProfile={0}", DefaultProfile));
                ProfileItem p = DefaultProfile;
                if (p != null)
                {
                    ApplicationManager.ProfileManager.Connect(p.ID);
                }
            }
        }

        protected override List<MessageType> SubscribeForNotifications()
        {
            // Combines the two GPS message types with those the power and radio helpers need, so
            // both helpers must already exist when this is called.
            List<MessageType> listToReturn = new List<MessageType>(new MessageType[] {
                MessageType.Application_GpsLocationFixUpdate,
                MessageType.Application_GpsConnectionState
            });

            listToReturn.AddRange(_powerProperties.SubscribeForNotifications());
            listToReturn.AddRange(_radioProperties.SubscribeForNotifications());

            return listToReturn;
        }

        protected override BaseDeviceState CreateNewDeviceStateObject()
        {
            return new GpsDeviceState();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Cached for CoerceDeviceState.
            _broadbandProvider = BroadbandBranding.Provider;

            // Initialize the last known location    
            List<ProfileItem> profiles = ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Gps, false);

            // An empty GPS profile list leaves DefaultProfile unchanged.
            if (profiles.Count > 0)
            {
                DefaultProfile = profiles[0];
            }
        }

        protected override void UnscribeFromEvents()
        {
            // Mirrors SubscribeForEvents handler for handler.
            _wwanDeviceController.DeviceDataUpdated -= WwanDevice_DeviceDataUpdated;
            ApplicationManager.ProfileManager.ProfileAdded -= ProfileManager_ProfileAdded;
            ApplicationManager.ProfileManager.ProfilesInvalidated -= ProfileManager_ProfilesInvalidated;
        }

        void ProfileManager_ProfilesInvalidated(object sender, EventArgs e)
        {
            // As in OnInitialize, an empty GPS group keeps the previous default rather than
            // clearing it.
            List<ProfileItem> profiles = new List<ProfileItem>(ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Gps, false));

            if (profiles.Count > 0)
            {
                DefaultProfile = profiles[0];
            }
        }

        protected override void SubscribeForEvents()
        {
            // Obtained through DeviceManager.Instance here, while CoerceDeviceState looks up its
            // WWAN controller through ApplicationManager.DeviceManager.
            _wwanDeviceController = DeviceManager.Instance.GetDeviceController<WwanDeviceController>();
            _wwanDeviceController.DeviceDataUpdated += new EventHandler(WwanDevice_DeviceDataUpdated);
            ApplicationManager.ProfileManager.ProfileAdded += ProfileManager_ProfileAdded;
            ApplicationManager.ProfileManager.ProfilesInvalidated += ProfileManager_ProfilesInvalidated;
        }

        protected override void Close()
        {
            // The helpers are disposed before the base closes.
            _radioProperties.Dispose();
            _powerProperties.Dispose();
            base.Close();
        }

        /// <summary>
        /// First forces NotPresent when the provider reports no GPS support. Then an Unknown state
        /// inherits SIMAuthUnlockRequired from the WWAN device, with the enum name as its
        /// description. The base decides last.
        /// </summary>
        protected override bool CoerceDeviceState(ref BaseDeviceState newState)
        {
            //if we are not supported by the broadband provider, we need to set our device state to not present
            if ((_broadbandProvider != null) && (_broadbandProvider.IsGPSSupported == false))
                newState.State = PhysicalState.NotPresent;

            if (newState.State == PhysicalState.Unknown)
            {
                //check if we have a parent controller with a cause (i.e. broadband device controller is not present)
                WwanDeviceController wwanDeviceController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
                if (wwanDeviceController != null)
                {
                    if (wwanDeviceController.DeviceState.State == PhysicalState.SIMAuthUnlockRequired)
                    {
                        newState.State = PhysicalState.SIMAuthUnlockRequired;
                        newState.StateDesc = newState.State.ToString();
                    }
                }
            }

            return base.CoerceDeviceState(ref newState);
        }
        #endregion

        #region Private_Methods

        private void UpdateLocationFix(GpsLocationFix gpsLocationFix)
        {
            //update the device state's and the DeviceController's last known location as well
            Dictionary<string, object> fieldsToUpdate = new Dictionary<string, object>();

            // Keys must match the device state's field names as the state spells them;
            // "Longtitude" is the name the Longitude property reads back.
            fieldsToUpdate.Add("Altitude", gpsLocationFix.Altitude);
            fieldsToUpdate.Add("Latitude", gpsLocationFix.Lattitude);
            fieldsToUpdate.Add("Longtitude", gpsLocationFix.Longitude);
            fieldsToUpdate.Add("Satellites", gpsLocationFix.NumSatellites);
            fieldsToUpdate.Add("VerticalVelocity", gpsLocationFix.VertVelocity);
            fieldsToUpdate.Add("HorizontalVelocity", gpsLocationFix.HorzVelocity);
            fieldsToUpdate.Add("LastFixTime", gpsLocationFix.LastFixTime);

            UpdateDeviceStateFields(fieldsToUpdate, false);
        }
        #endregion Private_Methods

    }    

    /// <summary>
    /// Carries a VPN connection state with the local and server IP strings.
    /// </summary>
    public class VpnConnectionEventArgs : EventArgs
    {
        public enum VpnConnectionState
        {
            Connected,
            Disconnected,
            Failed
        }
        private VpnConnectionState _ConnectionStatus;
        private string _LocalIP;
        private string _ServerIP;

        public VpnConnectionEventArgs(VpnConnectionState connectionStatus, string localIP, string serverIP)
        {
            _ConnectionStatus = connectionStatus;
            _LocalIP = localIP;
            _ServerIP = serverIP;
        }

        /// <summary>
        /// Despite its name, this returns the full state, which may be Disconnected or Failed.
        /// </summary>
        public VpnConnectionState Connected
        {
            get
            {
                return _ConnectionStatus;
            }
        }

        public string LocalIP
        {
            get
            {
                return _LocalIP;
            }
        }


        public string ServerIP
        {
            get
            {
                return _ServerIP;
            }
        }

        /// <summary>
        /// Overwrites all three values at once, so one instance can be refilled inside the assembly
        /// instead of creating a new one.
        /// </summary>
        internal void Update(VpnConnectionState connectionStatus, string localIP, string serverIP)
        {
            _ConnectionStatus = connectionStatus;
            _LocalIP = localIP;
            _ServerIP = serverIP;
        }
    }

    /// <summary>
    /// Carries a row count that is fixed once constructed.
    /// </summary>
    public class RowCountChangedEventArgs : EventArgs
    {
        int rowCount;

        public RowCountChangedEventArgs(int rowCount)
        {
            this.rowCount = rowCount;
        }

        public int RowCount
        {
            get { return this.rowCount; }
        }
    }
}
