/*
 * Gives static read and write access to several settings types through one lazily created instance
 * that uses the communicator from CommunicationManager. Reads send a GetSettings request keyed by
 * the settings type's name and return a clone of the first entry in the reply. Writes send the
 * settings object and, when the reply code is 0, raise the matching static event with the previous
 * and new values. Adapter settings take a separate path keyed by technology type and convert whole
 * lists of entries. On desktop systems, hardware and catcher reads return fixed values without
 * sending any request.
 */
using PelsaTor.Common;
using System;
using System.Collections.Generic;

namespace PelsaTor.Presentation
{
    public sealed class SettingsController : Controller
    {
        #region "Constructor Code"

        /// <summary>
        /// Created on the first access to Instance; every static member below routes through this
        /// one object.
        /// </summary>
        private static SettingsController _instance = null;
        private SettingsController()
            : base(CommunicationManager.GetCommunicator())
        { }

        private static SettingsController Instance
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


        #region "Events"

        public static event EventHandler<EntityChangedEventArgs<ProgramSettings>> ProgramSettingsChanged;

        public static event EventHandler<EntityChangedEventArgs<BroadbandSettings>> BroadbandSettingsChanged;

        public static event EventHandler<EntityChangedEventArgs<WlanSettings>> WlanSettingsChanged;

        public static event EventHandler<EntityChangedEventArgs<HardwareSettings>> HardwareSettingsChanged;

        public static event EventHandler<EntityChangedEventArgs<CatcherSettings>> CatcherSettingsChanged;

        public static event EventHandler<EntityChangedEventArgs<LocationSettings>> LocationSettingsChanged;

        #endregion

        #region "Retrieve settings"

        private T GetSettings<T>(bool canReturnNull) where T : ParamClass, new()
        {
            return GetSettings<T>(canReturnNull, SettingsModifier.None);
        }

        private T GetSettings<T>(bool canReturnNull, SettingsModifier modifier) where T : ParamClass, new()
        {
            return GetSettings<T>(canReturnNull, modifier, false);
        }

        /// <summary>
        /// Both shorter overloads end here, with no modifier and with refresh set to false.
        /// </summary>
        private T GetSettings<T>(bool canReturnNull, SettingsModifier modifier, bool refresh) where T : ParamClass, new()
        {
            SMApplicationRequest request = new SMApplicationRequest();
            request.TypeId = CommandName.GetSettings.ToString();
            if (modifier == SettingsModifier.SwitchRadio)
            {
                // Only SwitchRadio changes the key, for example "HardwareSettings_SwitchRadio";
                // any other modifier falls back to the plain type name.
                request.Key = typeof(T).Name + "_" + modifier.ToString();
            }
            else
            {
                request.Key = typeof(T).Name;
            }

            // The refresh flag and an array holding the hash code of the type name go to
            // ExecuteRead along with the request.
            ParamClass[] paramClassArray = ExecuteRead(request, refresh, new int[] { typeof(T).Name.GetHashCode() });
            if (paramClassArray == null || paramClassArray.Length == 0)
            {
                // A missing or empty reply gives null when canReturnNull is set, otherwise a
                // freshly constructed default instance.
                return canReturnNull ? default(T) : new T();
            }
            else
            {
                if (paramClassArray[0] is T)
                {
                    // Only the first entry is used and any further entries are ignored; callers
                    // receive the result of Clone(), not the array element itself.
                    return (T)paramClassArray[0].Clone();
                }
                else
                {
                    // A first entry of the wrong type yields null even when canReturnNull is
                    // false.
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Program settings are read with canReturnNull false, so an empty reply gives a new
        /// default object instead of null.
        /// </summary>
        public static ProgramSettings GetProgramSettings()
        {
            return Instance.GetSettings<ProgramSettings>(false);
        }

        public static ProgramSettings GetProgramSettings(bool refresh)
        {
            return Instance.GetSettings<ProgramSettings>(false, SettingsModifier.None, refresh);
        }

        /// <summary>
        /// Location, broadband and WLAN reads may return null when nothing is stored.
        /// </summary>
        public static LocationSettings GetLocationSettings()
        {
            return Instance.GetSettings<LocationSettings>(true);
        }

        public static BroadbandSettings GetBroadbandSettings()
        {
            return Instance.GetSettings<BroadbandSettings>(true);
        }

        public static WlanSettings GetWlanSettings()
        {
            return Instance.GetSettings<WlanSettings>(true);
        }

        public static HardwareSettings GetHardwareSettings()
        {
            return GetHardwareSettings(SettingsModifier.None);
        }

        public static HardwareSettings GetHardwareSettings(SettingsModifier modifier)
        {
            // On desktop systems the modifier is ignored and a fixed cellular radio entry is
            // returned, with HardwareSwitch on and no hardware switch present.
            return SystemInfo.IsDesktop ? new HardwareSettings() { RadioType = RadioType.CellularWanBits, HardwareSwitchPresent = false, HardwareSwitch = true } : Instance.GetSettings<HardwareSettings>(true, modifier);
        }

        public static CatcherSettings GetCatcherSettings()
        {
            // On desktop systems the catcher is reported as disabled for IPv4 and IPv6, with an
            // empty network list.
            return SystemInfo.IsDesktop ? new CatcherSettings() { ProtocolType = ProtocolType.IPv4 | ProtocolType.IPv6, EnableCatcher = false, NetworksToSearch = new List<string>(0), PreferredNetwork = false, StrongOnly = false } : Instance.GetSettings<CatcherSettings>(true);
        }

        public static List<AdapterEntry> GetAdapterSettings(TechnologyType technologyType)
        {
            SMApplicationRequest request = new SMApplicationRequest();
            request.Key = technologyType.ToString();
            request.TypeId = CommandName.GetAdapterSettings.ToString();
            // Unlike GetSettings, null is passed as the second argument to ExecuteRead.
            ParamClass[] paramClass = Instance.ExecuteRead(request, null);
            // A null reply gives null, while an empty array gives an empty list.
            if (paramClass != null)
            {
                List<ParamClass> paramList = new List<ParamClass>(paramClass);
                return paramList.ConvertAll<AdapterEntry>(new Converter<ParamClass, AdapterEntry>(SMApplicationMessage.Converter<AdapterEntry>));
            }
            return null;
        }

        public static bool SetAdapterSettings(List<AdapterEntry> adapterSettings, TechnologyType technologyType)
        {
            // A null list is rejected before any request is built.
            if (adapterSettings == null)
                return false;

            SMApplicationRequest request = new SMApplicationRequest();
            request.Key = technologyType.ToString();
            request.TypeId = CommandName.SetAdapterSettings.ToString();
            request.Params.AddRange(adapterSettings.ConvertAll<ParamClass>(new Converter<AdapterEntry, ParamClass>(SMApplicationMessage.Converter<ParamClass>)));
            SMApplicationMessage result = Instance.ExecuteWrite(request);
            // Success requires both a reply and a result object whose code is 0.
            return result != null && result.Result != null && result.Result.code == 0;
        }

        #endregion

        #region "Edit settings"
        /// <summary>
        /// The previous value is read before the write, and only when the event has subscribers.
        /// </summary>
        private bool SetSettings<T>(T settings, EventHandler<EntityChangedEventArgs<T>> settingsChangedEventHandler) where T : ParamClass, new()
        {
            T previousValue = default(T);
            if (settingsChangedEventHandler != null)
            {
                // With canReturnNull false, an empty read gives a default object, so handlers
                // receive a non-null previous value unless the stored entry has the wrong type.
                previousValue = this.GetSettings<T>(false);
            }
            SMApplicationMessage request = new SMApplicationMessage();
            request.TypeId = CommandName.SetSettings.ToString();
            request.Param = settings;
            SMApplicationMessage result = ExecuteWrite(request);
            bool success = result != null && result.Result != null && result.Result.code == 0;
            // The event is raised synchronously after a successful write, with the singleton as
            // sender; a failed write raises nothing.
            if (success && settingsChangedEventHandler != null)
            {
                EntityChangedEventArgs<T> e = new EntityChangedEventArgs<T>(previousValue, settings);
                settingsChangedEventHandler(this, e);
            }
            return success;
        }


        public static bool SetProgramSettings(ProgramSettings settings)
        {
            // Passing the static event here hands over its current delegate, which is null when
            // nobody is subscribed.
            return Instance.SetSettings<ProgramSettings>(settings, ProgramSettingsChanged);
        }

        public static bool SetLocationSettings(LocationSettings settings)
        {
            return Instance.SetSettings<LocationSettings>(settings, LocationSettingsChanged);
        }

        public static bool SetBroadbandSettings(BroadbandSettings settings)
        {
            return Instance.SetSettings<BroadbandSettings>(settings, BroadbandSettingsChanged);
        }

        public static bool SetWlanSettings(WlanSettings settings)
        {
            return Instance.SetSettings<WlanSettings>(settings, WlanSettingsChanged);
        }

        public static bool SetHardwareSettings(HardwareSettings settings)
        {
            return Instance.SetSettings<HardwareSettings>(settings, HardwareSettingsChanged);
        }

        public static bool SetCatcherSettings(CatcherSettings settings)
        {
            return Instance.SetSettings<CatcherSettings>(settings, CatcherSettingsChanged);
        }

        #endregion
    }
}
