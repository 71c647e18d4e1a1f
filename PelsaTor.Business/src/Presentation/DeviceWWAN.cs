/*
 * Keeps the live state of the wireless wide-area (WWAN) modem for the presentation layer and turns
 * controller notifications into device state changes and events. The constructor hooks only
 * hardware-detail changes; SubscribeEvents must be called to receive connection, event, error,
 * SIM-status and profile-created notifications from ApplicationController and
 * TechnologyProfileController. Incoming notifications change DeviceState while holding
 * stateUpdateLock and the base writer lock, then notify listeners after the writer lock is
 * released. GOBI devices, detected by PID substrings, also track the current carrier image and
 * whether a carrier image list exists, and that flag gates carrier selection. Activation and
 * device release are sent as SMApplicationMessage commands whose success requires a Processed
 * status and a result value of "OK".
 */
namespace PelsaTor.Presentation
{
  #region Namespaces
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using PelsaTor.Common;
  using PelsaTor.Message;
  #endregion

  /// <summary>
  /// Built with TechnologyType.WWAN, so the base treats it as the broadband device; the new
  /// DeviceState and DeviceInfo properties narrow the base objects to their WWAN types.
  /// </summary>
  public sealed class DeviceWWAN : NetworkDevice3, IRadioDevice
  {
    #region Nested Types

    /// <summary>
    /// Picks what ApplicationController_WwanMessage does once the writer lock is released: None
    /// skips all notification, Refresh calls RefreshState, and Update reapplies derived state and
    /// raises the connection-manager event.
    /// </summary>
    private enum NotificationActionType
    {
      None,
      Refresh,
      Update
    }

    #endregion

    #region Constants

    /// <summary>
    /// Activation-tracking key used by TrackActivation for every device that IsGOBI does not match,
    /// in place of a carrier name.
    /// </summary>
    public const string NonGOBICarrierKey = "_";
    /// <summary>
    /// IsGOBI matches a device whose PID contains any one of these four strings, so either the
    /// loader or the adapter identifier counts as GOBI.
    /// </summary>
    public const string GOBI_QDLOADER = "VID_413C&PID_8171";
    public const string GOBI_ADAPTER = "VID_413C&PID_8172";
    public const string GOBI2_QDLOADER = "VID_413C&PID_8185";
    public const string GOBI2_ADAPTER = "VID_413C&PID_8186";

    public const string ERICSSON_HELMSLEY1 = "VID_413C&PID_8147";

    public const string ERICSSON_HELMSLEY2 = "VID_413C&PID_8183";
    #endregion

    #region Fields

    /// <summary>
    /// Created on the first TrackActivation call with that call's key and reused afterwards; later
    /// calls pass their own key to TrackActivation.
    /// </summary>
    private WwanActivationTrackingManager wwanActivationTrackingManager;
    /// <summary>
    /// Written only by RefreshCurrentCarrierImageInfo, which clears it first, so it is null before
    /// the first refresh and after any failed one.
    /// </summary>
    private WWANImageInfo _currentCarrierImageInfo;

    /// <summary>
    /// Backing delegates for the two public events; the handlers in this class read them, check for
    /// null and invoke them directly.
    /// </summary>
    private EventHandler baseProfilesChanged;
    private EventHandler deviceDataUpdated;

    #endregion

    #region Constructors

    /// <summary>
    /// Only the hardware-detail hook is set here; every controller subscription waits for
    /// SubscribeEvents.
    /// </summary>
    public DeviceWWAN() : base(PelsaTor.Common.TechnologyType.WWAN)
    {
      this.HardwareDetailsChanged += new EventHandler(DeviceWWAN_HardwareDetailsChanged);
    }

    /// <summary>
    /// Does nothing for non-GOBI devices. For GOBI it refreshes the carrier image first, then the
    /// image-list flag, and only then raises DeviceDataUpdated, so listeners see both values
    /// updated together.
    /// </summary>
    private void DeviceWWAN_HardwareDetailsChanged(object sender, EventArgs e)
    {
      if (this.IsGOBI)
      {
        RefreshCurrentCarrierImageInfo();
        UpdateGobiDeviceImageListFlag();
        
        if (this.deviceDataUpdated != null)
        {
          this.deviceDataUpdated(this, EventArgs.Empty);
        }
      }
    }

    #endregion

    #region Public Events

    public event EventHandler BaseProfilesChanged
    {
      // MethodImplOptions.Synchronized locks on the instance, so adding and removing handlers are
      // serialized with each other and with other synchronized members.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        baseProfilesChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        baseProfilesChanged -= value;
      }
    }

    public event EventHandler DeviceDataUpdated
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        deviceDataUpdated += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        deviceDataUpdated -= value;
      }
    }

    #endregion

    #region Private Fields

    private bool _isBaseProfilesChanged = false;
    /// <summary>
    /// Set only by UpdateGobiDeviceImageListFlag, which runs for GOBI devices alone, so it stays
    /// false for non-GOBI devices and keeps IsDeviceReadyToSelectCarrier false for them.
    /// </summary>
    private bool _hasGobiDeviceImageList = false;
    /// <summary>
    /// Read by the profile-created handler, which skips the hardware refresh while it is true.
    /// </summary>
    private bool _isChangingFirmware = false;

    #endregion

    #region Properties

    /// <summary>
    /// This flag helps GOBITechnologyProfileHelper to determine whether or not to force to reload Technology Profile list
    /// for the case of 3+1 Workplace GOBI scenario.
    /// </summary>
    public bool IsChangingFirmware
    {
      get { return _isChangingFirmware; }
      set { _isChangingFirmware = value; }
    }

    public bool IsDeviceReadyToSelectCarrier
    {
      get
      {
        // Requires an OrderedState in the half-open range from Present up to but not including
        // Active, a raw state outside the four busy or disabled ones, and a carrier image list.
        // For example, a GOBI device at Present in STATE_IDLE with a non-empty list is ready; the
        // same device in STATE_INITIALIZING is not.
        return ((this.OrderedState >= PelsaTor.Message.OrderedState.Present)
          && (this.OrderedState < PelsaTor.Message.OrderedState.Active)
          && (this.RawDeviceState != RawNetWorkDeviceState.STATE_DISABLED)
          && (this.RawDeviceState != RawNetWorkDeviceState.STATE_RELEASED)
          && (this.RawDeviceState != RawNetWorkDeviceState.STATE_ACTIVATING)
          && (this.RawDeviceState != RawNetWorkDeviceState.STATE_INITIALIZING)
          && _hasGobiDeviceImageList);
      }
    }

    /// <summary>
    /// To help GOBITechnologyProfileHelper to avoid create another GOBI technology profile list.
    /// </summary>
    public bool IsBaseProfilesChanged
    {
      get { return _isBaseProfilesChanged; }
      set { _isBaseProfilesChanged = value; }
    }

    public WWANImageInfo CurrentCarrierImageInfo
    {
      get { return _currentCarrierImageInfo; }
    }

    public bool IsGOBI
    {
      get
      {
        // Evaluated on every read rather than cached, so a missing DeviceInfo or empty PID writes
        // an error trace each time and yields false.
        bool isGobi = false;
        if (this.DeviceInfo != null && !string.IsNullOrEmpty(this.DeviceInfo.PID))
        {
          isGobi = this.DeviceInfo.PID.Contains(GOBI_ADAPTER)
          || this.DeviceInfo.PID.Contains(GOBI_QDLOADER)
          || this.DeviceInfo.PID.Contains(GOBI2_ADAPTER)
          || this.DeviceInfo.PID.Contains(GOBI2_QDLOADER);
        }
        else
        {
          SMTraceUtility.Trace(SMTraceLevel.Error, "Cannot get PID for WWAN device");
        }
        return isGobi;
      }
    }

    /// <summary>
    /// Data of current device state.
    /// </summary>
    public new WwanDeviceState DeviceState
    {
      // The as cast yields null if the base state is not a WwanDeviceState; CanConnect and
      // IsWwanRoamingStateChanged test for that, while SignalLevel, ENS and the message handler
      // dereference it directly.
      get { return base.DeviceState as WwanDeviceState; }
    }

    public new WwanDeviceInfo DeviceInfo
    {
      get { return base.DeviceInfo as WwanDeviceInfo; }
    }

    /// <summary>
    /// Gets a value indicating whether the device can be used for
    /// text messaging in its current state.
    /// </summary>
    /// <remarks>
    /// The device is available for text messaging when the OrderedState
    /// is 'Operational' or higher and the RawDeviceState is either connected,
    /// dormant, or idle.
    /// </remarks>
    public bool IsReadyForTextMessaging
    {
      get
      {
        return
          this.OrderedState >= OrderedState.Operational &&
          (this.RawDeviceState == RawNetWorkDeviceState.STATE_CONNECTED ||
          this.RawDeviceState == RawNetWorkDeviceState.STATE_DORMANT ||
          this.RawDeviceState == RawNetWorkDeviceState.STATE_IDLE);
      }
    }

    /// <summary>
    /// The number of signal strength indicator bars.
    /// </summary>
    public int SignalLevel
    {
      get { return this.DeviceState.SignalLevel; }
    }

    public bool ENS
    {
      // Reports ENS only while the device is Present; an absent device reads false whatever the
      // stored state holds.
      get { return this.Present && this.DeviceState.ENS; }
    }

    /// <summary>
    /// The modem has received a command to connect, but cannot complete the action due to SIM lock.
    /// </summary>
    public bool SIMLocked
    {
      // Both SIM properties also require Present, so a stale lock state on an absent device reads
      // false.
      get { return this.Present && RawNetWorkDeviceState.STATE_LOCKED == this.RawDeviceState; }
    }

    /// <summary>
    /// The modem has received a command to connect, but cannot complete the action due to SIM PIN.
    /// </summary>
    public bool SIMBlocked
    {
      get { return this.Present && RawNetWorkDeviceState.STATE_PINLOCKED == this.RawDeviceState; }
    }

    public bool IsNovatelDevice
    {
      get
      {
        // Matches by a case-sensitive substring of the manufacturer string, as string.Contains
        // does.
        return this.DeviceInfo.Manufacturer.Contains("Novatel");
      }
    }
    #endregion Properties

    #region Event Handlers
    /// <summary>
    /// Connected arrives as text; Boolean.Parse accepts only "True" or "False" in any letter case
    /// and throws otherwise. Activation is tracked on connect only.
    /// </summary>
    void DeviceWWAN_ConnectedStatusChanged(object sender, ConnectionStateChangedEventArgs<ConnectionStateChanged> e)
    {
      if (Boolean.Parse(e.Message.Connected))
      {
        TrackActivation();
      }
    }

    /// <summary>
    /// Any reported WWAN error leads to a full state refresh rather than a targeted update.
    /// </summary>
    private void ApplicationController_WwanError(object sender, GenericEventArgs<WWANError> e)
    {
      //refresh state.      
      this.RefreshState();
    }

    private void ApplicationController_WwanStateChanged(object sender, ConnectionStateChangedEventArgs<WWANConnectionStateChanged> e)
    {
      UpdateConnectionState(e.Message);
    }

    /// <summary>
    /// Non-GOBI devices leave the flag untouched. For GOBI the flag becomes true only when the
    /// lookup succeeds and returns a non-null list with at least one entry.
    /// </summary>
    private void UpdateGobiDeviceImageListFlag()
    {
      if (IsGOBI)
      {
        List<WWANImageInfo> imageInfoList;
        bool result = DeviceWWAN.GetCarrierImageInfoList(out imageInfoList);

        _hasGobiDeviceImageList = result && (imageInfoList != null && imageInfoList.Count > 0);
      }
    }

    /// <summary>
    /// Holds stateUpdateLock for the whole handler but the writer lock only while DeviceState is
    /// changed, so listeners run after writers are unblocked yet before another notification can
    /// start. Any exception, including a parse failure, is traced and not rethrown.
    /// </summary>
    private void ApplicationController_WwanMessage(object sender, GenericEventArgs<WWANEvent> e)
    {
      lock (this.stateUpdateLock)
      {
        try
        {
          // Starts at Update; only an unchanged roaming state or an event with no case lowers it
          // to None.
          NotificationActionType notificationAction = NotificationActionType.Update;

          // NumberParam means something different for each event: bar count, RSSI, an SMS flag, a
          // roaming value or a protocol number.
          int value = e.Message.NumberParam;
          // The event id is turned into text and parsed back, so an id that matches neither a
          // member name nor a number throws ArgumentException, which the catch below traces.
          ConnectionManagerEvent eventId = (ConnectionManagerEvent)Enum.Parse(typeof(ConnectionManagerEvent), e.Message.EventID.ToString());

          this.deviceStateReaderWriterLock.AcquireWriterLock(writeTimeout);

          try
          {
            switch (eventId)
            {
              case ConnectionManagerEvent.SignalStrengthChanged:
                this.DeviceState.SignalLevel = value;
                break;

              case ConnectionManagerEvent.RSSIChanged:
                this.DeviceState.SignalRSSI = value;
                break;

              case ConnectionManagerEvent.SmsMessageReceived:
                // Any positive count marks a new text message; zero or a negative value clears the
                // flag.
                this.DeviceState.NewTextSms = (value > 0);
                break;


              // Roaming and carrier change only when the roaming flag or network name differs from
              // the stored state; an identical report sets None so no notification is raised.
              case ConnectionManagerEvent.RoamingStatusChanged:
                WwanRoamingState roamingState = new WwanRoamingState(value, e.Message.StringParam);

                if (IsWwanRoamingStateChanged(roamingState))
                {
                  this.DeviceState.Roaming = roamingState.IsRoaming;

                  // The carrier name is replaced only while roaming with a non-empty network name;
                  // returning home keeps the previous carrier text.
                  if (roamingState.IsRoaming && !String.IsNullOrEmpty(roamingState.NetworkName))
                  {
                    this.DeviceState.Carrier = roamingState.NetworkName;
                  }
                }
                else
                {
                  notificationAction = NotificationActionType.None;
                }
                break;

              case ConnectionManagerEvent.NetworkRegistrationChanged:
                // Builds the roaming state from the NetworkRegistration.Roaming constant and the
                // string parameter rather than from the number, and writes Roaming without
                // comparing, so this event always notifies.
                roamingState = new WwanRoamingState(NetworkRegistration.Roaming, e.Message.StringParam);
                this.DeviceState.Roaming = roamingState.IsRoaming;

                if (roamingState.IsRoaming)
                {
                  if (String.IsNullOrEmpty(roamingState.NetworkName))
                  {
                    SMTraceUtility.Info(SMTraceLevel.Warning, "Missing roaming network name");
                  }
                  else
                  {
                    this.DeviceState.Carrier = roamingState.NetworkName;
                  }
                }
                break;

              case ConnectionManagerEvent.DataBearerChanged:
                // Enum.Parse also accepts a numeric string that names no member, and such a
                // protocol still updates the Protocol text while the inner switch, with no
                // matching case, leaves WwanTechnologyType as it was.
                WwanProtocol protocol = (WwanProtocol)Enum.Parse(typeof(WwanProtocol), value.ToString());
                this.DeviceState.Protocol = DeviceController.GetWwanProtocalText(protocol);
                switch (protocol)
                {
                  case WwanProtocol.EvDO:
                  case WwanProtocol.EvDOrA:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.EVDOrev0;
                      break;
                    }
                  case WwanProtocol.EvDOrB:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.EVDOrevA;
                      break;
                    }
                  case WwanProtocol.HSDPA:
                  case WwanProtocol.HSUPA:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.HSPA;
                      break;
                    }
                  case WwanProtocol.Edge:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.EDGE;
                      break;
                    }
                  case WwanProtocol.CDMA1xRTT:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.LGSM2;
                      break;
                    }
                  case WwanProtocol.UMTS:
                    {
                      this.DeviceState.WwanTechnologyType = PelsaTor.Common.WwanTechnologyType.LGSM1;
                      break;
                    }
                  case WwanProtocol.LTE:
                    {
                      this.DeviceState.WwanTechnologyType = WwanTechnologyType.LTE;
                      break;
                    }
                }

                break;

              default:
                notificationAction = NotificationActionType.None;
                break;
            }

            // Recomputes the raw state from the updated DeviceState for the five listed events
            // while the writer lock is still held; RSSIChanged is not listed, so an RSSI change
            // notifies without a raw-state recompute.
            switch (eventId)
            {
              case ConnectionManagerEvent.SmsMessageReceived:
              case ConnectionManagerEvent.RoamingStatusChanged:
              case ConnectionManagerEvent.NetworkRegistrationChanged:
              case ConnectionManagerEvent.SignalStrengthChanged:
              case ConnectionManagerEvent.DataBearerChanged:
                UpdateDeviceRawState();
                break;
            }
          }
          finally
          {
            // Released in finally so a failure while updating cannot leave later readers and
            // writers blocked.
            this.deviceStateReaderWriterLock.ReleaseWriterLock();
          }

          // Listeners run after the writer lock is released, so reading DeviceState from a handler
          // does not wait on this writer.
          if (notificationAction == NotificationActionType.Refresh)
          {
            RefreshState();
          }
          else if (notificationAction == NotificationActionType.Update)
          {
            AfterLoadingDeviceState();
            OnConnectionManagerEvent(eventId);
          }
        }
        catch (ApplicationException ae)
        {
          SMTraceUtility.Trace(SMTraceLevel.Error, ae);
        }
        catch (Exception ex)
        {
          SMTraceUtility.Trace(SMTraceLevel.Error, ex);
        }

      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns false and traces an error when the controller lookup fails or yields an empty list;
    /// on failure the out value is whatever the controller left there, so callers test the return
    /// value before using the list.
    /// </summary>
    public static bool GetCarrierImageInfoList(out List<WWANImageInfo> carrierImageInfoList)
    {
      carrierImageInfoList = null;
      if (!ApplicationController.WwanCarrierImageInfo.GetCarrierImageInfoList(out carrierImageInfoList) || (carrierImageInfoList.Count == 0))
      {
        SMTraceUtility.Trace(SMTraceLevel.Error, "Failed to get Carrier Image Info List for GOBI device");
        return false;
      }
      return true;
    }

    public bool RefreshCurrentCarrierImageInfo()
    {
      // Cleared before the lookup so a failure leaves null rather than the previous carrier, which
      // makes TrackActivation stop for GOBI devices.
      _currentCarrierImageInfo = null;
      if (!ApplicationController.WwanCarrierImageInfo.GetCurrentCarrierImageInfo(out _currentCarrierImageInfo))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends a WWAN_Activate command in Connect or Disconnect mode; the result is true only when
    /// SubmitCommand returns Processed and the message comes back with a Result whose value is
    /// "OK".
    /// </summary>
    public bool ManageActivationConnection(string key, bool isToConnect)
    {
      bool e = true;
      if (isToConnect)
      {
        WWANActivation actData = new PelsaTor.Message.WWANActivation();
        actData.Mode = (uint)SmActivationMode.Connect;

        SMApplicationMessage message = new SMApplicationMessage();
        message.Param = actData;
        message.TypeId = "WWAN_Activate";
        CommandStatus status = ApplicationController.Instance.SubmitCommand(ref message);
        if (status != CommandStatus.Processed)
          e = false;

        if (message.Result == null || message.Result.value != "OK")
          e = false;
      }
      else
      {
        WWANActivation actData = new PelsaTor.Message.WWANActivation();
        actData.Mode = (uint)SmActivationMode.Disconnect;

        SMApplicationMessage message = new SMApplicationMessage();
        message.Param = actData;
        message.TypeId = "WWAN_Activate";
        CommandStatus status = ApplicationController.Instance.SubmitCommand(ref message);
        if (status != CommandStatus.Processed)
          e = false;

        if (message.Result == null || message.Result.value != "OK")
          e = false;
      }
      return e;
    }

    /// <summary>
    /// Calls the base subscriptions first, then the WWAN controller, SIM-status and profile events,
    /// and finally this device's own connected and raw-state events.
    /// </summary>
    public override void SubscribeEvents()
    {
      base.SubscribeEvents();
      ApplicationController.Instance.WwanStateChanged += new ConnectionStateChangedEventHandler<WWANConnectionStateChanged>(ApplicationController_WwanStateChanged);
      ApplicationController.Instance.WwanEvent += new GenericEventHandler<WWANEvent>(ApplicationController_WwanMessage);
      ApplicationController.Instance.WwanError += new GenericEventHandler<WWANError>(this.ApplicationController_WwanError);
      ApplicationController.Instance.BroadbandSimStatusNotification += this.ApplicationController_BroadbandSimStatusNotification;
      TechnologyProfileController.Instance.WwanProfileCreatedBySMManager +=
        new EventHandler<GenericEventArgs<WwanTechnologyProfile[]>>(TechnologyProfileController_WwanProfileCreatedBySMManager);

      this.ConnectedStatusChanged += new ConnectionStateChangedEventHandler<ConnectionStateChanged>(DeviceWWAN_ConnectedStatusChanged);
      this.RawStateChanged += new EventHandler(DeviceWWAN_RawStateChanged);
    }

    /// <summary>
    /// Reacts only to the five firmware, lock and SIM states: it refreshes hardware details,
    /// updates the GOBI image flag, then raises DeviceDataUpdated. Other raw states are ignored
    /// here.
    /// </summary>
    void DeviceWWAN_RawStateChanged(object sender, EventArgs e)
    {
      switch(RawDeviceState)
      {
        case RawNetWorkDeviceState.STATE_NOFIRMWARE:
        case RawNetWorkDeviceState.STATE_LOCKED:
        case RawNetWorkDeviceState.STATE_PINLOCKED:
        case RawNetWorkDeviceState.STATE_SIMERROR:
        case RawNetWorkDeviceState.STATE_SIMNOTFOUND:
              RefreshHardwareDetails();
              if (this.IsGOBI)
              {
                UpdateGobiDeviceImageListFlag();
              }
              if (this.deviceDataUpdated != null)
              {
                this.deviceDataUpdated(this, EventArgs.Empty);
              }
              break;
      }
    }

    private void TechnologyProfileController_WwanProfileCreatedBySMManager(object sender, GenericEventArgs<WwanTechnologyProfile[]> e)
    {
      /*
       * For GOBI, GOBITechnologyProfileHelper will update base profiles. (SDK will not update confirm profiles) 
       * Ideally, it'll update base profiles right before GOBITechnologyProfileHelper store into database.
       * - GOBI Helper will update base profiles
       * - Controller will get the base profile list
       * - TechnologyProfileController will throw this event
       * - DeviceWWAN.TechnologyProfileController_WwanProfileCreatedBySMManager will get here.
       */

      if (this.IsGOBI)
      {
        // Captured before the BaseProfilesChanged handlers run, so a handler that changes
        // IsChangingFirmware does not alter the early-return decision below.
        bool savedIsChangingFirmware = _isChangingFirmware;

        // IsBaseProfilesChanged is set only when at least one handler is subscribed, just before
        // they are invoked.
        if (this.baseProfilesChanged != null)
        {
          _isBaseProfilesChanged = true;
          this.baseProfilesChanged(this, EventArgs.Empty);
        }

        if (savedIsChangingFirmware)
          return;  // Don't refresh because it avoid doing unnecessary steps. Otherwise, it'll re-create base profile list
      }
      
      // Reached for non-GOBI devices and for GOBI devices not changing firmware; listeners are
      // told only after the hardware details are refreshed.
      RefreshHardwareDetails();
      if (this.deviceDataUpdated != null)
      {
        this.deviceDataUpdated(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Refreshes hardware details, then provider XML, then the branding provider, and raises
    /// DeviceDataUpdated only after all three, so listeners see the new provider data.
    /// </summary>
    public void RefreshAllData(bool clearPreconfiguredProfiles)
    {
      RefreshHardwareDetails();
      ApplicationController.SIM.Activation.UpdateProviderXml();
      BroadbandBranding.UpdateProvider();
      if (this.deviceDataUpdated != null)
      {
        this.deviceDataUpdated(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Uses the key "_" for non-GOBI devices and the current carrier name for GOBI; a GOBI device
    /// without current image info logs a warning and tracks nothing.
    /// </summary>
    public void TrackActivation()
    {
      string key = NonGOBICarrierKey;
      if (IsGOBI)
      {
        if (CurrentCarrierImageInfo == null)
        {
          SMTraceUtility.Info(SMTraceLevel.Warning, "Missing CurrentCarrierImageInfo");
          return;
        }

        key = CurrentCarrierImageInfo.Carrier;
      }

      if (wwanActivationTrackingManager == null)
      {
        wwanActivationTrackingManager = new WwanActivationTrackingManager(key);
      }

      wwanActivationTrackingManager.TrackActivation(DeviceInfo, key);
    }

    #endregion

    /// <summary>
    /// Bitmask test: true if the device's technology and the mask share any bit, so a two-bit mask
    /// matches a device that supports either one. Absent devices and missing info give false.
    /// </summary>
    public bool SupportTechnology(TechnologyMask technologyMask)
    {
      if (!Present)
        return false;

      if (deviceInfo == null)
        return false;

      return ((deviceInfo.Technology & technologyMask) != 0);
    }

    /// <summary>
    /// Parses Connected before taking the locks. Connected sets STATE_CONNECTED and stores the
    /// alias; anything else sets STATE_IDLE with an empty alias. Only ApplicationException is
    /// caught here; other exceptions reach the caller.
    /// </summary>
    protected override void UpdateConnectionState(ConnectionStateChanged connectionState)
    {
      WWANConnectionStateChanged message = connectionState as WWANConnectionStateChanged;

      bool connected = Boolean.Parse(message.Connected);
      DeviceWWAN wm = this;

      lock (this.stateUpdateLock)
      {
        try
        {
          this.deviceStateReaderWriterLock.AcquireWriterLock(writeTimeout);

          try
          {
            WwanDeviceState state = wm.deviceState as WwanDeviceState;

            if (connected)
            {
              UpdateDeviceRawState(RawNetWorkDeviceState.STATE_CONNECTED);
              state.Alias = message.Alias;
            }
            else
            {
              UpdateDeviceRawState(RawNetWorkDeviceState.STATE_IDLE);
              state.Alias = string.Empty;
            }
          }
          finally
          {
            this.deviceStateReaderWriterLock.ReleaseWriterLock();
          }

          // Derived state and the state-changed event follow the writer-lock release, as in the
          // message handler.
          this.AfterLoadingDeviceState();
          this.OnDeviceStateChanged();

        }
        catch (ApplicationException ae)
        {
          SMTraceUtility.Trace(SMTraceLevel.Error, ae);
        }
      }
    }

    protected override void AfterLoadingDeviceState()
    {
      // Doze is derived from the raw state before the base post-processing runs.
      this.DeviceState.Doze = this.RawDeviceState == RawNetWorkDeviceState.STATE_DORMANT;
      base.AfterLoadingDeviceState();
    }

    /// <summary>
    /// Shutdown the device so that it can be re-configured or restarted. 
    /// After a successful release, ApplicationController cannot connect to the modem 
    /// and the device should be shut down and inaccessible.
    /// </summary>
    /// <returns>True if the operation was successful, otherwise false.</returns>
    public static bool ReleaseDevice()
    {
      // Sends DeviceRelease with Release set to true for WWAN; true only when the command is
      // Processed and the result value is "OK".
      SMApplicationMessage applicationMessage = new SMApplicationMessage();

      DeviceRelease param = new DeviceRelease();
      param.Release = true;
      param.TechnologyType = PelsaTor.Common.TechnologyType.WWAN;

      applicationMessage.Param = param;
      applicationMessage.TypeId = "DeviceRelease";

      CommandStatus status = ApplicationController.Instance.SubmitCommand(ref applicationMessage);
      if (status == CommandStatus.Processed && applicationMessage.Result != null)
        if (applicationMessage.Result.value == "OK")
          return true;

      return false;
    }

    /// <summary>
    /// Restore a device that was previously released.
    /// </summary>
    public static void RetakeDevice()
    {
      // Same command with Release set to false; the submit status and result are not examined, so
      // a failure is not reported.
      SMApplicationMessage applicationMessage = new SMApplicationMessage();
      DeviceRelease param = new DeviceRelease();
      param.Release = false;
      param.TechnologyType = PelsaTor.Common.TechnologyType.WWAN;

      applicationMessage.Param = param;
      applicationMessage.TypeId = "DeviceRelease";

      ApplicationController.Instance.SubmitCommand(ref applicationMessage);
    }

    private void ApplicationController_BroadbandSimStatusNotification(object sender, GenericEventArgs<BroadbandSIMStatus> e)
    {
      // Any SIM status notification triggers a full state refresh.
      RefreshState();
    }

    public bool CanConnect()
    {
      // Missing broadband settings or device state both return false with an error trace before
      // any roaming logic runs.
      var bbSettings = SettingsController.GetBroadbandSettings();

      if (bbSettings == null)
      {
        SMTraceUtility.Trace(SMTraceLevel.Error, "Failed to get wwansettings.");
        return false;
      }

      if (this.DeviceState == null)
      {
        SMTraceUtility.Trace(SMTraceLevel.Error, "Uninitialized DeviceState");
        return false;
      }

      // Roaming matches when the mode allows both, or the mode is HomeOnly and not roaming, or
      // RoamingOnly and roaming. For example, HomeOnly while roaming gives false unless the
      // provider override below applies.
      var enableAutoSelectRoaming = (bbSettings.RoamingMode == RoamingModeEnum.HomeAndPartner ||
        (bbSettings.RoamingMode == RoamingModeEnum.HomeOnly && !this.DeviceState.Roaming) ||
        (bbSettings.RoamingMode == RoamingModeEnum.RoamingOnly && this.DeviceState.Roaming));

      // this is only for WWAN Generic Provider (AT&T etc...)
      if ((BroadbandBranding.Provider != null) &&
          (!BroadbandBranding.Provider.RoamingSelectionSupported))
      {
        // A provider that does not support roaming selection overrides a roaming mismatch.
        enableAutoSelectRoaming = true;
      }

      if (!enableAutoSelectRoaming)
      {
        SMTraceUtility.Info(SMTraceLevel.Verbose, "Connection button disabled due to mismatching roaming state.");
      }

      // This check and the SignalOn check only write verbose traces; the decision below depends on
      // SignalOn, the roaming match and the animation states.
      if (!this.Enabled)
      {
        SMTraceUtility.Info(SMTraceLevel.Verbose, "Connection button disabled due to disabled WWAN device.");
      }

      if (!this.SignalOn)
      {
        SMTraceUtility.Info(SMTraceLevel.Verbose, "Connection button disabled due to link being off.");
      }

      bool inAnimationState = (this.RawDeviceState == RawNetWorkDeviceState.STATE_SEARCHING ||
        this.RawDeviceState == RawNetWorkDeviceState.STATE_DISABLINGRADIO ||
        this.RawDeviceState == RawNetWorkDeviceState.STATE_ACTIVATING ||
        this.RawDeviceState == RawNetWorkDeviceState.STATE_DISCONNECTING);

      // Any blocking condition returns false unless the raw state is locked, PIN-locked,
      // monitoring, unactivated or without firmware; in those states the method returns true even
      // with no signal.
      if (!this.SignalOn || !enableAutoSelectRoaming || inAnimationState)
      {
        if (this.RawDeviceState != RawNetWorkDeviceState.STATE_LOCKED &&
             this.RawDeviceState != RawNetWorkDeviceState.STATE_PINLOCKED &&
             this.RawDeviceState != RawNetWorkDeviceState.STATE_MONITORING &&
             this.RawDeviceState != RawNetWorkDeviceState.STATE_UNACTIVATED &&
             this.RawDeviceState != RawNetWorkDeviceState.STATE_NOFIRMWARE)
        {
          return false;
        }
      }
      return true;
    }

    public void Reinitialize()
    {
      // Turns broadband support off, blocks the calling thread for 3000 ms, then turns it back on;
      // each step persists the program settings through SettingsController.
      Uninitialize();
      System.Threading.Thread.Sleep(3000);
      Initialize();
    }

    public void Uninitialize()
    {
      ProgramSettings programSettings = SettingsController.GetProgramSettings();
      programSettings.BroadbandSupport = false;
      SettingsController.SetProgramSettings(programSettings);
    }

    public void Initialize()
    {
      ProgramSettings programSettings = SettingsController.GetProgramSettings();
      programSettings.BroadbandSupport = true;
      SettingsController.SetProgramSettings(programSettings);
    }


    /// <summary>
    /// Returns false when there is no device state, so a roaming report then raises no
    /// notification; otherwise a change in either the roaming flag or the network name counts, with
    /// names compared by string value.
    /// </summary>
    private bool IsWwanRoamingStateChanged(WwanRoamingState state)
    {
      bool result = false;
      if (this.DeviceState != null)
      {
        result = this.DeviceState.Roaming != state.IsRoaming || this.DeviceState.Carrier != state.NetworkName;
      }
      return result;
    }
  }
}
