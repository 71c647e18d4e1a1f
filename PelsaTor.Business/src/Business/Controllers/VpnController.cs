using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using PelsaTor.Presentation;
using System.Data;
using PelsaTor.DataAccessLayer;
using System.Net;
using PelsaTor.Interop;
using PelsaTor.Common;
using PelsaTor.Business.Communication;

namespace PelsaTor.Business.Controllers
{
    public class VpnController : Controller, IComparer<string>
    {
        #region Constants          
        private const int triggerConnectionWaitTime = 15 * 1000; // 15 sec
        private const int VpnInfoReadTimeout = 1000; // 1 sec
        private const int VpnInfoWriteTimeout = 2000; // 2 sec
        /// <summary>
        /// Names are sorted once in the constructor so that GetClientTypeFromClientName can
        /// binary-search them with the case-insensitive Compare below.
        /// </summary>
        private static readonly string[] _vpnClientTypeNames = Enum.GetNames(typeof(VpnWrapper.ClientType));
        /// <summary>
        /// Upper bound on waiting for one client's profile list: 2 * 60 * 1000 = 120000 ms, two
        /// minutes.
        /// </summary>
        private static readonly int VPN_WAIT_TIMEOUT = 2 * 60 *1000;
        #endregion

        private static VpnController instance = null;
        private static ReaderWriterLock readerWriterLock = new ReaderWriterLock();
        /// <summary>
        /// Single shared snapshot of the VPN state. It is written only under the writer lock and
        /// handed out by reference from GetVpnConnectionState.
        /// </summary>
        private static readonly VpnConnectionEventArgs vpnConnectionInfo = new VpnConnectionEventArgs(VpnConnectionEventArgs.VpnConnectionState.Disconnected, string.Empty, string.Empty);

        private VpnCommand _actionCommand;
        private VpnProfileSettings vpnProfile;
        private VpnWrapper.ClientType clientType;
        private VpnWrapper vpnManager;
        private Dictionary<VpnWrapper.ClientType, List<string>> _vpnProfiles = new Dictionary<VpnWrapper.ClientType, List<string>>();
        private AutoResetEvent _vpnProfilesHandle = new AutoResetEvent(false);
        private object _vpnProfileLock = new object();

        private EventHandler _defaultCommandChanged;
        private List<string> installedVpns = null;
        private object _vpnLocker = new object();
        /// <summary>
        /// Elapsed is wired to ChangeConnection in SubscribeForEvents. A first trigger therefore
        /// waits 15 s for a matching second trigger before the connection is re-evaluated.
        /// </summary>
        private System.Timers.Timer triggerConnectionTimer = new System.Timers.Timer(triggerConnectionWaitTime);
        private string extendedClientTypeName = "";
        private ConnectionTriggerStatusType connectionTriggerStatus = ConnectionTriggerStatusType.Idle;
        /// <summary>
        /// Set when a trigger arrives while ChangeConnection is Processing. The
        /// ConnectionTriggerStatus setter replays it once the status returns to Idle.
        /// </summary>
        private bool newTriggerOccured = false;
        private bool enforceVpnConnection = false;
        private bool isGlobalVpnConnected = false;

        private VpnController() : base(CommunicationManager.GetCommunicator())
        {
            // sort names
            Array.Sort<string>(_vpnClientTypeNames);
        }

        /// <summary>
        /// Finished SetVpnProfile. Callback to capture exceptions and cleaned resources.
        /// </summary>
        /// <param name="ar"></param>
        private void OnInitVpnProfilesDone(IAsyncResult ar)
        {
            // EndInvoke completes the asynchronous InitVpnProfiles call, so an exception thrown
            // there resurfaces here instead of being lost.
            TwoParamAction action = (ar.AsyncState as TwoParamAction);
            if (action != null) action.EndInvoke(ar);
        }

        /// <summary>
        /// Populate vpn profiles for given VPN client type
        /// </summary>
        /// <param name="parameter">indicates if we should use local cache</param>
        /// <param name="secondParameter">VPN client</param>
        private void InitVpnProfiles(object parameter, object secondParameter)
        {
            VpnWrapper.ClientType clientType;

            // Only one profile population runs at a time. This matters because all clients share
            // the single _vpnProfilesHandle.
            lock (_vpnProfileLock)
            {
                // A null or empty client name means every installed client is queried, one after
                // another.
                if (secondParameter != null && secondParameter.ToString() != string.Empty)
                {
                    // ok, client has been specified
                    // so we need populate entries only for it
                    clientType = GetClientTypeFromClientName(secondParameter.ToString());

                    if (clientType != VpnWrapper.ClientType.None)
                    {
                        GetVpnProfiles(clientType,
                                delegate { _vpnProfilesHandle.Set(); },
                                (bool)parameter);

                        // The callback passed to GetVpnProfiles signals the handle. Waiting here
                        // keeps the queries serial, and a timeout only logs and moves on to the
                        // next client.
                        bool bSignaled = _vpnProfilesHandle.WaitOne(VPN_WAIT_TIMEOUT);
                        if (!bSignaled)
                        {
                            SMTraceUtility.Info(1, string.Format("[VpnController] : Failed to read profiles for '{0}'", clientType));
                        }
                    }
                }
                else
                {
                    // we need to request vpn profiles for installed clients
                    foreach (string name in InstalledVpns)
                    {
                        // for each vpn client
                        clientType = GetClientTypeFromClientName(name);

                        if (clientType != VpnWrapper.ClientType.None)
                        {
                            GetVpnProfiles(clientType,
                                delegate { _vpnProfilesHandle.Set(); },
                                (bool)parameter);
                            bool bSignaled = _vpnProfilesHandle.WaitOne(VPN_WAIT_TIMEOUT);
                            if (!bSignaled)
                            {
                                SMTraceUtility.Info(1, string.Format("[VpnController] : Failed to read profiles for '{0}'", clientType));
                            }
                        }
                    }
                }
            }

        }

        public static VpnController Instance
        {
            get
            {
                if (instance == null)
                    instance = new VpnController();

                return instance;
            }
        }

        /// <summary>
        /// Gets/Sets default VpnCommand
        /// </summary>
        public VpnCommand ActionCommand
        {
            get
            {
                return _actionCommand;
            }
            set
            {
                // Assigning a command of the same type as the current one is ignored, so
                // DefaultCommandChanged fires only when the command kind actually changes.
                if (value != null && _actionCommand != null && value.GetType() == _actionCommand.GetType())
                    return;

                _actionCommand = value;

                if (_actionCommand != null)
                    SMTraceUtility.Info(3, string.Format("[VpnController]: VpnController.ActionCommand set to {0}", _actionCommand));
                else
                    SMTraceUtility.Info(3, "[VpnController]: VpnController.ActionCommand is null.");

                if (_defaultCommandChanged != null)
                    _defaultCommandChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler DefaultCommandChanged
        {
            add
            {
                _defaultCommandChanged += value;
            }
            remove
            {
                _defaultCommandChanged -= value;
            }
        }

        /// <summary>
        /// list of Vpn Clients installed
        /// </summary>
        public List<string> InstalledVpns
        {
            get
            {
                // The list is built once and then cached. Clients installed later are not seen
                // until this field is reset.
                if (installedVpns != null)
                    return installedVpns;

                // Filled before it is cached, so another thread never enumerates a list still being filled.
                List<string> list = new List<string>();
                // The placeholder goes first so that index 0 always means "no VPN", ahead of the
                // names the wrapper reports.
                list.Add(SR_AppController.GetString("InstalledVPNs_None"));
                
                string[] vpns = this.vpnManager.GetInstalledClient();

                if (vpns != null)
                    list.AddRange(vpns);

                return installedVpns = list;
            }
        }

        public void GetVpnProfiles(VpnWrapper.ClientType clientType, GenericEventHandler<List<string>> onFinished, bool bUseCache)
        {
            // With the cache enabled and an entry present, the caller is answered immediately from
            // the cache. A background refresh is then started with useCache false, so
            // VpnProfilesChanged can still fire if the real list differs.
            if (bUseCache && _vpnProfiles.ContainsKey(clientType))
            {
                onFinished(this, new GenericEventArgs<List<string>>(_vpnProfiles[clientType]));

                QueryVpnProfiles(false, GetClientNameFromClientType(clientType));
            }
            else
            {
                // With no cache entry, or the cache disabled, the caller is answered only after
                // the wrapper has been queried.
                RequeryVpnManager(clientType, onFinished);
            }
        }

        public event GenericEventHandler<VpnWrapper.ClientType> VpnProfilesChanged;

        private void RequeryVpnManager(VpnWrapper.ClientType clientType, GenericEventHandler<List<string>> onFinished)
        {
            SMTraceUtility.Info(3, string.Format("[VPN] : GetVpnProfiles called for {0}.", clientType));
            GetVpnProfilesOperation.Invoke(
                delegate(object sender, GenericEventArgs<List<string>> e)
                {
                    bool changedProfiles = false;

                    lock (_vpnLocker)
                    {
                        // Creates the per-client list on first use, so the indexer calls below
                        // always find the key.
                        if (!_vpnProfiles.ContainsKey(clientType))
                        {
                            if (!_vpnProfiles.ContainsKey(clientType))
                                _vpnProfiles.Add(clientType, new List<string>());
                        }

                        // Change detection runs in both directions: a profile that was added or
                        // one that was removed both count. A pure reordering does not count as a
                        // change.
                        foreach (string profile in e.Message)
                        {
                            if (!_vpnProfiles[clientType].Contains(profile))
                                changedProfiles = true;
                        }

                        foreach (string profile in _vpnProfiles[clientType])
                        {
                            if (!e.Message.Contains(profile))
                                changedProfiles = true;
                        }

                        // The existing list is cleared and refilled rather than replaced. Callers
                        // that received this same list instance from the cache therefore see the
                        // new contents.
                        _vpnProfiles[clientType].Clear();
                        _vpnProfiles[clientType].AddRange(e.Message);
                    }

                    // onFinished runs outside _vpnLocker, and before the change event is raised.
                    if (onFinished != null)
                        onFinished(sender, e);

                    if (changedProfiles)
                        if (VpnProfilesChanged != null)
                            VpnProfilesChanged(this, new GenericEventArgs<VpnWrapper.ClientType>(clientType));
                }, clientType, false, null);
        }

        public VpnProfileSettings GetActiveProfile()
        {
            return vpnProfile;
        }

        public VpnProfileSettings GetProfile(string profileName)
        {
            return GetParam<VpnProfileSettings>(profileName, ProfileAction.ProfiledAction_Get);
        }

        public bool AddProfile(VpnProfile profile)
        {
            bool bResult = false;

            // Only Microsoft profiles can be added; any other client type returns false.
            switch (profile.ClientType)
            {
                case VpnWrapper.ClientType.Microsoft:
                    bResult = AddMicrosoftProfile(profile);
                    break;
                default:
                    break;
            }

            return bResult;
        }

        public bool DeleteProfile(VpnProfile profile)
        {
            bool bResult = false;

            switch (profile.ClientType)
            {
                case VpnWrapper.ClientType.Microsoft:
                    // The cached name is removed only after the RAS entry itself has been removed
                    // successfully.
                    bResult = RasController.RemoveRasEntry(profile.ProfileName);
                    if (bResult)
                        _vpnProfiles[VpnWrapper.ClientType.Microsoft].Remove(profile.ProfileName);
                    break;
                default:
                    break;
            }

            return bResult;
        }

        private bool AddMicrosoftProfile(VpnProfileSettings profile)
        {
            bool bResult = false;

            int nValid = RasController.CheckRasEntryName(profile.ProfileName);
            // A check result of 0 is the only value treated as a usable new entry name.
            if (nValid == RasController.SUCCESS) // it's valid entry
            {
                bResult = RasController.CreateRasEntry(
                    RasController.RasEntry.EntryType_PPTP,
                    profile.ProfileName,
                    0,
                    "",
                    profile.ServerIP,
                    profile.Domain,
                    profile.Username,
                    profile.Password,
                    profile.DeviceType);
                if (bResult)
                {
                    // The key may not exist yet if profiles were never queried for Microsoft.
                    if (!_vpnProfiles.ContainsKey(VpnWrapper.ClientType.Microsoft))
                        _vpnProfiles.Add(VpnWrapper.ClientType.Microsoft, new List<string>());

                    _vpnProfiles[VpnWrapper.ClientType.Microsoft].Add(profile.ProfileName);
                }
            }

            return bResult;
        }

        public Dictionary<string, bool> GetProfiles(VpnWrapper.ClientType clientType)
        {
            Dictionary<string, bool> dicRes = new Dictionary<string, bool>();

            // Profiles the client itself reports are marked true, meaning saved. Duplicate names
            // are collapsed.
            string[] profiles = vpnManager.GetProfiles(GetClientNameFromClientType(clientType));
            if (profiles != null)
            {
                foreach (string sProfile in profiles)
                {
                    if (!dicRes.ContainsKey(sProfile))
                        dicRes.Add(sProfile, true); // saved profile
                }
            }
            // For Nortel and Check Point, profiles stored by the service are added as false,
            // meaning generated. A name already reported by the client keeps its true flag.
            switch (clientType)
            {
                case VpnWrapper.ClientType.Nortel:
                case VpnWrapper.ClientType.Checkpoint:
                    {
                        SMApplicationMessage response = new SMApplicationMessage();
                        SendRequest("", ProfileAction.ProfiledAction_GetList, out response);
                        foreach (ParamClass vpn in response.Params)
                        {
                            string tmp = (vpn as VpnProfileSettingsShort).ProfileName;
                            if (!dicRes.ContainsKey(tmp))
                                dicRes.Add(tmp, false); // generated profile
                        }
                    }
                    break;
                default:
                    break;
            }

            return dicRes;
        }

        /// <summary>
        /// Gets VPN interface instance by client type.
        /// Gets vpn name and find it in NetworkInterface list.
        /// If clientType value isn't related to any connection type then vpnProfile used.
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public NetworkInterface GetVpnInterface(VpnWrapper.ClientType clientType)
        {
            string description = string.Empty;
            switch (clientType)
            {
                case VpnWrapper.ClientType.Microsoft:
                    // A Microsoft connection's adapter is named after its profile, so the active
                    // profile name is the search text.
                    description = vpnProfile.ProfileName;
                    break;
                case VpnWrapper.ClientType.Cisco:
                case VpnWrapper.ClientType.Checkpoint:
                    description = clientType.ToString();
                    break;
            }

            NetworkInterface vpnInterface = null;
            // Client types not listed above leave the description empty, and the result is then
            // null.
            if (description != string.Empty)
            {
                List<NetworkInterface> ifaces = new List<NetworkInterface>(LocalHostNetworkInfo.NetworkInterfaces);
                vpnInterface = ifaces.Find(delegate(NetworkInterface existingNic)
                {
                    // Substring match on either the description or the name. The first adapter
                    // that matches wins.
                    return existingNic.Description.Contains(description)
                                || existingNic.Name.Contains(description);
                });
            }

            if (vpnInterface == null)
            {
                SMTraceUtility.Trace(1, "Failed to get VPN Interface object for VPN type: " + this.clientType.ToString());
            }

            return vpnInterface;
        }

        public VpnWrapper.ClientType GetClientTypeFromClientName(string clientName)
        {
            if(string.IsNullOrEmpty(clientName))
                return VpnWrapper.ClientType.None;
            
            VpnWrapper.ClientType clientType = VpnWrapper.ClientType.None;

            // if Select VPN Client is selected then there is no way to use it
            if (clientName == SR_AppController.GetString("InstalledVPNs_None"))
                return VpnWrapper.ClientType.None;
            
            if (clientName == SR_AppController.GetString("InstalledVPNs_Extended"))
                return VpnWrapper.ClientType.Extended;
            
            // cisco vpn client is really a Cisco Systems VPN Client, but the client's returned name is different
            // nortel name is the same issue
            // also, this prevent changing of enumeration names in the future
            switch (clientName.ToLower())
            {
                case "cisco systems":   // Cisco Systems VPN Client
                    clientType = VpnWrapper.ClientType.Cisco;
                    return clientType;
                case "checkpoint":            // Check Point VPN was internaly called "checkpoint"
                    clientType = VpnWrapper.ClientType.Checkpoint;
                    return clientType;
                case "nortel networks": // Nortel Networks
                    clientType = VpnWrapper.ClientType.Nortel;
                    return clientType;
                default:
                    try
                    {
                        // A negative search result means no enum member has this name, so
                        // Enum.Parse is called only for known names. Parsing is case-insensitive,
                        // matching the comparer.
                        if (Array.BinarySearch<string>(_vpnClientTypeNames, clientName, this) < 0)
                        {
                            clientType = VpnWrapper.ClientType.None;
                        }
                        else
                        {
                            clientType = (VpnWrapper.ClientType)Enum.Parse(typeof(VpnWrapper.ClientType), clientName, true);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // there is no client type with such name
                        clientType = VpnWrapper.ClientType.None;
                    }
                    
                return clientType;
            }
        }

        public string GetClientNameFromClientType(VpnWrapper.ClientType clientType)
        {
            // This is the inverse of GetClientTypeFromClientName for the special names. Any other
            // type falls back to its enum name.
            string clientName = "";

            switch (clientType)
            {
                case VpnWrapper.ClientType.Cisco:
                    clientName = "Cisco Systems";
                    break;
                case VpnWrapper.ClientType.Checkpoint:
                    clientName = "CheckPoint";
                    break;
                case VpnWrapper.ClientType.Nortel:
                    clientName = "Nortel Networks";
                    break;
                case VpnWrapper.ClientType.None:
                    clientName = SR_AppController.GetString("InstalledVPNs_None");
                    break;
                case VpnWrapper.ClientType.Extended:
                    clientName = SR_AppController.GetString("InstalledVPNs_Extended");
                    break;
                case VpnWrapper.ClientType.Microsoft: // the enum has other names for it, which ToString may give
                    clientName = "Microsoft";
                    break;
                default:
                    clientName = clientType.ToString();
                    break;
            }
            return clientName;
        }

        public static string[] GetExtendedVpnInfo(string mergedInfo)
        {
            // Extended client info has the form "client|params". For example, "App|-x" splits into
            // ["App", "-x"], and a string without '|' yields a single element.
            string[] splittedInfo = mergedInfo.Split('|');
            return splittedInfo;
        }

        public void ConnectedEvent(int nCode, int nSuccess)
        {
            // Any connect result ends the current trigger cycle. Returning to Idle also replays a
            // trigger that arrived during processing.
            ConnectionTriggerStatus = ConnectionTriggerStatusType.Idle;
            // Only nSuccess == 1 counts as success; any other value is reported as disconnected.
            if (nSuccess == 1)
                SendVPNConnectedNotification();
            else
                SendVPNDisconnedNotification();
        }

        public void DisconnectedEvent(int nCode, int nSuccess)
        {
            ConnectionTriggerStatus = ConnectionTriggerStatusType.Idle;
            if (nSuccess == 1)
                SendVPNDisconnedNotification();
            else
            {
                // sometimes capi/firewall layer notifies vpn client about disconnected status
                // even if vpn still works. So lets ask vpn manager to be sure.
                if (vpnManager.GetStatus() == VpnWrapper.ConnectionStatus.CS_CONNECTED)
                    SendVPNConnectedNotification();
            }
        }

        /// <summary>
        /// notifies dialogs that vpn is connected
        /// </summary>
        private void SendVPNConnectedNotification()
        {
            string localIP, serverUrl;
            GetIPAndUrlInfo(out localIP, out serverUrl);

            StatusLogManager.WriteStatusRecord(StatusRecord.StatusTypes.Other, "VPN Connected.");

            OnVpnConnectionChanged(new VpnConnectionEventArgs(VpnConnectionEventArgs.VpnConnectionState.Connected, localIP, serverUrl));
        }

        /// <summary>
        /// notifies dialogs that vpn is disconnected
        /// </summary>
        private void SendVPNDisconnedNotification()
        {
            StatusLogManager.WriteStatusRecord(StatusRecord.StatusTypes.Other, "VPN Disconnected.");

            OnVpnConnectionChanged(new VpnConnectionEventArgs(VpnConnectionEventArgs.VpnConnectionState.Disconnected, "", ""));
            
            // reconnect vpn if needed.
            EnforceVpnConnection();
        }

        private enum ConnectionTriggerStatusType
        {
            Idle,
            GotLocationNotification,
            GotDeviceNotification,
            Processing
        }

        /// <summary>
        /// A write-only property. Writing Idle while newTriggerOccured is set stops the timer and
        /// reruns ChangeConnection immediately. Writing the backing field directly skips this
        /// replay.
        /// </summary>
        private ConnectionTriggerStatusType ConnectionTriggerStatus
        {
            set
            {
                connectionTriggerStatus = value;

                if (connectionTriggerStatus == ConnectionTriggerStatusType.Idle && newTriggerOccured)
                {
                    newTriggerOccured = false;
                    triggerConnectionTimer.Stop();
                    ChangeConnection(null, null);
                }
            }
        }

        private void ApplicationController_LocationChanged(ProfileStateCommandEventArgs e)
        {
            // close vpn on disconnect
            if (vpnManager.GetStatus() == VpnWrapper.ConnectionStatus.CS_CONNECTED)
                vpnManager.Disconnect();

            // now we need to go through all our devices and see if they had a VPN specified
            // in their per-connection settings, which override the global configuration
            TriggerConnection(false, true);
        }

        private void TriggerConnection(bool isDeviceNotification, bool isConnected)
        {
            // A disconnected-state notification is evaluated at once unless an evaluation is
            // already running.
            if(!isConnected && connectionTriggerStatus != ConnectionTriggerStatusType.Processing)
            {
                ChangeConnection(this, null);                
            } else
            {
                switch (connectionTriggerStatus)
                {
                    case ConnectionTriggerStatusType.Idle:
                        // The first notification starts the 15 s window. A notification of the
                        // other kind inside the window evaluates at once, while a repeat of the
                        // same kind just waits for the timer.
                        ConnectionTriggerStatus = isDeviceNotification ? ConnectionTriggerStatusType.GotDeviceNotification : ConnectionTriggerStatusType.GotLocationNotification;
                        triggerConnectionTimer.Start();
                        break;
                    case ConnectionTriggerStatusType.GotDeviceNotification:
                        if (!isDeviceNotification)
                            ChangeConnection(this, null);
                        break;
                    case ConnectionTriggerStatusType.GotLocationNotification:
                        if (isDeviceNotification)
                            ChangeConnection(this, null);
                        break;
                    case ConnectionTriggerStatusType.Processing:
                        // An evaluation is already in progress, so this trigger is remembered and
                        // replayed when the status returns to Idle.
                        newTriggerOccured = true;
                        break;
                }
            }
        }

        // 15 sec wait for new requests
        public void ChangeConnection(object sender, ElapsedEventArgs e)
        {
            bool bConnectWasCalled = false;
            try
            {
                // Whether this call came from the timer or directly, the pending window is
                // cancelled so the evaluation does not run twice.
                triggerConnectionTimer.Stop();
                // Processing makes concurrent triggers set newTriggerOccured instead of starting a
                // second evaluation.
                ConnectionTriggerStatus = ConnectionTriggerStatusType.Processing;

                ProgramSettings programSettings = SettingsController.Instance.GetProgramSettings();
                // With no settings there is nothing to evaluate. The finally block still returns
                // the status to Idle.
                if (programSettings == null)
                    return;

                enforceVpnConnection = programSettings.EnforceVPN;

                // settings
                VpnWrapper.ClientType globalClientType = GetClientTypeFromClientName(SettingsController.Instance.GetProgramSettings().VPNClientApp);

                // The global requirement counts only if enforcement or auto-connect is on and the
                // global client and profile pass IsVpnValid.
                bool vpnConnectionRequired = (enforceVpnConnection || programSettings.AutoConnectVPN) && IsVpnValid();

                isGlobalVpnConnected = vpnConnectionRequired;

                bool connectedToVpnByDevice = false;

                if (vpnConnectionRequired)
                    SMTraceUtility.Info(3, "[VPN] VPN autoconnect required because global VPN set to " + globalClientType);
                else
                    SMTraceUtility.Info(3, string.Format("[VPN] VPN autoconnect is not performed. EnforceVpnConnection='{0}', Settings.AutoConnectVPN='{1}'",
                            this.enforceVpnConnection,
                            programSettings.AutoConnectVPN));

                // Now if any of our devices have an active technology profile that requires VPN, go ahead and connect
                if (DeviceManager.Instance.ConnectedCount > 0)
                {
                    string deviceName;
                    connectedToVpnByDevice = IsActiveTechnologyProfileVPN(out deviceName);

                    if (connectedToVpnByDevice)
                    {
                        vpnConnectionRequired = true;
                        connectedToVpnByDevice = true;

                        // if vpn required by technology we don't need to restart vpn if location vpn is another
                        // so we need to turn off vpn connection requirement by global settings.
                        isGlobalVpnConnected = false;

                        SMTraceUtility.Info(3, "[VPN] VPN required because: " + deviceName);
                    }
                    else
                        connectedToVpnByDevice = false;
                }
                else
                    connectedToVpnByDevice = false;

                // Tunnell goes through if we got a connected device
                vpnConnectionRequired = vpnConnectionRequired || (connectedToVpnByDevice);

                // Replaced on every evaluation. The ServerIP, user and password of any earlier
                // profile are not carried over.
                vpnProfile = new VpnProfileSettings();

                // if any device is connected or profiles for connected devices is using VPN profile
                // VPN client and profile should be taken from active location profile
                LocationProfile enabledLocationProfile = null;

                // The active location's VPN settings are used only when a device's technology
                // profile asks for VPN. Otherwise the program settings apply.
                if (connectedToVpnByDevice)
                {
                    enabledLocationProfile = ProfileManager.Instance.ActiveLocationProfile;
                }

                vpnProfile.ProfileName = (enabledLocationProfile != null && !string.IsNullOrEmpty(enabledLocationProfile.VPNProfile)) ? enabledLocationProfile.VPNProfile : SettingsController.Instance.GetProgramSettings().VPNProfile;

                string sClientName = (enabledLocationProfile != null && !string.IsNullOrEmpty(enabledLocationProfile.VPNClientApp)) ? enabledLocationProfile.VPNClientApp : SettingsController.Instance.GetProgramSettings().VPNClientApp;

                clientType = GetClientTypeFromClientName(sClientName);
                if (enabledLocationProfile != null)
                {
                    // Rebuilds "client|params" for Connect to use when the program settings carry
                    // no extended client name.
                    if (clientType == VpnWrapper.ClientType.Extended && sClientName.Length > 0)
                    {
                        // need to form extended client type string
                        extendedClientTypeName = sClientName + "|";
                        if(!string.IsNullOrEmpty(enabledLocationProfile.VPNClientAppParams))
                            extendedClientTypeName += enabledLocationProfile.VPNClientAppParams;
                    }
                }

                if (string.IsNullOrEmpty(vpnProfile.ProfileName)) SMTraceUtility.Info(2, "[VPN] VPN profile is empty");

                // if connection requested from the timer Change connection then vpnConnectionRequired has been read right before
                // from ProgramSettings and location profile.
                // So lets check whether this type of connection is requested by special 
                // MyProfile.Disconnect communication message from the AF client.
                // if yes then connect should not be performed or performed in different way (Disconnect or disconnect vpn)
                bool senderIsTimer = false;
                if (sender != null)
                {
                    if (sender is System.Timers.Timer)
                    {
                        senderIsTimer = true;
                    }
                }

                // The normal path: a VPN is required, a client and profile are known, and the
                // wrapper reports disconnected.
                bool bConnectionWasNotCanceledByMyProfile = vpnConnectionRequired && clientType != VpnWrapper.ClientType.None
                    && !string.IsNullOrEmpty(vpnProfile.ProfileName) && vpnManager.GetStatus() == VpnWrapper.ConnectionStatus.CS_DISCONNECTED;

                // A global extended client counts as a connect request only when the timer started
                // this evaluation.
                bool bConnectWasCanceledByMyProfileButGlobalReq = globalClientType == VpnWrapper.ClientType.Extended && sender != null && senderIsTimer;

                // A required extended client from the location settings connects regardless of the
                // current status.
                bool bConnectMaybeOverrideMyProfileButLocation = vpnConnectionRequired && clientType == VpnWrapper.ClientType.Extended;

                SMTraceUtility.Info(3, string.Format("vpnConnectionRequired={0} && clientType={1}!=None && isnulloremty(vpnProfile.ProfileName={2}) && vpnManager.GetStatus()={3}==disconnected; rez={4}",
                    vpnConnectionRequired,
                    clientType,
                    vpnProfile.ProfileName,
                    vpnManager.GetStatus(),
                    bConnectionWasNotCanceledByMyProfile));
                SMTraceUtility.Info(3, string.Format("globalClientType={0}==extended&&sender={1}!=null&&bSenderConnectType={2};rez={3}",
                    globalClientType,
                    sender ?? "null",
                    senderIsTimer,
                    bConnectWasCanceledByMyProfileButGlobalReq));
                SMTraceUtility.Info(3, string.Format("vpnConnectionRequired={0} && clientType={1}==Extended;rez={2}",
                    vpnConnectionRequired,
                    clientType,
                    bConnectMaybeOverrideMyProfileButLocation));

                // connect if MyProfile doesn't want to cancel connect or if MyProfile doesn't need canceling
                bool bConnect = bConnectionWasNotCanceledByMyProfile
                    // connect because MyProfile had canceled but was triggered globaly and sender is a timer (e.g. from MyProfile cancellig) 
                    || bConnectWasCanceledByMyProfileButGlobalReq
                    // MyProfile can be overridden by location profile vpn setting
                    || bConnectMaybeOverrideMyProfileButLocation;

                // Nothing connects unless at least one device is connected.
                bConnect = bConnect && DeviceManager.Instance.ConnectedCount > 0;

                SMTraceUtility.Info(3, string.Format("DeviceManager.Instance.ConnectedCount={0}", DeviceManager.Instance.ConnectedCount));
                SMTraceUtility.Info(3, "bConnect=" + bConnect);

                if (bConnect)
                {
                    SMTraceUtility.Info(3, "Connecting VPN");

                    bConnectWasCalled = true;
                    // The connection is started through the current action command with the
                    // resolved client and profile.
                    ActionCommand.Invoke(new VpnProfile(clientType, vpnProfile.ProfileName));

                    // for Extened connection do not try to cancel
                    if (globalClientType == VpnWrapper.ClientType.Extended)
                    {
                        Disconnect();

                        // vpn connection trigger status should be refreshed because it could be not returned to Idle
                        // because this connect block has been entered even if ConnectionTriggerStatus is processing
                        // This happens because in the other cases code has already exited before reaching this block.
                        connectionTriggerStatus = ConnectionTriggerStatusType.Idle;
                        newTriggerOccured = false;
                        triggerConnectionTimer.Stop();
                    }
                }
                // cancel connect if VPN is not required or global extended VPN is required but sender is not a timer
                else if ((!vpnConnectionRequired && vpnManager.GetStatus() == VpnWrapper.ConnectionStatus.CS_CONNECTED)
                    || ((vpnConnectionRequired && globalClientType == VpnWrapper.ClientType.Extended) && !senderIsTimer))
                {
                    Disconnect();
                }

                // VPN should go down when all devices go down
                if ((vpnManager.GetStatus() == VpnWrapper.ConnectionStatus.CS_CONNECTED) && (ApplicationManager.DeviceManager.ConnectedCount == 0))
                    Disconnect();
            }
            finally
            {
                // When a connect was started, the status is left as Processing. Connect or
                // ConnectedEvent returns it to Idle, and only then is a queued trigger replayed.
                if (!bConnectWasCalled)
                    ConnectionTriggerStatus = ConnectionTriggerStatusType.Idle;
            }
        }

        /// <summary>
        /// returns true if any device has VPN specified
        /// </summary>
        /// <returns></returns>
        private bool IsActiveTechnologyProfileVPN(out string deviceName)
        {
            deviceName = "";

            // Returns on the first connected-state device whose active technology profile has
            // UseVPN. The device's type name is used as the reason in the log.
            if (DeviceManager.Instance.ConnectedCount > 0)
            {
                foreach (INetworkProperties device in DeviceManager.Instance.NetworkDevices)
                {
                    if (!device.NetworkProperties.IsConnected)
                        continue;

                    TechnologyProfile technologyProfile = ProfileManager.Instance.GetTechnologyProfile(device.NetworkProperties.ActiveProfile);

                    if (technologyProfile != null && technologyProfile.UseVPN)
                    {
                        deviceName = device.GetType().ToString();
                        return true;
                    }
                }
            }

            return false;
        }

        private void GetLocationVPNSettings(out string VPNClientApp, out string VPNClientParms, out VpnWrapper.ClientType Type)
        {
            VPNClientApp = "";
            VPNClientParms = "";
            Type = VpnWrapper.ClientType.None;

            // if any device is connected or profiles for connected devices is using VPN profile
            // VPN client and profile should be taken from active location profile
            string deviceName;

            if (IsActiveTechnologyProfileVPN(out deviceName))
            {
                LocationProfile enabledLocationProfile = ProfileManager.Instance.ActiveLocationProfile;
                if (enabledLocationProfile != null)
                {
                    VPNClientApp = enabledLocationProfile.VPNClientApp;
                    VPNClientParms = enabledLocationProfile.VPNClientAppParams;
                    Type = GetClientTypeFromClientName(VPNClientApp);
                }
            }
        }

        /// <summary>
        /// Gets current active tech profile from provided device
        /// </summary>
        /// <param name="device">device to find active profile in</param>
        /// <returns>null or active technology profile</returns>
        private static TechnologyProfile GetActiveTechProfile(INetworkProperties device)
        {
            TechnologyProfile technologyProfile = null;
            if (device == null)
            {
                return null;
            }

            // An empty active profile name means there is no technology profile, so null is
            // returned.
            if (!string.IsNullOrEmpty(device.NetworkProperties.ActiveProfile))
            {
                ProfileItem profile = ProfileManager.Instance[device.NetworkProperties.ActiveProfile];
                if (profile != null)
                {
                    technologyProfile = profile.Profile as TechnologyProfile;
                }
            }

            return technologyProfile;
        }

        private bool IsVpnValid()
        {
            ProgramSettings progSettings = SettingsController.Instance.GetProgramSettings();
            VpnWrapper.ClientType clientType = GetClientTypeFromClientName(progSettings.VPNClientApp);

            // connection type is wrong
            if (clientType == VpnWrapper.ClientType.None)
                return false;

            // if extended but no info is provided
            if (clientType == VpnWrapper.ClientType.Extended && string.IsNullOrEmpty(progSettings.CustomClientParams))
                return false;

            // if profile is empty
            if (string.IsNullOrEmpty(progSettings.VPNProfile))
                return false;

            // if client is Microsoft we need to ensure it's IP or name is correct
            if ((clientType == VpnWrapper.ClientType.Microsoft)
                // we need to validate entry if we have succesfully initialized Vpn profiles
                // this allows to avoid vpn reconnect if entry was deleted
                && (_vpnProfiles != null && _vpnProfiles.ContainsKey(clientType) && RasController.CheckRasEntryName(progSettings.VPNProfile) == RasController.ERROR_ALREADY_EXISTS))
            {
                if (_vpnProfiles != null && _vpnProfiles.ContainsKey(clientType) && !_vpnProfiles[clientType].Contains(progSettings.VPNProfile))
                {
                    // we must be here only if RasController.CheckRasEntryName returned 183 && profile not found in _vpnProfiles
                    SMTraceUtility.Info(3, "Previously result was IsVpnValid=FALSE");
                }
                return true;
            }
            // ok we have inited _vpnProfiles for selected vpn client type and entry wasn't found so it's invalid
            if (_vpnProfiles != null && _vpnProfiles.ContainsKey(clientType) && !_vpnProfiles[clientType].Contains(progSettings.VPNProfile))
                return false;

            // otherwise we asume that entry is valid
            return true;
        }

        public event GenericEventHandler<VpnConnectionEventArgs> VpnConnectionChanged;

        private void OnVpnConnectionChanged(VpnConnectionEventArgs e)
        {
            // The shared state is updated before the command and the listeners, so handlers that
            // call GetVpnConnectionState see the new values.
            UpdateVpnConnectionInfo(e.Connected, e.LocalIP, e.ServerIP);

            UpdateActionCommand(e);

            if (VpnConnectionChanged != null)
            {
                VpnConnectionChanged(this, new GenericEventArgs<VpnConnectionEventArgs>(e));
            }
        }

        private void UpdateActionCommand(VpnConnectionEventArgs e)
        {
            // The UI action mirrors the state: disconnected offers Start, connected offers Stop,
            // and any other state leaves the command unchanged.
            if (e.Connected == VpnConnectionEventArgs.VpnConnectionState.Disconnected)
                ActionCommand = new StartVpnCommand();
            else if (e.Connected == VpnConnectionEventArgs.VpnConnectionState.Connected)
                ActionCommand = new StopVpnCommand();
        }

        /// <summary>
        /// connect vpn with appropriate client type
        /// </summary>
        /// <param name="clientType">vpn client type to use for connection</param>
        private void Connect(VpnWrapper.ClientType clientType)
        {
            SMTraceUtility.Info(3, "[VPN] VpnController.Connect() is called.");
            bool bConnected = false;

            switch (clientType)
            {
                case VpnWrapper.ClientType.Microsoft:
                case VpnWrapper.ClientType.Cisco:
                    if(!string.IsNullOrEmpty(vpnProfile.ProfileName))
                    {
                        // connect without showing message
                        bConnected = vpnManager.Connect(GetClientNameFromClientType(clientType), vpnProfile.ProfileName, "", "", "", "", true);
                        SMTraceUtility.Info(3, string.Format("[VPN] VpnManager.Connect() returned '{0}'", bConnected));
                    }
                    else
                        SMTraceUtility.Info(1, "[VPN] Error : ProfileName is empty.");
                    break;
                case VpnWrapper.ClientType.Nortel:
                case VpnWrapper.ClientType.Checkpoint:
                    // A profile name that is not a key of this dictionary is treated as not
                    // saved.
                    Dictionary<string, bool> installedProfiles = GetProfiles(this.clientType);

                    // check whether requested profile is return from the vpn manager (e.g. exists in installed vpn client)
                    bool saved;
                    installedProfiles.TryGetValue(vpnProfile.ProfileName, out saved);

                    // if profile doesn't exist then create it
                    if (!saved)
                    {
                        vpnProfile = GetParam<VpnProfileSettings>(vpnProfile.ProfileName, ProfileAction.ProfiledAction_Get);
                        if(vpnProfile != null)
                           bConnected = vpnManager.Connect(GetClientNameFromClientType(clientType), "", vpnProfile.ServerIP, vpnProfile.Username, vpnProfile.Password, "", true);
                    }
                    else
                    {
                        // if profile does exist then connect
                        // profileName might be empty because UPC stores profile settings only for generated profiles
                        if (!string.IsNullOrEmpty(vpnProfile.ProfileName))
                            // connect without showing message
                            bConnected = vpnManager.Connect(GetClientNameFromClientType(clientType), vpnProfile.ProfileName, "", "", "", "", true);
                    }
                    break;
                case VpnWrapper.ClientType.Extended:
                    string[] mergedParams = GetExtendedVpnInfo(SettingsController.Instance.GetProgramSettings().CustomClientParams);
                    // With no client name in the program settings, the "client|params" string
                    // cached by ChangeConnection is used once and then cleared.
                    if (string.IsNullOrEmpty(mergedParams[0]))
                    {
                        // reread params from cached extendedClientTypeName because
                        // we need correct connection type and program settings don't contain it
                        mergedParams = GetExtendedVpnInfo(extendedClientTypeName);
                        extendedClientTypeName = "";
                    }

                    // At least a client and its parameters are needed. The result of the wrapper
                    // call is not checked, and the connect is reported as started.
                    if (mergedParams.Length > 1)
                    {
                        vpnManager.Connect(mergedParams[0], mergedParams[1], "", "", "", "", false);
                        bConnected = true;
                    }
                    break;
            }

            // Writes the field directly so that a successful connect does not replay a queued
            // trigger. A failed connect returns to Idle through the property, replaying a queued
            // trigger.
            if (bConnected)
                connectionTriggerStatus = ConnectionTriggerStatusType.Idle;
            else
                ConnectionTriggerStatus = ConnectionTriggerStatusType.Idle;
        }

        public event GenericEventHandler<OperationResults> ConnectionOperationFinished;

        public void ConnectVpn(VpnProfile profile, bool showProgress, object owner)
        {
            // Runs asynchronously, and ConnectionOperationFinished is raised with the outcome.
            ConnectVpnAsyncOperation.Invoke(profile, ConnectionOperationFinished, showProgress, owner);
        }

        internal void Connect(VpnProfile profile)
        {
            if (profile == null)
            {
                SMTraceUtility.Trace(1, "Empty VpnProfile was passed. VPN won't be connected.");
            }
            else
            {
                // A fresh settings object holding only the profile name. Server details stay empty
                // unless they are loaded later.
                vpnProfile = new VpnProfileSettings();
                vpnProfile.ProfileName = profile.ProfileName;
                clientType = profile.ClientType;

                Connect(clientType);
            }
        }

        public void Disconnect()
        {
            SMTraceUtility.Info(3, "[VpnController] : Call vpnManager.Disconnect().");
            vpnManager.Disconnect();

            // in any case try to set trigger status to Idle
            connectionTriggerStatus = ConnectionTriggerStatusType.Idle;
        }

        private void GetIPAndUrlInfo(out string localIP, out string serverUrl)
        {
            localIP = string.Empty;
            serverUrl = string.Empty;

            if (!string.IsNullOrEmpty(vpnProfile.ServerIP))
            {
                IPAddress serverIP;
                // A value that is not an IP address is shown as is. An IP address is resolved with
                // a reverse lookup, and if that fails, serverUrl stays empty.
                if (!IPAddress.TryParse(vpnProfile.ServerIP, out serverIP))
                {
                    serverUrl = vpnProfile.ServerIP;
                }
                else
                {
                    try
                    {
                        IPHostEntry hostEntry = Dns.GetHostEntry(vpnProfile.ServerIP);
                        serverUrl = hostEntry.HostName;
                    }
                    catch
                    {
                        SMTraceUtility.Trace(0, "Failed to get VPN Server URL by IP: " + vpnProfile.ServerIP);
                    }
                }

                // Reaching this point means the connection is up, so the trigger cycle ends here
                // and any queued trigger is replayed.
                ConnectionTriggerStatus = ConnectionTriggerStatusType.Idle;
            }

            try
            {
                // If no adapter is found, GetVpnInterface returns null. The resulting exception is
                // swallowed and localIP stays empty.
                IPAddress ipAddress = GetIPv4Address(GetVpnInterface(clientType).GetIPProperties().UnicastAddresses);
                if (ipAddress != null)
                {
                    localIP = ipAddress.ToString();
                }
            }
            catch
            {
            }
        }

        private IPAddress GetIPv4Address(UnicastIPAddressInformationCollection ipAddressInfoCollection)
        {
            IPAddress netIP = null;

            foreach (UnicastIPAddressInformation addressInfo in ipAddressInfoCollection)
            {
                // Only the first IPv4 address is taken; IPv6 addresses are ignored, and null is
                // returned if there is none.
                if (addressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    netIP = addressInfo.Address;
                    break;
                }
            }

            return netIP;
        }

        private void EnforceVpnConnection()
        {
            // Only active when the last evaluation read EnforceVPN from the settings.
            if (!enforceVpnConnection)
                return;

            // enforce the VPN across _everything_... Start with all the WWAN and Wi-Fi devices
            foreach (INetworkProperties device in DeviceManager.Instance.NetworkDevices)
            {
                if (!device.NetworkProperties.IsConnected)
                    continue;
                
                TechnologyProfile technologyProfile = GetActiveTechProfile(device);

                if (technologyProfile == null)
                {
                    continue;
                }

                if (!technologyProfile.IncludeInVpnEnforcement)
                {
                    // the profile is excluded from VPN enforcement.
                    continue;
                }

                // Connected devices whose profile takes part in enforcement are disconnected, so
                // no traffic bypasses the VPN while it is down.
                device.NetworkProperties.Disconnect();
            }
        }

        /// <summary>
        /// sets connection status
        /// </summary>
        /// <param name="connectionStatus">true to set as CONNECTED</param>
        /// <returns></returns>
        private bool UpdateVpnConnectionInfo(VpnConnectionEventArgs.VpnConnectionState connectionStatus)
        {
            // there is no local ip specified, so preserve last value
            return UpdateVpnConnectionInfo(connectionStatus, string.Empty);
        }

        /// <summary>
        /// sets connection status and local IP address of VPN connection
        /// </summary>
        /// <param name="connected"></param>
        /// <param name="localIP"></param>
        /// <returns></returns>
        private bool UpdateVpnConnectionInfo(VpnConnectionEventArgs.VpnConnectionState connectionStatus, string localIP)
        {
            return UpdateVpnConnectionInfo(connectionStatus, localIP, string.Empty);
        }
        
        /// <summary>
        /// sets connection status, local IP address of VPN connection and VPN server fully qualified domain name
        /// </summary>
        /// <param name="connected"></param>
        /// <param name="localIP"></param>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        private bool UpdateVpnConnectionInfo(VpnConnectionEventArgs.VpnConnectionState connectionStatus,
                                            string localIP, string serverIP)
        {
            bool bResult = false;
            try
            {
                // On timeout, AcquireWriterLock throws ApplicationException. It is caught below,
                // the update is skipped and false is returned.
                readerWriterLock.AcquireWriterLock(VpnInfoWriteTimeout);
                try
                {
                    vpnConnectionInfo.Update(connectionStatus, localIP, serverIP);
                    bResult = true;
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
            catch (ApplicationException ex)
            {
                SMTraceUtility.Trace(0, ex);
            }

            return bResult;
        }

        /// <summary>
        /// returns vpn connection status along with related local and server IP addresses.
        /// </summary>
        /// <param name="vpnState"></param>
        /// <returns></returns>
        public bool GetVpnConnectionState(out VpnConnectionEventArgs vpnState)
        {
            bool bResult = false;
            vpnState = null;
            try
            {
                readerWriterLock.AcquireReaderLock(VpnInfoReadTimeout);
                try
                {
                    // The shared instance is returned, not a copy. Later updates are visible
                    // through this reference.
                    vpnState = vpnConnectionInfo;
                    bResult = true;
                }
                finally
                {
                    readerWriterLock.ReleaseReaderLock();
                }
            }
            catch (ApplicationException ex)
            {
                SMTraceUtility.Trace(0, ex);
                // On a read-lock timeout, the shared instance is still returned, and the call
                // reports success anyway.
                vpnState = vpnConnectionInfo;
                bResult = true;
            }

            return bResult;
        }

        protected override List<PelsaTor.Common.MessageType> GetSupportedNotifications()
        {
            return null;
        }

        protected override void ProcessServiceNotification(PelsaTor.Presentation.SMApplicationMessage notificationMessage)
        {
        }

        #region Controller base overload

        protected override void Close()
        {
        }

        protected override void OnInitialize()
        {
            // The wrapper must exist before any of the calls below, since they all reach it.
            vpnManager = new VpnWrapper(ApplicationManager.Hwnd);
            // set first action
            VpnConnectionEventArgs vpnConnectionState;
            GetVpnConnectionState(out vpnConnectionState);
            // Sets the initial Start or Stop command from the stored state, which begins as
            // Disconnected.
            UpdateActionCommand(vpnConnectionState);

            // add default entry for "no vpn"
            _vpnProfiles.Add(VpnWrapper.ClientType.None, new List<string>());

            // Profiles of all installed clients are loaded in the background, so initialization
            // does not block for up to two minutes per client.
            QueryVpnProfiles(true, null);

            // now perform the evaluation to connect
            TriggerConnection(true, true);
        }

        public void UpdateController()
        {
            // The old wrapper is disposed before a new one is bound to the current window handle.
            vpnManager.Dispose();
            vpnManager = new VpnWrapper(ApplicationManager.Hwnd);
        }

        private void QueryVpnProfiles(bool useCache, string client)
        {
            TwoParamAction action = new TwoParamAction(InitVpnProfiles);

            // The delegate itself is passed as the async state, so OnInitVpnProfilesDone can call
            // EndInvoke on it.
            action.BeginInvoke(useCache,
                               client,
                               new AsyncCallback(OnInitVpnProfilesDone), action);
        }

        protected override void SubscribeForEvents()
        {
            ProfileManager.Instance.LocationProfileStateChanged += new ProfileStateCommandEventHandler(ApplicationController_LocationChanged);
            WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            if (wwanController != null) wwanController.NetworkProperties.ConnectionStateChanged += new EventHandler<ConnectionStateChangedEventArgs>(NetworkProperties_ConnectionStateChanged);

            triggerConnectionTimer.Elapsed += new ElapsedEventHandler(ChangeConnection);
        }

        private void NetworkProperties_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Disconnecting states are ignored here; a VPN left up with no connected device is
            // dropped by ChangeConnection.
            if (e.ConnectionState == ConnectionState.Disconnected || e.ConnectionState == ConnectionState.Disconnecting)
                return;

            TriggerConnection(true, e.ConnectionState == ConnectionState.Connected);
        }

        protected override void UnscribeFromEvents()
        {
            WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            // Removing a new delegate instance works because delegate equality compares target and
            // method.
            if (wwanController != null) wwanController.NetworkProperties.ConnectionStateChanged -= new EventHandler<ConnectionStateChangedEventArgs>(NetworkProperties_ConnectionStateChanged);
            ProfileManager.Instance.LocationProfileStateChanged -= new ProfileStateCommandEventHandler(ApplicationController_LocationChanged);
            triggerConnectionTimer.Elapsed -= new ElapsedEventHandler(ChangeConnection);
        }

        #endregion

        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            // Case-insensitive ordering through lower-casing, which GetClientTypeFromClientName
            // relies on for its binary search.
            return x.ToLower().CompareTo(y.ToLower());
        }

        #endregion
    }
}
