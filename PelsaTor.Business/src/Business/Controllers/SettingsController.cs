using System;
using System.Collections.Generic;
using System.Reflection;

using PelsaTor.Common;
using PelsaTor.Presentation;
using PelsaTor.Business.Communication;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Contains application settings such as dial parameters, GPS
    /// settings, etc.
    /// </summary>
    public sealed class SettingsController : Controller
    {
        #region Public Events

        public event EventHandler<EntityChangedEventArgs<ProgramSettings>> ProgramSettingsChanged;
        public event EventHandler<EntityChangedEventArgs<BroadbandSettings>> BroadbandSettingsChanged;
        public event EventHandler<EntityChangedEventArgs<WlanSettings>> WlanSettingsChanged;
        public event EventHandler<EntityChangedEventArgs<HardwareSettings>> HardwareSettingsChanged;
        public event EventHandler<EntityChangedEventArgs<CatcherSettings>> CatcherSettingsChanged;
        public event EventHandler<EntityChangedEventArgs<LocationSettings>> LocationSettingsChanged;

        #endregion


        #region Constructor

        /// <summary>
        /// The constructor is private, so the only way to get a controller is through Instance. The
        /// base class is handed the communicator from CommunicationManager.
        /// </summary>
        private SettingsController()
            : base(CommunicationManager.GetCommunicator())
        {

        }

        #endregion


        #region Singletone

        /// <summary>
        /// The controller is created on the first read of this property and reused on every later
        /// read.
        /// </summary>
        public static SettingsController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SettingsController();
                }
                return _instance;
            }
        }


        #endregion


        #region Internal Get/Set Methods

        private T GetSettings<T>(bool canReturnNull)
            where T : ParamClass, new()
        {
            return GetSettings<T>(canReturnNull, SettingsModifier.None);
        }

        /// <summary>
        /// Sends a "GetSettings" request keyed by the settings type name and returns a clone of the
        /// first result. When the service returns nothing, this returns null if canReturnNull is
        /// true and a new default T otherwise.
        /// </summary>
        private T GetSettings<T>(bool canReturnNull, SettingsModifier modifier)
            where T : ParamClass, new()
        {

            // create a request object
            SMApplicationRequest req = new SMApplicationRequest();
            req.TypeId = "GetSettings";

            // Only SwitchRadio changes the key, by appending the modifier name, e.g.
            // "HardwareSettings_SwitchRadio". Every other modifier uses the plain type name.
            if (modifier == SettingsModifier.SwitchRadio)
            {
                req.Key = string.Format("{0}_{1}", typeof(T).Name, modifier);
            }
            else
            {
                // set the key to the class name
                // to retrieve a particular parameter object
                req.Key = typeof(T).Name;
            }

            ParamClass[] results = null;

            switch (modifier)
            {
                // ObranoConsole goes through ExecuteReadFromService. Every other modifier goes
                // through ExecuteRead.
                case SettingsModifier.ObranoConsole:
                    results = ExecuteReadFromService(req);
                    break;
                case SettingsModifier.None:
                case SettingsModifier.SwitchRadio:
                default:
                    // The second argument is the hash code of the type name. RefreshSettings
                    // passes null here instead.
                    results = ExecuteRead(req, new int[] { typeof(T).Name.GetHashCode() });
                    break;
            }

            // If the first element is not a T, the result is null, even when canReturnNull is
            // false.
            if (results == null || results.Length == 0)
            {
                if (!canReturnNull)
                    return new T();
                else
                    return null;
            }
            else
            {
                // return a clone since we don't
                // want to return the original object
                return (results[0] as T) != null ? (T)results[0].Clone() : null;
            }
        }

        /// <summary>
        /// Follows the same null, default and clone rules as GetSettings, but always uses
        /// ExecuteRead with a null second argument and the plain type-name key.
        /// </summary>
        private T RefreshSettings<T>(bool canReturnNull)
            where T : ParamClass, new()
        {
            // create a request object
            SMApplicationRequest req = new SMApplicationRequest();
            req.TypeId = "GetSettings";

            // set the key to the class name
            // to retrieve a particular parameter object
            req.Key = typeof(T).Name;

            // read settings from service
            ParamClass[] results = ExecuteRead(req, null);

            if (results == null || results.Length == 0)
            {
                if (!canReturnNull)
                    return new T();
                else
                    return null;
            }
            // return a clone since we don't
            // want to return the original object
            else
                return (results[0] as T) != null ? (T)results[0].Clone() : null;
        }

        #endregion


        #region Public Get Methods

        /// <summary>
        /// Sends a Read request with no parameter. Returns null when the status is not Ok or when
        /// the returned Param is not GlobalData.
        /// </summary>
        public GlobalData GetGlobalAppData()
        {
            SMApplicationMessage message;
            return SendRequest(null, ProfileAction.Read, out message) == CommandStatus.Ok ?
                         message.Param as GlobalData : null;
        }

        /// <summary>
        /// Returns Program Settings data
        /// </summary>
        public ProgramSettings GetProgramSettings()
        {
            // With canReturnNull false, callers get a default ProgramSettings instead of null when
            // the service returns nothing. Location, WLAN, hardware and catcher settings can come
            // back null.
            return Instance.GetSettings<ProgramSettings>(false);
        }

        public ProgramSettings GetProgramSettingsForConsoleApp()
        {
            return Instance.GetSettings<ProgramSettings>(false, SettingsModifier.ObranoConsole);
        }

        /// <summary>
        /// Returns Location Settings data
        /// </summary>
        public LocationSettings GetLocationSettings()
        {
            return Instance.GetSettings<LocationSettings>(true);
        }

        /// <summary>
        /// Returns Broadband Settings data
        /// </summary>
        public BroadbandSettings GetBroadbandSettings()
        {
            return Instance.GetSettings<BroadbandSettings>(false);
        }

        public BroadbandSettings RefreshBroadbandSettings()
        {
            // Unlike GetBroadbandSettings, this can return null.
            return Instance.RefreshSettings<BroadbandSettings>(true);
        }
        /// <summary>
        /// Returns WLAN Settings data
        /// </summary>
        public WlanSettings GetWlanSettings()
        {
            return Instance.GetSettings<WlanSettings>(true);
        }


        /// <summary>
        /// Returns Hardware Settings data
        /// </summary>
        public HardwareSettings GetHardwareSettings()
        {
            return GetHardwareSettings(SettingsModifier.None);
        }

        public HardwareSettings GetHardwareSettings(SettingsModifier modifier)
        {
            return Instance.GetSettings<HardwareSettings>(true, modifier);
        }

        /// <summary>
        /// Returns Location Catcher Settings data
        /// </summary>
        public CatcherSettings GetCatcherSettings()
        {
            return Instance.GetSettings<CatcherSettings>(true);
        }


        /// <summary>
        /// The request is keyed by the technology type name. A null reply returns null, while an
        /// empty array returns an empty list.
        /// </summary>
        public List<AdapterEntry> GetAdapterSettings(TechnologyType technologyType)
        {
            SMApplicationRequest req = new SMApplicationRequest();
            req.Key = technologyType.ToString();
            req.TypeId = "GetAdapterSettings";

            ParamClass[] param = Instance.ExecuteRead(req, null);
            if (param != null)
            {
                List<ParamClass> resList = new List<ParamClass>(param);
                return resList.ConvertAll<AdapterEntry>(SMApplicationMessage.Converter<AdapterEntry>);
            }
            else
            {
                return null;
            }
        }

        #endregion


        #region Public Set Methods

        /// <summary>
        /// Succeeds only when SubmitCommand returns Ok. The state message is passed by ref, so the
        /// call may replace it.
        /// </summary>
        public bool SetGlobalAppData(GlobalData settings)
        {
            SMApplicationMessage state = new SMApplicationMessage();
            state.Param = settings;
            state.TypeId = ProfileAction.Write.ToString();

            return SubmitCommand(ref state) == CommandStatus.Ok;
        }

        public bool SetAdapterSettings(List<AdapterEntry> adapterSettings, TechnologyType technologyType)
        {
            // A null list is rejected without contacting the service. An empty list is still sent.
            if (adapterSettings == null)
                return false;

            SMApplicationRequest req = new SMApplicationRequest();
            req.Key = technologyType.ToString();
            req.TypeId = "SetAdapterSettings";

            req.Params.AddRange(adapterSettings.ConvertAll<ParamClass>(SMApplicationMessage.Converter<ParamClass>));

            SMApplicationMessage res = Instance.ExecuteWrite(req);

            // Success here is compared against CommandStatus.Ok, whereas SetSettings compares
            // against 0.
            return (res != null
                    && res.Result != null
                    && res.Result.code == (int)CommandStatus.Ok);
        }

        #endregion


        #region Internal Set Method

        /// <summary>
        /// Writes the settings and, only on success, raises the given changed event with the old
        /// and new values.
        /// </summary>
        private bool SetSettings<T>(T settings, EventHandler<EntityChangedEventArgs<T>> settingsChangedEventHandler)
            where T : ParamClass, new()
        {
            T oldSettings = null;
            
            // The old values are read only when there is a subscriber and T itself carries
            // CachableAttribute; otherwise evArgs gets null as the old value. The read happens
            // before the write so that the previous values are captured.
            if (settingsChangedEventHandler != null)
            {
                object[] caching = typeof(T).GetCustomAttributes(typeof(CachableAttribute), false);
                if (caching.Length > 0)
                    oldSettings = GetSettings<T>(false);
            }

            // create a message state

            SMApplicationMessage state = new SMApplicationMessage();
            state.TypeId = "SetSettings";
            state.Param = settings;

            // run the command
            SMApplicationMessage result = ExecuteWrite(state);

            // A write counts as successful only when there is a non-null result whose code is 0.
            bool commandResult = result != null
                                 && result.Result != null
                                 && result.Result.code == (int)SoapResult.Success;


            // The event runs synchronously on the calling thread and receives the caller's own
            // settings instance, not a clone.
            if (commandResult && settingsChangedEventHandler != null)
            {
                // create an EntityChangedEventArgs object
                EntityChangedEventArgs<T> evArgs = new EntityChangedEventArgs<T>(oldSettings, settings);

                // raise the event to notify subscribed
                // components of the setting change.
                settingsChangedEventHandler(this, evArgs);
            }

            return commandResult;
        }

        #endregion


        #region Public SetSettings Methods

        /// <summary>
        /// Updates Program Settings in the database
        /// </summary>
        /// <param name="settings">Entity Program Settings to store in database</param>
        public bool SetProgramSettings(ProgramSettings settings)
        {
            // The event field is passed by value. With no subscribers it is null, so no old value
            // is read and no event is raised.
            return Instance.SetSettings<ProgramSettings>(settings, ProgramSettingsChanged);
        }

        /// <summary>
        /// Updates Location Settings in the database
        /// </summary>
        /// <param name="settings">Entity Location Settings to store in database</param>
        public bool SetLocationSettings(LocationSettings settings)
        {
            return Instance.SetSettings<LocationSettings>(settings, LocationSettingsChanged);
        }

        /// <summary>
        /// Updates Broadband Settings in the database
        /// </summary>
        /// <param name="settings">Entity Broadband Settings to store in database</param>
        public bool SetBroadbandSettings(BroadbandSettings settings)
        {
            return Instance.SetSettings<BroadbandSettings>(settings, BroadbandSettingsChanged);
        }

        /// <summary>
        /// Updates WLAN Settings in the database
        /// </summary>
        /// <param name="settings">Entity WLAN Settings to store in database</param>
        public bool SetWlanSettings(WlanSettings settings)
        {
            return Instance.SetSettings<WlanSettings>(settings, WlanSettingsChanged);
        }

        /// <summary>
        /// Updates Hardware Settings in the database
        /// </summary>
        /// <param name="settings">Entity Hardware Settings to store in database</param>
        public bool SetHardwareSettings(HardwareSettings settings)
        {
            return Instance.SetSettings<HardwareSettings>(settings, HardwareSettingsChanged);
        }

        /// <summary>
        /// Updates Location Catcher Settings in the database
        /// </summary>
        /// <param name="settings">Entity Location Catcher Settings to store in database</param>
        public bool SetCatcherSettings(CatcherSettings settings)
        {
            return Instance.SetSettings<CatcherSettings>(settings, CatcherSettingsChanged);
        }

        #endregion


        #region Abstract Controller Methods

        /// <summary>
        /// No service notifications are requested, and the remaining overrides do nothing.
        /// </summary>
        protected override List<MessageType> GetSupportedNotifications()
        {
            return null;
        }

        protected override void ProcessServiceNotification(SMApplicationMessage notificationMessage)
        {
        }

        protected override void Close()
        {
        }

        protected override void OnInitialize()
        {
        }

        protected override void SubscribeForEvents()
        {
        }

        protected override void UnscribeFromEvents()
        {
        }

        #endregion


        #region Private Fields

        private static SettingsController _instance = null;

        #endregion
    }
}
